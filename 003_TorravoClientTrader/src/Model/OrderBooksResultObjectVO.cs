/*
 * Converts a list of OrderBookObject records into display rows of this same type, one row per
 * record, in input order. DataProcess reads each record, looks up its symbol in PriceList to get a
 * name and a decimal count, maps enum values to fixed display strings, and formats the price
 * fields. It uses GetTransType and the deal type to decide whether the edit control is shown. The
 * class keeps no state between calls, so DataProcess can be called on any instance. Each row keeps
 * a reference to its source record in RawOrder, so later code can reach fields that were not
 * copied.
 */
using System.Collections.Generic;

using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;

using Torravo.Client.Trader.Util;
using System.Windows;

namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// Plain property bag for the order list. Every property is a simple get/set over its backing
    /// field, and the class raises no change notification, so this class does not push values set
    /// after binding to the view.
    /// </summary>
    public class OrderBooksResultObjectVO  
    {
        #region 变量

        private string _delegateNumber;
        private string _product;
        private string _name;
        private string _direction;
        private int _number;
        /// <summary>
        /// Price-like fields are typed object because DataProcess stores whatever FormatToPrice
        /// returns in them, not a raw number.
        /// </summary>
        private object _delegatePrice;
        private string _openClose;
        private object _checkPrice;
        private object _stopLossPrice;
        private string _tranType;
        private string _clinchDeal;
        private object _price;
        private string _clinchTime;
        /// <summary>
        /// Holds the same list instance as the source record's CancelIds rather than a copy, so a
        /// change made through either is seen by both.
        /// </summary>
        private System.Collections.Generic.List<string> _cancelIds;
        /// <summary>
        /// Typed as Visibility rather than bool so it can be bound straight to a control's
        /// Visibility; DataProcess sets it to Collapsed or Visible.
        /// </summary>
        private Visibility _canUpdateOrder;
        /// <summary>
        /// Reference to the record this row was built from; DataProcess sets it last, after all
        /// derived fields.
        /// </summary>
        private OrderBookObject _rawOrder;
        private string _status;
        private string _cashInOutOpt;
        private object _cashAmount;

        #endregion

        #region 属性
        /// <summary>
        /// 委托编号
        /// </summary>
        public string DelegateNumber
        {
            get
            {
                return this._delegateNumber;
            }
            set
            {
                this._delegateNumber = value;
            }
        }
        /// <summary>
        /// 产品
        /// </summary>
        public string Product
        {
            get
            {
                return this._product;
            }
            set
            {
                this._product = value;
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }
        /// <summary>
        /// 方向
        /// </summary>
        public string Direction
        {
            get
            {
                return this._direction;
            }
            set
            {
                this._direction = value;
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public int Number
        {
            get
            {
                return this._number;
            }
            set
            {
                this._number = value;
            }
        }
        /// <summary>
        /// 委托价格
        /// </summary>
        public object DelegatePrice
        {
            get
            {
                return this._delegatePrice;
            }
            set
            {
                this._delegatePrice = value;
            }
        }
        /// <summary>
        /// 开平
        /// </summary>
        public string OpenClose
        {
            get
            {
                return this._openClose;
            }
            set
            {
                this._openClose = value;
            }
        }
        /// <summary>
        /// 止盈价格
        /// </summary>
        
        public object CheckPrice
        {
            get
            {
                return this._checkPrice;
            }
            set
            {
                this._checkPrice = value;
            }
        }
        /// <summary>
        /// 止损价格
        /// </summary>
        public object StopLossPrice
        {
            get
            {
                return this._stopLossPrice;
            }
            set
            {
                this._stopLossPrice = value;
            }
        }
        /// <summary>
        /// 撤单委托ID
        /// </summary>
        public List<string> CancelIds
        {
            get
            {
                return this._cancelIds;
            }
            set
            {
                this._cancelIds = value;
            }
        }
        /// <summary>
        /// 交易类型
        /// </summary>
        public string TranType
        {
            get
            {
                return this._tranType;
            }
            set
            {
                this._tranType = value;
            }
        }
        /// <summary>
        /// 成交编号
        /// </summary>
        public string ClinchDeal
        {
            get
            {
                return this._clinchDeal;
            }
            set
            {
                this._clinchDeal = value;
            }
        }
        /// <summary>
        /// 成交价格
        /// </summary>
        public object Price 
        {
            get
            {
                return this._price;
            }
            set
            {
                this._price = value;
            }
        }
        /// <summary>
        /// 成交时间
        /// </summary>
        public string ClinchTime
        {
            get
            {
                return this._clinchTime;
            }
            set
            {
                this._clinchTime = value;
            }
        }
        /// <summary>
        /// 是否可以修改委托
        /// </summary>
        public Visibility CanUpdateOrder
        {
            get
            {
                return _canUpdateOrder;
            }
            set
            {
                _canUpdateOrder = value;
            }
        }
        /// <summary>
        /// 原始委托数据
        /// </summary>
        public OrderBookObject RawOrder
        {
            get
            {
                return _rawOrder;
            }
            set
            {
                _rawOrder = value;
            }
        }

        /// <summary>
        /// 委托状态
        /// </summary>
        public string Status
        {
            get
            {
                return _status;
            }

            set
            {  
                    _status = value;          
               
            }
        }

        /// <summary>
        /// Display text set from the order's buy/sell side in DataProcess: a sell gives "入金" and
        /// any other side gives "出金".
        /// </summary>
        public string CashInOutOpt
        {
            get
            {
                return _cashInOutOpt;
            }

            set
            {
                _cashInOutOpt = value;
            }
        }

        /// <summary>
        /// Cash amount from the source record, stored as FormatToData returns it with two decimals.
        /// </summary>
        public object CashAmount
        {
            get
            {
                return _cashAmount;
            }

            set
            {
                _cashAmount = value;
            }
        }

       

        #endregion

        #region 数据转换
        /// <summary>
        /// 委托数据（paltForm）转化为vo变量
        /// </summary>
        /// <param name="lstModel"></param>
        /// <returns></returns> 
        public List<OrderBooksResultObjectVO> DataProcess(List<OrderBookObject> lstModel)
        {
            // Stays null unless the input has at least one record, so callers get null rather than
            // an empty list for null or empty input.
            List<OrderBooksResultObjectVO> _lstQ = null;

            OrderBooksResultObjectVO onModel = null;

            if (lstModel != null && lstModel.Count > 0)
            {
                _lstQ = new List<OrderBooksResultObjectVO>();
                for(int i=0;i<lstModel.Count;i++)
                {
                    onModel = new OrderBooksResultObjectVO();
                       
                    onModel.DelegateNumber = lstModel[i].OrderId;               
                    onModel.Product = lstModel[i].StockSymbol;
                    // One lookup per record, whose result supplies both the display name and the
                    // decimal count used below. It may be null, and the following lines handle
                    // that case.
                    var subPriceResultObject = PriceList.Instance().GetPrice(lstModel[i].StockSymbol);
                    // Null-conditional access leaves Name null instead of throwing when the lookup
                    // returned nothing.
                    onModel.Name = subPriceResultObject?.NameCN; 
                    onModel.ClinchDeal = lstModel[i].TranscationNumber;
                    // Any side other than Sell is treated as a buy, so both Direction and
                    // CashInOutOpt fall to the second pair of strings.
                    if(lstModel[i].BuySell== EBuySell.Sell)
                    {
                        onModel.Direction = "卖出";
                        onModel.CashInOutOpt = "入金";
                    }
                    else
                    {
                        onModel.Direction = "买入";
                        onModel.CashInOutOpt = "出金";
                    }
                    // Likewise, every value other than Open is shown as a close.
                    if(lstModel[i].OpenClose==EOpenClose.Open)
                    {
                        onModel.OpenClose = "建仓";//开仓
                    }
                    else 
                    {
                        onModel.OpenClose = "平仓";
                    }

                    // Four known statuses map to fixed text, and any other status value shows
                    // "未知".
                    if (lstModel[i].Status == EOrderStatus.Canceled)
                    {
                        onModel.Status = "取消";
                    }
                    else if (lstModel[i].Status == EOrderStatus.Completed)
                    {
                        onModel.Status = "完成";
                    }
                    else if (lstModel[i].Status == EOrderStatus.Queue)
                    {
                        onModel.Status = "等待";
                    }
                    else if (lstModel[i].Status == EOrderStatus.Error)
                    {
                        onModel.Status = "拒绝";
                    }
                    else
                    {
                        onModel.Status = "未知";
                    }                  

                    onModel.Number = lstModel[i].Qty;
                    // All four prices use the symbol's DecimalNum, falling back to 2 when the
                    // lookup returned null. For example, a symbol with DecimalNum 3 formats all
                    // four prices with 3 places, while a record whose lookup returned null gets 2.
                    onModel.DelegatePrice = lstModel[i].DelegatePrice.FormatToPrice(subPriceResultObject == null? 2: subPriceResultObject.DecimalNum);
                    onModel.CheckPrice = lstModel[i].StopGainPrice.FormatToPrice(subPriceResultObject == null ? 2 : subPriceResultObject.DecimalNum);
                    onModel.StopLossPrice = lstModel[i].StopLossPrice.FormatToPrice(subPriceResultObject == null ? 2 : subPriceResultObject.DecimalNum);
                    onModel.Price = lstModel[i].Price.FormatToPrice(subPriceResultObject == null ? 2 : subPriceResultObject.DecimalNum);


                    // Trade-type text depends on both fields, because a stop gain/loss order reads
                    // differently when it opens a position.
                    onModel.TranType = GetTransType(lstModel[i].OpenClose,lstModel[i].DealType);
                    onModel.CancelIds = lstModel[i].CancelIds;
                    onModel.ClinchTime = lstModel[i].OrderTime;
                    // Cash amount always uses 2 decimals, whatever the symbol's DecimalNum is.
                    onModel.CashAmount = lstModel[i].CashAmount.FormatToData(2);
                    // Editing is hidden for trace orders and for stop gain/loss orders that open a
                    // position. GetTransType labels those same opening stop gain/loss orders as
                    // limit orders, so a row can read as a limit order yet have no edit control.
                    // Every other combination, including closing stop gain/loss orders, is shown
                    // as editable.
                    if (lstModel[i].DealType==EDealType.TraceOrder ||(lstModel[i].OpenClose == EOpenClose.Open &&lstModel[i].DealType==EDealType.StopGainLossOrder))
                    {
                        onModel.CanUpdateOrder=Visibility.Collapsed;
                    }
                    else
                    {
                        onModel.CanUpdateOrder = Visibility.Visible;
                    }
                    onModel.RawOrder = lstModel[i];
                    _lstQ.Add(onModel);
                }
                return _lstQ;

              
            }
            else
            {
                // Null or empty input returns null, so callers must check before iterating.
                return null;
            }
        }

        /// <summary>
        /// 根据类型获得对应的交易类型描述
        /// </summary>
        /// <param name="openClose"></param>
        /// <param name="dealType"></param>
        /// <returns></returns>
        private string GetTransType(EOpenClose openClose, EDealType dealType)
        {
            // Maps the deal type to fixed display text; openClose matters only for
            // StopGainLossOrder.
            switch (dealType)
            {
                case EDealType.LimitOrder:
                    {
                        return "限价单";
                    }
                case EDealType.MarketOrder:
                    {
                        return "市价单";
                    }
                // Example: Open with StopGainLossOrder returns the same text as LimitOrder, while
                // any other openClose with StopGainLossOrder returns the combined stop gain/loss
                // text.
                case EDealType.StopGainLossOrder:
                    {
                        if(openClose==EOpenClose.Open)
                        {
                            return "限价单";
                        }
                        else
                        { return "止盈/止损单"; }
                    }
                case EDealType.StopGainOrder:
                    {
                        return "止盈单";
                    }
                case EDealType.StopLossOrder:
                    {
                        return "止损单";
                    }
                case EDealType.TraceOrder:
                    {
                        return "破位单";
                    }
                // Deal types not listed return null, which leaves TranType null in the row.
                default:
                    {
                        return null;
                    }
            }
        }

        #endregion
    }
}
