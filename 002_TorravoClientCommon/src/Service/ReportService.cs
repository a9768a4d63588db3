/*
 * Fetches account reports over HTTP from one base address and turns the JSON replies into model
 * objects. One eagerly created instance is shared, and Connect stores the base address it uses.
 * Every query method then appends a query string to that address, includes a code derived from the
 * account id and start date, and hands the URL to ResolveResponse, which downloads and
 * deserializes. The query methods differ only in ReportType and result type.
 */
using System;
using System.Net;
using System.Reflection;
using Torravo.Client.Common.Model;
using Newtonsoft.Json;
using log4net;

namespace Torravo.Client.Common.Service
{
    /// <summary>
    /// 报表数据提供业务处理类
    /// </summary>
    public class ReportService
    {
        private static ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Created when the class is first used; the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static ReportService _instance = new ReportService();
        /// <summary>
        /// Null until Connect runs; the query methods concatenate onto it, so without Connect the
        /// URL holds only the query string, which is not an absolute address.
        /// </summary>
        private string _baseDataUrl = null;
        
        private ReportService()
        {
            
        }

        public static ReportService Instance()
        {
            return _instance;
        }

        public void Connect(string url)
        {
            // A later call replaces the address; its format is not checked.
            this._baseDataUrl = url;
        }

        /// <summary>
        /// 生成数据请求验证码
        /// </summary>
        /// <param name="uno">客户编号</param>
        /// <param name="timestamp">交易日期</param>
        /// <returns></returns>
        private string DecodeAuthenticationCode(string uno, string timestamp = "20131230")
        {
            // Builds the code from the character codes of uno at positions 1, 3, 5 and 7 and of
            // the last four characters of timestamp, then XORs the two digit strings read as
            // numbers.
            string temp1 = null;
            string temp2 = null;
            int index = 0;

            foreach (char c in uno)
            {
                index++;
                // Example: uno "ABC" keeps 'A' (65) and 'C' (67), giving temp1 "6567"; characters
                // past the seventh are never used.
                if (index % 2 == 1 && index < 8)
                {
                    temp1 += (int)c;
                }
            }

            // Throws ArgumentOutOfRangeException when timestamp is shorter than four characters.
            // Example: "1234" gives codes 49, 50, 51, 52, so temp2 is "49505152".
            string day4 = timestamp.Substring(timestamp.Length - 4, 4);
            foreach (char c in day4)
            {
                temp2 += (int)c;
            }


            // An empty uno leaves temp1 null and long.Parse throws; characters outside ASCII can
            // make the joined digits exceed long range and raise OverflowException.
            long i = (long.Parse(temp1) ^ long.Parse(temp2));

            return i.ToString();
        }

        private T ResolveResponse<T>(string url)
        {
            string json;
            using (WebClient wc = new WebClient())
            {
                wc.Headers.Add("Content-Type", "charset=UTF-8");

                // Network and HTTP failures come out of DownloadString as WebException; nothing
                // here catches them, so they reach the caller.
                json = wc.DownloadString(url);
            }

            if (string.IsNullOrEmpty(json))
            {
                // An empty body gives null, not an empty report object.
                return default(T);
            }

            // Json.NET maps JSON keys onto the public properties of T; malformed JSON throws a
            // Json.NET exception to the caller.
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// 查询成交单
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public TradeListReportObject GetTradeList(string accoundId, string startDate, string endDate)
        {
            // The account id fills both MemberCode and UserID, and the derived code goes in
            // Password; the dates are inserted as given, without URL escaping.
            string url = _baseDataUrl + string.Format("?ReportType=2&FromDate={0}&ToDate={1}&MemberCode={2}&Culture=zh-CHS&UserID={3}&Password={4}&MemberType=1&Mode=1",
                                                      startDate, endDate, accoundId, accoundId, DecodeAuthenticationCode(accoundId, startDate));

            return ResolveResponse<TradeListReportObject>(url);
        }

        /// <summary>
        /// 查询余额
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public BalanceListReportObject GetBalanceList(string accoundId, string startDate, string endDate)
        {
            // Same query as GetTradeList apart from ReportType; the code is again derived from
            // startDate alone, so endDate has no part in it.
            string url = _baseDataUrl + string.Format("?ReportType=3&FromDate={0}&ToDate={1}&MemberCode={2}&Culture=zh-CHS&UserID={3}&Password={4}&MemberType=1&Mode=1",
                                                      startDate, endDate, accoundId, accoundId, DecodeAuthenticationCode(accoundId, startDate));

            return ResolveResponse<BalanceListReportObject>(url);
        }

        /// <summary>
        /// 查询余额档
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public BalanceQueryListReportObject GetBalanceQueryList(string accoundId, string startDate, string endDate)
        {
            string url = _baseDataUrl + string.Format("?ReportType=5&FromDate={0}&ToDate={1}&MemberCode={2}&Culture=zh-CHS&UserID={3}&Password={4}&MemberType=1&Mode=1",
                                                      startDate, endDate, accoundId, accoundId, DecodeAuthenticationCode(accoundId, startDate));

            return ResolveResponse<BalanceQueryListReportObject>(url);
        }


        /// <summary>
        /// 查询出入金明细
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public CashFlowListReportObject GetCashFlowList(string accoundId, string startDate, string endDate)
        {
            string url = _baseDataUrl + string.Format("?ReportType=7&FromDate={0}&ToDate={1}&MemberCode={2}&Culture=zh-CHS&UserID={3}&Password={4}&MemberType=1&Mode=1",
                                                      startDate, endDate, accoundId, accoundId, DecodeAuthenticationCode(accoundId, startDate));

            return ResolveResponse<CashFlowListReportObject>(url);
        }

        /// <summary>
        /// 查询银期转账
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public MoneyVoucherListReportObject GetMoneyVoucherList(string accoundId, string startDate, string endDate)
        {
            string url = _baseDataUrl + string.Format("?ReportType=8&FromDate={0}&ToDate={1}&MemberCode={2}&Culture=zh-CHS&UserID={3}&Password={4}&MemberType=1&Mode=1",
                                                      startDate, endDate, accoundId, accoundId, DecodeAuthenticationCode(accoundId, startDate));

            return ResolveResponse<MoneyVoucherListReportObject>(url);
        }

        /// <summary>
        /// 查询持仓量
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public OpenPositionListReportObject GetOpenPositionList(string accoundId, string startDate, string endDate)
        {
            // The reply is read into OpenPositionListReportObject, whose OpenPositionQuery list
            // holds the rows.
            string url = _baseDataUrl + string.Format("?ReportType=9&FromDate={0}&ToDate={1}&MemberCode={2}&Culture=zh-CHS&UserID={3}&Password={4}&MemberType=1&Mode=1",
                                                      startDate, endDate, accoundId, accoundId, DecodeAuthenticationCode(accoundId, startDate));

            return ResolveResponse<OpenPositionListReportObject>(url);
        }

        /// <summary>
        /// 查询平仓明细
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public ClosePositionListReportObject GetClosePositionList(string accoundId, string startDate, string endDate)
        {
            // Each query method sends its own ReportType value; a new report needs both a new
            // value and a matching result type.
            string url = _baseDataUrl + string.Format("?ReportType=100&FromDate={0}&ToDate={1}&MemberCode={2}&Culture=zh-CHS&UserID={3}&Password={4}&MemberType=1&Mode=1",
                                                      startDate, endDate, accoundId, accoundId, DecodeAuthenticationCode(accoundId, startDate));

            return ResolveResponse<ClosePositionListReportObject>(url);
        }

        /// <summary>
        /// 查询限价单
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public LimitOrderListReportObject GetLimitOrderList(string accoundId, string startDate, string endDate)
        {
            string url = _baseDataUrl + string.Format("?ReportType=110&FromDate={0}&ToDate={1}&MemberCode={2}&Culture=zh-CHS&UserID={3}&Password={4}&MemberType=1&Mode=1",
                                                      startDate, endDate, accoundId, accoundId, DecodeAuthenticationCode(accoundId, startDate));

            return ResolveResponse<LimitOrderListReportObject>(url);
        }
    }
}
