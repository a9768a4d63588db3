/*
 * These model classes carry client messages. Balance report rows, their list wrapper and
 * connection status objects only hold values. CalcFeeObject and BOCResignSubObject turn their
 * properties into a request string when ToString is called. Each call builds a new MessageTO and
 * hands it to MessageComposer.Compose. BOCResignResultObject goes the other way: Parse reads
 * numbered attributes from a message string into properties. No object here shares state with
 * another, so callers just set properties and then call ToString, or call Parse.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Holds one member's balance figures exactly as assigned. Nothing is derived here:
    /// CurrentBalance is stored as given, not computed from LastBalance, Deposit, Withdraw or PL.
    /// No setter validates, so negative values, NaN or a default DateTime are kept unchanged.
    /// Amounts are double, so decimal values such as 0.1 are held as the nearest binary fraction.
    /// </summary>
    public class BalanceReportObject
    {
        private string memberCode;
        private DateTime date;
        private double lastBalance;
        private double deposit;
        private double withdraw;
        private double adjust;
        private double depositWithdrawCharge;
        private double pl;
        private double currentBalance;
        private double floatPL;
        private double marginAvailable;
        private double marginUsed;
        private double commission;
        private double exchangeFee;
        private double settleCharge;
        private double chargeMember;
        private double chargeSum;
        private double interest;
        private double interestMember;
        private double interestSum;
        /// <summary>
        /// These three are strings, unlike the numeric properties with similar names. The class
        /// keeps no link between MarginAvailable and MarginAvailableMember, or between the other
        /// pairs, so each must be set on its own.
        /// </summary>
        private string marginAvailableMember;
        private string marginUsedMember;
        private string adjustMember;

        public string MemberCode
        {
            get
            {
                return this.memberCode;
            }
            set
            {
                this.memberCode = value;
            }
        }

        public DateTime Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
            }
        }

        public double LastBalance
        {
            get
            {
                return this.lastBalance;
            }
            set
            {
                this.lastBalance = value;
            }
        }

        public double Deposit
        {
            get
            {
                return this.deposit;
            }
            set
            {
                this.deposit = value;
            }
        }

        public double Withdraw
        {
            get
            {
                return this.withdraw;
            }
            set
            {
                this.withdraw = value;
            }
        }

        public double Adjust
        {
            get
            {
                return this.adjust;
            }
            set
            {
                this.adjust = value;
            }
        }

        public double DepositWithdrawCharge
        {
            get
            {
                return this.depositWithdrawCharge;
            }
            set
            {
                this.depositWithdrawCharge = value;
            }
        }

        public double PL
        {
            get
            {
                return this.pl;
            }
            set
            {
                this.pl = value;
            }
        }

        public double CurrentBalance
        {
            get
            {
                return this.currentBalance;
            }
            set
            {
                this.currentBalance = value;
            }
        }

        public double FloatPL
        {
            get
            {
                return this.floatPL;
            }
            set
            {
                this.floatPL = value;
            }
        }

        public double MarginAvailable
        {
            get
            {
                return this.marginAvailable;
            }
            set
            {
                this.marginAvailable = value;
            }
        }

        public double MarginUsed
        {
            get
            {
                return this.marginUsed;
            }
            set
            {
                this.marginUsed = value;
            }
        }

        public double Commission
        {
            get
            {
                return this.commission;
            }
            set
            {
                this.commission = value;
            }
        }

        public double ExchangeFee
        {
            get
            {
                return this.exchangeFee;
            }
            set
            {
                this.exchangeFee = value;
            }
        }

        public double SettleCharge
        {
            get
            {
                return this.settleCharge;
            }
            set
            {
                this.settleCharge = value;
            }
        }

        public double ChargeMember
        {
            get
            {
                return this.chargeMember;
            }
            set
            {
                this.chargeMember = value;
            }
        }

        public double ChargeSum
        {
            get
            {
                return this.chargeSum;
            }
            set
            {
                this.chargeSum = value;
            }
        }

        public double Interest
        {
            get
            {
                return this.interest;
            }
            set
            {
                this.interest = value;
            }
        }

        public double InterestMember
        {
            get
            {
                return this.interestMember;
            }
            set
            {
                this.interestMember = value;
            }
        }

        public double InterestSum
        {
            get
            {
                return this.interestSum;
            }
            set
            {
                this.interestSum = value;
            }
        }

        public string MarginAvailableMember
        {
            get
            {
                return this.marginAvailableMember;
            }
            set
            {
                this.marginAvailableMember = value;
            }
        }

        public string MarginUsedMember
        {
            get
            {
                return this.marginUsedMember;
            }
            set
            {
                this.marginUsedMember = value;
            }
        }

        public string AdjustMember
        {
            get
            {
                return this.adjustMember;
            }
            set
            {
                this.adjustMember = value;
            }
        }
    }

    /// <summary>
    /// Wraps a list of balance rows. ClientBalance starts null rather than empty, so a caller must
    /// assign a list before adding rows or enumerating it.
    /// </summary>
    public class BalanceListReportObject
    {
        private List<BalanceReportObject> clientBalance;

        public List<BalanceReportObject> ClientBalance
        {
            get
            {
                return this.clientBalance;
            }
            set
            {
                this.clientBalance = value;
            }
        }
    }

    /// <summary>
    /// Pairs a server string with a connection event. Event defaults to Connected, the enum's first
    /// member with value 0, so a newly created object reports Connected until Event is set.
    /// </summary>
    public class ConnectionStatusObject
    {
        /// <summary>
        /// Connected is 0 and Disconnected is 1, so any stored or compared numeric value depends on
        /// this member order.
        /// </summary>
        public enum ConnectionEvent
        {
            Connected,
            Disconnected
        }

        private string server;
        private ConnectionStatusObject.ConnectionEvent connectionEvent;

        public string Server
        {
            get
            {
                return this.server;
            }
            set
            {
                this.server = value;
            }
        }

        public ConnectionStatusObject.ConnectionEvent Event
        {
            get
            {
                return this.connectionEvent;
            }
            set
            {
                this.connectionEvent = value;
            }
        }
    }

    /// <summary>
    /// Request for a fee calculation. Each property maps to one numbered attribute in ToString, and
    /// nothing is checked before sending: a zero Qty or a null Memo is passed on as it is.
    /// </summary>
    public class CalcFeeObject
    {
        private string stockSymbol;
        /// <summary>
        /// The price is a float, so it has about seven significant digits; 123456.789f is stored as
        /// 123456.7890625.
        /// </summary>
        private float limitedPrice;
        private int qty;
        private string accountId;
        private int orderType;
        private string memo;
        private string optFlag;

        public string StockSymbol
        {
            get
            {
                return this.stockSymbol;
            }
            set
            {
                this.stockSymbol = value;
            }
        }

        public float LimitedPrice
        {
            get
            {
                return this.limitedPrice;
            }
            set
            {
                this.limitedPrice = value;
            }
        }

        public int Qty
        {
            get
            {
                return this.qty;
            }
            set
            {
                this.qty = value;
            }
        }

        public string AccountId
        {
            get
            {
                return this.accountId;
            }
            set
            {
                this.accountId = value;
            }
        }

        public int OrderType
        {
            get
            {
                return this.orderType;
            }
            set
            {
                this.orderType = value;
            }
        }

        public string Memo
        {
            get
            {
                return this.memo;
            }
            set
            {
                this.memo = value;
            }
        }

        public string OptFlag
        {
            get
            {
                return this.optFlag;
            }
            set
            {
                this.optFlag = value;
            }
        }

        /// <summary>
        /// Builds the outgoing request text rather than a debug description. The command is "ORD"
        /// with the single argument "calculate". Attributes are keyed by number: 0 symbol, 3 price,
        /// 4 quantity, 10 account, 11 order type, 74 memo and 400 flag. A new MessageTO is built on
        /// every call, so repeated calls do not add attributes twice.
        /// </summary>
        public override string ToString()
        {
            MessageTO messageTO = new MessageTO();
            messageTO.Command = "ORD";
            messageTO.Arguments = new List<string>();
            messageTO.Arguments.Add("calculate");
            // Dictionary.Add throws on a repeated key, so every key added below must stay
            // distinct. Null values are allowed for the string properties, because only keys must
            // be non-null.
            messageTO.Attributes = new Dictionary<int, string>();
            messageTO.Attributes.Add(0, this.StockSymbol);
            // Written with the invariant culture, so 12.5 is "12.5" whatever the locale. Float
            // precision limits the price:
            // 10.1f is stored as about 10.1000004, although the default short format still prints
            // "10.1".
            messageTO.Attributes.Add(3, this.LimitedPrice.ToString(CultureInfo.InvariantCulture));
            // Qty and OrderType are formatted with the current culture, unlike the price, which
            // uses the invariant culture.
            messageTO.Attributes.Add(4, this.Qty.ToString());
            messageTO.Attributes.Add(10, this.AccountId);
            messageTO.Attributes.Add(11, this.OrderType.ToString());
            messageTO.Attributes.Add(74, this.Memo);
            messageTO.Attributes.Add(400, this.OptFlag);
            return MessageComposer.Compose(messageTO);
        }
    }

    /// <summary>
    /// Request to open a resign subscription for one account, identified by Handle.
    /// </summary>
    public class BOCResignSubObject
    {
        private string handle;
        private string accountId;

        public string Handle
        {
            get
            {
                return this.handle;
            }
            set
            {
                this.handle = value;
            }
        }

        public string AccountId
        {
            get
            {
                return this.accountId;
            }
            set
            {
                this.accountId = value;
            }
        }

        /// <summary>
        /// Sends arguments only and sets no attributes. For example, Handle "h1" and AccountId
        /// "A100" produce the arguments open, h1, RESIGN_A100, mode and both, in that order.
        /// </summary>
        public override string ToString()
        {
            MessageTO messageTO = new MessageTO();
            messageTO.Command = "ADDS";
            messageTO.Arguments = new List<string>();
            messageTO.Arguments.Add("open");
            messageTO.Arguments.Add(this.Handle);
            // String concatenation treats a null AccountId as empty, so a missing account gives
            // "RESIGN_" instead of throwing.
            messageTO.Arguments.Add("RESIGN_" + this.AccountId);
            messageTO.Arguments.Add("mode");
            messageTO.Arguments.Add("both");
            return MessageComposer.Compose(messageTO);
        }
    }

    /// <summary>
    /// Result of a resign request, normally filled by Parse. Properties that Parse does not find
    /// keep their defaults: 0 for the integers and null for the strings.
    /// </summary>
    public class BOCResignResultObject
    {
        private string accountId;
        private int status;
        private int errorCode;
        private string errorMessage;
        private string reference;

        public string AccountId
        {
            get
            {
                return this.accountId;
            }
            set
            {
                this.accountId = value;
            }
        }

        public int Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public int ErrorCode
        {
            get
            {
                return this.errorCode;
            }
            set
            {
                this.errorCode = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
            set
            {
                this.errorMessage = value;
            }
        }

        public string Ref
        {
            get
            {
                return this.reference;
            }
            set
            {
                this.reference = value;
            }
        }

        /// <summary>
        /// Returns null for a null or empty message and never throws on those inputs. Any other
        /// text is parsed with MessageParser.Parse using the argument 1, and a new object is always
        /// returned. Each property is copied only when its numbered attribute is present: 10
        /// account, 5 status, 39 error code, 25 error message and 487 reference. So a message with
        /// only attribute 10 gives Status 0 and ErrorCode 0. The ContainsKey checks keep an absent
        /// key from throwing KeyNotFoundException.
        /// </summary>
        public static BOCResignResultObject Parse(string message)
        {
            BOCResignResultObject result;
            if (string.IsNullOrEmpty(message))
            {
                result = null;
            }
            else
            {
                BOCResignResultObject bOCResignResultObject = new BOCResignResultObject();
                MessageTO messageTO = MessageParser.Parse(message, 1);
                if (messageTO.Attributes.ContainsKey(10))
                {
                    bOCResignResultObject.AccountId = messageTO.Attributes[10];
                }
                if (messageTO.Attributes.ContainsKey(5))
                {
                    // int.Parse uses the current culture and throws on bad input. "3" gives 3,
                    // "abc" throws FormatException, and "99999999999" throws OverflowException,
                    // which leaves Parse without returning a result.
                    bOCResignResultObject.Status = int.Parse(messageTO.Attributes[5]);
                }
                if (messageTO.Attributes.ContainsKey(39))
                {
                    // The error code is parsed the same way as the status, so a non-numeric or
                    // out-of-range value in attribute 39 also ends Parse with an exception.
                    bOCResignResultObject.ErrorCode = int.Parse(messageTO.Attributes[39]);
                }
                if (messageTO.Attributes.ContainsKey(25))
                {
                    bOCResignResultObject.ErrorMessage = messageTO.Attributes[25];
                }
                if (messageTO.Attributes.ContainsKey(487))
                {
                    bOCResignResultObject.Ref = messageTO.Attributes[487];
                }
                result = bOCResignResultObject;
            }
            return result;
        }
    }
}
