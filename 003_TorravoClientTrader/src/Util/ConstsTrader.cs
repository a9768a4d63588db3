/*
 * Shared constants for the client trader: configuration file names, skin names, order direction
 * and type labels, tab and menu command keys, cash page addresses, reconnect limits and connection
 * status codes. Being const, each value is compiled into the code that uses it, so changing one
 * means rebuilding every assembly that reads it.
 */
namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// Every member is a public const, so callers read values through the class name and never need
    /// an instance.
    /// </summary>
    public class ConstsTrader
    {
        public const string AppConfigFilename = "config.xml";

        public const string SymbolConfigFilename = "symbols.xml";

        public const string SKIN_BLACK = "Black";

        public const string SKIN_ORANGE = "Orange";

        public const string SKIN_YELLOW = "Yellow";

        /// <summary>
        /// These two are plain ASCII keys, kept separate from the display labels that follow.
        /// </summary>
        public const string TYPE_SHORT = "short";

        public const string TYPE_LONG = "long";

        public const string INSTRUCTIONS_SHORT = "卖出";

        public const string INSTRUCTIONS_LONG = "买入";

        public const string INSTRUCTIONS_UP = "追涨";

        public const string INSTRUCTIONS_DOWN = "追跌";

        public const string TYPE_CLOSE = "平仓";

        public const string TYPE_OPEN = "建仓";

        public const string EDEALTYPE_MARKETORDER = "市价单";

        public const string EDEALTYPE_LIMITORDER = "限价单";

        public const string EDEALTYPE_STOPGAINORDER = "止盈单";

        public const string EDEALTYPE_STOPLOSSORDER = "止损单";

        public const string EDEALTYPE_STOPGAINLOSSORDER = "止盈/止损单";

        public const string EDEALTYPE_TRACEORDER = "破位单";

        public const string TAB_CLINCHDETAIL = "ClinchDetail";

        public const string TAB_ENTRUSTTRADING = "EntrustTrading";

        public const string TAB_ALERTPRICE = "AlertPrice";

        /// <summary>
        /// Unlike the three TAB_ keys above, these two tab values are Chinese display text rather
        /// than English keys.
        /// </summary>
        public const string TAB_PRICECONFIG = "行情预警";

        public const string TAB_ACCOUNTCONFIG = "风险预警";

        public const string TYPE_RISK = "风险率";

        public const string TYPE_CURRENTINTEREST = "当前权益";

        public const string TYPE_PROFITLOSS = "盈亏";

        public const string TOOL_CALC = "Calc";

        public const string TOOL_ANNOUNCEMENT = "Announcement";

        public const string SYSTEM_EXIT = "Exit";

        public const string SYSTEM_CHGPASSWORD = "ChgPassWord";

        public const string HELP_UPDATE = "Update";

        public const string HELP_MANUAL = "UserManual";

        public const string CASH_ABCCash = "ABCCash";

        public const string CASH_ABCSign = "ABCSign";

        public const string CASH_ABCUnSign = "ABCUnSign";

        public const string CASH_Simulation = "SimCash";

        public const string QuotationList = "List";

        public const string QuotationCustom = "Custom";

        /// <summary>
        /// All three cash page addresses share one host, port and path prefix, so moving the
        /// gateway means editing each of them.
        /// </summary>
        public const string CASH_ABCCashInOutURL = "https://bankgateway.example:28080/ABCBankUI/Client/DepositWithdraw.aspx";

        public const string CASH_ABCSignURL = "https://bankgateway.example:28080/ABCBankUI/Client/ClientSign.aspx";

        public const string CASH_ABCUnSignURL = "https://bankgateway.example:28080/ABCBankUI/Client/ClientSignOff.aspx";

        public const int ReconnectCount = 10;

        public const int ReconnectMaxIntervel = 30;

        /// <summary>
        /// The status codes run 1 to 3 with no 0, so an int left at its default matches none of
        /// them.
        /// </summary>
        public const int ConnStatus_Connected = 1;

        public const int ConnStatus_Disconnected = 2;

        public const int ConnStatus_Reconnecting = 3;
    }
}
