/*
 * Holds the connection settings for one server environment: a display name and code, IP and port
 * pairs for several servers, report and update URLs, and a flag for connecting the client directly
 * to the counter. It is a plain data holder with a public getter and setter over each private
 * field and no logic of its own. AppConfigObject keeps a list of these in ServerList, which is
 * saved and loaded with the rest of its settings.
 */
namespace Torravo.Client.Trader.Util
{
    using System;

    /// <summary>
    /// 通讯配置项
    /// </summary>
    public class NetworkConfig
    {
        /**
         * 环境名称
         */
        private String displayName;

        /**
         * 编码
         */
        private String code;

        /**
         * 中登服务器IP
         */
        private String cDDSIP;

        /**
         * 中登服务器端口
         */
        private int cDDSPort;

        /**
         * 交易管理服务器IP
         */
        private String cSSMIP;

        /**
         * 交易管理服务器端口
         */
        private int cSSMPort;

        /**
         * 报告URL
         */
        private String reportURL;

        /**
         * 更新URL
         */
        private String updateURL;
        
        /**
         * 是否客户端直连柜台
         */
        private bool directIP;

        /**
         * 柜台服务器IP
         */
        private String sSMIP;

        /**
         * 柜台服务器端口
         */
        private int sSMPort;

        /**
         * 登陆服务器IP
         */
        private String dDSIP;

        /**
         * 登陆服务器端口
         */
        private int dDSPort;

        /**
         * itrade服务器IP
         */
        private String iTIP;

        /**
         * itrade服务器端口
         */
        private int iTPort;

        /// <summary>
        /// 显示名称
        /// </summary>
        public String DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            // Code is stored beside DisplayName with no rule tying the two, and nothing here
            // checks that codes are unique across a server list.
            get { return code; }
            set { code = value; }
        }

        /// <summary>
        /// 中登服务器IP
        /// </summary>
        public String CDDSIP
        {
            // Addresses are held as plain strings with no parsing or checking here, so whatever
            // text is stored or loaded passes unchanged to any caller.
            get { return cDDSIP; }
            set { cDDSIP = value; }
        }

        /// <summary>
        /// 中登服务器端口
        /// </summary>
        public int CDDSPort
        {
            // Port fields are int, so a NetworkConfig built without setting them reports port 0
            // for that server.
            get { return cDDSPort; }
            set { cDDSPort = value; }
        }

        /// <summary>
        /// 交易管理服务器IP
        /// </summary>
        public String CSSMIP
        {
            get { return cSSMIP; }
            set { cSSMIP = value; }
        }

        /// <summary>
        /// 交易管理服务器端口
        /// </summary>
        public int CSSMPort
        {
            get { return cSSMPort; }
            set { cSSMPort = value; }
        }

        /// <summary>
        /// 报告URL
        /// </summary>
        public String ReportURL
        {
            get { return reportURL; }
            set { reportURL = value; }
        }

        /// <summary>
        /// 更新URL
        /// </summary>
        public String UpdateURL
        {
            get { return updateURL; }
            set { updateURL = value; }
        }

        /// <summary>
        /// 是否客户端直连柜台
        /// </summary>
        public bool DirectIP
        {
            // Defaults to false when never set; this class only stores the flag and does not
            // itself choose between the address pairs based on it.
            get { return directIP; }
            set { directIP = value; }
        }

        /// <summary>
        /// 柜台服务器IP
        /// </summary>
        public String SSMIP
        {
            get { return sSMIP; }
            set { sSMIP = value; }
        }

        /// <summary>
        /// 柜台服务器端口
        /// </summary>
        public int SSMPort
        {
            get { return sSMPort; }
            set { sSMPort = value; }
        }

        /// <summary>
        /// 登陆服务器IP
        /// </summary>
        public String DDSIP
        {
            get { return dDSIP; }
            set { dDSIP = value; }
        }

        /// <summary>
        /// 登陆服务器端口
        /// </summary>
        public int DDSPort
        {
            get { return dDSPort; }
            set { dDSPort = value; }
        }

        /// <summary>
        /// itrade服务器IP
        /// </summary>
        public String ITSIP
        {
            // The public name is ITSIP while the backing field is iTIP; code outside this class,
            // including anything that maps settings by property name, sees only ITSIP.
            get { return iTIP; }
            set { iTIP = value; }
        }

        /// <summary>
        /// itrade服务器端口
        /// </summary>
        public int ITSPort
        {
            // Likewise exposed as ITSPort over the field iTPort.
            get { return iTPort; }
            set { iTPort = value; }
        }
    }
}
