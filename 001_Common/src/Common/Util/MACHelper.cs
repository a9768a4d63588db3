/*
 * Reads the machine's network adapters through NetworkInterface.GetAllNetworkInterfaces. One
 * method returns them as they are; the other returns each adapter's physical address as a string.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace Common.Util
{
    public class MACHelper
    {
        /// <summary>
        /// 获取物理地址和网卡信息
        /// </summary>
        /// <returns></returns>
        public static NetworkInterface[] NetCardInfo()
        {
            return NetworkInterface.GetAllNetworkInterfaces();
        }

        /// <summary>
        /// 获取网卡MAC
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMacByNetworkInterface()
        {
            List<string> macList = new List<string>();
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in interfaces)
            {
                // Adds one entry per adapter in enumeration order; PhysicalAddress.ToString gives
                // hex digits without separators, or an empty string when there is no address.
                macList.Add(ni.GetPhysicalAddress().ToString());
            }
            return macList;
        }
    }
}
