using System;
using System.IO;
using System.Threading.Tasks;
using TraderServer;
using Xunit;

// The services are process-wide singletons: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Trader.Tests
{
    /// <summary>The stand-in servers, started once in this process on free ports.</summary>
    internal static class StandIn
    {
        private static readonly Lazy<Server> _server = new Lazy<Server>(() =>
        {
            ServerSettings settings = ServerSettings.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TraderServer.xml"));
            settings.CssmPort = settings.CddsPort = settings.SsmPort = settings.DdsPort = settings.ItsPort = settings.HttpPort = 0;
            var server = new Server(settings);
            server.Start();
            return server;
        });

        public static Server Server
        {
            get { return _server.Value; }
        }

        public static ServerSettings Settings
        {
            get { return _server.Value.Settings; }
        }

        /// <summary>Waits up to 10 s for a condition.</summary>
        public static void Eventually(Func<bool> condition, string what)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                System.Threading.Thread.Sleep(50);
            Assert.True(condition(), what);
        }

        /// <summary>Waits up to 10 s for a callback's result.</summary>
        public static T Wait<T>(TaskCompletionSource<T> result)
        {
            Assert.True(result.Task.Wait(10000), "no answer in time");
            return result.Task.Result;
        }
    }
}
