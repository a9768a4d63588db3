using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using log4net;

namespace Torravo.Client.Common.Base
{
    /// <summary>
    /// One event of a Connector: what happened and, for Data, the message received.
    /// </summary>
    public class ConnectorData
    {
        public ConnectorEvent Event { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// The line link of the SSM, DDS and ITS services: one message a line, ended by CRLF, in
    /// GB18030. Connect returns at once; everything that happens is raised through OnMessage on the
    /// connector's own thread.
    /// </summary>
    public class Connector
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Connector));

        private static readonly Encoding TextEncoding = Encoding.GetEncoding("GB18030");

        private static int _reconnectTimes;

        public delegate void MessageEvent(ConnectorData data);

        public event MessageEvent OnMessage;

        private readonly object _sendLock = new object();
        private readonly object _linkLock = new object();
        private TcpClient _client;
        private NetworkStream _stream;
        private volatile bool _closed;

        /// <summary>Every link is TCP; isTcp is taken as the services pass it.</summary>
        public Connector(bool isTcp)
        {
        }

        /// <summary>
        /// Connects on a thread of its own: Connecting for each attempt, Connected on success, then
        /// one Data event a message until the link drops (Failed). When retryTimes retries,
        /// retryInterval seconds apart, all fail, Error is raised.
        /// </summary>
        public void Connect(string ip, int port, int retryTimes, int retryInterval)
        {
            _closed = false;
            var thread = new Thread(() => Run(ip, port, retryTimes, retryInterval));
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run(string ip, int port, int retryTimes, int retryInterval)
        {
            for (int attempt = 0; ; attempt++)
            {
                if (_closed)
                    return;
                Raise(ConnectorEvent.Connecting, ip + ":" + port);
                try
                {
                    var client = new TcpClient();
                    client.Connect(ip, port);
                    lock (_linkLock)
                    {
                        // A Disconnect made while this connect was under way closes the new link.
                        if (_closed)
                        {
                            client.Close();
                            return;
                        }
                        _client = client;
                        _stream = client.GetStream();
                    }
                    break;
                }
                catch (SocketException ex)
                {
                    _log.WarnFormat("Connect {0}:{1} attempt {2}: {3}", ip, port, attempt + 1, ex.Message);
                    if (attempt >= retryTimes)
                    {
                        Raise(ConnectorEvent.Error, ex.Message);
                        return;
                    }
                    Thread.Sleep(retryInterval * 1000);
                }
            }
            Raise(ConnectorEvent.Connected, ip + ":" + port);
            try
            {
                var reader = new StreamReader(_stream, TextEncoding);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                        continue;
                    try
                    {
                        Raise(ConnectorEvent.Data, line);
                    }
                    catch (Exception ex)
                    {
                        // A message its handler cannot take is logged; the link goes on.
                        _log.Error("Handling " + line + ": " + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!_closed)
                    _log.Warn("Read: " + ex.Message);
            }
            if (!_closed)
                Raise(ConnectorEvent.Failed, ip + ":" + port);
        }

        /// <summary>Sends one message; it is dropped, and logged, when the link is not up.</summary>
        public void Send(string message)
        {
            byte[] bytes = TextEncoding.GetBytes(message + "\r\n");
            try
            {
                lock (_sendLock)
                {
                    _stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception ex)
            {
                _log.Warn("Send failed: " + ex.Message);
            }
        }

        public void Disconnect()
        {
            lock (_linkLock)
            {
                _closed = true;
                if (_client != null)
                    _client.Close();
            }
            Raise(ConnectorEvent.Disconnected, null);
        }

        /// <summary>Counts the reconnects made through this process, and logs the count.</summary>
        public static void CheckReconnectTimes()
        {
            _log.InfoFormat("Reconnect times: {0}", Interlocked.Increment(ref _reconnectTimes));
        }

        private void Raise(ConnectorEvent e, string message)
        {
            MessageEvent handler = OnMessage;
            if (handler != null)
                handler(new ConnectorData { Event = e, Message = message });
        }
    }
}
