/*
 * Names the integer tags under which account, position and capital values sit in a parsed
 * message's Attributes. They are const, so their values are copied into each assembly that uses
 * them, and a changed tag takes effect there only after that assembly is rebuilt.
 */
namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Attribute tags of the account replies (GetMoreAcctInfo, ACCT_ and ACCTPOS_). The account,
    /// user and symbol take the tags the other messages give them (10, 13, 0).
    /// </summary>
    public static class EKeys
    {
        /// <summary>
        /// There are two symbol tags, 0 and 55, and they are different keys.
        /// </summary>
        public const int StockSymbol = 0;
        public const int AccountId = 10;
        public const int UserId = 13;
        public const int Symbol = 55;

        /// <summary>
        /// Tags 1001 to 1013 hold account and user details.
        /// </summary>
        public const int AccountName = 1001;
        public const int MarginType = 1002;
        public const int ClientClass = 1003;
        public const int Margin = 1004;
        public const int DayTelephone = 1005;
        public const int Mobile = 1006;
        public const int HomeTelphone = 1007;
        public const int PMERole = 1008;
        public const int AccountRole = 1009;
        public const int AccountMaster = 1010;
        public const int UserName = 1011;
        public const int BrokerId = 1012;
        public const int CompanyCode = 1013;

        /// <summary>
        /// Tags 1101 to 1108 hold position quantities and average prices. They are named like the
        /// AccountPositionResultObject properties that the position grid reads.
        /// </summary>
        public const int BODLongPosition = 1101;
        public const int BODShortPosition = 1102;
        public const int LongPosition = 1103;
        public const int LongAvgPrice = 1104;
        public const int ShortPosition = 1105;
        public const int ShortAvgPrice = 1106;
        public const int TodayOpenLongQty = 1107;
        public const int TodayOpenShortQty = 1108;

        /// <summary>
        /// Tags 1201 to 1218 hold the capital figures. AccountCaptialResultObject.Parse reads all
        /// of them, 1216 as an integer and the rest as floats.
        /// </summary>
        public const int Balance = 1201;
        public const int TradeLimit = 1202;
        public const int BODTradeLimit = 1203;
        public const int TotalPL = 1204;
        public const int UnRealPL = 1205;
        public const int NetEquity = 1206;
        public const int MntMargin = 1207;
        public const int FrozenMargin = 1208;
        public const int TotalDeposit = 1209;
        public const int TotalWithdraw = 1210;
        public const int Charges = 1211;
        public const int RiskRatio = 1212;
        public const int CurrentMarket = 1213;
        public const int HoldingProfits = 1214;
        public const int StockValue = 1215;
        public const int AccountType = 1216;
        public const int RiskControlCreditRatio = 1217;
        public const int ProfitTakingCreditRatio = 1218;
    }
}
