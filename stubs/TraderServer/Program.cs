// Starts the stand-in servers from TraderServer.xml (or the settings file given) on 127.0.0.1.
using System;
using System.IO;
using System.Threading;

namespace TraderServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TraderServer.xml");
            var server = new Server(ServerSettings.Load(file));
            server.Start();
            ServerSettings s = server.Settings;
            Console.WriteLine("TraderServer on {0}: CSSM {1}, CDDS {2}, SSM {3}", s.Host, s.CssmPort, s.CddsPort, s.SsmPort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
