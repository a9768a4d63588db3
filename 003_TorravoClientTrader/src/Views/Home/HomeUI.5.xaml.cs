namespace Torravo.Client.Trader.Views.Home
{
    using Torravo.Client.Common.Model;
    using Torravo.Client.Common.Service;
    using Torravo.Client.Common.Util;
    using Torravo.Client.Trader.Model;
    using Torravo.Client.Trader.Util;
    using Torravo.Client.Trader.UserControls;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Media;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class HomeUI : Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPriceReceived(SubPriceResultObject price)
        {
            int num;
            Thread thread;
            // AddPrice returns the stored quote, and the rest of this method works on that
            // returned instance rather than on the incoming argument.
            price = PriceList.Instance().AddPrice(price);
            // Everything below runs only when the quote's update time has changed. A quote that
            // repeats the previous time is stored but triggers no alerts, list updates or UI
            // refresh.
            if (price.IsUpdateTimeChanged)
            {
                AlertManage.Instance().AddPrice(price);
                ProductObjectVO _product = new ProductObjectVO();
                _product.NameCN = price.NameCN;
                _product.StockSymbol = price.StockSymbol;
                // Products are matched by StockSymbol. A symbol is added to the product list only
                // the first time it is seen, so repeated quotes never create duplicates.
                num = this.nucXq6arSv.FindIndex(delegate (ProductObjectVO pro) {
                    return pro.StockSymbol == _product.StockSymbol;
                });
                if (num < 0)
                {
                    this.nucXq6arSv.Add(_product);
                }
                this.RefreshProductLists();
                SubPriceResultObjectVO subPriceResultObjectVO = new SubPriceResultObjectVO();
                subPriceResultObjectVO = subPriceResultObjectVO.ObjectTransform(price);
                // This membership test runs on a snapshot taken off the UI thread, while the list
                // itself is only changed inside Dispatcher.Invoke. For that reason the replace
                // branch looks up the index again on the UI thread and does nothing if it is not
                // found.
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
                this.UpdateCustomQuotes();
                // Follow-up refreshes run on a separate background STA thread, so this receive
                // handler returns without waiting for them. Being a background thread, it does not
                // keep the process alive on exit.
                thread = new Thread(new ParameterizedThreadStart(this.OnPriceUpdated));
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start(price);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPriceUpdated(object state)
        {
            SubPriceResultObject price = (SubPriceResultObject) state;
            // When no symbol is set in this field, every quote triggers the refresh. Otherwise
            // only quotes for that symbol do.
            if ((this.d5DXJMthbx == null) || (price.StockSymbol == this.d5DXJMthbx))
            {
                this.u9gaUhkct5();
            }
            if (price.StockSymbol == this.NjnX21Cjuu)
            {
                this.RefreshOpenPrice();
            }
            if (price.StockSymbol == this.wJVXDMfExF)
            {
                this.wGNarWkbgu();
            }
            // These three refreshes run for every quote, whichever symbol it is for.
            this.z5iynTojc0();
            this.yMNymMN2R2();
            this.fHqaePFVOB();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeSymbols(SubPriceListResultObject result)
        {
            // Symbols are copied into a new list so the removals below do not change
            // result.Symbols.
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
                    // Symbols listed in the config's ToSymbolList are dropped from the server's
                    // list. Because Remove deletes only the first match, a symbol that appears
                    // twice in the server list is still subscribed once.
                    if (list1.Contains(str2))
                    {
                        jjlXRkxxW4.Info("Ingored Symbol: " + str2);
                        list1.Remove(str2);
                    }
                }
            }
            // The main symbols from config are appended after the filtering, so they are
            // subscribed even if the filter list also names them. A symbol may be subscribed twice
            // if the server already sent it.
            List<string> collection = AppInfo.Instance().SymbolConfig.Symbols.ToMainSymbolList();
            list1.AddRange(collection);
            foreach (string str3 in list1)
            {
                jjlXRkxxW4.Info("Subscribe Symbol: " + str3);
                DDSService.Instance().SubPrice(str3);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnQuotationListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SubPriceResultObjectVO selectedItem = this.QuotationList.SelectedItem as SubPriceResultObjectVO;
            if ((selectedItem != null) && !string.IsNullOrEmpty(selectedItem.StockSymbol))
            {
                this.XCYafqUein(selectedItem.StockSymbol);
                // The quote list and the open-order product box are kept in step by symbol. This
                // works because the product box's SelectedValuePath is StockSymbol.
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
            this.CustomControl.ItemsSource = this.PC4XIV5OZ5;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCustomQuoteClick(object sender, RoutedEventArgs e)
        {
            CustomQuote quote1 = new CustomQuote(this._listSubPriceResult.ToList<SubPriceResultObjectVO>());
            bool? nullable = quote1.ShowDialog();
            // Reading .Value throws if ShowDialog returns null. For a WPF window that has been
            // closed normally it returns true or false.
            bool bUpdateUI = nullable.Value;
            if (bUpdateUI)
            {
                this.CustomControl.Dispatcher.Invoke(new Action(delegate {
                    // The items source is reassigned so the panel picks up any changes the dialog
                    // made to the custom quote collection.
                    this.CustomControl.ItemsSource = this.PC4XIV5OZ5;
                }), new object[0]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateCustomQuotes()
        {
            // There is nothing to mirror until at least one quote has arrived.
            if ((this._listSubPriceResult == null) || (this._listSubPriceResult.Count == 0))
            {
                return;
            }
            List<SubPriceResultObjectVO> list = this._listSubPriceResult.ToList<SubPriceResultObjectVO>();
            List<string> customPrice = AppInfo.Instance().AppConfig.CustomPrice;
            if ((customPrice == null) || (customPrice.Count == 0))
            {
                // When no custom symbols are configured, the config list is seeded with the first
                // symbols of the quote list, at most 8. For example, with 3 quotes 3 symbols are
                // added, and with 12 quotes only the first 8 are added.
                int count = (list.Count > 8) ? 8 : list.Count;
                for (int i = 0; i < count; i++)
                {
                    customPrice.Add(list[i].StockSymbol);
                }
            }
            if (customPrice != null)
            {
                SubPriceResultObjectVO seletedListItem = new SubPriceResultObjectVO();
                // Configured symbols that have no quote yet are skipped. Each one that does have a
                // quote is added to the panel once and then replaced in place on later quotes,
                // which keeps the panel order stable.
                foreach (string item in customPrice)
                {
                    seletedListItem = list.Find(u => u.StockSymbol == item);
                    if (seletedListItem != null)
                    {
                        // The index is computed off the UI thread and then used inside the Invoke.
                        // It stays valid because the panel collection is only added to here and
                        // never removed from.
                        int index = this.PC4XIV5OZ5.ToList<SubPriceResultObjectVO>().FindIndex(i => i.StockSymbol == item);
                        if (index < 0)
                        {
                            this.CustomControl.Dispatcher.Invoke(new Action(delegate {
                                this.PC4XIV5OZ5.Add(seletedListItem);
                            }), new object[0]);
                        }
                        else
                        {
                            this.CustomControl.Dispatcher.Invoke(new Action(delegate {
                                this.PC4XIV5OZ5[index] = seletedListItem;
                            }), new object[0]);
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyPriceShowSetting()
        {
            string str = AppInfo.Instance().AppConfig.PriceShow;
            // Only the value "Custom" switches the view to the custom panel. Any other value
            // leaves the XAML defaults unchanged.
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
            SubPriceResultObjectVO selection = this.CustomControl.SelectedItem as SubPriceResultObjectVO;
            if (selection != null)
            {
                this.XCYafqUein(selection.StockSymbol);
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
                // The clicked Border carries its quote in Tag. A border without a quote is
                // ignored.
                SubPriceResultObjectVO tag = border.Tag as SubPriceResultObjectVO;
                if (tag == null)
                {
                    return;
                }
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
            List<string> customPrice = AppInfo.Instance().AppConfig.CustomPrice;
            // The panel's index is assumed to match the quote's position in the configured symbol
            // list. IndexOf returns -1 for a symbol that is not in the list, which clears the
            // selection.
            this.CustomControl.SelectedIndex = customPrice.IndexOf(quote.StockSymbol);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlertReceived(AlertResultObject alert)
        {
            int index;
            string msg;
            // The incoming alert is converted and kept in a field. The configured alert list is
            // rebuilt on every call, so LastTime is set on a fresh copy, and that copy is then
            // shown in the settings grid.
            this.FBcXMNoLjP = new AlertResultVO().DataProcess(alert);
            List<AlertResultObjectVO> list = new AlertResultObjectVO().DataProcess();
            index = list.FindIndex(j => j.AlertObject == FBcXMNoLjP.AlertObject);
            // Remaining counts are keyed by the alert's position in the configured list and start
            // at its FrequencyTimes. Each alert that is shown uses up one count, so with
            // FrequencyTimes 3 only the first three matching alerts are displayed or sounded.
            if (!this.K7oX33u4Z4.ContainsKey(index))
            {
                this.K7oX33u4Z4.Add(index, list[index].FrequencyTimes);
            }
            if (index >= 0)
            {
                list[index].LastTime = this.FBcXMNoLjP.UpdateTime;
            }
            if (this.K7oX33u4Z4[index] > 0)
            {
                this.K7oX33u4Z4[index] = this.K7oX33u4Z4[index] - 1;
                // The sequence id is one more than the current row count of the history grid. For
                // example, with 4 rows shown the new alert gets 5.
                this.FBcXMNoLjP.SeqId = this.dg_yjls.Items.Count + 1;
                this.hRaX1e8Hxx.Add(this.FBcXMNoLjP);
                this.dg_yjls.Dispatcher.Invoke(new Action(delegate {
                    // ItemsSource is cleared and then set to a new list copy, because the history
                    // is a plain list with no change notification.
                    this.dg_yjls.ItemsSource = null;
                    this.dg_yjls.ItemsSource = this.hRaX1e8Hxx.ToList<AlertResultVO>();
                }), new object[0]);
                this.dg_yjgl.Dispatcher.Invoke(new Action(delegate {
                    this.dg_yjgl.ItemsSource = list;
                }), new object[0]);
                msg = "预警 产品：" + list[index].AlertObject +
                    " 当前价：" + this.FBcXMNoLjP.Value +
                    " 时间：" + this.FBcXMNoLjP.UpdateTime +
                    " 条件：" + this.FBcXMNoLjP.Condition;
                // Prompt selects the notification: 1 shows a message box on the UI thread, and 2
                // plays a sound on the calling thread.
                if (this.FBcXMNoLjP.Prompt == 1)
                {
                    this.Dispatcher.Invoke(new Action(delegate {
                        MessageBox.Show(msg, "预警信息");
                    }), new object[0]);
                }
                else if (this.FBcXMNoLjP.Prompt == 2)
                {
                    this.PlayAlertSound(this.FBcXMNoLjP);
                }
                else if (this.FBcXMNoLjP.Prompt == 3)
                {
                    this.Dispatcher.Invoke(new Action(delegate { }), new object[0]);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayAlertSound(AlertResultVO alert)
        {
            try
            {
                SoundPlayer player1 = new SoundPlayer();
                // The sound file is chosen by alert type and resolved against the current working
                // directory, not the executable's folder. Any other type leaves the location
                // unset.
                if (alert.Type == "行情预警")
                {
                    player1.SoundLocation = Directory.GetCurrentDirectory() + @"\Sound\PriceAlert.wav";
                }
                else if (alert.Type == "风险预警")
                {
                    player1.SoundLocation = Directory.GetCurrentDirectory() + @"\Sound\RiskAlert.wav";
                }
                // PlaySync blocks until the sound finishes. Any failure, including a missing file,
                // is reported as a missing sound file.
                player1.PlaySync();
            }
            catch
            {
                MessageBox.Show("未找到声音文件！");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAlertSettings()
        {
            this.dg_yjgl.ItemsSource = null;
            AlertResultObjectVO _Model = new AlertResultObjectVO();
            this.dg_yjgl.ItemsSource = _Model.DataProcess();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitOrderForm()
        {
            // Open orders offer three categories and close orders two. OnOpenCategoryChanged
            // compares the open categories against these exact strings.
            List<string> source = new List<string> { "市价单", "限价单", "破位单" };
            List<string> list2 = new List<string> { "市价单", "止盈/止损单" };
            this.jc_Categories.ItemsSource = source;
            this.pc_Categories.ItemsSource = list2;
            this.jc_Categories.SelectedIndex = 0;
            this.pc_Categories.SelectedIndex = 0;
            List<string> symbolList = PriceList.Instance().GetSymbolList();
            // The product boxes are bound and given a first selection only once a quote exists.
            // Until then they stay empty.
            if ((symbolList != null) && (symbolList.Count > 0))
            {
                this.BindOpenProducts();
                this.BindCloseProducts();
                this.jc_Products.SelectedIndex = 0;
                this.pc_Products.SelectedIndex = 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshProductLists()
        {
            // Binding touches WPF controls, so this is marshalled because it is called from the
            // quote-receiving thread.
            this.Dispatcher.Invoke(new Action(delegate {
                this.BindOpenProducts();
                this.BindCloseProducts();
            }), new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindOpenProducts()
        {
            List<string> symbolList = PriceList.Instance().GetSymbolList();
            // Binding is skipped until PriceList holds at least one symbol. The items themselves
            // come from the product list, not from the symbol list.
            if ((symbolList != null) && (symbolList.Count > 0))
            {
                this.jc_Products.SelectedValuePath = "StockSymbol";
                this.jc_Products.DisplayMemberPath = "NameCN";
                this.jc_Products.ItemsSource = this.nucXq6arSv;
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
                this.pc_Products.ItemsSource = this.nucXq6arSv;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenCategoryChanged(object sender, SelectionChangedEventArgs e)
        {
            // The buttons' captions are reset first. Only the breakout category renames them, so
            // switching back to another category restores the normal captions.
            string str = this.jc_Categories.SelectedItem.ToString();
            this.jc_BuyRadionBtn.Content = "买入";
            this.jc_SellRadionBtn.Content = "卖出";
            string str1 = str;
            if (str1 != null)
            {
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
            // Rebinding can reset the selection, so the selected value is saved here and restored
            // afterwards.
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
            if (this.jc_Products.SelectedIndex >= 0)
            {
                // Concatenating with an empty string turns a null SelectedValue into an empty
                // string, which the next check then rejects.
                str = this.jc_Products.SelectedValue + "";
                if (!string.IsNullOrEmpty(str))
                {
                    this.NjnX21Cjuu = str;
                    // Choosing a product resets the quantity to 1.
                    this.jc_Count.Number = "1";
                    SubPriceResultObject objA = PriceList.Instance().GetPrice(this.NjnX21Cjuu);
                    if (objA != null)
                    {
                        float restrictPrice = 0f;
                        float stopGainPrice = 0f;
                        float stopLossPrice = 0f;
                        float upDownPrice = 0f;
                        PriceHelper.PriceCondition notRise = PriceHelper.PriceCondition.NotRise;
                        // Reading .Value assumes the buy radio button's IsChecked is never null.
                        // It is not three-state here.
                        bool? isChecked = this.jc_BuyRadionBtn.IsChecked;
                        bool flag = isChecked.Value;
                        float displayPrice = 0f;
                        string pricePrefix = "";
                        string stopGainPrefix = "";
                        string stopLossPrefix = "";
                        string tracePricePrefix = "";
                        EBuySell buySell;
                        EUpDown upDown;
                        // A buy is priced at objA.Buy and uses the Up direction for the trace
                        // price. A sell is priced at objA.Sell and uses Down. The comparison
                        // prefixes are reversed between the two sides.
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
                        // The maximum quantity is computed from the quote's MaxQty and the display
                        // price of the chosen side.
                        this.lbl_openLimitQty.Content =
                            "≤" + PriceHelper.GetMaxOrderQty(this.NjnX21Cjuu,
                                objA.MaxQty, (double) this.WrLXm21xhL,
                                displayPrice);
                        // The limit check fills restrictPrice by ref. The stop-gain and stop-loss
                        // checks then take restrictPrice as their base, so this call must run
                        // before them.
                        PriceHelper.CheckOpenLimitPrice(this.NjnX21Cjuu, 
                            buySell, 0f, objA.Buy, objA.Sell, ref notRise, 
                            ref restrictPrice);
                        PriceHelper.CheckOpenStopGainPrice(this.NjnX21Cjuu,
                            buySell, 0f, restrictPrice, ref notRise, 
                            ref stopGainPrice);
                        // The stop-gain check can change notRise through its ref argument, so the
                        // prefix is read right after that call. The stop-loss check below reuses
                        // the same variable, and its prefix is read only after that later call.
                        stopGainPrefix = notRise == PriceHelper.PriceCondition.NotRise ? 
                            "≥" : "≤";
                        PriceHelper.CheckOpenStopLossPrice(this.NjnX21Cjuu, 
                            buySell, 0f, restrictPrice, ref notRise,
                            ref stopLossPrice);
                        stopLossPrefix = notRise == PriceHelper.PriceCondition.NotRise ?
                            "≥" : "≤";
                        PriceHelper.CheckTracePrice(this.NjnX21Cjuu, upDown, 0f,
                            objA.Buy, objA.Sell, ref notRise, ref upDownPrice);
                        // The price labels are written on a worker thread that marshals each
                        // update back to the UI dispatcher. The locals captured here are fixed
                        // values from this call, so a later quote does not change what this thread
                        // writes.
                        new Thread(delegate () {
                            double upperLimit;
                            this.jc_Products.Dispatcher.Invoke(new Action(delegate () {
                                this.jc_BuyRadionBtn.Content = "买入" +
                                    (displayPrice > 0f ? String.Format("\t {0:C4}", displayPrice) : null);
                                this.jc_SellRadionBtn.Content = "卖出" +
                                    (displayPrice > 0f ? String.Format("\t {0:C4}", displayPrice) : null);
                            }), new object[0]);
                            // The limit, stop-profit, stop-loss and trace labels are written only
                            // when GetUpperLimit returns a positive value and also sets a positive
                            // upperLimit. Otherwise those labels keep their previous text.
                            if ((PriceHelper.GetUpperLimit(this.NjnX21Cjuu, restrictPrice, 
                                objA.Buy, out upperLimit) > 0f) && (upperLimit > 0.0))
                            {
                                this.jc_Products.Dispatcher.Invoke(new Action(delegate () {
                                    (this.pc_Products.FindName("p_restrictPrice") as Label).Content =
                                        (restrictPrice > 0f) ?
                                            ("\t " + pricePrefix + String.Format("{0:C4}", restrictPrice)) : null;
                                    (this.pc_Products.FindName("p_stopProfitPrice") as Label).Content = 
                                        (stopGainPrice > 0) ?
                                            ("\t " + stopGainPrefix + ((stopGainPrice * 100) <= 10 ?
                                                (stopGainPrice * 100).ToString().Substring(0, 
                                                    ((stopGainPrice * 100).ToString().Length >= 7 ? 7 :
                                                        (stopGainPrice * 100).ToString().Length)) + "%" :
                                                ((stopGainPrice * 100) <= 50 ?
                                                    (stopGainPrice * 100).ToString().Substring(0, 
                                                        ((stopGainPrice * 100).ToString().Length >= 8 ?
                                                        8 : (stopGainPrice * 100).ToString().Length)) + "%" :
                                                    ((stopGainPrice * 100) <= 88 ?
                                                        (stopGainPrice * 100).ToString().Substring(0,
                                                             ((stopGainPrice * 100).ToString().Length >= 9 ?
                                                             9 : (stopGainPrice * 100).ToString().Length)) + "%" :
                                                             (stopGainPrice * 100).ToString().Substring(0,
                                                                ((stopGainPrice * 100).ToString().Length >= 8 ?
                                                                8 : (stopGainPrice * 100).ToString().Length)) + "%")))) : "/";
                                    (this.pc_Products.FindName("p_stopLossPrice") as Label).Content =
                                        (stopLossPrice > 0) ?
                                            ("\t " + stopLossPrefix + ((stopLossPrice * 100) <= 10 ?
                                                (stopLossPrice * 100).ToString().Substring(0, 
                                                    ((stopLossPrice * 100).ToString().Length >= 7 ? 7 :
                                                        (stopLossPrice * 100).ToString().Length)) + "%" :
                                                ((stopLossPrice * 100) <= 50 ?
                                                    (stopLossPrice * 100).ToString().Substring(0, 
                                                        ((stopLossPrice * 100).ToString().Length >= 8 ?
                                                        8 : (stopLossPrice * 100).ToString().Length)) + "%" :
                                                    ((stopLossPrice * 100) <= 88 ?
                                                        (stopLossPrice * 100).ToString().Substring(0,
                                                             ((stopLossPrice * 100).ToString().Length >= 9 ?
                                                             9 : (stopLossPrice * 100).ToString().Length)) + "%" :
                                                             (stopLossPrice * 100).ToString().Substring(0,
                                                                ((stopLossPrice * 100).ToString().Length >= 8 ?
                                                                8 : (stopLossPrice * 100).ToString().Length)) + "%")))) : "/";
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
            if (!string.IsNullOrEmpty(this.NjnX21Cjuu))
            {
                // The flag is cleared while the open-order form is rebuilt for the new direction,
                // so RefreshOpenPrice skips its update during that rebuild. It is set again
                // afterwards so that live quote updates resume.
                this.GKHXfVxj8o = false;
                this.OnOpenProductChanged(null, null);
                this.GKHXfVxj8o = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshOpenPrice()
        {
            int index;
            Thread thread;
            // This is skipped while OnOpenDirectionChecked is recomputing the form, so a quote
            // arriving at the same time does not overwrite the buy and sell captions.
            if (this.GKHXfVxj8o)
            {
                if (this._listSubPriceResult.Count > 0 && !string.IsNullOrEmpty(this.NjnX21Cjuu))
                {
                    // The refresh happens only when the selected symbol is still in PriceList's
                    // symbol list.
                    index = 
                        PriceList.Instance().GetSymbolList().IndexOf(this.NjnX21Cjuu);
                    SubPriceResultObject curSubPriceResult = 
                        PriceList.Instance().GetPrice(this.NjnX21Cjuu);
                    if (index >= 0)
                    {
                        thread = 
                            new Thread(delegate () {
                                if (curSubPriceResult != null)
                                {
                                    // The captions are refreshed only when both sell and buy
                                    // differ from zero by more than float.Epsilon. A quote where
                                    // either side is zero leaves the old captions unchanged.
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
    }
}
