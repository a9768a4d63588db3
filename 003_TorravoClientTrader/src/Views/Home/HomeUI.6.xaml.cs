using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.UserControls;
using log4net;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshOpenLimitPrice(bool isSell)
        {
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

            condition = PriceHelper.PriceCondition.Higher;
            currentPrice = 0;
            SubPriceResultObject price;
            price = PriceList.Instance().GetPrice(NjnX21Cjuu);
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
            // Amount is passed as 0, so the limits shown are hints for the symbol and side only,
            // not for a particular order size.
            PriceHelper.CheckOpenLimitPrice(NjnX21Cjuu, buySell, amount, price.Buy, price.Sell, ref condition, ref restrictPrice);
            // The stop-gain check receives `condition` by reference and overwrites it, so the
            // stop-gain prefix below follows whatever that check decides, not the Higher value set
            // earlier.
            PriceHelper.CheckOpenStopGainPrice(NjnX21Cjuu, buySell, amount, pc_openLimitPrice.Number, ref condition, ref stopGainPrice);
            if (condition == PriceHelper.PriceCondition.Higher)
            {
                stopGainPrefix = "≥";
            }
            else
            {
                stopGainPrefix = "≤";
            }
            // This call receives `condition` as the stop-gain check left it and overwrites it
            // again. Keep the stop-gain call, its prefix choice, then this call, in that order, or
            // each prefix will read the other check's condition.
            PriceHelper.CheckOpenStopLossPrice(NjnX21Cjuu, buySell, amount, pc_openLimitPrice.Number, ref condition, ref stopLossPrice);
            if (condition == PriceHelper.PriceCondition.Higher)
            {
                stopLossPrefix = "≥";
            }
            else
            {
                stopLossPrefix = "≤";
            }

            // Invoke is synchronous and marshals onto the label's UI thread, so this method can be
            // called from a non-UI thread.
            jc_tradePrice.Dispatcher.Invoke(new Action(() =>
            {
                // A restrict price of 0 or less is shown as "-" rather than as a number. The same
                // rule applies to both stop prices below.
                jc_tradePrice.Content = "开仓委托价" + pricePrefix + (restrictPrice > 0 ? restrictPrice.ToString() : "-");
                // Clear the tip before adding new runs, otherwise each refresh would append
                // another three lines.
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



                // Resize the tip only after all runs are in place, so the width fits the final
                // text.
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

            condition = PriceHelper.PriceCondition.Higher;
            SubPriceResultObject price = PriceList.Instance().GetPrice(NjnX21Cjuu);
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
            PriceHelper.CheckTracePrice(NjnX21Cjuu, upDown, amount, price.Buy, price.Sell, ref condition, ref restrictPrice);
            jc_dyTracePrice.Dispatcher.Invoke(new Action(() =>
            {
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
            // If `color` is neither Up nor Down, foreColor stays at the default Color, which has
            // all channels at zero and is fully transparent.
            if (label == null) { return; }
            SolidColorBrush brush = new SolidColorBrush();
            Color foreColor = new Color();
            switch (color)
            {
                case SubPriceResultObject.PriceColor.Up:
                    foreColor = Colors.Red; break;
                case SubPriceResultObject.PriceColor.Down:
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
            // Matching is on the display text, so only these two exact strings switch panels. Any
            // other item leaves the visibility unchanged.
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
            // Refilling the list can drop the current selection, so it is saved here and restored
            // afterwards.
            var selectedValue = pc_Products.SelectedValue;
            Ld8aXRV0Jg();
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
            // An index of -1 means the selection was cleared, for example while the list is being
            // refilled, so there is nothing to price.
            if (pc_Products.SelectedIndex < 0) { return; }
            var product = pc_Products.SelectedItem as ProductObjectVO;
            if (product == null) { return; }

            var stockSymbol = product.StockSymbol;
            if (!string.IsNullOrEmpty(stockSymbol))
            {
                wJVXDMfExF = stockSymbol;
                SubPriceResultObject price = PriceList.Instance().GetPrice(wJVXDMfExF);
                if (price != null)
                {
                    // IsChecked.Value throws if the radio button is in the indeterminate (null)
                    // state.
                    var isBuy = pc_BuyRadionBtn.IsChecked.Value;
                    var displayPrice = price.Buy;
                    EBuySell buySell = EBuySell.Buy;
                    PriceHelper.PriceCondition condition = PriceHelper.PriceCondition.Higher;
                    var stopGainPrice = (float)0.0;
                    var stopLossPrice = (float)0.0;
                    if (!isBuy)
                    {
                        displayPrice = price.Sell;
                        buySell = EBuySell.Sell;
                    }
                    // Both checks share `condition` by reference; the stop-loss check starts from
                    // whatever the stop-gain check left.
                    PriceHelper.CheckCloseStopGainPrice(wJVXDMfExF, buySell, 0f, price.Buy, price.Sell, ref condition, ref stopGainPrice);
                    PriceHelper.CheckCloseStopLossPrice(wJVXDMfExF, buySell, 0f, price.Buy, price.Sell, ref condition, ref stopLossPrice);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        pc_MarketPrice.Content = displayPrice;
                    }));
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
            // Before any product has been chosen there is no symbol to reprice, so a side change
            // does nothing.
            if (string.IsNullOrEmpty(wJVXDMfExF)) { return; }
            // Clearing DhWXj3MhCL makes RefreshMarketPrice return early while the selection logic
            // reruns. It is set back to true afterwards.
            DhWXj3MhCL = false;
            // Null sender and args are accepted because Products_SelectionChanged reads only the
            // control state.
            Products_SelectionChanged(null, null);
            DhWXj3MhCL = true;
        }
        /// <summary>
        /// 刷新价格
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshMarketPrice()
        {
            // While DhWXj3MhCL is false, a timed refresh cannot overwrite the price that
            // BuySell_Checked is recomputing.
            if (!DhWXj3MhCL) { return; }
            if (_listSubPriceResult.Count > 0 && !string.IsNullOrEmpty(wJVXDMfExF))
            {
                bool buyorsell = true;
                // The radio button may only be read on its own thread. Invoke blocks until the
                // read is done, so `buyorsell` is set before it is used below.
                pc_BuyRadionBtn.Dispatcher.Invoke(new Action(() =>
                {
                    buyorsell = pc_BuyRadionBtn.IsChecked.Value;
                }));

                int isIndex = PriceList.Instance().GetSymbolList().IndexOf(wJVXDMfExF);
                SubPriceResultObject price = PriceList.Instance().GetPrice(wJVXDMfExF);
                // The price is only shown when the symbol is in the current symbol list. An index
                // of -1 skips the update.
                if (isIndex >= 0)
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
            this.Dispatcher.Invoke(new Action(XDcXcX0pMx));
        }
        /// <summary>
        /// 根据买卖方向更新止盈价和止损价
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshCloseStopPrices()
        {
            SubPriceResultObject price = PriceList.Instance().GetPrice(wJVXDMfExF);
            // With no price for the selected symbol there is nothing to compute, so the method
            // stops here.
            if (price == null) { return; }
            bool buyorsell = true;
            pc_BuyRadionBtn.Dispatcher.Invoke(new Action(() =>
            {
                buyorsell = pc_BuyRadionBtn.IsChecked.Value;
            }));

            EBuySell buySell = EBuySell.Buy;
            PriceHelper.PriceCondition condition = PriceHelper.PriceCondition.Higher;
            // By default these are the buy-side prefixes. A sell order reverses both comparisons.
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
            // Amount is 0, and `condition` is shared by reference between the two checks, as in
            // the open-price method.
            PriceHelper.CheckCloseStopGainPrice(wJVXDMfExF, buySell, 0f, price.Buy, price.Sell, ref condition, ref stopGainPrice);
            PriceHelper.CheckCloseStopLossPrice(wJVXDMfExF, buySell, 0f, price.Buy, price.Sell, ref condition, ref stopLossPrice);
            this.Dispatcher.Invoke(new Action(() =>
            {

            }));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BindChart()
        {
            // The data columns must exist before binding, and the series set up in InitChartArea
            // reads the "Middle" column.
            InitChartColumns();
            InitChartArea();
            sblXoi8Su8.DataSource = qFvXEal2HQ;
            sblXoi8Su8.DataBind();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitChartColumns()
        {
            // "Middle" must match series.YValueMembers in InitChartArea.
            qFvXEal2HQ.Columns.Add("Middle");
            qFvXEal2HQ.Columns.Add("Time");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitChartArea()
        {
            // The name "ChartArea1" must match series.ChartArea set below.
            ChartArea chartArea = new ChartArea("ChartArea1");
            chartArea.Area3DStyle.IsClustered = true;
            chartArea.Area3DStyle.Perspective = 10;
            chartArea.Area3DStyle.IsRightAngleAxes = false;
            chartArea.Area3DStyle.WallWidth = 0;
            chartArea.Area3DStyle.Inclination = 5;
            chartArea.Area3DStyle.Rotation = 10;
            chartArea.AxisX.Enabled = AxisEnabled.False;
            chartArea.AxisX.ArrowStyle = AxisArrowStyle.Triangle;
            chartArea.AxisX.LabelAutoFitStyle = LabelAutoFitStyles.DecreaseFont | LabelAutoFitStyles.StaggeredLabels | LabelAutoFitStyles.LabelsAngleStep30 | LabelAutoFitStyles.WordWrap;
            chartArea.AxisX.LabelStyle.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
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
            sblXoi8Su8.ChartAreas.Add(chartArea);
            sblXoi8Su8.BackGradientStyle = GradientStyle.TopBottom;
            sblXoi8Su8.Location = new System.Drawing.Point(0, 0);
            sblXoi8Su8.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            sblXoi8Su8.BorderlineColor = System.Drawing.Color.FromArgb(181, 64, 1);
            sblXoi8Su8.BorderlineWidth = 2;
            System.Windows.Forms.DataVisualization.Charting.Series series = new System.Windows.Forms.DataVisualization.Charting.Series("SeriesCPU");
            series.ChartArea = "ChartArea1";
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Area;
            series.Color = System.Drawing.Color.FromArgb(215, 66, 187, 217);
            series.BackSecondaryColor = System.Drawing.Color.FromArgb(215, 23, 130, 146);
            series.BackGradientStyle = GradientStyle.TopBottom;
            series.YValueMembers = "Middle";
            // With this false, points are placed by their X values rather than by their position
            // in the data.
            series.IsXValueIndexed = false;
            sblXoi8Su8.Series.Add(series);
        }
        /// <summary>
        /// 定时刷新价格
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshPrices()
        {
            // SelectSymbol clears nE2XUnYDvX, so timed refreshes are skipped from then until the
            // flag is set true again.
            if (!nE2XUnYDvX)
            {
                return;
            }

            if (_listSubPriceResult.Count != 0 && _listSubPriceResult != null)
            {
                // If nothing is selected yet, the first symbol in the price list becomes the
                // selected one.
                if (String.IsNullOrEmpty(d5DXJMthbx))
                {
                    d5DXJMthbx = _listSubPriceResult[0].StockSymbol;
                    mainFGrid.Dispatcher.Invoke(new Action(k93XGvXm76));
                }
                try
                {
                    this.Dispatcher.Invoke(new Action(QRiXyHa1je));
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
            // This stops RefreshPrices from redrawing while the newly selected symbol is being
            // loaded.
            nE2XUnYDvX = false;
            var product = nucXq6arSv.Find(p => p.StockSymbol == symbol);
            // If the symbol is not in the product list, the raw symbol is shown as the name.
            tickName.Content = product != null ? product.NameCN : symbol;
            d5DXJMthbx = symbol;
            this.Dispatcher.Invoke(new Action(O4vXXB0rFv));
        }
        /// <summary>
        /// 当建仓订单被强制平仓后，将此订单的结果更新为强平
        /// </summary>
        /// <param name="order"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MarkForceCancelled(OrderBookObject order)
        {
            // The order's result is recorded with the literal text "Force Cancelled".
            HhtyM2DvRM(order.OrderNumber, order.CancelIds, "Force Cancelled");
        }
        /// <summary>
        /// 拉动topBar拖动整个窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TopBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, hence the
            // check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SwitchChart_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips hcsXBIXR8i, so the two actions alternate.
            if (hcsXBIXR8i)
            {
                this.Dispatcher.Invoke(new Action(XwSX0VUSkU));
                hcsXBIXR8i = false;
            }
            else
            {
                this.Dispatcher.Invoke(new Action(aVmXWschxy));
                hcsXBIXR8i = true;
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
            // Setting -1 clears the selection in the other view, so only one quote view has a
            // selected item.
            QuotationList.SelectedIndex = 0;
            CustomControl.SelectedIndex = -1;
            btnQuotationList.SetResourceReference(StyleProperty, "ButtonStyle1_2");
            btnCustomQuote.SetResourceReference(StyleProperty, "ButtonStyle2_1");
            CustomQuotePanel.Visibility = Visibility.Collapsed;
            QuotationList.Visibility = Visibility.Visible;
            // This choice is persisted when the window closes, because TopBarClose_Click writes
            // AppConfig.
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
            // This mirrors QuotationList_Click with the roles of the two views swapped.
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
            AppConfigObject appConfig = AppInfo.Instance().AppConfig;
            // The config is written before the window closes, so view choices such as PriceShow
            // are saved.
            appConfig.Write();
            RUVyIHHZp7();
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
    }
}
