// A plain stand-in for Updater.exe, the program VersionCheckUI starts to install an update,
// which can't be had: it reports what it was asked to install and exits.
using System;

namespace Updater
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("Updater stand-in: asked to install the update from \"{0}\"; nothing is installed.", string.Join(" ", args));
            return 0;
        }
    }
}
