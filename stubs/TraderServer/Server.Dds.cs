// The stand-in's DDS: the symbol list, quotes as an image then updates under the client's own
// handle, the ping, and announcements to the handle_ann subscription.
using System;
using System.Collections.Generic;
using System.Linq;
using Torravo.Client.Common;

namespace TraderServer
{
    public partial class Server
    {
        private class Subscription
        {
            public Link Link;
            public string Handle;
            public string Symbol;
        }

        public class Announcement
        {
            public int Id;
            public string Text;
            public DateTime Created;
        }

        private readonly List<Subscription> _quoteSubscriptions = new List<Subscription>();
        private readonly List<Subscription> _announcementSubscriptions = new List<Subscription>();
        public readonly List<Announcement> Announcements = new List<Announcement>();

        private void StartDds()
        {
            foreach (Symbol s in Settings.Symbols)
            {
                s.High = Math.Max(s.Buy, s.Sell);
                s.Low = Math.Min(s.Buy, s.Sell);
            }
            Settings.DdsPort = Listen(Settings.DdsPort, tcp => ServeLines(new Link(tcp, null), HandleDds));
        }

        private void HandleDds(Link link, string message)
        {
            switch (MessageParser.ParseCommand(message))
            {
                case "verify":
                    VerifySession(link, MessageParser.Parse(message));
                    break;
                case "open":
                    {
                        List<string> args = MessageParser.Parse(message, 4).Arguments;
                        string handle = args[0];
                        if (handle.EndsWith("_GROUP") && args[1] == "PME")
                        {
                            var pairs = new List<object>();
                            for (int i = 0; i < Settings.Symbols.Count; i++)
                            {
                                pairs.Add(i + 1);
                                pairs.Add(Settings.Symbols[i].Code);
                            }
                            link.Send(Compose("image", new[] { handle }, pairs.ToArray()));
                        }
                        else if (handle == "hdl_ping")
                        {
                            link.Send(Compose("image", new[] { handle }, 0, args[1], 33, Now()));
                        }
                        else
                        {
                            Symbol symbol = Settings.Symbols.FirstOrDefault(s => s.Code == args[1]);
                            if (symbol == null)
                                return;
                            _quoteSubscriptions.Add(new Subscription { Link = link, Handle = handle, Symbol = symbol.Code });
                            link.Send(Compose("image", new[] { handle }, 0, symbol.Code, 21, symbol.Code, 505, symbol.Name, 23, "CNY", 20, "PME",
                                1, symbol.Sell, 2, symbol.Buy, 37, symbol.High, 32, symbol.Low, 31, symbol.Close, 504, 1, 2031, 100, 194, 1000,
                                3307, 1, 3308, 1, 3301, symbol.MarginRate, 3314, 2, 33, Now(), 134, DateTime.Now.ToString("yyyyMMdd")));
                        }
                        break;
                    }
                case "close":
                    {
                        string handle = MessageParser.Parse(message, 1).Arguments[0];
                        _quoteSubscriptions.RemoveAll(s => s.Link == link && s.Handle == handle);
                        break;
                    }
                case "DDS":
                    {
                        List<string> args = MessageParser.Parse(message, 6).Arguments;
                        if (args[1] == "list" && args[3] == "ANNLIST")
                            _announcementSubscriptions.Add(new Subscription { Link = link, Handle = args[2] });
                        break;
                    }
            }
        }

        /// <summary>Takes the session a DDS or ITS link verifies with, when it is live.</summary>
        private bool VerifySession(Link link, MessageTO msg)
        {
            string user;
            if (!_sessions.TryGetValue(Attr(msg, 0) ?? "", out user))
                return false;
            link.Session = Attr(msg, 0);
            link.User = user;
            return true;
        }

        private static string Now()
        {
            return DateTime.Now.ToString("HH:mm:ss");
        }

        /// <summary>
        /// Sets a symbol's prices, pushes the change to its subscribers and revalues the accounts
        /// that hold it.
        /// </summary>
        public void SetPrice(string code, float buy, float sell)
        {
            lock (_state)
            {
                Symbol symbol = Settings.Symbols.FirstOrDefault(s => s.Code == code);
                if (symbol == null)
                    throw new ArgumentException("unknown symbol " + code);
                symbol.Buy = buy;
                symbol.Sell = sell;
                symbol.High = Math.Max(symbol.High, Math.Max(buy, sell));
                symbol.Low = Math.Min(symbol.Low, Math.Min(buy, sell));
                foreach (Subscription s in _quoteSubscriptions.Where(s => s.Symbol == code).ToList())
                    s.Link.Send(Compose("update", new[] { s.Handle }, 1, sell, 2, buy, 37, symbol.High, 32, symbol.Low, 33, Now()));
                foreach (AccountState account in _accounts.Values.Where(a => a.Positions.ContainsKey(code)).ToList())
                    PushAccount(account, code);
            }
        }

        /// <summary>
        /// Records an announcement and pushes it to the handle_ann subscribers, addressed to all
        /// ("***").
        /// </summary>
        public void Announce(string text)
        {
            lock (_state)
            {
                Announcements.Add(new Announcement { Id = Announcements.Count + 1, Text = text, Created = DateTime.Now });
                foreach (Subscription s in _announcementSubscriptions)
                    s.Link.Send(Compose("image", new[] { s.Handle }, 25, Escape(text), 13, "***"));
            }
        }

        /// <summary>The escapes announcement bodies use for CR LF and the field separator.</summary>
        private static string Escape(string text)
        {
            return text.Replace("\r\n", "'#13#10'").Replace("|", "'#20'");
        }

        partial void Closed(Link link)
        {
            _quoteSubscriptions.RemoveAll(s => s.Link == link);
            _announcementSubscriptions.RemoveAll(s => s.Link == link);
            _itsLinks.Remove(link);
            _deviceStateLinks.Remove(link);
        }
    }
}
