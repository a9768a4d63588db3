/*
 * Resolves the local host through DNS and returns its first IPv4 address as text, or an empty
 * string if there is none or the lookup throws.
 */
using System.Net;
using System.Net.Sockets;
namespace Common.Util
{
    public class IPHelper
    {
        public static string GetIPAddress()
        {
            try
            {
                string result = "";
                IPHostEntry iPHostEntry = Dns.GetHostEntry(string.Empty);
                IPAddress[] addressList = iPHostEntry.AddressList;
                for (int i = 0; i < addressList.Length; i++)
                {
                    IPAddress iPAddress = addressList[i];
                    // IPv6 entries are skipped, so a host with only IPv6 addresses returns an
                    // empty string.
                    if (iPAddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        result = iPAddress.ToString();
                        break;
                    }
                }
                return result;
            }
            catch
            {
                return "";
            }
        }
    }
}
