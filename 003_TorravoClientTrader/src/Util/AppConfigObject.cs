/*
 * Keeps the trader client's saved settings, such as the server list, the current server name, the
 * login user name, display options, custom quotes, price and account alerts and the risk-notice
 * state, and stores them as XML. Write serializes this instance to config.xml in the application
 * base directory. Read deserializes that same file into a new object, so a value set through a
 * property is kept only after Write is called. The XmlType attribute gives the type the XML name
 * Config instead of the class name.
 */
namespace Torravo.Client.Trader.Util
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using log4net;
    using Torravo.Client.Common.Model;
    using global::Common.Util;

    /// <summary>
    /// 配置信息
    /// </summary>
    [XmlType("Config")]
    public class AppConfigObject
    {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 服务器列表
        /// </summary>
        private List<NetworkConfig> serverList;

        /// <summary>
        /// 当前服务器名称
        /// </summary>
        private String curServer;

        /// <summary>
        /// 登陆的用户名
        /// </summary>
        private String username;

        /// <summary>
        /// 颜色配置
        /// </summary>
        private String colorScheme;

        /// <summary>
        /// 行情显示
        /// </summary>
        private String priceShow;

        /// <summary>
        /// 自定义行情
        /// </summary>
        private List<String> customPrice;

        /// <summary>
        /// 合约预警设置
        /// </summary>
        private List<AlertPriceConfigObject> priceAlert;

        /// <summary>
        /// 资金预警设置
        /// </summary>
        private List<AlertAccountConfigObject> accountAlert;

        /// <summary>
        /// 风险说明文档URL
        /// </summary>
        private String riskURL;

        /// <summary>
        /// 是否已阅读风险说明
        /// </summary>
        private bool isReadRisk;

        /// <summary>
        /// 记住用户名
        /// </summary>
        private bool isRemeberID;

        /// <summary>
        /// 服务器列表
        /// </summary>
        public List<NetworkConfig> ServerList
        {
            // Returns the stored list itself, not a copy, so adding or removing servers through
            // this getter changes this config directly and is saved by the next Write.
            get { return serverList; }
            set { serverList = value; }
        }

        /// <summary>
        /// 当前服务器名称
        /// </summary>
        public String CurServer
        {
            get { return curServer; }
            set { curServer = value; }
        }

        /// <summary>
        /// 登陆的用户名
        /// </summary>
        public String Username
        {
            get { return username; }
            set { username = value; }
        }

        /// <summary>
        /// 颜色配置
        /// </summary>
        public String ColorScheme
        {
            get { return colorScheme; }
            set { colorScheme = value; }
        }

        /// <summary>
        /// 价格显示
        /// </summary>
        public String PriceShow
        {
            get { return priceShow; }
            set { priceShow = value; }
        }

        /// <summary>
        /// 自定义行情
        /// </summary>
        public List<String> CustomPrice
        {
            get { return customPrice; }
            set { customPrice = value; }
        }
		
		/// <summary>
        /// 合约预警设置
        /// </summary>
        public List<AlertPriceConfigObject> PriceAlert
        {
            // A new AppConfigObject starts with every list null, since this class never creates
            // one; a caller must assign a list before adding alerts to it.
            get { return priceAlert; }
            set { priceAlert = value; }
        }
		
		/// <summary>
        /// 资金预警设置
        /// </summary>
        public List<AlertAccountConfigObject> AccountAlert
        {
            get { return accountAlert; }
            set { accountAlert = value; }
        }

        /// <summary>
        /// 风险说明文档URL
        /// </summary>
        public String RiskURL
        {
            get { return riskURL; }
            set { riskURL = value; }
        }

        /// <summary>
        /// 是否已阅读风险说明
        /// </summary>
        public bool IsReadRisk
        {
            get { return isReadRisk; }
            set { isReadRisk = value; }
        }

        /// <summary>
        /// 记住用户名
        /// </summary>
        public bool IsRemeberID
        {
            get { return isRemeberID; }
            set { isRemeberID = value; }
        }

        /// <summary>
        /// 序列化并写入文件
        /// </summary>
        public void Write()
        {            
            // The path is the application base directory plus config.xml, the same path Read
            // builds, so a Write followed by a Read goes through one file.
            String filePath = AppDomain.CurrentDomain.BaseDirectory + @"config.xml";
            XmlUtil.SerializeFile(this, filePath);        
        }

        /// <summary>
        /// 从文件读取并反序列化
        /// </summary>
        /// <returns>返回</returns>
        public AppConfigObject Read()
        {
            String filePath = AppDomain.CurrentDomain.BaseDirectory + @"config.xml";
            // Read does not change this instance: it builds and returns a separate AppConfigObject
            // from the file, so callers must use the returned object, and any instance can serve
            // as the receiver.
            AppConfigObject obj = (AppConfigObject)XmlUtil.DeserializeFile(typeof(AppConfigObject), filePath);
            return obj;
        }
    }
}
