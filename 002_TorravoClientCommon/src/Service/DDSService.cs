/*
 * Keeps one shared client link to the DDS server for quotes, announcements, news and exchange
 * order and trade feeds. Login builds a Connector and hooks OnConnectorMessage to it. On
 * Connected, it sends a verify line built from the logged-in user, raises OnConnectionStatus and
 * starts a background heartbeat thread. Subscription methods format request objects and send their
 * text. Every reply passes through HandleMessage, which routes it by the handle in its first
 * argument to the list, price, ping or announcement callbacks, fanning prices out over the
 * matching category in Symbols. Received messages and sent pings reset the idle clock that the
 * heartbeat thread watches.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torravo.Client.Common.Base;
using Newtonsoft.Json;
using System.Reflection;
using Torravo.Client.Common.Model;

/// <summary>
/// DDS 服务。交易服务器提供的报价,信息通知(公告,新闻)等服务.
/// 之存在一个客户端实例。 可通过 Instance() 调用
/// 
/// 调用:
/// 
/// 0. Login();
/// OnConnectionStatus 确定连接状态
/// 1. SubPrice() SubPriceList() 订阅品种价格记录 处理 OnSubPriceResult OnSubPriceListResult
/// 
/// 2. SubAnnouncement() 处理 OnSubAnnouncementResult
/// 3. Disconnect() 断开连接
/// </summary>
namespace Torravo.Client.Common.Service
{
    /// <summary>
    /// Its state (connector, prefix, group list, idle clock) is shared between callers and the
    /// heartbeat thread, and only m_Connected is marked volatile.
    /// </summary>
    public class DDSService
    {
        # region 回调事件

        /// <summary>
        /// The callbacks are public delegate fields rather than events, so a caller may assign or
        /// combine them. Each is checked for null before it is invoked.
        /// </summary>
        public delegate void ConnectionStatus(ConnectionStatusObject oConnectionStatus);

        /// <summary>
        /// 连接事件
        /// 参数: oConnectionStatus  状态 
        /// </summary>
        /// 
        public ConnectionStatus OnConnectionStatus;

        /// <summary>
        /// 交易服务器丢失事件
        /// 参数: LostConnectionObject
        /// </summary>

        public delegate void LostConnection(LostConnectionObject oLostConnection);

        /// <summary>
        /// 交易服务器丢失事件
        /// 参数: oLostConnection
        /// </summary>
        public LostConnection OnLostConnection;

        /// <summary>
        /// 配发公告事件
        /// </summary>
        /// 

        public delegate void SubAnnouncementResult(SubAnnouncementResultObject oSubAnnouncementResult);

        /// <summary>
        /// Raised only for image replies whose handle equals the announcement handle, and only then
        /// is the reply parsed.
        /// </summary>
        public SubAnnouncementResult OnSubAnnouncementResult;

        /// <summary>   
        /// 报价事件
        /// 参数: SubPriceResultObject
        /// </summary>
        /// 
        public delegate void SubPriceListResult(SubPriceListResultObject oSubPriceListResult);

        /// <summary>
        /// Raised once per group page; when the page names a next group, that page is requested
        /// after the handler returns.
        /// </summary>
        public SubPriceListResult OnSubPriceListResult;

        /**
         * 报价事件
         * 参数: SubPriceResultObject
         * 
         */
        public delegate void SubPriceResult(SubPriceResultObject oSubPriceResult);

        /// <summary>
        /// Receives prices from both image and update replies: either the raw parsed price or one
        /// clone per symbol item of the matching category.
        /// </summary>
        public SubPriceResult OnSubPriceResult;
        public delegate void SubPriceResult1(SubPriceResultObject oSubPriceResult);
        /// <summary>
        /// Gets the very same objects as OnSubPriceResult, invoked right after it for each one.
        /// </summary>
        public SubPriceResult1 OnSubPriceResult1;

        /// <summary>
        /// Set by the caller. While it is null, every price reply is logged as an error and
        /// dropped.
        /// </summary>
        public SymbolsObject Symbols { get; set; }
        #endregion

        #region 私有成员

        private static ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created eagerly with the class; Instance() hands out this one object and the private
        /// constructor allows no other.
        /// </summary>
        private static DDSService instance = new DDSService();

        /// <summary>
        /// 与交易服务器的连接
        /// </summary>
        private Connector m_oConnector = null;

        /// <summary>
        /// 连接状态
        /// </summary>
        private volatile bool m_Connected = false;

        private class LoginInfo
        {
            public string Ip { get; set; }

            public int Port { get; set; }

            public LoginResultObject User { get; set; }
        }

        /// <summary>
        /// Filled by Login and read by Verify, which needs User set before the Connected event
        /// arrives.
        /// </summary>
        private DDSService.LoginInfo m_oLoginInfo;

        /// <summary>
        /// Draws the per-list price prefix in SubPriceList.
        /// </summary>
        private System.Random m_oRandom;
        
        /// <summary>
        /// Null until SubPriceList runs; then a number below 1000 plus an underscore, such as 417_,
        /// that marks every price handle of the current subscription.
        /// </summary>
        private string m_PricePrefix;
        /// <summary>
        /// Handle of the group page expected next; it moves forward each time a page names a
        /// NextGroup.
        /// </summary>
        private string m_GroupName;

        /// <summary>
        /// Fixed handles sent with the matching subscriptions, so replies can be recognised by the
        /// handle in their first argument.
        /// </summary>
        private string m_ExOrderHandle;
        private string m_ExTradeHandle;
        private string m_AnnouncementHandle;
        private string m_NewsHandle;
        private string m_PingHandle;

        /// <summary>
        /// Every group handle subscribed since the last SubPriceList, so UnsubPriceList can release
        /// all pages.
        /// </summary>
        private List<string> m_GroupList;

        private Thread m_HeartbeatThread;

        /// <summary>
        /// Seconds of silence allowed before a ping is sent.
        /// </summary>
        private int m_HeartbeatInterval;
        /// <summary>
        /// Updated by every received message, by SendPing, and by SubPrice and SubPriceList.
        /// </summary>
        private DateTime m_LastActiveTime;
        /// <summary>
        /// True from a ping until the next received message. If it is still true when the silence
        /// limit is passed again, the link is reported as lost.
        /// </summary>
        private bool m_PingSent;
        #endregion

        #region 公开方法

        private DDSService()
        {
            m_oLoginInfo = new LoginInfo();
            m_oRandom = new Random();
            
            m_ExOrderHandle = "handle_exorder";
            m_ExTradeHandle = "handle_extrade";
            m_AnnouncementHandle = "handle_ann";
            m_NewsHandle = "handle_news";
            m_PingHandle = "hdl_ping";
            
            m_GroupList = new List<string>();

            m_HeartbeatInterval = 20;
            m_LastActiveTime = DateTime.Now;

            Random oRandom = new Random();
            // Replaces the default of 20 with a value from 15 to 24 inclusive, since the upper
            // bound of Next is exclusive.
            m_HeartbeatInterval = oRandom.Next(15, 25);

        }

        /// <summary>
        /// 实例
        /// </summary>
        /// <returns></returns>
        public static DDSService Instance()
        {
            return DDSService.instance;
        }

        /// <summary>
        /// 登录交易服务器
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="oUser">登录成功的用户</param>
        /// <param name="retryTimes"></param>
        /// <param name="retryInterval"></param>
        /// 

        public void Login(string ip, int port, LoginResultObject oUser, int retryTimes = 0, int retryInterval = 60)
        {
            // Returns at once while connected, even if ip or port differ from the live link; the
            // log line shows the requested address.
            if (this.m_Connected)
            {
                logger.DebugFormat("Already connected to {0}:{1}", ip, port);
                return;
            }

            // Each login builds a new Connector. An earlier one, still retrying or dropped, is
            // detached and disconnected first.
            if (this.m_oConnector != null)
            {
                this.m_oConnector.OnMessage -= new Connector.MessageEvent(this.OnConnectorMessage);
                this.m_oConnector.Disconnect();
            }
            this.m_oConnector = new Connector(true);
            this.m_oConnector.OnMessage += new Connector.MessageEvent(this.OnConnectorMessage);

            // Stored before Connect so that Verify can read the user when the Connected event
            // arrives.
            m_oLoginInfo.Ip = ip;
            m_oLoginInfo.Port = port;
            m_oLoginInfo.User = oUser;

            // The outcome arrives later through OnConnectorMessage as Connected, Failed or Error.
            // retryTimes and retryInterval pass straight to the Connector.
            this.m_oConnector.Connect(ip, port, retryTimes, retryInterval);
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            // Does nothing once m_Connected is false, as after a Failed event. Clearing the flag
            // also ends the heartbeat loop on its next pass.
            if (this.m_Connected)
            {
                this.m_oConnector.Disconnect();
                this.m_Connected = false;
                logger.Info("Disconnect DDS");
            }
        }

        /// <summary>
        /// 订阅报价信息
        /// </summary>
        /// <param name="symbol">名称 EURUSD</param>
        public void SubPrice(string symbol)
        {
            // Outgoing subscriptions count as activity, which pushes back the next ping.
            this.m_LastActiveTime = DateTime.Now;
            SubPriceObject oSubPriceObject = new SubPriceObject();
            oSubPriceObject.Symbol = symbol;
            // With prefix 417_ and EURUSD, the handle is 417_EURUSD. Before SubPriceList the
            // prefix is null, and the concatenation yields the bare symbol, which HandleMessage
            // does not treat as a price while the prefix stays null.
            oSubPriceObject.Handle = this.m_PricePrefix + symbol;

            string s = oSubPriceObject.ToString();
            logger.Info(s);
            this.m_oConnector.Send(s);
        }

        /// <summary>
        /// 取消订阅报价信息
        /// </summary>
        /// <param name="symbol">名称 EURUSD , * System</param>
        public void UnSubPrice(string symbol)
        {
            UnSubPriceObject oUnSubPriceObject = new UnSubPriceObject();
            // Builds the same handle as SubPrice only while the prefix is unchanged; each
            // SubPriceList draws a new one.
            oUnSubPriceObject.Handle = this.m_PricePrefix + symbol;

            string s = oUnSubPriceObject.ToString();
            logger.Info(s);
            this.m_oConnector.Send(s);
        }

        /// <summary>
        /// 订阅报价列表
        /// </summary>
        public void SubPriceList()
        {
            this.m_LastActiveTime = DateTime.Now;
            // Draws a fresh random prefix on each call, e.g. 417_ giving group 417_GROUP. Replies
            // tagged with an earlier prefix no longer pass the prefix checks in HandleMessage.
            this.m_PricePrefix = string.Concat(this.m_oRandom.Next(1000), "_");
            this.m_GroupName = this.m_PricePrefix + "GROUP";

            // The list restarts with just the first page; later pages are appended by
            // HandleMessage as NextGroup chains them.
            this.m_GroupList.Clear();
            this.m_GroupList.Add(this.m_GroupName);

            SubPriceListObject oSubPriceListObject = new SubPriceListObject();
            oSubPriceListObject.GroupName = this.m_GroupName;

            string s = oSubPriceListObject.ToString();
            logger.Info(s);
            this.m_oConnector.Send(s);
        }

        /// <summary>
        /// 取消订阅报价列表
        /// </summary>
        public void UnsubPriceList()
        {
            // Sends one unsubscribe per group page. The list is not cleared here, so a second call
            // sends them all again.
            foreach (string current in this.m_GroupList)
            {
                UnSubPriceObject oUnSubPriceObject = new UnSubPriceObject();
                oUnSubPriceObject.Handle = current;

                string s = oUnSubPriceObject.ToString();
                logger.Info(s);

                this.m_oConnector.Send(s);
            }
        }

        /// <summary>
        /// 订阅交易所订单(账户所有订单)
        /// 返回事件对应： handle_exorder
        /// </summary>
        /// <param name="exchangeName"></param>
        public void SubExchangeOrder(string exchangeName)
        {
            SubExOrderObject tmp = new SubExOrderObject();
            tmp.ExchangeName = exchangeName;
            tmp.Handle = this.m_ExOrderHandle;

            string s = tmp.ToString();
            logger.Info(s);

            this.m_oConnector.Send(s);
            
        }

        /// <summary>
        /// 订阅交易所成交(账户所有成交)
        /// 返回事件对应： handle_extrade
        /// </summary>
        /// <param name="exchangeName"></param>
        public void SubExchangeTrade(string exchangeName)
        {
            SubExTradeObject tmp = new SubExTradeObject();
            tmp.ExchangeName = exchangeName;
            tmp.Handle = this.m_ExTradeHandle;
            
            string s = tmp.ToString();
            logger.Info(s);
            
            this.m_oConnector.Send(s);
            
        }

        /// <summary>
        /// 订阅公告通知
        ///  
        /// </summary>
        public void SubAnnouncement()
        {
            SubAnnouncementObject tmp = new SubAnnouncementObject();
            tmp.Handle = this.m_AnnouncementHandle;

            string s = tmp.ToString();
            logger.Info(s);

            this.m_oConnector.Send(s);
            
        }

        /// <summary>
        /// 订阅新闻通知
        ///  
        /// </summary>
        public void SubNews()
        {
            SubNewsObject tmp = new SubNewsObject();
            tmp.Handle = this.m_NewsHandle;

            string s = tmp.ToString();
            logger.Info(s);

            this.m_oConnector.Send(s);
            
        }

        private void Verify()
        {
            VerifyObject verifyObject = new VerifyObject();

            // Needs the User stored by Login; with a null user this dereference fails.
            verifyObject.Session = this.m_oLoginInfo.User.Session;
            verifyObject.UserNO = this.m_oLoginInfo.User.UserNO;

            // Sent as a pipe-delimited line built here rather than through ToString, so only
            // Session and UserNO are taken from verifyObject.
            string s = "verify|0|" + verifyObject.Session + "|13|" + verifyObject.UserNO + "|";
            logger.Info(s);

            this.m_oConnector.Send(s);
        }

        #endregion

        #region 回复处理

        private void HandleMessage(string n)
        {
            string command = MessageParser.ParseCommand(n);
            string text = null;

            // Any received message counts as proof of life and clears a pending ping.
            this.m_LastActiveTime = DateTime.Now;
            this.m_PingSent = false;

            switch (command)
            {
                case "image":
                    {
                        logger.Info(n);
                        text = MessageParser.ParseFirstArgument(n);

                        // The group handle also begins with the price prefix, so this test must
                        // come before the prefix test, or list pages would be parsed as single
                        // prices.
                        if (text == this.m_GroupName)
                        {
                            SubPriceListResultObject oSubPriceListResult = SubPriceListResultObject.Parse(n);

                            if (this.OnSubPriceListResult != null)
                            {
                                this.OnSubPriceListResult(oSubPriceListResult);
                            }

                            // Pages form a chain: each page may name the next group, which becomes
                            // the expected handle and is subscribed at once, until a page arrives
                            // with no NextGroup.
                            if (!string.IsNullOrEmpty(oSubPriceListResult.NextGroup))
                            {
                                this.m_GroupName = oSubPriceListResult.NextGroup;
                                this.m_GroupList.Add(this.m_GroupName);

                                SubPriceListObject oSubPriceListObject = new SubPriceListObject();
                                oSubPriceListObject.GroupName = this.m_GroupName;

                                this.m_oConnector.Send(oSubPriceListObject.ToString());
                                return;
                            }
                        }
                        else
                        {
                            // The ping reply carries nothing needed here; the probe subscription
                            // is simply released.
                            if (text == this.m_PingHandle)
                            {
                                this.CancelPing();
                                return;
                            }

                            // Single-price handles are m_PricePrefix plus the symbol, and list
                            // groups carry the same prefix. Until SubPriceList has set a prefix no
                            // reply is a price, so an announcement still reaches its check below.
                            if (this.m_PricePrefix != null && text.StartsWith(this.m_PricePrefix))
                            {
                                SubPriceResultObject orginSubPriceResult = SubPriceResultObject.Parse(n);
                                if (Symbols == null)
                                {
                                    logger.Error("DDSService Symbols is null");
                                    return;
                                }
                                bool bMatch = false;
                                // Only the first category whose MainSymbol equals the quoted
                                // symbol is used, because of the break below.
                                foreach (SymbolCatObject cat in Symbols.SymbolCat)
                                {
                                    if (orginSubPriceResult.StockSymbol == cat.MainSymbol)
                                    {
                                        foreach (SymbolItemObject sym in cat.Symbols)
                                        {
                                            // One clone per item, so a category with three items
                                            // yields three objects and six calls when both
                                            // handlers are set. A category with no items yields
                                            // none, yet still counts as a match.
                                            SubPriceResultObject tmp = orginSubPriceResult.Clone();
                                            tmp.Multiplier = sym.ContractSize;
                                            tmp.MarginRate = sym.MarginValue;
                                            tmp.NameCN = sym.Name;
                                            tmp.MaxQty = sym.OrderQtyLimit;
                                            tmp.StockSymbol = sym.Symbol;
                                            if (this.OnSubPriceResult != null)
                                            {
                                                this.OnSubPriceResult(tmp);
                                            }
                                            if (this.OnSubPriceResult1 != null)
                                            {
                                                this.OnSubPriceResult1(tmp);
                                            }
                                        }


                                        bMatch = true;
                                        break;
                                    }
                                }
                                // With no matching category, the parsed price is passed on
                                // unchanged.
                                if (!bMatch)
                                {
                                    if (this.OnSubPriceResult != null)
                                    {
                                        this.OnSubPriceResult(orginSubPriceResult);
                                    }
                                    if (this.OnSubPriceResult1 != null)
                                    {
                                        this.OnSubPriceResult1(orginSubPriceResult);
                                    }
                                }
                                
                                return;
                            }
                            else
                            {
                                // Image replies with any other handle are only logged.
                                if (text == this.m_AnnouncementHandle)
                                {
                                    if (this.OnSubAnnouncementResult != null)
                                    {
                                        SubAnnouncementResultObject oSubAnnounceMentResult = SubAnnouncementResultObject.Parse(n);
                                        this.OnSubAnnouncementResult(oSubAnnounceMentResult);
                                    }
                                    return;
                                }
                            }
                        }

                        break;
                    }

                case "update":
                    {
                        text = MessageParser.ParseFirstArgument(n);
                        // Updates get no group, ping or announcement check. Only a handle carrying
                        // the current prefix is handled, and every other update is dropped.
                        if (this.m_PricePrefix != null && text.StartsWith(this.m_PricePrefix))
                        {
                            SubPriceResultObject orginSubPriceResult = SubPriceResultObject.Parse(n);
                            if (Symbols == null)
                            {
                                logger.Error("DDSService Symbols Update is null");
                                return;
                            }
                            bool bMatch = false;
                            foreach (SymbolCatObject cat in Symbols.SymbolCat)
                            {
                                if (orginSubPriceResult.StockSymbol == cat.MainSymbol)
                                {
                                    foreach (SymbolItemObject sym in cat.Symbols)
                                    {
                                        SubPriceResultObject tmp = orginSubPriceResult.Clone();
                                        tmp.Multiplier = sym.ContractSize;
                                        tmp.MarginRate = sym.MarginValue;
                                        tmp.NameCN = sym.Name;
                                        tmp.MaxQty = sym.OrderQtyLimit;
                                        tmp.StockSymbol = sym.Symbol;

                                        // These quote fields are copied from the parsed update
                                        // onto each clone explicitly, whatever Clone carries over.
                                        tmp.High = orginSubPriceResult.High;
                                        tmp.Low = orginSubPriceResult.Low;
                                        tmp.Buy = orginSubPriceResult.Buy;
                                        tmp.Sell = orginSubPriceResult.Sell;
                                        tmp.UpdateTime = orginSubPriceResult.UpdateTime;
                                        if (this.OnSubPriceResult != null)
                                        {
                                            this.OnSubPriceResult(tmp);
                                        }
                                        if (this.OnSubPriceResult1 != null)
                                        {
                                            this.OnSubPriceResult1(tmp);
                                        }
                                    }

                                    bMatch = true;
                                    break;
                                }
                            }
                            if (!bMatch)
                            {
                                if (this.OnSubPriceResult != null)
                                {
                                    this.OnSubPriceResult(orginSubPriceResult);
                                }
                                if (this.OnSubPriceResult1 != null)
                                {
                                    this.OnSubPriceResult1(orginSubPriceResult);
                                }
                            }
                            
                        }

                        break;
                    }
            }
        }

        private void OnConnectorMessage(ConnectorData n)
        {
            LostConnectionObject oLostConnectionObject = null;

            switch (n.Event)
            {
                case ConnectorEvent.Connected:
                    {
                        // Set before StartHeartbeat, since HeartbeatLoop exits at once while the
                        // flag is false.
                        this.m_Connected = true;
                        // Verification is the first message on a new link, sent before any caller
                        // reacts to the Connected status.
                        this.Verify();
                        
                        if (this.OnConnectionStatus != null)
                        {
                            ConnectionStatusObject oConnectionStatusObject = new ConnectionStatusObject();
                            oConnectionStatusObject.Server = "DDS";
                            oConnectionStatusObject.Event = ConnectionStatusObject.ConnectionEvent.Connected;
                            this.OnConnectionStatus(oConnectionStatusObject);
                        }
                        // Each Connected event starts a new heartbeat thread; an earlier one ends
                        // only once it sees m_Connected false.
                        this.StartHeartbeat();

                        break;
                    }

                case ConnectorEvent.Failed:
                    {
                        // The link is gone: a later Login connects again, and the heartbeat ends.
                        this.m_Connected = false;
                        if (this.OnLostConnection != null)
                        {
                            oLostConnectionObject = new LostConnectionObject();
                            oLostConnectionObject.Server = "DDS";
                            oLostConnectionObject.LostReason = LostConnectionObject.Reason.NetworkLost;
                            this.OnLostConnection(oLostConnectionObject);
                        }
                        break;
                    }

                case ConnectorEvent.Data:
                    {
                        this.HandleMessage(n.Message);
                        break;
                    }

                // Unlike Failed, this leaves m_Connected as it is and reports RetryOver instead of
                // NetworkLost.
                case ConnectorEvent.Error:
                    {
                        oLostConnectionObject = new LostConnectionObject();
                        // It is created even when no handler is attached.
                        oLostConnectionObject.Server = "DDS";
                        oLostConnectionObject.LostReason = LostConnectionObject.Reason.RetryOver;

                        if (this.OnLostConnection != null)
                        {
                            this.OnLostConnection(oLostConnectionObject);
                        }
                        break;
                    }
            }
        }

        #endregion

        #region 心跳线程
        private void StartHeartbeat()
        {
            // A background thread, so it does not keep the process alive on exit.
            m_HeartbeatThread = new Thread(new ThreadStart(HeartbeatLoop));
            m_HeartbeatThread.SetApartmentState(ApartmentState.STA);
            m_HeartbeatThread.IsBackground = true;
            m_HeartbeatThread.Start();
        }

        private void HeartbeatLoop()
        {

            // Polls once a second, and the loop ends only when m_Connected turns false, through
            // Failed or Disconnect.
            while (this.m_Connected)
            {
               
                Thread.Sleep(1000);
                // The whole silence counts, however long it is.
                if ((DateTime.Now - this.m_LastActiveTime).TotalSeconds > this.m_HeartbeatInterval)
                {
                    // Example: with an interval of 18, silence passes 18 seconds, a ping goes out
                    // and resets the clock. If nothing arrives in the next 18 seconds,
                    // HeartbeatLost is raised, and that handler runs on this heartbeat thread.
                    if (this.m_PingSent)
                    {
                        if (this.OnLostConnection != null)
                        {
                            LostConnectionObject oLostConnectionObject = new LostConnectionObject();
                            oLostConnectionObject.Server = "DDS";
                            oLostConnectionObject.LostReason = LostConnectionObject.Reason.HeartbeatLost;
                            this.OnLostConnection(oLostConnectionObject);
                        }

                    }
                    // Also sent after a loss report, so the report repeats each interval until
                    // traffic returns or the flag clears.
                    this.SendPing();
                }
            }
        }

        private void SendPing()
        {
            // Resetting the clock here gives the ping a full interval to be answered.
            this.m_LastActiveTime = DateTime.Now;
            SubPriceObject oSubPriceObject = new SubPriceObject();
            // The probe is an ordinary price subscription for USD under the ping handle, so its
            // reply arrives as an image message.
            oSubPriceObject.Symbol = "USD";
            oSubPriceObject.Handle = this.m_PingHandle;
            this.m_PingSent = true;

            string s = oSubPriceObject.ToString();
            logger.Info(s);
            this.m_oConnector.Send(s);
        }

        private void CancelPing()
        {
            UnSubPriceObject oUnSubPriceObject = new UnSubPriceObject();
            // Releases the probe once its image reply arrives, so the next ping subscribes afresh.
            oUnSubPriceObject.Handle = this.m_PingHandle;

            string s = oUnSubPriceObject.ToString();
            logger.Info(s);
            this.m_oConnector.Send(s);
        }
        #endregion
    }
}
