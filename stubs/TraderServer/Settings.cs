// Settings of the stand-in servers (TraderServer.xml): where they listen, and the accounts and
// symbols they serve.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace TraderServer
{
    public class Account
    {
        [XmlAttribute] public string User;
        [XmlAttribute] public string Password;
        [XmlAttribute] public string CashPassword;
        [XmlAttribute] public double Balance;
        [XmlAttribute] public string BankId;
        [XmlAttribute] public string BankName;
        [XmlAttribute] public string BankAccount;
        [XmlAttribute] public string MerchantId;
        [XmlAttribute] public string BankCode;
    }

    public class Symbol
    {
        [XmlAttribute] public string Code;
        [XmlAttribute] public string Name;
        [XmlAttribute] public float Buy;
        [XmlAttribute] public float Sell;
        [XmlAttribute] public float Close;
        [XmlAttribute] public float MarginRate = 0.1f;

        /// <summary>The day's range, kept by the stand-in as prices change.</summary>
        [XmlIgnore] public float High, Low;
    }

    public class ServerSettings
    {
        public string Host = "127.0.0.1";
        public int CssmPort, CddsPort, SsmPort, DdsPort, ItsPort, HttpPort;
        public string InstanceId = "1";
        public int HeartbeatSeconds = 30;
        /// <summary>Fee as a share of an order's amount.</summary>
        public double FeeRate = 0.0005;
        /// <summary>The update description served on the HTTP port.</summary>
        public string SoftVersion = "1.0.32";
        public string SoftServer = "";
        public List<Account> Accounts = new List<Account>();
        public List<Symbol> Symbols = new List<Symbol>();

        public static ServerSettings Load(string file)
        {
            using (var reader = new StreamReader(file))
                return (ServerSettings)new XmlSerializer(typeof(ServerSettings)).Deserialize(reader);
        }
    }
}
