/*
 * Runs a Python portal process on the port of Api.SERVER_URL, serving a copy of the sample data in
 * a temp folder made for each run. The "portal" collection shares this single fixture across every
 * test class. LauncherTest gives each test a unique install path in the config and removes the
 * version file before and after the test. Tests run one at a time because the singletons and the
 * portal process are shared. Stop and Start let a test take the portal down and bring it back, and
 * Dispose kills the process and deletes the data copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using selbevia.hub.Lib.Extentions;
using selbevia.hub.Model;
using Xunit;

// VersionManager, AppConfig and the portal stand-in are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace selbevia.hub.Tests
{
    /// <summary>
    /// Runs the portal stand-in on 127.0.0.1, at the port of the tests' ServerUrl, over a copy of
    /// its sample data.
    /// </summary>
    public class PortalFixture : IDisposable
    {
        private readonly string script;
        private readonly int port = new Uri(Api.Api.SERVER_URL).Port;
        private Process portal;

        public string Data { get; }

        public PortalFixture()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' folder to the first ancestor that holds
            // stubs/portal/portal.py. If no ancestor has it, the walk reaches the root, where
            // GetDirectoryName gives null and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "stubs", "portal", "portal.py")))
            {
                // TrimEnd drops a trailing separator, so "/a/b/bin/" becomes "/a/b/bin" and
                // GetDirectoryName gives "/a/b" instead of "/a/b/bin".
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            script = Path.Combine(root, "stubs", "portal", "portal.py");
            // The Guid gives each run its own copy, so what the portal writes, such as
            // subscribers.jsonl, never touches the sample data.
            Data = Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid());
            foreach (var file in Directory.GetFiles(Path.Combine(root, "stubs", "portal", "data"), "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path relative to the data folder: ".../data/files/x" becomes
                // Data + "/files/x".
                var target = Data + file.Substring(Path.Combine(root, "stubs", "portal", "data").Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // Made by the installer on Windows.
            Directory.CreateDirectory(SystemHelper.PathAppData);
            Start();
        }

        public void Start()
        {
            // The quotes keep paths with spaces intact, and the script receives the port and the
            // data folder.
            portal = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" {port} \"{Data}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            // Output and error are drained asynchronously so a full pipe cannot block the portal
            // process.
            portal.BeginOutputReadLine();
            portal.BeginErrorReadLine();
            // Tries a TCP connection up to 100 times, 100 ms apart, for about 10 s. The first
            // connection that succeeds returns, and if none does, the constructor or Start throws.
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new Exception("The portal stand-in did not start");
        }

        public void Stop()
        {
            // WaitForExit makes sure the process has ended before a later Start launches a new one
            // on the same port.
            portal.Kill();
            portal.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
            Directory.Delete(Data, true);
        }
    }

    [CollectionDefinition("portal")]
    public class PortalCollection : ICollectionFixture<PortalFixture>
    {
    }

    /// <summary>
    /// Each test starts with no installed version and its own, not yet made, install folder.
    /// </summary>
    [Collection("portal")]
    public abstract class LauncherTest : IDisposable
    {
        protected readonly PortalFixture portal;
        /// <summary>
        /// Each test instance gets its own folder name, and the folder is not created here.
        /// </summary>
        protected readonly string installPath = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid());
        protected readonly string versionFile = Path.Combine(SystemHelper.PathAppData, ".versioninfo");

        protected LauncherTest(PortalFixture portal)
        {
            this.portal = portal;
            // Removing the version file makes every test start with no installed version.
            File.Delete(versionFile);
            // Constructors cannot await, so Wait makes sure the config points at this test's
            // folder before the test body runs.
            AppConfig.Instance.SaveConfig(new Config { pathInstall = installPath }).Wait();
        }

        public void Dispose()
        {
            if (Directory.Exists(installPath)) Directory.Delete(installPath, true);
            File.Delete(versionFile);
        }

        protected static async Task Eventually(Func<bool> condition)
        {
            // Waits for the condition or for 10 s, whichever comes first, then asserts the
            // condition, so a timeout fails the test instead of hanging it.
            await Task.WhenAny(ETask.WaitUntil(condition), Task.Delay(10000));
            Assert.True(condition());
        }
    }
}
