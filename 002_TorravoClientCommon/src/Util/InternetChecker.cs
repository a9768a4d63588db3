/*
 * Watches network connectivity in the background and reports the local IPv4 address. Start
 * launches a background thread that asks wininet's InternetGetConnectedState every two seconds
 * whether a connection exists; on a false answer it logs and raises OnLostConnection. Stop clears
 * the flag that the loop tests. The single shared instance is reached through Instance.
 */
using System.Runtime.Remoting;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;

namespace Torravo.Client.Common.Util
{
    public class InternetChecker
    {
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);
        private const int INTERNET_CONNECTION_MODEM = 1;
        private const int INTERNET_CONNECTION_LAN = 2;
        private const int INTERNET_CONNECTION_PROXY = 4;
        private const int INTERNET_CONNECTION_RAS_INSTALLED = 8;
        private static readonly ILog objLogger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static InternetChecker objInstance = new InternetChecker();

        /// <summary>
        /// Declared volatile so the monitor thread sees the write that Stop makes from another
        /// thread.
        /// </summary>
        private volatile bool bThreadRuning = false;
        private Thread objThread_Monitor;

        public delegate void LostConnection();
        public LostConnection OnLostConnection;

        private InternetChecker() { }

        public static InternetChecker Instance()
        {
            return objInstance;
        }

        public string GetLocalIP()
        {
            try
            {
                string sLocalIP = "";
                // An empty host name resolves the local machine. The first IPv4 address in its
                // list is returned, or an empty string when the machine has only IPv6 addresses.
                IPHostEntry objEntry = Dns.GetHostEntry("");

                foreach (IPAddress ip in objEntry.AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)//區網ip
                    {
                        sLocalIP = ip.ToString();
                        break;
                    }
                }

                return sLocalIP;
            }
            catch
            {
                // Any failure in the lookup falls back to the loopback address.
                return "127.0.0.1";
            }
        }

        public void Start()
        {
            bThreadRuning = true;
            objThread_Monitor = new Thread(new ThreadStart(Monitor));
            objThread_Monitor.SetApartmentState(ApartmentState.STA);
            objThread_Monitor.IsBackground = true;
            objThread_Monitor.Start();
        }

        public void Stop()
        {
            bThreadRuning = false;
        }

        private void CheckException()
        {
            int nDesc = 0;
            bool bIsConnection = InternetGetConnectedState(out nDesc, 0);

            // The event is raised on the monitor thread, not the UI thread, and again on every
            // poll while the state stays disconnected. With no handler, nothing is logged either.
            if (bIsConnection == false)
            {
                if (OnLostConnection != null)
                {
                    objLogger.Error("Network disconnected");
                    OnLostConnection();
                }
            }
        }

        private void Monitor()
        {
            // Stop takes effect only after the current sleep and check, so a loss can still be
            // reported up to two seconds after Stop.
            while (bThreadRuning)
            {
                Thread.Sleep(2000);
                CheckException();
            }
        }
    }
}
