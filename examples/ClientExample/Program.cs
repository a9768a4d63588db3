/*
 * Runs one scripted trading session from the console. Each step sets callbacks on a service
 * singleton, sends a request, then polls with Wait until a callback has stored the reply in a
 * local. The steps therefore depend on each other's order: the CSSM login yields the server
 * addresses, and SSM yields the session that DDS and ITS log in with. Quotes, order-book rows and
 * positions are gathered by callbacks into the shared PriceList, OrderBooks and HoldPosition
 * singletons, and the later steps read them from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;

namespace ClientExample
{
    /// <summary>
    /// Uses 002 as the Trader does, against the stand-in servers (stubs/TraderServer): logs in,
    /// connects DDS and ITS, prints the symbols and quotes, places a market and a limit order,
    /// cancels the limit order, prints the order book, positions and capital, and fetches the
    /// open-position report.
    /// Usage: mono ClientExample.exe [user] [password] [host] [cssmPort] [cddsPort] [httpPort]
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Polls up to 100 times, 100 ms apart, so for about 10 seconds. It returns the first value
        /// that is neither null nor the type's default: for bool it waits for true, and for a
        /// reference type it waits for non-null. When time runs out it throws, which ends the run.
        /// </summary>
        private static T Wait<T>(Func<T> value, string what)
        {
            for (int i = 0; i < 100; i++)
            {
                T v = value();
                if (v != null && !v.Equals(default(T)))
                    return v;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no " + what);
        }

        private static int Main(string[] args)
        {
            string user = args.Length > 0 ? args[0] : "demo";
            string password = args.Length > 1 ? args[1] : "demo123";
            string host = args.Length > 2 ? args[2] : "127.0.0.1";
            // Ports are parsed with int.Parse, so a non-numeric port argument throws before
            // anything connects.
            int cssm = args.Length > 3 ? int.Parse(args[3]) : 7101;
            int cdds = args.Length > 4 ? int.Parse(args[4]) : 7102;
            int http = args.Length > 5 ? int.Parse(args[5]) : 7106;

            EOMSResultObject servers = null;
            ErrorResultObject error = null;
            // The callbacks are set before Connect because the reply is delivered only through
            // them.
            InitService.Instance().OnEOMSResult = r => servers = r;
            InitService.Instance().OnErrorResult = e => error = e;
            InitService.Instance().Connect(host, cssm, host, cdds, user, password, host);
            // Either a server list or an error ends the wait; the error is checked first below.
            Wait(() => servers != null || error != null, "login reply");
            if (error != null)
            {
                Console.WriteLine("login refused: {0} {1}", error.ErrorCode, error.ErrorMessage);
                return 1;
            }

            LoginResultObject login = null;
            SSMService.Instance().OnLoginResult = r => login = r;
            // SSM is reached at the address and port from the CSSM reply, not at the command-line
            // host.
            SSMService.Instance().Login(servers.SSMIP, servers.SSMPort, user, password, InitService.Instance().WanIP);
            Wait(() => login, "SSM session");
            Console.WriteLine("logged in, session {0}", login.Session);

            List<string> symbols = null;
            bool ddsUp = false;
            DDSService dds = DDSService.Instance();
            dds.Symbols = new SymbolsObject { SymbolCat = new List<SymbolCatObject>() };
            // Any connection status report counts as up, whatever its value.
            dds.OnConnectionStatus = s => ddsUp = true;
            dds.OnSubPriceListResult = r => symbols = r.Symbols;
            dds.OnSubPriceResult = q => PriceList.Instance().AddPrice(q);
            dds.Login(servers.DDSIP, servers.DDSPort, login);
            Wait(() => ddsUp, "DDS");
            // The symbols used below come from this SubPriceList reply, not from the empty
            // SymbolCat list set above.
            dds.SubPriceList();
            Wait(() => symbols, "symbol list");
            Console.WriteLine("symbols: {0}", string.Join(", ", symbols));
            // Every symbol is subscribed before any quote is awaited, so the quotes can arrive
            // together.
            foreach (string s in symbols)
                dds.SubPrice(s);
            foreach (string s in symbols)
            {
                // The lambda queries PriceList again on each poll. A symbol that never gets a
                // quote stops the run after about 10 seconds.
                SubPriceResultObject q = Wait(() => PriceList.Instance().GetPrice(s), "quote of " + s);
                Console.WriteLine("{0} {1}: buy {2} sell {3}", q.StockSymbol, q.NameCN, q.Buy, q.Sell);
            }

            AccountCaptialResultObject capital = null;
            bool itsUp = false;
            ITSService its = ITSService.Instance();
            its.OnConnectionStatus = s => itsUp = true;
            its.OnOrderBook = o => OrderBooks.Instance().AddOrderBook(o);
            its.OnAccountPositionResult = p => HoldPosition.Instance().AddPosition(p);
            its.OnAccountCaptialResult = c => capital = c;
            its.Login(servers.ITSIP, servers.ITSPort, login);
            Wait(() => itsUp, "ITS");
            // Capital and positions are requested here but not awaited; the replies are only read
            // at the print step below.
            its.GetAccountCaptial(user);
            its.GetAccountPosition(user);

            // The first symbol in the list is traded. The limit buy is priced 50 below the current
            // Buy price so that it stays queued and can be cancelled.
            string symbol = symbols[0];
            SubPriceResultObject quote = PriceList.Instance().GetPrice(symbol);
            OrderBooks books = OrderBooks.Instance();
            books.PlaceMarketOrder(user, password, login.SessionKey, "PME", symbol, quote.Buy, 2, EBuySell.Buy, EOpenClose.Open, "");
            books.PlaceLimitOpenOrder(user, password, login.SessionKey, "PME", symbol, 1, quote.Buy - 50, EBuySell.Buy);
            // The first limit order in Queue status supplies the order number that CancelOrder
            // needs.
            OrderBookObject limit = Wait(() => books.GetList(OrderBooks.SearchType.LimitOrder).FirstOrDefault(o => o.Status == EOrderStatus.Queue), "queued limit order");
            books.CancelOrder(user, password, new List<string> { limit.OrderNumber });
            // The wait ends on any Canceled order in the whole book, not only this one.
            Wait(() => books.GetList(OrderBooks.SearchType.All).Any(o => o.Status == EOrderStatus.Canceled), "cancel");

            Console.WriteLine("order book:");
            foreach (OrderBookObject o in books.GetList(OrderBooks.SearchType.All))
                Console.WriteLine("  #{0} {1} {2} {3} x{4} at {5}: {6}", o.OrderNumber, o.StockSymbol, o.BuySell, o.OpenClose, o.Qty, o.Status == EOrderStatus.Completed ? o.Price : o.LimitedPrice, o.Status);
            Console.WriteLine("positions:");
            foreach (AccountPositionResultObject p in HoldPosition.Instance().GetList())
                Console.WriteLine("  {0}: long {1} at {2}, short {3} at {4}", p.Symbol, p.LongPosition, p.LongAvgPrice, p.ShortPosition, p.ShortAvgPrice);
            Console.WriteLine("capital: balance {0}, equity {1}, margin {2}, floating {3}, available {4}",
                capital.Balance, capital.NetEquity, capital.MntMargin, capital.UnRealPL, capital.TradeLimit);

            ReportService.Instance().Connect(string.Format("http://{0}:{1}/report", host, http));
            // The report covers today only: the same yyyyMMdd date is used as both start and end.
            string today = DateTime.Today.ToString("yyyyMMdd");
            OpenPositionListReportObject report = ReportService.Instance().GetOpenPositionList(user, today, today);
            Console.WriteLine("open-position report:");
            foreach (OpenPositionReportObject row in report.OpenPositionQuery)
                Console.WriteLine("  #{0} {1} buy {2} sell {3} at {4}", row.OrderNo, row.ProductCode, row.BQty, row.SQty, row.OpenPositionPrice);

            // ITS and DDS are closed before the SSM logout, the reverse of the order in which they
            // were opened.
            its.Disconnect();
            dds.Disconnect();
            SSMService.Instance().Logout(login.Session);
            return 0;
        }
    }
}
