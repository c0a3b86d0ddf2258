/*
 * Each test gets its own server and client folders. The update server serves the server folder and
 * is started with port 0; the tests read back its Port. Update runs the copied example under mono
 * and returns its trimmed output lines, which the tests check together with MD5 hashes of
 * installed files and the file list the client saves beside itself. One test instead runs
 * UpdateClient in a separate AppDomain through Session, to update twice over one connection.
 * Dispose stops the server after each test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using AutoUpdateClientLib;
using SocketPackageLib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The README's update example, run in a folder of its own against the update server stand-in
    /// on 127.0.0.1.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so the fresh Guid keeps each test's folders
        /// and server apart; the client folder is a sibling of this one.
        /// </summary>
        private readonly string server = TestEnvironment.Folder("Update/" + Guid.NewGuid().ToString("N") + "/server");
        private readonly string client;
        private readonly UpdateServer.Server updateServer;

        public UpdateTests()
        {
            client = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(server), "client")).FullName;
            // Only .exe and .dll files are copied, so the new client folder starts with the
            // example's binaries and no saved file list.
            string example = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "UpdateExample", "bin");
            foreach (var file in Directory.GetFiles(example).Where(f => f.EndsWith(".exe") || f.EndsWith(".dll")))
            {
                File.Copy(file, Path.Combine(client, Path.GetFileName(file)));
            }
            Directory.CreateDirectory(Path.Combine(server, "sub"));
            // Over 4 KB, its last part one byte short of a whole one.
            File.WriteAllBytes(Path.Combine(server, "big.bin"), Enumerable.Range(0, 4096 + 4095).Select(i => (byte)i).ToArray());
            File.WriteAllText(Path.Combine(server, "a.txt"), "a");
            File.WriteAllText(Path.Combine(server, "sub", "c.txt"), "c");
            updateServer = new UpdateServer.Server(server, 0);
            updateServer.Start();
        }

        public void Dispose()
        {
            updateServer.Stop();
        }

        private string[] Update()
        {
            // The example takes the server host and port as arguments and runs in the client
            // folder, where it installs files.
            var start = new ProcessStartInfo("mono", "UpdateExample.exe 127.0.0.1 " + updateServer.Port)
            {
                WorkingDirectory = client,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps a full output pipe from stalling the
                // child so it never exits.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Trim drops a trailing '\r' from each line, and RemoveEmptyEntries drops blank
                // lines, so assertions can match whole lines.
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
            }
        }

        private static string Md5(string path)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path)));
            }
        }

        private string[] LocalList()
        {
            using (var stream = File.OpenRead(Path.Combine(client, "SocketPackageLib.UpdateFilePackage.xml")))
            {
                // The names are sorted, so the order the client saved them in does not affect the
                // comparisons.
                var list = (UpdateFilePackage)new System.Xml.Serialization.XmlSerializer(typeof(UpdateFilePackage)).Deserialize(stream);
                return list.UpdateFileList.Select(f => f.FileFullname).OrderBy(n => n).ToArray();
            }
        }

        [Fact]
        public void AnEmptyClientIsUpdatedWithEveryFileInstalledBesideIt()
        {
            var output = Update();
            Assert.Contains("need update: True", output);
            // Names are reported with backslash separators, as the client's list also stores them.
            Assert.Equal(new[] { "downloaded: a.txt", "downloaded: big.bin", @"downloaded: sub\c.txt" }, output.Where(l => l.StartsWith("downloaded")).OrderBy(l => l));
            Assert.Equal("setup complete", output.Last());
            foreach (var file in new[] { "big.bin", "a.txt", Path.Combine("sub", "c.txt") })
            {
                Assert.Equal(Md5(Path.Combine(server, file)), Md5(Path.Combine(client, file)));
            }
            Assert.False(Directory.Exists(Path.Combine(client, "TempUpdateFile")));
            Assert.Equal(new[] { "a.txt", "big.bin", @"sub\c.txt" }, LocalList());
        }

        [Fact]
        public void AnUpToDateClientIsToldNoUpdateIsNeeded()
        {
            // The first run brings the client up to date, so the second must find nothing new.
            Update();
            var output = Update();
            Assert.Contains("need update: False", output);
            Assert.DoesNotContain(output, l => l.StartsWith("downloaded"));
        }

        [Fact]
        public void AChangedFileIsDownloadedAloneAndARemovedOneDeleted()
        {
            Update();
            File.WriteAllText(Path.Combine(server, "a.txt"), "changed");
            File.Delete(Path.Combine(server, "sub", "c.txt"));
            var output = Update();
            Assert.Equal(new[] { "downloaded: a.txt" }, output.Where(l => l.StartsWith("downloaded")));
            Assert.Equal("setup complete", output.Last());
            Assert.Equal("changed", File.ReadAllText(Path.Combine(client, "a.txt")));
            Assert.False(File.Exists(Path.Combine(client, "sub", "c.txt")));
            Assert.Equal(new[] { "a.txt", "big.bin" }, LocalList());

            // A file that cannot be installed stays out of the list and comes with the next update.
            File.WriteAllText(Path.Combine(server, "sub", "c.txt"), "again");
            // The non-recursive delete succeeds because the previous update already removed c.txt,
            // leaving sub empty; a plain file named sub then blocks writing sub/c.txt.
            Directory.Delete(Path.Combine(client, "sub"));
            File.WriteAllText(Path.Combine(client, "sub"), "");
            Update();
            Assert.Equal(new[] { "a.txt", "big.bin" }, LocalList());
            File.Delete(Path.Combine(client, "sub"));
            // Since the failed file was never recorded in the list, removing the blocker is enough
            // for the next update to fetch it.
            Assert.Contains(@"downloaded: sub\c.txt", Update());
            Assert.Equal("again", File.ReadAllText(Path.Combine(client, "sub", "c.txt")));
        }

        [Fact]
        public void ASecondUpdateInOneSessionGetsWhatIsNew()
        {
            // The client in a domain of its own, based in the installation as the example is.
            var domain = AppDomain.CreateDomain("client", null, new AppDomainSetup { ApplicationBase = client });
            // The current directory is process-wide, so it is restored in finally before the
            // domain is unloaded, and later tests do not run in the client folder.
            string folder = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = client;
                // Session derives from MarshalByRefObject, so this returns a proxy and UpdateTwice
                // runs inside the new domain.
                var session = (Session)domain.CreateInstanceFromAndUnwrap(typeof(Session).Assembly.Location, typeof(Session).FullName);
                Assert.True(session.UpdateTwice(updateServer.Port, server));
                Assert.Equal("new", File.ReadAllText(Path.Combine(client, "new.txt")));
            }
            finally
            {
                Environment.CurrentDirectory = folder;
                AppDomain.Unload(domain);
            }
        }

        public class Session : MarshalByRefObject
        {
            /// <summary>
            /// Updates, puts a new file on the server, and updates again over the same connection.
            /// </summary>
            public bool UpdateTwice(int port, string server)
            {
                // The base SynchronizationContext posts callbacks to the thread pool, so if the
                // client captures the current context, its events are not stuck behind this
                // thread's WaitOne.
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                var done = new AutoResetEvent(false);
                var client = new UpdateClient();
                // Handlers form a chain, connect → request package → request update → setup
                // complete; they are attached before Connect so the first event cannot be missed.
                client.Connection += connected => client.GetServerUpdateFilePackage();
                client.GetUpdateFilePackage += package => client.DoRequestUpdate(package);
                client.SetupComplete += () => done.Set();
                client.Connect("127.0.0.1", port);
                // WaitOne returns false after 20 seconds. The AutoResetEvent resets on release, so
                // the second wait needs a second SetupComplete.
                bool first = done.WaitOne(20000);
                File.WriteAllText(Path.Combine(server, "new.txt"), "new");
                client.GetServerUpdateFilePackage();
                bool second = done.WaitOne(20000);
                client.DisConnect();
                return first && second;
            }
        }
    }
}
