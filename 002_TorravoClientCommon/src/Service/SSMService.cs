/*
 * Keeps one TCP link to a server labelled "SSM" and turns calls into pipe-delimited text messages
 * and replies into callbacks. Login stores the connection details and credentials in SSM_INFO and
 * starts a new Connector. When that connector reports Connected, the service marks itself
 * connected and sends the login message built from the stored values. Incoming data is routed by
 * its command to the matching public delegate field. Every send except Login needs a connector, so
 * Login must run first, and any password value is masked before it is logged.
 */
using log4net;
using Torravo.Client.Common.Base;
using Torravo.Client.Common.Model;
using System.Reflection;

namespace Torravo.Client.Common.Service
{
    /// <summary>
    /// A single instance is created when the type is initialized and returned by Instance, so every
    /// caller shares one connector, one pair of flags and one set of stored credentials.
    /// </summary>
    public class SSMService
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public delegate void LoginResult(LoginResultObject oLoginResult);

        public delegate void ErrorResult(ErrorResultObject oErrorResult);

        public delegate void ChangePasswordResult(ChangePasswordResultObject oChangePasswordResult);

        public delegate void ChangeCashPasswordResult(ChangeCashPasswordResultObject oChangeCashPasswordResult);

        public delegate void LostConnection(LostConnectionObject oLostConnection);

        public delegate void ConnectionStatus(ConnectionStatusObject oConnectionStatus);

        /// <summary>
        /// These are plain delegate fields rather than events, so any holder can replace or combine
        /// them; each one is checked for null before it is invoked, so an unset callback is simply
        /// skipped.
        /// </summary>
        public LoginResult OnLoginResult;
        public ErrorResult OnErrorResult;
        public ChangePasswordResult OnChangePasswordResult;
        public ChangeCashPasswordResult OnChangeCashPasswordResult;
        public LostConnection OnLostConnection;
        public ConnectionStatus OnConnectionStatus;

        /// <summary>
        /// Stays null until the first Login, and each Login replaces it; Logout, CheckPassword, the
        /// change-password calls and SendVerify all call Send on it directly.
        /// </summary>
        private Connector m_oConnector;

        /// <summary>
        /// Set true only on the Connected event, and set false by the Failed event or by
        /// Disconnect; Login and Disconnect read it.
        /// </summary>
        private volatile bool m_bConnectedSSM;
        private volatile bool m_bGatewayAcceptable;

        /// <summary>
        /// Holds the arguments of the latest Login so that DoLogin, which runs later from the
        /// Connected event, and CheckPassword can rebuild messages from them.
        /// </summary>
        private class SSM_INFO
        {
            private string s_SSM_IP;
            private int s_SSM_Port;
            private string s_Username;
            private string s_Password;
            private string s_LocalIP;

            public void SetTarget_IP(string p) { s_SSM_IP = p; }

            public string GetTarget_IP() { return s_SSM_IP; }

            public void SetTarget_Port(int p) { s_SSM_Port = p; }

            public int GetTarget_Port() { return s_SSM_Port; }

            public void SetUsername(string p) { s_Username = p; }

            public string GetUsername() { return s_Username; }

            public void SetPassword(string p) { s_Password = p; }

            public string GetPassword() { return s_Password; }

            public void SetLocalIP(string p) { s_LocalIP = p; }

            public string GetLocalIP() { return s_LocalIP; }
        }

        /// <summary>
        /// One holder for the whole lifetime; each Login overwrites every field in it.
        /// </summary>
        private SSM_INFO SSM;

        #region Singlaton

        //the private constructor blocks instantiation
        private SSMService()
        {
            SSM = new SSM_INFO();
        }

        private static SSMService _instance = new SSMService();

        public static SSMService Instance()
        {
            return _instance;
        }

        #endregion Singlaton

        /// <summary>
        /// Only starts the connection, passing retryTimes and retryInterval through to
        /// Connector.Connect; the login message itself is sent later by DoLogin when the Connected
        /// event arrives.
        /// </summary>
        public void Login(string ip, int port, string username, string password, string localIP, int retryTimes = 0, int retryInterval = 60)
        {
            if (m_bConnectedSSM)
            {
                _log.DebugFormat("Already connected to {0}:{1}", ip, port);
                return;
            }

            // A new connector is created on every call, so its OnMessage subscription is made once
            // per connector and the handler is not attached twice to the same instance. The
            // earlier connector, still retrying or dropped, is detached and disconnected first.
            if (m_oConnector != null)
            {
                m_oConnector.OnMessage -= Connector_OnMessage;
                m_oConnector.Disconnect();
            }
            m_oConnector = new Connector(isTcp: true);
            m_oConnector.OnMessage += Connector_OnMessage;

            // Stored before Connect is called, so the values are already in place when the
            // Connected event makes DoLogin read them.
            SSM.SetTarget_IP(ip);
            SSM.SetTarget_Port(port);
            SSM.SetUsername(username);
            SSM.SetPassword(password);
            SSM.SetLocalIP(localIP);

            m_oConnector.Connect(ip, port, retryTimes, retryInterval);
        }

        //logoff
        public void Logout(string session)
        {
            // Sends a logout carrying the given session, but leaves the connected flag and the
            // connector as they are.
            var oLogoutObject = new LogoutObject();
            oLogoutObject.Session = session;
            var sLogout = oLogoutObject.ToString();
            _log.Info(sLogout);
            m_oConnector.Send(sLogout);
        }

        /// <summary>
        /// Resends the username and password stored by the last Login; a separate object with the
        /// password replaced is serialized for the log.
        /// </summary>
        public void CheckPassword()
        {
            var oCheckPasswordObject = new CheckPasswordObject();
            oCheckPasswordObject.Username = SSM.GetUsername();
            oCheckPasswordObject.Password = SSM.GetPassword();
            var sCheckPassword = oCheckPasswordObject.ToString();

            //不要log密碼
            var oCheckPasswordObjectNoPass = new CheckPasswordObject();
            oCheckPasswordObjectNoPass.Username = SSM.GetUsername();
            oCheckPasswordObjectNoPass.Password = "******";
            _log.Info(oCheckPasswordObjectNoPass.ToString());
            m_oConnector.Send(sCheckPassword);
        }

        /// <summary>
        /// The message string is serialized before the clone is masked, so the server gets the real
        /// passwords while the log gets only the masked copy.
        /// </summary>
        public void ChangePassword(string username, string oldPassword, string newPassword)
        {
            var oChangePasswordObject = new ChangePasswordObject();
            oChangePasswordObject.Username = username;
            oChangePasswordObject.OldPassword = oldPassword;
            oChangePasswordObject.NewPassword = newPassword;

            var sChangePassword = oChangePasswordObject.ToString();
            m_oConnector.Send(sChangePassword);

            //不要log密碼
            var oChangePasswordObjectNoPass = oChangePasswordObject.Clone();
            oChangePasswordObjectNoPass.OldPassword = "******";
            oChangePasswordObjectNoPass.NewPassword = "******";
            _log.Info(oChangePasswordObjectNoPass.ToString());
        }

        // Change Cash Password
        public void ChangeCashPassword(string username, string oldPassword, string newPassword)
        {
            var oChangeCashPasswordObject = new ChangeCashPasswordObject();
            oChangeCashPasswordObject.Username = username;
            oChangeCashPasswordObject.OldPassword = oldPassword;
            oChangeCashPasswordObject.NewPassword = newPassword;

            var sChangeCashPassword = oChangeCashPasswordObject.ToString();
            m_oConnector.Send(sChangeCashPassword);

            //不要log密碼
            var oChangeCashPasswordObjectNoPass = oChangeCashPasswordObject.Clone();
            oChangeCashPasswordObjectNoPass.OldPassword = "******";
            oChangeCashPasswordObjectNoPass.NewPassword = "******";
            _log.Info(oChangeCashPasswordObjectNoPass.ToString());
        }

        /// <summary>
        /// Builds the login from SSM_INFO, turning the port number into text, and logs a clone with
        /// the password masked.
        /// </summary>
        private void DoLogin()
        {
            var oLoginObject = new LoginObject();
            oLoginObject.Username = SSM.GetUsername();
            oLoginObject.Password = SSM.GetPassword();
            oLoginObject.TargetIP = SSM.GetTarget_IP().ToString();
            oLoginObject.TargetPort = SSM.GetTarget_Port().ToString();
            oLoginObject.LocalIP = SSM.GetLocalIP();
            var sLoginObject = oLoginObject.ToString();
            m_oConnector.Send(sLoginObject);

            var oLoginObjectNoPass = oLoginObject.Clone();
            oLoginObjectNoPass.Password = "******";
            _log.Info(oLoginObjectNoPass.ToString());
        }

        /// <summary>
        /// Does nothing while the flag is false, for example while the connector is still retrying
        /// or after a Failed event.
        /// </summary>
        public void Disconnect()
        {
            if (m_bConnectedSSM)
            {
                m_oConnector.Disconnect();
                m_bConnectedSSM = false;
                _log.Info("Disconnect SSM");
            }
        }

        /// <summary>
        /// Produces for example "session|0|abc|13|u1|" when session is "abc" and userid is "u1";
        /// this message is logged without any masking.
        /// </summary>
        public void SendVerify(string session, string userid)
        {
            string sRtauResult = "";
            sRtauResult = "session|0|" + session + "|13|" + userid + "|";
            _log.Info(sRtauResult);
            m_oConnector.Send(sRtauResult);
        }

        /// <summary>
        /// The flag is set before DoLogin, so a Login call arriving during the login exchange
        /// returns early rather than opening a second connector.
        /// </summary>
        private void Connector_OnMessage(ConnectorData e)
        {
            switch (e.Event)
            {
                case ConnectorEvent.Connected:
                    m_bConnectedSSM = true;
                    DoLogin();
                    break;

                case ConnectorEvent.Data:
                    // The raw text is passed on unchanged; all parsing happens in ProccessMessage.
                    ProccessMessage(e.Message);
                    break;

                case ConnectorEvent.Failed:
                    // The link dropped: a later Login connects again.
                    m_bConnectedSSM = false;
                    break;

                case ConnectorEvent.Error:
                    // Error is reported as RetryOver; the flag was never set, as no link came up.
                    var oLostConnectionObject = new LostConnectionObject();
                    oLostConnectionObject.Server = "SSM";
                    oLostConnectionObject.LostReason = LostConnectionObject.Reason.RetryOver;
                    if (OnLostConnection != null)
                        OnLostConnection(oLostConnectionObject);
                    break;
            }
        }

        /// <summary>
        /// Messages whose command is not session, error, password or cashpassword are dropped without
        /// logging.
        /// </summary>
        private void ProccessMessage(string sMessage)
        {
            // Commands are compared as exact, case-sensitive strings.
            var sCmd = MessageParser.ParseCommand(sMessage);
            switch (sCmd)
            {
                // The session reply is logged in full and sent to OnLoginResult; the Connected
                // status is raised here, on this reply, not on the TCP connect event.
                case "session":
                    _log.Info(sMessage);
                    if (OnLoginResult != null)
                        OnLoginResult(LoginResultObject.Parse(sMessage));
                    if (OnConnectionStatus != null)
                    {
                        var oConnectionStatusObject = new ConnectionStatusObject();
                        oConnectionStatusObject.Server = "SSM";
                        oConnectionStatusObject.Event = ConnectionStatusObject.ConnectionEvent.Connected;
                        OnConnectionStatus(oConnectionStatusObject);
                    }
                    break;

                case "error":
                    _log.Info(sMessage);
                    // The parse happens even when OnErrorResult is unset, because the code is
                    // checked below whatever the subscriptions.
                    var oErrorResult = ErrorResultObject.Parse(sMessage);
                    if (OnErrorResult != null)
                        OnErrorResult(oErrorResult);
                    // Code 21 also raises OnLostConnection with SessionLost, after OnErrorResult
                    // has already received the same error.
                    if (oErrorResult.ErrorCode == 21)
                    {
                        //Session Lost
                        if (OnLostConnection != null)
                        {
                            var oLostConnectionObject = new LostConnectionObject();
                            oLostConnectionObject.Server = "SSM";
                            oLostConnectionObject.LostReason = LostConnectionObject.Reason.SessionLost;
                            OnLostConnection(oLostConnectionObject);
                        }
                    }
                    break;

                case "password":
                    // Fixed masked text is logged in place of the reply, so no field of the
                    // password response reaches the log.
                    _log.Info("password|******|******|");
                    if (OnChangePasswordResult != null)
                        OnChangePasswordResult(ChangePasswordResultObject.Parse(sMessage));
                    break;

                case "cashpassword":
                    // Masked in the same way as the password reply, and passed to
                    // OnChangeCashPasswordResult.
                    _log.Info("cashpassword|******|******|");
                    if (OnChangeCashPasswordResult != null)
                        OnChangeCashPasswordResult(ChangeCashPasswordResultObject.Parse(sMessage));
                    break;
            }
        }
    }
}
