/*
 * Turns a reply message into four host and port pairs. Parse hands the text to MessageParser, then
 * looks up four numeric attribute keys. Each key that is present goes through SplitIPPort and
 * fills one IP string and one port on a new result object. Keys that are missing leave their pair
 * at the field defaults, null and 0.
 */
using System;

using Torravo.Client.Common.Util;

namespace Torravo.Client.Common.Model
{
    public class EOMSResultObject
    {
        private string _sSMIP;
        public string SSMIP
        {
            get { return _sSMIP; }
            set { _sSMIP = value; }
        }

        private int _sSMPort;
        public int SSMPort
        {
            get { return _sSMPort; }
            set { _sSMPort = value; }
        }

        private string _dDSIP;
        public string DDSIP
        {
            get { return _dDSIP; }
            set { _dDSIP = value; }
        }

        private int _dDSPort;
        public int DDSPort
        {
            get { return _dDSPort; }
            set { _dDSPort = value; }
        }

        private string _oRDIP;
        public string ORDIP
        {
            get { return _oRDIP; }
            set { _oRDIP = value; }
        }

        private int _oRDPort;
        public int ORDPort
        {
            get { return _oRDPort; }
            set { _oRDPort = value; }
        }

        private string _iTSIP;
        public string ITSIP
        {
            get { return _iTSIP; }
            set { _iTSIP = value; }
        }

        private int _iTSPort;
        public int ITSPort
        {
            get { return _iTSPort; }
            set { _iTSPort = value; }
        }
        /// <summary>
        /// Returns null for null or empty text. Otherwise it returns a new object, even when no key
        /// matches.
        /// </summary>
        public static EOMSResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            EOMSResultObject oResult = new EOMSResultObject();
            MessageTO objMessageTO = MessageParser.Parse(message, 1);

            string sValue = null;
            string sIP = null;
            int iPort = 0;
            // The keys do not follow the order of the properties: 201 fills the ITS pair and 202
            // fills the DDS pair.
            if (objMessageTO.Attributes.ContainsKey(200))
            {
                sValue = objMessageTO.Attributes[200];
                SplitIPPort(sValue, out sIP, out iPort);
                oResult.SSMIP = sIP;
                oResult.SSMPort = iPort;
            }
            if (objMessageTO.Attributes.ContainsKey(201))
            {
                sValue = objMessageTO.Attributes[201];
                SplitIPPort(sValue, out sIP, out iPort);
                oResult.ITSIP = sIP;
                oResult.ITSPort = iPort;
            }
            if (objMessageTO.Attributes.ContainsKey(202))
            {
                sValue = objMessageTO.Attributes[202];
                SplitIPPort(sValue, out sIP, out iPort);
                oResult.DDSIP = sIP;
                oResult.DDSPort = iPort;
            }
            if (objMessageTO.Attributes.ContainsKey(203))
            {
                sValue = objMessageTO.Attributes[203];
                SplitIPPort(sValue, out sIP, out iPort);
                oResult.ORDIP = sIP;
                oResult.ORDPort = iPort;
            }

            return oResult;
        }

        /// <summary>
        /// Expects text of the form name=host:port. For example, "srv=hostA:8000" splits on the
        /// colon into "srv=hostA" and "8000", which gives sIP "hostA" and iPort 8000.
        /// </summary>
        private static void SplitIPPort(string sString, out string sIP, out int iPort)
        {
            sIP = "";
            iPort = 0;
            if (string.IsNullOrEmpty(sString))
            {
                return;
            }

            string[] arrString;
            arrString = sString.Split(':');
            // Any colon count other than one, such as "srv=hostA" or an IPv6-style value, leaves
            // the defaults of an empty IP and port 0.
            if (arrString == null || arrString.Length != 2)
            {
                return;
            }
            sIP = arrString[0].Split('=')[1];
            // int.Parse throws FormatException when the text after the colon is not a whole
            // number, and that exception leaves Parse uncaught.
            iPort = int.Parse(arrString[1]);

        }
    }
}
