using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using log4net;
using System.Data;
using Torravo.Client.Trader.Model;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using Torravo.Client.Trader.Util;
using System.ComponentModel;
using Torravo.Client.Common.Util;
using System.Threading;
using Torravo.Client.Trader.UserControls;
using System.Windows.Forms.DataVisualization.Charting;
using Trader.Util;
using Torravo.Client.Trader.Components.Charting;
using Torravo.Client.Trader.Components.Charting.Series;

namespace Torravo.Client.Trader.Views.Home
{
    public partial class HomeUI : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        const int CHECK_INTERVAL = 2;

        const double DEFAULT_IMAGE_RATIO_4_3 = 1.777778;

        private static log4net.ILog _log = log4net.LogManager.GetLogger("Trader.Views.Home");
        public ObservableCollection<SubPriceResultObjectVO> _listSubPriceResult = new ObservableCollection<SubPriceResultObjectVO>();
        private ObservableCollection<SubPriceResultObjectVO> _listOpenPositionSubPriceResult = new ObservableCollection<SubPriceResultObjectVO>();
        private ObservableCollection<HoldDetailGroupObjectVO> _listHoldDetailResult = new ObservableCollection<HoldDetailGroupObjectVO>();
        private List<OrderBookObject> _listOrderBookResult = new List<OrderBookObject>();
        private ObservableCollection<AccountPositionResultObjectVO> _dgPositionDataSource = new ObservableCollection<AccountPositionResultObjectVO>();
        /// <summary>
        /// Gates both order-book error display and forced logout. Those events are dropped while
        /// this is false, including while reconnecting.
        /// </summary>
        volatile bool _isReady = false;
        volatile bool _ddsConnectionEverFailed = true;
        List<string> oldSymbolList = new List<string>();
        String lastUpdateTime = "";
        DataTable dtable = new DataTable();
        string _ddsStatus;
        string _itsStatus;
        string _ssmStatus;
        private volatile bool PC_INTERNET_OK = true;
        private volatile bool INTERNET_OK = true;
        private volatile bool ITS_INTERNET_OK = true;
        private volatile bool DDS_INTERNET_OK = true;
        ProgressBarUI _pbObj = null;
        List<string> _hisLogSymbol = new List<string>();
        List<string> _yjlsList = new List<string>();

        List<ProductObjectVO> allUserProlist = new List<ProductObjectVO>();
        /// <summary>
        /// Starts true, so order-book events that arrive before the previous workday's positions
        /// are loaded can be held in orderBookQueue. QueryHistoryHoldOrders clears it.
        /// </summary>
        volatile bool _isLoadingHistory = true;

        /// <summary>
        /// Holds order-book events that arrive during the history load. It is drained only in
        /// QueryHistoryHoldOrders, under openPositionLock.
        /// </summary>
        Queue<Torravo.Client.Common.Model.OrderBookObject> orderBookQueue = new Queue<Torravo.Client.Common.Model.OrderBookObject>();

        object openPositionLock = new object();

        object closePositionLock = new object();
        double pinchRangeNum = 0.0D;

        /// <summary>
        /// The ITS and DDS flags are set only on a Connected event and are never cleared in this
        /// file. Once both are true, every later Connected event runs the recovery step again.
        /// </summary>
        volatile bool _itsConnected = false;
        volatile bool _ddsConnected = false;
        volatile bool _servicesRecovered = false;
        volatile bool _reconect = false;
        bool[] signdirection = new bool[2];
        bool prevailDirection = true;
        object KChartTimerLock = new object();
        private List<AlertResultVO> _listAllAlerts = new List<AlertResultVO>();
        private Dictionary<int, int> hashCodeToIndex = new Dictionary<int, int>();
        AlertResultVO _selectedAlertItem = null;

        #region 主界面
        /// <summary>
        /// Services are logged in and their callbacks wired before the window loads. Connection
        /// events can therefore arrive before user_Loaded runs.
        /// </summary>
        public HomeUI()
        {
            InitializeComponent();
            InitializeService();
        }

        /// <summary>
        /// The progress window is shown first. The history query then starts on its own thread, so
        /// the UI thread is not blocked by the report call.
        /// </summary>
        private void user_Loaded(object sender, RoutedEventArgs e)
        {
            _pbObj = new ProgressBarUI();
            _pbObj.Show();

            // This only starts a background thread. Later steps do not wait for the history to
            // finish.
            LoadSymbolHistory();
            LoadSubPriceResult();
            GetSubPriceList();
            InitLoadSymbolInfo();
            LoadMenuSystemTime();

            LoadComboData();
            paintImage();
            InitSignalChart();
            StartSignalTimer();

            LoadQueryUserInfo();
        }

        private void user_Closed(object sender, EventArgs e)
        {
            StopAllService();
            Environment.Exit(0);
            if (_pbObj != null)
            {
                _pbObj.Close();
            }
        }
        #endregion

        /// <summary>
        /// Every handler is assigned with '=', not '+='. Each assignment replaces any earlier
        /// delegate, so only this window receives these callbacks.
        /// </summary>
        private void InitializeService()
        {
            DDSService.Instance().Symbols = AppInfo.Instance().SymbolConfig.Symbols;
            DDSService.Instance().OnConnectionStatus = new DDSService.ConnectionStatus(OnConnectionStatus);
            DDSService.Instance().Login(AppInfo.Instance().EOMS.DDSIP, AppInfo.Instance().EOMS.DDSPort, AppInfo.Instance().LoginResult, 0, 60);
            DDSService.Instance().OnSubPriceResult = new DDSService.SubPriceResult(OnSubPriceResult);
            DDSService.Instance().OnSubPriceListResult = new DDSService.SubPriceListResult(OnSubPriceListResult);
            DDSService.Instance().OnLostConnection = new DDSService.LostConnection(OnLostConnection);
            DDSService.Instance().OnSubAnnouncementResult = new DDSService.SubAnnouncementResult(OnSubAnnouncementResult);

            ITSService.Instance().OnConnectionStatus = new ITSService.ConnectionStatus(OnConnectionStatus);
            ITSService.Instance().Login(AppInfo.Instance().EOMS.ITSIP, AppInfo.Instance().EOMS.ITSPort, AppInfo.Instance().LoginResult, 0, 60);
            ITSService.Instance().OnAccountBasicResult = new ITSService.AccountBasicResult(OnAccountBasicResult);
            ITSService.Instance().OnAccountCaptialResult = new ITSService.AccountCaptialResult(OnAccountCaptialResult);
            ITSService.Instance().OnAccountPositionResult = new ITSService.AccountPositionResult(OnAccountPositionResult);
            ITSService.Instance().OnOrderBook = new ITSService.OrderBook(OnOrderBook);
            ITSService.Instance().OnErrorResult = new ITSService.ErrorResult(OnITSErrorResult);
            ITSService.Instance().OnLogoutForceResult = new ITSService.LogoutForceResult(OnLogoutForceResult);
            ITSService.Instance().OnSummaryITSResult = new ITSService.SummaryITSResult(OnSummaryITSResult);
            ITSService.Instance().OnLostConnection = new ITSService.LostConnection(OnLostConnection);
            ITSService.Instance().OnOrderBookError = new ITSService.OrderBookError(OnOrderBookError);

            SSMService.Instance().OnErrorResult = new SSMService.ErrorResult(OnSSMErrorResult);
            SSMService.Instance().OnLostConnection = new SSMService.LostConnection(OnLostConnection);
            SSMService.Instance().OnLoginResult = new SSMService.LoginResult(OnSSMLoginResult);

            AlertManage.Instance().OnAlertResult = new AlertManage.AlertResult(OnAlertResult);
            OrderBooks.Instance().OnCancelOrder = new OrderBooks.CancelOrderByMarket(OnCancelOrder);

            PopupUIHelper.Instance().SetLabel(labPopup);
            PopupUIHelper.Instance().Start();
        }

        /// <summary>
        /// Price subscriptions are dropped and the SSM logout is sent while the connections are
        /// still open. All three services are disconnected only after that.
        /// </summary>
        private void StopAllService()
        {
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
            // Find returns null when no server matches. The label then shows only its prefix.
            NetworkConfig server = config.ServerList.Find(s => IsSelectedServer(config, s));
            labVersion.Content = "版本: 1.0.32";
            labServices.Content = "服务站：" + (server != null ? server.DisplayName : null);
            labUsername.Content = "登录账号：" + config.Username;
            string ddsIp = AppInfo.Instance().EOMS.DDSIP;
            string itsIp = AppInfo.Instance().EOMS.ITSIP;
            labDDS.Content = "DDS：" + ddsIp;
            labITS.Content = "ITS：" + itsIp;
        }

        /// <summary>
        /// The new login result is stored before ITS reconnects, so the heartbeat and account
        /// requests use the new session.
        /// </summary>
        private void OnSSMLoginResult(LoginResultObject loginResult)
        {
            AppInfo.Instance().LoginResult = loginResult;
            AppInfo.Instance().ConnectionStatusSSM = 1;
            ReconnectHelper.Instance().ReconnectITS();
        }

        /// <summary>
        /// Called by both ITS and DDS, so this can run on either service's thread. The Server
        /// string must be exactly "ITS" or "DDS"; any other value only reaches the recovery check.
        /// </summary>
        private void OnConnectionStatus(ConnectionStatusObject status)
        {
            if (status.Event == ConnectionStatusObject.ConnectionEvent.Connected)
            {
                if (status.Server == "ITS")
                {
                    // Account data and the force-logout watch are requested before the heartbeat
                    // starts. The heartbeat reads the current LoginResult session and timeout.
                    RequestAccountInfo();
                    _itsConnected = true;
                    ITSService.Instance().StartHeartbeat(AppInfo.Instance().LoginResult.TimeoutDuration, AppInfo.Instance().LoginResult.Session, AppInfo.Instance().Login.Username);
                    AppInfo.Instance().ConnectionStatusITS = 1;
                }
                else if (status.Server == "DDS")
                {
                    SubscribeDDS();
                    _ddsConnected = true;
                    AppInfo.Instance().ConnectionStatusDDS = 1;
                }
            }

            // Either connection can complete this check, so it runs when whichever service
            // connects second reports in.
            if (_itsConnected && _ddsConnected)
            {
                _log.Info("ITS&DDS Recovered");
                _servicesRecovered = true;
                // Invoke blocks this service thread until OnServicesRecovered has finished on the
                // UI thread.
                this.Dispatcher.Invoke(new Action(OnServicesRecovered));
            }
        }

        private void RequestAccountInfo()
        {
            string userName = AppInfo.Instance().Login.Username;
            ITSService.Instance().GetAccountBasic(userName);
            ITSService.Instance().GetAccountCaptial(userName);
            ITSService.Instance().GetAccountPosition(userName);
            ITSService.Instance().MonitorForceLogout(AppInfo.Instance().LoginResult.DeviceStateKey);
            ITSService.Instance().GetSummaryITS();
        }

        private void SubscribeDDS()
        {
            DDSService.Instance().SubAnnouncement();
            DDSService.Instance().SubPriceList();
        }

        private void UnSubAllPrice()
        {
            foreach (string symbol in PriceList.Instance().GetSymbolList())
            {
                DDSService.Instance().UnSubPrice(symbol);
            }
            DDSService.Instance().UnsubPriceList();
        }

        private void LoadSymbolHistory()
        {
            // The thread is STA and background, so it cannot keep the process alive after the
            // window exits.
            Thread thread = new Thread(new ThreadStart(QueryHistoryHoldOrders));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        private void QueryHistoryHoldOrders()
        {
            OpenPositionListReportObject report = null;
            // Start and end are the same date, so the report covers only the single last workday,
            // e.g. "2016/10/14" to "2016/10/14".
            DateTime lastWorkday = Torravo.Client.Trader.Util.Common.GetLastWorkday(DateTime.Now);
            string userName = AppInfo.Instance().Login.Username;
            string startDate = lastWorkday.ToString("yyyy/MM/dd");
            string endDate = lastWorkday.ToString("yyyy/MM/dd");
            // A failed connect or query is only logged. The report stays null, no positions are
            // added, and the queue below is still drained.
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

            if (report != null)
            {
                foreach (OpenPositionReportObject position in report.OpenPositionQuery)
                {
                    OrderBookObject order = new OrderBookObject();
                    // Codes are trimmed before use as keys. OrderNo serves as both the transaction
                    // and order number, and the memo becomes e.g. "Open:A123;".
                    order.StockSymbol = position.ProductCode.Trim();
                    order.Status = EOrderStatus.Filled;
                    order.OpenClose = EOpenClose.Open;
                    order.TranscationNumber = position.OrderNo.Trim();
                    order.OrderNumber = position.OrderNo.Trim();
                    order.Price = position.OpenPositionPrice;
                    order.Memo = string.Format("Open:{0};", position.OrderNo.Trim());
                    order.CreationTime = position.Date.ToShortDateString();
                    // Only BS == 0 is a buy, which uses BQty. Any other value is treated as a sell
                    // and uses SQty.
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
                    HoldDetail.Instance().AddOrderBook(order);
                }
            }

            // The flag is cleared before the queue is drained under openPositionLock, so the
            // history positions are added before any queued live events are processed.
            _isLoadingHistory = false;
            lock (openPositionLock)
            {
                while (orderBookQueue.Count > 0)
                {
                    ProcessOrderBook(orderBookQueue.Dequeue());
                }
            }
            // The view is refreshed once, after both the history and the queued events have been
            // applied.
            RefreshView(1);
        }

        private void OnOrderBookError(OrderBookErrorObject orderBookError)
        {
            // Errors that arrive before ready are neither shown nor recorded in lastUpdateTime.
            if (_isReady)
            {
                // This is a string comparison. An equal or later time such as "10:05:01" against
                // "10:05:00" is shown; an earlier one is skipped, but lastUpdateTime still takes
                // its value.
                if (orderBookError.UpdateTime.CompareTo(lastUpdateTime) >= 0)
                {
                    this.Dispatcher.Invoke(new Action(() => ShowOrderBookError(orderBookError)));
                }
                lastUpdateTime = orderBookError.UpdateTime;
            }
        }

        private void OnLogoutForceResult(LogoutForceResultObject logoutForce)
        {
            // A force-logout notice is ignored while not ready. Otherwise it acts only when
            // ForceLogout matches it against the current session.
            if (!_isReady)
            {
                _log.Info("Reconnecting, Ignored Force Logout");
            }
            else if (LogoutForceResultObject.ForceLogout(AppInfo.Instance().LoginResult.Session, logoutForce))
            {
                this.Dispatcher.Invoke(new Action(ForceLogout));
            }
        }

        private void OnSummaryITSResult(SummaryITSResultObject summary)
        {
            // Runs each time a summary arrives. Trading is switched on or off on the UI thread to
            // match the Tradable flag.
            if (!summary.Tradable)
            {
                this.Dispatcher.Invoke(new Action(DisableTrading));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(EnableTrading));
            }
        }
    }
}
