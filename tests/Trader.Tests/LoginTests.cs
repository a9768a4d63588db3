using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Torravo.Client.Common;
using Torravo.Client.Common.Base;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using TraderServer;
using Xunit;

namespace Trader.Tests
{
    public class LoginTests
    {
        private static ServerSettings S
        {
            get { return StandIn.Settings; }
        }

        [Fact]
        public void ConnectReachesTheServerAddressesOfTheSettings()
        {
            var result = new TaskCompletionSource<EOMSResultObject>();
            InitService.Instance().OnEOMSResult = r => result.TrySetResult(r);
            InitService.Instance().Connect(S.Host, S.CssmPort, S.Host, S.CddsPort, "demo", "demo123", "10.1.1.1");

            EOMSResultObject eoms = StandIn.Wait(result);
            Assert.Equal(S.SsmPort, eoms.SSMPort);
            Assert.Equal(S.DdsPort, eoms.DDSPort);
            Assert.Equal(S.ItsPort, eoms.ITSPort);
            Assert.Equal("127.0.0.1", eoms.DDSIP);
            Assert.Equal("127.0.0.1", InitService.Instance().WanIP);

            // An address server that cannot be reached gives no server list, not a crash.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The callback captured the variable result, not its value, so it completes this new
            // source.
            result = new TaskCompletionSource<EOMSResultObject>();
            InitService.Instance().Connect(S.Host, S.CssmPort, S.Host, closedPort, "demo", "demo123", "10.1.1.1");
            Assert.Null(StandIn.Wait(result));
        }

        [Fact]
        public void AWrongPasswordReachesTheErrorResult()
        {
            var result = new TaskCompletionSource<ErrorResultObject>();
            InitService.Instance().OnErrorResult = r => result.TrySetResult(r);
            InitService.Instance().Connect(S.Host, S.CssmPort, S.Host, S.CddsPort, "demo", "wrong", "");
            Assert.Equal(10, StandIn.Wait(result).ErrorCode);
        }

        [Fact]
        public void ChangePasswordNeedsTheOldOne()
        {
            var changed = new TaskCompletionSource<ChangePasswordResultObject>();
            var error = new TaskCompletionSource<ErrorResultObject>();
            InitService.Instance().OnChangePasswordResult = r => changed.TrySetResult(r);
            InitService.Instance().OnErrorResult = r => error.TrySetResult(r);

            InitService.Instance().ChangePassword(S.Host, S.CssmPort, "test", "nope", "x");
            Assert.Equal(11, StandIn.Wait(error).ErrorCode);

            InitService.Instance().ChangePassword(S.Host, S.CssmPort, "test", "test123", "test456");
            Assert.Equal("test", StandIn.Wait(changed).Username);
            // The change stays in the shared settings, so the password of test is test456 for any
            // test that runs after this one.
            Assert.Equal("test456", StandIn.Settings.Accounts.Find(a => a.User == "test").Password);
        }

        [Fact]
        public void SsmLoginReachesTheSession()
        {
            var result = new TaskCompletionSource<LoginResultObject>();
            SSMService.Instance().OnLoginResult = r => result.TrySetResult(r);
            SSMService.Instance().Login(S.Host, S.SsmPort, "demo", "demo123", "127.0.0.1");

            LoginResultObject login = StandIn.Wait(result);
            Assert.False(string.IsNullOrEmpty(login.Session));
            Assert.Equal(LoginResultObject.AccountType.Account, login.Type);
            Assert.Equal("DSK_demo", login.DeviceStateKey);
            Assert.True(login.TimeoutDuration > 0);
            Assert.True(login.CanTrade);
            SSMService.Instance().Disconnect();
        }

        [Fact]
        public void RetriesEndInErrorWhenNothingListens()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            int attempts = 0;
            var error = new TaskCompletionSource<bool>();
            var connector = new Connector(true);
            connector.OnMessage += d =>
            {
                if (d.Event == ConnectorEvent.Connecting) attempts++;
                if (d.Event == ConnectorEvent.Error) error.TrySetResult(true);
            };
            // With 2 as the third argument the test expects three Connecting events, a first try
            // and two more, before Error.
            connector.Connect("127.0.0.1", port, 2, 0);
            Assert.True(StandIn.Wait(error));
            Assert.Equal(3, attempts);
        }

        [Fact]
        public void ADroppedLinkRaisesFailedAndMessagesArriveOneByOne()
        {
            // A real listener plays the peer, so the test controls what is sent and when the link
            // drops.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var data = new TaskCompletionSource<string>();
            var failed = new TaskCompletionSource<bool>();
            var connector = new Connector(true);
            connector.OnMessage += d =>
            {
                if (d.Event == ConnectorEvent.Data) data.TrySetResult(d.Message);
                if (d.Event == ConnectorEvent.Failed) failed.TrySetResult(true);
            };
            connector.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 0, 0);
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                // The bytes are GB18030 and end in CRLF; the Data event must carry the line
                // without the CRLF and with the Chinese text decoded.
                byte[] bytes = System.Text.Encoding.GetEncoding("GB18030").GetBytes("image|h|25|白银|\r\n");
                peer.GetStream().Write(bytes, 0, bytes.Length);
                Assert.Equal("image|h|25|白银|", StandIn.Wait(data));
            }
            // The peer was closed when its using block ended, and that drop must raise Failed.
            listener.Stop();
            Assert.True(StandIn.Wait(failed));
        }
    }
}
