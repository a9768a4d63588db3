// One client connection of the stand-in: it writes replies in the link's framing, and remembers
// the user and session that logged in through it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TOMSEncryption;

namespace TraderServer
{
    public class Link
    {
        public static readonly Encoding TextEncoding = Encoding.GetEncoding("GB18030");

        private readonly TcpClient _tcp;
        private readonly NetworkStream _stream;
        private readonly TOMSEncryptionHook _hook;
        private readonly object _lock = new object();

        public string User;
        public string Session;

        public Link(TcpClient tcp, TOMSEncryptionHook hook)
        {
            _tcp = tcp;
            _stream = tcp.GetStream();
            _hook = hook;
            if (hook != null)
                hook.OnDataSent += Write;
        }

        public NetworkStream Stream
        {
            get { return _stream; }
        }

        public string RemoteIP
        {
            get { return ((IPEndPoint)_tcp.Client.RemoteEndPoint).Address.ToString(); }
        }

        /// <summary>Sends one message: through the encryption hook, or as a CRLF line.</summary>
        public void Send(string message)
        {
            Console.WriteLine("  > " + message);
            if (_hook != null)
                _hook.SendMessage(message);
            else
                Write(TextEncoding.GetBytes(message + "\r\n"));
        }

        private void Write(byte[] bytes)
        {
            try
            {
                lock (_lock)
                    _stream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                Console.WriteLine("  write failed: " + ex.Message);
            }
        }

        public void Close()
        {
            _tcp.Close();
        }
    }
}
