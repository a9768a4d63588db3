/*
 * Keeps one process-wide cache of the latest quote for each symbol, with a rolling history of up
 * to 200 points and red or green colours for up and down moves. AddPrice is the only writer: it
 * finds or creates the symbol's entry, decides whether the quote differs from the one stored, and
 * only then computes the change from the close, sets the colours, stores the quote and appends a
 * history point. GetPrice, GetList and GetSymbolList read the cache, and ClearPrice empties it.
 * Every access to the dictionary goes through the one lock object.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Reflection;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Common.Util
{
    public class PriceList
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Created when the type is initialised; the constructor is private, so Instance always
        /// returns this object.
        /// </summary>
        private static PriceList _instance = new PriceList();
        private object _lock;
        /// <summary>
        /// 保存品种的价格
        /// </summary>
        private Dictionary<string, PriceEntry> _dictList;

        private PriceList()
        {
            _lock = new object();
            _dictList = new Dictionary<string, PriceEntry>();
        }

        public static PriceList Instance()
        {
            return _instance;
        }

        /// <summary>
        /// 添加价格
        /// </summary>
        public SubPriceResultObject AddPrice(SubPriceResultObject oPrice)
        {
            // A null quote returns null and leaves the cache untouched.
            if (oPrice == null)
            {
                return null;
            }

            PriceEntry unit = null;
            // The lookup, the change of the entry and its write-back all hold the lock, so two
            // threads updating one symbol cannot interleave.
            lock (_lock)
            {
                if (_dictList.ContainsKey(oPrice.StockSymbol))
                {
                    unit = _dictList[oPrice.StockSymbol];
                }
                else
                {
                    // A new entry is stored only at the write-back below, and since its Current is
                    // null it always counts as changed.
                    unit = new PriceEntry();
                }

                // A quote is unchanged only if its update time and both buy and sell match the
                // stored ones. Then nothing is stored, and ChangeNum, ChangeRate and the colours
                // are not computed for it.
                if (oPrice.UpdateTime == unit.UpdateTime && unit.Current != null &&
                        (oPrice.Buy == unit.Current.Buy && oPrice.Sell == unit.Current.Sell))
                {
                    oPrice.IsUpdateTimeChanged = false;
                }
                else
                {
                    oPrice.IsUpdateTimeChanged = true;
                }

                if (oPrice.IsUpdateTimeChanged)
                {
                    // The change is measured from the mid price. For example, buy 101 and sell 103
                    // with close 100 give 102 - 100 = 2, and a rate of 0.02. A close of 0 leaves
                    // ChangeRate unset.
                    oPrice.ChangeNum = (oPrice.Buy + oPrice.Sell) / 2 - oPrice.ClosePrice;
                    if (oPrice.ClosePrice != 0)
                    {
                        oPrice.ChangeRate = oPrice.ChangeNum / oPrice.ClosePrice;
                    }

                    // The first quote of a symbol, and the first after ClearPrice, shows both
                    // sides in red.
                    if (unit.Instance == null)
                    {
                        oPrice.BuyColor = SubPriceResultObject.PriceColor.Red;
                        oPrice.SellColor = SubPriceResultObject.PriceColor.Red;
                        oPrice.IsUpdateTimeChanged = true;
                    }
                    else
                    {
                        // A rise is red and a fall is green. An equal price keeps the previous
                        // colour, so buy 1.20 → 1.19 turns green and stays green at 1.19.
                        if (oPrice.Buy > unit.Current.Buy)
                        {
                            oPrice.BuyColor = SubPriceResultObject.PriceColor.Red;
                        }
                        else if (oPrice.Buy < unit.Current.Buy)
                        {
                            oPrice.BuyColor = SubPriceResultObject.PriceColor.Green;
                        }
                        else
                        {
                            oPrice.BuyColor = unit.BuyColor;
                        }

                        if (oPrice.Sell > unit.Current.Sell)
                        {
                            oPrice.SellColor = SubPriceResultObject.PriceColor.Red;
                        }
                        else if (oPrice.Sell < unit.Current.Sell)
                        {
                            oPrice.SellColor = SubPriceResultObject.PriceColor.Green;
                        }
                        else
                        {
                            oPrice.SellColor = unit.SellColor;
                        }
                    }

                    // The stored object is the caller's own reference, so later changes to it are
                    // visible through GetPrice.
                    unit.Instance = oPrice;

                    if (unit.Current == null)
                    {
                        unit.Current = new PriceUnit();
                    }
                    unit.Current.Buy = oPrice.Buy;
                    unit.Current.Sell = oPrice.Sell;
                    unit.BuyColor = oPrice.BuyColor;
                    unit.SellColor = oPrice.SellColor;
                    unit.UpdateTime = oPrice.UpdateTime;

                    if (unit.ListPrice == null)
                    {
                        unit.ListPrice = new List<PriceUnit>();
                    }

                    // The history point is stamped with the local clock at insertion, not with the
                    // quote's update time.
                    PriceUnit elem = new PriceUnit();
                    elem.Buy = oPrice.Buy;
                    elem.Sell = oPrice.Sell;
                    elem.Middle = (oPrice.Buy + oPrice.Sell) / 2;
                    elem.Time = DateTime.Now;
                    unit.ListPrice.Add(elem);
                    // Once a 201st point is added, the oldest is dropped, so the history holds at
                    // most 200 points.
                    if (unit.ListPrice.Count > 200)
                    {
                        unit.ListPrice.RemoveAt(0);
                    }

                    // This write-back is what stores newly created entries.
                    _dictList[oPrice.StockSymbol] = unit;
                }
            }

            return oPrice;
        }

        /// <summary>
        /// 根据品种名获取最近的价格信息
        /// </summary>
        public SubPriceResultObject GetPrice(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return null;
            }

            // Reads under the lock, as AddPrice may be writing.
            lock (_lock)
            {
                if (_dictList.ContainsKey(symbol))
                {
                    // Returns the stored object itself, not a copy.
                    return _dictList[symbol].Instance;
                }
            }

            return null;
        }

        /// <summary>
        /// 清除价格
        /// </summary>
        public void ClearPrice()
        {
            lock (_lock)
            {
                _dictList.Clear();
            }
        }

        /// <summary>
        /// 根据品种名获取历史价格
        /// </summary>
        public List<PriceUnit> GetList(string symbol)
        {
            // A null symbol throws here, unlike in GetPrice. The list returned is a copy of the
            // history taken under the lock, so a new quote cannot change it while it is read.
            lock (_lock)
            {
                // An unknown symbol gives null rather than an empty list.
                if (!_dictList.ContainsKey(symbol))
                {
                    return null;
                }

                // The copy shares its PriceUnit items with the cache, but AddPrice never changes a
                // point after adding it.
                return new List<PriceUnit>(_dictList[symbol].ListPrice);
            }
        }

        /// <summary>
        /// 获取保存的所有品种
        /// </summary>
        public List<string> GetSymbolList()
        {
            // The keys are copied under the lock, so the caller can iterate the result while
            // quotes keep arriving.
            List<string> list = new List<string>();
            lock (_lock)
            {
                foreach (KeyValuePair<string, PriceEntry> kvp in _dictList)
                {
                    list.Add(kvp.Key);
                }
            }

            return list;
        }

        /// <summary>
        /// Used both for an entry's current buy and sell, where Middle and Time stay unset, and for
        /// history points.
        /// </summary>
        public class PriceUnit
        {
            public float Buy { get; set; }
            public float Sell { get; set; }
            public float Middle { get; set; }
            public DateTime Time { get; set; }
        }

        private class PriceEntry
        {
            /// <summary>
            /// 最近的价格信息
            /// </summary>
            public SubPriceResultObject Instance { get; set; }

            /// <summary>
            /// 当前价格
            /// </summary>
            public PriceUnit Current { get; set; }

            /// <summary>
            /// 保存历史价格
            /// </summary>
            public List<PriceUnit> ListPrice { get; set; }
            /// <summary>
            /// These hold the last colours, so an unchanged side can carry its colour forward.
            /// </summary>
            public SubPriceResultObject.PriceColor BuyColor { get; set; }
            public SubPriceResultObject.PriceColor SellColor { get; set; }
            /// <summary>
            /// Compared with the incoming update time as text, so the two must match exactly for a
            /// quote to count as unchanged.
            /// </summary>
            public string UpdateTime { get; set; }
        }
    }
}
