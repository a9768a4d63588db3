/*
 * Runs the client's SSM, DDS, ITS and report services against the server that StandIn starts in
 * this process. A lazily built Client logs in once through SSM, uses the returned
 * LoginResultObject to bring up the DDS and ITS links, and hooks their callbacks. Those callbacks
 * record replies and feed the shared PriceList, OrderBooks, HoldDetail and HoldPosition. Each test
 * drives the services and then polls with Eventually until the effect shows. Because the login and
 * the links are shared across tests, tests that place orders count from Received's current length
 * rather than from zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using TraderServer;
using Xunit;

namespace Trader.Tests
{
    /// <summary>
    /// The DDS, ITS and report services against the stand-in, wired as the Trader wires them: one
    /// login of "demo", its DDS and ITS links up for the whole run.
    /// </summary>
    public class TradingTests
    {
        /// <summary>
        /// User must match an account in the server's settings; the voucher test looks up its bank
        /// fields there.
        /// </summary>
        private const string User = "demo", Password = "demo123";

        /// <summary>
        /// Fields are set from service callbacks and read by polling tests. The lists are locked
        /// whenever an item is added.
        /// </summary>
        private class Client
        {
            public LoginResultObject Login;
            public readonly List<SubPriceResultObject> Quotes = new List<SubPriceResultObject>();
            public List<string> Symbols;
            public AccountCaptialResultObject Capital;
            public AccountBasicResultObject Basic;
            public readonly List<SubAnnouncementResultObject> Announcements = new List<SubAnnouncementResultObject>();
            public readonly List<QueryAnnounceResultObject> Loaded = new List<QueryAnnounceResultObject>();
            public LogoutForceResultObject ForceLogout;
            public OrderBookErrorObject OrderError;
        }

        /// <summary>
        /// The order inside matters. The SSM login must finish first, because DDS and ITS log in
        /// with its result. Each link's OnConnectionStatus is set before its Login and awaited
        /// before any subscription or query is sent.
        /// </summary>
        private static readonly Lazy<Client> _client = new Lazy<Client>(() =>
        {
            ServerSettings s = StandIn.Settings;
            var c = new Client();
            var login = new TaskCompletionSource<LoginResultObject>();
            SSMService.Instance().OnLoginResult = r => login.TrySetResult(r);
            SSMService.Instance().Login(s.Host, s.SsmPort, User, Password, "127.0.0.1");
            c.Login = StandIn.Wait(login);
            // The SSM link is needed only for the login result, so it is closed as soon as that
            // arrives.
            SSMService.Instance().Disconnect();

            var ddsUp = new TaskCompletionSource<bool>();
            DDSService dds = DDSService.Instance();
            dds.Symbols = new SymbolsObject { SymbolCat = new List<SymbolCatObject>() };
            dds.OnConnectionStatus = e => ddsUp.TrySetResult(true);
            dds.OnSubPriceListResult = r => c.Symbols = r.Symbols;
            // Each quote is merged into PriceList, and the object PriceList returns is the one
            // recorded.
            dds.OnSubPriceResult = q => { lock (c.Quotes) c.Quotes.Add(PriceList.Instance().AddPrice(q)); };
            dds.OnSubAnnouncementResult = a => { lock (c.Announcements) c.Announcements.Add(a); };
            dds.Login(s.Host, s.DdsPort, c.Login);
            StandIn.Wait(ddsUp);
            dds.SubAnnouncement();
            dds.SubPriceList();

            var itsUp = new TaskCompletionSource<bool>();
            ITSService its = ITSService.Instance();
            its.OnConnectionStatus = e => itsUp.TrySetResult(true);
            // Order updates feed both OrderBooks and HoldDetail, as ModelTests does by hand.
            its.OnOrderBook = o => { OrderBooks.Instance().AddOrderBook(o); HoldDetail.Instance().AddOrderBook(o); };
            its.OnAccountPositionResult = p => HoldPosition.Instance().AddPosition(p);
            its.OnAccountCaptialResult = r => c.Capital = r;
            its.OnAccountBasicResult = r => c.Basic = r;
            its.OnAnnouncementResult = r => { lock (c.Loaded) c.Loaded.Add(r); };
            its.OnLogoutForceResult = r => c.ForceLogout = r;
            its.OnOrderBookError = e => c.OrderError = e;
            its.Login(s.Host, s.ItsPort, c.Login);
            StandIn.Wait(itsUp);
            its.GetAccountCaptial(User);
            its.GetAccountPosition(User);
            its.MonitorForceLogout(c.Login.DeviceStateKey);
            // The Lazy returns only after capital has arrived, so every test can read Capital
            // without a null check.
            StandIn.Eventually(() => c.Capital != null, "capital");
            return c;
        });

        private static Client C
        {
            get { return _client.Value; }
        }

        /// <summary>
        /// These are the orders the server has received for User. Tests count them and take the
        /// newest from the end.
        /// </summary>
        private static List<Server.Order> Received
        {
            get { return StandIn.Server.FindState(User).Orders; }
        }

        /// <summary>
        /// Expected buy and sell prices are taken from the server's settings for the symbol, not
        /// from PriceList.
        /// </summary>
        private static SubPriceResultObject Quote(string symbol)
        {
            ServerSettings s = StandIn.Settings;
            Symbol q = s.Symbols.First(x => x.Code == symbol);
            return new SubPriceResultObject { StockSymbol = symbol, Buy = q.Buy, Sell = q.Sell };
        }

        [Fact]
        public void QuotesComeAsAnImageThenAsUpdates()
        {
            Client c = C;
            StandIn.Eventually(() => c.Symbols != null, "symbol list");
            // The symbol list must be the codes from the server's settings, in the same order.
            Assert.Equal(StandIn.Settings.Symbols.Select(x => x.Code), c.Symbols);

            DDSService.Instance().SubPrice("CU");
            StandIn.Eventually(() => PriceList.Instance().GetPrice("CU") != null, "quote image");
            Assert.Equal("铜", PriceList.Instance().GetPrice("CU").NameCN);

            // SetPrice takes the buy first and then the sell, as the asserts below show.
            StandIn.Server.SetPrice("CU", 48230, 48200);
            StandIn.Eventually(() => PriceList.Instance().GetPrice("CU").Sell == 48200, "update");
            SubPriceResultObject cu = PriceList.Instance().GetPrice("CU");
            Assert.Equal(48230f, cu.Buy);
            Assert.Equal(SubPriceResultObject.PriceColor.Red, cu.BuyColor);
            // The name from the image is still present after the update, so updates merge into the
            // stored quote.
            Assert.Equal("铜", cu.NameCN);
        }

        [Fact]
        public void AccountBasicCapitalAndPositions()
        {
            Client c = C;
            ITSService.Instance().GetAccountBasic(User);
            StandIn.Eventually(() => c.Basic != null, "account basic");
            Assert.Equal(User, c.Basic.AccountId);
            Assert.Equal("ROLE.SYNTHETICMEM", c.Basic.PMERole);
            Assert.Equal(100000f, c.Capital.BODTradeLimit);
        }

        [Fact]
        public void AMarketOrderFillsAndReachesTheBooksThePositionsAndTheReport()
        {
            Client c = C;
            // Other tests on the same login may already hold AG, so the expected position is the
            // earlier long position plus 2.
            int before = HoldPosition.Instance().GetPosition("AG") == null ? 0 : HoldPosition.Instance().GetPosition("AG").LongPosition;
            SubPriceResultObject ag = Quote("AG");
            OrderBooks.Instance().PlaceMarketOrder(User, Password, c.Login.SessionKey, "PME", "AG", ag.Buy, 2, EBuySell.Buy, EOpenClose.Open, "");
            StandIn.Eventually(() => HoldPosition.Instance().GetPosition("AG") != null && HoldPosition.Instance().GetPosition("AG").LongPosition == before + 2, "position");

            Server.Order sent = Received.Last();
            // The fill is found by the order number the server assigned to the last order it
            // received.
            OrderBookObject filled = OrderBooks.Instance().GetList(OrderBooks.SearchType.Completed).Single(o => o.OrderNumber == sent.No.ToString());
            Assert.Equal(ag.Buy, filled.Price);
            Assert.Equal(EDealType.MarketOrder, filled.DealType);
            // The memo starts with "Open:", the tag that HoldDetail pairs closes against.
            Assert.StartsWith("Open:", sent.Memo);
            StandIn.Eventually(() => c.Capital.MntMargin > 0, "margin in the capital");

            // Reports are fetched over HTTP from the same server, with today as both the start and
            // end of the range.
            ReportService.Instance().Connect(string.Format("http://{0}:{1}/report", StandIn.Settings.Host, StandIn.Settings.HttpPort));
            string today = DateTime.Today.ToString("yyyyMMdd");
            TradeListReportObject trades = ReportService.Instance().GetTradeList(User, today, today);
            Assert.Contains(trades.TradeQuery, t => t.OrderNo == sent.No.ToString() && t.Price == ag.Buy && t.Qty == 2);
            OpenPositionListReportObject open = ReportService.Instance().GetOpenPositionList(User, today, today);
            Assert.Contains(open.OpenPositionQuery, r => r.OrderNo == sent.No.ToString());

            // After a move, the client's floating profit (a long at Sell, a short at Buy) is the stand-in's.
            DDSService.Instance().SubPrice("AG");
            StandIn.Server.SetPrice("AG", ag.Buy + 88, ag.Buy + 86);
            // The poll waits until the new sell has reached PriceList and the server's UnRealPL
            // equals the sum of CalcFloatPL for the long and short sides within 0.05.
            StandIn.Eventually(() =>
            {
                SubPriceResultObject q = PriceList.Instance().GetPrice("AG");
                AccountPositionResultObject p = HoldPosition.Instance().GetPosition("AG");
                return q != null && q.Sell == ag.Buy + 86 && Math.Abs(c.Capital.UnRealPL
                    - PriceHelper.CalcFloatPL("AG", EBuySell.Buy, p.LongPosition, p.LongAvgPrice, q.Buy, q.Sell)
                    - PriceHelper.CalcFloatPL("AG", EBuySell.Sell, p.ShortPosition, p.ShortAvgPrice, q.Buy, q.Sell)) < 0.05;
            }, "the same floating profit");
        }

        [Fact]
        public void EachOrderKindSendsItsLegsGroupsAndBits()
        {
            Client c = C;
            string sk = c.Login.SessionKey;
            OrderBooks books = OrderBooks.Instance();
            SubPriceResultObject ag = Quote("AG");
            // A holding to close against.
            int n = Received.Count;
            books.PlaceMarketOrder(User, Password, sk, "PME", "AG", ag.Buy, 3, EBuySell.Buy, EOpenClose.Open, "");
            StandIn.Eventually(() => Received.Count == n + 1 && Received.Last().Status == 3, "holding");

            n = Received.Count;
            // A limit buy 100 below the quote, given two more prices 200 above and 300 below it,
            // sends three orders.
            books.PlaceLimitOpenOrder(User, Password, sk, "PME", "AG", 1, ag.Buy - 100, EBuySell.Buy, ag.Buy + 200, ag.Buy - 300);
            StandIn.Eventually(() => Received.Count == n + 3, "limit with stops");
            List<Server.Order> legs = Received.Skip(n).ToList();
            // The first leg starts an OAO group with SEQ=1, and the second leg also carries an OCO
            // group. The three legs carry different Bits, and all of them wait unfilled with
            // status 1.
            Assert.StartsWith("OAO:OAOGroup=", legs[0].GroupId);
            Assert.EndsWith(",SEQ=1", legs[0].GroupId);
            Assert.Equal(0x800000, int.Parse(legs[0].Bits));
            Assert.Contains(";OCO:OCOGroup=", legs[1].GroupId);
            Assert.Equal(0x800000 + 0x80000, int.Parse(legs[1].Bits));
            Assert.Equal(0x800000 + 0x100000 + 0x20000, int.Parse(legs[2].Bits));
            Assert.All(legs, o => Assert.Equal(1, o.Status));
            // The client also shows a book entry under the first leg's group id.
            StandIn.Eventually(() => books.GetList(OrderBooks.SearchType.All).Any(o => o.GroupId == legs[0].GroupId), "one book entry for the group");

            n = Received.Count;
            // A close with two stop prices sends two legs that share one OCO group id. Both carry
            // the memo "Close:X1;", naming the holding they close.
            books.PlaceStopGainLossCloseOrder(User, Password, sk, "PME", "AG", 1, ag.Buy + 200, ag.Buy - 300, EBuySell.Sell, "X1");
            StandIn.Eventually(() => Received.Count == n + 2, "stop-gain/loss close");
            legs = Received.Skip(n).ToList();
            Assert.Equal(legs[0].GroupId, legs[1].GroupId);
            Assert.StartsWith("OCO:OCOGroup=", legs[0].GroupId);
            Assert.All(legs, o => Assert.Equal("Close:X1;", o.Memo));

            n = Received.Count;
            books.PlaceCloseReverseOrder(User, Password, sk, "PME", "AG", 1, EBuySell.Sell, "X2");
            StandIn.Eventually(() => Received.Count == n + 2 && Received.Last().Status == 3, "close-reverse");
            legs = Received.Skip(n).ToList();
            // Close-reverse sends a close leg (OpenClose 2) followed by an open leg (OpenClose 1).
            // The second leg ends with SEQ=2, and both legs fill with status 3.
            Assert.Equal(2, legs[0].OpenClose);
            Assert.Equal(1, legs[1].OpenClose);
            Assert.EndsWith(",SEQ=2", legs[1].GroupId);
            Assert.All(legs, o => Assert.Equal(3, o.Status));

            n = Received.Count;
            books.PlaceTraceOrder(User, Password, sk, "PME", "AG", EUpDown.Up, 1, 20);
            StandIn.Eventually(() => Received.Count == n + 1, "trace");
            Server.Order trace = Received.Last();
            // The single trace leg spells out the direction and trigger passed to PlaceTraceOrder,
            // and it waits with status 1.
            Assert.Equal("TRACE:ACTMODE=UP,EXEPRICE=ASK,TRIGGER=20", trace.GroupId);
            Assert.Equal(0x1000000, int.Parse(trace.Bits));
            Assert.Equal(1, trace.Status);
        }

        [Fact]
        public void ALimitOrderIsChangedThenCancelled()
        {
            Client c = C;
            OrderBooks books = OrderBooks.Instance();
            int n = Received.Count;
            // No stop prices are given here, so only one leg is sent.
            books.PlaceLimitOpenOrder(User, Password, c.Login.SessionKey, "PME", "NI", 2, 90000, EBuySell.Buy);
            StandIn.Eventually(() => Received.Count == n + 1, "limit order");
            string no = Received.Last().No.ToString();
            StandIn.Eventually(() => books.GetList(OrderBooks.SearchType.LimitOrder).Any(o => o.OrderNumber == no), "queued");
            // While the limit order is queued, the pushed capital shows frozen margin.
            StandIn.Eventually(() => c.Capital.FrozenMargin > 0, "frozen margin");

            books.ChangeOrder(User, Password, c.Login.SessionKey, no, 91000, 3);
            // ChangeOrder keeps the order number and replaces both the price and the quantity.
            StandIn.Eventually(() => books.GetList(OrderBooks.SearchType.LimitOrder).Any(o => o.OrderNumber == no && o.LimitedPrice == 91000 && o.Qty == 3), "changed");

            books.CancelOrder(User, Password, new List<string> { no });
            StandIn.Eventually(() => books.GetList(OrderBooks.SearchType.All).Any(o => o.OrderNumber == no && o.Status == EOrderStatus.Canceled), "cancelled");
            // After the cancel, the order leaves the LimitOrder list and stays in All with
            // Canceled status.
            Assert.DoesNotContain(books.GetList(OrderBooks.SearchType.LimitOrder), o => o.OrderNumber == no);

            // A second cancel finds nothing queued: the order error comes back.
            c.OrderError = null;
            books.CancelOrder(User, Password, new List<string> { no });
            StandIn.Eventually(() => c.OrderError != null, "order error");
        }

        [Fact]
        public void AMoneyVoucherNeedsTheCashPassword()
        {
            Client c = C;
            // The bank fields and the cash password come from the server's settings for this user.
            Account a = StandIn.Settings.Accounts.First(x => x.User == User);
            float deposited = c.Capital.TotalDeposit;
            var voucher = new MoneyVoucherObject
            {
                AccountId = User, AccountPassword = Password, CashAmount = 500, InOut = MoneyVoucherObject.MoneyInOut.CashIn, CounterParty = "PME",
                BankId = a.BankId, BankAccount = a.BankAccount, BankCode = a.BankCode, MerchantId = a.MerchantId, CashPassword = "wrong", SessionKey = c.Login.SessionKey
            };
            // The wrong cash password goes first and leaves an Error entry in the cash list. The
            // same object is then sent again with the right password.
            ITSService.Instance().PlaceMoneyVoucher(voucher);
            voucher.CashPassword = a.CashPassword;
            ITSService.Instance().PlaceMoneyVoucher(voucher);
            // The deposit rises by exactly 500, so only the second voucher counted.
            StandIn.Eventually(() => c.Capital.TotalDeposit == deposited + 500, "deposit in the capital");
            List<OrderBookObject> cash = OrderBooks.Instance().GetList(OrderBooks.SearchType.CashInOut);
            Assert.Contains(cash, o => o.Status == EOrderStatus.Completed && o.CashAmount == 500);
            Assert.Contains(cash, o => o.Status == EOrderStatus.Error);
        }

        [Fact]
        public void AnAnnouncementIsPushedAndLoaded()
        {
            Client c = C;
            // The text contains " | ", the same character as the field separator, so the loaded
            // body must come back whole.
            StandIn.Server.Announce("休市通知 | 明日休市");
            // The wait requires the pushed announcement to carry the subscriber "***".
            StandIn.Eventually(() => c.Announcements.Any(a => a.Announcement.Contains("休市通知") && a.Subscriber == "***"), "pushed to all");
            // Both dates are today, written as yyyy-MM-dd, unlike the report queries, which use
            // yyyyMMdd.
            ITSService.Instance().QueryAnnouncement(User, DateTime.Today.ToString("yyyy-MM-dd"), DateTime.Today.ToString("yyyy-MM-dd"), "", "");
            StandIn.Eventually(() => c.Loaded.Any(a => a.Body == "休市通知 | 明日休市"), "loaded");
        }

        [Fact]
        public void ADroppedITSLinkLogsInAgain()
        {
            Client c = C;
            ServerSettings s = StandIn.Settings;
            var login = new TaskCompletionSource<LoginResultObject>();
            SSMService.Instance().OnLoginResult = r => login.TrySetResult(r);
            SSMService.Instance().Login(s.Host, s.SsmPort, User, Password, "127.0.0.1");
            // A fresh SSM login supplies the session used to reconnect ITS.
            LoginResultObject again = StandIn.Wait(login);
            SSMService.Instance().Disconnect();

            var lost = new TaskCompletionSource<bool>();
            var up = new TaskCompletionSource<bool>();
            ITSService its = ITSService.Instance();
            // The handlers are replaced before the drop, so the waits see this test's events.
            its.OnLostConnection = l => lost.TrySetResult(true);
            its.OnConnectionStatus = e => up.TrySetResult(true);
            // Drop returns 1 here, and the ITS link then reports the loss.
            Assert.Equal(1, StandIn.Server.Drop(User));
            StandIn.Wait(lost);
            its.Login(s.Host, s.ItsPort, again);
            StandIn.Wait(up);
            // Login is swapped, so later tests use the new session key.
            c.Login = again;
            its.MonitorForceLogout(again.DeviceStateKey);
            AccountCaptialResultObject before = c.Capital;
            its.GetAccountCaptial(User);
            // This compares by reference: a new capital object shows the reply came over the new
            // link.
            StandIn.Eventually(() => c.Capital != before, "capital over the new link");
        }

        [Fact]
        public void AKickedSessionIsToldToLogOut()
        {
            Client c = C;
            // Kick returns 1. The monitor started with DeviceStateKey then delivers a result,
            // which ForceLogout must match to the current session.
            Assert.Equal(1, StandIn.Server.Kick(User));
            StandIn.Eventually(() => c.ForceLogout != null, "force logout");
            Assert.True(LogoutForceResultObject.ForceLogout(c.Login.Session, c.ForceLogout));
        }
    }
}
