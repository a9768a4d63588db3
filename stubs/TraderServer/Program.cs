// Starts the stand-in servers from TraderServer.xml (or the settings file given) on 127.0.0.1,
// then takes the commands a tester types to drive what the client only receives:
//   price <symbol> <buy> <sell>    announce <text>    kick <user>
using System;
using System.Globalization;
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
            Console.WriteLine("TraderServer on {0}: CSSM {1}, CDDS {2}, SSM {3}, DDS {4}, ITS {5}, HTTP {6}",
                s.Host, s.CssmPort, s.CddsPort, s.SsmPort, s.DdsPort, s.ItsPort, s.HttpPort);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                try
                {
                    switch (words[0])
                    {
                        case "price":
                            string[] p = words[1].Split(' ');
                            server.SetPrice(p[0], float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
                            break;
                        case "announce":
                            server.Announce(words[1]);
                            break;
                        case "kick":
                            Console.WriteLine("{0} session(s) told to log out", server.Kick(words[1]));
                            break;
                        case "":
                            break;
                        default:
                            Console.WriteLine("commands: price <symbol> <buy> <sell> | announce <text> | kick <user>");
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            // Without a console (started in the background) the servers run on until killed.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
