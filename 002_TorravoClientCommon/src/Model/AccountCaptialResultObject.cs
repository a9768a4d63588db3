/*
 * Builds an account-capital object from one service message. MessageParser splits the text into
 * tagged attributes, and Parse copies each EKeys tag it knows into the matching property.
 * AccountId is read as text and AccountType as an integer; every other figure goes through Figure
 * as a float.
 */
using System;
using System.Globalization;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// The account's capital, the ITS "ACCT_" image. Every figure is optional; a missing one
    /// stays 0.
    /// </summary>
    public class AccountCaptialResultObject
    {
        public string AccountId { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public float Balance { get; set; }
        /// <summary>
        /// 可用资金
        /// </summary>
        public float TradeLimit { get; set; }
        public float BODTradeLimit { get; set; }
        public float TotalPL { get; set; }
        /// <summary>
        /// 浮动盈亏
        /// </summary>
        public float UnRealPL { get; set; }
        public float NetEquity { get; set; }
        /// <summary>
        /// 占用保证金
        /// </summary>
        public float MntMargin { get; set; }
        public float FrozenMargin { get; set; }
        public float TotalDeposit { get; set; }
        public float TotalWithdraw { get; set; }
        public float Charges { get; set; }
        /// <summary>
        /// 风险率, a share: 0.125 is 12.5 %
        /// </summary>
        public float RiskRatio { get; set; }
        public float CurrentMarket { get; set; }
        public float HoldingProfits { get; set; }
        public float StockValue { get; set; }
        /// <summary>
        /// AccountType (tag 1216) is the only integer among the capital tags, so Parse reads it
        /// without Figure.
        /// </summary>
        public int AccountType { get; set; }
        public float RiskControlCreditRatio { get; set; }
        public float ProfitTakingCreditRatio { get; set; }

        /// <summary>
        /// Returns null for a null or empty message rather than an all-zero object, so a caller can
        /// tell "no reply" apart from "a reply with no figures".
        /// </summary>
        public static AccountCaptialResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            AccountCaptialResultObject o = new AccountCaptialResultObject();
            MessageTO m = MessageParser.Parse(message, 1);
            if (m.Attributes.ContainsKey(EKeys.AccountId))
            {
                // A missing AccountId stays null.
                o.AccountId = m.Attributes[EKeys.AccountId];
            }
            if (m.Attributes.ContainsKey(EKeys.AccountType))
            {
                // Int32.Parse throws FormatException when the value is not a whole number, such as
                // "1.0". The exception leaves Parse, so no object is returned for that reply.
                o.AccountType = Int32.Parse(m.Attributes[EKeys.AccountType]);
            }
            o.Balance = Figure(m, EKeys.Balance);
            o.TradeLimit = Figure(m, EKeys.TradeLimit);
            o.BODTradeLimit = Figure(m, EKeys.BODTradeLimit);
            o.TotalPL = Figure(m, EKeys.TotalPL);
            o.UnRealPL = Figure(m, EKeys.UnRealPL);
            o.NetEquity = Figure(m, EKeys.NetEquity);
            o.MntMargin = Figure(m, EKeys.MntMargin);
            o.FrozenMargin = Figure(m, EKeys.FrozenMargin);
            o.TotalDeposit = Figure(m, EKeys.TotalDeposit);
            o.TotalWithdraw = Figure(m, EKeys.TotalWithdraw);
            o.Charges = Figure(m, EKeys.Charges);
            o.RiskRatio = Figure(m, EKeys.RiskRatio);
            o.CurrentMarket = Figure(m, EKeys.CurrentMarket);
            o.HoldingProfits = Figure(m, EKeys.HoldingProfits);
            o.StockValue = Figure(m, EKeys.StockValue);
            o.RiskControlCreditRatio = Figure(m, EKeys.RiskControlCreditRatio);
            o.ProfitTakingCreditRatio = Figure(m, EKeys.ProfitTakingCreditRatio);
            return o;
        }

        /// <summary>
        /// float.Parse reads the dot decimal with the invariant culture, like the sibling parsers.
        /// </summary>
        private static float Figure(MessageTO m, int tag)
        {
            // A present tag must read as an invariant-culture number: "1234.5" gives 1234.5 on any
            // machine. An empty or non-numeric value throws FormatException; only an absent tag
            // yields 0.
            return m.Attributes.ContainsKey(tag) ? float.Parse(m.Attributes[tag], CultureInfo.InvariantCulture) : 0f;
        }
    }
}
