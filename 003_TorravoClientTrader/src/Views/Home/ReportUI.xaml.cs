/*
 * Queries five account reports for a date range from a report service, shows each in its own grid,
 * and exports the loaded ones to one Excel worksheet. The search button starts one background STA
 * thread per ticked report kind. Each thread calls the service, turns the records into display
 * rows sorted newest first, appends a totals row, stores the list in a field and binds it to its
 * grid through the Dispatcher. Two shared counters, downLoading for queries started and waitBox
 * for queries finished, decide when the progress window closes. Unticking a kind hides its panel
 * and drops its list. Saving reads the five lists through SaveListArray, and SaveExecl writes them
 * one block below another, using flag as the running row.
 */
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Drawing;

namespace Torravo.Client.Trader.Views.Home
{
    using Common = Torravo.Client.Trader.Util.Common;

    /// <summary>
    /// ReportUI.xaml 的交互逻辑
    /// </summary>
    public partial class ReportUI : Window
    {
        /// <summary>
        /// Logger typed to this window's class; service failures in the search threads and export
        /// failures are written to it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Each of the five lists holds the display rows for one report kind followed by one totals
        /// row. Null means there is nothing to export for that kind. The search threads write them,
        /// cb_Unchecked sets them to null, and SaveListArray reads them when saving.
        /// </summary>
        List<ReportBalanceVO> reportBalances;//资金状况
        List<ReportCashFlowVO> reportCashFlows;//资金流水状况
        List<ReportOpenPositionVO> reportOpenPositions;//持仓单状况
        List<ReportClosePositionVO> reportClosePositions;//平仓单状况
        List<ReportLimitOrderVO> reportLimitOrders;//成交单状况

        /// <summary>
        /// Worksheet row cursor used by SaveExecl. btnSave_Click sets it back to 4 before each
        /// save, so the first section title lands on row 4, below the two title rows and one blank
        /// row.
        /// </summary>
        int flag = 4;
        /// <summary>
        /// Running total of queries started, summed over every search. It is only ever increased,
        /// and ProgressBarClose compares it with waitBox.
        /// </summary>
        int downLoading = 0;
        /// <summary>
        /// While true, CheckDate does nothing. ResetState sets it to false as its last step, so
        /// calendar picks made after the window has loaded are validated.
        /// </summary>
        bool isInitLoad = true;

        /// <summary>
        /// The progress window of the latest search. It is closed by ProgressBarClose, by
        /// btnSearch_Click when no query starts, or by the close button.
        /// </summary>
        ProgressBarUI progressBarUI = null;

        /// <summary>
        /// Running total of queries finished. Only ProgressBarClose changes it, through
        /// Interlocked.Increment, because the search threads finish concurrently. Example: a first
        /// search starts 3 queries, so downLoading is 3, and the third finish brings waitBox to 3
        /// and closes the window. A second search with 2 queries raises downLoading to 5, and the
        /// window closes when waitBox reaches 5.
        /// </summary>
        int waitBox = 0;

        /// <summary>
        /// The checkbox handlers compare each CheckBox's Content text with these five captions. A
        /// checkbox whose content matches none of them changes nothing. SaveListArray also uses
        /// them as the section titles in the export.
        /// </summary>
        string voucherWord = "资金状况";
        string tradeMingXi = "资金流水";
        string holdOrder = "持仓单";
        string closeOrder = "平仓单";
        string limitOrder = "交易单";

        /// <summary>
        /// Export column headers, one array per report kind. Header i and element i of the matching
        /// row array in SaveListArray share worksheet column i+1, so both must keep the same order
        /// and length: 11 for balance, 7 for cash flow, 14 for open positions, 15 each for closed
        /// positions and orders.
        /// </summary>
        private static string[] balanceArray = { "序号", "结算日期", "期初权益", "入金", "出金", "平仓盈亏", "持仓盈亏", "手续费", "延期费", "期末权益", "占用保证金" };
        private static string[] cashflowArray = { "序号", "结算日期", "类型", "起始资金", "变动资金", "变后资金", "变动日期" };
        private static string[] openPositionArray = { "序号", "日期", "委托单号", "商品", "商品名称", "买/卖", "数量", "建仓价", "持仓价", "结算价", "持仓盈亏", "延期费", "保证金比例", "占用保证金" };
        private static string[] closePositionArray = { "序号", "平仓日期", "平仓单号", "商品", "商品名称", "平仓数量", "平仓买卖", "平仓价", "平仓盈亏", "手续费", "建仓单号", "建仓买卖", "建仓价", "持仓价", "建仓日期" };
        private static string[] limitOrderArray = { "序号", "委托单号", "商品", "商品名称", "建仓/平仓", "单类型", "买/卖", "数量", "委托价", "止损价", "止盈价", "下单时间", "平仓日期", "状态", "成交价" };

        /// <summary>
        /// 构造器
        /// </summary>
        public ReportUI()
        {
            this.InitializeComponent();

            reportBalances = null;
            reportCashFlows = null;
            reportOpenPositions = null;
            reportClosePositions = null;
            reportLimitOrders = null;
            //websevice地址
            string webUrl = AppInfo.Instance().CurNetwork.ReportURL;
            // Points the shared ReportService instance at the report address of the current
            // network. This happens once per window, before any search thread calls the service.
            ReportService.Instance().Connect(webUrl);
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left mouse button is held, so the drag starts only
            // for a left press on the grid.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CloseButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
            // The progress window is a separate top-level window, so closing this window does not
            // close it; it is closed here explicitly.
            if (this.progressBarUI != null) { progressBarUI.Close(); }
        }

        /// <summary>
        /// 查询信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // A new progress window is created on every search, and an earlier one still open is
            // closed first. It is closed by ProgressBarClose or by the close button.
            if (this.progressBarUI != null) { progressBarUI.Close(); }
            progressBarUI = new ProgressBarUI();//隐藏的加载框
            progressBarUI.Show();

            // The user name and both date texts are read here on the UI thread and copied into
            // SearchParam, so the worker threads never read controls.
            string username = AppInfo.Instance().Login.Username;//账户名
            string searchStart = StartTime.Text;//开始时间
            string searchEnd = EndTime.Text;//结束时间

            // The button is enabled again as soon as the threads have been started, not when they
            // finish.
            btnSearch.IsEnabled = false;//失活
            // Snapshot of the started-query total, used after the checks to tell whether this
            // click started any query.
            int started = this.downLoading;

            // One SearchParam instance is shared by all threads of this search; the threads only
            // read it.
            SearchParam searchParam = new SearchParam();
            searchParam.Username = username;
            searchParam.SearchStart = searchStart;
            searchParam.SearchEnd = searchEnd;

            Thread thdBalance, thdCashFlow, thdHoldOrder, thdCloseOrder, thdLimitOrder;
            // IsChecked is a nullable bool, so the comparison with true treats the indeterminate
            // state (null) as unticked. Each kind gets its own background thread, and a background
            // thread does not keep the process alive when the application exits.
            if (cbBalance.IsChecked == true)
            {
                thdBalance = new Thread(new ParameterizedThreadStart(SearchBalance));
                thdBalance.SetApartmentState(ApartmentState.STA);
                thdBalance.IsBackground = true;
                thdBalance.Start(searchParam);
                // The started count rises after Start, once per thread, and ProgressBarClose
                // matches finished queries against this total.
                this.downLoading++;
            }
            if (cbCashFlow.IsChecked == true)
            {
                thdCashFlow = new Thread(new ParameterizedThreadStart(SearchCashFlow));
                thdCashFlow.SetApartmentState(ApartmentState.STA);
                thdCashFlow.IsBackground = true;
                thdCashFlow.Start(searchParam);
                this.downLoading++;
            }
            if (cbHoldOrder.IsChecked == true)
            {
                thdHoldOrder = new Thread(new ParameterizedThreadStart(SearchOpenPosition));
                thdHoldOrder.SetApartmentState(ApartmentState.STA);
                thdHoldOrder.IsBackground = true;
                thdHoldOrder.Start(searchParam);
                this.downLoading++;
            }
            if (cbCloseOrder.IsChecked == true)
            {
                thdCloseOrder = new Thread(new ParameterizedThreadStart(SearchClosePosition));
                thdCloseOrder.SetApartmentState(ApartmentState.STA);
                thdCloseOrder.IsBackground = true;
                thdCloseOrder.Start(searchParam);
                this.downLoading++;
            }
            if (cbLimitOrder.IsChecked == true)
            {
                thdLimitOrder = new Thread(new ParameterizedThreadStart(SearchLimitOrder));
                thdLimitOrder.SetApartmentState(ApartmentState.STA);
                thdLimitOrder.IsBackground = true;
                thdLimitOrder.Start(searchParam);
                this.downLoading++;
            }

            // With no report ticked no query runs, so nothing else would close the progress window.
            if (this.downLoading == started) { progressBarUI.Close(); }

            // Runs right after the threads are launched, so another search can start while earlier
            // queries are still running.
            btnSearch.IsEnabled = true;//激活
        }



        /// <summary>
        /// 查询资金余额
        /// </summary>
        /// <param name="param"></param>
        private void SearchBalance(object param)
        {
            //加载状态图片
            Dispatcher.Invoke(new Action(() =>
            {
                // Dispatcher.Invoke blocks this worker until the UI thread has shown the grid and
                // hidden the label. The grid is therefore visible before the service call starts.
                gridBalance.Visibility = Visibility.Visible;
                labGridBalance.Visibility = Visibility.Hidden;
            }));

            // The thread start object is always the SearchParam built in btnSearch_Click.
            SearchParam paramType = (SearchParam)param;

            string username = paramType.Username;
            string searchStart = paramType.SearchStart;
            string searchEnd = paramType.SearchEnd;
            // Totals slots: 0 is closed-position profit and loss, 1 is floating profit and loss, 2
            // is commission plus exchange fee, and 3 is interest.
            double[] AmountArray = new double[4];//记录资金余额的合计

            BalanceListReportObject balanceObject = null;
            try
            {
                // If the call throws, the error is logged and the grid is swapped back for its
                // label. balanceObject then stays null, so the method drops the list and returns.
                balanceObject = ReportService.Instance().GetBalanceList(username, searchStart, searchEnd);
            }
            catch (Exception ex) { log.Error("SearchBalance: " + ex); Dispatcher.Invoke(new Action(() => { gridBalance.Visibility = Visibility.Hidden; labGridBalance.Visibility = Visibility.Visible; })); }
            finally 
            {
                // Runs after every outcome, success or exception, and before the rows are built.
                // The progress window can therefore close while this thread is still filling the
                // grid.
                this.ProgressBarClose();
            }
            // If the result is null or empty, the list is dropped, as an unticked kind's is, and the
            // method returns without touching the grid. Results from an earlier search stay
            // visible but are not exported under the new dates.
            if (balanceObject == null || balanceObject.ClientBalance.Count == 0) { this.reportBalances = null; return; }


            // Sequence numbers start at 1 and follow the sorted order, so row 1 is the latest
            // settlement date.
            int cBalance = 1;
            this.reportBalances = new List<ReportBalanceVO>();
            // Records are sorted by Date, newest first, before they are numbered.
            foreach (var item in balanceObject.ClientBalance.OrderByDescending(b => b.Date))
            {
                ReportBalanceVO balanceVO = new ReportBalanceVO();
                balanceVO.Seq = cBalance++;
                balanceVO.Date = item.Date.ToShortDateString();
                balanceVO.LastBalance = Common.FormatToData(item.LastBalance);
                // Deposit and withdrawal are formatted with a second argument of 0, unlike the
                // other money columns, which use FormatToData's single-argument form.
                balanceVO.Deposit = Common.FormatToData(item.Deposit, 0);
                balanceVO.Withdraw = Common.FormatToData(item.Withdraw, 0);
                balanceVO.PL = Common.FormatToData(item.PL);
                balanceVO.FloatPL = Common.FormatToData(item.FloatPL);
                // ChargeSum holds the commission alone, while Charge, set just below, adds the
                // exchange fee. Example: commission 3.5 and fee 1.5 give ChargeSum 3.5 and Charge
                // 5. Both the export and the totals use Charge.
                balanceVO.ChargeSum = Common.FormatToData(item.Commission);
                balanceVO.ExchangeFee = Common.FormatToData(item.ExchangeFee);
                balanceVO.Charge = Common.FormatToData(item.Commission + item.ExchangeFee);
                balanceVO.Interest = Common.FormatToData(item.Interest);
                balanceVO.CurrentBalance = Common.FormatToData(item.CurrentBalance);
                balanceVO.MarginUsed = Common.FormatToData(item.MarginUsed);
                reportBalances.Add(balanceVO);
                // Totals are kept as raw doubles and formatted once, in the totals row, not added
                // from the formatted strings.
                AmountArray[0] += item.PL;
                AmountArray[1] += item.FloatPL;
                AmountArray[2] += item.Commission + item.ExchangeFee;
                AmountArray[3] += item.Interest;
            }
            // The totals row puts the text "合计" into Seq, where data rows hold numbers. Only the
            // four summed columns get values: Date is null and the other text columns are empty,
            // including ExchangeFee.
            this.reportBalances.Add(new ReportBalanceVO() { Seq = "合计", Date = null, LastBalance = string.Empty, Deposit = string.Empty, Withdraw = string.Empty, PL = Common.FormatToData(AmountArray[0]), FloatPL = Common.FormatToData(AmountArray[1]), Charge = Common.FormatToData(AmountArray[2]), ExchangeFee = string.Empty, Interest = Common.FormatToData(AmountArray[3]), CurrentBalance = string.Empty, MarginUsed = string.Empty });

            // The grid's source is replaced on the UI thread with the list that the export reads.
            Dispatcher.Invoke(new Action(() => { gridBalance.ItemsSource = this.reportBalances; }));
        }

        /// <summary>
        /// 资金流水
        /// </summary>
        /// <param name="param"></param>
        private void SearchCashFlow(object param)
        {
            //加载状态图片
            Dispatcher.Invoke(new Action(() =>
            {
                gridCashFlow.Visibility = Visibility.Visible;
                labCashFlow.Visibility = Visibility.Hidden;
            }));

            SearchParam paramType = (SearchParam)param;

            string username = paramType.Username;
            string searchStart = paramType.SearchStart;
            string searchEnd = paramType.SearchEnd;
            // A single slot sums VoucherAmount over all cash-flow records.
            double[] AmountArray = new double[1];//记录资金余额的合计
            CashFlowListReportObject cashFlowObject = null;
            try
            {
                // On an exception the error is logged and the grid is swapped back for its label.
                // cashFlowObject stays null, so the method drops the list and returns.
                cashFlowObject = ReportService.Instance().GetCashFlowList(username, searchStart, searchEnd);
            }
            catch (Exception ex) { log.Error("SearchCashFlow: " + ex); Dispatcher.Invoke(new Action(() => { gridCashFlow.Visibility = Visibility.Hidden; labCashFlow.Visibility = Visibility.Visible; })); }
            finally 
            {
                // Counts this query as finished in every case, before the rows are built.
                this.ProgressBarClose();
            }
            if (cashFlowObject == null || cashFlowObject.CashFlowQuery.Count == 0) { this.reportCashFlows = null; return; }


            int cCashFlow = 1;
            this.reportCashFlows = new List<ReportCashFlowVO>();
            // Sorted newest first by Date. The grid's TradeDate column is a different field of the
            // record.
            foreach (var item in cashFlowObject.CashFlowQuery.OrderByDescending(b => b.Date))
            {
                ReportCashFlowVO cashFlowVO = new ReportCashFlowVO();
                cashFlowVO.Seq = cCashFlow++;
                cashFlowVO.TradeDate = item.TradeDate.ToShortDateString();

                // Service voucher codes are trimmed and mapped to display text. COLLECTION and
                // PAYMENT both map to the same text, and any code not listed maps to the catch-all
                // text.
                if (item.VoucherType.Trim() == "PL")
                {
                    cashFlowVO.VoucherType = "盈亏总计";
                }
                else if (item.VoucherType.Trim() == "OPEN_POSITION_FEE")
                {
                    cashFlowVO.VoucherType = "延期费";
                }
                else if (item.VoucherType.Trim() == "COLLECTION")
                {
                    cashFlowVO.VoucherType = "出入金";
                }
                else if (item.VoucherType.Trim() == "PAYMENT")
                {
                    cashFlowVO.VoucherType = "出入金";
                }
                else if (item.VoucherType.Trim() == "ORDER_SETTLEMENT")
                {
                    cashFlowVO.VoucherType = "手续费";
                }
                else
                {
                    cashFlowVO.VoucherType = "其它";
                }


                // The three balances are formatted strings. The total below sums the raw
                // VoucherAmount, not these strings.
                cashFlowVO.BeforeBalance = Common.FormatToData(item.BeforeBalance);
                cashFlowVO.VoucherAmount = Common.FormatToData(item.VoucherAmount);
                cashFlowVO.AmountAfter = Common.FormatToData(item.AmountAfter);
                // Date is nullable; when it is null, the row's Date stays unset and its export
                // cell is left empty.
                if (item.Date != null)
                {
                    cashFlowVO.Date = item.Date.Value.ToString();
                }
                // Reference is shown only in the grid: cashflowArray has no column for it, and
                // SaveListArray does not write it.
                cashFlowVO.Reference = item.Reference;


                this.reportCashFlows.Add(cashFlowVO);
                // Example: amounts of 100, -30 and -5 give a total of 65, formatted once in the
                // totals row.
                AmountArray[0] += item.VoucherAmount;
            }
            // The totals row fills only VoucherAmount; Date is left unset.
            this.reportCashFlows.Add(new ReportCashFlowVO() { Seq = "合计", TradeDate = string.Empty, VoucherType = string.Empty, BeforeBalance = string.Empty, VoucherAmount = Common.FormatToData(AmountArray[0]), AmountAfter = string.Empty, Reference = string.Empty });

            Dispatcher.Invoke(new Action(() => { gridCashFlow.ItemsSource = this.reportCashFlows; }));
        }

        /// <summary>
        /// 查询持仓单信息
        /// </summary>
        /// <param name="param"></param>
        private void SearchOpenPosition(object param)
        {
            //加载状态图片
            Dispatcher.Invoke(new Action(() =>
            {
                gridHoldOrder.Visibility = Visibility.Visible;
                labHoldOrder.Visibility = Visibility.Hidden;
            }));

            SearchParam paramType = (SearchParam)param;

            string username = paramType.Username;
            string searchStart = paramType.SearchStart;
            string searchEnd = paramType.SearchEnd;
            // Totals slots: 0 is quantity, 1 is floating profit and loss, and 2 is the
            // sign-flipped interest.
            double[] amountArray = new double[3];//记录资金余额的合计
            OpenPositionListReportObject openPositionObject = null;
            try
            {
                // On an exception the error is logged and the grid is swapped back for its label.
                // openPositionObject stays null, so the method drops the list and returns.
                openPositionObject = ReportService.Instance().GetOpenPositionList(username, searchStart, searchEnd);
            }
            catch (Exception ex) { log.Error("SearchOpenPosition: " + ex); Dispatcher.Invoke(new Action(() => { gridHoldOrder.Visibility = Visibility.Hidden; labHoldOrder.Visibility = Visibility.Visible; })); }
            finally 
            {
                // Counts this query as finished in every case, before the rows are built.
                this.ProgressBarClose();
            }
            if (openPositionObject == null || openPositionObject.OpenPositionQuery.Count == 0) { this.reportOpenPositions = null; return; }


            int cOpenPosition = 1;
            this.reportOpenPositions = new List<ReportOpenPositionVO>();
            // Sorted by TradeDate, which fills the displayed and exported Date column; the
            // record's Date goes to CreateDate instead.
            foreach (var item in openPositionObject.OpenPositionQuery.OrderByDescending(b => b.TradeDate))
            {
                ReportOpenPositionVO openPositionVO = new ReportOpenPositionVO();
                openPositionVO.Seq = cOpenPosition++;
                openPositionVO.CreateDate = item.Date.ToShortDateString();
                openPositionVO.Date = item.TradeDate.ToShortDateString();
                openPositionVO.OrderNo = item.OrderNo;
                openPositionVO.ProductCode = item.ProductCode;
                openPositionVO.ProductName = item.ProductName;

                // BS value 0 means buy, and the quantity comes from BQty. Any other value means
                // sell, with SQty.
                if (item.BS == 0)
                {
                    openPositionVO.BS = "买入";
                    openPositionVO.Qty = item.BQty;
                }
                else
                {
                    openPositionVO.BS = "卖出";
                    openPositionVO.Qty = item.SQty;
                }
                // The interest sign is flipped on the service record itself, before formatting and
                // before summing. Both the row and the total therefore show the negated value, for
                // example 2.4 becomes -2.4.
                item.Interest=-item.Interest;
                openPositionVO.OpenPositionPrice = Common.FormatToData(item.OpenPositionPrice);
                openPositionVO.HoldPositionPrice = Common.FormatToData(item.HoldPositionPrice);
                openPositionVO.CurrentPrice = Common.FormatToData(item.CurrentPrice);
                openPositionVO.FloatPL = Common.FormatToData(item.FloatPL);
                openPositionVO.Interest = Common.FormatToData(item.Interest);
                // MarginRatio passes through RemoveStr here, and SaveListArray applies RemoveStr
                // to it again on export.
                openPositionVO.MarginRatio = Common.RemoveStr(item.MarginRatio);
                openPositionVO.MarginUsed = Common.FormatToData(item.MarginUsed);


                this.reportOpenPositions.Add(openPositionVO);
                // The quantity is summed as a double, and the totals row converts it with
                // Convert.ToInt32, which rounds to the nearest integer. Example: 3 and 5 give 8.
                amountArray[0] += openPositionVO.Qty;
                amountArray[1] += item.FloatPL;
                amountArray[2] += item.Interest;
            }
            // Totals row: quantity, floating profit and loss and interest are filled; the other
            // text columns are empty.
            this.reportOpenPositions.Add(new ReportOpenPositionVO() { Seq = "合计", Date = string.Empty, OrderNo = string.Empty, ProductCode = string.Empty, ProductName = string.Empty, BS = string.Empty, Qty = Convert.ToInt32(amountArray[0]), OpenPositionPrice = string.Empty, HoldPositionPrice = string.Empty, CurrentPrice = string.Empty, FloatPL = Common.FormatToData(amountArray[1]), Interest = Common.FormatToData(amountArray[2]), MarginRatio = string.Empty, MarginUsed = string.Empty });

            Dispatcher.Invoke(new Action(() => { gridHoldOrder.ItemsSource = this.reportOpenPositions; }));
        }

        /// <summary>
        /// 查询平仓单信息
        /// </summary>
        /// <param name="param"></param>
        private void SearchClosePosition(object param)
        {
            //加载状态图片
            Dispatcher.Invoke(new Action(() =>
            {
                gridCloseOrder.Visibility = Visibility.Visible;
                labCloseOrder.Visibility = Visibility.Hidden;
            }));

            SearchParam paramType = (SearchParam)param;

            string username = paramType.Username;
            string searchStart = paramType.SearchStart;
            string searchEnd = paramType.SearchEnd;
            double[] amountArray = new double[3];//记录资金余额的合计
            ClosePositionListReportObject closePositionObject = null;
            try
            {
                // On an exception the error is logged and the grid is swapped back for its label.
                // closePositionObject stays null, so the method drops the list and returns.
                closePositionObject = ReportService.Instance().GetClosePositionList(username, searchStart, searchEnd);
            }
            catch (Exception ex) { log.Error("SearchClosePosition: " + ex); Dispatcher.Invoke(new Action(() => { gridCloseOrder.Visibility = Visibility.Hidden; labCloseOrder.Visibility = Visibility.Visible; })); }
            finally 
            {
                // Counts this query as finished in every case, before the rows are built.
                this.ProgressBarClose();
            }
            if (closePositionObject == null || closePositionObject.ClosePositionQuery.Count == 0) { this.reportClosePositions = null; return; }

            int cClosePosition = 1;
            this.reportClosePositions = new List<ReportClosePositionVO>();
            // Sorted newest first by the close date.
            foreach (var item in closePositionObject.ClosePositionQuery.OrderByDescending(b => b.Date))
            {
                ReportClosePositionVO closePositionVO = new ReportClosePositionVO();
                closePositionVO.Seq = cClosePosition++;
                closePositionVO.Date = item.Date.ToShortDateString();
                closePositionVO.OffsetOrderNo = item.OffsetOrderNo;
                closePositionVO.ProductCode = item.ProductCode;
                closePositionVO.ProductName = item.ProductName;

                // The closing side is tested against the number 0, while the opening side below is
                // tested against the string "0". The two fields come from the record with
                // different types.
                if (item.OffsetBS == 0)
                {
                    closePositionVO.OffsetBS = "买入";
                    closePositionVO.Qty = item.BQty;
                }
                else
                {
                    closePositionVO.OffsetBS = "卖出";
                    closePositionVO.Qty = item.SQty;
                    
                }
                // The charge sign is flipped on the service record, so the row and the total both
                // carry the negated charge, for example 1.2 becomes -1.2.
                item.Charge = -item.Charge;
                closePositionVO.OffsetPrice = Common.FormatToData(item.OffsetPrice);
                closePositionVO.PL = Common.FormatToData(item.PL);
                closePositionVO.Charge = Common.FormatToData(item.Charge);
                closePositionVO.OpenOrderNo = item.OpenOrderNo;
                // "0" means buy; any other value, including null, shows as sell.
                if (item.OpenBS == "0")
                {
                    closePositionVO.OpenBS = "买入";
                }
                else {
                    closePositionVO.OpenBS = "卖出";
                }
                
                closePositionVO.OpenPrice = Common.FormatToData(item.OpenPrice);
                closePositionVO.HoldPrice = Common.FormatToData(item.HoldPrice);
                closePositionVO.OpenTime = item.OpenTime.ToShortDateString();


                this.reportClosePositions.Add(closePositionVO);
                // Quantity and profit are summed raw; the charge is summed after the sign flip
                // above.
                amountArray[0] += closePositionVO.Qty;
                amountArray[1] += item.PL;
                amountArray[2] += item.Charge;
            }
            // The totals row fills quantity, profit and loss, and charge; the other columns are
            // empty.
            this.reportClosePositions.Add(new ReportClosePositionVO() { Seq = "合计", Date = string.Empty, OffsetOrderNo = string.Empty, ProductCode = string.Empty, ProductName = string.Empty, Qty = Convert.ToInt32(amountArray[0]), OffsetBS = string.Empty, OffsetPrice = string.Empty, PL = Common.FormatToData(amountArray[1]), Charge = Common.FormatToData(amountArray[2]), OpenOrderNo = string.Empty, OpenBS = string.Empty, OpenPrice = string.Empty, HoldPrice = string.Empty, OpenTime = string.Empty });

            Dispatcher.Invoke(new Action(() => { gridCloseOrder.ItemsSource = this.reportClosePositions; }));
        }

        /// <summary>
        /// 查询交易单
        /// </summary>
        /// <param name="param"></param>
        private void SearchLimitOrder(object param)
        {
            //加载状态图片
            Dispatcher.Invoke(new Action(() =>
            {
                gridLimitOrder.Visibility = Visibility.Visible;
                labLimitOrder.Visibility = Visibility.Hidden;
            }));

            SearchParam paramType = (SearchParam)param;

            string username = paramType.Username;
            string searchStart = paramType.SearchStart;
            string searchEnd = paramType.SearchEnd;
            // Unlike the other searches this uses a float, and the total is placed straight into
            // the totals row's Qty with no integer conversion.
            float[] amountArray = new float[1];//记录资金余额的合计
            LimitOrderListReportObject limitOrderObject = null;
            try
            {
                // On an exception the error is logged and the grid is swapped back for its label.
                // limitOrderObject stays null, so the method drops the list and returns.
                limitOrderObject = ReportService.Instance().GetLimitOrderList(username, searchStart, searchEnd);
            }
            catch (Exception ex) { log.Error("SearchLimitOrder: " + ex); Dispatcher.Invoke(new Action(() => { gridLimitOrder.Visibility = Visibility.Hidden; labLimitOrder.Visibility = Visibility.Visible; })); }
            finally 
            {
                // Counts this query as finished in every case, before the rows are built.
                this.ProgressBarClose();
            }
            if (limitOrderObject == null || limitOrderObject.LimitOrderQuery.Count == 0) { this.reportLimitOrders = null; return; }


            int cLimitOrder = 1;
            this.reportLimitOrders = new List<ReportLimitOrderVO>();
            // Sorted newest first by OpenDate, a field that is neither shown nor exported.
            foreach (var item in limitOrderObject.LimitOrderQuery.OrderByDescending(b => b.OpenDate))
            {
                ReportLimitOrderVO limitOrderVO = new ReportLimitOrderVO();
                limitOrderVO.Seq = cLimitOrder++;
                limitOrderVO.OrderNo = item.OrderNo;
                limitOrderVO.ProductCode = item.ProductCode;
                limitOrderVO.ProductName = item.ProductName;

                // PositionType "1" shows as opening; every other value shows as closing.
                if (item.PositionType == "1")
                {
                    limitOrderVO.PositionType = "建仓";
                }
                else
                {
                    limitOrderVO.PositionType = "平仓";
                }

                // Order type codes 1 to 4 get text; any other code is shown as its number.
                if (item.FOOrderType == 1)
                {
                    limitOrderVO.FOOrderType = "市价单";
                }
                else if (item.FOOrderType == 2)
                {
                    limitOrderVO.FOOrderType = "指价单";
                }
                else if (item.FOOrderType == 3)
                {
                    limitOrderVO.FOOrderType = "止损单";
                }
                else if (item.FOOrderType == 4)
                {
                    limitOrderVO.FOOrderType = "止盈单";
                }
                else
                {
                    limitOrderVO.FOOrderType = item.FOOrderType.ToString();
                }

                // BS here is a string: "0" is buy with BQty, and anything else is sell with SQty.
                if (item.BS == "0")
                {
                    limitOrderVO.BS = "买入";
                    limitOrderVO.Qty = item.BQty;
                }
                else
                {
                    limitOrderVO.BS = "卖出";
                    limitOrderVO.Qty = item.SQty;
                }
                // The limit price and the transaction price are cast to float before formatting;
                // the stop prices are formatted as they come.
                limitOrderVO.LimitPrice = Common.FormatToData((float)item.LimitPrice);
                limitOrderVO.StopLossPrice = Common.FormatToData(item.StopLossPrice);
                limitOrderVO.StopProfitPrice = Common.FormatToData(item.StopProfitPrice);
                limitOrderVO.OrderTime = item.OrderTime.ToString();
                // OffsetTime and TranPrice are nullable; when null, the field stays unset and its
                // export cell is empty.
                if (item.OffsetTime != null)
                {
                    limitOrderVO.OffsetTime = item.OffsetTime.Value.ToString();
                }
                // Only statuses 1, -1 and 9 get text. Any other status leaves DealStatus unset, so
                // the cell is blank.
                if (item.DealStatus == 1)
                {
                    limitOrderVO.DealStatus = "成交";
                }
                else if (item.DealStatus == (-1))
                {
                    limitOrderVO.DealStatus = "撤单";
                }
                else if (item.DealStatus == 9)
                {
                    limitOrderVO.DealStatus = "取消";
                }
                if (item.TranPrice != null)
                {
                    limitOrderVO.TranPrice = Common.FormatToData((float)item.TranPrice);
                }


                this.reportLimitOrders.Add(limitOrderVO);
                // Each quantity is added to the float total.
                amountArray[0] += limitOrderVO.Qty;
            }
            // The totals row fills only Qty with the float sum; every other column is empty.
            this.reportLimitOrders.Add(new ReportLimitOrderVO() { Seq = "合计", OrderNo = string.Empty, ProductCode = string.Empty, ProductName = string.Empty, PositionType = string.Empty, FOOrderType = string.Empty, BS = string.Empty, Qty = amountArray[0], LimitPrice = string.Empty, StopLossPrice = string.Empty, StopProfitPrice = string.Empty, OrderTime = string.Empty, OffsetTime = string.Empty, DealStatus = string.Empty, TranPrice = string.Empty });

            // Binds the finished list to the grid on the UI thread.
            Dispatcher.Invoke(new Action(() => { gridLimitOrder.ItemsSource = this.reportLimitOrders; }));
        }

        /// <summary>
        /// 所有查询结束后关闭加载框
        /// </summary>
        private void ProgressBarClose()
        {
            // Counts the queries that have finished, atomically, as they finish on their own
            // threads. It is called from each search's finally block, so failed queries count too.
            // The progress window closes only when this count equals the number of queries started.
            if (Interlocked.Increment(ref waitBox) == downLoading && progressBarUI != null)
            {
                // Called from worker threads, so the close is marshalled to the UI thread. The
                // field is read when the count matches, so it closes whichever progress window is
                // current at that moment.
                Dispatcher.Invoke(new Action(() => { progressBarUI.Close(); }));
            }
        }


        #region 单选框按钮选中和取消事件


        /// <summary>
        /// 选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            // Any sender that is not a CheckBox is ignored.
            CheckBox ck = sender as CheckBox;
            if (ck == null)
            {
                return;
            }
            // The five checks are separate ifs matched on the Content text, so at most the one
            // matching panel is shown.
            if (ck.Content.ToString() == voucherWord)
            {
                wrpBalance.Visibility = Visibility.Visible;
            }

            if (ck.Content.ToString() == tradeMingXi)
            {
                wrpCashFlow.Visibility = Visibility.Visible;
            }
            if (ck.Content.ToString() == holdOrder)
            {
                wrpHoldOrder.Visibility = Visibility.Visible;
            }
            if (ck.Content.ToString() == closeOrder)
            {
                wrpCloseOrder.Visibility = Visibility.Visible;
            }
            if (ck.Content.ToString() == limitOrder)
            {
                wrpLimitOrder.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            if (ck == null)
            {
                return;
            }
            // Unticking collapses the panel and sets the list to null, so that kind is left out of
            // the next export. The grid keeps its old ItemsSource.
            if (ck.Content.ToString() == voucherWord)
            {
                wrpBalance.Visibility = Visibility.Collapsed;
                this.reportBalances = null;
            }
            if (ck.Content.ToString() == tradeMingXi)
            {
                wrpCashFlow.Visibility = Visibility.Collapsed;
                this.reportCashFlows = null;
            }
            if (ck.Content.ToString() == holdOrder)
            {
                wrpHoldOrder.Visibility = Visibility.Collapsed;
                this.reportOpenPositions = null;
            }
            if (ck.Content.ToString() == closeOrder)
            {
                wrpCloseOrder.Visibility = Visibility.Collapsed;
                this.reportClosePositions = null;
            }
            if (ck.Content.ToString() == limitOrder)
            {
                wrpLimitOrder.Visibility = Visibility.Collapsed;
                this.reportLimitOrders = null;
            }


        }
        #endregion

        #region 选择日期
        /// <summary>
        /// 选择日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing one date box shows its calendar and hides the other, so at most one
            // calendar is open. The branch uses the control's Name, so a rename must match these
            // strings.
            if (sender is TextBox)
            {
                TextBox tb = sender as TextBox;
                if (tb == null)
                {
                    return;
                }

                if (tb.Name == "StartTime")
                {
                    calendar_End.Visibility = Visibility.Collapsed;
                    calendar_Start.Visibility = Visibility.Visible;
                }
                else if (tb.Name == "EndTime")
                {
                    calendar_Start.Visibility = Visibility.Collapsed;
                    calendar_End.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 选择开始日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calendar_Start_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes the picked date as a short date string in the current culture. CheckDate
            // later parses it back with Convert.ToDateTime, which uses the same culture.
            StartTime.Text = calendar_Start.SelectedDate.Value.ToShortDateString();
            calendar_Start.Visibility = Visibility.Collapsed;

            // Validates only the side just edited.
            CheckDate("StartTime");
        }

        /// <summary>
        /// 选择结束日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calendar_End_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same flow as the start calendar, but for the end date box.
            EndTime.Text = calendar_End.SelectedDate.Value.ToShortDateString();
            calendar_End.Visibility = Visibility.Collapsed;

            CheckDate("EndTime");
        }

        /// <summary>
        /// 日期排序
        /// </summary>
        /// <param name="source"></param>
        private void CheckDate(string source)
        {
            // Both boxes are parsed even though only one side is checked. A date is accepted only
            // if the day after it is still in the future, which means yesterday or earlier.
            // Example: at 10:00 today, picking today gives today 00:00 plus one day, which is
            // tomorrow 00:00 and not before now, so it is rejected and replaced with yesterday.
            // Picking yesterday gives today 00:00, which is before now, so it passes.
            if (!isInitLoad)
            {
                DateTime start = Convert.ToDateTime(StartTime.Text);
                DateTime end = Convert.ToDateTime(EndTime.Text);
                if (source == "StartTime")
                {
                    if (start.AddDays(1) >= DateTime.Now)
                    {
                        MessageBox.Show("开始日期不能大于当前日期");
                        StartTime.Text = DateTime.Now.AddDays(-1).ToShortDateString();
                        return;
                    }
                    // With a valid start date, a start later than the end is pulled back to the
                    // end date; the end date is not changed.
                    if (start > end)
                    {
                        MessageBox.Show("开始日期不能大于结束日期");
                        StartTime.Text = EndTime.Text;
                        return;
                    }
                }
                if (source == "EndTime")
                {
                    if (end.AddDays(1) >= DateTime.Now)
                    {
                        MessageBox.Show("结束日期不能大于当前日期");
                        EndTime.Text = DateTime.Now.AddDays(-1).ToShortDateString();
                        return;
                    }
                    // With a valid end date, an end earlier than the start is raised to the start
                    // date.
                    if (start > end)
                    {
                        MessageBox.Show("结束日期不能小于开始日期");
                        EndTime.Text = StartTime.Text;
                        return;
                    }
                }
            }
        }

        #endregion
        #region 点击重置按钮，恢复全部信息
        /// <summary>
        /// 点击重置按钮，恢复全部信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Restores the same defaults as when the window loads.
            ResetState();
        }
        #endregion
        #region 将查询信息导出为Execl

        /// <summary>
        /// 保存Execl文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Export runs if any of the five lists is non-null; SaveListArray also skips lists
            // that are empty.
            if (this.reportBalances != null || this.reportCashFlows != null || this.reportClosePositions != null || this.reportLimitOrders != null || this.reportOpenPositions != null)
            {
                //选择保存路径

                SaveFileDialog sfdi = new SaveFileDialog();
                sfdi.Filter = "导出文件(*.xlsx)|*.xlsx";
                sfdi.FilterIndex = 0;
                sfdi.FileName = "客户报表.xlsx";
                sfdi.RestoreDirectory = true;
                sfdi.Title = "导出文件保存路径";

                if (sfdi.ShowDialog() == true)
                {
                    // The row cursor goes back to 4 before every save, because SaveExecl advances
                    // it as it writes.
                    flag = 4;
                    try { SaveExecl(sfdi.FileName); }
                    catch (Exception ex)
                    {
                        // A file that cannot be written, such as one open elsewhere, is reported.
                        log.Error("SaveExecl: " + ex);
                        MessageBox.Show("导出失败：" + ex.Message, "提示信息");
                    }
                }

            }
        }
        #endregion
        #region 加载与重置状态

        /// <summary>
        /// 进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIRootPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // The initial defaults are set once the root panel has loaded, which also clears
            // isInitLoad.
            ResetState();
        }

        /// <summary>
        /// 重置
        /// </summary>
        private void ResetState()
        {
            // Both dates are set to the value Common.GetLastWorkday returns for now. Setting Text
            // directly does not raise the calendar events, so CheckDate does not run here.
            StartTime.Text = Common.GetLastWorkday(DateTime.Now).ToShortDateString();//默认时间
            EndTime.Text = Common.GetLastWorkday(DateTime.Now).ToShortDateString();
            // WPF raises Checked only when IsChecked changes to true, so cb_Checked shows the
            // panels of boxes that were unticked. Boxes already ticked keep their state.
            cbBalance.IsChecked = true;//默认选中
            cbCashFlow.IsChecked = true;
            cbHoldOrder.IsChecked = true;
            cbCloseOrder.IsChecked = true;
            cbLimitOrder.IsChecked = true;
            // Only the grids are emptied. The five lists keep their rows, and btnSave_Click reads
            // the lists, not the grids.
            this.Dispatcher.Invoke(new Action(() =>
            {
                gridBalance.ItemsSource = null;
                gridCashFlow.ItemsSource = null;
                gridCloseOrder.ItemsSource = null;
                gridHoldOrder.ItemsSource = null;
                gridLimitOrder.ItemsSource = null;
            }));
            isInitLoad = false;
        }
        #endregion

        /// <summary>
        /// 返回客户报表列表
        /// </summary>
        /// <returns></returns>
        private List<Tuple<string, string[], List<string[]>>> SaveListArray()
        {
            // Builds one (section title, header array, rows as strings) tuple per non-empty list,
            // always in the order balance, cash flow, open positions, closed positions, orders.
            // That order fixes the order of sections on the sheet, whatever order the boxes were
            // ticked in.
            List<Tuple<string, string[], List<string[]>>> arrayList = new List<Tuple<string, string[], List<string[]>>>();

            string reportWord = string.Empty;
            string[] headTitle = null;
            List<string[]> reportReports = null;
            string[] rowData = null;

            if (this.reportBalances != null && this.reportBalances.Count > 0)
            {
                reportWord = voucherWord;
                headTitle = balanceArray;
                reportReports = new List<string[]>();
                for (int i = 0; i < this.reportBalances.Count; i++)
                {
                    // Every value is turned into text. Null fields stay null and become empty
                    // cells. The totals row comes out last because it is last in the list.
                    rowData = new string[] { this.reportBalances[i].Seq.ToString(), this.reportBalances[i].Date, this.reportBalances[i].LastBalance == null ? null : this.reportBalances[i].LastBalance.ToString(), this.reportBalances[i].Deposit == null ? null : this.reportBalances[i].Deposit.ToString(), this.reportBalances[i].Withdraw == null ? null : this.reportBalances[i].Withdraw.ToString(), this.reportBalances[i].PL == null ? null : this.reportBalances[i].PL.ToString(), this.reportBalances[i].FloatPL == null ? null : this.reportBalances[i].FloatPL.ToString(), this.reportBalances[i].Charge == null ? null : this.reportBalances[i].Charge.ToString(), this.reportBalances[i].Interest == null ? null : this.reportBalances[i].Interest.ToString(), this.reportBalances[i].CurrentBalance == null ? null : this.reportBalances[i].CurrentBalance.ToString(), this.reportBalances[i].MarginUsed == null ? null : this.reportBalances[i].MarginUsed.ToString() };
                    reportReports.Add(rowData);
                }
                arrayList.Add(Tuple.Create(reportWord, headTitle, reportReports));
            }
            if (this.reportCashFlows != null && this.reportCashFlows.Count > 0)
            {
                reportWord = tradeMingXi;
                headTitle = cashflowArray;
                reportReports = new List<string[]>();
                for (int i = 0; i < this.reportCashFlows.Count; i++)
                {

                    // The cash-flow Date column is the nullable change time. It stays null when
                    // the record had none.
                    rowData = new string[] { this.reportCashFlows[i].Seq.ToString(), this.reportCashFlows[i].TradeDate, this.reportCashFlows[i].VoucherType, this.reportCashFlows[i].BeforeBalance == null ? null : this.reportCashFlows[i].BeforeBalance.ToString(), this.reportCashFlows[i].VoucherAmount == null ? null : this.reportCashFlows[i].VoucherAmount.ToString(), this.reportCashFlows[i].AmountAfter == null ? null : this.reportCashFlows[i].AmountAfter.ToString(), this.reportCashFlows[i].Date };

                    reportReports.Add(rowData);
                }
                arrayList.Add(Tuple.Create(reportWord, headTitle, reportReports));
            }
            if (this.reportOpenPositions != null && this.reportOpenPositions.Count > 0)
            {
                reportWord = holdOrder;
                headTitle = openPositionArray;
                reportReports = new List<string[]>();
                for (int i = 0; i < this.reportOpenPositions.Count; i++)
                {

                    // Product code and name are trimmed for the export only; the grid keeps them
                    // as they are.
                    rowData = new string[] { this.reportOpenPositions[i].Seq.ToString(), this.reportOpenPositions[i].Date, this.reportOpenPositions[i].OrderNo, this.reportOpenPositions[i].ProductCode == null ? null : this.reportOpenPositions[i].ProductCode.Trim(), this.reportOpenPositions[i].ProductName == null ? null : this.reportOpenPositions[i].ProductName.Trim(), this.reportOpenPositions[i].BS, this.reportOpenPositions[i].Qty.ToString(), this.reportOpenPositions[i].OpenPositionPrice == null ? null : this.reportOpenPositions[i].OpenPositionPrice.ToString(), this.reportOpenPositions[i].HoldPositionPrice == null ? null : this.reportOpenPositions[i].HoldPositionPrice.ToString(), this.reportOpenPositions[i].CurrentPrice == null ? null : this.reportOpenPositions[i].CurrentPrice.ToString(), this.reportOpenPositions[i].FloatPL == null ? null : this.reportOpenPositions[i].FloatPL.ToString(), this.reportOpenPositions[i].Interest == null ? null : this.reportOpenPositions[i].Interest.ToString(), Common.RemoveStr(this.reportOpenPositions[i].MarginRatio), this.reportOpenPositions[i].MarginUsed == null ? null : this.reportOpenPositions[i].MarginUsed.ToString() };

                    reportReports.Add(rowData);
                }
                arrayList.Add(Tuple.Create(reportWord, headTitle, reportReports));
            }
            if (this.reportClosePositions != null && this.reportClosePositions.Count > 0)
            {
                reportWord = closeOrder;
                headTitle = closePositionArray;
                reportReports = new List<string[]>();
                for (int i = 0; i < this.reportClosePositions.Count; i++)
                {

                    // Column order follows closePositionArray, with quantity before the closing
                    // side.
                    rowData = new string[] { this.reportClosePositions[i].Seq.ToString(), this.reportClosePositions[i].Date, this.reportClosePositions[i].OffsetOrderNo, this.reportClosePositions[i].ProductCode == null ? null : this.reportClosePositions[i].ProductCode.Trim(), this.reportClosePositions[i].ProductName == null ? null : this.reportClosePositions[i].ProductName.Trim(), this.reportClosePositions[i].Qty.ToString(), this.reportClosePositions[i].OffsetBS, this.reportClosePositions[i].OffsetPrice == null ? null : this.reportClosePositions[i].OffsetPrice.ToString(), this.reportClosePositions[i].PL == null ? null : this.reportClosePositions[i].PL.ToString(), this.reportClosePositions[i].Charge == null ? null : this.reportClosePositions[i].Charge.ToString(), this.reportClosePositions[i].OpenOrderNo, this.reportClosePositions[i].OpenBS, this.reportClosePositions[i].OpenPrice == null ? null : this.reportClosePositions[i].OpenPrice.ToString(), this.reportClosePositions[i].HoldPrice == null ? null : this.reportClosePositions[i].HoldPrice.ToString(), this.reportClosePositions[i].OpenTime };

                    reportReports.Add(rowData);
                }
                arrayList.Add(Tuple.Create(reportWord, headTitle, reportReports));
            }
            if (this.reportLimitOrders != null && this.reportLimitOrders.Count > 0)
            {
                reportWord = limitOrder;
                headTitle = limitOrderArray;
                reportReports = new List<string[]>();
                for (int i = 0; i < this.reportLimitOrders.Count; i++)
                {

                    // The float Qty is written with its own ToString, so the total shows as the
                    // float sum.
                    rowData = new string[] { this.reportLimitOrders[i].Seq.ToString(), this.reportLimitOrders[i].OrderNo, this.reportLimitOrders[i].ProductCode == null ? null : this.reportLimitOrders[i].ProductCode.Trim(), this.reportLimitOrders[i].ProductName == null ? null : this.reportLimitOrders[i].ProductName.Trim(), this.reportLimitOrders[i].PositionType, this.reportLimitOrders[i].FOOrderType, this.reportLimitOrders[i].BS, this.reportLimitOrders[i].Qty.ToString(), this.reportLimitOrders[i].LimitPrice == null ? null : this.reportLimitOrders[i].LimitPrice.ToString(), this.reportLimitOrders[i].StopLossPrice == null ? null : this.reportLimitOrders[i].StopLossPrice.ToString(), this.reportLimitOrders[i].StopProfitPrice == null ? null : this.reportLimitOrders[i].StopProfitPrice.ToString(), this.reportLimitOrders[i].OrderTime, this.reportLimitOrders[i].OffsetTime, this.reportLimitOrders[i].DealStatus, this.reportLimitOrders[i].TranPrice == null ? null : this.reportLimitOrders[i].TranPrice.ToString() };

                    reportReports.Add(rowData);
                }
                arrayList.Add(Tuple.Create(reportWord, headTitle, reportReports));
            }




            return arrayList;
        }

        private void SaveExecl(string strFileName)
        {
            // An existing file is deleted first. If the delete fails, the message is shown and the
            // export goes on; a write failure then raises from SaveAs and is reported by
            // btnSave_Click.
            System.IO.FileInfo newFile = new System.IO.FileInfo(strFileName);
            if (newFile.Exists)
            {
                try { newFile.Delete(); }
                catch (Exception ex)
                { MessageBox.Show(ex.Message); }

                // A new FileInfo is made so that its Exists state reflects the delete, rather than
                // the value cached before it.
                newFile = new System.IO.FileInfo(strFileName);
            }
            // The workbook is built in memory and only written to disk by SaveAs at the end.
            using (ExcelPackage package = new ExcelPackage())
            {
                ExcelWorksheet worksheet1 = package.Workbook.Worksheets.Add("客户报表");

                #region 设置背景色
                // Solid white fill over every column, A through XFD, the last column of the xlsx
                // format. This hides the grid lines, and later cells only need a colour change.
                using (var range = worksheet1.Cells["A:XFD"])
                {
                    range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    range.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);
                }
                #endregion

                // Makes room for the two title rows above the report sections.
                worksheet1.InsertRow(1, 2);

                #region 设置标题信息

                worksheet1.Cells["E1"].Value = "客户报表";
                worksheet1.Cells["A2"].Value = "交易账号：";
                // The account shown is the configured user name, while the queries use the login
                // user name.
                worksheet1.Cells["C2"].Value = AppInfo.Instance().AppConfig.Username;
                // The end date label and value come before the start date label and value.
                worksheet1.Cells["F2"].Value = "结束日期：";
                worksheet1.Cells["H2"].Value = EndTime.Text;
                worksheet1.Cells["J2"].Value = "开始日期：";
                worksheet1.Cells["L2"].Value = StartTime.Text;
                // Freezes everything above row 3 and no columns, so both title rows stay visible
                // while scrolling.
                worksheet1.View.FreezePanes(3, 1);
                using (var range = worksheet1.Cells["L2:M2"])
                {
                    range.Style.Font.Size = 10;
                    range.Merge = true;
                    range.Style.WrapText = true;
                    range.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                }
                using (var range = worksheet1.Cells["J2:K2"])
                {
                    range.Style.Font.Size = 10;
                    range.Merge = true;
                    range.Style.WrapText = true;
                    range.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    range.Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                }
                using (var range = worksheet1.Cells["H2"])
                {
                    range.Style.Font.Size = 10;
                    range.Style.WrapText = true;
                    range.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                }
                using (var range = worksheet1.Cells["F2:G2"])
                {
                    range.Style.Font.Size = 10;
                    range.Merge = true;
                    range.Style.WrapText = true;
                    range.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    range.Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                }

                using (var range = worksheet1.Cells["A2:B2"])
                {
                    range.Style.Font.Size = 10;
                    range.Merge = true;
                    range.Style.WrapText = true;
                    range.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    range.Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                }
                using (var range = worksheet1.Cells["C2:D2"])
                {
                    range.Style.Font.Size = 10;
                    range.Merge = true;
                    range.Style.WrapText = true;
                    range.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                }

                // The title "客户报表", written into E1, is centred across E1 to I1 in bold 20 point.
                using (var range = worksheet1.Cells["E1:I1"])
                {
                    range.Style.Font.Bold = true;
                    range.Style.Font.Size = 20;
                    range.Merge = true;
                    range.Style.WrapText = true;
                    range.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    range.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    range.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);
                }
                #endregion

                #region 取得Execl文件内容
                string reportWord = string.Empty;
                string[] headTitle = null;
                List<string[]> reportReports = null;
                string[] rowData = null;
                List<Tuple<string, string[], List<string[]>>> listArray = this.SaveListArray();

                // Layout trace: the first section title goes on row 4, its headers on row 5 and
                // its data from row 6. If that section has 3 rows (2 data plus totals), flag ends
                // at 8, the next section adds 2 and puts its title on row 10, and row 9 stays
                // blank.
                for (int l = 0; l < listArray.Count; l++)
                {
                    // Only sections after the first skip forward, leaving one empty row between
                    // the previous section's last row and the new title.
                    if (l > 0)
                    {
                        flag = flag + 2;
                    }
                    reportWord = listArray[l].Item1;
                    headTitle = listArray[l].Item2;
                    reportReports = listArray[l].Item3;

                    // The section title is merged across columns A and B in bold 20 point, right
                    // aligned.
                    worksheet1.Cells["A" + flag].Value = reportWord;
                    using (var range = worksheet1.Cells["A" + flag + ":B" + flag])
                    {
                        range.Style.Font.Bold = true;
                        range.Style.Font.Size = 20;
                        range.Merge = true;
                        range.Style.WrapText = true;
                        range.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        range.Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                        range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    }

                    for (int i = 0; i < headTitle.Length; i++)
                    {
                        if (i == 0)
                        {
                            // The header row goes one row below the section title and is written
                            // once per section.
                            flag = flag + 1;
                        }
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Value = headTitle[i];
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.Font.Bold = true;
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.Font.Name = "宋体";
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.Font.Size = 10;
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.Border.Top.Style = ExcelBorderStyle.Medium;
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.Border.Left.Style = ExcelBorderStyle.Medium;
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.Border.Right.Style = ExcelBorderStyle.Medium;
                        // Gray fill on the header cells; the pattern was already set to solid for
                        // the whole sheet, so only the colour changes.
                        worksheet1.Cells[flag, 1 + i, flag, 1 + i].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.FromArgb(192, 192, 192));

                        // Only the last header column of each section is widened to 20. A later
                        // section with a different column count sets the width of a different
                        // column.
                        if (i == headTitle.Length - 1)
                        {
                            worksheet1.Column(1 + i).Width = 20;
                        }
                    }
                    for (int j = 0; j < reportReports.Count; j++)
                    {
                        rowData = reportReports[j];
                        // SaveListArray never adds null rows, so each row moves the cursor down by
                        // one.
                        if (rowData != null)
                        {
                            flag = flag + 1;
                        }
                        for (int k = 0; k < rowData.Length; k++)
                        {
                            // Values are written as strings, so numbers appear as text cells,
                            // right aligned and bordered.
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Value = rowData[k];
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Style.Font.Name = "宋体";
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Style.Font.Size = 10;
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Style.Border.Top.Style = ExcelBorderStyle.Medium;
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Style.Border.Left.Style = ExcelBorderStyle.Medium;
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Style.Border.Right.Style = ExcelBorderStyle.Medium;
                            worksheet1.Cells[flag, 1 + k, flag, 1 + k].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);

                        }
                    }
                }
                #endregion

                //保存
                package.SaveAs(newFile);

                // Shown only after SaveAs has returned without an exception.
                MessageBox.Show("保存Excel数据成功！", "提示");
            }
        }

        /// <summary>
        /// 查询参数
        /// </summary>
        private class SearchParam
        {
            /// <summary>
            /// Filled on the UI thread in btnSearch_Click and handed to each search thread as its
            /// start object; the searches cast it back and only read it.
            /// </summary>
            public string Username { get; set; }
            public string SearchStart { get; set; }
            public string SearchEnd { get; set; }
        }
    }
}
