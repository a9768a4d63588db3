/*
 * Holds application-wide session values in one shared instance. A private string-keyed dictionary
 * of objects backs these properties: login, login result, EOMS, app config, symbol config,
 * network, window types and counterparty. Three plain int fields hold connection status codes.
 * Each dictionary-backed setter writes its key directly, replacing any earlier value. Each getter
 * reads through GetValue and casts the stored object back to the property's type, so readers get
 * null until some code has assigned that value.
 */
using System;
using System.Collections.Generic;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 存储应用程序会话级别的上下文变量(系统启动后有效的参数)
    /// 生命周期为应用程序级别
    /// </summary>
    public class AppInfo
    {
        #region 静态属性
        //KEY
        /// <summary>
        /// 登录结果
        /// </summary>
        private const string LOGINRESULT = "LoginResult";
        /// <summary>
        /// 登录信息
        /// </summary>
        private const string LOGIN = "Login";
        /// <summary>
        /// EOMS用户结果
        /// </summary>
        private const string EOMSNAME = "EOMS";
        /// <summary>
        /// APP配置信息
        /// </summary>
        private const string APPCONGIF = "AppConfig";
        /// <summary>
        /// symbol配置信息
        /// </summary>
        private const string SYMBOLCONFIG = "SymbolConfig";
        /// <summary>
        /// 当前网络状态
        /// </summary>
        private const string CURNETWORK = "CurNetwork";

        /// <summary>
        /// Key for the window-type list, which MessageUI indexes by a message's ZIndex.
        /// </summary>
        private const string WindowTypesName = "WindowTypes";

        private const string CounterPartyName = "CounterParty";
        #endregion

        #region 单例对象
        /// <summary>
        /// Created when the type is first used, so every Instance() call returns this same object
        /// and the one dictionary is shared for the whole run.
        /// </summary>
        private static AppInfo _instance = new AppInfo();

        /// <summary>
        /// 存储变量的数据字典
        /// </summary>
        private Dictionary<String, Object> dataDictionary;

        /// <summary>
        /// 上下文变量本身是单例模式
        /// </summary>
        /// <returns></returns>
        public static AppInfo Instance()
        {
            return _instance;
        }
        #endregion

        #region 成员方法
        /// <summary>
        /// 初始化数据字典
        /// </summary>
        private AppInfo()
        {
            // Starts empty, so every dictionary-backed getter returns null until its setter has
            // run.
            this.dataDictionary = new Dictionary<String, Object>();
        }
        #endregion

        #region 动态属性
        /// <summary>
        /// 获取对应数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected Object GetValue(string key)
        {
            // The ContainsKey guard keeps a never-set key from throwing KeyNotFoundException and
            // yields null instead, which each getter's cast to a reference type passes through as
            // null.
            if (this.dataDictionary.ContainsKey(key))
            {
                return this.dataDictionary[key];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 登录传值
        /// </summary>
        public LoginObject Login
        {
            // The cast succeeds because only the setter below writes this private key; a value of
            // another type under it would throw InvalidCastException here.
            get { return (LoginObject)GetValue(LOGIN); }
            set
            {
                // Indexer assignment adds or overwrites, so setting twice keeps the last value,
                // and storing null reads back as null.
                this.dataDictionary[LOGIN] = value;
            }
        }

        public string CounterParty
        {
            get { return (string)GetValue(CounterPartyName); }
            set
            {
                this.dataDictionary[CounterPartyName] = value;
            }
        }

        /// <summary>
        /// 登录结果信息
        /// </summary>
        public LoginResultObject LoginResult
        {
            get { return (LoginResultObject)GetValue(LOGINRESULT); }
            set
            {
                this.dataDictionary[LOGINRESULT] = value;
            }
        }

        /// <summary>
        /// EOMS用户结果信息
        /// </summary>
        public EOMSResultObject EOMS
        {
            get { return (EOMSResultObject)GetValue(EOMSNAME); }
            set
            {
                this.dataDictionary[EOMSNAME] = value;
            }
        }

        /// <summary>
        /// App配置信息
        /// </summary>
        public AppConfigObject AppConfig
        {
            get { return (AppConfigObject)GetValue(APPCONGIF); }
            set
            {
                this.dataDictionary[APPCONGIF] = value;
            }
        }

        /// <summary>
        /// Symbol配置信息
        /// </summary>
        public SymbolConfigObject SymbolConfig
        {
            get { return (SymbolConfigObject)GetValue(SYMBOLCONFIG); }
            set
            {
                this.dataDictionary[SYMBOLCONFIG] = value;
            }
        }

        /// <summary>
        /// 网络配置信息
        /// </summary>
        public NetworkConfig CurNetwork
        {
            get { return (NetworkConfig)GetValue(CURNETWORK); }
            set
            {
                this.dataDictionary[CURNETWORK] = value;
            }
        }

        /// <summary>
        /// 窗口显示类型
        /// </summary>
        public List<WindowType> WindowTypes
        {
            // Returns the stored list reference itself, so MessageUI's changes to an entry's
            // IShowEnd are seen by every later reader of this property.
            get { return (List<WindowType>)GetValue(WindowTypesName); }
            set
            {
                this.dataDictionary[WindowTypesName] = value;
            }
        }

        /// <summary>
        /// DDS 连接状态
        /// </summary>
        private int _ConnectionStatusDDS = 0;
        /// <summary>
        /// Kept in a field rather than the dictionary, so it reads 0 until a caller stores a value,
        /// and then returns whatever was last stored.
        /// </summary>
        public int ConnectionStatusDDS
        {
            get { return _ConnectionStatusDDS; }
            set { _ConnectionStatusDDS = value; }
        }
        /// <summary>
        /// ITS 连接状态
        /// </summary>
        private int _ConnectionStatusITS = 0;
        public int ConnectionStatusITS
        {
            get { return _ConnectionStatusITS; }
            set { _ConnectionStatusITS = value; }
        }

        /// <summary>
        /// SSM 连接状态
        /// </summary>
        private int _ConnectionStatusSSM = 0;
        public int ConnectionStatusSSM
        {
            get { return _ConnectionStatusSSM; }
            set { _ConnectionStatusSSM = value; }
        }


        #endregion
    }
}
