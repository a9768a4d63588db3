/*
 * Plain data holders with no logic. The list wrapper is what ReportService fills when it
 * deserializes the open-position report, and each row holds one position's codes, quantities,
 * prices and dates. Json.NET writes into the public properties, each backed by one field.
 */
using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// 为客户端持仓Grid绑定的数据源对象
    /// </summary>
    public class OpenPositionReportObject
    {
        /// <summary>
        /// Nothing here sets defaults, so strings stay null and numbers stay zero for any value the
        /// JSON does not carry.
        /// </summary>
        private string _membercode;
        private string _membername;
        private string _branch;
        private string _orderno;
        private string _productcode;
        private string _productname;
        /// <summary>
        /// OperationType, FOOrderType and DealType stay raw integer codes; this class maps none of
        /// them to names.
        /// </summary>
        private int _operationtype;
        private int _folrder;
        private int _dealtype;
        private int _bs;
        private int _bqty;
        private int _sqty;
        /// <summary>
        /// Prices, P/L, charges, interest and margin use float, which keeps about seven significant
        /// digits, so larger amounts lose their lowest decimals.
        /// </summary>
        private float _openpositionprice;
        private float _holdpositionprice;
        private float _currentprice;
        private float _stoplossprice;
        private float _stopprofitprice;
        private float _floatpl;
        private float _charge;
        private float _interest;
        /// <summary>
        /// Dates missing from the JSON keep DateTime.MinValue; reading the date text is left to
        /// Json.NET.
        /// </summary>
        private DateTime _date;
        private DateTime _tradedate;
        private string _companyname;
        /// <summary>
        /// Kept as text, unlike the other amounts, so it has to be parsed before any arithmetic.
        /// </summary>
        private string _marginratio;
        private float _marginUsed;

        public string Membercode
        {
            get { return _membercode; }
            set { _membercode = value; }
        }

        public string MemberName
        {
            get { return _membername; }
            set { _membername = value; }
        }

        public string Branch
        {
            get { return _branch; }
            set { _branch = value; }
        }

        public string OrderNo
        {
            get { return _orderno; }
            set { _orderno = value; }
        }

        public string ProductCode
        {
            get { return _productcode; }
            set { _productcode = value; }
        }

        public string ProductName
        {
            get { return _productname; }
            set { _productname = value; }
        }
        
        public int OperationType
        {
            get { return _operationtype; }
            set { _operationtype = value; }
        }

        /// <summary>
        /// Field and property names differ here; Json.NET matches on the property, so the JSON key
        /// must be FOOrderType.
        /// </summary>
        public int FOOrderType
        {
            get { return _folrder; }
            set { _folrder = value; }
        }

        public int DealType
        {
            get { return _dealtype; }
            set { _dealtype = value; }
        }

        public int BS
        {
            get { return _bs; }
            set { _bs = value; }
        }

        public int BQty
        {
            get { return _bqty; }
            set { _bqty = value; }
        }

        public int SQty
        {
            get { return _sqty; }
            set { _sqty = value; }
        }

        public float OpenPositionPrice
        {
            get { return _openpositionprice; }
            set { _openpositionprice = value; }
        }

        public float HoldPositionPrice
        {
            get { return _holdpositionprice; }
            set { _holdpositionprice = value; }
        }

        public float CurrentPrice
        {
            get { return _currentprice; }
            set { _currentprice = value; }
        }

        public float StopLossPrice
        {
            get { return _stoplossprice; }
            set { _stoplossprice = value; }
        }

        public float StopProfitPrice
        {
            get { return _stopprofitprice; }
            set { _stopprofitprice = value; }
        }

        public float FloatPL
        {
            get { return _floatpl; }
            set { _floatpl = value; }
        }

        public float Charge
        {
            get { return _charge; }
            set { _charge = value; }
        }

        public float Interest
        {
            get { return _interest; }
            set { _interest = value; }
        }

        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public DateTime TradeDate
        {
            get { return _tradedate; }
            set { _tradedate = value; }
        }

        public string CompanyName
        {
            get { return _companyname; }
            set { _companyname = value; }
        }

        public string MarginRatio
        {
            get { return _marginratio; }
            set { _marginratio = value; }
        }

        public float MarginUsed
        {
            get { return _marginUsed; }
            set { _marginUsed = value; }
        }
    }

    /// <summary>
    /// Wrapper whose single property receives the report's list of rows; GetOpenPositionList
    /// returns it.
    /// </summary>
    public class OpenPositionListReportObject
    {
        /// <summary>
        /// Null when the reply lacks an OpenPositionQuery key, so callers need to check it before
        /// iterating.
        /// </summary>
        private List<OpenPositionReportObject> _openpositionquery;

        public List<OpenPositionReportObject> OpenPositionQuery
        {
            get { return _openpositionquery; }
            set { _openpositionquery = value; }
        }
    }
}
