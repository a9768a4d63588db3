using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Forms.DataVisualization.Charting;
using log4net;
using Torravo.Client.Common.Base;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.UserControls;
using Torravo.Client.Trader.Views.Cash;
using Torravo.Client.Trader.Views.Update;
using Torravo.Client.Trader.Views.User;
using Win32Interop;

namespace Torravo.Client.Trader.Views.Home
{
    using Common = Torravo.Client.Trader.Util.Common;

    public partial class HomeUI : Window
    {
        const int CHECK_INTERVAL = 2;

        /// <summary>
        /// Start value of widthRatio. SetNormalWindow makes the window as tall as the work area and
        /// this many times as wide, so a work area 1040 pixels high gives a width of about 1849.
        /// </summary>
        const double DEFAULT_IMAGE_RATIO_4_3 = 1.777778;

        /// <summary>
        /// Logger named after the view, used by the service callbacks and the list refreshes; the
        /// order buttons log through the static type-named logger log instead.
        /// </summary>
        private static log4net.ILog _log = log4net.LogManager.GetLogger("Trader.Views.Home");
        /// <summary>
        /// Quote rows behind QuotationList, one per symbol. OnPriceReceived adds a row on a
        /// symbol's first quote and replaces it on later ones. UpdateCustomQuotes picks the custom
        /// panel rows from this list, and RefreshPrices takes row 0 as the chart symbol when none
        /// is set.
        /// </summary>
        public ObservableCollection<SubPriceResultObjectVO> _listSubPriceResult = new ObservableCollection<SubPriceResultObjectVO>();
        /// <summary>
        /// Rows of the custom quote panel CustomControl, taken from _listSubPriceResult for the
        /// symbols in AppConfig.CustomPrice. OnCustomQuoteClick empties the list, and
        /// UpdateCustomQuotes adds or replaces rows by symbol.
        /// </summary>
        private ObservableCollection<SubPriceResultObjectVO> _listOpenPositionSubPriceResult = new ObservableCollection<SubPriceResultObjectVO>();
        /// <summary>
        /// Holding groups behind dg_Holding. UpdateHoldDetailUI adds or replaces rows by ClinchDeal
        /// and drops emptied ones, and RefreshHoldingPrices updates matching rows in place.
        /// </summary>
        private ObservableCollection<HoldDetailGroupObjectVO> _listHoldDetailResult = new ObservableCollection<HoldDetailGroupObjectVO>();
        /// <summary>
        /// Scratch list that RefreshOrderBookLists reuses for its three queries in turn; after a
        /// refresh it holds the result of the last query, the cash in/out orders.
        /// </summary>
        private List<OrderBookObject> _listOrderBookResult = new List<OrderBookObject>();
        /// <summary>
        /// Rows behind dg_Position. RefreshPositions merges into them by Product while it holds
        /// closePositionLock, so the adds and removes of two concurrent refreshes cannot
        /// interleave.
        /// </summary>
        private ObservableCollection<AccountPositionResultObjectVO> _dgPositionDataSource = new ObservableCollection<AccountPositionResultObjectVO>();
        /// <summary>
        /// Set by OnInitialDataArrived once both start-up slots have arrived, and cleared when
        /// OnLostConnection starts an ITS reconnect. While it is false, ProcessOrderBook shows no
        /// pop-ups, OnOrderBookError drops errors and OnLogoutForceResult ignores forced logouts.
        /// </summary>
        volatile bool _isReady = false;
        volatile bool _ddsConnectionEverFailed = true;
        /// <summary>
        /// Keys of the order-book messages already handled, each built as OrderNumber + Status +
        /// ChangeTime. OnOrderBook drops any message whose key is already here, and keys are kept
        /// for the life of the window.
        /// </summary>
        List<string> oldSymbolList = new List<string>();
        /// <summary>
        /// Update time of the latest order error shown; OnOrderBookError compares the time of each
        /// new error with it.
        /// </summary>
        String lastUpdateTime = "";
        /// <summary>
        /// Chart data with Middle and Time columns. ResetChart replaces it with a new table on each
        /// symbol change, and BindChart makes that new table the chart's DataSource, so
        /// UpdateChartData fills the table the chart is bound to.
        /// </summary>
        DataTable dtable = new DataTable();
        string _ddsStatus;
        string _itsStatus;
        string _ssmStatus;
        private volatile bool PC_INTERNET_OK = true;
        private volatile bool INTERNET_OK = true;
        private volatile bool ITS_INTERNET_OK = true;
        private volatile bool DDS_INTERNET_OK = true;
        /// <summary>
        /// Busy window that user_Loaded shows and OnInitialDataReady closes. A non-null value here
        /// is also the gate in OnInitialDataArrived: slots that arrive before the window has loaded
        /// are recorded but not yet counted.
        /// </summary>
        ProgressBarUI _pbObj = null;
        /// <summary>
        /// OrderIds whose cancellation has already been announced, so that BuildOrderTip shows each
        /// cancellation only once.
        /// </summary>
        List<string> _hisLogSymbol = new List<string>();
        /// <summary>
        /// OrderIds whose acceptance has already been announced, so an accepted order pops up once
        /// however many queued updates follow it.
        /// </summary>
        List<string> _yjlsList = new List<string>();

        /// <summary>
        /// Products for both product combo boxes, which share this list as their ItemsSource.
        /// OnPriceReceived appends a symbol on the UI thread when its first quote arrives, so the
        /// combos fill as symbols arrive.
        /// </summary>
        List<ProductObjectVO> allproductList = new List<ProductObjectVO>();
        /// <summary>
        /// True until QueryHistoryHoldOrders has replayed the history. Until then OnOrderBook only
        /// queues messages, so the history positions are in HoldDetail before any live order is
        /// applied.
        /// </summary>
        volatile bool _isLoadingHistory = true;

        /// <summary>
        /// Order-book messages waiting to be processed; they are read and written only while
        /// openPositionLock is held.
        /// </summary>
        Queue<Torravo.Client.Common.Model.OrderBookObject> orderBookQueue = new Queue<Torravo.Client.Common.Model.OrderBookObject>();

        /// <summary>
        /// Guards orderBookQueue and serialises ProcessOrderBook between the ITS callback and the
        /// history thread, so messages are applied one at a time in the order they arrived.
        /// </summary>
        object openPositionLock = new object();

        /// <summary>
        /// Held by RefreshPositions for its whole merge into _dgPositionDataSource.
        /// </summary>
        object closePositionLock = new object();
        double pinchRangeNum = 0.0D;

        /// <summary>
        /// Set when ITS reports Connected and cleared when OnLostConnection reconnects ITS.
        /// Together with _ddsConnected it drives the recovery check in OnConnectionStatus.
        /// </summary>
        volatile bool _itsConnected = false;
        /// <summary>
        /// DDS counterpart of _itsConnected: set on a DDS Connected event and cleared when
        /// OnLostConnection reconnects DDS.
        /// </summary>
        volatile bool _ddsConnected = false;
        /// <summary>
        /// Set when the recovery check in OnConnectionStatus passes, so OnServicesRecovered runs
        /// once per recovery. OnLostConnection clears it whenever it starts a reconnect.
        /// </summary>
        volatile bool _servicesRecovered = false;
        /// <summary>
        /// Set the first time a network loss prompts the user. While it is set, later network-loss
        /// reports return at once and do not prompt again.
        /// </summary>
        volatile bool _reconect = false;
        /// <summary>
        /// The two start-up slots of OnInitialDataArrived: index 0 for the capital reply and index
        /// 1 for the history load. Slots are never cleared, so after a reconnect the next capital
        /// reply alone brings the count to two again.
        /// </summary>
        bool[] signdirection = new bool[2];
        /// <summary>
        /// True until OnInitialDataReady has been dispatched and cleared right after, so the busy
        /// window is closed and the products are loaded only the first time.
        /// </summary>
        bool prevailDirection = true;
        /// <summary>
        /// Taken only inside OnLostConnection, around the SSM re-login, the network-retry prompt
        /// and the DDS/ITS reconnect steps. Concurrent loss reports from different services
        /// therefore decide one at a time whether a reconnect is already under way.
        /// </summary>
        object KChartTimerLock = new object();
        /// <summary>
        /// Every alert displayed this session, in arrival order; after each new alert dg_yjls is
        /// rebound to a copy of this list.
        /// </summary>
        private List<AlertResultVO> _listAllAlerts = new List<AlertResultVO>();
        /// <summary>
        /// Maps the index of an alert setting in the settings list to the number of times it may
        /// still be displayed. OnAlertReceived fills an entry from FrequencyTimes the first time
        /// that setting fires.
        /// </summary>
        private Dictionary<int, int> hashCodeToIndex = new Dictionary<int, int>();
        /// <summary>
        /// The alert OnAlertReceived is handling, already converted for display.
        /// </summary>
        AlertResultVO _selectedAlertItem = null;

        /// <summary>The symbols the open form, the close form and the chart show.</summary>
        string symbleOpen;
        string symbleClose;
        string chartSymbol;
        /// <summary>
        /// The account's latest TradeLimit, the margin basis of the maximum order quantity.
        /// </summary>
        float m_MarginCalculateBasic;
        /// <summary>Set once the chart has been built for the selected symbol.</summary>
        volatile bool Isvailibale;
        /// <summary>Whether heartbeat losses count: while false they are only logged.</summary>
        volatile bool _canTrade = true;
        /// <summary>True while the holding detail, not the position summary, is refreshed.</summary>
        volatile bool _holdingMode;
        /// <summary>Cleared while a form is rebuilt, so a quote does not overwrite its captions.</summary>
        volatile bool _openPriceRefreshEnabled = true;
        volatile bool _closePriceRefreshEnabled = true;
        /// <summary>
        /// True while SetFullScreen is in effect; SwitchChart_Click flips it on each click.
        /// </summary>
        bool _chartSwitched;
        /// <summary>
        /// True when the close form was filled from a dg_Holding row. btn_Close_Click then requires
        /// that row to stay selected and closes it by its InternalId, with its HoldQty as the
        /// limit. When false, the close goes by symbol against the summed long or short position.
        /// </summary>
        bool symbleCloseChanged;
        bool m_IsInit;
        bool isManualServer;
        volatile bool received_ITS_status_message;
        /// <summary>
        /// Selects which price rule SetOrderPrice applies.
        /// </summary>
        Enum_OrderType _orderType;
        /// <summary>
        /// True while the buy button of the open form is checked; UpdateMarketPrice then shows the
        /// Buy price, otherwise the Sell price.
        /// </summary>
        bool JC_hf_JCF_bHh = true;
        /// <summary>
        /// Factor SetOrderPrice uses for trace orders when the margin basis is zero: the price
        /// becomes Buy + Buy × factor.
        /// </summary>
        float JC_hf_ET5_Txb3;
        /// <summary>
        /// Factor SetOrderPrice uses for trace orders when the margin basis and the previous factor
        /// are both zero: the price becomes Buy − Buy × factor / 1000.
        /// </summary>
        float JC_hf_ET5_Tb3;
        /// <summary>
        /// Tick offsets that SetOrderPrice passes to Common.InverseTick: this one for a restricted
        /// order's limit price, Offset_OpenImmediateZS for the stop-loss price and
        /// Offset_OpenImmediateZY for the stop-gain price.
        /// </summary>
        int Offset;
        int Offset_OpenImmediateZS;
        int Offset_OpenImmediateZY;
        float undefinefloat;
        /// <summary>
        /// Alert that IsSelectedAlert compares other rows with, by SeqId.
        /// </summary>
        AlertResultObjectVO selectedAlert;
        List<AccountPositionResultObjectVO> selectedPositionRow = new List<AccountPositionResultObjectVO>();
        List<OrderBookObject> changePlanData = new List<OrderBookObject>();
        PopWindow errorPopWindow;
        /// <summary>
        /// Width-to-height ratio that SetNormalWindow applies to the work-area height.
        /// </summary>
        double widthRatio = DEFAULT_IMAGE_RATIO_4_3;
        /// <summary>
        /// One notice window reused for every lost connection: OnLostConnection centres and shows
        /// it, OnServicesRecovered hides it, and LoadQueryUserInfo sets this window as its owner.
        /// </summary>
        LostConnectionUI _LostConnectionUI = new LostConnectionUI();
        /// <summary>
        /// Clock and chart timers, created and started by LoadMenuSystemTime and StartSignalTimer.
        /// Both tick on the UI thread, so their handlers can touch controls directly.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _clockTimer;
        System.Windows.Threading.DispatcherTimer _chartTimer;

        #region 主界面
        public HomeUI()
        {
            InitializeComponent();
            // Starts all services before the window has loaded, so callbacks can arrive before
            // user_Loaded creates _pbObj. OnInitialDataArrived records such slots and counts them
            // later.
            InitializeService();
        }

        private void user_Loaded(object sender, RoutedEventArgs e)
        {
            // The busy window stays up until the capital reply and the history load have both
            // arrived and OnInitialDataReady closes it.
            _pbObj = new ProgressBarUI();
            _pbObj.Show();

            // Runs the history query on a background thread; order-book messages that arrive
            // meanwhile wait in orderBookQueue.
            LoadSymbolHistory();
            LoadSubPriceResult();
            // Binds QuotationList to _listSubPriceResult, which fills as quotes arrive.
            GetSubPriceList();
            InitLoadSymbolInfo();
            LoadMenuSystemTime();

            // Binds the product combos only if PriceList already holds symbols; otherwise
            // RefreshProductLists binds them once quotes arrive.
            InitOrderForm();
            paintImage();

            // The chart must be built before its timer starts: ResetChart sets Isvailibale, and
            // without it RefreshPrices does nothing.
            InitSignalChart();
            StartSignalTimer();

            LoadQueryUserInfo();
        }

        private void user_Closed(object sender, EventArgs e)
        {
            // Drops the subscriptions and disconnects the services before the process ends.
            StopAllService();
            Environment.Exit(0);
            if (_pbObj != null)
            {
                _pbObj.Close();
            }
        }
        #endregion

        private void InitializeService()
        {
            // DDS is given the configured symbols before it logs in.
            DDSService.Instance().Symbols = AppInfo.Instance().SymbolConfig.Symbols;
            // The status handler is set before Login and the data handlers after it. DDS and ITS
            // share OnConnectionStatus, which tells them apart by status.Server.
            DDSService.Instance().OnConnectionStatus = new DDSService.ConnectionStatus(OnConnectionStatus);
            DDSService.Instance().Login(AppInfo.Instance().EOMS.DDSIP, AppInfo.Instance().EOMS.DDSPort, AppInfo.Instance().LoginResult, 0, 60);
            DDSService.Instance().OnSubPriceResult = new DDSService.SubPriceResult(OnPriceReceived);
            // The DDS symbol-list reply goes to SubscribeSymbols, which subscribes each symbol's
            // quotes; those quotes then arrive in OnPriceReceived.
            DDSService.Instance().OnSubPriceListResult = new DDSService.SubPriceListResult(SubscribeSymbols);
            // DDS, ITS and SSM all report losses to the same OnLostConnection, which branches on
            // Server and LostReason.
            DDSService.Instance().OnLostConnection = new DDSService.LostConnection(OnLostConnection);
            DDSService.Instance().OnSubAnnouncementResult = new DDSService.SubAnnouncementResult(OnAnnouncement);

            ITSService.Instance().OnConnectionStatus = new ITSService.ConnectionStatus(OnConnectionStatus);
            ITSService.Instance().Login(AppInfo.Instance().EOMS.ITSIP, AppInfo.Instance().EOMS.ITSPort, AppInfo.Instance().LoginResult, 0, 60);
            ITSService.Instance().OnAccountBasicResult = new ITSService.AccountBasicResult(OnAccountBasic);
            ITSService.Instance().OnAccountCaptialResult = new ITSService.AccountCaptialResult(OnAccountCapital);
            ITSService.Instance().OnAccountPositionResult = new ITSService.AccountPositionResult(OnAccountPosition);
            // Order updates go through OnOrderBook, which drops duplicates and queues the rest
            // before they are processed.
            ITSService.Instance().OnOrderBook = new ITSService.OrderBook(OnOrderBook);
            ITSService.Instance().OnErrorResult = new ITSService.ErrorResult(OnErrorResult);
            ITSService.Instance().OnLogoutForceResult = new ITSService.LogoutForceResult(OnLogoutForceResult);
            ITSService.Instance().OnSummaryITSResult = new ITSService.SummaryITSResult(OnSummaryITSResult);
            ITSService.Instance().OnLostConnection = new ITSService.LostConnection(OnLostConnection);
            ITSService.Instance().OnOrderBookError = new ITSService.OrderBookError(OnOrderBookError);

            // SSM errors go to IgnoreErrorResult and are dropped; only ITS errors reach the status
            // bar, through OnErrorResult.
            SSMService.Instance().OnErrorResult = new SSMService.ErrorResult(IgnoreErrorResult);
            SSMService.Instance().OnLostConnection = new SSMService.LostConnection(OnLostConnection);
            // A completed SSM re-login arrives in OnSSMLoginResult, which stores the result and
            // then reconnects ITS.
            SSMService.Instance().OnLoginResult = new SSMService.LoginResult(OnSSMLoginResult);

            AlertManage.Instance().OnAlertResult = new AlertManage.AlertResult(OnAlertReceived);
            // OrderBooks reports orders to MarkForceCancelled, which cancels them through
            // CancelOrder with the reason "Force Cancelled".
            OrderBooks.Instance().OnCancelOrder = new OrderBooks.CancelOrderByMarket(MarkForceCancelled);

            // PopupUIHelper shows this window's pop-up messages in labPopup.
            PopupUIHelper.Instance().SetLabel(labPopup);
            PopupUIHelper.Instance().Start();

            // A lost network connection ends the session from the UI thread.
            InternetChecker.Instance().OnLostConnection = () => this.Dispatcher.Invoke(new Action(OnConnectionClosed));
            InternetChecker.Instance().Start();
        }

        private void StopAllService()
        {
            // Subscriptions are dropped while DDS is still connected, the heartbeat stops before
            // ITS disconnects, and SSM logs the session out before it disconnects.
            UnSubAllPrice();
            PopupUIHelper.Instance().Stop();
            InternetChecker.Instance().Stop();
            ITSService.Instance().StopHeartbeat();
            SSMService.Instance().Logout(AppInfo.Instance().LoginResult.Session);
            DDSService.Instance().Disconnect();
            ITSService.Instance().Disconnect();
            SSMService.Instance().Disconnect();
        }

        private void InitLoadSymbolInfo()
        {
            var config = AppInfo.Instance().AppConfig;
            // The server whose Code equals CurServer. When none matches, the caption shows only
            // the label, because concatenating null adds nothing.
            NetworkConfig server = config.ServerList.Find(s => IsSelectedServer(config, s));
            labVersion.Content = "版本: 1.0.32";
            labServices.Content = "服务站：" + (server != null ? server.DisplayName : null);
            labUsername.Content = "登录账号：" + config.Username;
            string ddsIp = AppInfo.Instance().EOMS.DDSIP;
            string itsIp = AppInfo.Instance().EOMS.ITSIP;
            labDDS.Content = "DDS：" + ddsIp;
            labITS.Content = "ITS：" + itsIp;
        }

        private void OnSSMLoginResult(LoginResultObject loginResult)
        {
            // Second half of session recovery. OnLostConnection set the SSM status to 3 and asked
            // for a re-login; the new result replaces the stored one, whose Session, SessionKey
            // and TimeoutDuration later ITS calls read, before ITS is reconnected.
            AppInfo.Instance().LoginResult = loginResult;
            // Status 1 lets a later session loss start another SSM re-login, since
            // OnLostConnection does so only while the status is not 3.
            AppInfo.Instance().ConnectionStatusSSM = 1;
            ReconnectHelper.Instance().ReconnectITS();
        }

        private void OnConnectionStatus(ConnectionStatusObject status)
        {
            // Events other than Connected change nothing here and only reach the recovery check
            // below.
            if (status.Event == ConnectionStatusObject.ConnectionEvent.Connected)
            {
                if (status.Server == "ITS")
                {
                    // ITS connected: account data is requested first, and the replies come back
                    // through OnAccountBasic, OnAccountCapital, OnAccountPosition and
                    // OnSummaryITSResult. The heartbeat then runs with the login's timeout and
                    // session.
                    RequestAccountInfo();
                    _itsConnected = true;
                    ITSService.Instance().StartHeartbeat(AppInfo.Instance().LoginResult.TimeoutDuration, AppInfo.Instance().LoginResult.Session, AppInfo.Instance().Login.Username);
                    AppInfo.Instance().ConnectionStatusITS = 1;
                }
                else if (status.Server == "DDS")
                {
                    // DDS connected: the announcement and symbol-list subscriptions are renewed,
                    // and the list reply subscribes the quotes again through SubscribeSymbols.
                    SubscribeDDS();
                    _ddsConnected = true;
                    // Status 1 lets OnLostConnection start a DDS reconnect on the next loss, since
                    // it does so only while the status is not 3.
                    AppInfo.Instance().ConnectionStatusDDS = 1;
                }
            }

            // Either connection can complete this check, so it runs when whichever service
            // connects second reports in, once until a connection is lost again.
            if (_itsConnected && _ddsConnected && !_servicesRecovered)
            {
                _log.Info("ITS&DDS Recovered");
                _servicesRecovered = true;
                this.Dispatcher.Invoke(new Action(OnServicesRecovered));
            }
        }

        private void RequestAccountInfo()
        {
            string userName = AppInfo.Instance().Login.Username;
            ITSService.Instance().GetAccountBasic(userName);
            ITSService.Instance().GetAccountCaptial(userName);
            ITSService.Instance().GetAccountPosition(userName);
            // Watches for a forced logout of this device; notices arrive in OnLogoutForceResult.
            ITSService.Instance().MonitorForceLogout(AppInfo.Instance().LoginResult.DeviceStateKey);
            // The summary reply tells OnSummaryITSResult whether trading is possible.
            ITSService.Instance().GetSummaryITS();
        }

        private void SubscribeDDS()
        {
            DDSService.Instance().SubAnnouncement();
            DDSService.Instance().SubPriceList();
        }

        private void UnSubAllPrice()
        {
            // Unsubscribes each symbol PriceList holds, then the symbol-list subscription;
            // SubscribeDDS renews both after the next DDS connect.
            foreach (string symbol in PriceList.Instance().GetSymbolList())
            {
                DDSService.Instance().UnSubPrice(symbol);
            }
            DDSService.Instance().UnsubPriceList();
        }

        private void LoadSymbolHistory()
        {
            // A background thread, so a slow report query neither blocks the UI nor keeps the
            // process alive at exit.
            Thread thread = new Thread(new ThreadStart(QueryHistoryHoldOrders));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        private void QueryHistoryHoldOrders()
        {
            OpenPositionListReportObject report = null;
            // Queries the last workday only: the start and end dates are the same day, formatted
            // as yyyy/MM/dd.
            DateTime lastWorkday = Common.GetLastWorkday(DateTime.Now);
            string userName = AppInfo.Instance().Login.Username;
            string startDate = lastWorkday.ToString("yyyy/MM/dd");
            string endDate = lastWorkday.ToString("yyyy/MM/dd");
            // A failed query is only logged. report stays null, and loading still finishes below,
            // so the queued live orders are still processed.
            try
            {
                _log.Info("Start Search History Hold Orders");
                ReportService.Instance().Connect(AppInfo.Instance().CurNetwork.ReportURL);
                report = ReportService.Instance().GetOpenPositionList(userName, startDate, endDate);
                _log.Info("Finish Search History Hold Orders");
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Error Search History: {0}", ex.ToString());
            }

            // Nothing is replayed when the query failed.
            if (report != null)
            {
                // Each open position in the report becomes a completed open order, so HoldDetail
                // builds its holding groups as if that order had just filled. BS 0 means buy with
                // quantity BQty; any other value means sell with SQty.
                foreach (OpenPositionReportObject position in report.OpenPositionQuery)
                {
                    OrderBookObject order = new OrderBookObject();
                    // Codes and order numbers are trimmed, and the order number serves as both
                    // transaction number and order number.
                    order.StockSymbol = position.ProductCode.Trim();
                    order.Status = EOrderStatus.Completed;
                    order.OpenClose = EOpenClose.Open;
                    order.TranscationNumber = position.OrderNo.Trim();
                    order.OrderNumber = position.OrderNo.Trim();
                    order.Price = position.OpenPositionPrice;
                    // The memo marks the order as an opening by its number, e.g. "Open:A1;" for
                    // order A1.
                    order.Memo = string.Format("Open:{0};", position.OrderNo.Trim());
                    order.CreationTime = position.Date.ToShortDateString();
                    if (position.BS == 0)
                    {
                        order.BuySell = EBuySell.Buy;
                        order.Qty = position.BQty;
                    }
                    else
                    {
                        order.BuySell = EBuySell.Sell;
                        order.Qty = position.SQty;
                    }
                    // Added straight to HoldDetail rather than through ProcessOrderBook, so
                    // history creates no pop-ups and no order-book entries.
                    HoldDetail.Instance().AddOrderBook(order);
                }
            }

            // The flag is cleared before the queue is drained. If OnOrderBook takes the lock in
            // between, it sees the flag down and drains the whole queue itself in order, leaving
            // nothing for this thread. Either way each queued message is applied once, oldest
            // first.
            _isLoadingHistory = false;
            lock (openPositionLock)
            {
                while (orderBookQueue.Count > 0)
                {
                    ProcessOrderBook(orderBookQueue.Dequeue());
                }
            }
            // Refreshes the views and marks slot 1, the history, as arrived.
            RefreshView(1);
        }

        private void OnOrderBookError(OrderBookErrorObject orderBookError)
        {
            // Errors that come before the session is ready, at start-up or during a reconnect, are
            // dropped.
            if (_isReady)
            {
                // This is a string comparison. An equal or later time such as "10:05:01" against
                // "10:05:00" is shown and kept in lastUpdateTime; an earlier one is skipped, so
                // the stored time never moves back.
                if (orderBookError.UpdateTime.CompareTo(lastUpdateTime) >= 0)
                {
                    // Shown synchronously on the UI thread before lastUpdateTime moves on.
                    this.Dispatcher.Invoke(new Action(() => ShowOrderBookError(orderBookError)));
                    lastUpdateTime = orderBookError.UpdateTime;
                }
            }
        }

        private void OnLogoutForceResult(LogoutForceResultObject logoutForce)
        {
            // During start-up or a reconnect _isReady is false, so forced-logout notices are
            // ignored.
            if (!_isReady)
            {
                _log.Info("Reconnecting, Ignored Force Logout");
            }
            else if (LogoutForceResultObject.ForceLogout(AppInfo.Instance().LoginResult.Session, logoutForce))
            {
                // Reached when ForceLogout, given the stored Session and the notice, returns true;
                // ForceLogout on the UI thread then stops the services and exits.
                this.Dispatcher.Invoke(new Action(ForceLogout));
            }
        }

        private void OnSummaryITSResult(SummaryITSResultObject summary)
        {
            // A non-tradable summary shows the not-tradable marker; a tradable one hides it.
            if (!summary.Tradable)
            {
                this.Dispatcher.Invoke(new Action(OnTradeDisconnected));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(HideLinkState));
            }
        }

		/// <summary>
		/// Handles a lost connection from any service in up to three stages, each under
		/// KChartTimerLock. An ITS session loss starts an SSM re-login unless one is marked as
		/// started, and returns. A network loss prompts once and, on retry, replays the loss for
		/// ITS and DDS. Each report that gets past these stages, the replays included, shows the
		/// notice and starts DDS and ITS reconnects unless status 3 marks them as started;
		/// OnConnectionStatus sets each status back to 1 when it reconnects.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLostConnection(LostConnectionObject lostConnection)
		{
			LostConnectionObject retryConnection;
			bool authLockTaken, retryLockTaken;
			
			// Every report is logged with its server and reason.
			_log.Info("LostConnection: " + lostConnection.Server + "," + lostConnection.LostReason);
			// A session loss needs a new SSM login, not a reconnect; OnSSMLoginResult reconnects
			// ITS once that login succeeds.
			if (lostConnection.Server == "ITS" && lostConnection.LostReason == LostConnectionObject.Reason.SessionLost)
			{
				authLockTaken = false; 
				try {
					// Monitor.Enter with a ref flag, paired with the finally below, releases the
					// lock only if it was actually taken, even when the body throws.
					Monitor.Enter(KChartTimerLock, ref authLockTaken);
					// Status 3 means a re-login has already been started, so a second session-loss
					// report does nothing.
					if (AppInfo.Instance().ConnectionStatusSSM != 3)
					{
						_log.Info("LostConnection: Reconnect to SSM");
						AppInfo.Instance().ConnectionStatusSSM = 3;
						ReconnectHelper.Instance().ReconnectSSM();
					}
				} finally {
					if (authLockTaken) {
						Monitor.Exit(KChartTimerLock);
					}
				}

                // Returns before the notice and before the DDS/ITS reconnects; the session is
                // restored through SSM alone.
                return; 
			}
			
			if (lostConnection.LostReason == LostConnectionObject.Reason.NetworkLost)
			{
				retryLockTaken = false;
				try {
					Monitor.Enter(KChartTimerLock, ref retryLockTaken);
					// Only the first network loss prompts. A return inside try still runs finally,
					// so the lock is released.
					if (_reconect)
					{
						return; 
					}
					else
					{
						_reconect = true;
						// The prompt is modal and the lock stays held until it is answered, so
						// other loss reports wait. Answering No stops every service and exits.
						if (System.Windows.MessageBox.Show("无法连接到网络，是否继续重试", "系统提示", MessageBoxButton.YesNo) ==
						    MessageBoxResult.No)
						{
							StopAllService();
							Environment.Exit(0);
							return;
						}
						else
						{
							// The statuses are set to 1 so that the replayed reports below pass
							// the not-3 checks and start both reconnects.
							AppInfo.Instance().ConnectionStatusDDS = 1;
							AppInfo.Instance().ConnectionStatusITS = 1;
							retryConnection = new LostConnectionObject();
							// NotCalled matches none of the branches above and not the heartbeat
							// check, so each replay goes straight to the notice and reconnect
							// steps. Monitor is re-entrant, so the nested call can take
							// KChartTimerLock while this frame holds it. The ITS replay starts
							// both reconnects and sets both statuses to 3; the DDS replay and then
							// the original report only show the notice again.
							retryConnection.LostReason = LostConnectionObject.Reason.NotCalled;
							retryConnection.Server = "ITS";
							OnLostConnection(retryConnection);
							retryConnection.Server = "DDS";
							OnLostConnection(retryConnection);
						}
					}
				} finally {
					if (retryLockTaken) {
						Monitor.Exit(KChartTimerLock);
					}
				}
			}

			if (!_canTrade && lostConnection.LostReason == LostConnectionObject.Reason.HeartbeatLost)
			{
				_log.Info("LostConnection: Cannot Trade, Ingore Heartbeat Lost");
				return; 
			}

			// Invoke waits for the UI thread, so the notice is on screen before reconnecting
			// starts. An ITS loss also clears received_ITS_status_message.
			Dispatcher.Invoke(new Action(() =>
			{
				_LostConnectionUI.CenterParent();
				_LostConnectionUI.Show();
				if (lostConnection.Server == "ITS") received_ITS_status_message = false; 
			}));
			
			retryLockTaken = false; 
			try {
				Monitor.Enter(KChartTimerLock, ref retryLockTaken);
				Connector.CheckReconnectTimes();
				// DDS is reconnected only if its status is not already 3. The flags are cleared
				// first, so OnConnectionStatus runs its recovery check again once both services
				// report Connected.
				if (AppInfo.Instance().ConnectionStatusDDS != 3)
				{
					_log.Info("LostConnection: Reconnecting DDS server");
					_ddsConnected = false;
					_servicesRecovered = false;
					// Quote subscriptions are dropped because the DDS connect handler renews them
					// through SubscribeDDS.
					UnSubAllPrice();
					ReconnectHelper.Instance().ReconnectDDS();
				}

				// Set after the check whether or not a reconnect started, so repeated reports
				// during one outage do not restart it.
				AppInfo.Instance().ConnectionStatusDDS = 3;
				if (AppInfo.Instance().ConnectionStatusITS != 3)
				{
					_log.Info("LostConnection: Reconnecting ITS server");
					// Clearing _isReady silences pop-ups, order errors and forced logouts until
					// the next capital reply. Both start-up slots stay set, so
					// OnInitialDataArrived sets the flag again without running start-up a second
					// time.
					_isReady = false;
					_itsConnected = false;
					_servicesRecovered = false;
					// The heartbeat stops before the reconnect; OnConnectionStatus starts a new
					// one with the current session when ITS reports Connected.
					ITSService.Instance().StopHeartbeat();
					ReconnectHelper.Instance().ReconnectITS();
				}

				AppInfo.Instance().ConnectionStatusITS = 3;
			} finally {
				if (retryLockTaken) {
					Monitor.Exit(KChartTimerLock);
				}
			}
		}

        
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnErrorResult(ErrorResultObject errorResult)
		{
			Dispatcher.Invoke(new Action(() =>
			                  {
				// The error text and code go to the status bar as "message[code]"; for example
				// "Rejected" with code 12 becomes "Rejected[12]".
				string message = errorResult.ErrorMessage + "[" + errorResult.ErrorCode + "]";
				_UIStatusBar.updateMessage2(message);
			}));
			
		}

		/// <summary>
		/// Receives SSM errors and discards them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IgnoreErrorResult(ErrorResultObject errorResult)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAccountBasic(AccountBasicResultObject accountBasicResult)
		{
			// A null reply is ignored before any UI work.
			if (accountBasicResult == null)
			{
				return;
			}

			// On the UI thread the status bar shows "AccountId/CompanyCode" and the account name
			// label is updated.
			Dispatcher.Invoke(new Action(() =>
			                  {
				string message = accountBasicResult.AccountId + "/" + accountBasicResult.CompanyCode;
				_UIStatusBar.updateMessage3(message);
				UpdateAcountBasicInfo(accountBasicResult);
			}));
			
			// A reply for another account is only logged and leaves CounterParty unchanged; the
			// name and the status bar were already updated above.
			if (accountBasicResult.AccountId != AppInfo.Instance().Login.Username.Trim())
			{
				_log.Error("AccountBasicResult doesn't belong this user:" + accountBasicResult.AccountId + "," +
				                AppInfo.Instance().Login.Username);
			}
			else
			{
				// The role decides the counterparty that orders placed from this window carry: the
				// company code for the "ROLE.SYNTHETICMEM" role, the broker id for any other role.
				if (accountBasicResult.PMERole == "ROLE.SYNTHETICMEM")
				{
					AppInfo.Instance().CounterParty = accountBasicResult.CompanyCode;
				}
				else
				{
					AppInfo.Instance().CounterParty = accountBasicResult.BrokerId;
				}
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnnouncement(SubAnnouncementResultObject announcement)
		{
			// Only announcements whose Subscriber is "***" go to the pop-up queue; others are
			// dropped.
			if (announcement.Subscriber == "***")
			{

				PopupUIHelper.Instance().AddMessage("公告： " + announcement.Announcement);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAccountCapital(AccountCaptialResultObject accountCaptialResult)
		{
			System.Action updateCapital = null;
			
			// AlertManage receives every reply, null ones included, before the null check.
			AlertManage.Instance().AddAccountCaptial(accountCaptialResult);
			if (accountCaptialResult != null)
			{
				System.Windows.Threading.Dispatcher dispatcher = this.Dispatcher;
				if (updateCapital == null)
				{
					updateCapital = delegate
					    {
						// The account panel, and the margin basis of the order quantities.
						UpdateAcountCaptialInfo(accountCaptialResult);
						this.pc_CapitalDetailControl.Balance =
							accountCaptialResult.Balance.FormatToPrice();
						this.pc_CapitalDetailControl.Available =
							accountCaptialResult.TradeLimit.FormatToPrice();
						this.pc_CapitalDetailControl.CurrentMarget =
							accountCaptialResult.CurrentMarket.FormatToPrice();
						this.pc_CapitalDetailControl.HoldingProfits =
							accountCaptialResult.HoldingProfits.FormatToPrice();
						this.pc_CapitalDetailControl.PreMargin =
							accountCaptialResult.MntMargin.FormatToPrice();
						this.pc_CapitalDetailControl.StockValue =
							accountCaptialResult.StockValue.FormatToPrice();
						this.pc_CapitalDetailControl.FloatLoss =
							accountCaptialResult.UnRealPL.FormatToPrice();
						this.pc_CapitalDetailControl.Risk =
							accountCaptialResult.RiskRatio.FormatToPrice();
						// The account type is shown as its number, through AccountTypeName.
						this.pc_CapitalDetailControl.Type = AccountTypeName(accountCaptialResult.AccountType);
						this.pc_CapitalDetailControl.RiskControlCreditRatio =
							accountCaptialResult.RiskControlCreditRatio.FormatToPrice();
						this.pc_CapitalDetailControl.ProfitTakingCreditRatio =
							accountCaptialResult.ProfitTakingCreditRatio.FormatToPrice();
						// Status bar format is "user/±floatLoss/canUse/balance". A positive
						// UnRealPL shows with "-" and zero or negative shows "+|value|"; for
						// example UnRealPL = -12.5 shows "+12.5".
						this._UIStatusBar.updateMessage4(AppInfo.Instance().Login.Username + "/" +
						                                 ((accountCaptialResult.UnRealPL > 0)
						                                 	? ("-" + accountCaptialResult.UnRealPL.GetCurrencyPrice())
						                                 	: ("+" + Math.Abs(accountCaptialResult.UnRealPL).GetCurrencyPrice())) +
						                                 "/" +
						                                 accountCaptialResult.TradeLimit.GetCurrencyPrice() + "/" +
						                                 accountCaptialResult.Balance.GetCurrencyPrice());
					};
				}

				// Invoke is synchronous, so m_MarginCalculateBasic already holds the new
				// TradeLimit when OnInitialDataArrived runs below.
				dispatcher.Invoke(updateCapital);
			}

			// Every reply, null ones too, marks slot 0. After start-up this is also the call that
			// sets _isReady again after a reconnect.
			OnInitialDataArrived(0);
		}

		/// <summary>
		/// Marks one of two initial-data slots as arrived: 0 the capital reply, 1 the history of
		/// open positions. When both have arrived and the window has loaded, it runs the UI setup
		/// step once and turns on order pop-ups, again after each reconnect.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnInitialDataArrived(int index)
		{
			int arrivedCount;
			int i;
			signdirection[index] = true;
			
			// The slot was recorded above in any case; only the counting waits until user_Loaded
			// has created _pbObj. A capital reply that comes first is therefore still counted when
			// the history slot comes in: slot 0 at connect plus slot 1 after the history query
			// gives a count of two.
			if (_pbObj != null)
			{
				arrivedCount = 0;
				for (i = 0; i < 2; i++)
				{
					if (signdirection[i])
					{
						arrivedCount++;
					}
				}
				 
				if (arrivedCount == 2)
				{
					if (prevailDirection)
					{
						// Invoke waits until the busy window is closed and the products are
						// loaded.
						this.Dispatcher.Invoke(new Action(OnInitialDataReady));
						prevailDirection = false;
					}
					// Ready again after every reconnect, which clears the flag.
					_isReady = true;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BindPositionList()
		{
			// The grid shows _dgPositionDataSource directly, and RefreshPositions edits that
			// collection in place.
			dg_Position.ItemsSource = _dgPositionDataSource;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshPositions()
		{
			// Only the summary tab is kept current. While the holding-detail tab is shown, the
			// summary rows wait for the next position or price update after switching back.
			if (!_holdingMode)
			{
				// An empty instance, used only for its DataProcess converter.
				AccountPositionResultObjectVO positionVO = new AccountPositionResultObjectVO();
				List<AccountPositionResultObject> accountPositionList = HoldPosition.Instance().GetList();
				
				if (accountPositionList == null)
				{
					return;
				}
				
				// One row per product, built from the stored positions.
				List<AccountPositionResultObjectVO> lstResult = positionVO.DataProcess(accountPositionList);
				bool lockTaken = false;
				try
				{
					Monitor.Enter(closePositionLock, ref lockTaken);
					
					// If the new list is shorter, the grid is cleared and the merge starts again.
					if (_dgPositionDataSource.Count > lstResult.Count)
					{
						dg_Position.Dispatcher.Invoke(new Action(ClearPositions));
					}
					
					foreach (AccountPositionResultObjectVO position in lstResult)
					{
						// Each dispatched merge works on its own captured row.
						AccountPositionResultObjectVO item = position;
						dg_Position.Dispatcher.Invoke(new Action(() =>
						                              {
							                              // Merge by Product: a row with positive
							                              // TotalHoldings either updates the existing row
							                              // field by field, keeping the same row object, or is
							                              // appended. A row with zero or negative holdings
							                              // removes the existing one, so a product closed out
							                              // to 0 disappears from the grid.
							                              if (item.TotalHoldings > 0)
							                              {
								                              var existing = _dgPositionDataSource.FirstOrDefault(p => p.Product == item.Product);
								                              if (existing == null)
								                              {
									                              _dgPositionDataSource.Add(item);
								                              }
								                              else
								                              {
									                              existing.AvgPrice = item.AvgPrice;
									                              existing.DayHoldings = item.DayHoldings;
									                              existing.Direction = item.Direction;
									                              existing.FloatLoss = item.FloatLoss;
									                              existing.HistoryHoldings = item.HistoryHoldings;
									                              existing.LastPrice = item.LastPrice;
									                              existing.NotDelivery = item.NotDelivery;
									                              existing.TotalHoldings = item.TotalHoldings;
									                              existing.HaveDelivery = item.HaveDelivery;
									                              existing.FormatDate = item.FormatDate;
								                              }
							                              }
							                              else
							                              {
								                              var existing = _dgPositionDataSource.FirstOrDefault(p => p.Product == item.Product);
								                              if (existing != null)
								                              {
									                              _dgPositionDataSource.Remove(existing);
								                              }
							                              }
						                              }));
					}
					// The rows are plain objects: the grid shows their new figures on a refresh.
					dg_Position.Dispatcher.Invoke(new Action(dg_Position.Items.Refresh));
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(closePositionLock);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAccountPosition(AccountPositionResultObject position)
		{
			if (position != null)
			{
				// Stored first, so the summary built next includes it.
				HoldPosition.Instance().AddPosition(position);
				RefreshPositions();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PositionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A cleared selection, for example from TabCtrlHome_Selected, leaves the close form as
			// it is.
			if (dg_Position.SelectedItem == null)
			{
				return;
			}
			
			AccountPositionResultObjectVO accountPositionResultObjectVO = dg_Position.SelectedItem as AccountPositionResultObjectVO;
			if (accountPositionResultObjectVO != null)
			{
				// A summary row closes by symbol, not by a held InternalId.
				symbleCloseChanged = false;
				BindCloseProducts();
				pc_Products.SelectedValue = accountPositionResultObjectVO.Product;
				pc_BuyRadionBtn.IsEnabled = true;
				pc_SellRadionBtn.IsEnabled = true;
				// The opposite side is checked so the close trades against the holding: a "买入" row
				// checks sell and a "卖出" row checks buy, while other values leave both buttons
				// unchanged.
				if (accountPositionResultObjectVO.Direction != null)
				{
					switch (accountPositionResultObjectVO.Direction)
					{
					case "买入":
						pc_SellRadionBtn.IsChecked = true;
						break;
					case "卖出":
						pc_BuyRadionBtn.IsChecked = true;
						break;
					}
				}

				// The count starts at the whole holding; btn_Close_Click still caps it at the
				// position and MaxQty.
				pc_Count.Number = accountPositionResultObjectVO.TotalHoldings.ToString();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BindHoldingList()
		{
			dg_Holding.ItemsSource = _listHoldDetailResult;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshHoldingPrices()
		{
			// Updates prices only on holdings already in the bound list; new groups are not added
			// here.
			List<HoldDetailGroupObject> lstResult = HoldDetail.Instance().GetGroupList();
			// Runs whichever tab is shown; OnPriceUpdated calls it after each quote.
			HoldDetailGroupObjectVO holdDetailGroupObjectVO = new HoldDetailGroupObjectVO();
			List<HoldDetailGroupObjectVO> list = holdDetailGroupObjectVO.DataProcess(lstResult);
			
			// Logs both counts at debug level on each call.
			_log.DebugFormat("HoldReFreshPrice: HoldDetailCount:{0},HoldDetailVO:{1}", lstResult.Count, list == null ? 0 : list.Count);
			if (list != null)
			{
				foreach (HoldDetailGroupObjectVO holdDetailGroupObjectVO2 in list)
				{
					HoldDetailGroupObjectVO item = holdDetailGroupObjectVO2;
					System.Windows.Threading.Dispatcher dispatcher = dg_Holding.Dispatcher;
					dispatcher.Invoke(new Action(() =>
					      {
						      // A row matches on Product, BuySell and StrikePrice together and is
						      // updated in place through Update, so the bound row object stays the
						      // same.
						      HoldDetailGroupObjectVO holdDetailGroupObjectVO3 =
							      _listHoldDetailResult.FirstOrDefault((HoldDetailGroupObjectVO it) => (it.Product == item.Product && it.BuySell == item.BuySell && it.StrikePrice == item.StrikePrice));
						      if (holdDetailGroupObjectVO3 != null)
						      {
							      holdDetailGroupObjectVO3.Update(item);
						      }
					      }));
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshHoldingBind()
		{
			// Rebuilds only while the holding-detail tab is shown.
			if (_holdingMode)
			{
				List<HoldDetailGroupObject> lstResult = HoldDetail.Instance().GetGroupList();
				HoldDetailGroupObjectVO holdDetailGroupObjectVO = new HoldDetailGroupObjectVO();
				List<HoldDetailGroupObjectVO> list = holdDetailGroupObjectVO.DataProcess(lstResult);
				
				_log.InfoFormat("HoldRefreshBind: HoldDetailCount:{0},HoldDetailVO:{1}", lstResult.Count, list == null ? 0 : list.Count);
				if (list != null)
				{
					// New groups join the bound list, emptied ones leave it.
					dg_Holding.Dispatcher.Invoke(new Action(() => UpdateHoldDetailUI(list)));
					foreach (HoldDetailGroupObjectVO holdDetailGroupObjectVO2 in list)
					{
						HoldDetailGroupObjectVO item = holdDetailGroupObjectVO2;
						System.Windows.Threading.Dispatcher dispatcher = dg_Holding.Dispatcher;
						dispatcher.Invoke(new Action(() =>
						      {
							      // The grid's ItemsSource is _listHoldDetailResult, bound by
							      // BindHoldingList, so this is the same lookup
							      // RefreshHoldingPrices makes.
							      HoldDetailGroupObjectVO holdDetailGroupObjectVO3 =
								      (from it in dg_Holding.ItemsSource.Cast<HoldDetailGroupObjectVO>()
								       where (it.Product == item.Product && it.BuySell == item.BuySell && it.StrikePrice == item.StrikePrice)
								       select it).FirstOrDefault<HoldDetailGroupObjectVO>();
							      if (holdDetailGroupObjectVO3 != null)
							      {
								      holdDetailGroupObjectVO3.Update(item);
							      }
						      }));
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsEmptyHolding(HoldDetailGroupObjectVO holding)
		{
			// AvgPrice is parsed from its text; a value that does not parse leaves 0, so the row
			// counts as empty.
			float avgPrice = 0f;
			try
			{
				avgPrice = float.Parse(holding.AvgPrice.ToString());
			}
			catch
			{
			}
			// Empty means no quantity or no average price: HoldQty 0 or less, or AvgPrice 0. For
			// example HoldQty 3 at AvgPrice 6.25 is kept, while HoldQty 3 at AvgPrice 0 is
			// removed.
			bool result = holding.HoldQty <= 0 || avgPrice == 0f;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HoldingList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (dg_Holding.SelectedItem == null)
			{
				return;
			}
			
			HoldDetailGroupObjectVO holdDetailGroupObjectVO = dg_Holding.SelectedItem as HoldDetailGroupObjectVO;
			if (holdDetailGroupObjectVO != null)
			{
				// The close then applies to this holding: its InternalId is sent.
				symbleCloseChanged = true;
				BindCloseProducts();
				pc_Products.SelectedValue = holdDetailGroupObjectVO.Product;
				pc_BuyRadionBtn.IsEnabled = true;
				pc_SellRadionBtn.IsEnabled = true;
				if (holdDetailGroupObjectVO.BuySell != null)
				{
					switch (holdDetailGroupObjectVO.BuySell)
					{
						case "买入":
							pc_SellRadionBtn.IsChecked = true;
							break;
						case "卖出":
							pc_BuyRadionBtn.IsChecked = true;
							break;
					}
				}

				// The count cannot exceed the quantity of the holding, and it starts at all of it.
				pc_Count.MaxNumber = holdDetailGroupObjectVO.HoldQty;
				pc_Count.Number = holdDetailGroupObjectVO.HoldQty.ToString();
				pc_Count.IsEnabled = true;
				pc_Count.ToolTip = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnOrderBook(OrderBookObject orderBook)
		{
			// A null message is ignored.
			if (orderBook == null)
			{
				return;
			}
			
			// Key of one state of one order: order 1001 queued at 10:00:01 gives
			// "1001Queue10:00:01". The same order with a new status or change time gets a new key
			// and is processed; an exact repeat is dropped.
			string id = orderBook.OrderNumber + orderBook.Status + orderBook.ChangeTime; 
			if (oldSymbolList.Contains(id))
			{
				_log.Info("Processed before:" +id);
				return;
			}

			oldSymbolList.Add(id);
			bool lockTaken = false;
			try {
				Monitor.Enter(openPositionLock, ref lockTaken);
				// Every message is queued first and the queue is drained in order, so a message
				// that arrives while history loads keeps its place behind earlier ones.
				orderBookQueue.Enqueue(orderBook);
				if (!_isLoadingHistory)
				{
					while (orderBookQueue.Count > 0)
					{
						ProcessOrderBook(orderBookQueue.Dequeue());
					}
				}
			} finally {
				if (lockTaken)
				{
					Monitor.Exit(openPositionLock);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessOrderBook(OrderBookObject orderBook)
		{
			// Stored in both the order book and the holding detail before the grids are refreshed.
			OrderBooks.Instance().AddOrderBook(orderBook);
			HoldDetail.Instance().AddOrderBook(orderBook);
			RefreshOrderBookLists();
			RefreshHoldingBind();
			
			// Pop-ups appear only once the session is ready. Messages drained from the queue
			// during start-up, and those received during a reconnect, update the views silently.
			if (_isReady)
			{
				string tipDetailInfo = BuildOrderTip(orderBook);
				if (!string.IsNullOrEmpty(tipDetailInfo))
				{
					System.Windows.Threading.Dispatcher dispatcher = this.Dispatcher;
					dispatcher.Invoke(new Action(() => PopupUIHelper.Instance().AddMessage(tipDetailInfo)));
				}
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private string BuildOrderTip(OrderBookObject orderBook)
		{
			string product = orderBook.StockSymbol;
			float limitedPrice = orderBook.LimitedPrice;
			float price = orderBook.Price;
			int qty = orderBook.Qty;
			string orderNumber = orderBook.OrderNumber;
			string tradeNumber = orderBook.TranscationNumber;
			EBuySell buySellType = orderBook.BuySell;
			EOpenClose openCloseType = orderBook.OpenClose;
			string submitTime = orderBook.CreationTime;
			EDealType dealTypeValue = orderBook.DealType;
			float stopGainPrice = orderBook.StopGainPrice;
			float stopLossPrice = orderBook.StopLossPrice;
			string buySell = string.Empty;
			// Captions for the side, open/close and order type; values outside the listed cases
			// leave them empty.
			switch (buySellType)
			{
				case EBuySell.Buy:
					buySell = "买入";
					break;
				case EBuySell.Sell:
					buySell = "卖出";
					break;
			}
			
			string openClose = string.Empty;
			switch (openCloseType)
			{
				case EOpenClose.Open:
					openClose = "建仓";
					break;
				case EOpenClose.Close:
					openClose = "平仓";
					break;
			}
			
			string dealType = string.Empty;
			switch (dealTypeValue)
			{
				case EDealType.LimitOrder:
					dealType = "限价单";
					break;
				case EDealType.MarketOrder:
					dealType = "市价单";
					break;
				case EDealType.StopGainLossOrder:
					dealType = "止盈/止损单";
					break;
				case EDealType.StopGainOrder:
					dealType = "止盈单";
					break;
				case EDealType.StopLossOrder:
					dealType = "止损单";
					break;
				case EDealType.TraceOrder:
					dealType = "破位单";
					break;
			}

			// A cancellation is announced once per OrderId.
			if (orderBook.Status == EOrderStatus.Canceled && !_hisLogSymbol.Contains(orderBook.OrderId))
			{
				_hisLogSymbol.Add(orderBook.OrderId);
				
				string result = string.Format("订单取消：{0} {1}{2}{3}手", product, openClose, buySell, qty);
				return result;
			}
			else if (orderBook.Status == EOrderStatus.Queue)
			{
				// The symbol "CNY" marks a cash transfer rather than a trade: Sell is shown as a
				// deposit (入金) and Buy as a withdrawal (出金). A queued transfer shows LimitedPrice
				// and a completed one shows Price, both through FormatToPrice(0).
				if (orderBook.StockSymbol == "CNY")
				{
					string str2 = null;
					if(orderBook.BuySell == EBuySell.Sell)
					{
						str2 = string.Format("接受委托：入金{0}元", orderBook.LimitedPrice.FormatToPrice(0));
					}
					else
					{
						str2 = string.Format("接受委托：出金{0}元",  orderBook.LimitedPrice.FormatToPrice(0));
					}

					return str2;
				}
				else if (!_yjlsList.Contains(orderBook.OrderId) &&
				         orderBook.StatusText != "change")
				{
					// An accepted order is announced once per OrderId, and not at all for an
					// update whose StatusText is "change".
					_yjlsList.Add(orderBook.OrderId);
					
					string result = string.Format("接受委托：{0}{1}{2}{3}手", product, openClose, buySell, qty);
					return result;
				}
			}
			else if (orderBook.Status == EOrderStatus.Completed)
			{
				if (orderBook.StockSymbol == "CNY")
				{
					string str2 = null;
					if(orderBook.BuySell == EBuySell.Sell)
					{
						str2 = string.Format("出入金成功：入金{0}元", orderBook.Price.FormatToPrice(0));
					}
					else
					{
						str2 = string.Format("出入金成功：出金{0}元",  orderBook.Price.FormatToPrice(0));
					}

					return str2;
				}
				else
				{
					// The arguments are used out of order: {0} product, {3}{4} open/close and
					// side, {2} quantity, {1} price. For example product X, Open, Buy, 2 lots at
					// 6.5 gives "交易成功：X 建仓买入2手 成交价格：6.5".
					return string.Format("交易成功：{0} {3}{4}{2}手 成交价格：{1}", product, price, qty, openClose, buySell);
				}
			}

			// Other statuses, repeated cancellations and already-announced acceptances return
			// null, which ProcessOrderBook skips.
			return null;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshOrderBookLists()
		{
			// One converter instance serves all three lists.
			OrderBooksResultObjectVO orderBooksResultObjectVO = new OrderBooksResultObjectVO();

			// Limit-type orders, fills and cash transfers are read in turn, converted, and handed
			// to their grids synchronously on the UI thread.
			_listOrderBookResult = OrderBooks.Instance().GetList(OrderBooks.SearchType.LimitOrder);
			var entrustResult = orderBooksResultObjectVO.DataProcess(_listOrderBookResult);
			dg_EntrustTrading.Dispatcher.Invoke(new Action(() => UpdateEntrustTrading(entrustResult)));
			
			_listOrderBookResult = OrderBooks.Instance().GetList(OrderBooks.SearchType.Completed);
			var clinchResult = orderBooksResultObjectVO.DataProcess(_listOrderBookResult);
			dg_ClinchDetail.Dispatcher.Invoke(new Action(() => UpdateClinch(clinchResult)));
			
			_listOrderBookResult = OrderBooks.Instance().GetList(OrderBooks.SearchType.CashInOut);
			var cashResult = orderBooksResultObjectVO.DataProcess(_listOrderBookResult);
			dg_CashDetail.Dispatcher.Invoke(new Action(() => UpdateCash(cashResult)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditOrderButton_Click(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			if (button == null || button.DataContext == null)
			{
				return;
			}
			
			OrderBooksResultObjectVO orderBook = button.DataContext as OrderBooksResultObjectVO;
			if (orderBook == null)
			{
				return;
			}
			
			// Opens the edit window, non-modal, for the order of the clicked row.
			new UpdOrderUI{OrderBook = orderBook}.Show();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelOrderButton_Click(object sender, RoutedEventArgs e)
		{
			_log.Info("Manual Cancel Order");
			Button button = sender as Button;
			if (button == null || button.DataContext == null)
			{
				return;
			}
			
			OrderBooksResultObjectVO orderBook = button.DataContext as OrderBooksResultObjectVO;
			if (orderBook == null)
			{
				return;
			}
			
			// Cancels every id in the row's CancelIds.
			CancelOrder(orderBook.DelegateNumber, orderBook.CancelIds, "Manual Cancelled");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelOrder(string delegateNumber, List<string> cancelIds, string reason)
		{
			string username = AppInfo.Instance().Login.Username;
			string password = AppInfo.Instance().Login.Password;
			// Uses the stored credentials. The grids are refreshed at once, and later status
			// changes arrive through OnOrderBook.
			OrderBooks.Instance().CancelOrder(username, password, cancelIds, reason);
			RefreshOrderBookLists();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSubPriceList()
		{
			QuotationList.ItemsSource = _listSubPriceResult;
		}
	

        /// <summary>
        /// Quote callback: it stores the quote, keeps the product lists and quote rows current on
        /// the UI thread, and hands the rest of the work to a background thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPriceReceived(SubPriceResultObject price)
        {
            int num;
            Thread thread;
            // The return value of AddPrice replaces the argument, and its IsUpdateTimeChanged
            // decides whether anything else runs: a repeat with the same update time stops here.
            price = PriceList.Instance().AddPrice(price);
            if (price.IsUpdateTimeChanged)
            {
                // AlertManage sees each quote that has a new update time.
                AlertManage.Instance().AddPrice(price);
                ProductObjectVO _product = new ProductObjectVO();
                _product.NameCN = price.NameCN;
                _product.StockSymbol = price.StockSymbol;
                // Looks up the product by symbol; the first quote for a symbol adds it.
                num = this.allproductList.FindIndex(delegate (ProductObjectVO pro) {
                    return pro.StockSymbol == _product.StockSymbol;
                });
                if (num < 0)
                {
                    // The list is bound to the product combo boxes, so it grows on the UI thread
                    // and their views are refreshed to show the new item.
                    this.Dispatcher.Invoke(new Action(delegate {
                        this.allproductList.Add(_product);
                        this.jc_Products.Items.Refresh();
                        this.pc_Products.Items.Refresh();
                    }), new object[0]);
                }
                // Both combos are rebound on each new quote; they keep the same list object.
                this.RefreshProductLists();
                SubPriceResultObjectVO subPriceResultObjectVO = new SubPriceResultObjectVO();
                subPriceResultObjectVO = subPriceResultObjectVO.ObjectTransform(price);
                // A quote row is added the first time a symbol is seen. Later quotes replace it at
                // an index found again on the UI thread, so a row added in the meantime is found
                // there.
                if (this._listSubPriceResult.ToList<SubPriceResultObjectVO>().Find(p => p.StockSymbol == subPriceResultObjectVO.StockSymbol) == null)
                {
                    this.QuotationList.Dispatcher.Invoke(new Action(delegate {
                        this._listSubPriceResult.Add(subPriceResultObjectVO);
                    }), new object[0]);
                } else
                {
                    this.QuotationList.Dispatcher.Invoke(new Action(delegate {
                        int index = this._listSubPriceResult.ToList<SubPriceResultObjectVO>().FindIndex(p => p.StockSymbol == subPriceResultObjectVO.StockSymbol);
                        if (index >= 0)
                        {
                            this._listSubPriceResult[index] = subPriceResultObjectVO;
                        }
                    }), new object[0]);
                }
                // The custom panel rows are refreshed from the updated quote list.
                this.UpdateCustomQuotes();
                // The rest runs on a new background thread for each quote, so this callback
                // returns without waiting for the chart, form and position refreshes.
                thread = new Thread(new ParameterizedThreadStart(this.OnPriceUpdated));
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                // The quote is passed to OnPriceUpdated as the thread's state.
                thread.Start(price);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPriceUpdated(object state)
        {
            SubPriceResultObject price = (SubPriceResultObject) state;
            // The chart refreshes for its own symbol, or for any symbol while none is chosen, in
            // which case RefreshPrices picks the first quote row.
            if ((this.chartSymbol == null) || (price.StockSymbol == this.chartSymbol))
            {
                this.RefreshPrices();
            }
            // The open form's captions and market price follow only the open form's symbol.
            if (price.StockSymbol == this.symbleOpen)
            {
                this.RefreshOpenPrice();
                this.Dispatcher.Invoke(new Action(() => this.UpdateMarketPrice(price)));
            }
            // The close form's market price and stop bounds follow only the close form's symbol.
            if (price.StockSymbol == this.symbleClose)
            {
                this.RefreshMarketPrice();
            }
            // Positions, holding prices and quantity limits are refreshed on every quote,
            // whichever symbol it is for.
            this.RefreshPositions();
            this.RefreshHoldingPrices();
            this.UpdateLimitQty();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeSymbols(SubPriceListResultObject result)
        {
            // Starts from the server's list, removes the symbols of ToSymbolList and appends those
            // of ToMainSymbolList. For example, server symbols A, B, C with B configured out and M
            // as a main symbol give subscriptions for A, C and M.
            List<string> list1 = new List<string>();
            foreach (string str in result.Symbols)
            {
                list1.Add(str);
            }
            List<string> list3 = AppInfo.Instance().SymbolConfig.Symbols.ToSymbolList();
            if (list3 != null)
            {
                foreach (string str2 in list3)
                {
                    if (list1.Contains(str2))
                    {
                        _log.Info("Ingored Symbol: " + str2);
                        list1.Remove(str2);
                    }
                }
            }
            List<string> collection = AppInfo.Instance().SymbolConfig.Symbols.ToMainSymbolList();
            list1.AddRange(collection);
            foreach (string str3 in list1)
            {
                _log.Info("Subscribe Symbol: " + str3);
                DDSService.Instance().SubPrice(str3);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnQuotationListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SubPriceResultObjectVO selectedItem = this.QuotationList.SelectedItem as SubPriceResultObjectVO;
            // Picking a quote row switches the chart and the open form to that symbol.
            if ((selectedItem != null) && !string.IsNullOrEmpty(selectedItem.StockSymbol))
            {
                this.SelectSymbol(selectedItem.StockSymbol);
                this.Dispatcher.Invoke(new Action(delegate {
                    this.jc_Products.SelectedValue = selectedItem.StockSymbol;
                }), new object[0]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSellMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.jc_SellRadionBtn.IsChecked = new bool?(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBuyMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.jc_BuyRadionBtn.IsChecked = new bool?(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindCustomQuotes()
        {
            this.CustomControl.ItemsSource = this._listOpenPositionSubPriceResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCustomQuoteClick(object sender, RoutedEventArgs e)
        {
            // The dialog works on a copy of the current quote rows.
            CustomQuote quote1 = new CustomQuote(this._listSubPriceResult.ToList<SubPriceResultObjectVO>());
            bool? nullable = quote1.ShowDialog();
            bool bUpdateUI = nullable.Value;
            if (bUpdateUI)
            {
                this.CustomControl.Dispatcher.Invoke(new Action(delegate {
                    // The panel is emptied and rebuilt from the saved symbols, so the dialog's
                    // removals and additions show.
                    this._listOpenPositionSubPriceResult.Clear();
                }), new object[0]);
                this.UpdateCustomQuotes();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateCustomQuotes()
        {
            // Nothing can be picked until quotes have arrived.
            if ((this._listSubPriceResult == null) || (this._listSubPriceResult.Count == 0))
            {
                return;
            }
            List<SubPriceResultObjectVO> list = this._listSubPriceResult.ToList<SubPriceResultObjectVO>();
            List<string> customPrice = AppInfo.Instance().AppConfig.CustomPrice;
            // With no saved selection, up to the first eight quote rows become the selection and
            // are stored in AppConfig.CustomPrice: 12 rows give the first 8, and 5 rows give all
            // 5.
            if ((customPrice == null) || (customPrice.Count == 0))
            {
                customPrice = AppInfo.Instance().AppConfig.CustomPrice = customPrice ?? new List<string>();
                int count = (list.Count > 8) ? 8 : list.Count;
                for (int i = 0; i < count; i++)
                {
                    customPrice.Add(list[i].StockSymbol);
                }
            }
            if (customPrice != null)
            {
                SubPriceResultObjectVO seletedListItem = new SubPriceResultObjectVO();
                foreach (string item in customPrice)
                {
                    // Saved symbols that have no quote row yet are skipped; they appear once their
                    // quote arrives.
                    seletedListItem = list.Find(u => u.StockSymbol == item);
                    if (seletedListItem != null)
                    {
                        // The index is looked up on the UI thread, where OnCustomQuoteClick empties
                        // and rebuilds the panel collection, so it is valid where it is used.
                        this.CustomControl.Dispatcher.Invoke(new Action(delegate {
                            int index = this._listOpenPositionSubPriceResult.ToList<SubPriceResultObjectVO>().FindIndex(i => i.StockSymbol == item);
                            if (index < 0)
                            {
                                this._listOpenPositionSubPriceResult.Add(seletedListItem);
                            }
                            else
                            {
                                this._listOpenPositionSubPriceResult[index] = seletedListItem;
                            }
                        }), new object[0]);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyPriceShowSetting()
        {
            string str = AppInfo.Instance().AppConfig.PriceShow;
            // Only "Custom" changes the view; any other value keeps the current view.
            if (str == "Custom")
            {
                this.btnQuotationList.SetResourceReference(FrameworkElement.StyleProperty, "ButtonStyle1_1");
                this.btnCustomQuote.SetResourceReference(FrameworkElement.StyleProperty, "ButtonStyle2_2");
                this.QuotationList.Visibility = Visibility.Collapsed;
                this.CustomQuotePanel.Visibility = Visibility.Visible;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCustomControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a panel row switches the chart and the open form, as in
            // OnQuotationListSelectionChanged.
            SubPriceResultObjectVO selection = this.CustomControl.SelectedItem as SubPriceResultObjectVO;
            if (selection != null)
            {
                this.SelectSymbol(selection.StockSymbol);
                this.Dispatcher.Invoke(new Action(delegate {
                    this.jc_Products.SelectedValue = selection.StockSymbol;
                }), new object[0]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCustomQuoteSellMouseDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border != null)
            {
                // The Border's Tag carries the quote row it shows.
                SubPriceResultObjectVO tag = border.Tag as SubPriceResultObjectVO;
                if (tag == null)
                {
                    return;
                }
                // When the index changes, setting it raises CustomControl's selection change,
                // which switches the chart and the open form to this row before the side is
                // checked.
                this.SelectCustomQuote(tag);
                this.jc_SellRadionBtn.IsChecked = new bool?(true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCustomQuoteBuyMouseDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border != null)
            {
                SubPriceResultObjectVO tag = border.Tag as SubPriceResultObjectVO;
                if (tag == null)
                {
                    return;
                }
                this.SelectCustomQuote(tag);
                this.jc_BuyRadionBtn.IsChecked = new bool?(true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectCustomQuote(SubPriceResultObjectVO quote)
        {
            // The quote's row is looked up in the panel itself, whose order follows the arrival of
            // the first quotes, not the configured list. -1 for a symbol not shown clears the
            // selection.
            this.CustomControl.SelectedIndex = this._listOpenPositionSubPriceResult.ToList<SubPriceResultObjectVO>().FindIndex(i => i.StockSymbol == quote.StockSymbol);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlertReceived(AlertResultObject alert)
        {
            int index;
            string msg;
            // The incoming alert is converted, and the settings list is built anew for each alert.
            this._selectedAlertItem = new AlertResultVO().DataProcess(alert);
            List<AlertResultObjectVO> list = new AlertResultObjectVO().DataProcess();
            // Takes the first setting whose AlertObject equals the alert's; its list index is the
            // key of the remaining count.
            index = list.FindIndex(j => j.AlertObject == _selectedAlertItem.AlertObject);
            // Remaining counts are keyed by the alert's position in the configured list and start
            // at its FrequencyTimes. Each alert that is shown uses up one count, so with
            // FrequencyTimes 3 only the first three matching alerts are displayed or sounded.
            // An alert no longer among the settings is not shown.
            if (index < 0)
            {
                return;
            }
            if (!this.hashCodeToIndex.ContainsKey(index))
            {
                // The first time a setting fires, its count starts at FrequencyTimes.
                this.hashCodeToIndex.Add(index, list[index].FrequencyTimes);
            }
            if (index >= 0)
            {
                // LastTime is written to the new settings list, which dg_yjgl is given below.
                list[index].LastTime = this._selectedAlertItem.UpdateTime;
            }
            // Once a count is used up, nothing more is recorded or shown for that setting.
            if (this.hashCodeToIndex[index] > 0)
            {
                this.hashCodeToIndex[index] = this.hashCodeToIndex[index] - 1;
                // Numbered from the history grid's row count: the first displayed alert gets 1,
                // the next 2.
                this._selectedAlertItem.SeqId = this.dg_yjls.Items.Count + 1;
                this._listAllAlerts.Add(this._selectedAlertItem);
                this.dg_yjls.Dispatcher.Invoke(new Action(delegate {
                    // Rebinding to a new copy makes the grid show the added alert.
                    this.dg_yjls.ItemsSource = null;
                    this.dg_yjls.ItemsSource = this._listAllAlerts.ToList<AlertResultVO>();
                }), new object[0]);
                this.dg_yjgl.Dispatcher.Invoke(new Action(delegate {
                    this.dg_yjgl.ItemsSource = list;
                }), new object[0]);
                msg = "预警 产品：" + list[index].AlertObject +
                    " 当前价：" + this._selectedAlertItem.Value +
                    " 时间：" + this._selectedAlertItem.UpdateTime +
                    " 条件：" + this._selectedAlertItem.Condition;
                // Prompt selects the notification: 1 shows a message box on the UI thread, 2
                // plays a sound on the calling thread, and 3 does both.
                if (this._selectedAlertItem.Prompt == 1)
                {
                    this.Dispatcher.Invoke(new Action(delegate {
                        MessageBox.Show(msg, "预警信息");
                    }), new object[0]);
                }
                else if (this._selectedAlertItem.Prompt == 2)
                {
                    this.PlayAlertSound(this._selectedAlertItem);
                }
                else if (this._selectedAlertItem.Prompt == 3)
                {
                    // With both, the sound plays to the end before the message box appears.
                    this.PlayAlertSound(this._selectedAlertItem);
                    this.Dispatcher.Invoke(new Action(delegate {
                        MessageBox.Show(msg, "预警信息");
                    }), new object[0]);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayAlertSound(AlertResultVO alert)
        {
            try
            {
                // The sound file is chosen by alert type, from a Sound folder under the current
                // working directory.
                SoundPlayer player1 = new SoundPlayer();
                if (alert.Type == "行情预警")
                {
                    player1.SoundLocation = Directory.GetCurrentDirectory() + @"\Sound\PriceAlert.wav";
                }
                else if (alert.Type == "风险预警")
                {
                    player1.SoundLocation = Directory.GetCurrentDirectory() + @"\Sound\RiskAlert.wav";
                }
                // PlaySync blocks the calling thread until the sound has finished.
                player1.PlaySync();
            }
            catch
            {
                // Any failure to play, such as a missing file, shows a message.
                MessageBox.Show("未找到声音文件！");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAlertSettings()
        {
            // Clearing ItemsSource first makes the grid rebuild from the new list.
            this.dg_yjgl.ItemsSource = null;
            AlertResultObjectVO _Model = new AlertResultObjectVO();
            this.dg_yjgl.ItemsSource = _Model.DataProcess();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitOrderForm()
        {
            // These captions are also the values that OnOpenCategoryChanged,
            // Categories_SelectionChanged and the two order buttons compare against, so they must
            // match exactly.
            List<string> source = new List<string> { "市价单", "限价单", "破位单" };
            List<string> list2 = new List<string> { "市价单", "止盈/止损单" };
            this.jc_Categories.ItemsSource = source;
            this.pc_Categories.ItemsSource = list2;
            // Index 0 makes market orders the default on both forms.
            this.jc_Categories.SelectedIndex = 0;
            this.pc_Categories.SelectedIndex = 0;
            List<string> symbolList = PriceList.Instance().GetSymbolList();
            if ((symbolList != null) && (symbolList.Count > 0))
            {
                // Binds only if quotes have already arrived; otherwise RefreshProductLists binds
                // the combos later.
                this.BindOpenProducts();
                this.BindCloseProducts();
                this.jc_Products.SelectedIndex = 0;
                this.pc_Products.SelectedIndex = 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshProductLists()
        {
            // Runs on the UI thread, since OnPriceReceived calls this from the quote callback.
            this.Dispatcher.Invoke(new Action(delegate {
                this.BindOpenProducts();
                this.BindCloseProducts();
            }), new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindOpenProducts()
        {
            List<string> symbolList = PriceList.Instance().GetSymbolList();
            if ((symbolList != null) && (symbolList.Count > 0))
            {
                // Items are ProductObjectVO: StockSymbol is the value and NameCN the displayed
                // text.
                this.jc_Products.SelectedValuePath = "StockSymbol";
                this.jc_Products.DisplayMemberPath = "NameCN";
                this.jc_Products.ItemsSource = this.allproductList;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindCloseProducts()
        {
            List<string> symbolList = PriceList.Instance().GetSymbolList();
            if ((symbolList != null) && (symbolList.Count > 0))
            {
                this.pc_Products.SelectedValuePath = "StockSymbol";
                this.pc_Products.DisplayMemberPath = "NameCN";
                this.pc_Products.ItemsSource = this.allproductList;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenCategoryChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is the caption string itself.
            string str = this.jc_Categories.SelectedItem.ToString();
            // The captions are reset first, so leaving the trace category restores the buy and
            // sell labels.
            this.jc_BuyRadionBtn.Content = "买入";
            this.jc_SellRadionBtn.Content = "卖出";
            string str1 = str;
            if (str1 != null)
            {
                // Market shows the market panel, limit the limit panel, and trace the trace panel
                // with its own captions for the two sides.
                if (!(str1 == "市价单"))
                {
                    if (str1 == "限价单")
                    {
                        this.jc_xianjia.Visibility = Visibility.Visible;
                        this.jc_shijia.Visibility = Visibility.Collapsed;
                        this.jc_trace.Visibility = Visibility.Collapsed;
                        return;
                    }
                    if (str1 == "破位单")
                    {
                        this.jc_BuyRadionBtn.Content = "追涨";
                        this.jc_SellRadionBtn.Content = "追跌";
                        this.jc_trace.Visibility = Visibility.Visible;
                        this.jc_xianjia.Visibility = Visibility.Collapsed;
                        this.jc_shijia.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    this.jc_shijia.Visibility = Visibility.Visible;
                    this.jc_xianjia.Visibility = Visibility.Collapsed;
                    this.jc_trace.Visibility = Visibility.Collapsed;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenProductsDropDownOpened(object sender, EventArgs e)
        {
            // Rebinding may reset the selection, so the previous value is put back.
            object selectedValue = this.jc_Products.SelectedValue;
            this.BindOpenProducts();
            if (selectedValue != null)
            {
                this.jc_Products.SelectedValue = selectedValue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenProductChanged(object sender, SelectionChangedEventArgs e)
        {
            string str;
            // A cleared selection does nothing.
            if (this.jc_Products.SelectedIndex >= 0)
            {
                str = this.jc_Products.SelectedValue + "";
                if (!string.IsNullOrEmpty(str))
                {
                    this.symbleOpen = str;
                    // Switching product resets the quantity to 1.
                    this.jc_Count.Number = "1";
                    // Without a quote yet, only symbleOpen and the count change.
                    SubPriceResultObject objA = PriceList.Instance().GetPrice(this.symbleOpen);
                    if (objA != null)
                    {
                        this.UpdateMarketPrice(objA);
                        float restrictPrice = 0f;
                        float stopGainPrice = 0f;
                        float stopLossPrice = 0f;
                        float upDownPrice = 0f;
                        PriceHelper.PriceCondition notRise = PriceHelper.PriceCondition.GreaterEqual;
                        bool? isChecked = this.jc_BuyRadionBtn.IsChecked;
                        bool flag = isChecked.Value;
                        float displayPrice = 0f;
                        string pricePrefix = "";
                        string stopGainPrefix = "";
                        string stopLossPrefix = "";
                        string tracePricePrefix = "";
                        EBuySell buySell;
                        EUpDown upDown;
                        // Buy uses the Buy price, "≤" for the limit bound and "≥" for the trace
                        // trigger; sell uses the Sell price with the two prefixes swapped.
                        if (flag)
                        {
                            buySell = EBuySell.Buy;
                            upDown = EUpDown.Up;
                            displayPrice = objA.Buy;
                            pricePrefix = "≤";
                            tracePricePrefix = "≥";
                            this.jc_tracePriceName.Content = "追涨价";
                        }
                        else
                        {
                            buySell = EBuySell.Sell;
                            upDown = EUpDown.Down;
                            displayPrice = objA.Sell;
                            pricePrefix = "≥";
                            tracePricePrefix = "≤";
                            this.jc_tracePriceName.Content = "追跌价";
                        }
                        // Largest quantity allowed at this price and margin basis, the same figure
                        // btn_Open_Click checks against.
                        this.lbl_openLimitQty.Content =
                            "≤" + PriceHelper.GetMaxOrderQty(this.symbleOpen,
                                objA.MaxQty, (double) this.m_MarginCalculateBasic,
                                displayPrice);
                        // The checks run with 0 as the entered price, and only their out values
                        // are used: the limit bound from the quotes, the stop bounds from that
                        // limit bound, and the trace bound. The condition returned by each stop
                        // check picks its prefix.
                        PriceHelper.CheckOpenLimitPrice(this.symbleOpen, 
                            buySell, 0f, objA.Buy, objA.Sell, out notRise, 
                            out restrictPrice);
                        PriceHelper.CheckOpenStopGainPrice(this.symbleOpen,
                            buySell, 0f, restrictPrice, out notRise, 
                            out stopGainPrice);
                        stopGainPrefix = notRise == PriceHelper.PriceCondition.GreaterEqual ? 
                            "≥" : "≤";
                        PriceHelper.CheckOpenStopLossPrice(this.symbleOpen, 
                            buySell, 0f, restrictPrice, out notRise,
                            out stopLossPrice);
                        stopLossPrefix = notRise == PriceHelper.PriceCondition.GreaterEqual ?
                            "≥" : "≤";
                        PriceHelper.CheckTracePrice(this.symbleOpen, upDown, 0f,
                            objA.Buy, objA.Sell, out notRise, out upDownPrice);
                        // A separate thread dispatches the caption changes to the UI thread.
                        // {0:C4} is the current culture's currency format with four decimals, and
                        // a zero price leaves the caption without a figure.
                        new Thread(delegate () {
                            double upperLimit;
                            this.jc_Products.Dispatcher.Invoke(new Action(delegate () {
                                this.jc_BuyRadionBtn.Content = "买入" +
                                    (objA.Buy > 0f ? String.Format("\t {0:C4}", objA.Buy) : null);
                                this.jc_SellRadionBtn.Content = "卖出" +
                                    (objA.Sell > 0f ? String.Format("\t {0:C4}", objA.Sell) : null);
                            }), new object[0]);
                            // The bound labels change only when GetUpperLimit returns a positive
                            // value and a positive upperLimit. Zero stop bounds show "/", and a
                            // zero limit or trace bound shows nothing.
                            if ((PriceHelper.GetUpperLimit(this.symbleOpen, restrictPrice, 
                                displayPrice, out upperLimit) > 0f) && (upperLimit > 0.0))
                            {
                                this.jc_Products.Dispatcher.Invoke(new Action(delegate () {
                                    (this.pc_Products.FindName("p_restrictPrice") as Label).Content =
                                        (restrictPrice > 0f) ?
                                            ("\t " + pricePrefix + String.Format("{0:C4}", restrictPrice)) : null;
                                    (this.pc_Products.FindName("p_stopProfitPrice") as Label).Content =
                                        (stopGainPrice > 0) ?
                                            ("\t " + stopGainPrefix + String.Format("{0:C4}", stopGainPrice)) : "/";
                                    (this.pc_Products.FindName("p_stopLossPrice") as Label).Content =
                                        (stopLossPrice > 0) ?
                                            ("\t " + stopLossPrefix + String.Format("{0:C4}", stopLossPrice)) : "/";
                                    (this.jc_trace.FindName("p_tracePriceValue") as Label).Content =
                                        (upDownPrice > 0f) ?
                                            ("\t " + tracePricePrefix + String.Format("{0:C4}", upDownPrice)) : null;
                                }), new object[0]);
                            }
                        }).Start();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenDirectionChecked(object sender, RoutedEventArgs e)
        {
            // The market price shown follows the side: the buy price for a buy.
            JC_hf_JCF_bHh = this.jc_BuyRadionBtn.IsChecked == true;
            // Nothing is rebuilt until a product has been chosen.
            if (!string.IsNullOrEmpty(this.symbleOpen))
            {
                this._openPriceRefreshEnabled = false;
                this.OnOpenProductChanged(null, null);
                this._openPriceRefreshEnabled = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshOpenPrice()
        {
            int index;
            Thread thread;
            // Skipped while OnOpenDirectionChecked rebuilds the captions.
            if (this._openPriceRefreshEnabled)
            {
                if (this._listSubPriceResult.Count > 0 && !string.IsNullOrEmpty(this.symbleOpen))
                {
                    // The symbol must be in PriceList's symbol list, and the captions change only
                    // when Buy and Sell both differ from 0 by more than float.Epsilon.
                    index = 
                        PriceList.Instance().GetSymbolList().IndexOf(this.symbleOpen);
                    SubPriceResultObject curSubPriceResult = 
                        PriceList.Instance().GetPrice(this.symbleOpen);
                    if (index >= 0)
                    {
                        // A new thread for each call makes the checks and dispatches the caption
                        // change to the UI thread.
                        thread = 
                            new Thread(delegate () {
                                if (curSubPriceResult != null)
                                {
                                    if (Math.Abs(curSubPriceResult.Sell - 0f) > float.Epsilon)
                                    { 
                                        if (Math.Abs(curSubPriceResult.Buy - 0f) > float.Epsilon)
                                        {
                                            this.jc_Products.Dispatcher.Invoke(new Action(delegate () {
                                                this.jc_BuyRadionBtn.Content = "买入\t " + String.Format("{0:C4}", curSubPriceResult.Buy);
                                                this.jc_SellRadionBtn.Content = "卖出\t " + String.Format("{0:C4}", curSubPriceResult.Sell);
                                            }), new object[0]);
                                        }
                                    }
                                }
                            });
                        thread.Start();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshOpenLimitPrice(bool isSell)
        {
            // 0 is passed as the entered amount, so only the bounds come back.
            float amount = 0;

            PriceHelper.PriceCondition condition;
            EBuySell buySell;
            float currentPrice = 0;
            float restrictPrice = 0;
            float stopGainPrice = 0;
            float stopLossPrice = 0;


            string pricePrefix = "";
            string stopGainPrefix = "";
            string stopLossPrefix = "";

            condition = PriceHelper.PriceCondition.GreaterEqual;
            currentPrice = 0;
            SubPriceResultObject price;
            price = PriceList.Instance().GetPrice(symbleOpen);
            // With no price for the symbol yet there is nothing to show.
            if (price == null) { return; }
            // Buy shows the Buy price with "≤", sell the Sell price with "≥".
            if (!isSell)
            {
                buySell = EBuySell.Buy;
                currentPrice = price.Buy;
                pricePrefix = "≤";
            }
            else
            {
                buySell = EBuySell.Sell;
                currentPrice = price.Sell;
                pricePrefix = "≥";
            }
            PriceHelper.CheckOpenLimitPrice(symbleOpen, buySell, amount, price.Buy, price.Sell, out condition, out restrictPrice);
            // The stop bounds are measured from the price typed into pc_openLimitPrice, not from
            // the computed limit bound as in OnOpenProductChanged.
            PriceHelper.CheckOpenStopGainPrice(symbleOpen, buySell, amount, pc_openLimitPrice.Number, out condition, out stopGainPrice);
            if (condition == PriceHelper.PriceCondition.GreaterEqual)
            {
                stopGainPrefix = "≥";
            }
            else
            {
                stopGainPrefix = "≤";
            }
            PriceHelper.CheckOpenStopLossPrice(symbleOpen, buySell, amount, pc_openLimitPrice.Number, out condition, out stopLossPrice);
            if (condition == PriceHelper.PriceCondition.GreaterEqual)
            {
                stopLossPrefix = "≥";
            }
            else
            {
                stopLossPrefix = "≤";
            }

            jc_tradePrice.Dispatcher.Invoke(new Action(() =>
            {
                // A zero bound shows "-". The tooltip gets three lines, the current price, the
                // stop-gain bound and the stop-loss bound, and is resized to fit.
                jc_tradePrice.Content = "开仓委托价" + pricePrefix + (restrictPrice > 0 ? restrictPrice.ToString() : "-");
                pc_openLimitPrice.tbTipContent.tbTip.Inlines.Clear();
                Run runLimit = new Run("阻力位[" + currentPrice + "]");
                runLimit.Foreground = new SolidColorBrush(Colors.White);
                Run runStopGain = new Run("开仓止盈价" + stopGainPrefix + (stopGainPrice > 0 ? stopGainPrice.ToString() : "-"));
                Run runStopLoss = new Run("开仓止损价" + stopLossPrefix + (stopLossPrice > 0 ? stopLossPrice.ToString() : "-"));

                pc_openLimitPrice.tbTipContent.tbTip.Inlines.Add(runLimit);
                pc_openLimitPrice.tbTipContent.tbTip.Inlines.Add(new Run(Environment.NewLine));
                pc_openLimitPrice.tbTipContent.tbTip.Inlines.Add(runStopGain);
                pc_openLimitPrice.tbTipContent.tbTip.Inlines.Add(new Run(Environment.NewLine));
                pc_openLimitPrice.tbTipContent.tbTip.Inlines.Add(runStopLoss);



                pc_openLimitPrice.tbTipContent.AutoWidth();
            }));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshTracePrice(bool isDown)
        {
            float amount = 0;

            PriceHelper.PriceCondition condition;
            EUpDown upDown;
            float restrictPrice = 0;
            string tracePricePrefix = "";

            condition = PriceHelper.PriceCondition.GreaterEqual;
            SubPriceResultObject price = PriceList.Instance().GetPrice(symbleOpen);
            // With no price for the symbol yet there is nothing to show.
            if (price == null) { return; }
            // Up uses "≥" and down "≤"; the trigger bound comes from the current quotes.
            if (!isDown)
            {
                upDown = EUpDown.Up;
                tracePricePrefix = "≥";
            }
            else
            {
                upDown = EUpDown.Down;
                tracePricePrefix = "≤";
            }
            PriceHelper.CheckTracePrice(symbleOpen, upDown, amount, price.Buy, price.Sell, out condition, out restrictPrice);
            jc_dyTracePrice.Dispatcher.Invoke(new Action(() =>
            {
                // The label reads, for example, "触发价≥6.5" for an up trigger at 6.5.
                jc_dyTracePrice.Content = "触发价" + tracePricePrefix + restrictPrice;
            }));
        }
        /// <summary>
        /// 设置涨跌颜色，0显示涨，1显示跌
        /// </summary>
        /// <param name="color"></param>
        /// <param name="label"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetPriceColor(SubPriceResultObject.PriceColor color, Label label)
        {
            // A null label is ignored. Red and Green map to those colours, and each call makes a
            // new brush.
            if (label == null) { return; }
            SolidColorBrush brush = new SolidColorBrush();
            Color foreColor = new Color();
            switch (color)
            {
                case SubPriceResultObject.PriceColor.Red:
                    foreColor = Colors.Red; break;
                case SubPriceResultObject.PriceColor.Green:
                    foreColor = Colors.Green; break;
            }
            brush.Color = foreColor;
            label.Foreground = brush;
        }
        /// <summary>
        /// 切换订单类型触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Categories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Market shows the market panel, and the stop-gain/stop-loss category shows the limit
            // panel.
            var category = pc_Categories.SelectedItem.ToString();
            switch (category)
            {
                case "市价单":
                    pc_shijia.Visibility = Visibility.Visible;
                    pc_xianjia.Visibility = Visibility.Collapsed;
                    break;
                case "止盈/止损单":
                    pc_xianjia.Visibility = Visibility.Visible;
                    pc_shijia.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        /// <summary>
        /// 保留当前选中的产品，刷新下拉框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Products_DropDownOpened(object sender, EventArgs e)
        {
            var selectedValue = pc_Products.SelectedValue;
            // A product picked by hand closes by symbol, not a chosen holding.
            symbleCloseChanged = false;
            BindCloseProducts();
            if (selectedValue != null)
            {
                pc_Products.SelectedValue = selectedValue;
            }
        }
        /// <summary>
        /// 选择订单下拉框标的触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Products_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a ProductObjectVO selection is acted on; its symbol becomes symbleClose even
            // when it has no quote yet.
            if (pc_Products.SelectedIndex < 0) { return; }
            var product = pc_Products.SelectedItem as ProductObjectVO;
            if (product == null) { return; }

            var stockSymbol = product.StockSymbol;
            if (!string.IsNullOrEmpty(stockSymbol))
            {
                symbleClose = stockSymbol;
                SubPriceResultObject price = PriceList.Instance().GetPrice(symbleClose);
                if (price != null)
                {
                    // The market price shown is the Buy price when buy is checked and the Sell
                    // price otherwise.
                    var isBuy = pc_BuyRadionBtn.IsChecked.Value;
                    var displayPrice = price.Buy;
                    EBuySell buySell = EBuySell.Buy;
                    PriceHelper.PriceCondition condition = PriceHelper.PriceCondition.GreaterEqual;
                    var stopGainPrice = (float)0.0;
                    var stopLossPrice = (float)0.0;
                    if (!isBuy)
                    {
                        displayPrice = price.Sell;
                        buySell = EBuySell.Sell;
                    }
                    PriceHelper.CheckCloseStopGainPrice(symbleClose, buySell, 0f, price.Buy, price.Sell, out condition, out stopGainPrice);
                    PriceHelper.CheckCloseStopLossPrice(symbleClose, buySell, 0f, price.Buy, price.Sell, out condition, out stopLossPrice);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        pc_MarketPrice.Content = displayPrice;
                    }));
                    // The stop bounds with their prefixes, and then the quantity limits, are
                    // refreshed after it.
                    RefreshCloseStopPrices();
                    RefreshUserControlData();
                }
            }
        }
        /// <summary>
        /// 重新选择买卖触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BuySell_Checked(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(symbleClose)) { return; }
            // Clearing _closePriceRefreshEnabled makes RefreshMarketPrice return early while the selection logic
            // reruns. It is set back to true afterwards.
            _closePriceRefreshEnabled = false;
            Products_SelectionChanged(null, null);
            _closePriceRefreshEnabled = true;
        }
        /// <summary>
        /// 刷新价格
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshMarketPrice()
        {
            // While _closePriceRefreshEnabled is false, a timed refresh cannot overwrite the price that
            // BuySell_Checked is recomputing.
            if (!_closePriceRefreshEnabled) { return; }
            // Needs quotes and a chosen close symbol.
            if (_listSubPriceResult.Count > 0 && !string.IsNullOrEmpty(symbleClose))
            {
                bool buyorsell = true;
                // The radio button is read through its dispatcher, since OnPriceUpdated calls this
                // from a background thread.
                pc_BuyRadionBtn.Dispatcher.Invoke(new Action(() =>
                {
                    buyorsell = pc_BuyRadionBtn.IsChecked.Value;
                }));

                int isIndex = PriceList.Instance().GetSymbolList().IndexOf(symbleClose);
                SubPriceResultObject price = PriceList.Instance().GetPrice(symbleClose);
                // The price is only shown when the symbol is in the current symbol list and has a
                // quote. An index of -1 skips the update.
                if (isIndex >= 0 && price != null)
                {
                    float marketPrice = price.Buy;
                    var priceColor = price.BuyColor;
                    if (!buyorsell)
                    {
                        marketPrice = price.Sell;
                        priceColor = price.SellColor;
                    }


                    pc_MarketPrice.Dispatcher.Invoke(new Action(() =>
                    {
                        pc_MarketPrice.Content = marketPrice;
                    }));
                    RefreshCloseStopPrices();
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshUserControlData()
        {
            // Runs UpdateLimitQty on the UI thread, since it reads the radio buttons.
            this.Dispatcher.Invoke(new Action(UpdateLimitQty));
        }
        /// <summary>
        /// 根据买卖方向更新止盈价和止损价
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshCloseStopPrices()
        {
            SubPriceResultObject price = PriceList.Instance().GetPrice(symbleClose);
            if (price == null) { return; }
            bool buyorsell = true;
            pc_BuyRadionBtn.Dispatcher.Invoke(new Action(() =>
            {
                buyorsell = pc_BuyRadionBtn.IsChecked.Value;
            }));

            EBuySell buySell = EBuySell.Buy;
            PriceHelper.PriceCondition condition = PriceHelper.PriceCondition.GreaterEqual;
            // Buy closes use "≤" for stop gain and "≥" for stop loss; sell closes swap them.
            var stopGainPrefix = "≤";
            var stopLossPrefix = "≥";
            var stopGainPrice = (float)0.0;
            var stopLossPrice = (float)0.0;
            if (!buyorsell)
            {
                buySell = EBuySell.Sell;
                stopGainPrefix = "≥";
                stopLossPrefix = "≤";
            }
            // The bounds come from the current quotes with 0 as the entered price, and the labels
            // show prefix plus bound, e.g. "≤6.8".
            PriceHelper.CheckCloseStopGainPrice(symbleClose, buySell, 0f, price.Buy, price.Sell, out condition, out stopGainPrice);
            PriceHelper.CheckCloseStopLossPrice(symbleClose, buySell, 0f, price.Buy, price.Sell, out condition, out stopLossPrice);
            this.Dispatcher.Invoke(new Action(() =>
            {
                pc_dyStopGainPrice.Content = stopGainPrefix + stopGainPrice;
                pc_dyStopLossPrice.Content = stopLossPrefix + stopLossPrice;
            }));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BindChart()
        {
            // Columns first, then the area and series, then the binding. ResetChart calls this
            // right after replacing dtable.
            InitChartColumns();
            InitChartArea();
            priceChart.DataSource = dtable;
            priceChart.DataBind();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitChartColumns()
        {
            // Middle holds each point's price and is the series' Y member; Time holds its HH:mm:ss
            // text.
            dtable.Columns.Add("Middle");
            dtable.Columns.Add("Time");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitChartArea()
        {
            // UpdateChartData and the series both refer to this area by the name ChartArea1.
            ChartArea chartArea = new ChartArea("ChartArea1");
            chartArea.Area3DStyle.IsClustered = true;
            chartArea.Area3DStyle.Perspective = 10;
            chartArea.Area3DStyle.IsRightAngleAxes = false;
            chartArea.Area3DStyle.WallWidth = 0;
            chartArea.Area3DStyle.Inclination = 5;
            chartArea.Area3DStyle.Rotation = 10;
            // The X axis is hidden, so only the price axis is drawn.
            chartArea.AxisX.Enabled = AxisEnabled.False;
            chartArea.AxisX.ArrowStyle = AxisArrowStyle.Triangle;
            chartArea.AxisX.LabelAutoFitStyle = LabelAutoFitStyles.DecreaseFont | LabelAutoFitStyles.StaggeredLabels | LabelAutoFitStyles.LabelsAngleStep30 | LabelAutoFitStyles.WordWrap;
            chartArea.AxisX.LabelStyle.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
            // An alpha of 64 makes the axis and grid lines faint.
            chartArea.AxisX.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisX2.Enabled = AxisEnabled.False;

            chartArea.AxisY.ArrowStyle = AxisArrowStyle.Triangle;
            chartArea.AxisY.LabelAutoFitStyle = LabelAutoFitStyles.DecreaseFont | LabelAutoFitStyles.StaggeredLabels | LabelAutoFitStyles.LabelsAngleStep30 | LabelAutoFitStyles.WordWrap;
            chartArea.AxisY.LabelStyle.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
            chartArea.AxisY.LabelStyle.ForeColor = System.Drawing.Color.Black;
            chartArea.AxisY.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisY2.Enabled = AxisEnabled.False;
            chartArea.BackSecondaryColor = System.Drawing.Color.FromArgb(185, 185, 185);
            chartArea.BackGradientStyle = GradientStyle.TopBottom;
            chartArea.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea.BorderDashStyle = ChartDashStyle.Solid;
            chartArea.ShadowColor = System.Drawing.Color.Transparent;
            priceChart.ChartAreas.Add(chartArea);
            priceChart.BackGradientStyle = GradientStyle.TopBottom;
            priceChart.Location = new System.Drawing.Point(0, 0);
            priceChart.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            priceChart.BorderlineColor = System.Drawing.Color.FromArgb(181, 64, 1);
            priceChart.BorderlineWidth = 2;
            System.Windows.Forms.DataVisualization.Charting.Series series = new System.Windows.Forms.DataVisualization.Charting.Series("SeriesCPU");
            series.ChartArea = "ChartArea1";
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Area;
            series.Color = System.Drawing.Color.FromArgb(215, 66, 187, 217);
            series.BackSecondaryColor = System.Drawing.Color.FromArgb(215, 23, 130, 146);
            series.BackGradientStyle = GradientStyle.TopBottom;
            // The Y values come from the Middle column.
            series.YValueMembers = "Middle";
            series.IsXValueIndexed = false;
            priceChart.Series.Add(series);
        }
        /// <summary>
        /// 定时刷新价格
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshPrices()
        {
            // SelectSymbol clears Isvailibale, so timed refreshes are skipped from then until the
            // flag is set true again.
            if (!Isvailibale)
            {
                return;
            }

            if (_listSubPriceResult != null && _listSubPriceResult.Count != 0)
            {
                // With no chart symbol yet, the first quote row's symbol is taken and its name is
                // shown.
                if (String.IsNullOrEmpty(chartSymbol))
                {
                    chartSymbol = _listSubPriceResult[0].StockSymbol;
                    mainFGrid.Dispatcher.Invoke(new Action(UpdateTickName));
                }
                try
                {
                    // The chart is refilled from the stored points, synchronously on the UI
                    // thread.
                    this.Dispatcher.Invoke(new Action(UpdateChartData));
                }
                catch (Exception)
                {
                    throw;
                }
            }

        }
        /// <summary>
        /// 代码查询到内部代码(UI报价列表页面)
        /// </summary>
        /// <param name="symbol"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SelectSymbol(string symbol)
        {
            // The flag goes down first, so timed refreshes skip the chart while it is rebuilt;
            // ResetChart, run synchronously on the UI thread, raises it again. The caption shows
            // the product name, or the symbol when no product matches.
            Isvailibale = false;
            var product = allproductList.Find(p => p.StockSymbol == symbol);
            tickName.Content = product != null ? product.NameCN : symbol;
            chartSymbol = symbol;
            this.Dispatcher.Invoke(new Action(ResetChart));
        }
        /// <summary>
        /// 当建仓订单被强制平仓后，将此订单的结果更新为强平
        /// </summary>
        /// <param name="order"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarkForceCancelled(OrderBookObject order)
        {
            // Cancels the order's CancelIds with the reason "Force Cancelled" and refreshes the
            // order grids.
            CancelOrder(order.OrderNumber, order.CancelIds, "Force Cancelled");
        }
        /// <summary>
        /// 拉动topBar拖动整个窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TopBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SwitchChart_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips _chartSwitched, so the two actions alternate.
            if (_chartSwitched)
            {
                this.Dispatcher.Invoke(new Action(SetNormalWindow));
                _chartSwitched = false;
            }
            else
            {
                this.Dispatcher.Invoke(new Action(SetFullScreen));
                _chartSwitched = true;
            }

        }
        /// <summary>
        /// topBar报价方式 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void QuotationList_Click(object sender, RoutedEventArgs e)
        {
            // Shows the full quote list, selects its first row, clears the panel selection and
            // records "List" in AppConfig.PriceShow, which ApplyPriceShowSetting reads at
            // start-up.
            QuotationList.SelectedIndex = 0;
            CustomControl.SelectedIndex = -1;
            btnQuotationList.SetResourceReference(StyleProperty, "ButtonStyle1_2");
            btnCustomQuote.SetResourceReference(StyleProperty, "ButtonStyle2_1");
            CustomQuotePanel.Visibility = Visibility.Collapsed;
            QuotationList.Visibility = Visibility.Visible;
            AppInfo.Instance().AppConfig.PriceShow = "List";
        }
        /// <summary>
        /// topBar自定义报价方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CustomQuote_Click(object sender, RoutedEventArgs e)
        {
            // Shows the custom panel, selects its first row, clears the list selection and records
            // "Custom" in AppConfig.PriceShow.
            CustomControl.SelectedIndex = 0;
            QuotationList.SelectedIndex = -1;
            btnQuotationList.SetResourceReference(StyleProperty, "ButtonStyle1_1");
            btnCustomQuote.SetResourceReference(StyleProperty, "ButtonStyle2_2");
            QuotationList.Visibility = Visibility.Collapsed;
            CustomQuotePanel.Visibility = Visibility.Visible;
            AppInfo.Instance().AppConfig.PriceShow = "Custom";
        }
        /// <summary>
        /// topBar中关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TopBarClose_Click(object sender, RoutedEventArgs e)
        {
            // AppConfig.Write runs before the window closes, after this window's changes to
            // PriceShow, CustomPrice, ColorScheme and the alert lists.
            AppConfigObject appConfig = AppInfo.Instance().AppConfig;
            appConfig.Write();
            Close();
        }
        /// <summary>
        /// topBar最小化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TopBarMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btn_Open_Click(object sender, RoutedEventArgs e)
        {
            //判断是否登录
            bool isLogin = AppInfo.Instance().LoginResult.CanTrade;
            if (isLogin == false)
            {
                // Each rejection shows a non-modal PopWindow and returns without placing anything.
                PopWindow win = new PopWindow("您没有权限进行下单！", "建仓提示");
                win.Show();
                return;
            }

            if (string.IsNullOrEmpty(symbleOpen))
            {
                PopWindow win = new PopWindow("您还未选择建仓产品！", "建仓提示");
                win.Show();
                return;
            }

            bool isCheckRange = false;
            float checkRange = 0;
            int count = 0;
            bool isConfirm = false;
            //市价单变量
            float marketPrice = 0;
            //限价单变量
            float openLimitPrice = 0;
            float OpenStopGainPrice = 0;
            float OpenStopLossPrice = 0;
            //破位单变量
            float openTracePrice = 0;
            float deltaPrice = 0;

            float price = 0;

            EBuySell buyOrSell = EBuySell.Buy;
            EUpDown upOrDown = EUpDown.Up;

            // The category caption decides which of the three order paths runs; an unmatched
            // caption places nothing.
            string marketCategory = jc_Categories.SelectedItem.ToString();

            string buyOrSell_str = "买入";
            string marketPriceType = string.Empty;
            bool isBuy = jc_BuyRadionBtn.IsChecked.Value;
            string username = AppInfo.Instance().Login.Username;
            string password = AppInfo.Instance().Login.Password;
            string sessionKey = AppInfo.Instance().LoginResult.SessionKey;
            string counterParty = AppInfo.Instance().CounterParty;

            // Logged before any check, so rejected attempts also appear in the log.
            log.InfoFormat("Open: {0},{1},Buy:{2},Qty:{3}", marketCategory, symbleOpen, isBuy, jc_Count.Number);
            
            // The quantity text is required and is parsed as an integer.
            if(string.IsNullOrEmpty(jc_Count.Number))
            {
                PopWindow win = new PopWindow("您还未输入建仓数量！", "建仓提示");
                win.Show();
                return;
            }
            count = int.Parse(jc_Count.Number);
            
            // A checked spread range needs a value. The value is parsed either way, and market and
            // trace orders set it to zero when the box is unchecked.
            isCheckRange = jc_CheckRange.IsChecked.Value;
            if (isCheckRange)
            {
                if (string.IsNullOrEmpty(jc_CheckRangeNum.Number))
                {
                    PopWindow win = new PopWindow("您还未输入点差范围！", "建仓提示");
                    win.Show();
                    return;
                }
            }
            checkRange = string.IsNullOrEmpty(jc_CheckRangeNum.Number) ? 0 : float.Parse(jc_CheckRangeNum.Number);

            // When set, each order waits for the ConfirmOrder dialog, and anything but a true
            // result places nothing.
            isConfirm = jc_Conifrm.IsChecked.Value;
            
            if (isBuy == true)
            {
                buyOrSell = EBuySell.Buy;
                upOrDown = EUpDown.Up;
                buyOrSell_str = "买入";
                marketPriceType = "追涨";
            }
            else
            {
                buyOrSell = EBuySell.Sell;
                upOrDown = EUpDown.Down;
                buyOrSell_str = "卖出";
                marketPriceType = "追跌";
            }

            SubPriceResultObject priceVO = PriceList.Instance().GetPrice(symbleOpen);
            // Without a quote there is no price to check the order against.
            if (priceVO == null)
            {
                new PopWindow("该产品暂无行情！", "建仓提示").Show();
                return;
            }
            string symbolName = priceVO.NameCN;

            // The quote side that matches the order gives the price for the quantity limit.
            if (buyOrSell == EBuySell.Buy)
            {
                price = priceVO.Buy;
            }
            else
            {
                price = priceVO.Sell;
            }

            // The same limit as the label beside the count; each of the three categories refuses a
            // larger count.
            int maxQty = PriceHelper.GetMaxOrderQty(symbleOpen, priceVO.MaxQty, m_MarginCalculateBasic, price);

            if (marketCategory == "市价单")
            {
                if (count > maxQty)
                {
                    PopWindow win = new PopWindow("建仓数超过最大范围，最多可建仓" + maxQty + "手", "建仓提示");
                    win.Show();
                    return;
                }

                //市价
                if (isCheckRange == false)
                {
                    checkRange = 0;
                }
                // The market order carries the price shown in jc_MarketPrice1, which
                // UpdateMarketPrice fills with Buy or Sell by side.
                marketPrice = float.Parse(jc_MarketPrice1.Content.ToString());

                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    confirmOrder.Price = marketPrice.ToString();
                    confirmOrder.BuyOrSell = "建仓" + buyOrSell_str;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceMarketOrder(username, password, sessionKey, counterParty, symbleOpen, marketPrice, count, buyOrSell, EOpenClose.Open, null, checkRange);
                        log.InfoFormat("Open PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}.",
                            symbleOpen,
                            marketPrice,
                            count,
                            buyOrSell,
                            checkRange);

                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceMarketOrder(username, password, sessionKey, counterParty, symbleOpen, marketPrice, count, buyOrSell, EOpenClose.Open, null, checkRange);
                    log.InfoFormat("Open PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}.",
                    symbleOpen,
                    marketPrice,
                    count,
                    buyOrSell,
                    checkRange);
                }
            }
            else if (marketCategory == "限价单")
            {
                bool SetStopGain = false;
                bool SetStopLoss = false;
                float openLimitPrice_SetStopGainPrice = 0;
                float openLimitPrice_SetStopLossPrice = 0;
                PriceHelper.PriceCondition priceCondition = PriceHelper.PriceCondition.GreaterEqual;

                if (count > maxQty)
                {
                    PopWindow win = new PopWindow("建仓数超过最大范围，最多可建仓" + maxQty + "手", "建仓提示");
                    win.Show();
                    return;
                }

                // The limit price is read from pc_openLimitPrice and must be positive; it is then
                // checked against the current quotes.
                openLimitPrice = pc_openLimitPrice.Number;
                if (openLimitPrice <= 0)
                {
                    PopWindow win = new PopWindow("请检查您输入的建仓价！", "建仓提示");
                    win.Show();
                    return;
                }

                //检查限价建仓价或当价价格是否在有效的价格范围内
                SubPriceResultObject symbolPriceVO = PriceList.Instance().GetPrice(symbleOpen);
                if (symbolPriceVO == null)
                {
                    return;
                }
                // The limit price is validated for the side against the current Buy and Sell.
                bool isPriceValidate = PriceHelper.CheckOpenLimitPrice(symbleOpen, buyOrSell, openLimitPrice, symbolPriceVO.Buy, symbolPriceVO.Sell, out priceCondition, out deltaPrice);
                if (isPriceValidate == false)
                {
                    PopWindow win = new PopWindow("您输入的建仓价不在规定范围！", "建仓提示");
                    win.Show();
                    return;
                }

                //检查限价建仓止盈价格是否在有效的价格范围内
                SetStopGain = pc_openStopGain.IsChecked.Value;
                // Optional stop prices are checked against the entered limit price; one that is
                // not set stays 0 and is sent as 0.
                if (SetStopGain)
                {
                    OpenStopGainPrice = pc_openStopGainPrice.Number;
                    if (OpenStopGainPrice <= 0)
                    {
                        PopWindow win = new PopWindow("请检查您输入的止盈价！", "建仓提示");
                        win.Show();
                        return;
                    }
                    isPriceValidate = PriceHelper.CheckOpenStopGainPrice(symbleOpen, buyOrSell, OpenStopGainPrice, openLimitPrice, out priceCondition, out openLimitPrice_SetStopGainPrice);
                    if (isPriceValidate == false)
                    {
                        PopWindow win = new PopWindow("您输入的止盈价不在规定范围！", "建仓提示");
                        win.Show();
                        return;
                    }
                }

                //检查限价建仓止损价格是否在有效的价格范围内
                SetStopLoss = pc_openStopLoss.IsChecked.Value;
                if (SetStopLoss)
                {
                    OpenStopLossPrice = pc_openStopLossPrice.Number;
                    if (OpenStopLossPrice <= 0)
                    {
                        PopWindow win = new PopWindow("请检查您输入的止损价！", "建仓提示");
                        win.Show();
                        return;
                    }
                    isPriceValidate = PriceHelper.CheckOpenStopLossPrice(symbleOpen, buyOrSell, OpenStopLossPrice, openLimitPrice, out priceCondition, out openLimitPrice_SetStopLossPrice);
                    if (isPriceValidate == false)
                    {
                        PopWindow win = new PopWindow("您输入的止损价不在规定范围！", "建仓提示");
                        win.Show();
                        return;
                    }
                }

                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    confirmOrder.Price = openLimitPrice.ToString();
                    confirmOrder.BuyOrSell = "建仓" + buyOrSell_str;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceLimitOpenOrder(username, password, sessionKey, counterParty, symbleOpen, count, openLimitPrice, buyOrSell, OpenStopGainPrice, OpenStopLossPrice);
                        log.InfoFormat("PlaceLimitOpenOrder: Stmbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3},StopGain:{4},StopLoss:{5}",
                            symbleOpen,
                            openLimitPrice,
                            count,
                            buyOrSell, OpenStopGainPrice, OpenStopLossPrice);
                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceLimitOpenOrder(username, password, sessionKey, counterParty, symbleOpen, count, openLimitPrice, buyOrSell, OpenStopGainPrice, OpenStopLossPrice);
                    log.InfoFormat("PlaceLimitOpenOrder: Stmbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3},StopGain:{4},StopLoss:{5}",
                            symbleOpen,
                            openLimitPrice,
                            count,
                            buyOrSell, OpenStopGainPrice, OpenStopLossPrice);
                }
            }
            else if (marketCategory == "破位单")
            {

                if (count > maxQty)
                {
                    PopWindow win = new PopWindow("建仓数超过最大范围，最多可建仓" + maxQty + "手", "建仓提示");
                    win.Show();
                    return;
                }

                // The trigger price must be positive and pass CheckTracePrice against the current
                // quotes; the message below spells out the rule.
                openTracePrice = jc_tracePrice.Number;
                if (openTracePrice <= 0)
                {
                    PopWindow win = new PopWindow("请检查您输入的破仓单价格！", "建仓提示");
                    win.Show();
                    return;
                }
                //检查破位单价格是否在有效的价格范围内
                SubPriceResultObject symbolPriceVO = PriceList.Instance().GetPrice(symbleOpen);
                if (symbolPriceVO == null)
                {
                    return;
                }
                PriceHelper.PriceCondition priceCondition = PriceHelper.PriceCondition.GreaterEqual;
                bool isPriceValidate = PriceHelper.CheckTracePrice(symbleOpen, upOrDown, openTracePrice, symbolPriceVO.Buy, symbolPriceVO.Sell, out priceCondition, out deltaPrice);
                if (isPriceValidate == false)
                {
                    string strMsg = "\n 追涨：触发价 >= 买入价 + 指价价差 \n 追跌：触发价 <= 卖出价 - 指价价差";

                    System.Windows.MessageBox.Show("您输入的破仓单价格无效：" + strMsg, "破仓单提示");
                    return;
                }

                // The trace form has its own spread-range box, which is read here instead of the
                // market one.
                isCheckRange = jc_traceCheckRange.IsChecked.Value;
                if (isCheckRange)
                {
                    if (string.IsNullOrEmpty(jc_traceCheckRangeNum.Number))
                    {
                        PopWindow win = new PopWindow("您还未输入点差范围！", "建仓提示");
                        win.Show();
                        return;
                    }
                }
                checkRange = string.IsNullOrEmpty(jc_traceCheckRangeNum.Number) ? 0 : float.Parse(jc_traceCheckRangeNum.Number);

                // When unchecked, no spread range is sent.
                if (isCheckRange == false)
                {
                    checkRange = 0;
                }

                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    confirmOrder.Price = openTracePrice.ToString();
                    // The dialog title uses the side caption of the trace order, "追涨" for buy and
                    // "追跌" for sell.
                    confirmOrder.BuyOrSell = "破仓" + marketPriceType;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceTraceOrder(username, password, sessionKey, counterParty, symbleOpen, upOrDown, count, openTracePrice, checkRange);
                        log.InfoFormat("PlaceTraceOrder: Symbol:{0}, Price:{1}, Count:{2}, UpOrDown:{3}, DeltaPrice:{4}",
                            symbleOpen,
                            openLimitPrice,
                            count,
                            upOrDown,
                            checkRange);
                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceTraceOrder(username, password, sessionKey, counterParty, symbleOpen, upOrDown, count, openTracePrice, checkRange);
                    log.InfoFormat("PlaceTraceOrder: Symbol:{0}, Price:{1}, Count:{2}, UpOrDown:{3}, DeltaPrice:{4}",
                        symbleOpen,
                        openLimitPrice,
                        count,
                        upOrDown,
                        checkRange);
                }
            }
            m_IsInit = true;
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            //判断是否登录
            bool isLogin = AppInfo.Instance().LoginResult.CanTrade || HoldPosition.Instance().GetList().Count != 0;
            if (isLogin == false)
            {
                PopWindow win = new PopWindow("您没有权限进行下单！", "平仓提示");
                win.Show();
                return;
            }

            if (string.IsNullOrEmpty(symbleClose))
            {
                PopWindow win = new PopWindow("请先选择需要平仓的产品！", "平仓提示");
                win.Show();
                return;
            }

            // A close from a holding row needs that row to still be selected.
            if (symbleCloseChanged == true)
            {
                if (dg_Holding.SelectedItem == null)
                {
                    PopWindow win = new PopWindow("请先选择需要平仓的产品！", "平仓提示");
                    win.Show();
                    return;
                }
            }

            bool isCheckRange = false;
            float checkRange = 0;
            int count = 0;
            bool isConfirm = false;
            //市价单变量
            float marketPrice = 0;
            //止盈止损变量
            float stopGainPrice = 0;
            float stopLossPrice = 0;

            string marketCategory = pc_Categories.SelectedItem.ToString();

            string buyOrSell_str = string.Empty;
           
            bool isBuy = pc_BuyRadionBtn.IsChecked.Value;
            string username = AppInfo.Instance().Login.Username;
            string password = AppInfo.Instance().Login.Password;
            string sessionKey = AppInfo.Instance().LoginResult.SessionKey;
            string counterParty = AppInfo.Instance().CounterParty;

            log.InfoFormat("Close: {0},{1},Buy:{2},Qty:{3}", marketCategory, symbleClose, isBuy, pc_Count.Number);

            SubPriceResultObject priceVO = PriceList.Instance().GetPrice(symbleClose);
            int position = 0;
            string symbolName = priceVO != null ? priceVO.NameCN : symbleClose;

            SubPriceResultObject symblePriceVO = PriceList.Instance().GetPrice(symbleClose);
            // Without a quote nothing is placed and no message is shown.
            if (symblePriceVO == null)
            {
                return;
            }
            EBuySell buyOrSell = EBuySell.Buy;
            // Side price: Buy for a buy close, Sell for a sell close.
            marketPrice = priceVO.Buy;
            buyOrSell_str = "买入";
            if (isBuy == false)
            {
                buyOrSell = EBuySell.Sell;
                marketPrice = priceVO.Sell;
                buyOrSell_str = "卖出";
            }
            string holdId = string.Empty;

            HoldDetailGroupObjectVO selectedHoldVO = null;

            AccountPositionResultObject childHoldVO = null;

            // Holding mode closes that group by InternalId with its HoldQty as the position.
            // Symbol mode uses the summed position, short for a buy close and long for a sell
            // close, and refuses when it is 0.
            if (symbleCloseChanged == true)
            {
                selectedHoldVO = dg_Holding.SelectedItem as HoldDetailGroupObjectVO;
                if (selectedHoldVO == null)
                {
                    return;
                }
                position = selectedHoldVO.HoldQty;
                holdId = selectedHoldVO.InternalId;
            }
            else
            {
                holdId = string.Empty;
                position = 0;
                childHoldVO = HoldPosition.Instance().GetPosition(symbleClose);
                if (childHoldVO != null)
                {
                    if (isBuy)
                    {
                        position = childHoldVO.ShortPosition;
                    }
                    else
                    {
                        position = childHoldVO.LongPosition;
                    }
                }
                if (position == 0)
                {
                    PopWindow win = new PopWindow("持仓不足，不能平仓产品！", "平仓提示");
                    win.Show();
                    return;
                }

            }
            
            if (string.IsNullOrEmpty(pc_Count.Number))
            {
                PopWindow win = new PopWindow("您还未输入平仓数量！", "平仓提示");
                win.Show();
                return;
            }
            // The count text is required and is parsed as an integer.
            count = int.Parse(pc_Count.Number);

            // The count may not exceed the position or the symbol's MaxQty: a position of 7 with
            // MaxQty 5 allows up to 5, so 6 is refused. A count of 0 or less is refused as well.
            int maxQty = System.Math.Min(position, symblePriceVO.MaxQty);

            if (count > maxQty)
            {
                PopWindow win = new PopWindow("平仓数超过最大范围！", "平仓提示");
                win.Show();
                return;
            }

            if (count <= 0)
            {
                PopWindow win = new PopWindow("请输入正确的平仓数量！", "平仓提示");
                win.Show();
                return;
            }

            isCheckRange = pc_CheckRange.IsChecked.Value;
            if (isCheckRange)
            {
                if (string.IsNullOrEmpty(pc_CheckRangeNum.Number))
                {
                    PopWindow win = new PopWindow("您还未输入点差范围！", "平仓提示");
                    win.Show();
                    return;
                }
                // The range is parsed only when checked; otherwise it stays 0.
                checkRange = float.Parse(pc_CheckRangeNum.Number);
            }

            isConfirm = pc_Conifrm.IsChecked.Value;

            // Stop orders must also pass CheckCloseLimitQty for this symbol, side and count.
            if (marketCategory == "止盈/止损单")
            {
                //检查平仓数量是否在持仓数量范围内
                bool isQtyValidate = PriceHelper.CheckCloseLimitQty(symbleClose, buyOrSell, count);
                if (isQtyValidate == false)
                {
                    PopWindow win = new PopWindow("当前产品持仓数量不足，请检查是否存在该产品的委托交易！", "提示");
                    win.Show();
                    return;
                }
            }

            if (marketCategory == "市价单")
            {
                //市价
                if (isCheckRange == false)
                {
                    checkRange = 0;
                }

                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    confirmOrder.Price = marketPrice.ToString();
                    confirmOrder.BuyOrSell = "平仓" + buyOrSell_str;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceMarketOrder(username, password, sessionKey, counterParty, symbleClose, marketPrice, count, buyOrSell, EOpenClose.Close, holdId, checkRange);
                        log.InfoFormat("Close PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}, InternalId:{5}.",
                            symbleClose,
                            marketPrice,
                            count,
                            buyOrSell,
                            checkRange, holdId);

                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceMarketOrder(username, password, sessionKey, counterParty, symbleClose, marketPrice, count, buyOrSell, EOpenClose.Close, holdId, checkRange);
                    log.InfoFormat("Close PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}, InternalId:{5}.",
                    symbleClose,
                    marketPrice,
                    count,
                    buyOrSell,
                    checkRange, holdId);
                }
            }
            else if (marketCategory == "止盈/止损单")
            {
                bool isSetStopGain = pc_stopGain.IsChecked.Value;
                bool isSetStopLoss = pc_stopLoss.IsChecked.Value;
                // At least one of stop gain and stop loss is required.
                if (isSetStopGain == false && isSetStopLoss == false)
                {
                    PopWindow win = new PopWindow("请选择止盈或止损！", "提示");
                    win.Show();
                    return;
                }
                //止盈价和止损价有效价格检查
                stopGainPrice = 0;
                stopLossPrice = 0;

                float deltaPrice = 0;
                PriceHelper.PriceCondition priceCondition = PriceHelper.PriceCondition.GreaterEqual;

                if (isSetStopGain == true)
                {
                    stopGainPrice = pc_stopGainPrice.Number;
                    if (stopGainPrice <= 0)
                    {
                        PopWindow win = new PopWindow("请检查您输入的止盈价！", "平仓提示");
                        win.Show();
                        return;
                    }
                    
                    // Each stop price is checked against the current quotes, and the returned
                    // condition fills the direction into the message, "大于或等于" or "小于或等于".
                    bool checkStopGain = PriceHelper.CheckCloseStopGainPrice(symbleClose, buyOrSell, stopGainPrice, priceVO.Buy, priceVO.Sell, out priceCondition, out deltaPrice);
                    if (checkStopGain == false)
                    {
                        //获取价格条件
                        string strNotice = string.Empty;
                        if (priceCondition == PriceHelper.PriceCondition.GreaterEqual)
                        {
                            strNotice = "大于或等于";
                        }
                        else
                        {
                            strNotice = "小于或等于";
                        }
                        
                        PopWindow win = new PopWindow("输入的止盈价格应" + strNotice + "允许价格范围", "平仓提示");
                        win.Show();
                        return;
                    }
                }
                if (isSetStopLoss == true)
                {
                    stopLossPrice = pc_stopLossPrice.Number;
                    if (stopLossPrice <= 0)
                    {
                        PopWindow win = new PopWindow("请检查您输入的止损价！", "平仓提示");
                        win.Show();
                        return;
                    }

                    bool checkStopLoss = PriceHelper.CheckCloseStopLossPrice(symbleClose, buyOrSell, stopLossPrice, priceVO.Buy, priceVO.Sell, out priceCondition, out deltaPrice);
                    if (checkStopLoss == false)
                    {
                        //获取价格条件
                        string strNotice = string.Empty;
                        if (priceCondition == PriceHelper.PriceCondition.GreaterEqual)
                        {
                            strNotice = "大于或等于";
                        }
                        else
                        {
                            strNotice = "小于或等于";
                        }

                        PopWindow win = new PopWindow("输入的止损价格应" + strNotice + "允许价格范围", "平仓提示");
                        win.Show();
                        return;
                    }
                }
                
                if (isConfirm)
                {
                    ConfirmOrder confirmOrder = new ConfirmOrder();
                    confirmOrder.Name = symbolName;
                    confirmOrder.Count = count.ToString();
                    // The dialog's price line lists only the stops that are set, e.g. "止盈6.8
                    // 止损6.2" or just "止损6.2".
                    confirmOrder.Price = (stopGainPrice > 0 ? "止盈" + stopGainPrice + " " : "") + (stopLossPrice > 0 ? "止损" + stopLossPrice : "");
                    confirmOrder.BuyOrSell = "平仓" + buyOrSell_str;
                    bool? confirmOrder_DialogResult = confirmOrder.ShowDialog();
                    if (confirmOrder_DialogResult == true)
                    {
                        //下单
                        OrderBooks.Instance().PlaceStopGainLossCloseOrder(username, password, sessionKey, counterParty, symbleClose,
                            count, stopGainPrice, stopLossPrice, buyOrSell, holdId);
                        log.InfoFormat("PlaceStopGainLossCloseOrder：Symbol:{0}, StopGainPrice:{1}, StopLossPrice:{2}, Count:{3}, BuyOrSell:{4}, InternalId:{5}.",
                            symbleClose,
                            stopGainPrice,
                            stopLossPrice,
                            count,
                            buyOrSell, holdId);
                    }
                }
                else
                {
                    //下单
                    OrderBooks.Instance().PlaceStopGainLossCloseOrder(username, password, sessionKey, counterParty, symbleClose,
                         count, stopGainPrice, stopLossPrice, buyOrSell, holdId);
                    log.InfoFormat("PlaceStopGainLossCloseOrder：Symbol:{0}, StopGainPrice:{1}, StopLossPrice:{2}, Count:{3}, BuyOrSell:{4}, InternalId:{5}.",
                        symbleClose,
                        stopGainPrice,
                        stopLossPrice,
                        count,
                        buyOrSell, holdId);
                }
            }
            m_IsInit = true;
        }

        private void btn_Warning_Click(object sender, RoutedEventArgs e)
        {
            WarningSetUp setup = new WarningSetUp();
            // Modal, so the settings grid reloads after the dialog closes.
            setup.ShowDialog();
            LoadAlertSettings();
        }

        private void 报表_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.Source as MenuItem;

            // Opens the report window, non-modal.
            ReportUI report = new ReportUI();
            report.Show();
        }


        private void btn_MenuItemStyle(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.Source as MenuItem;
            // The Tag of the menu item names the colour scheme passed on; other tags do nothing.
            if (item.Tag.ToString() == "Black")
            {
                ResourceDictusage("Black");
            }
            if (item.Tag.ToString() == "Orange")
            {
                ResourceDictusage("Orange");
            }
            if (item.Tag.ToString() == "Yellow")
            {
                ResourceDictusage("Yellow");
            }
        }

        /// <summary>
        /// 菜单单击事件，根据网络情况显示隐藏菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Highlighted_(object sender, RoutedEventArgs e)
        {
            // Works on the sub-items of the first item of mCash. A network code starting with
            // "Production" shows ABCCash, ABCSign and ABCUnSign and hides SimCash; any other code
            // does the reverse. Items with other tags keep their visibility.
            MenuItem parentItem = (MenuItem)mCash.Items[0];
            for (int i = 0; i < parentItem.Items.Count; i++)
            {
                MenuItem subItem = (MenuItem)parentItem.Items[i];
                if (AppInfo.Instance().CurNetwork.Code.StartsWith("Production"))
                {
                    if (subItem.Tag.ToString() == "ABCCash")
                    {
                        subItem.Visibility = Visibility.Visible;
                    }
                    else if (subItem.Tag.ToString() == "ABCSign")
                    {
                        subItem.Visibility = Visibility.Visible;
                    }
                    else if (subItem.Tag.ToString() == "ABCUnSign")
                    {
                        subItem.Visibility = Visibility.Visible;
                    }
                    else if (subItem.Tag.ToString() == "SimCash")
                    {
                        subItem.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (subItem.Tag.ToString() == "ABCCash")
                    {
                        subItem.Visibility = Visibility.Collapsed;
                    }
                    else if (subItem.Tag.ToString() == "ABCSign")
                    {
                        subItem.Visibility = Visibility.Collapsed;
                    }
                    else if (subItem.Tag.ToString() == "ABCUnSign")
                    {
                        subItem.Visibility = Visibility.Collapsed;
                    }
                    else if (subItem.Tag.ToString() == "SimCash")
                    {
                        subItem.Visibility = Visibility.Visible;
                    }
                }                
            }
        }

        /// <summary>
        /// 菜单单击事件，根据标签打开相应的窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_(object sender, RoutedEventArgs e)
        {
            var MenuObj = e.Source as MenuItem;

            // Each tag opens its own window, non-modal; other tags do nothing.
            if (MenuObj.Tag.ToString() == "ABCCash")
            {
                ABCCashUI cash = new ABCCashUI();
                cash.Show();
                
            }
            else if (MenuObj.Tag.ToString() == "ABCSign")
            {
                ABCSignUI sign = new ABCSignUI();
                sign.Show();
            }
            else if (MenuObj.Tag.ToString() == "ABCUnSign")
            {
                ABCUnsignUI sign = new ABCUnsignUI();
                sign.Show();
               
            }
            else if (MenuObj.Tag.ToString() == "SimCash")
            {
                SimulationCashUI sign = new SimulationCashUI();
                sign.Show();
            }
            
        }

        private void CheckVersion_Setup(object sender, RoutedEventArgs e)
        {
            var menuObj = e.Source as MenuItem;
            // "Update" opens the version-check window. "UserManual" opens Manual.pdf from the
            // application folder with its associated program and minimises this window.
            if (menuObj.Tag.ToString() == "Update")
            {
                ShowVersionCheck();
            }
            else if (menuObj.Tag.ToString() == "UserManual")
            {
                string fileName = AppDomain.CurrentDomain.BaseDirectory + @"Manual.pdf";
                if (File.Exists(fileName))
                {
                    try
                    {
                        Process.Start(fileName);
                        WindowState = WindowState.Minimized;
                    }
                    catch (Exception ex)
                    {
                        // An exception from Process.Start is logged and reported as a missing PDF
                        // viewer.
                        _log.Error("打开用户手册： " + ex.Message);
                        MessageBox.Show("未安装pdf查看器，安装以后才能打开用户手册。", "提示"); return;
                    }
                }
                else
                    MessageBox.Show("请检查用户手册是否存在！");
            }
            
        }

        private void HelpItem_Highlighted_(object sender, RoutedEventArgs e)
        {
            var MenuObj = e.Source as MenuItem;

            // "Announcement" opens the announcement list and "Calc" starts calc.exe.
            if (MenuObj.Tag.ToString() == "Announcement")
            {
                AnnnounceListUI displayui = new AnnnounceListUI();

                displayui.Show();
            }
            else if (MenuObj.Tag.ToString() == "Calc")
            {
                System.Diagnostics.Process.Start("calc.exe");
            }
            
        }

        private void OpSetup_Highlighted_(object sender, RoutedEventArgs e)
        {
            var MenuObj = e.Source as MenuItem;

            // Exit goes through TopBarClose_Click, so AppConfig is written before closing.
            if (MenuObj.Tag.ToString() == "Exit")
            {
                TopBarClose_Click(sender, e);
            }
            else if (MenuObj.Tag.ToString() == "ChgPassWord")
            {
                ChgPasswordUI displayui = new ChgPasswordUI();
                displayui.ShowDialog();
            }
        }
        
        private void ResourceDictusage(string type)
        {
            // A copy is searched so that the merged dictionaries can be removed and added again
            // below without changing the collection being enumerated.
            List<ResourceDictionary> resourceList = new List<ResourceDictionary>();
            foreach (var resource in Application.Current.Resources.MergedDictionaries)
            {
                resourceList.Add(resource);
            }
            var resourceDictionaries = resourceList.FindAll(obj =>
            {
                if (obj.Source != null)
                {
                    // A dictionary matches when its Source contains the scheme name, ignoring
                    // case; for example "Orange" matches a source path containing "orange".
                    return obj.Source.OriginalString.ToLower().Contains(type.ToLower());
                }
                return false;
            });

            if (resourceDictionaries == null || resourceDictionaries.Count <= 0)
            {
                return;
            }
            // Removing and re-adding moves each match to the end of MergedDictionaries, and later
            // dictionaries take precedence, so their resources now win.
            foreach (var itemResource in resourceDictionaries)
            {
                Application.Current.Resources.MergedDictionaries.Remove(itemResource);
                Application.Current.Resources.MergedDictionaries.Add(itemResource);
            }
            // Saved only when a dictionary matched; AppConfig is written when the window closes.
            AppInfo.Instance().AppConfig.ColorScheme = type;
        }

        /// <summary>
        /// 删除预警信息记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WarningDelete_Click(object sender, RoutedEventArgs e)
        {
            // Without a selection a message is shown; the grid reloads in either case.
            if (dg_yjgl.SelectedIndex < 0)
            {
                MessageBox.Show("请选择你要删除的预警信息？");
            }
            else
            {
                int index = -1;
                AlertResultObjectVO resultObejct = dg_yjgl.SelectedItem as AlertResultObjectVO;
                if (resultObejct != null)
                {
                    // The AlertType of the row picks the config list, and the entry with the same
                    // SeqId is removed from AppConfig and from the running AlertManage.
                    if (resultObejct.AlertType == "行情预警")
                    {
                        index = AppInfo.Instance().AppConfig.PriceAlert.FindIndex(p => p.SeqId == resultObejct.SeqId);
                        if (index >= 0)
                        {
                            AppInfo.Instance().AppConfig.PriceAlert.RemoveAt(index);
                        }
                        AlertManage.Instance().RemovePriceConfig(resultObejct.SeqId);
                    }
                    else if (resultObejct.AlertType == "风险预警")
                    {
                        index = AppInfo.Instance().AppConfig.AccountAlert.FindIndex(p => p.SeqId == resultObejct.SeqId);
                        if (index >= 0)
                        {
                            AppInfo.Instance().AppConfig.AccountAlert.RemoveAt(index);
                        }
                        AlertManage.Instance().RemoveAccountConfig(resultObejct.SeqId);
                    }
                }
            }
            LoadAlertSettings();

        }

        /// <summary>
        /// 修改预警信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WarningChange_Click(object sender, RoutedEventArgs e)
        {
            AlertResultObjectVO resultObejct = null;
            if (dg_yjgl.SelectedIndex < 0)
            {
                MessageBox.Show("请选择你要修改的预警信息？");
            }
            else
            {
                resultObejct = dg_yjgl.SelectedItem as AlertResultObjectVO;
                // The setup dialog opens modal with the selected settings row.
                WarningSetUp WarningWin = new WarningSetUp(resultObejct);
                WarningWin.ShowDialog();
            }
            LoadAlertSettings();

        }


        /// <summary>
        /// 开始预警 视图刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartWaringClick(object sender, RoutedEventArgs e)
        {
            List<AlertAccountConfigObject> AccountAlertList = AppInfo.Instance().AppConfig.AccountAlert;
            List<AlertPriceConfigObject> PriceAlertList = AppInfo.Instance().AppConfig.PriceAlert;
            // The saved settings go to the running manager, and the rows are shown with "运行中" as
            // their status.
            AlertManage.Instance().SetAccountConfig(AccountAlertList);
            AlertManage.Instance().SetPriceConfig(PriceAlertList);

            AlertResultObjectVO resultObejct = new AlertResultObjectVO();
            List<AlertResultObjectVO> lstAlertResult = resultObejct.DataProcess();
            for (int i = 0; i < lstAlertResult.Count; i++)
            {
                lstAlertResult[i].Status = "运行中";
            }

            dg_yjgl.Dispatcher.Invoke(new Action(() =>
           {
               if (lstAlertResult != null)
               {
                   dg_yjgl.ItemsSource = lstAlertResult;
               }
           }));
        }

        /// <summary>
        /// 停止预警 视图刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StopWaringClick(object sender, RoutedEventArgs e)
        {
            AlertResultObjectVO resultObejct = new AlertResultObjectVO();
            List<AlertResultObjectVO> lstAlertResult = resultObejct.DataProcess();
            for (int i = 0; i < lstAlertResult.Count; i++)
            {
                lstAlertResult[i].Status = "已停止";
            }

            // Only the running manager's entries go, once the rows (which reload it) are built:
            // it gets empty lists, and the saved config lists stay whole, so Start can restore them.
            AlertManage.Instance().SetAccountConfig(new List<AlertAccountConfigObject>());
            AlertManage.Instance().SetPriceConfig(new List<AlertPriceConfigObject>());

            dg_yjgl.Dispatcher.Invoke(new Action(() =>
            {
                if (lstAlertResult != null)
                {
                    dg_yjgl.ItemsSource = lstAlertResult;
                }
            }));
        }


        /// <summary>
        /// Tab页签激活时重置选中行或刷新交易数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabCtrlHome_Selected(Object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from selectors inside the tabs, such as the grids;
            // their items are not TabItems, so those events return here.
            if (e.AddedItems.Count > 0)
            {
                var activeTab = e.AddedItems[0] as TabItem;
                if (activeTab == null)
                {
                    return;
                }

                // The summary and detail tabs set _holdingMode, which decides whether
                // RefreshPositions or RefreshHoldingBind does its work, and clear the other grid's
                // selection. The three order tabs refresh their lists.
                if (activeTab.Header.ToString() == "持仓汇总")
                {
                    _holdingMode = false;
                    dg_Holding.SelectedIndex = -1;
                }
                else if (activeTab.Header.ToString() == "持仓明细")
                {
                    _holdingMode = true;
                    dg_Position.SelectedIndex = -1;
                }
                else if (activeTab.Header.ToString() == "委托交易" || activeTab.Header.ToString() == "成交明细" || activeTab.Header.ToString() == "出入金监控")
                {
                    RefreshOrderBookLists();
                }
                else if (activeTab.Header.ToString() == "行情预警")
                {

                }

            }
        }

        #region 去除最大化状态下窗体压住工具栏问题

        /// <summary>
        /// Hooks the window procedure once the window handle exists
        /// </summary>
        private void delayedHwndSource_Initialized(object sender, EventArgs e)
        {
            // FromHwnd gives null when the handle has no source, which is reported as an
            // exception.
            HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (hwndSource == null)
            {
                throw new Exception("Cannot get HwndSource instance.");
            }

            hwndSource.AddHook(new HwndSourceHook(this.WindowProc));
        }

        /// <summary>
        /// Get required information from P/Invoke and "fix" the window if needed.
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="msg">Message</param>
        /// <param name="wParam">wParam.</param>
        /// <param name="lParam">lParam.</param>
        /// <param name="handled">Whether or not the message was handled.</param>
        /// <returns>Return value from default window procedure.</returns>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024: // WM_GETMINMAXINFO message
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }

            // IntPtr.Zero is returned for every message; only WM_GETMINMAXINFO is marked handled,
            // so other messages go on to normal processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Adjust the min/max window sizing
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="lParam">lParam.</param>
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // Reads the structure Windows passed in; its sizes are edited and written back below.
            MonitorApi.MinMaxInfo minMaxInfo = (MonitorApi.MinMaxInfo)Marshal.PtrToStructure(lParam, typeof(MonitorApi.MinMaxInfo));

            WindowInteropHelper wih = new WindowInteropHelper(this);
            // 2 asks for the nearest monitor, so a window lying across screens still gets one.
            IntPtr hMonitor = MonitorApi.MonitorFromWindow(wih.Handle, 2);
            MonitorApi.MonitorInfo monitorInfo = new MonitorApi.MonitorInfo();
            // cbSize tells GetMonitorInfo the size of the structure it fills.
            monitorInfo.cbSize = Marshal.SizeOf(monitorInfo);
            MonitorApi.GetMonitorInfo(new HandleRef(this, hMonitor), monitorInfo);

            HwndSource m_HwndSource = HwndSource.FromHwnd(wih.Handle);
            if (m_HwndSource == null)
            {
                throw new Exception("Cannot get HwndSource instance.");
            }

            if (m_HwndSource.CompositionTarget == null)
            {
                throw new Exception("Cannot get HwndTarget instance.");
            }

            Matrix matrix = m_HwndSource.CompositionTarget.TransformToDevice;
            MonitorApi.Rect ncArea = monitorInfo.rcWork;
            // The structure takes device pixels: the work-area size already is, so it is stored as
            // it is, while MinWidth and MinHeight are device-independent and go through
            // TransformToDevice. At 150% scaling a 1920 x 1040 work area stays 1920 x 1040.
            Point dpiIndependentSize = new Point((double)(ncArea.Right - ncArea.Left), (double)(ncArea.Bottom - ncArea.Top));
            Point dpiIndependentMinSize = matrix.Transform(new Point(MinWidth, MinHeight));

            minMaxInfo.ptMaxSize.x = (int)dpiIndependentSize.X;
            minMaxInfo.ptMaxSize.y = (int)dpiIndependentSize.Y;
            // The maximised window's top-left is placed at the monitor's origin.
            minMaxInfo.ptMaxPosition.x = 0;
            minMaxInfo.ptMaxPosition.y = 0;
            minMaxInfo.ptMinTrackSize.x = (int)dpiIndependentMinSize.X;
            minMaxInfo.ptMinTrackSize.y = (int)dpiIndependentMinSize.Y;
            // Writing the structure back makes Windows use the changed limits.
            Marshal.StructureToPtr(minMaxInfo, lParam, true);
        }

        #endregion

        /// <summary>
        /// Static logger named by type, used by the order buttons.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Change the TradeConnection

        private void HideLinkState()
        {
            lablink.Visibility = Visibility.Hidden;
            ellType.Visibility = Visibility.Hidden;
        }

        private void OnConnectionClosed()
        {
            // Shows the not-tradable marker, waits until the user closes the notice, then stops
            // every service and exits.
            lablink.Content = "不可交易";
            lablink.Visibility = Visibility.Visible;
            ellType.Visibility = Visibility.Visible;
            PopWindow window = new PopWindow("由于网络原因导致连接断开，请您重新登录", "系统提示");
            window.ShowDialog();
            StopAllService();
            System.Environment.Exit(0);
        }

        private void OnTradeDisconnected()
        {
            // Shows the not-tradable marker; the connections themselves are left as they are.
            lablink.Content = "不可交易";
            lablink.Visibility = Visibility.Visible;
            ellType.Visibility = Visibility.Visible;
            isManualServer = false;
        }
        private void SetManualServer()
        {
            isManualServer = true;
        }
        #endregion 


        #region Close PopBox
        /// <summary>
        /// 关闭异常弹出层
        /// </summary>
        private void CloseErrorPopup()
        {
            errorPopWindow.Close();
        }
        #endregion


        #region Save Data about Changeing Plan
        /// <summary>
        /// clear the saved Position selection
        /// </summary>
        private void ClearPositionSelection()
        {
            // Detaching the handler first keeps clearing the stored selection from firing
            // PositionList_SelectionChanged; it is reattached right after, so the handler is always
            // left subscribed exactly once.
            dg_Position.SelectionChanged -= PositionList_SelectionChanged;
            selectedPositionRow.Clear();
            dg_Position.SelectionChanged += PositionList_SelectionChanged;
 
        }
        private void ClearChangePlanData()
        {
            changePlanData.Clear();
        }

        #endregion


        #region SubscribeResponse
 

        /// <summary>
        /// Matches alert rows with selectedAlert by SeqId.
        /// </summary>
        private bool IsSelectedAlert(AlertResultObjectVO a) { return a.SeqId == selectedAlert.SeqId; }
        #endregion

        #region UI Method

        private void RefreshAlertHistory()
        {
            // Rebinds the same list and refreshes, since a plain List raises no change
            // notifications.
            dg_yjls.ItemsSource = _listAllAlerts;
            dg_yjls.Items.Refresh();
        }

        private void LoadOpenProducts()
        {
            // Fills only an empty combo and picks its first product, which raises
            // OnOpenProductChanged.
            if (this.jc_Products.Items.Count == 0)
            {
                List<String> list = PriceList.Instance().GetSymbolList();
                if (list != null && list.Count > 0)
                {
                    this.BindOpenProducts();
                    jc_Products.SelectedIndex = 0;
                }
            }
        }

        private void UpdateLimitQty()
        {
            float numMax = 0;
            SubPriceResultObject oPriceResult = PriceList.Instance().GetPrice(symbleOpen);
            if (oPriceResult == null)
                return;
            // The open limit uses the quote price of the chosen side, as btn_Open_Click does.
            if (jc_BuyRadionBtn.IsChecked.Value == true)
            {
                //买单筹码≤MIN（行情表最大筹码,资金账户单笔最大买入额与无杠杆买入手数的较大值）
                numMax = oPriceResult.Buy;
            }
            else
            {
                //卖单筹码≤MIN（行情表最大筹码,资金账户单笔最大卖出额与无杠杆卖出手数的较大值）
                numMax = oPriceResult.Sell;
            }
            int m = PriceHelper.GetMaxOrderQty(symbleOpen, oPriceResult.MaxQty, m_MarginCalculateBasic, numMax);
            lbl_openLimitQty.Content = "≤" + m;
            //平仓手数
            int maxHoldQty = 0;
            // Close limit: the short position for a buy close, the long one for a sell close,
            // capped by MaxQty; with no position it shows "≤0". For example, long 4 with MaxQty 10
            // and sell checked gives "≤4".
            AccountPositionResultObject position = HoldPosition.Instance().GetPosition(symbleClose);
            int position_num = 0;
            bool position_direction = pc_BuyRadionBtn.IsChecked.Value;
            if (position != null)
            {
                if (position_direction)//平空
                {
                    position_num = position.ShortPosition;
                }
                else //平多
                {
                    position_num = position.LongPosition;
                }
                SubPriceResultObject pPriceResult = PriceList.Instance().GetPrice(symbleClose);
                // Without a quote for the close symbol, the close label keeps its old value.
                if (pPriceResult == null) return;
                maxHoldQty = Math.Min(position_num, pPriceResult.MaxQty);
            }
            lbl_closeLimitQty.Content = "≤" + maxHoldQty;

        }

        void UpdateTickName()
        {
            ProductObjectVO oProduct = allproductList.Find(delegate(ProductObjectVO a)
            {
                return a.StockSymbol == chartSymbol;
            });
            // Shows the product name, or the symbol when no product matches.
            tickName.Content = oProduct != null ? oProduct.NameCN : chartSymbol;
        }
        /// <summary>
        /// 更新K线图分析区数据
        /// </summary>
        private void UpdateChartData()
        {
            List<PriceList.PriceUnit> ls = new List<PriceList.PriceUnit>();
            ls = PriceList.Instance().GetList(chartSymbol);
            // Rows are cleared first, so a symbol with no quote or no points leaves the chart
            // empty.
            dtable.Rows.Clear();
            var oPriceResult = PriceList.Instance().GetPrice(chartSymbol);
            if (oPriceResult == null || ls == null || ls.Count == 0)
            {
                return;
            }
            double minValue = oPriceResult.Low;
            // Takes the last stored point. The axis floor is the lower of the day's Low and the
            // latest Sell, e.g. Low 10.50 with last Sell 10.48 gives 10.48.
            var t = ls[ls.Count - 1].Sell;
            if (t < minValue)
            {
                minValue = t;
            }
            // Rounded to the product's decimal places before it becomes the axis floor.
            minValue = Math.Round(minValue, oPriceResult.DecimalNum);
            priceChart.ChartAreas["ChartArea1"].AxisY.Minimum = minValue;
            tickHigh.Content = oPriceResult.High;
            tickLow.Content = oPriceResult.Low;

            // One row per stored point: its Sell price and its HH:mm:ss time.
            foreach (var item in ls)
            {
                DataRow dr = dtable.NewRow();
                dr["Middle"] = item.Sell;
                dr["Time"] = item.Time.ToString("HH:mm:ss");
                dtable.Rows.Add(dr);

            }
            // DataBind redraws the chart from the refilled table.
            priceChart.DataBind();
        }

        private bool IsChartProduct(ProductObjectVO a)
        {
            return a.StockSymbol == chartSymbol;
        }

        /// <summary>
        /// 重置控件
        /// </summary>
        private void ResetChart()
        {
            // Areas and series are cleared before BindChart rebuilds them, so a reset never stacks
            // a second ChartArea1 or duplicate series.
            priceChart.ChartAreas.Clear();
            priceChart.Series.Clear();
            priceChart.ChartAreas.Dispose();
            // A fresh table drops the old columns and rows; BindChart is expected to recreate the
            // Middle and Time columns that UpdateChartData fills.
            dtable = new DataTable();
            BindChart();
            Isvailibale = true;
        }
        #endregion


        #region UI Method

        private void SetNormalWindow()
        {
            // A resizable normal window at the top-left corner, as tall as the work area and
            // widthRatio times as wide.
            this.ResizeMode = ResizeMode.CanResize;
            this.WindowState = System.Windows.WindowState.Normal;
            Rect workArea = SystemParameters.WorkArea;
            Height = workArea.Height;
            this.Width = widthRatio * workArea.Height;
            this.Left = 0;
            this.Top = 0;
        }

        private void SetFullScreen()
        {
            // No border, and maximised; WmGetMinMaxInfo keeps the maximised size to the monitor's
            // work area.
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.WindowState = System.Windows.WindowState.Maximized;
        }

        private static void ShowVersionCheck()
        {
            VersionCheckUI updateWin = new VersionCheckUI("Menu", true);
            updateWin.Show();
        }

        #endregion

        

        #region "UpdateAcount"
        /// <summary>
        /// UpdateAccountInfo
        /// </summary>
        /// <param name="oAccountBasicResult"></param>
        public void UpdateAcountBasicInfo(AccountBasicResultObject oAccountBasicResult)
        {
            lab_CName.Content = oAccountBasicResult.AccountName;
        }

        public void UpdateAcountCaptialInfo(AccountCaptialResultObject oAccountCaptialResult)
        {
            // Kept as the margin basis for GetMaxOrderQty, so each new capital reply changes the
            // allowed order sizes.
            m_MarginCalculateBasic = oAccountCaptialResult.TradeLimit;
            lab_BTL.Content = Common.FormatToData(oAccountCaptialResult.BODTradeLimit);
            lab_TL.Content = Common.FormatToData(oAccountCaptialResult.TradeLimit);
            lab_TPL.Content = Common.FormatToData(oAccountCaptialResult.TotalPL);
            lab_URPL.Content = Common.FormatToData(oAccountCaptialResult.UnRealPL);
            // Realised P/L is shown as TotalPL − UnRealPL, and net transfers as TotalDeposit −
            // TotalWithdraw.
            lab_TPL_RPL.Content = Common.FormatToData(oAccountCaptialResult.TotalPL - oAccountCaptialResult.UnRealPL);
            lab_NE.Content = Common.FormatToData(oAccountCaptialResult.NetEquity);
            lab_MM.Content = Common.FormatToData(oAccountCaptialResult.MntMargin);
            lab_FM.Content = Common.FormatToData(oAccountCaptialResult.FrozenMargin);
            lab_TD_TW.Content = Common.FormatToData(oAccountCaptialResult.TotalDeposit - oAccountCaptialResult.TotalWithdraw);
            lab_Charge.Content = Common.FormatToData(oAccountCaptialResult.Charges);
            // With no maintenance or frozen margin the ratio shows "NA"; otherwise it shows
            // RiskRatio × 100 with "%", so 0.35 shows as 35 formatted by FormatToData.
            if ((oAccountCaptialResult.MntMargin + oAccountCaptialResult.FrozenMargin) == 0)
            {
                lab_RR.Content = "NA";
            }
            else
            {
                lab_RR.Content = Common.FormatToData(oAccountCaptialResult.RiskRatio * 100) + "%";
            }
        }
        #endregion
        #region "UpdatePosition"
        /// <summary>
        /// UpdatePosition
        /// </summary>
        /// <param name="result"></param>
        public void UpdatePositionUI(List<AccountPositionResultObjectVO> result)
        {
            // Indices are looked up in this snapshot, taken before the loop. Rows added during the
            // loop are not in it, so two items with the same Product in one batch both get added.
            var oldResult = _dgPositionDataSource.ToList();

            // The selection handler is detached around each change, so replacing or adding a row
            // does not refill the close form.
            result.ForEach(Item =>
            {
                int index = oldResult.FindIndex(obj => obj.Product == Item.Product);
                if (index >= 0 && _dgPositionDataSource.Count > 0 && index < _dgPositionDataSource.Count)
                {
                    this.dg_Position.SelectionChanged -= this.PositionList_SelectionChanged;
                    _dgPositionDataSource[index] = Item;
                    this.dg_Position.SelectionChanged += this.PositionList_SelectionChanged;
                }
                else
                {
                    this.dg_Position.SelectionChanged -= this.PositionList_SelectionChanged;
                    _dgPositionDataSource.Add(Item);
                    this.dg_Position.SelectionChanged += this.PositionList_SelectionChanged;
                }
            });
        }

        /// <summary>
        /// UpdatePosition
        /// </summary>
        /// <param name="result"></param>
        public void UpdateHoldDetailUI(List<HoldDetailGroupObjectVO> result)
        {
            try
            {
                result.ForEach(Item =>
                {
                    // Rows are matched by ClinchDeal: a new one is appended and a known one
                    // replaced.
                    int index = _listHoldDetailResult.ToList().FindIndex(obj => obj.ClinchDeal == Item.ClinchDeal);
                    if (index < 0)
                    {
                        this._listHoldDetailResult.Add(Item);
                    }
                    else
                    {
                        this._listHoldDetailResult[index] = Item;
                    }

                    // After each upsert, only the first row that IsEmptyHolding accepts is removed.
                    // Each incoming item therefore removes at most one row.
                    int index2 = this._listHoldDetailResult.ToList().FindIndex(obj => this.IsEmptyHolding(obj));
                    if (index2 >= 0)
                    {
                        this._listHoldDetailResult.RemoveAt(index2);
                    }
                });
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// UpdatePosition
        /// </summary>
        /// <param name="result"></param>
        public void UpdatePositionDetailUI(List<HoldDetailGroupObjectVO> result)
        {
            try
            {
                result.ForEach(Item =>
                {
                    int index = _listHoldDetailResult.ToList().FindIndex(obj => obj.ClinchDeal == Item.ClinchDeal);
                    if (index < 0)
                    {
                        this._listHoldDetailResult.Add(Item);
                    }
                    else
                    {
                        this._listHoldDetailResult[index] = Item;
                    }

                    // As in UpdateHoldDetailUI, at most one row that IsEmptyHolding accepts is removed
                    // per incoming item.
                    int index2 = this._listHoldDetailResult.ToList().FindIndex(obj => this.IsEmptyHolding(obj));
                    if (index2 >= 0)
                    {
                        this._listHoldDetailResult.RemoveAt(index2);
                    }
                });
            }
            catch (Exception e)
            {
                // A failure is logged through LogHelper rather than rethrown.
                global::Common.Util.LogHelper.Error("err", e.ToString());
            }
        }
        #endregion
        #region "UpdateOrder"
        /// <summary>
        /// UpdateEntrustTrading
        /// </summary>
        /// <param name="lstResult"></param>
        public void UpdateEntrustTrading(List<OrderBooksResultObjectVO> lstResult)
        {
            dg_EntrustTrading.Dispatcher.Invoke(new Action(() =>
            {
                // Clearing first makes the grid rebuild even when the same list is passed again.
                this.dg_EntrustTrading.ItemsSource = null;
                this.dg_EntrustTrading.ItemsSource = lstResult;
            }));
        }

        /// <summary>
        /// UpdateClinch
        /// </summary>
        /// <param name="lstResult"></param>
        public void UpdateClinch(List<OrderBooksResultObjectVO> lstResult)
        {
            this.dg_ClinchDetail.Dispatcher.Invoke(new Action(() =>
            {
                // Fills are shown sorted ascending by ClinchTime in a new list, so the caller's
                // list order is left unchanged; no fills (null) leave the grid empty.
                var asc = lstResult == null ? null : lstResult.OrderBy(item => item.ClinchTime).ToList();
                this.dg_ClinchDetail.ItemsSource = asc;
                this.dg_ClinchDetail.Items.Refresh();
            }));
        }
        /// <summary>
        /// UpdateCash
        /// </summary>
        /// <param name="lstResult"></param>
        public void UpdateCash(List<OrderBooksResultObjectVO> lstResult)
        {
            this.dg_CashDetail.Dispatcher.Invoke(new Action(() =>
            {
                // Refresh redraws the rows even when the same list is passed again.
                this.dg_CashDetail.ItemsSource = lstResult;
                this.dg_CashDetail.Items.Refresh();
            }));
        }
        #endregion
        #region"UpdateSubPriceInfo"

        /// <summary>
        /// update full QuotationList
        /// </summary>
        /// <param name="_products"></param>
        public void UpdateDataGrid(List<ProductObjectVO> _products)
        {
            QuotationList.Dispatcher.Invoke(new Action(() =>
            {
                // An empty list clears the open product combo; otherwise its item template is
                // built from the first product's decimal places.
                if(_products.Count() == 0 )
                {
                    jc_Products.ItemsSource = null;
                    return;
                }

                jc_Products.ItemsSource = _products;
                DataTemplate dataTpl = Common.GetTemplate(_products[0].DecimalNum, undefinefloat);
                jc_Products.ItemTemplate = dataTpl;
            }));
        }

        /// <summary>
        /// update one row from products quotationList
        /// </summary>
        /// <param name="subPriceResultObjectVO"></param>
        /// <param name="bUpdateUI"></param>
        public void UpdateOneRow(SubPriceResultObjectVO subPriceResultObjectVO, bool bUpdateUI)
        {
            QuotationList.Dispatcher.Invoke(new Action(() =>
            {

                // Finds the panel item by symbol and copies the new prices and colours onto it.
                var _product = CustomControl.Items.Cast<ProductObjectVO>().ToList().Find(Item => Item.StockSymbol == subPriceResultObjectVO.StockSymbol);

                if (_product != null)
                {
                    var index = CustomControl.Items.IndexOf(_product);
                    _product.Buy = subPriceResultObjectVO.Buy;
                    _product.Sell = subPriceResultObjectVO.Sell;
                    _product.Low = subPriceResultObjectVO.Low;
                    _product.High = subPriceResultObjectVO.High;
                    _product.Latest = subPriceResultObjectVO.Latest;
                    _product.BuyColor = subPriceResultObjectVO.BuyColor;
                    _product.SellColor = subPriceResultObjectVO.SellColor;
                    _product.HighColor = subPriceResultObjectVO.HighColor;
                    _product.LowColor = subPriceResultObjectVO.LowColor;
                    _product.LatestColor = subPriceResultObjectVO.LatestColor;

                    // For the selected panel row the chart labels and the open form follow too:
                    // the open form's handler is detached while its value is set, then called once
                    // directly.
                    if (index == CustomControl.SelectedIndex)
                    {
                        tickHigh.Content = _product.High.ToString();
                        tickLow.Content = _product.Low.ToString();

                        UpdateTickName();

                        jc_Products.SelectionChanged -= this.OnOpenProductChanged;
                        jc_Products.SelectedValue = _product.StockSymbol;
                        jc_Products.SelectionChanged += this.OnOpenProductChanged;
                        OnOpenProductChanged(null, null);
                    }
                }
            }));
        }

        /// <summary>
        /// update add a row for quotationList by insert
        /// </summary>
        /// <param name="subPriceResultObjectVO"></param>
        /// <param name="bUpdateUI"></param>
        public void AddQuotationList(SubPriceResultObjectVO subPriceResultObjectVO, bool bUpdateUI)
        {
            QuotationList.Dispatcher.Invoke(new Action(() =>
            {
                // The selection handler of the quote list is detached during the add when
                // bUpdateUI is set.
                if (bUpdateUI)
                {
                    QuotationList.SelectionChanged -= new SelectionChangedEventHandler(this.OnQuotationListSelectionChanged);
                }
                _listSubPriceResult.Add(subPriceResultObjectVO);
                if (bUpdateUI)
                {
                    QuotationList.SelectionChanged += new SelectionChangedEventHandler(this.OnQuotationListSelectionChanged);
                }
            }));
        }

        /// <summary>
        /// update one row for position QuotationList
        /// </summary>
        /// <param name="subPriceResultObjectVO"></param>
        /// <param name="bUpdateUI"></param>
        public void UpdateQuotationList(SubPriceResultObjectVO subPriceResultObjectVO, bool bUpdateUI)
        {
            QuotationList.Dispatcher.Invoke(new Action(() =>
            {
                if (bUpdateUI)
                {
                    QuotationList.SelectionChanged -= new SelectionChangedEventHandler(this.OnQuotationListSelectionChanged);
                }
                // Replaces the row for this symbol; an unknown symbol changes nothing.
                int index = _listSubPriceResult.ToList().FindIndex(item => item.StockSymbol == subPriceResultObjectVO.StockSymbol);
                if (index != -1)
                {
                    _listSubPriceResult[index] = subPriceResultObjectVO;
                }
                if (bUpdateUI)
                {
                    QuotationList.SelectionChanged += new SelectionChangedEventHandler(this.OnQuotationListSelectionChanged);
                }
            }));
        }

        public void UpdateOnePosition(ProductObjectVO _product)
        {
            QuotationList.Dispatcher.Invoke(new Action(() =>
            {
                askDepthList.Items.Clear();
                bidDepthList.Items.Clear();
                // At most the first five ask and bid levels are listed.
                for (int i = 0; i < _product.ASK.Count && i < 5; i++)
                {
                    askDepthList.Items.Add(_product.ASK[i]);
                }
                for (int j = 0; j < _product.BID.Count && j < 5; j++)
                {
                    bidDepthList.Items.Add(_product.BID[j]);
                }
            }));
        }

        public void UpdateMarketPrice(SubPriceResultObject oPrice)
        {
            // Acts only for the symbol selected in the open combo. Both market-price labels get
            // Buy while JC_hf_JCF_bHh is set, and Sell otherwise.
            if (oPrice.StockSymbol.Equals(this.jc_Products.SelectedValue)) 
            {
                this.jc_MarketPrice1.Dispatcher.Invoke(new Action(() =>
                {
                        if (JC_hf_JCF_bHh)
                        {
                            ShowPrice(oPrice.Buy, this.jc_MarketPrice1);
                        }
                        else
                        {
                            ShowPrice(oPrice.Sell, this.jc_MarketPrice1);
                        }

                }));

                this.pc_MarketPrice2.Dispatcher.Invoke(new Action(() =>
                {
                    if (JC_hf_JCF_bHh)
                    {
                        ShowPrice(oPrice.Buy, this.pc_MarketPrice2);
                    }
                    else
                    {
                        ShowPrice(oPrice.Sell, this.pc_MarketPrice2);
                    }

                }));
            }
        }
        #endregion
        #region "BroadCast"
        /// <summary>
        /// UpdateFundRecordUI
        /// </summary>
        public void UpdateFundRecordUI(List<AlertResultObjectVO> lstModel, string msg)
        {
            dg_yjgl.Dispatcher.Invoke(new Action(() =>
            {
                this.dg_yjgl.ItemsSource = null;
                this.dg_yjgl.ItemsSource = lstModel;
            }));
        }

        /// <summary>
        /// UpdateOrderBroadCast
        /// </summary>
        public void UpdateOrderBroadCast(List<BroadCastResultObjectVO> lstModel, string msg)
        {
            dg_yjgl.Dispatcher.Invoke(new Action(() =>
            {
                PopupUIHelper.Instance().AddMessage(msg);
            }));
        }

        public void UpdateMessageBroadCast(List<BroadCastResultObjectVO> lstModel, string msg)
        {
            dg_yjgl.Dispatcher.Invoke(new Action(() =>
            {
                PopupUIHelper.Instance().AddMessage(msg);
            }));
        }

        public void ShowTipDetail(string TipDetailInfo)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                PopupUIHelper.Instance().AddMessage(TipDetailInfo);
            }));
        }
        #endregion

        #region "Actions"
        public void Actions(MakeOrderInfo info)
        {
            // Nothing changes when Common.FindByStockSymbol finds no quote.
            var subPriceResult = Common.FindByStockSymbol(info.StockSymbol);
            if (subPriceResult!=null)
            {
                this.tickHigh.Content = Common.FormatToPrice(subPriceResult.High, subPriceResult.DecimalNum);
                this.tickLow.Content = Common.FormatToPrice(subPriceResult.Low, subPriceResult.DecimalNum);
                this.UpdateTickName();

                // The handler is detached while the value is set, then called once directly, so it
                // runs once.
                this.jc_Products.SelectionChanged -= this.OnOpenProductChanged;

                this.jc_Products.SelectedValue = info.StockSymbol;

                this.jc_Products.SelectionChanged += this.OnOpenProductChanged;
                this.OnOpenProductChanged(null, null);
            }

        }

        /// <summary>
        /// update a CustomControl data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="bUpdateUI"></param>
        public void UpDateCustomControl(SubPriceResultObjectVO item, bool bUpdateUI)
        {
            if (bUpdateUI)
            {
                CustomControl.SelectionChanged -= this.OnCustomControlSelectionChanged;
            }
            _listOpenPositionSubPriceResult.Add(item);
            if (bUpdateUI)
            {
                CustomControl.SelectionChanged += this.OnCustomControlSelectionChanged;
            }
        }

        /// <summary>
        /// set a CustomControl data by Density item.StockSymbol
        /// </summary>
        /// <param name="item"></param>
        /// <param name="bUpdateUI"></param>
        public void UpDateListCCNotExist(string item, bool bUpdateUI)
        {
            // Symbols for which Common.GetPrice returns no price are skipped.
            var newItem = Common.GetPrice(item);
            if (newItem == null)
            {
                return;
            }
            _listOpenPositionSubPriceResult.Add(newItem);
        }

        /// <summary>
        /// update a CustomControl data by self index
        /// </summary>
        /// <param name="seletedListItem"></param>
        /// <param name="index"></param>
        /// <param name="bUpdateUI"></param>
        public void UpDateListCCExist(SubPriceResultObjectVO seletedListItem, int index, bool bUpdateUI)
        {
            if (bUpdateUI)
            {
                CustomControl.SelectionChanged -= this.OnCustomControlSelectionChanged;
            }
            // Replaces the panel row at that index.
            _listOpenPositionSubPriceResult[index] = seletedListItem;
            if (bUpdateUI)
            {
                CustomControl.SelectionChanged += this.OnCustomControlSelectionChanged;
            }
        }

        public void SelectFirstRow(SubPriceResultObjectVO selection)
        {
            this.orderPanel.Dispatcher.Invoke(new Action(() =>
            {
                

                #region "new PriceInfo"
                // The high and low labels change only when PriceList holds a quote; the name and
                // the open form are updated either way.
                var oPrice = PriceList.Instance().GetPrice(selection.StockSymbol);

                if (oPrice != null)
                {
                    this.tickHigh.Content = Common.FormatToPrice(oPrice.High, oPrice.DecimalNum);
                    this.tickLow.Content = Common.FormatToPrice(oPrice.Low, oPrice.DecimalNum);
                }
                
                this.UpdateTickName();
                #endregion

                this.jc_Products.SelectionChanged -= this.OnOpenProductChanged;

                this.jc_Products.SelectedValue = selection.StockSymbol;

                this.jc_Products.SelectionChanged += this.OnOpenProductChanged;
                this.OnOpenProductChanged(null, null);
            }));
        }

        /// <summary>
        /// update jc_numAdjust price
        /// </summary>
        /// <param name="oPrice"></param>
        public void SetOrderPrice(SubPriceResultObject oPrice)
        {
            // Every price starts at the Buy price and every prefix at "^", and the order type then
            // changes them. upDownPrice is never reassigned, so the trace control always receives
            // the Buy price.
            float restrictPrice = oPrice.Buy, stopGainPrice = oPrice.Buy, stopLossPrice = oPrice.Buy, upDownPrice= oPrice.Buy;
            float displayPrice = oPrice.Buy;
            string pricePrefix = "^", stopGainPrefix = "^", stopLossPrefix = "^", tracePricePrefix="^";
            switch (_orderType)
                {
                case Enum_OrderType.RESTRICTED:
                    // Restricted: the limit, stop-gain and stop-loss prices are the Buy price
                    // moved by Offset, Offset_OpenImmediateZY and Offset_OpenImmediateZS ticks
                    // through Common.InverseTick, at the product's decimals.
                    restrictPrice = (float)Common.InverseTick(oPrice.Buy, Offset, oPrice.DecimalNum);
                    stopGainPrice= (float)Common.InverseTick(oPrice.Buy, Offset_OpenImmediateZY, oPrice.DecimalNum);
                    stopLossPrice = (float)Common.InverseTick(oPrice.Buy, Offset_OpenImmediateZS, oPrice.DecimalNum); ;
                    pricePrefix = "^";
                    stopGainPrefix = stopLossPrefix = "^";
                    break;

                case Enum_OrderType.MARKET:
                    // Market: offset 0 for the limit price and the same stop offsets as for
                    // restricted orders.
                    restrictPrice = (float)Common.InverseTick(oPrice.Buy,0, oPrice.DecimalNum);

                    
                    stopGainPrice = (float)Common.InverseTick(oPrice.Buy, Offset_OpenImmediateZY, oPrice.DecimalNum); ;
                    stopLossPrice = (float)Common.InverseTick(oPrice.Buy, Offset_OpenImmediateZS, oPrice.DecimalNum); ;

                    pricePrefix = "^";
                    stopGainPrefix = stopLossPrefix = "^";
                    break;
                case Enum_OrderType.TRACE:
                    #region
                    var boolArr = new bool[] { false, false, false };
                    // Trace: the first non-zero of three rules sets the price. With Buy 100: a
                    // margin basis of 2 gives 102; basis 0 with JC_hf_ET5_Txb3 0.02 gives 102;
                    // both 0 with JC_hf_ET5_Tb3 5 gives 99.5 and the prefix "-"; all three 0 gives
                    // 100.
                    if (!this.m_MarginCalculateBasic.Equals(0))
                    {
                        displayPrice = oPrice.Buy + this.m_MarginCalculateBasic;
                        tracePricePrefix = "^";
                        boolArr[0] = true;
                    }
                    else if (!JC_hf_ET5_Txb3.Equals(0))
                    {
                        displayPrice = oPrice.Buy + oPrice.Buy * JC_hf_ET5_Txb3;
                        tracePricePrefix = "^";
                        boolArr[1] = true;
                    }
                    else if (!JC_hf_ET5_Tb3.Equals(0))
                    {
                        displayPrice = oPrice.Buy - oPrice.Buy * JC_hf_ET5_Tb3/1000;
                        tracePricePrefix = "-";
                        boolArr[2] = true;
                    }
                    else
                    {
                        displayPrice = oPrice.Buy + this.m_MarginCalculateBasic;
                        tracePricePrefix = "^";
                        boolArr[0] = true;
                    }
                    // All three form prices then take the trace price.
                    restrictPrice = displayPrice;
                    stopGainPrice = displayPrice;
                    stopLossPrice = displayPrice;
                    break;
                    #endregion
                default:
                    // Any other order type uses the margin basis itself as every price.
                    restrictPrice = displayPrice = this.m_MarginCalculateBasic;

                    stopGainPrice = displayPrice;
                    stopLossPrice = displayPrice;

                    pricePrefix = "^";
                    stopGainPrefix = stopLossPrefix = "^";
                    break;
            }

            this.jc_numAdjust.Dispatcher.Invoke(new Action(() =>
            {
                // The form controls get the prices with the product's decimals, and each caption
                // is its prefix plus the value, e.g. "^6.5".
                this.jc_numAdjust.Number = restrictPrice;
                this.jc_tradePrice.Content = pricePrefix + restrictPrice;

                pc_openLimitPrice.DecimalNum = oPrice.DecimalNum;
                pc_openLimitPrice.Number = restrictPrice;
                pc_dyOpenPrice.Content = pricePrefix + restrictPrice;

                pc_openStopGainPrice.DecimalNum = oPrice.DecimalNum;
                pc_openStopGainPrice.Number = stopGainPrice;
                pc_dyOpenStopGainPrice.Content = stopGainPrefix + stopGainPrice;

                pc_openStopLossPrice.DecimalNum = oPrice.DecimalNum;
                pc_openStopLossPrice.Number = stopLossPrice;
                pc_dyOpenStopLossPrice.Content = stopLossPrefix + stopLossPrice;

                jc_tracePrice.DecimalNum = oPrice.DecimalNum;
                jc_tracePrice.Number = upDownPrice;
                jc_dyTracePrice.Content =tracePricePrefix + upDownPrice;



                // Both market labels show displayPrice, which only the trace and default branches
                // change.
                jc_MarketPrice1.Content = displayPrice;
                jc_MarketPrice2.Content = displayPrice;
            }));
        }
        #endregion

        #region Steps no piece held
        /// <summary>Binds the custom-quote panel and applies the saved quote view.</summary>
        private void LoadSubPriceResult()
        {
            BindCustomQuotes();
            ApplyPriceShowSetting();
        }

        /// <summary>Shows the system time in the top bar, each second.</summary>
        private void LoadMenuSystemTime()
        {
            _clockTimer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _clockTimer.Tick += (s, e) => labTime.Content = DateTime.Now.ToString("HH:mm:ss");
            _clockTimer.Start();
        }

        /// <summary>Sizes the window to the work area at the image ratio.</summary>
        private void paintImage()
        {
            SetNormalWindow();
        }

        /// <summary>Builds the price chart.</summary>
        private void InitSignalChart()
        {
            ResetChart();
        }

        /// <summary>Refreshes the chart from the price list every two seconds.</summary>
        private void StartSignalTimer()
        {
            // Ticks every two seconds on the UI thread; RefreshPrices returns at once while
            // Isvailibale is false.
            _chartTimer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            _chartTimer.Tick += (s, e) => RefreshPrices();
            _chartTimer.Start();
        }

        /// <summary>Binds the account grids and the alert settings.</summary>
        private void LoadQueryUserInfo()
        {
            BindPositionList();
            BindHoldingList();
            LoadAlertSettings();
            // The notice window gets this window as its owner once the window has loaded.
            _LostConnectionUI.Owner = this;
        }

        private static bool IsSelectedServer(AppConfigObject config, NetworkConfig server)
        {
            return server.Code == config.CurServer;
        }

        /// <summary>Both DDS and ITS are back: the notice goes and trading is shown as possible.</summary>
        private void OnServicesRecovered()
        {
            _LostConnectionUI.Hide();
            HideLinkState();
        }

        /// <summary>Shows an order error as a notice, its text from the error codes.</summary>
        private void ShowOrderBookError(OrderBookErrorObject error)
        {
            MessageHelper.Instance().AddMessage("委托失败", OrderErrorHelper.GetMessage(error.ErrorCode, error.MinimErrorCode));
        }

        /// <summary>Ends the session, as StopAllService does, tells the user and exits.</summary>
        private void ForceLogout()
        {
            StopAllService();
            // The services stop before the dialog, so nothing more arrives while the user reads
            // it.
            new PopWindow("您的账号已在其他地方登录，请重新登录", "系统提示").ShowDialog();
            Environment.Exit(0);
        }

        /// <summary>Refreshes the order and holding views, then counts the initial-data slot.</summary>
        private void RefreshView(int slot)
        {
            RefreshOrderBookLists();
            RefreshHoldingBind();
            OnInitialDataArrived(slot);
        }

        private static string AccountTypeName(int accountType)
        {
            // Shows the account type as its number.
            return accountType.ToString();
        }

        /// <summary>The one-time set-up once the initial data is in: the busy window goes and the products load.</summary>
        private void OnInitialDataReady()
        {
            _pbObj.Close();
            // Fills the open product combo if it is still empty.
            LoadOpenProducts();
        }

        private void ClearPositions()
        {
            _dgPositionDataSource.Clear();
        }

        private static void ShowPrice(float price, Label label)
        {
            label.Content = price.ToString();
        }
        #endregion
    }
}
