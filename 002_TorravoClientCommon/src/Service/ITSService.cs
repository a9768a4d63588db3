/*
 * Keeps one shared client session with a message server. Login creates a Connector and connects,
 * and once the connector reports Connected the service sends a verify message built from the
 * stored login result. Each request method turns a model object into a wire message with ToString,
 * logs it and sends it over the current connector, so Login must have run first. Replies arrive
 * through ProcConnectorMessage, which tracks the connected flag and hands data to
 * ProcReceivedMessage, where they are routed by command and handle or function name to public
 * delegate fields. A background thread can send heartbeats until StopHeartbeat clears its loop
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Torravo.Client.Common.Base;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Service
{
	public class ITSService
	{
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private Connector _connector;
		/// <summary>
		/// ProcConnectorMessage and Disconnect write this flag, and Login and Disconnect read it.
		/// Being volatile, a read sees the latest write even when the connector callback runs on
		/// another thread.
		/// </summary>
		private volatile bool _isConnected = false;

		// 登入使用者資訊記錄
		LoginInfo _loginInfo = new LoginInfo();
        /// <summary>
        /// MonitorForceLogout sets this, and each image reply's handle is compared with it. Null or
        /// empty handles are skipped earlier, so no reply can match before a key is set.
        /// </summary>
        private String _strDeviceStateKey;

		#region ITS Login

		/// <summary>
		/// The constructor is private, so the only instance is the static readonly _instance,
		/// created when the type initialises. Callers reach it through Instance().
		/// </summary>
		private ITSService()
		{
		}

		/// <summary>
		/// 使用ITSService的單件的實例
		/// </summary>
		/// <returns>ITSService的單件的實例</returns>
		public static ITSService Instance()
		{
			return _instance;
		}

		/// <summary>
		/// 登入行銷系統
		/// </summary>
		/// <param name="ip">行銷系統IP</param>
		/// <param name="port">行銷系統TCP port</param>
		/// <param name="oUser">使用者資訊</param>
		/// <param name="retryTimes"></param>
		/// <param name="retryInterval"></param>
		public void Login(string ip, int port, LoginResultObject oUser, int retryTimes = 0, int retryInterval = 60)
		{
			// _isConnected is set only when the connector reports Connected, so a second Login
			// made before that event starts another connect; the earlier connector is detached and
			// disconnected first.
			if (_isConnected)
			{
				_log.DebugFormat("Already connected to {0}:{1}", ip, port);
				return;
			}
			// Unhooking ProcConnectorMessage before Disconnect stops anything the discarded
			// connector raises from reaching this service and changing _isConnected for the new
			// one.
			if (_connector != null)
			{
				_connector.OnMessage -= new Connector.MessageEvent(ProcConnectorMessage);
				_connector.Disconnect();
			}
			_connector = new Connector(true);
            _connector.OnMessage += new Connector.MessageEvent(ProcConnectorMessage);
			// The login result is stored before Connect because the Connected handler calls
			// Verify, which reads the session and user number from it.
			_loginInfo.IPAddress = ip;
			_loginInfo.Port = port;
			_loginInfo.LoginResultObject = oUser;
			// retryTimes defaults to 0 and retryInterval to 60, and both are passed to the
			// connector unchanged. If the connector later raises its Error event, it is reported
			// to OnLostConnection with reason RetryOver.
			_connector.Connect(ip, port, retryTimes, retryInterval);
		}

		/// <summary>
		/// disconnect行銷系統
		/// </summary>
		public void Disconnect()
		{
			// This returns at once until a Connected event has arrived, so a connector still
			// trying to connect is left running by this call.
			if (!_isConnected)
			{
				return;
			}

			_connector.Disconnect();

			// The flag is cleared here as well as in the Disconnected handler, so it is false
			// after return whether or not the connector raises that event.
			_isConnected = false;
			_log.Info("Disconnect ITS");
		}

		#endregion
		#region Heartbeat function

		/// <summary>
		/// 開啟Heartbeat傳送機制
		/// </summary>
		/// <param name="timeoutDuration">時間間隔(以秒為單位)</param>
		/// <param name="session">驗證用的session ID</param>
		/// <param name="accountId"></param>
		public void StartHeartbeat(int timeoutDuration, string session, string accountId)
		{			
			// The flag and parameters are set before the thread starts, so its first read sees
			// them. Calling this again without StopHeartbeat starts a second loop beside the
			// first, and both read the same fields.
			_heartbeatThreadLoop = true;
			_heartbeatDuration = timeoutDuration;
			_heartbeatSession = session;
			_heartbeatAccountId = accountId;

			_heartbeatThread = new Thread(HeartbeatThd);
			_heartbeatThread.SetApartmentState(ApartmentState.STA);
			// As a background thread it does not keep the process alive at exit.
			_heartbeatThread.IsBackground = true;
			_heartbeatThread.Start();
		}

		/// <summary>
		/// 關閉Heartbeat傳送機制
		/// </summary>
		public void StopHeartbeat()
		{
			// Only the flag is cleared. The thread notices after its current sleep ends, so it can
			// linger for up to one interval before exiting.
			_heartbeatThreadLoop = false;
		}

		/// <summary>
		/// Heartbeat傳送thread
		/// </summary>
		protected void HeartbeatThd()
		{
			// The interval is 70% of the timeout in milliseconds, truncated to an int. For
			// example, 30 s gives about 21000 ms. It is computed once, so a later change to
			// _heartbeatDuration only affects a new thread.
			var interval = (int)((float)_heartbeatDuration * 0.7f * 1000);
			while (_heartbeatThreadLoop)
			{
				// Each pass sends before it sleeps, so the first heartbeat goes out as soon as the
				// thread starts.
				Heartbeat();
				Thread.Sleep(interval);
			}
		}

		/// <summary>
		/// 傳送Heartbeat訊息
		/// </summary>
		private void Heartbeat()
		{
			var o = new HeartbeatObject();
			o.Session = _heartbeatSession;
			o.TimeOutDuration = _heartbeatDuration;
			o.AccountId = _heartbeatAccountId;
			string strMessage = o.ToString();
			_log.Info(strMessage);
			// Each heartbeat uses whichever connector is current at send time, so a Login that
			// replaces the connector redirects later heartbeats to the new one.
			_connector.Send(strMessage);
		}

		private void Verify()
		{
			var o = new VerifyObject();
			// This is called from the Connected handler. Login must have been given a non-null
			// LoginResultObject, since its Session and UserNO are read here.
			o.Session = _loginInfo.LoginResultObject.Session;
			o.UserNO = _loginInfo.LoginResultObject.UserNO;
			string strMessage = o.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

		#endregion
		#region Function Call

		/// <summary>
		/// 查詢帳務資訊
		/// </summary>
		/// <param name="accountId"></param>
		public void GetAccountCaptial(string accountId)
		{
			// The request methods in this region share one pattern: the model's ToString composes
			// the wire message, which is logged in full and then sent. Nothing is returned, and
			// replies come back later through ProcReceivedMessage.
			var o = new AccountCaptialObject();
			o.AccountId = accountId;
			string strMessage = o.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

		/// <summary>
		/// 查詢客戶資訊
		/// </summary>
		/// <param name="accountId"></param>
		public void GetAccountBasic(string accountId)
		{
			var o = new AccountBasicObject();
			o.AccountId = accountId;
			string strMessage = o.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

		/// <summary>
		/// 查詢持倉資訊
		/// </summary>
		/// <param name="accountId"></param>
		public void GetAccountPosition(string accountId)
		{
			var o = new AccountPositionObject();
			o.AccountId = accountId;
			string strMessage = o.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

		/// <summary>
		/// 查詢本營業日的下單歷史訂單資訊
		/// </summary>
		/// <param name="accountId"></param>
		public void QuerySuborder(string accountId)
		{
			var o = new QuerySuborderObject();
			o.AccountId = accountId;
			string strMessage = o.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

		/// <summary>
		/// 查詢公告
		/// </summary>
		public void QueryAnnouncement(string userId, string publishStartDate, string publishEndDate, string expiredStartDate, string expiredEndDate)
		{
			var o = new QueryAnnounceObject();
			o.UserId = userId;
			o.PublishStartDate = publishStartDate;
			o.PublishEndDate = publishEndDate;
			o.ExpiredStartDate = expiredStartDate;
			o.ExpiredEndDate = expiredEndDate;
			string strMessage = o.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

		/// <summary>
		/// 查詢即時成交
		/// </summary>
		public void QueryTrade(string accountId)
		{
			var o = new QueryTradeObject();
			o.AccountId = accountId;
			string strMessage = o.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

		/// <summary>
		/// 查詢營業員轄下的所有客戶入金銀行帳戶明細
		/// </summary>
		/// <param name="accountId"></param>
		public void GetAccountBankInfo(string accountId)
		{
			var o = new AccountBankInfo();
			o.AccountId = accountId;
			var strMessage = o.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

        public void GetSeedId()
        {
            var o = new SeedIdObject();
            var strMessage = o.ToString();
            _log.Info(strMessage);
            _connector.Send(strMessage);
        }

        public void GetSummaryITS()
        {
            var o = new SummaryITSObject();
            var strMessage = o.ToString();
            _log.Info(strMessage);
            _connector.Send(strMessage);
        }

		#endregion
		#region Place Order

		public void PlaceOrder(List<OrderObject> lstOrder)
		{
			// A null list is ignored. Orders are sent one at a time in list order, each through
			// the single-order overload.
			if (null == lstOrder)
				return;
			foreach (OrderObject o in lstOrder)
			{
				PlaceOrder(o);
			}
		}
		/// <summary>
		/// 下單
		/// </summary>
		/// <param name="oOrder">下單參數</param>
		public void PlaceOrder(OrderObject oOrder)
		{
			// The message is composed and sent before the log copy is made, so masking the
			// password afterwards cannot alter what was sent.
			String strMsg = oOrder.ToString();
			_connector.Send(strMsg);
			OrderObject oLogOrder = oOrder.Clone();
			// The password is masked on the Clone result, so the logged text shows asterisks in
			// its place.
			oLogOrder.AccountPassword = "******";
			_log.Info(oLogOrder.ToString());
		}

		/// <summary>
		/// 改單
		/// </summary>
		/// <param name="oChgOrder">改單參數</param>
		public void ChangeOrder(OrderChangeObject oChgOrder)
		{
			String strMsg = oChgOrder.ToString();
			_connector.Send(strMsg);
			OrderChangeObject oLogOrder = oChgOrder.Clone();
			oLogOrder.AccountPassword = "******";
			_log.Info(oLogOrder.ToString());
		}

		/// <summary>
		/// 刪單
		/// </summary>
		/// <param name="oCancelOrder">刪單參數</param>
		public void CancelOrder(OrderCancelOrder oCancelOrder)
		{
			String strMsg = oCancelOrder.ToString();
			_connector.Send(strMsg);
			// OrderCancelOrder.Clone is a MemberwiseClone, so assigning the password on the copy
			// replaces only the copy's string, and the caller's object keeps the real password.
			OrderCancelOrder oLogOrder = oCancelOrder.Clone();
			oLogOrder.AccountPassword = "******";
			_log.Info(oLogOrder.ToString());
		}


		#endregion
		#region Calculate Fee

		/// <summary>
		/// 詢價
		/// </summary>
		/// <param name="oCalcFee">詢價指令</param>
		public void CalcFee(CalcFeeObject oCalcFee)
		{
			string strMessage = oCalcFee.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

		#endregion

		#region Deposit/Withdraw

		/// <summary>
		/// 出入金
		/// </summary>
		/// <param name="oCash">出入金指令</param>
		public void CashDepositWithdraw(CashObject oCash)
		{
			string strMessage = oCash.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}

        public void PlaceMoneyVoucher(MoneyVoucherObject oMoneyVoucher)
        {
            string strMessage = oMoneyVoucher.ToString();
            _log.Info(strMessage);
            _connector.Send(strMessage);
        }

		#endregion

		#region Force Logout

		/// <summary>
		/// 啟動監聽強制登出機制
		/// </summary>
		/// <param name="deviceStateKey"></param>
		public void MonitorForceLogout(String deviceStateKey)
		{
			// The same key serves as the request handle and as the routing key.
			// ProcReceivedMessage raises OnLogoutForceResult for an image reply whose handle
			// equals it.
			var o = new LogoutForceObject();
			o.Handle = deviceStateKey;
			o.DeviceStateKey = deviceStateKey;
            // The key is stored before sending, so a reply that arrives right after Send is
            // already matched. Only the latest key is kept, so replies for an earlier key stop
            // matching.
            this._strDeviceStateKey = deviceStateKey;
			string strMessage = o.ToString();
			_log.Info(strMessage);
			_connector.Send(strMessage);
		}


		#endregion

        #region Resignation

        /// <summary>
        /// 啟動重簽署下單機制
        /// </summary>
        /// <param name="accoundId"></param>
        public void BOCResignSub(String accoundId)
        {
            var oBOCResign = new BOCResignSubObject();
            // This is a fixed handle. ProcReceivedMessage routes resign replies by the RESIGN_
            // prefix of the image handle.
            oBOCResign.Handle = "HDLResignSub";
            oBOCResign.AccountId = accoundId;
            string strMessage = oBOCResign.ToString();
            _log.Info(strMessage);
            _connector.Send(strMessage);
        }

        public void BOCResignPlace(BOCResignObject oBOCResign)
        {
            string strMessage = oBOCResign.ToString();
            _log.Info(strMessage);
            _connector.Send(strMessage);
        }
        #endregion
		#region Parse Message

		/// <summary>
		/// 解析行銷系統訊息
		/// </summary>
		/// <param name="strData">行銷系統訊息</param>
		private void ProcReceivedMessage(String strData)
		{			
			#region Parse command

			var strCmd = MessageParser.ParseCommand(strData);

			// The raw text is logged before dispatch, so every message is logged. Commands the
			// switch does not list are then dropped.
			_log.Info(strData);
			switch (strCmd)
			{
				#region Package

				case "image":
					{
						// Image replies are told apart by their first argument, the handle. A null
						// or empty handle drops the message.
						var handle = MessageParser.ParseFirstArgument(strData);
						if (!string.IsNullOrEmpty(handle))
						{
							// The checks run in this order and the first match wins. ACCTPOS_x
							// does not start with ACCT_ because its fifth character is P, so
							// position replies are not taken as capital ones. The prefix checks
							// come before the device-key comparison, so a key with one of these
							// prefixes would be routed by the prefix.
							if (handle.StartsWith("ACCT_"))
							{
								// A message is parsed only when a handler is set, so with no
								// subscriber it is never parsed.
								if (null != OnAccountCaptialResult)
								{
									OnAccountCaptialResult(AccountCaptialResultObject.Parse(strData));
								}
							}
							else if (handle.StartsWith("ACCTPOS_"))									
							{
								if (null != this.OnAccountPositionResult)
								{
									OnAccountPositionResult(AccountPositionResultObject.Parse(strData));
								}
							}
							else if (handle.StartsWith("ORDA_"))
							{
								if (null != OnOrderBook)
								{
                                    OnOrderBook(OrderBookObject.Parse(strData));
								}
							}
							else if (handle.StartsWith("ERRORD_"))
							{
                                if (null != OnOrderBookError)
								{
                                    OnOrderBookError(OrderBookErrorObject.Parse(strData));
								}
							}
                            else if (handle.StartsWith("RESIGN_"))
                            {
                                if (null != OnBOCResignResult)
                                {
                                    OnBOCResignResult(BOCResignResultObject.Parse(strData));
                                }
                            }
                            else if (handle.StartsWith("CALCD_"))
							{
								if (null != OnCalcFeeResult)
								{
                                    OnCalcFeeResult(CalcFeeResultObject.Parse(strData));
								}
							}
							else if (handle == this._strDeviceStateKey)
							{
								if (null != OnLogoutForceResult)
								{
									OnLogoutForceResult(LogoutForceResultObject.Parse(strData));
								}
							}
                            else if (handle == "SUMMARY_ITS")
                            {
                                if (null != OnSummaryITSResult)
                                {
                                    OnSummaryITSResult(SummaryITSResultObject.Parse(strData));
                                }
                            }
						}
						// A handle that matches no branch is dropped without notice.
						break;
					}

				case "customquery":
					{
						var oMessage = MessageParser.Parse(strData, 1);
						string strFuncName = null;
						// The function name comes from attribute 457. When that key is absent,
						// strFuncName stays null and no branch below matches.
						if (oMessage.Attributes.ContainsKey(457))
						{
							strFuncName = oMessage.Attributes[457];
						}

						// The string == operator compares values, and a null strFuncName simply
						// compares unequal to every name.
						if ("LoadAccountBankList" == strFuncName)
						{
							if (null != OnAccountBankInfoResult)
							{
								OnAccountBankInfoResult(AccountBankInfoResultObject.Parse(strData));
							}
						}
						else if ("GetMoreAcctInfo" == strFuncName)
						{
							if (null != OnAccountBasicResult)
							{
								OnAccountBasicResult(AccountBasicResultObject.Parse(strData));
							}
						}
                        else if ("GetSeedID" == strFuncName)
                        {
                            if (null != OnSeedIdResult)
                            {
                                OnSeedIdResult(Model.SeedIdResultObject.Parse(strData));
                            }
                        }
                        else if ("LoadAnnouncement" == strFuncName)
                        {
                            if (null != OnAnnouncementResult)
                            {
                                OnAnnouncementResult(Model.QueryAnnounceResultObject.Parse(strData));
                            }
                        }
						break;
					}

				#endregion
				#region Error / Session

				// This raises a Connected status to subscribers but leaves _isConnected alone;
				// only connector events change that flag.
				case "session":
					if (null != OnConnectionStatus)
					{
                        ConnectionStatusObject o = new ConnectionStatusObject();
                        o.Server = "ITS";
						o.Event = ConnectionStatusObject.ConnectionEvent.Connected;
						OnConnectionStatus(o);
					}
					break;

				case "error":
					// The error is parsed even with no OnErrorResult subscriber, because its code
					// is needed for the session check below.
					var oError = ErrorResultObject.Parse(strData);
					if (null != OnErrorResult)
					{
						OnErrorResult(oError);
					}

					// 21: Session ID invalid 連線失效
					if (oError.ErrorCode == 21 && null != OnLostConnection)
					{
                        LostConnectionObject o = new LostConnectionObject();
                        o.Server = "ITS";
						o.LostReason = Torravo.Client.Common.Model.LostConnectionObject.Reason.SessionLost;
						OnLostConnection(o);
					}
					break;

				#endregion
			}
			#endregion
		}

		/// <summary>
		/// Callback function for connector
		/// </summary>
		/// <param name="oConnectorData">訊息資料</param>
		private void ProcConnectorMessage(ConnectorData oConnectorData)
		{
			LostConnectionObject oLostConnection = null;
			// Connector events map to the connected flag and to lost-connection reasons: Failed
			// becomes NetworkLost and Error becomes RetryOver.
			switch (oConnectorData.Event)
			{
				case ConnectorEvent.Connected:
					// The flag is set before Verify. Every Connected event sends a fresh Verify,
					// including any later reconnect the connector makes.
					_isConnected = true;
					Verify();
					break;

				case ConnectorEvent.Failed:
					// The link dropped: a later Login connects again.
					_isConnected = false;
					if (null != OnLostConnection)
					{
                        oLostConnection = new LostConnectionObject();
                        oLostConnection.Server = "ITS";
						oLostConnection.LostReason = Torravo.Client.Common.Model.LostConnectionObject.Reason.NetworkLost;
						OnLostConnection(oLostConnection);
					}
					break;

				case ConnectorEvent.Data:
					ProcReceivedMessage(oConnectorData.Message);
					break;

				// Connecting is ignored, and _isConnected stays false until Connected.
				case ConnectorEvent.Connecting:
					break;

				// Disconnected comes only from Disconnect, so it clears the flag and raises no event.
				case ConnectorEvent.Disconnected:
					_isConnected = false;
                    break;

                case ConnectorEvent.Error:
                    // Error leaves _isConnected unchanged, and the lost-connection object is built
                    // even when no handler is set.
                    oLostConnection = new LostConnectionObject();
                    oLostConnection.Server = "ITS";
                    oLostConnection.LostReason = Torravo.Client.Common.Model.LostConnectionObject.Reason.RetryOver;
                    if (null != this.OnLostConnection)
                    {
                        OnLostConnection(oLostConnection);
                    }
					break;
			}
		}
		#endregion

		#region Private variable

		/// <summary>
		/// ITSService的單件的實例
		/// </summary>
		private static readonly ITSService _instance = new ITSService();


		/// <summary>
		/// This is volatile because StopHeartbeat writes it from the caller's thread while
		/// HeartbeatThd loops on it.
		/// </summary>
		private volatile bool _heartbeatThreadLoop;
		private Thread _heartbeatThread;

		/// <summary>
		/// The value is in seconds. StartHeartbeat overwrites it before each thread starts, and
		/// Heartbeat copies it into each HeartbeatObject as TimeOutDuration.
		/// </summary>
		private int _heartbeatDuration = 3000; // seconds
		private string _heartbeatSession;
		private string _heartbeatAccountId;

		/// <summary>
		/// 登入資訊
		/// </summary>
		private class LoginInfo
		{
			private string _strIPAddress;
			private int _iPort;
			private LoginResultObject _oLoginResultObject;

			public string IPAddress
			{
				set { _strIPAddress = value; }
				get { return _strIPAddress; }
			}

			public int Port
			{
				set { _iPort = value; }
				get { return _iPort; }
			}

			public LoginResultObject LoginResultObject
			{
				set { _oLoginResultObject = value; }
				get { return _oLoginResultObject; }
			}
		}

		#endregion


		#region Public event

        /// <summary>
        /// Each delegate receives the result object that ProcReceivedMessage or
        /// ProcConnectorMessage builds for one reply or connection event.
        /// </summary>
        public delegate void OrderBook(OrderBookObject oOrderBook);

		public delegate void OrderBookError(OrderBookErrorObject oOrderBookError);

		public delegate void ErrorResult(ErrorResultObject oErrorResult);

		public delegate void CalcFeeResult(CalcFeeResultObject oCalcFeeResult);

		public delegate void AccountCaptialResult(AccountCaptialResultObject oAccountCaptialResult);

		public delegate void AccountBasicResult(AccountBasicResultObject oAccountBasicResult);

		public delegate void AccountPositionResult(AccountPositionResultObject oAccountPositionResult);

		public delegate void AccountBankInfoResult(AccountBankInfoResultObject oAccountBankInfoResult);

		public delegate void SeedIdResult(SeedIdResultObject oSeedIdResult);

		public delegate void LogoutForceResult(LogoutForceResultObject oLogoutForceResult);

        public delegate void BOCResignResult(BOCResignResultObject oBOCResignResult);

        public delegate void SummaryITSResult(SummaryITSResultObject oSummaryITSResult);

		public delegate void LostConnection(LostConnectionObject oLostConnection);

        public delegate void AnnouncementResult(QueryAnnounceResultObject oAnnouncement);

		public delegate void ConnectionStatus(ConnectionStatusObject oConnectionStatus);

		/// <summary>
		/// These are public delegate fields rather than events, so += adds a handler while a plain
		/// = replaces every earlier one. Each field is null-checked before it is invoked, on the
		/// thread that calls ProcConnectorMessage.
		/// </summary>
		public AccountCaptialResult OnAccountCaptialResult;
		public AccountBasicResult OnAccountBasicResult;
		public AccountPositionResult OnAccountPositionResult;
		public AccountBankInfoResult OnAccountBankInfoResult;
		public ErrorResult OnErrorResult;
		public OrderBook OnOrderBook;
		public CalcFeeResult OnCalcFeeResult;
		public SeedIdResult OnSeedIdResult;
		public LogoutForceResult OnLogoutForceResult;
        public SummaryITSResult OnSummaryITSResult;
		public OrderBookError OnOrderBookError;
		public LostConnection OnLostConnection;
        public AnnouncementResult OnAnnouncementResult;
		public BOCResignResult OnBOCResignResult;
		public ConnectionStatus OnConnectionStatus;
		#endregion
	}
}
