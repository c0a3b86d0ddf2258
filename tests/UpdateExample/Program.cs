/*
 * Drives an update as a chain of client events: a successful connection asks whether an update is
 * needed, a yes fetches the server's file package, and the package is handed back to request the
 * update. The main thread blocks on one event until the chain ends, then disconnects.
 */
using System;
using System.Threading;
using AutoUpdateClientLib;

namespace UpdateExample
{
    /// <summary>
    /// Updates the folder it runs in from an update server: UpdateExample.exe [server port],
    /// else the server of the saved AutoUpdateClientLib.Config.xml.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The client reports its events through the current context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            // Set on each way the chain can end: a failed connection, no update needed, or setup
            // complete.
            var done = new ManualResetEvent(false);
            var client = new UpdateClient();
            client.Connection += connected =>
            {
                Console.WriteLine("connected: " + connected);
                if (connected) client.IsNeedUpdate(); else done.Set();
            };
            client.NeedUpdate += need =>
            {
                Console.WriteLine("need update: " + need);
                if (need) client.GetServerUpdateFilePackage(); else done.Set();
            };
            client.GetUpdateFilePackage += package => client.DoRequestUpdate(package);
            client.FileDownloadComplete += file => Console.WriteLine("downloaded: " + file);
            client.Setuping += file => Console.WriteLine("installing: " + file);
            client.ClientMessage += Console.WriteLine;
            client.SetupComplete += () =>
            {
                Console.WriteLine("setup complete");
                done.Set();
            };
            // Exactly two arguments are needed to pick a server; a port that is not an integer
            // makes int.Parse throw before connecting.
            if (args.Length == 2) client.Connect(args[0], int.Parse(args[1])); else client.Connect();
            // The return value is ignored, so a run that takes over 60 seconds still reaches
            // DisConnect without reporting the timeout.
            done.WaitOne(TimeSpan.FromSeconds(60));
            client.DisConnect();
        }
    }
}
