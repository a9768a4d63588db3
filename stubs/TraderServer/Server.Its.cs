// The stand-in's ITS: account details, capital and positions, orders, cash, announcements, the
// force-logout and tradable subscriptions. Orders are recorded and answered, not matched against
// a market: a market order fills at once at the current quote, every other order stays queued
// until it is cancelled or changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Torravo.Client.Common;
using Torravo.Client.Common.Model;

namespace TraderServer
{
    public partial class Server
    {
        public class Position
        {
            public string Symbol;
            public int Long, Short, TodayLong, TodayShort;
            public float LongAvg, ShortAvg;
        }

        public class Order
        {
            public int No;
            public string Symbol, Memo, GroupId, Bits, TransNo, StatusText;
            public float LimitedPrice, FillPrice;
            public int Qty, BuySell, OpenClose, SubmitType, Status, FillQty;
            public DateTime Created;
            public DateTime? Changed;
            public double PL;
        }

        public class CashMove
        {
            public int No;
            public double Amount, Before;
            public bool In;
            public DateTime Time;
        }

        public class AccountState
        {
            public Account Account;
            public readonly Dictionary<string, Position> Positions = new Dictionary<string, Position>();
            public readonly List<Order> Orders = new List<Order>();
            public readonly List<CashMove> Cash = new List<CashMove>();
            public double Realized, Charges;
        }

        private const int Queued = 1, Filled = 3, Cancelled = 4, Rejected = -1;

        private readonly Dictionary<string, AccountState> _accounts = new Dictionary<string, AccountState>();
        private readonly List<Link> _itsLinks = new List<Link>();
        private readonly Dictionary<Link, string> _deviceStateLinks = new Dictionary<Link, string>();
        private int _nextOrderNo = 1, _nextTransNo = 1, _nextSeed = 1;

        private void StartIts()
        {
            Settings.ItsPort = Listen(Settings.ItsPort, tcp => ServeLines(new Link(tcp, null), HandleIts));
        }

        /// <summary>The recorded state of an account, or null for an unknown one.</summary>
        public AccountState FindState(string accountId)
        {
            AccountState state;
            if (!_accounts.TryGetValue(accountId ?? "", out state))
            {
                Account account = FindAccount(accountId);
                if (account == null)
                    return null;
                _accounts[accountId] = state = new AccountState { Account = account };
            }
            return state;
        }

        private void HandleIts(Link link, string message)
        {
            string command = MessageParser.ParseCommand(message);
            string first = MessageParser.ParseFirstArgument(message);
            MessageTO msg = MessageParser.Parse(message, 1);
            if (command == "ITS" && first == "verify")
            {
                if (VerifySession(link, msg))
                {
                    _itsLinks.Add(link);
                    link.Send(Compose("session", null, 0, link.Session, 13, Attr(msg, 13)));
                }
                else
                {
                    link.Send(Error(21, "Session ID invalid"));
                }
                return;
            }
            if (link.User == null)
            {
                link.Send(Error(21, "Session ID invalid"));
                return;
            }
            AccountState state = FindState(link.User);
            switch (command + "|" + first)
            {
                case "ITS|customquery":
                    CustomQuery(link, state, msg);
                    break;
                case "ITS|querysuborder":
                    foreach (Order order in state.Orders)
                        link.Send(OrderImage(state, order));
                    break;
                case "ADDS|open":
                case "ADDS|list":
                    {
                        string handle = MessageParser.Parse(message, 3).Arguments[2];
                        if (handle.StartsWith("ACCT_"))
                            link.Send(CapitalImage(state));
                        else if (handle.StartsWith("ACCTPOS_"))
                            foreach (Position p in state.Positions.Values)
                                link.Send(PositionImage(state, p));
                        break;
                    }
                case "DDS|open":
                    {
                        string handle = MessageParser.Parse(message, 2).Arguments[1];
                        if (handle == "SUMMARY_ITS")
                            link.Send(Compose("image", new[] { handle }, 5, 1));
                        else if (handle == DeviceStateKey(link.User))
                            _deviceStateLinks[link] = handle;
                        break;
                    }
                case "ORD|add":
                    AddOrder(state, msg);
                    break;
                case "ORD|cancel":
                case "ORD|change":
                    ChangeOrder(state, msg, first == "cancel");
                    break;
                case "ORD|calculate":
                    {
                        double amount = Number(Attr(msg, 3)) * Number(Attr(msg, 4));
                        double fee = Math.Round(amount * Settings.FeeRate, 2);
                        link.Send(Compose("image", new[] { "CALCD_" + state.Account.User }, 100, 0, 402, fee, 403, 0, 404, 0, 405, fee, 406, amount));
                        break;
                    }
                case "ORD|deposit":
                    MoveCash(state, Number(Attr(msg, 3)), Attr(msg, 11) == "1", null);
                    break;
                case "ORD|depositcash":
                    MoveCash(state, Number(Attr(msg, 3)), Attr(msg, 11) == "1", Attr(msg, 1510));
                    break;
                case "BANK|RESIGN":
                    {
                        bool ok = Attr(msg, 1510) == state.Account.CashPassword;
                        Push(state, Compose("image", new[] { "RESIGN_" + state.Account.User }, 10, state.Account.User, 5, ok ? 1 : 0,
                            39, ok ? 0 : -70001, 25, ok ? "解约成功" : "资金密码错误", 487, Attr(msg, 487)));
                        break;
                    }
            }
        }

        private void CustomQuery(Link link, AccountState state, MessageTO msg)
        {
            string function = Attr(msg, 457);
            string[] args = { function };
            Account a = state.Account;
            switch (function)
            {
                case "GetMoreAcctInfo":
                    link.Send(Compose("customquery", args, 457, function, EKeys.AccountId, a.User, EKeys.UserId, UserNo(a), EKeys.AccountName, a.User,
                        EKeys.UserName, a.User, EKeys.PMERole, "ROLE.SYNTHETICMEM", EKeys.AccountRole, 1, EKeys.CompanyCode, "PME", EKeys.BrokerId, "PME"));
                    break;
                case "LoadAccountBankList":
                    link.Send(Compose("customquery", args, 457, function, 20, a.BankId, 452, a.BankAccount, 21, a.BankName, 1450, a.MerchantId, 75, a.BankCode));
                    break;
                case "GetSeedID":
                    link.Send(Compose("customquery", args, 457, function, 486, _nextSeed++));
                    break;
                case "LoadAnnouncement":
                    {
                        DateTime from, to;
                        bool hasFrom = DateTime.TryParse(Attr(msg, 200), out from);
                        bool hasTo = DateTime.TryParse(Attr(msg, 201), out to);
                        foreach (Announcement n in Announcements)
                        {
                            if ((hasFrom && n.Created.Date < from.Date) || (hasTo && n.Created.Date > to.Date))
                                continue;
                            string date = n.Created.ToString("yyyy-MM-dd HH:mm:ss");
                            link.Send(Compose("customquery", args, 457, function, 0, n.Id, 21, Escape(n.Text.Length > 20 ? n.Text.Substring(0, 20) : n.Text),
                                25, Escape(n.Text), 200, date, 201, date, 202, n.Created.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss"), 5, 1));
                        }
                        break;
                    }
            }
        }

        private static double Number(string text)
        {
            return string.IsNullOrEmpty(text) ? 0 : double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static bool IsMarket(Order order)
        {
            return (order.SubmitType & 1) == 1 && (int.Parse(order.Bits ?? "0") & 0x1000000) == 0;
        }

        private void AddOrder(AccountState state, MessageTO msg)
        {
            var order = new Order
            {
                No = _nextOrderNo++,
                Symbol = Attr(msg, 0),
                LimitedPrice = (float)Number(Attr(msg, 3)),
                Qty = (int)Number(Attr(msg, 4)),
                BuySell = (int)Number(Attr(msg, 11)),
                OpenClose = (int)Number(Attr(msg, 12)),
                SubmitType = (int)Number(Attr(msg, 40)),
                Memo = Attr(msg, 74),
                GroupId = Attr(msg, 440),
                Bits = Attr(msg, 490),
                Status = Queued,
                Created = DateTime.Now
            };
            state.Orders.Add(order);
            Symbol symbol = Settings.Symbols.FirstOrDefault(s => s.Code == order.Symbol);
            if (symbol == null)
            {
                Reject(state, order, -20000, -20001, "unknown symbol");
                return;
            }
            if (!IsMarket(order))
            {
                Push(state, OrderImage(state, order));
                PushAccount(state, null);
                return;
            }
            Position p = PositionOf(state, order.Symbol);
            int held = order.BuySell == 0 ? p.Short : p.Long;
            if (order.OpenClose == 2 && held < order.Qty)
            {
                Reject(state, order, -5, -50002, "平仓手数不足");
                return;
            }
            Fill(state, order, symbol, p);
        }

        private void Reject(AccountState state, Order order, int code, int minorCode, string text)
        {
            order.Status = Rejected;
            order.StatusText = text;
            Push(state, Compose("image", new[] { "ERRORD_" + state.Account.User }, 39, code, 464, minorCode, 25, text, 33, Now()));
            Push(state, OrderImage(state, order));
        }

        /// <summary>Fills at the current quote, as the client reads it: a buy at the buy price, a sell at the sell price.</summary>
        private void Fill(AccountState state, Order order, Symbol symbol, Position p)
        {
            float price = order.BuySell == 0 ? symbol.Buy : symbol.Sell;
            order.Status = Filled;
            order.FillQty = order.Qty;
            order.FillPrice = price;
            order.TransNo = (_nextTransNo++).ToString();
            order.Changed = DateTime.Now;
            state.Charges += Math.Round(price * order.Qty * Settings.FeeRate, 2);
            bool buy = order.BuySell == 0;
            if (order.OpenClose == 1)
            {
                if (buy)
                {
                    p.LongAvg = (p.LongAvg * p.Long + price * order.Qty) / (p.Long + order.Qty);
                    p.Long += order.Qty;
                    p.TodayLong += order.Qty;
                }
                else
                {
                    p.ShortAvg = (p.ShortAvg * p.Short + price * order.Qty) / (p.Short + order.Qty);
                    p.Short += order.Qty;
                    p.TodayShort += order.Qty;
                }
            }
            else if (buy)
            {
                order.PL = (p.ShortAvg - price) * order.Qty;
                p.Short -= order.Qty;
            }
            else
            {
                order.PL = (price - p.LongAvg) * order.Qty;
                p.Long -= order.Qty;
            }
            state.Realized += order.PL;
            Push(state, OrderImage(state, order));
            PushAccount(state, order.Symbol);
        }

        private void ChangeOrder(AccountState state, MessageTO msg, bool cancel)
        {
            Order order = state.Orders.FirstOrDefault(o => o.No.ToString() == Attr(msg, 6));
            if (order == null || order.Status != Queued)
            {
                Push(state, Compose("image", new[] { "ERRORD_" + state.Account.User }, 39, -1, 464, -10001, 25, "no queued order " + Attr(msg, 6), 33, Now()));
                return;
            }
            if (cancel)
            {
                order.Status = Cancelled;
            }
            else
            {
                if (msg.Attributes.ContainsKey(3))
                    order.LimitedPrice = (float)Number(Attr(msg, 3));
                if (msg.Attributes.ContainsKey(4))
                    order.Qty = (int)Number(Attr(msg, 4));
            }
            order.Changed = DateTime.Now;
            Push(state, OrderImage(state, order));
            PushAccount(state, null);
        }

        /// <summary>
        /// Moves cash in or out; a money voucher also needs the cash password, and a withdrawal
        /// no more than is free.
        /// </summary>
        private void MoveCash(AccountState state, double amount, bool cashIn, string cashPassword)
        {
            var order = new Order { No = _nextOrderNo++, Symbol = "CNY", LimitedPrice = (float)amount, Qty = 1, BuySell = cashIn ? 1 : 0, OpenClose = 1, SubmitType = 2105344, Bits = "1", Created = DateTime.Now };
            state.Orders.Add(order);
            if (cashPassword != null && cashPassword != state.Account.CashPassword)
            {
                Reject(state, order, -70000, -70001, "资金密码错误");
                return;
            }
            Dictionary<int, double> capital = Capital(state);
            if (!cashIn && amount > capital[EKeys.TradeLimit])
            {
                Reject(state, order, -61003, -61003, "可出金金额不足，不能出金");
                return;
            }
            state.Cash.Add(new CashMove { No = order.No, Amount = amount, In = cashIn, Time = DateTime.Now, Before = capital[EKeys.Balance] });
            order.Status = Filled;
            order.FillQty = 1;
            order.TransNo = (_nextTransNo++).ToString();
            Push(state, OrderImage(state, order));
            PushAccount(state, null);
        }

        private static Position PositionOf(AccountState state, string symbol)
        {
            Position p;
            if (!state.Positions.TryGetValue(symbol, out p))
                state.Positions[symbol] = p = new Position { Symbol = symbol };
            return p;
        }

        /// <summary>The account's figures at the current quotes, by EKeys tag.</summary>
        public Dictionary<int, double> Capital(AccountState state)
        {
            double unreal = 0, margin = 0, market = 0, frozen = 0;
            foreach (Position p in state.Positions.Values)
            {
                Symbol s = Settings.Symbols.First(x => x.Code == p.Symbol);
                unreal += (s.Sell - p.LongAvg) * p.Long + (p.ShortAvg - s.Buy) * p.Short;
                market += s.Sell * p.Long + s.Buy * p.Short;
                margin += (p.LongAvg * p.Long + p.ShortAvg * p.Short) * s.MarginRate;
            }
            foreach (Order o in state.Orders.Where(o => o.Status == Queued && o.OpenClose == 1 && o.Symbol != "CNY"))
                frozen += o.LimitedPrice * o.Qty * Settings.Symbols.First(x => x.Code == o.Symbol).MarginRate;
            double deposits = state.Cash.Where(c => c.In).Sum(c => c.Amount);
            double withdrawals = state.Cash.Where(c => !c.In).Sum(c => c.Amount);
            double balance = state.Account.Balance + deposits - withdrawals + state.Realized - state.Charges;
            double equity = balance + unreal;
            return new Dictionary<int, double>
            {
                { EKeys.Balance, balance }, { EKeys.TradeLimit, equity - margin - frozen }, { EKeys.BODTradeLimit, state.Account.Balance },
                { EKeys.TotalPL, state.Realized + unreal }, { EKeys.UnRealPL, unreal }, { EKeys.NetEquity, equity }, { EKeys.MntMargin, margin },
                { EKeys.FrozenMargin, frozen }, { EKeys.TotalDeposit, deposits }, { EKeys.TotalWithdraw, withdrawals }, { EKeys.Charges, state.Charges },
                { EKeys.RiskRatio, margin > 0 ? equity / margin : 0 }, { EKeys.CurrentMarket, market }, { EKeys.AccountType, 1 }
            };
        }

        private string CapitalImage(AccountState state)
        {
            var pairs = new List<object> { EKeys.AccountId, state.Account.User };
            foreach (KeyValuePair<int, double> figure in Capital(state))
            {
                pairs.Add(figure.Key);
                pairs.Add(Math.Round(figure.Value, 4));
            }
            return Compose("image", new[] { "ACCT_" + state.Account.User }, pairs.ToArray());
        }

        private static string PositionImage(AccountState state, Position p)
        {
            return Compose("image", new[] { "ACCTPOS_" + state.Account.User }, EKeys.StockSymbol, p.Symbol, EKeys.Symbol, p.Symbol,
                EKeys.AccountId, state.Account.User, EKeys.BODLongPosition, p.Long - p.TodayLong, EKeys.BODShortPosition, p.Short - p.TodayShort,
                EKeys.LongPosition, p.Long, EKeys.LongAvgPrice, p.LongAvg, EKeys.ShortPosition, p.Short, EKeys.ShortAvgPrice, p.ShortAvg,
                EKeys.TodayOpenLongQty, p.TodayLong, EKeys.TodayOpenShortQty, p.TodayShort);
        }

        /// <summary>An order's ORDA_ image, echoing the tags the client reads back.</summary>
        private static string OrderImage(AccountState state, Order o)
        {
            var pairs = new List<object> { 0, o.Symbol, 3, o.LimitedPrice, 4, o.Qty, 5, o.Status, 6, o.No, 7, o.No, 10, state.Account.User,
                11, o.BuySell, 12, o.OpenClose, 20, "PME", 33, o.Created.ToString("HH:mm:ss"), 34, o.FillQty, 40, o.SubmitType,
                122, o.Status == Queued ? o.Qty : 0, 501, o.Created.ToString("yyyy-MM-dd HH:mm:ss") };
            if (o.Status == Filled)
                pairs.AddRange(new object[] { 8, o.TransNo, 42, o.FillPrice });
            if (o.Memo != null)
                pairs.AddRange(new object[] { 74, o.Memo });
            if (o.GroupId != null)
                pairs.AddRange(new object[] { 440, o.GroupId });
            if (o.Bits != null)
                pairs.AddRange(new object[] { 490, o.Bits });
            if (o.Changed != null)
                pairs.AddRange(new object[] { 1119, o.Changed.Value.ToString("yyyy-MM-dd HH:mm:ss") });
            if (o.StatusText != null)
                pairs.AddRange(new object[] { 187, o.StatusText });
            return Compose("image", new[] { "ORDA_" + state.Account.User }, pairs.ToArray());
        }

        /// <summary>Sends a message to every ITS link of the account.</summary>
        private void Push(AccountState state, string message)
        {
            foreach (Link link in _itsLinks.Where(l => l.User == state.Account.User).ToList())
                link.Send(message);
        }

        /// <summary>Pushes the account's capital, and the position of the symbol given.</summary>
        private void PushAccount(AccountState state, string symbol)
        {
            if (symbol != null)
                Push(state, PositionImage(state, PositionOf(state, symbol)));
            Push(state, CapitalImage(state));
        }

        /// <summary>Ends the user's sessions: each device-state subscriber is told to log out.</summary>
        public int Kick(string user)
        {
            lock (_state)
            {
                int count = 0;
                foreach (KeyValuePair<Link, string> pair in _deviceStateLinks.Where(p => p.Key.User == user).ToList())
                {
                    pair.Key.Send(Compose("image", new[] { pair.Value }, 1, pair.Key.Session, 5, -1));
                    _sessions.Remove(pair.Key.Session);
                    count++;
                }
                return count;
            }
        }

        /// <summary>Closes the user's ITS links, as a dropped network would.</summary>
        public int Drop(string user)
        {
            lock (_state)
            {
                List<Link> links = _itsLinks.Where(l => l.User == user).ToList();
                links.ForEach(l => l.Close());
                _itsLinks.RemoveAll(links.Contains);
                return links.Count;
            }
        }
    }
}
