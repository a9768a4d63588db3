using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.Views.Update;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Microsoft.Win32;
using System.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Threading;
using Torravo.Client.Trader.UserControls;
using Torravo.Client.Common.Util;
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Views.Update.FailPackage;
using Torravo.Client.Trader.Service;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Change the TradeConnection

        private void HideLinkState()
        {
            lablink.Visibility = Visibility.Hidden;
            ellType.Visibility = Visibility.Hidden;
        }

        private void OnConnectionClosed()
        {
            lablink.Content = "不可交易";
            lablink.Visibility = Visibility.Visible;
            ellType.Visibility = Visibility.Visible;
            PopWindow window = new PopWindow("由于网络原因导致连接断开，请您重新登录", "系统提示");
            window.ShowDialog();
            CloseAllConnections();
            // The process ends right after the dialog closes and connections are shut, so nothing
            // after this line in the caller runs.
            System.Environment.Exit(0);
        }

        private void OnTradeDisconnected()
        {
            lablink.Content = "不可交易";
            lablink.Visibility = Visibility.Visible;
            ellType.Visibility = Visibility.Visible;
            // A trade disconnect only marks the client as not tradable and clears the
            // manual-server flag; unlike a closed connection it keeps the application running.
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
            // dg_Position_SelectionChanged; it is reattached right after, so the handler is always
            // left subscribed exactly once.
            dg_Position.SelectionChanged -= dg_Position_SelectionChanged;
            selectedPositionRow.Clear();
            dg_Position.SelectionChanged += dg_Position_SelectionChanged;
 
        }
        private void ClearChangePlanData()
        {
            changePlanData.Clear();
        }

        #endregion


        #region SubscribeResponse
 

        private bool IsSelectedAlert(AlertResultObjectVO a) { return a.SeqId == selectedAlert.SeqId; }
        #endregion

        #region UI Method

        private void RefreshAlertHistory()
        {
            dg_yjls.ItemsSource = unfinishedAlerts;
            dg_yjls.Items.Refresh();
        }

        private void LoadOpenProducts()
        {
            // Loads products only once, and only after the price list has at least one symbol,
            // then selects the first.
            if (this.jc_Products.Items.Count == 0)
            {
                List<String> list = PriceList.Instance().GetSymbolList();
                if (list != null && list.Count > 0)
                {
                    this.DataCollection();
                    jc_Products.SelectedIndex = 0;
                }
            }
        }

        private void UpdateLimitQty()
        {
            float numMax = 0;
            SubPriceResultObject oPriceResult = PriceList.Instance().GetPrice(openSymbol);
            if (oPriceResult == null)
                return;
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
            // The open limit depends on the chosen direction: the Buy price for a buy order, the
            // Sell price for a sell order, together with the quote's MaxQty.
            int m = PriceHelper.GetMaxOrderQty(openSymbol, oPriceResult.MaxQty, profitLossType, numMax);
            lbl_openLimitQty.Content = "≤" + m;
            //平仓手数
            int maxHoldQty = 0;
            AccountPositionResultObject position = HoldPosition.Instance().GetPosition(closeSymbol);
            int position_num = 0;
            bool position_direction = pc_BuyRadionBtn.IsChecked.Value;
            if (position != null)
            {
                // Buying closes a short position and selling closes a long one, so the checked buy
                // button selects ShortPosition.
                if (position_direction)//平空
                {
                    position_num = position.ShortPosition;
                }
                else //平多
                {
                    position_num = position.LongPosition;
                }
                SubPriceResultObject pPriceResult = PriceList.Instance().GetPrice(closeSymbol);
                // Returns without touching the close label when the close symbol has no quote,
                // leaving the previous limit shown, although the open label is already updated.
                if (pPriceResult == null) return;
                // The closable amount is capped by both the held position and the quote's MaxQty,
                // e.g. 30 held with MaxQty 20 gives ≤20; no position gives ≤0.
                maxHoldQty = Math.Min(position_num, pPriceResult.MaxQty);
            }
            lbl_closeLimitQty.Content = "≤" + maxHoldQty;

        }

        void UpdateTickName()
        {
            ProductObjectVO oProduct = productList.Find(delegate(ProductObjectVO a)
            {
                return a.StockSymbol == chartSymbol;
            });
            tickName.Content = oProduct != null ? oProduct.NameCN : chartSymbol;
        }
        /// <summary>
        /// 更新K线图分析区数据
        /// </summary>
        private void UpdateChartData()
        {
            List<PriceList.PriceUnit> ls = new List<PriceList.PriceUnit>();
            ls = PriceList.Instance().GetList(chartSymbol);
            dt_Datatable.Rows.Clear();
            var oPriceResult = PriceList.Instance().GetPrice(chartSymbol);
            double minValue = oPriceResult.Low;
            // Takes the last stored point, so an empty list from GetList throws here; a null price
            // result fails one line earlier. The axis floor is the lower of the day's Low and the
            // latest Sell, e.g. Low 10.50 with last Sell 10.48 gives 10.48.
            var t = ls[ls.Count - 1].Sell;
            if (t < minValue)
            {
                minValue = t;
            }
            // Rounded to the product's decimal places so the axis minimum matches the price
            // precision, e.g. 10.4812 with DecimalNum 2 becomes 10.48.
            minValue = Math.Round(minValue, oPriceResult.DecimalNum);
            // Setting the minimum lets the chart scale to the data range instead of starting the Y
            // axis at zero.
            sblXoi8Su8.ChartAreas["ChartArea1"].AxisY.Minimum = minValue;
            tickHigh.Content = oPriceResult.High;
            tickLow.Content = oPriceResult.Low;

            foreach (var item in ls)
            {
                DataRow dr = dt_Datatable.NewRow();
                dr["Middle"] = item.Sell;
                dr["Time"] = item.Time.ToString("HH:mm:ss");
                dt_Datatable.Rows.Add(dr);

            }
            sblXoi8Su8.DataBind();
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
            // Areas and series are cleared before InitChart rebuilds them, so a reset never stacks
            // a second ChartArea1 or duplicate series.
            sblXoi8Su8.ChartAreas.Clear();
            sblXoi8Su8.Series.Clear();
            sblXoi8Su8.ChartAreas.Dispose();
            // A fresh table drops the old columns and rows; InitChart is expected to recreate the
            // Middle and Time columns that UpdateChartData fills.
            dt_Datatable = new DataTable();
            InitChart();
            Isvailibale = true;
        }
        #endregion


        #region UI Method

        private void SetNormalWindow()
        {
            this.ResizeMode = ResizeMode.CanResize;
            this.WindowState = System.Windows.WindowState.Normal;
            Rect workArea = SystemParameters.WorkArea;
            Height = workArea.Height;
            // Width is scaled from the work-area height, so the window keeps its proportions at
            // any screen height.
            this.Width = widthRatio * workArea.Height;
            this.Left = 0;
            this.Top = 0;
        }

        private void SetFullScreen()
        {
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

    }
}
