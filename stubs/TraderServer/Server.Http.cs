// The stand-in's HTTP port: the reports ReportService asks for, built from the orders and cash
// moves the ITS recorded, and the update description VersionCheckUI reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Torravo.Client.Common.Model;

namespace TraderServer
{
    public partial class Server
    {
        private HttpListener _http;

        private void StartHttp()
        {
            if (Settings.HttpPort == 0)
            {
                var probe = new TcpListener(IPAddress.Parse(Settings.Host), 0);
                probe.Start();
                Settings.HttpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            _http = new HttpListener();
            _http.Prefixes.Add(string.Format("http://{0}:{1}/", Settings.Host, Settings.HttpPort));
            _http.Start();
            Background(() =>
            {
                while (_http.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = _http.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Background(() => ServeHttp(context));
                }
            });
        }

        private void ServeHttp(HttpListenerContext context)
        {
            Console.WriteLine("  < GET " + context.Request.Url);
            int status = 200;
            string body, type = "application/json; charset=utf-8";
            if (context.Request.Url.AbsolutePath.EndsWith("/update.xml"))
            {
                type = "text/xml; charset=utf-8";
                body = string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><Config><SoftServer>{0}</SoftServer><SoftVersion>{1}</SoftVersion></Config>",
                    SecurityElementEscape(Settings.SoftServer), SecurityElementEscape(Settings.SoftVersion));
            }
            else
            {
                lock (_state)
                    body = Report(context.Request.QueryString, out status);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string SecurityElementEscape(string text)
        {
            return System.Security.SecurityElement.Escape(text ?? "");
        }

        /// <summary>
        /// The code ReportService sends as the password: the char codes of the account's 1st, 3rd,
        /// 5th and 7th characters, XORed with those of the start date's last four characters.
        /// </summary>
        private static string RequestCode(string account, string fromDate)
        {
            string codes = string.Concat(account.Where((c, i) => i % 2 == 0 && i < 7).Select(c => ((int)c).ToString()));
            string date = string.Concat(fromDate.Substring(fromDate.Length - 4).Select(c => ((int)c).ToString()));
            return (long.Parse(codes) ^ long.Parse(date)).ToString();
        }

        private string Report(System.Collections.Specialized.NameValueCollection q, out int status)
        {
            status = 403;
            string account = q["MemberCode"], from = q["FromDate"] ?? "", to = q["ToDate"] ?? "";
            AccountState state = FindState(account);
            if (state == null || from.Length < 4 || q["Password"] != RequestCode(account, from))
                return "";
            status = 200;
            DateTime start = ParseDate(from, DateTime.MinValue), end = ParseDate(to, DateTime.MaxValue.AddDays(-1)).AddDays(1);
            List<Order> orders = state.Orders.Where(o => o.Symbol != "CNY" && o.Created >= start && o.Created < end).ToList();
            List<Order> fills = orders.Where(o => o.Status == Filled).ToList();
            List<CashMove> cash = state.Cash.Where(c => c.Time >= start && c.Time < end).ToList();
            Dictionary<int, double> capital = Capital(state);
            string name = state.Account.User;
            object report;
            switch (q["ReportType"])
            {
                case "2":
                    report = new TradeListReportObject
                    {
                        TradeQuery = fills.Select(o => new TradeReportObject { TradeNo = o.TransNo, OrderNo = o.No.ToString(), ProductCode = o.Symbol,
                            ProductName = SymbolName(o.Symbol), BS = o.BuySell.ToString(), PositionType = o.OpenClose.ToString(), Qty = o.FillQty,
                            Price = o.FillPrice, TradeTime = o.Changed.Value }).ToList()
                    };
                    break;
                case "3":
                    report = new BalanceListReportObject
                    {
                        ClientBalance = new List<BalanceReportObject> { new BalanceReportObject { MemberCode = name, Date = DateTime.Today,
                            LastBalance = state.Account.Balance, Deposit = capital[EKeys.TotalDeposit], Withdraw = capital[EKeys.TotalWithdraw],
                            PL = state.Realized, CurrentBalance = capital[EKeys.Balance], FloatPL = capital[EKeys.UnRealPL],
                            MarginAvailable = capital[EKeys.TradeLimit], MarginUsed = capital[EKeys.MntMargin], Commission = state.Charges } }
                    };
                    break;
                case "5":
                    report = new BalanceQueryListReportObject
                    {
                        Query_ClientBalance = new List<BalanceQueryReportObject> { new BalanceQueryReportObject { MemberCode = name, MemberName = name,
                            Date = DateTime.Today, CreateDate = DateTime.Today, Balance = capital[EKeys.Balance], PL = state.Realized,
                            Charge = state.Charges, FloatPL = capital[EKeys.UnRealPL], MarginAvailable = capital[EKeys.TradeLimit],
                            MarginUsed = capital[EKeys.MntMargin], RiskRate = capital[EKeys.RiskRatio] } }
                    };
                    break;
                case "7":
                    report = new CashFlowListReportObject
                    {
                        CashFlowQuery = cash.Select(c => new CashFlowReportObject { Membercode = name, MemberName = name, TradeDate = c.Time, Date = c.Time,
                            VoucherType = c.In ? "入金" : "出金", BeforeBalance = c.Before, VoucherAmount = c.In ? c.Amount : -c.Amount,
                            AmountAfter = c.Before + (c.In ? c.Amount : -c.Amount), Reference = c.No.ToString() }).ToList()
                    };
                    break;
                case "8":
                    report = new MoneyVoucherListReportObject
                    {
                        MoneyVoucherInOutQuery = cash.Select(c => new MoneyVoucherReportObject { Membercode = name, MemberName = name,
                            OperationType = c.In ? "入金" : "出金", ApplyAmount = (float)c.Amount, Applier = name, DealStatus = 1, ApprovalDate = c.Time }).ToList()
                    };
                    break;
                case "9":
                    report = new OpenPositionListReportObject { OpenPositionQuery = OpenRows(state, fills) };
                    break;
                case "100":
                    report = new ClosePositionListReportObject
                    {
                        ClosePositionQuery = fills.Where(o => o.OpenClose == 2).Select(o => new ClosePositionReportObject { Membercode = name,
                            MemberName = name, Date = o.Changed.Value, OffsetOrderNo = o.No.ToString(), ProductCode = o.Symbol, ProductName = SymbolName(o.Symbol),
                            BQty = o.BuySell == 0 ? o.FillQty : 0, SQty = o.BuySell == 1 ? o.FillQty : 0, OffsetBS = o.BuySell, OffsetPrice = o.FillPrice,
                            PL = (float)o.PL, NetPL = (float)o.PL, OpenBS = (1 - o.BuySell).ToString() }).ToList()
                    };
                    break;
                case "110":
                    report = new LimitOrderListReportObject
                    {
                        LimitOrderQuery = orders.Where(o => !IsMarket(o)).Select(o => new LimitOrderReportObject { OpenDate = o.Created, OrderNo = o.No.ToString(),
                            ProductCode = o.Symbol, ProductName = SymbolName(o.Symbol), PositionType = o.OpenClose.ToString(),
                            FOOrderType = (o.SubmitType & 32) == 0 ? 2 : (int.Parse(o.Bits ?? "0") & 0x80000) != 0 ? 4 : 3, BS = o.BuySell.ToString(),
                            BQty = o.BuySell == 0 ? o.Qty : 0, SQty = o.BuySell == 1 ? o.Qty : 0, LimitPrice = o.LimitedPrice, OrderTime = o.Created,
                            OffsetTime = o.Changed, DealStatus = o.Status == Filled ? 1 : o.Status == Cancelled ? -1 : 0,
                            TranPrice = o.Status == Filled ? o.FillPrice : (float?)null }).ToList()
                    };
                    break;
                default:
                    status = 404;
                    return "";
            }
            return JsonConvert.SerializeObject(report);
        }

        private static DateTime ParseDate(string text, DateTime otherwise)
        {
            DateTime date;
            return DateTime.TryParseExact(text, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out date) || DateTime.TryParse(text, out date) ? date : otherwise;
        }

        private string SymbolName(string code)
        {
            Symbol s = Settings.Symbols.FirstOrDefault(x => x.Code == code);
            return s == null ? code : s.Name;
        }

        /// <summary>The open fills still held, the oldest closed first.</summary>
        private List<OpenPositionReportObject> OpenRows(AccountState state, List<Order> fills)
        {
            var rows = new List<OpenPositionReportObject>();
            foreach (IGrouping<string, Order> side in fills.Where(o => o.OpenClose == 1).GroupBy(o => o.Symbol + "|" + o.BuySell))
            {
                Order first = side.First();
                Position p = PositionOf(state, first.Symbol);
                int held = first.BuySell == 0 ? p.Long : p.Short;
                int closed = side.Sum(o => o.FillQty) - held;
                Symbol s = Settings.Symbols.First(x => x.Code == first.Symbol);
                foreach (Order o in side)
                {
                    int left = o.FillQty - Math.Min(o.FillQty, Math.Max(closed, 0));
                    closed -= o.FillQty - left;
                    if (left == 0)
                        continue;
                    float current = o.BuySell == 0 ? s.Sell : s.Buy;
                    rows.Add(new OpenPositionReportObject { Membercode = state.Account.User, MemberName = state.Account.User, OrderNo = o.No.ToString(),
                        ProductCode = o.Symbol, ProductName = s.Name, BS = o.BuySell, BQty = o.BuySell == 0 ? left : 0, SQty = o.BuySell == 1 ? left : 0,
                        OpenPositionPrice = o.FillPrice, HoldPositionPrice = o.FillPrice, CurrentPrice = current,
                        FloatPL = (o.BuySell == 0 ? current - o.FillPrice : o.FillPrice - current) * left, Date = o.Changed.Value, TradeDate = o.Changed.Value,
                        MarginUsed = o.FillPrice * left * s.MarginRate });
                }
            }
            return rows;
        }
    }
}
