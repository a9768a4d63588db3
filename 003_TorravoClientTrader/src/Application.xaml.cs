/*
 * Runs the application's startup sequence and logs each stage. It first logs the environment and
 * exits if another process named Trader already shows the given main window title. It then loads
 * the app and symbol configs into the AppInfo singleton and picks the current network from the
 * server list. Last, it moves the merged resource dictionaries that match the configured colour
 * scheme to the end of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using Torravo.Client.Trader.Util;
using log4net;

namespace Torravo.Client.Trader
{
    /// <summary>
    /// Application.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The logger is named after the declaring type, App, which it finds through reflection.
        /// </summary>
        private static readonly ILog m_protocolLogger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType) as ILog;

        private void OnAppStartup(object sender, StartupEventArgs e)
        {
            m_protocolLogger.InfoFormat("Version[{0}]", "1.0.32");
            m_protocolLogger.InfoFormat("OS:{0}", Environment.OSVersion);
            m_protocolLogger.InfoFormat("Processor:{0}", Environment.ProcessorCount);
            m_protocolLogger.InfoFormat("MachineName:{0}", Environment.MachineName);
            m_protocolLogger.InfoFormat("UserName:{0}", Environment.UserName);
            m_protocolLogger.InfoFormat("CLR:{0}", Environment.Version);

            Process[] processes = Process.GetProcesses();
            bool bstartFlag = false;
            // A process counts as another instance only if both its name and its main window title
            // match.
            foreach (Process process in processes)
            {
                if (process.ProcessName == "Trader" && process.MainWindowTitle == "东交所")
                {
                    bstartFlag = true;
                    break;
                }
            }
            if(bstartFlag == true)
            {
                m_protocolLogger.InfoFormat("Another instance is running");
                MessageBox.Show("系统检测到另外一个客户端正在运行，请关闭其它客户端后再启动", "提示");
                // This exits at once, so no config is read and no window opens.
                Environment.Exit(0);
            }

            AppConfigObject configObj = new AppConfigObject();
            AppInfo.Instance().AppConfig = configObj.Read();

            SymbolConfigObject symbolObj = new SymbolConfigObject();
            AppInfo.Instance().SymbolConfig = symbolObj.Read();

            m_protocolLogger.InfoFormat("Read [{0}] Symbol List",AppInfo.Instance().SymbolConfig.Symbols.SymbolCat.Count);

            List<NetworkConfig> serverList = AppInfo.Instance().AppConfig.ServerList;

            foreach (NetworkConfig config in serverList)
            {
                if (config.Code == AppInfo.Instance().AppConfig.CurServer)
                {
                    AppInfo.Instance().CurNetwork = config;
                    break;
                }
            }

            m_protocolLogger.InfoFormat("DirectIP:{0}", AppInfo.Instance().CurNetwork.DirectIP);
            if (AppInfo.Instance().CurNetwork.DirectIP == true)
            {
                NetworkConfig net = AppInfo.Instance().CurNetwork;
                m_protocolLogger.InfoFormat("SSM IP:{0}", net.SSMIP);
                m_protocolLogger.InfoFormat("SSM Port:{0}", net.SSMPort);
                m_protocolLogger.InfoFormat("DDS IP:{0}", net.DDSIP);
                m_protocolLogger.InfoFormat("DDS Port:{0}", net.DDSPort);
                m_protocolLogger.InfoFormat("ITS IP:{0}", net.ITSIP);
                m_protocolLogger.InfoFormat("ITS Port:{0}", net.ITSPort);
            }
            // The dictionaries are copied into a separate list because the loop below changes
            // MergedDictionaries, which cannot be modified while it is being enumerated.
            List<ResourceDictionary> rDictSkins = new List<ResourceDictionary>();
            foreach (ResourceDictionary rDict in Application.Current.Resources.MergedDictionaries)
            {
                rDictSkins.Add(rDict);
            }
            List<ResourceDictionary> findDictList = rDictSkins.FindAll(FindResourceDictionary);
            if (findDictList != null && findDictList.Count > 0)
            {
                foreach (ResourceDictionary rDict in findDictList)
                {
                    // Removing and re-adding a dictionary moves it to the end of the list. WPF
                    // searches later merged dictionaries first, so these keys win. For example,
                    // [Base, Blue, Red] with scheme "Blue" becomes [Base, Red, Blue].
                    Application.Current.Resources.MergedDictionaries.Remove(rDict);
                    Application.Current.Resources.MergedDictionaries.Add(rDict);
                }
            }
        }

        private static bool FindResourceDictionary(ResourceDictionary rDict)
        {
            // This is a substring test on the source path, so "Skins/Blue.xaml" matches the scheme
            // "Blue".
            return rDict.Source.OriginalString.Contains(AppInfo.Instance().AppConfig.ColorScheme);
        }

        private void OnAppExit(object sender, ExitEventArgs e)
        {
        }
    }
}
