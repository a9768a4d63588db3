using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Torravo.Client.Trader.Netty;
using Common.Netty;
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Windows;
using Torravo.Client.Trader.Model;
using Torravo.Client.Common;
using Torravo.Client.Common.Ctrls;
using Torravo.Client.Trader.Util;
using Torravo.Client.Common.Util;
using Torravo.Client.Common.Ctrls.Table;
using System.Windows.Threading;
using Torravo.Client.Common.Util.zh;
using Torravo.Client.Common.Util.Log;
using Torravo.Client.Trader.Util.Net;
using Torravo.Client.Trader.Controls;

namespace Torravo.Client.Trader.Views.Home
{
    using Common = Torravo.Client.Trader.Util.Common;

    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        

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
            // This field keeps the latest TradeLimit. SetOrderPrice reads it in the TRACE and
            // default branches, so those order prices depend on a capital update having arrived
            // first.
            WrLXm21xhL = oAccountCaptialResult.TradeLimit;
            lab_BTL.Content = Common.FormatToData(oAccountCaptialResult.BODTradeLimit);
            lab_TL.Content = Common.FormatToData(oAccountCaptialResult.TradeLimit);
            lab_TPL.Content = Common.FormatToData(oAccountCaptialResult.TotalPL);
            lab_URPL.Content = Common.FormatToData(oAccountCaptialResult.UnRealPL);
            // Realized P/L is total minus unrealized. For example, 500 total and 120 unrealized
            // shows 380.
            lab_TPL_RPL.Content = Common.FormatToData(oAccountCaptialResult.TotalPL - oAccountCaptialResult.UnRealPL);
            lab_NE.Content = Common.FormatToData(oAccountCaptialResult.NetEquity);
            lab_MM.Content = Common.FormatToData(oAccountCaptialResult.MntMargin);
            lab_FM.Content = Common.FormatToData(oAccountCaptialResult.FrozenMargin);
            // Net funding is deposits minus withdrawals. For example, 10000 deposited and 2500
            // withdrawn shows 7500.
            lab_TD_TW.Content = Common.FormatToData(oAccountCaptialResult.TotalDeposit - oAccountCaptialResult.TotalWithdraw);
            lab_Charge.Content = Common.FormatToData(oAccountCaptialResult.Charges);
            // The risk ratio shows "NA" when maintenance and frozen margin sum to zero. Otherwise
            // RiskRatio is scaled by 100 and suffixed with "%", so 0.125 is formatted from 12.5.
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
            // loop are not in it, so two items with the same AccountId in one batch both get
            // added.
            var oldResult = FLjXknUFBq.ToList();

            result.ForEach(Item =>
            {
                int index = oldResult.FindIndex(obj => obj.AccountId == Item.AccountId);
                // The index came from the snapshot, so it is checked against the live collection's
                // count before it is used to replace a row.
                if (index >= 0 && FLjXknUFBq.Count > 0 && index < FLjXknUFBq.Count)
                {
                    // The selection handler is detached while the row changes, so replacing a row
                    // does not run it. It is reattached right after.
                    this.dg_Position.SelectionChanged -= this.lyByxLJEgb;
                    FLjXknUFBq[index] = Item;
                    this.dg_Position.SelectionChanged += this.lyByxLJEgb;
                }
                else
                {
                    // The handler is detached around the add for the same reason as the replace.
                    this.dg_Position.SelectionChanged -= this.lyByxLJEgb;
                    FLjXknUFBq.Add(Item);
                    this.dg_Position.SelectionChanged += this.lyByxLJEgb;
                }
            });
        }

        /// <summary>
        /// UpdatePosition
        /// </summary>
        /// <param name="result"></param>
        public void UpdateHoldDetailUI(List<HoldDetailGroupObjectVO> result)
        {
            // Any exception ends the whole batch and is dropped without logging, so rows after the
            // failing item are not applied.
            try
            {
                result.ForEach(Item =>
                {
                    // ClinchDeal is the match key. A known deal is replaced in place and an
                    // unknown one is appended.
                    int index = Hn2XHBXr9r.ToList().FindIndex(obj => obj.ClinchDeal == Item.ClinchDeal);
                    if (index < 0)
                    {
                        this.Hn2XHBXr9r.Add(Item);
                    }
                    else
                    {
                        this.Hn2XHBXr9r[index] = Item;
                    }

                    // After each upsert, only the first row that ECU9PFYfYi accepts is removed.
                    // Each incoming item therefore removes at most one row.
                    int index2 = this.Hn2XHBXr9r.ToList().FindIndex(obj => this.ECU9PFYfYi(obj));
                    if (index2 >= 0)
                    {
                        this.Hn2XHBXr9r.RemoveAt(index2);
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
            // This body matches UpdateHoldDetailUI, except that exceptions here are logged.
            try
            {
                result.ForEach(Item =>
                {
                    int index = Hn2XHBXr9r.ToList().FindIndex(obj => obj.ClinchDeal == Item.ClinchDeal);
                    if (index < 0)
                    {
                        this.Hn2XHBXr9r.Add(Item);
                    }
                    else
                    {
                        this.Hn2XHBXr9r[index] = Item;
                    }

                    // As in UpdateHoldDetailUI, at most one row that ECU9PFYfYi accepts is removed
                    // per incoming item.
                    int index2 = this.Hn2XHBXr9r.ToList().FindIndex(obj => this.ECU9PFYfYi(obj));
                    if (index2 >= 0)
                    {
                        this.Hn2XHBXr9r.RemoveAt(index2);
                    }
                });
            }
            catch (Exception e)
            {
                LogHelper.Error("err",e);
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
                // The source is cleared first so the grid rebinds even when the same list instance
                // is passed again.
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
                // list order is left unchanged.
                var asc = lstResult.OrderBy(item => item.ClinchTime).ToList();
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
                // An empty list clears the combo and returns before the template is built, because
                // the template needs a first item.
                if(_products.Count() == 0 )
                {
                    jc_Products.ItemsSource = null;
                    return;
                }

                jc_Products.ItemsSource = _products;
                // Every row uses the template built from the first product's DecimalNum.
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

                // The row is found by StockSymbol among CustomControl's items. Quotes for symbols
                // that are not listed are ignored.
                var _product = CustomControl.Items.Cast<ProductObjectVO>().ToList().Find(Item => Item.StockSymbol == subPriceResultObjectVO.StockSymbol);

                if (_product != null)
                {
                    var index = CustomControl.Items.IndexOf(_product);
                    // The fields are copied into the existing object instead of replacing the row,
                    // so the item keeps its position and selection.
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

                    // The tick labels and the order panel refresh only when the updated row is the
                    // one selected in CustomControl.
                    if (index == CustomControl.SelectedIndex)
                    {
                        tickHigh.Content = _product.High.ToString();
                        tickLow.Content = _product.Low.ToString();

                        HwVaaFCMGg();

                        // The handler is detached while the index is set and then called once
                        // directly with null arguments, so it runs exactly once per update.
                        jc_Products.SelectionChanged -= this.KYIa9quKlC;
                        jc_Products.SelectedIndex = QuotationList.SelectedIndex;
                        jc_Products.SelectionChanged += this.KYIa9quKlC;
                        KYIa9quKlC(null, null);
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
                // bUpdateUI only decides whether the selection handler is detached around the
                // change. The row is added either way.
                if (bUpdateUI)
                {
                    QuotationList.SelectionChanged -= new SelectionChangedEventHandler(this.RwTyLPj6R4);
                }
                _listSubPriceResult.Add(subPriceResultObjectVO);
                if (bUpdateUI)
                {
                    QuotationList.SelectionChanged += new SelectionChangedEventHandler(this.RwTyLPj6R4);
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
                    QuotationList.SelectionChanged -= new SelectionChangedEventHandler(this.RwTyLPj6R4);
                }
                int index = _listSubPriceResult.ToList().FindIndex(item => item.StockSymbol == subPriceResultObjectVO.StockSymbol);
                // A symbol that is not already in the list is ignored here. New symbols go through
                // AddQuotationList.
                if (index != -1)
                {
                    _listSubPriceResult[index] = subPriceResultObjectVO;
                }
                if (bUpdateUI)
                {
                    QuotationList.SelectionChanged += new SelectionChangedEventHandler(this.RwTyLPj6R4);
                }
            }));
        }

        public void UpdateOnePosition(ProductObjectVO _product)
        {
            QuotationList.Dispatcher.Invoke(new Action(() =>
            {
                // Both depth lists are cleared first so levels from the previous product are not
                // left behind.
                nQmap2QfaUnpV.Items.Clear();
                IKP9jAHDkNg.Items.Clear();
                // At most five ask levels are shown. Fewer are shown when the product has fewer.
                for (int i = 0; i < _product.ASK.Count && i < 5; i++)
                {
                    nQmap2QfaUnpV.Items.Add(_product.ASK[i]);
                }
                // At most five bid levels are shown on the same rule.
                for (int j = 0; j < _product.BID.Count && j < 5; j++)
                {
                    IKP9jAHDkNg.Items.Add(_product.BID[j]);
                }
            }));
        }

        public void UpdateMarketPrice(SubPriceResultObject oPrice)
        {
            // Only quotes for the product selected in jc_Products update the market price labels.
            if (oPrice.StockSymbol.Equals(this.jc_Products.SelectedValue)) 
            {
                this.jc_MarketPrice1.Dispatcher.Invoke(new Action(() =>
                {
                        // When this flag is set the Buy price is used, and otherwise the Sell
                        // price.
                        if (JC_hf_JCF_bHh)
                        {
                            USqaHeynjD(oPrice.Buy, this.jc_MarketPrice1);
                        }
                        else
                        {
                            USqaHeynjD(oPrice.Sell, this.jc_MarketPrice1);
                        }

                }));

                this.pc_MarketPrice2.Dispatcher.Invoke(new Action(() =>
                {
                    if (JC_hf_JCF_bHh)
                    {
                        USqaHeynjD(oPrice.Buy, this.pc_MarketPrice2);
                    }
                    else
                    {
                        USqaHeynjD(oPrice.Sell, this.pc_MarketPrice2);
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
                // The list argument is not read. Only msg is shown as a popup.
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
        /// <summary>
        /// If the symbol has no cached price, nothing changes, including the selection.
        /// </summary>
        public void Actions(MakeOrderInfo info)
        {
            var subPriceResult = Common.FindByStockSymbol(info.StockSymbol);
            if (subPriceResult!=null)
            {
                this.tickHigh.Content = Common.FormatToPrice(subPriceResult.High, subPriceResult.DecimalNum);
                this.tickLow.Content = Common.FormatToPrice(subPriceResult.Low, subPriceResult.DecimalNum);
                this.HwVaaFCMGg();

                // The handler is detached while SelectedValue is set and then invoked once
                // explicitly.
                this.jc_Products.SelectionChanged -= this.KYIa9quKlC;

                this.jc_Products.SelectedValue = info.StockSymbol;

                this.jc_Products.SelectionChanged += this.KYIa9quKlC;
                this.KYIa9quKlC(null, null);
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
                CustomControl.SelectionChanged -= this.TRfyYH4CEq;
            }
            PC4XIV5OZ5.Add(item);
            if (bUpdateUI)
            {
                CustomControl.SelectionChanged += this.TRfyYH4CEq;
            }
        }

        /// <summary>
        /// set a CustomControl data by Density item.StockSymbol
        /// </summary>
        /// <param name="item"></param>
        /// <param name="bUpdateUI"></param>
        public void UpDateListCCNotExist(string item, bool bUpdateUI)
        {
            // A symbol with no price is skipped and nothing is added.
            var newItem = Common.GetPrice(item);
            if (newItem == null)
            {
                return;
            }
            PC4XIV5OZ5.Add(newItem);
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
                CustomControl.SelectionChanged -= this.TRfyYH4CEq;
            }
            // index must be within the collection's range, or the assignment throws.
            PC4XIV5OZ5[index] = seletedListItem;
            if (bUpdateUI)
            {
                CustomControl.SelectionChanged += this.TRfyYH4CEq;
            }
        }

        public void SelectFirstRow(SubPriceResultObjectVO selection)
        {
            this.TBUuzNFH8F.Dispatcher.Invoke(new Action(() =>
            {
                

                #region "new PriceInfo"
                // If no price is found, the tick labels keep their old values, but the selection
                // still moves to the symbol.
                var oPrice = PriceList.Instance().GetPrice(selection.StockSymbol);

                if (oPrice != null)
                {
                    this.tickHigh.Content = Common.FormatToPrice(oPrice.High, oPrice.DecimalNum);
                    this.tickLow.Content = Common.FormatToPrice(oPrice.Low, oPrice.DecimalNum);
                }
                
                this.HwVaaFCMGg();
                #endregion

                this.jc_Products.SelectionChanged -= this.KYIa9quKlC;

                this.jc_Products.SelectedValue = selection.StockSymbol;

                this.jc_Products.SelectionChanged += this.KYIa9quKlC;
                this.KYIa9quKlC(null, null);
            }));
        }

        /// <summary>
        /// update jc_numAdjust price
        /// </summary>
        /// <param name="oPrice"></param>
        public void SetOrderPrice(SubPriceResultObject oPrice)
        {
            // Every price starts at Buy. upDownPrice is not changed in any branch, so the trace
            // box always shows Buy.
            float restrictPrice = oPrice.Buy, stopGainPrice = oPrice.Buy, stopLossPrice = oPrice.Buy, upDownPrice= oPrice.Buy;
            float displayPrice = oPrice.Buy;
            string pricePrefix = "^", stopGainPrefix = "^", stopLossPrefix = "^", tracePricePrefix="^";
            switch (wOQHZ3JIhOIu03SKy6)
                {
                case Enum_OrderType.RESTRICTED:
                    // For a limit order the limit, take-profit and stop-loss each apply their own
                    // offset through InverseTick at the product's decimal count.
                    restrictPrice = (float)Common.InverseTick(oPrice.Buy, Offset, oPrice.DecimalNum);
                    stopGainPrice= (float)Common.InverseTick(oPrice.Buy, Offset_OpenImmediateZS, oPrice.DecimalNum);
                    stopLossPrice = (float)Common.InverseTick(oPrice.Buy, Offset_OpenImmediateZY, oPrice.DecimalNum); ;
                    pricePrefix = "^";
                    stopGainPrefix = stopLossPrefix = "^";
                    break;

                case Enum_OrderType.MARKET:
                    // A market order passes offset 0 for its price but keeps the take-profit and
                    // stop-loss offsets.
                    restrictPrice = (float)Common.InverseTick(oPrice.Buy,0, oPrice.DecimalNum);

                    
                    stopGainPrice = (float)Common.InverseTick(oPrice.Buy, Offset_OpenImmediateZS, oPrice.DecimalNum); ;
                    stopLossPrice = (float)Common.InverseTick(oPrice.Buy, Offset_OpenImmediateZY, oPrice.DecimalNum); ;

                    pricePrefix = "^";
                    stopGainPrefix = stopLossPrefix = "^";
                    break;
                case Enum_OrderType.TRACE:
                    #region
                    var boolArr = new bool[] { false, false, false };
                    // The trailing price uses the first nonzero source in this order: the stored
                    // trade limit, then JC_hf_ET5_Txb3, then JC_hf_ET5_Tb3.
                    if (!this.WrLXm21xhL.Equals(0))
                    {
                        displayPrice = oPrice.Buy + this.WrLXm21xhL;
                        tracePricePrefix = "^";
                        boolArr[0] = true;
                    }
                    else if (!JC_hf_ET5_Txb3.Equals(0))
                    {
                        // This value is applied as a fraction of Buy. Buy 100 with 0.02 gives 102.
                        displayPrice = oPrice.Buy + oPrice.Buy * JC_hf_ET5_Txb3;
                        tracePricePrefix = "^";
                        boolArr[1] = true;
                    }
                    else if (!JC_hf_ET5_Tb3.Equals(0))
                    {
                        // This value is read per thousand and subtracted. Buy 100 with 5 gives
                        // 99.5, shown with a "-" prefix.
                        displayPrice = oPrice.Buy - oPrice.Buy * JC_hf_ET5_Tb3/1000;
                        tracePricePrefix = "-";
                        boolArr[2] = true;
                    }
                    else
                    {
                        // This branch is reached only when the stored trade limit is zero, so the
                        // result equals Buy.
                        displayPrice = oPrice.Buy + this.WrLXm21xhL;
                        tracePricePrefix = "^";
                        boolArr[0] = true;
                    }
                    // In trace mode the limit, take-profit and stop-loss all take the trailing
                    // display price.
                    restrictPrice = displayPrice;
                    stopGainPrice = displayPrice;
                    stopLossPrice = displayPrice;
                    break;
                    #endregion
                default:
                    // Other order types use the stored trade limit itself as every price, not the
                    // quote.
                    restrictPrice = displayPrice = this.WrLXm21xhL;

                    stopGainPrice = displayPrice;
                    stopLossPrice = displayPrice;

                    pricePrefix = "^";
                    stopGainPrefix = stopLossPrefix = "^";
                    break;
            }

            // The prices are computed on the caller's thread, and only the control updates are
            // marshalled to the dispatcher.
            this.jc_numAdjust.Dispatcher.Invoke(new Action(() =>
            {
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



                // Both market labels show displayPrice. That is Buy, except in the TRACE and
                // default branches.
                jc_MarketPrice1.Content = displayPrice;
                jc_MarketPrice2.Content = displayPrice;
            }));
        }
        #endregion

    }
}
