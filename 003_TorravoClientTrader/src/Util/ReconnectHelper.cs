/*
 * A single shared instance rebuilds connections to three servers using the addresses and login
 * data held in AppInfo. ITS and DDS each reconnect on a new background thread that disconnects,
 * waits the delay, then logs in again. SSM reconnects at once on the caller's thread. The delay is
 * picked once at random and reused for every later reconnect, and it is also passed to each Login
 * call.
 */
using System;
using log4net;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using System.Threading;
using System.Reflection;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 断线重连工具
    /// </summary>
    public class ReconnectHelper
    {
        /// <summary>
        /// Created when the type is first used; the private constructor leaves Instance() as the
        /// only way to reach it.
        /// </summary>
        static ReconnectHelper _instance = new ReconnectHelper();

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        Random random;

        /// <summary>
        /// 随机时延秒数
        /// </summary>
        int DelayRandom = 0;

        private ReconnectHelper()
        {
            random = new Random();
            DelayRandom = 0;
        }
        public static ReconnectHelper Instance()
        {
            return _instance;
        }

        /// <summary>
        /// 获取重连延迟时间
        /// </summary>
        /// <returns>延迟时间，单位为秒</returns>
        int getDelay()
        {
            // Zero marks that no delay has been picked yet.
            if (DelayRandom == 0)
            {
                // Next(15, 30) excludes the upper bound, so the delay is 15 to 29 seconds. It is
                // never zero after this, so every reconnect for the life of the process reuses the
                // same value.
                DelayRandom = random.Next(15, 30);
            }
            logger.Info("Reconnect interval: " + DelayRandom);
            return DelayRandom;
        }
        /// <summary>
        /// 重连交易系统
        /// </summary>
        public void ReconnectITS()
        {
            Thread th = new Thread(() =>
            {
                // The delay is fetched before disconnecting, so the wait below and the value
                // passed to Login are the same number.
                int delay = getDelay();//重连延迟时间
                ITSService.Instance().Disconnect();

                // The delay is in seconds, so 20 becomes a 20000 ms sleep.
                Thread.Sleep(delay * 1000);

                string ip = AppInfo.Instance().EOMS.ITSIP;
                int port = AppInfo.Instance().EOMS.ITSPort;
                LoginResultObject lr = AppInfo.Instance().LoginResult;
                ITSService.Instance().Login(ip, port, lr, 10, delay);
            });
            th.SetApartmentState(ApartmentState.STA);
            // As a background thread it does not keep the process alive if the application exits
            // during the wait.
            th.IsBackground = true;
            th.Start();
        }

        public void ReconnectDDS()
        {
            Thread th = new Thread(() =>
            {
                int delay = getDelay();//重连延迟时间
                DDSService.Instance().Disconnect();

                Thread.Sleep(delay * 1000);

                string ip = AppInfo.Instance().EOMS.DDSIP;
                int port = AppInfo.Instance().EOMS.DDSPort;
                LoginResultObject lr = AppInfo.Instance().LoginResult;
                DDSService.Instance().Login(ip, port, lr, 10, delay);
            });
            th.SetApartmentState(ApartmentState.STA);
            th.IsBackground = true;
            th.Start();
        }

        public void ReconnectSSM()
        {
            // No sleep follows here, unlike the ITS and DDS paths; getDelay is still called below,
            // so it logs and may fix the shared delay.
            SSMService.Instance().Disconnect();

            string ssmIP = AppInfo.Instance().EOMS.SSMIP;
            int ssmPort = AppInfo.Instance().EOMS.SSMPort;
            Torravo.Client.Common.Model.LoginObject Login = AppInfo.Instance().Login;
            string localIP = InitService.Instance().WanIP;
            SSMService.Instance().Login(ssmIP, ssmPort, Login.Username, Login.Password, localIP, 10, getDelay());
        }

    }
}
