/*
 * Turns one server text message into a single-symbol position record for an account. MessageParser
 * splits the message into keyed attributes, and each known key is copied onto its property. Counts
 * are read as integers and average prices as floats, while absent keys leave null or 0.
 */
using System;
using System.Globalization;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// 用户当天持仓明细对象
    /// </summary>
    public class AccountPositionResultObject
    {
        /// <summary>
        /// 股票代码
        /// </summary>
        public string StockSymbol { get; set; }
        /// <summary>
        /// 交易账户
        /// </summary>
        public string AccountId { get; set; }
        /// <summary>
        /// 标识
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// BOD多头持仓数
        /// </summary>
        public int BODLongPosition { get; set; }
        /// <summary>
        /// BOD空头持仓数
        /// </summary>
        public int BODShortPosition { get; set; }
        /// <summary>
        /// 总多头持仓数
        /// </summary>
        public int LongPosition { get; set; }
        /// <summary>
        /// 当日多头持仓均价
        /// </summary>
        public float LongAvgPrice { get; set; }
        /// <summary>
        /// 总空头持仓数
        /// </summary>
        public int ShortPosition { get; set; }
        /// <summary>
        /// 当日空头持仓均价
        /// </summary>
        public float ShortAvgPrice { get; set; }
        /// <summary>
        /// 当日多头卖出量
        /// </summary>
        public int TodayOpenLongQty { get; set; }
        /// <summary>
        /// 当日空头卖出量
        /// </summary>
        public int TodayOpenShortQty { get; set; }

        /// <summary>
        /// Returns null for a null or empty message. Otherwise it returns an object even if no
        /// attribute matched.
        /// </summary>
        public static AccountPositionResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            AccountPositionResultObject oAccountPositionResult = new AccountPositionResultObject();
            // Only the Attributes dictionary of the parsed message is used, looked up by key, so
            // attribute order does not matter and unknown keys are ignored.
            MessageTO oMessageTO = MessageParser.Parse(message, 1);
            if (oMessageTO.Attributes.ContainsKey(EKeys.StockSymbol))
            {
                oAccountPositionResult.StockSymbol = oMessageTO.Attributes[EKeys.StockSymbol];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.AccountId))
            {
                oAccountPositionResult.AccountId = oMessageTO.Attributes[EKeys.AccountId];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.Symbol))
            {
                oAccountPositionResult.Symbol = oMessageTO.Attributes[EKeys.Symbol];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.BODLongPosition))
            {
                // Int32.Parse uses the current culture and throws FormatException on text such as
                // an empty value or a decimal. It throws OverflowException beyond the Int32 range,
                // and either exception leaves Parse without returning anything.
                oAccountPositionResult.BODLongPosition = Int32.Parse(oMessageTO.Attributes[EKeys.BODLongPosition]);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.BODShortPosition))
            {
                oAccountPositionResult.BODShortPosition = Int32.Parse(oMessageTO.Attributes[EKeys.BODShortPosition]);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.LongPosition))
            {
                // LongPosition is stored apart from BODLongPosition; Parse neither derives one
                // from the other nor checks that they agree.
                oAccountPositionResult.LongPosition = Int32.Parse(oMessageTO.Attributes[EKeys.LongPosition]);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.LongAvgPrice))
            {
                // The server writes a dot decimal, so the price is read with the invariant culture.
                oAccountPositionResult.LongAvgPrice = float.Parse(oMessageTO.Attributes[EKeys.LongAvgPrice], CultureInfo.InvariantCulture);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.ShortPosition))
            {
                oAccountPositionResult.ShortPosition = Int32.Parse(oMessageTO.Attributes[EKeys.ShortPosition]);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.ShortAvgPrice))
            {
                // With the invariant culture, 12.50 reads as twelve and a half on any machine;
                // float keeps about seven significant digits, so longer prices may round.
                oAccountPositionResult.ShortAvgPrice = float.Parse(oMessageTO.Attributes[EKeys.ShortAvgPrice], CultureInfo.InvariantCulture);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.TodayOpenLongQty))
            {
                oAccountPositionResult.TodayOpenLongQty = Int32.Parse(oMessageTO.Attributes[EKeys.TodayOpenLongQty]);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.TodayOpenShortQty))
            {
                // TodayOpenShortQty, like the other counts, stays 0 when its key is absent.
                oAccountPositionResult.TodayOpenShortQty = Int32.Parse(oMessageTO.Attributes[EKeys.TodayOpenShortQty]);
            }
            return oAccountPositionResult;
        }
    }
}
