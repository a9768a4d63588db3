// The stand-in for the servers the client talks to, which can't be had here. It plays the login
// server (CSSM, through the TOMSEncryption replacement), the address lookup (CDDS) and the SSM
// here, the DDS, ITS and report and update HTTP servers in the other parts of the class.
// Every reply is computed from the request and the stand-in's own state; it is no copy of the
// real servers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TOMSEncryption;
using Torravo.Client.Common;

namespace TraderServer
{
    public partial class Server
    {
        public readonly ServerSettings Settings;

        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private readonly object _state = new object();

        /// <summary>Live sessions: session id to the account's user.</summary>
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();

        public Server(ServerSettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Starts every listener on Settings.Host. A port of 0 takes a free one, written back
        /// into Settings so that the CDDS replies name it.
        /// </summary>
        public void Start()
        {
            Settings.CssmPort = Listen(Settings.CssmPort, tcp =>
            {
                var hook = new TOMSEncryptionHook("GB18030");
                var link = new Link(tcp, hook);
                hook.OnMessageReceived += m => Dispatch(link, m, HandleCssm);
                var buffer = new byte[4096];
                int n;
                while ((n = Read(tcp, buffer)) > 0)
                    hook.ReceiveData(buffer.Take(n).ToArray());
            });
            Settings.CddsPort = Listen(Settings.CddsPort, tcp => ServeLines(new Link(tcp, null), HandleCdds));
            Settings.SsmPort = Listen(Settings.SsmPort, tcp => ServeLines(new Link(tcp, null), HandleSsm));
            StartDds();
            StartIts();
            StartHttp();
        }

        public void Stop()
        {
            foreach (TcpListener listener in _listeners)
                listener.Stop();
            if (_http != null)
                _http.Close();
        }

        private int Listen(int port, Action<TcpClient> serve)
        {
            var listener = new TcpListener(IPAddress.Parse(Settings.Host), port);
            listener.Start();
            _listeners.Add(listener);
            Background(() =>
            {
                while (true)
                {
                    TcpClient tcp;
                    try
                    {
                        tcp = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Background(() =>
                    {
                        serve(tcp);
                        tcp.Close();
                    });
                }
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private static void Background(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }

        private static int Read(TcpClient tcp, byte[] buffer)
        {
            try
            {
                return tcp.GetStream().Read(buffer, 0, buffer.Length);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>Serves a CRLF line link until the client closes it.</summary>
        private void ServeLines(Link link, Action<Link, string> handler)
        {
            try
            {
                var reader = new StreamReader(link.Stream, Link.TextEncoding);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0)
                        Dispatch(link, line, handler);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (_state)
                Closed(link);
        }

        /// <summary>Handles one request at a time, so handlers share the state without locks.</summary>
        private void Dispatch(Link link, string message, Action<Link, string> handler)
        {
            Console.WriteLine("  < " + message);
            lock (_state)
            {
                try
                {
                    handler(link, message);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("  failed: " + ex);
                }
            }
        }

        partial void Closed(Link link);

        /// <summary>Composes "command|args|tag|value|...|" from tag and value pairs.</summary>
        public static string Compose(string command, string[] arguments, params object[] pairs)
        {
            var msg = new MessageTO { Command = command, Arguments = arguments == null ? null : arguments.ToList(), Attributes = new Dictionary<int, string>() };
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                msg.Attributes[(int)pairs[i]] = Convert.ToString(pairs[i + 1], System.Globalization.CultureInfo.InvariantCulture);
            return MessageComposer.Compose(msg);
        }

        private static string Error(int code, string text)
        {
            return Compose("error", null, 25, text, 39, code);
        }

        private static string Attr(MessageTO msg, int tag)
        {
            string value;
            return msg.Attributes.TryGetValue(tag, out value) ? value : null;
        }

        private Account FindAccount(string user)
        {
            return Settings.Accounts.FirstOrDefault(a => a.User == user);
        }

        private string UserNo(Account account)
        {
            return (Settings.Accounts.IndexOf(account) + 1).ToString();
        }

        private static string DeviceStateKey(string user)
        {
            return "DSK_" + user;
        }

        private void HandleCssm(Link link, string message)
        {
            MessageTO msg = MessageParser.Parse(message);
            if (msg.Command == "login")
                Login(link, msg);
            else if (msg.Command == "password")
                ChangePassword(link, msg, "password", a => a.Password, (a, p) => a.Password = p, 11, "密码修改失败");
        }

        /// <summary>
        /// Checks the user and password; on success opens a session and answers it, with the
        /// caller's address as the WAN IP.
        /// </summary>
        private void Login(Link link, MessageTO msg)
        {
            Account account = FindAccount(Attr(msg, 13));
            if (account == null || account.Password != Attr(msg, 21))
            {
                link.Send(Error(10, "登录失败"));
                return;
            }
            link.User = account.User;
            link.Session = Guid.NewGuid().ToString("N");
            _sessions[link.Session] = account.User;
            link.Send(Compose("session", null, 0, link.Session, 13, UserNo(account), 22, 1, 77, Settings.InstanceId,
                101, DeviceStateKey(account.User), 102, Settings.HeartbeatSeconds, 191, Guid.NewGuid().ToString("N").Substring(0, 16),
                100, link.RemoteIP, 200, "PMETrade"));
        }

        private void ChangePassword(Link link, MessageTO msg, string reply, Func<Account, string> get, Action<Account, string> set, int code, string text)
        {
            Account account = FindAccount(Attr(msg, 13));
            if (account == null || get(account) != Attr(msg, 21) || string.IsNullOrEmpty(Attr(msg, 25)))
            {
                link.Send(Error(code, text));
                return;
            }
            set(account, Attr(msg, 25));
            link.Send(Compose(reply, null, 13, account.User, 21, Attr(msg, 21), 25, Attr(msg, 25)));
        }

        /// <summary>Answers "open|inst|OMSID_id|mode|image|" with the addresses of the servers.</summary>
        private void HandleCdds(Link link, string message)
        {
            MessageTO msg = MessageParser.Parse(message, 4);
            string handle = msg.Arguments[1];
            if (msg.Command != "open" || handle != "OMSID_" + Settings.InstanceId)
            {
                link.Send(Error(1, "unknown instance " + handle));
                return;
            }
            string host = Settings.Host;
            link.Send(Compose("image", new[] { handle }, 200, "SSM=" + host + ":" + Settings.SsmPort, 201, "ITS=" + host + ":" + Settings.ItsPort,
                202, "DDS=" + host + ":" + Settings.DdsPort, 203, "ORD=" + host + ":" + Settings.ItsPort));
        }

        private void HandleSsm(Link link, string message)
        {
            MessageTO msg = MessageParser.Parse(message);
            switch (msg.Command)
            {
                case "login":
                    Login(link, msg);
                    break;
                case "logout":
                    _sessions.Remove(Attr(msg, 0));
                    link.Close();
                    break;
                case "checkpwd":
                    Account account = FindAccount(Attr(msg, 13));
                    link.Send(account != null && account.Password == Attr(msg, 21)
                        ? Compose("password", null, 13, account.User)
                        : Error(14, "密码验证失败"));
                    break;
                case "password":
                    ChangePassword(link, msg, "password", a => a.Password, (a, p) => a.Password = p, 11, "密码修改失败");
                    break;
                case "cashpassword":
                    ChangePassword(link, msg, "cashpassword", a => a.CashPassword, (a, p) => a.CashPassword = p, 17, "出让金密码修改失败");
                    break;
            }
        }
    }
}
