/*
 * Runs the client's start-up exchange with a login server, called CSSM here, and a CDDS server.
 * The single shared instance opens a TCP connection, starts a background reader thread, and sends
 * a login or password-change message through a TOMSEncryptionHook. The hook's outgoing bytes reach
 * the socket through HookDataSent, and received bytes pass through ReceiveLoop and
 * ProcessReceivedData into the hook, whose messages arrive at HookMessageReceived. A "session"
 * reply for an account leads to RequestEOMS, a separate plain-text exchange with the CDDS address
 * stored by Connect, whose result goes to OnEOMSResult. Errors and password-change results go to
 * the other two callbacks.
 */
using Torravo.Client.Common.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Security.Cryptography;
using Newtonsoft.Json;
using TOMSEncryption;

namespace Torravo.Client.Common.Service
{
    public class InitService
    {
        /// <summary>
        /// Keeps the addresses and credentials passed to Connect; the CSSM address goes into the
        /// CTSS fields, and RequestEOMS later reads the CDDS address, so Connect must have run
        /// before a session reply is handled.
        /// </summary>
        private class OtherServerInfo
        {
            private string ipCTSS;

            private int portCTSS;

            private string ipCDDS;

            private int portCDDS;

            private string username;

            public void SetIpCTSS(string n)
            {
                this.ipCTSS = n;
            }

            public string GetIpCTSS()
            {
                return this.ipCTSS;
            }

            public void SetPortCTSS(int n)
            {
                this.portCTSS = n;
            }

            public int GetPortCTSS()
            {
                return this.portCTSS;
            }

            public void SetIpCDDS(string n)
            {
                this.ipCDDS = n;
            }

            public string GetIpCDDS()
            {
                return this.ipCDDS;
            }

            public void SetPortCDDS(int n)
            {
                this.portCDDS = n;
            }

            public int GetPortCDDS()
            {
                return this.portCDDS;
            }

            public void SetUsername(string n)
            {
                this.username = n;
            }

            public string GetUsername()
            {
                return this.username;
            }

            public string password
            {
                get;
                set;
            }
        }

        public delegate void EOMSResult(EOMSResultObject oEOMSResult);

        public delegate void ErrorResult(ErrorResultObject oErrorResult);

        public delegate void ChangePasswordResult(ChangePasswordResultObject oChangePasswordResult);

        /// <summary>
        /// Encoding name given to the encryption hook; the CDDS exchange in RequestEOMS uses ASCII
        /// instead.
        /// </summary>
        private const string EncodingName = "GB18030";

        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created when the type is initialised; with the private constructor, Instance is the only
        /// way to reach it, so every caller shares the connection fields below.
        /// </summary>
        private static InitService instance = new InitService();

        private InitService.OtherServerInfo serverInfo;

        /// <summary>
        /// Replaced on each Connect or ChangePassword; HookDataSent and ReceiveLoop use whichever
        /// stream was opened last.
        /// </summary>
        private TcpClient tcpClient;

        private NetworkStream networkStream;

        /// <summary>
        /// Read by the reader thread and cleared by HookMessageReceived or a failed read; volatile
        /// so the loop sees the change on its next check.
        /// </summary>
        private volatile bool isRunning;

        private Thread receiveThread;

        private TOMSEncryptionHook encryptionHook;

        /// <summary>
        /// Public callback fields; each call site checks for null, so an unset callback simply
        /// drops that result.
        /// </summary>
        public EOMSResult OnEOMSResult;

        public ErrorResult OnErrorResult;

        public ChangePasswordResult OnChangePasswordResult;

        private string wanIP;

        public string WanIP
        {
            get
            {
                return this.wanIP;
            }
            set
            {
                this.wanIP = value;
            }
        }

        /// <summary>
        /// Hooks the encryption events here; since only one instance exists, each handler is
        /// attached exactly once.
        /// </summary>
        private InitService()
        {
            this.serverInfo = new InitService.OtherServerInfo();
            this.encryptionHook = new TOMSEncryptionHook(EncodingName);
            this.encryptionHook.OnDataSent += new TDataSentEvent(this.HookDataSent);
            this.encryptionHook.OnMessageReceived += new TMessageReceivedEvent(this.HookMessageReceived);
        }

        public static InitService Instance()
        {
            return InitService.instance;
        }

        /// <summary>
        /// Called by the hook with bytes to send; it writes to networkStream, so Connect or
        /// ChangePassword must have opened the stream first.
        /// </summary>
        private void HookDataSent(byte[] n)
        {
            InitService.log.DebugFormat("Sent {0}", n.Length);
            this.networkStream.Write(n, 0, n.Length);
        }

        private void HookMessageReceived(string n)
        {
            // Cleared before any command is handled, so the reader loop stops after its current
            // pass once a message has arrived; commands other than the three below are ignored.
            this.isRunning = false;
            string command = MessageParser.ParseCommand(n);
            switch (command)
            {
                case "session":
                    InitService.log.Info("Recv: " + n);
                    LoginResultObject loginResultObject = LoginResultObject.Parse(n);
                    // WanIP is stored before the account type is checked, so it is kept even when
                    // the login is rejected with 2002.
                    this.WanIP = loginResultObject.WanIP;
                    if (loginResultObject.Type == LoginResultObject.AccountType.Account)
                    {
                        this.RequestEOMS(loginResultObject.InstanceId);
                        return;
                    }

                    // Any account type other than Account is reported as error 2002 with no
                    // message text.
                    ErrorResultObject errorResultObject = new ErrorResultObject();
                    errorResultObject.ErrorCode = 2002;
                    if (this.OnErrorResult != null)
                    {
                        this.OnErrorResult(errorResultObject);
                    }
                    break;
                case "error":
                    InitService.log.Info("Recv: " + n);
                    if (this.OnErrorResult != null)
                    {
                        this.OnErrorResult(ErrorResultObject.Parse(n));
                    }
                    break;
                case "password":
                    // The reply itself is not logged; a fixed masked line is written instead.
                    InitService.log.Info("Recv: password|******|******|");
                    if (this.OnChangePasswordResult != null)
                    {
                        this.OnChangePasswordResult(ChangePasswordResultObject.Parse(n));
                    }
                    break;
            }
        }

        /// <summary>
        /// Only a SocketException from connecting becomes error 2001; any other exception from the
        /// TcpClient calls reaches the caller. After a failure no thread is started and nothing is
        /// sent.
        /// </summary>
        public void Connect(string ipCSSM, int portCSSM, string ipCDDS, int portCDDS, string username, string password, string localIP)
        {
            try
            {
                this.tcpClient = new TcpClient();
                InitService.log.InfoFormat("Connect to CSSM: {0}:{1}", ipCSSM, portCSSM);
                this.tcpClient.Connect(ipCSSM, portCSSM);
            }
            catch (SocketException ex)
            {
                InitService.log.Error("Connect to CSSM: " + ex);
                if (this.OnErrorResult != null)
                {
                    ErrorResultObject errorResultObject = new ErrorResultObject();
                    errorResultObject.ErrorCode = 2001;
                    errorResultObject.ErrorMessage = "无法连接到服务器-" + ipCSSM + ":" + portCSSM;
                    this.OnErrorResult(errorResultObject);
                }
                return;
            }
            // The flag and stream are set before the reader thread starts, since the loop reads
            // both at once; it is a background thread, so it does not keep the process alive.
            this.isRunning = true;
            this.networkStream = this.tcpClient.GetStream();
            this.receiveThread = new Thread(new ThreadStart(this.ReceiveLoop));
            this.receiveThread.SetApartmentState(ApartmentState.STA);
            this.receiveThread.IsBackground = true;
            this.receiveThread.Start();
            // Saved for RequestEOMS, which connects to the CDDS address when the session reply
            // comes back.
            this.serverInfo.SetIpCTSS(ipCSSM);
            this.serverInfo.SetPortCTSS(portCSSM);
            this.serverInfo.SetIpCDDS(ipCDDS);
            this.serverInfo.SetPortCDDS(portCDDS);
            this.serverInfo.SetUsername(username);
            this.serverInfo.password = password;
            LoginObject loginObject = new LoginObject();
            loginObject.Username = username;
            loginObject.Password = password;
            loginObject.TargetIP = ipCSSM;
            loginObject.TargetPort = portCSSM.ToString();
            loginObject.LocalIP = localIP;
            // Sent through the hook, whose outgoing bytes reach the socket via HookDataSent.
            this.encryptionHook.SendMessage(loginObject.ToString());
            // The copy with the password replaced is what gets logged, so the log line shows
            // asterisks instead of the password.
            LoginObject loginObject2 = loginObject.Clone();
            loginObject2.Password = "******";
            InitService.log.Info("Sent: " + loginObject2.ToString());
        }

        /// <summary>
        /// Skips both servers: it builds the result from the caller's addresses and raises
        /// OnEOMSResult at once on the calling thread, opening no connection.
        /// </summary>
        public void LocalConfig(string SSMIP, int SSMPort, string DDSIP, int DDSPort, string ITSIP, int ITSPort)
        {
            EOMSResultObject eOMSResultObject = new EOMSResultObject();
            eOMSResultObject.DDSIP = DDSIP;
            eOMSResultObject.DDSPort = DDSPort;
            eOMSResultObject.ITSIP = ITSIP;
            eOMSResultObject.ITSPort = ITSPort;
            eOMSResultObject.SSMIP = SSMIP;
            eOMSResultObject.SSMPort = SSMPort;
            if (this.OnEOMSResult != null)
            {
                this.OnEOMSResult(eOMSResultObject);
            }
        }

        /// <summary>
        /// Same connect, reader and send steps as Connect, but nothing is saved to serverInfo; the
        /// answer arrives in HookMessageReceived as a "password" or "error" reply.
        /// </summary>
        public void ChangePassword(string ipCSSM, int portCSSM, string username, string oldPassword, string newPassword)
        {
            this.tcpClient = new TcpClient();
            try
            {
                InitService.log.InfoFormat("Connect CSSM to change password: {0}:{1}", ipCSSM, portCSSM);
                this.tcpClient.Connect(ipCSSM, portCSSM);
            }
            catch (SocketException)
            {
                if (this.OnErrorResult != null)
                {
                    ErrorResultObject errorResultObject = new ErrorResultObject();
                    errorResultObject.ErrorCode = 2001;
                    errorResultObject.ErrorMessage = "无法连接到服务器-" + ipCSSM + ":" + portCSSM;
                    this.OnErrorResult(errorResultObject);
                }
                return;
            }
            this.isRunning = true;
            this.networkStream = this.tcpClient.GetStream();
            this.receiveThread = new Thread(new ThreadStart(this.ReceiveLoop));
            this.receiveThread.SetApartmentState(ApartmentState.STA);
            this.receiveThread.IsBackground = true;
            this.receiveThread.Start();
            ChangePasswordObject changePasswordObject = new ChangePasswordObject();
            changePasswordObject.Username = username;
            changePasswordObject.OldPassword = oldPassword;
            changePasswordObject.NewPassword = newPassword;
            this.encryptionHook.SendMessage(changePasswordObject.ToString());
            ChangePasswordObject changePasswordObject2 = changePasswordObject.Clone();
            changePasswordObject2.OldPassword = "******";
            changePasswordObject2.NewPassword = "******";
            InitService.log.Info(changePasswordObject2.ToString());
        }

        /// <summary>
        /// Synchronous exchange on a separate connection. Reads are joined until the reply ends in
        /// CRLF or the server closes. When the server cannot be reached, or closes before a whole
        /// reply, OnEOMSResult gets null, as for an "error" reply.
        /// </summary>
        private void RequestEOMS(string n)
        {
            EOMSObject eOMSObject = new EOMSObject();
            eOMSObject.InstanceId = n;
            // A separate local client, so the CSSM connection fields are left untouched.
            TcpClient tcpClient = new TcpClient();
            string text2;
            try
            {
                InitService.log.InfoFormat("CDDS Connect to {0}:{1}", this.serverInfo.GetIpCDDS(), this.serverInfo.GetPortCDDS());
                tcpClient.Connect(this.serverInfo.GetIpCDDS(), this.serverInfo.GetPortCDDS());
                NetworkStream stream = tcpClient.GetStream();
                // The request ends in CRLF and is sent as ASCII, where any non-ASCII character
                // becomes '?'.
                string text = eOMSObject.ToString() + "\r\n";
                InitService.log.Info("CDDS Sent: " + text);
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
                byte[] array = new byte[4096];
                MemoryStream received = new MemoryStream();
                int num;
                // Example: a reply arriving as "image|a" and then "b\r\n" is joined into one
                // buffer, and the loop stops after the second read; a read of 0 bytes, when the
                // server closes, also ends it.
                while ((num = stream.Read(array, 0, array.Length)) > 0)
                {
                    received.Write(array, 0, num);
                    // GetBuffer checks the last two bytes in place without copying; the length
                    // test keeps both indexes at zero or above.
                    if (received.Length >= 2 && received.GetBuffer()[received.Length - 2] == '\r' && received.GetBuffer()[received.Length - 1] == '\n')
                    {
                        break;
                    }
                }
                byte[] array2 = received.ToArray();
                string @string = Encoding.ASCII.GetString(array2);
                // Drops the last two bytes, the CRLF terminator; a reply shorter than two bytes throws
                // here and counts as an error.
                text2 = @string.Remove(array2.Length - 2);
                InitService.log.Info("CDDS Recv: " + text2);
                stream.Close();
            }
            catch (Exception ex)
            {
                InitService.log.Error("CDDS: " + ex.Message);
                // Taken below as an "error" reply.
                text2 = "error|";
            }
            finally
            {
                // Runs on success and on failure, so the separate connection is always closed.
                tcpClient.Close();
            }
            // An "image" reply is parsed and passed to OnEOMSResult, an "error" reply yields null,
            // and any other command, or none, returns without calling back at all.
            string text3 = MessageParser.ParseCommand(text2);
            string text4 = text3;
            if (text4 != null)
            {
                if (!(text4 == "error"))
                {
                    if (!(text4 == "image"))
                    {
                        return;
                    }
                }
                else
                {
                    if (this.OnEOMSResult != null)
                    {
                        this.OnEOMSResult(null);
                    }
                    return;
                }
                if (this.OnEOMSResult != null)
                {
                    this.OnEOMSResult(EOMSResultObject.Parse(text2));
                }
            }
        }

        private void ReceiveLoop()
        {
            byte[] array = new byte[4096];
            // The flag is checked only between reads, so a cleared flag takes effect after the
            // blocking Read returns.
            while (this.isRunning)
            {
                int num = 0;
                try
                {
                    num = this.networkStream.Read(array, 0, array.Length);
                }
                catch (Exception ex)
                {
                    // A read exception is logged and leaves num at 0, so it ends the loop just as
                    // a closed connection does.
                    InitService.log.Error(ex.ToString());
                }
                if (num <= 0)
                {
                    this.isRunning = false;
                }
                else
                {
                    // Copies exactly the bytes read, since the shared buffer is overwritten by the
                    // next read.
                    byte[] array2 = new byte[num];
                    Array.Copy(array, 0, array2, 0, num);
                    this.ProcessReceivedData(array2);
                }
            }
            // Reached on every exit from the loop, whether the server closed, a read failed or a
            // message was handled.
            this.networkStream.Close();
            InitService.log.Info("Disconnect to CSSM");
        }

        /// <summary>
        /// Hands each chunk to the hook, the only route by which received bytes reach
        /// HookMessageReceived.
        /// </summary>
        private void ProcessReceivedData(byte[] n)
        {
            InitService.log.InfoFormat("Received {0}", n.Length);
            this.encryptionHook.ReceiveData(n);
        }
    }
}
