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
    }

    public class Symbol
    {
        [XmlAttribute] public string Code;
        [XmlAttribute] public string Name;
        [XmlAttribute] public float Buy;
        [XmlAttribute] public float Sell;
    }

    public class ServerSettings
    {
        public string Host = "127.0.0.1";
        public int CssmPort, CddsPort, SsmPort, DdsPort, ItsPort, HttpPort;
        public string InstanceId = "1";
        public int HeartbeatSeconds = 30;
        public List<Account> Accounts = new List<Account>();
        public List<Symbol> Symbols = new List<Symbol>();

        public static ServerSettings Load(string file)
        {
            using (var reader = new StreamReader(file))
                return (ServerSettings)new XmlSerializer(typeof(ServerSettings)).Deserialize(reader);
        }
    }
}
