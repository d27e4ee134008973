/*
 * Each test drives one launcher job against the portal process that PortalFixture runs: install,
 * update, play, pause and resume, delete, news, subscription, launcher update and settings.
 * LauncherTest gives every test a fresh install path in the config and no version file. Jobs that
 * use VersionManager.Instance await Initialize first, while the update and launcher-update tests
 * build DownloaderVersion and DownloaderLauncher directly. Failure paths stop the portal and
 * restart it in a finally block, so later tests still find it running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using selbevia.hub.Lib.Dto;
using selbevia.hub.Model;
using Xunit;

namespace selbevia.hub.Tests
{
    /// <summary>
    /// One test a job of the launcher, through its model and API layers.
    /// </summary>
    public class JobTests : LauncherTest
    {
        public JobTests(PortalFixture portal) : base(portal)
        {
        }

        /// <summary>
        /// Fills the received/speed progress callback, the total-size callback and the status-text
        /// callback with no-ops, so a test passes only the progress callback it watches.
        /// </summary>
        private static Task<bool> Install(Action<long, long> progress = null)
        {
            return VersionManager.Instance.Install(progress ?? ((received, speed) => { }), size => { }, text => { });
        }

        [Fact]
        public async Task InstallPutsTheLatestVersionInTheInstallFolder()
        {
            await VersionManager.Instance.Initialize();
            var received = new List<long>();
            var observed = new List<string>();
            long totalSize = 0;

            // Progress reports collect the received byte counts, the size callback keeps the
            // announced total, and status lines go to observed.
            Assert.True(await VersionManager.Instance.Install((size, speed) => received.Add(size), size => totalSize = size, observed.Add));

            Assert.True(File.Exists(Path.Combine(installPath, "SyvaRex.exe")));
            // The downloaded archive must not remain in the install folder once the install has
            // finished.
            Assert.False(File.Exists(Path.Combine(installPath, "engine.zip")));
            Assert.True(File.Exists(Path.Combine(installPath, DownloaderVersion.BUNDLE_PATH, "level_2.bundle")));
            Assert.True(File.Exists(Path.Combine(installPath, DownloaderVersion.CATALOG_PATH, "catalog.json")));
            // The version file holds JSON whose version.name names the installed version.
            Assert.Equal("1.1.0", JsonConvert.DeserializeObject<InstalledVersionDto>(File.ReadAllText(versionFile)).version.name);
            // The last progress report must equal the announced total; if the total were 5000
            // bytes, the last received value must be 5000.
            Assert.Equal(totalSize, received.Last());
            Assert.Contains(observed, text => text.StartsWith("Completed catalog.json"));
            Assert.True(VersionManager.Instance.CurrentVersion.Exist);
        }

        [Fact]
        public async Task UpdateDownloadsOnlyWhatChanged()
        {
            var older = await Api.Api.GetVersion("1.0.0").Request();
            var newer = await Api.Api.GetVersion("1.1.0").Request();
            // Installs 1.0.0 into installPath first, so the update below has an older install to
            // work from.
            var installed = await new DownloaderVersion().InstalledVersion(new InstalledVersionDto { path = installPath }).VersionDto(older).Install();
            var observed = new List<string>();

            // A download that fails leaves the installed files as they were.
            portal.Stop();
            try
            {
                // With the portal down, the update must throw a plain Exception whose message is
                // "Failed". The finally block restarts the portal even if this assertion fails.
                Assert.Equal("Failed", (await Assert.ThrowsAsync<Exception>(() => new DownloaderVersion().InstalledVersion(installed).VersionDto(newer).Install())).Message);
            }
            finally
            {
                portal.Start();
            }
            Assert.True(File.Exists(Path.Combine(installPath, DownloaderVersion.BUNDLE_PATH, "level_1.bundle")));
            Assert.True(File.Exists(Path.Combine(installPath, DownloaderVersion.CATALOG_PATH, "catalog.json")));

            // The observer collects the status lines checked below, which show which files the
            // update fetched.
            var updated = await ((DownloaderVersion)new DownloaderVersion().InstalledVersion(installed).VersionDto(newer).SetObserver(observed.Add)).Install();

            // The test expects the update to skip engine.zip, which the 1.0.0 install already
            // brought, while fetching catalog.json again.
            Assert.DoesNotContain(observed, text => text.StartsWith("Downloading engine.zip"));
            Assert.Contains(observed, text => text.StartsWith("Downloading catalog.json"));
            // level_1.bundle belongs only to the older version and must be removed, while the
            // bundles of 1.1.0 must be present.
            Assert.False(File.Exists(Path.Combine(installPath, DownloaderVersion.BUNDLE_PATH, "level_1.bundle")));
            Assert.True(File.Exists(Path.Combine(installPath, DownloaderVersion.BUNDLE_PATH, "level_2.bundle")));
            Assert.True(File.Exists(Path.Combine(installPath, DownloaderVersion.BUNDLE_PATH, "levels.bundle")));
            Assert.Contains("1.1.0", File.ReadAllText(Path.Combine(installPath, DownloaderVersion.CATALOG_PATH, "catalog.json")));
            Assert.True(updated.Exist);
        }

        [Fact]
        public async Task PlayStartsTheInstalledGameOnlyWhenNoDownloadRuns()
        {
            await VersionManager.Instance.Initialize();
            // With nothing installed, Play must refuse.
            Assert.False(VersionManager.Instance.Play());
            bool? playedWhileDownloading = null;
            // The ?? keeps only the first result: Play is called once, on the first progress
            // report while the download runs, and later reports leave the recorded value alone.
            await Install((size, speed) => playedWhileDownloading = playedWhileDownloading ?? VersionManager.Instance.Play());

            Assert.False(playedWhileDownloading);
            Assert.True(VersionManager.Instance.Play());
            // The game writes started.txt in its own folder, the install folder, so the test polls
            // for up to 10 s instead of checking once.
            await Eventually(() => File.Exists(Path.Combine(installPath, "started.txt")));
        }

        [Fact]
        public async Task PauseHoldsTheDownloadUntilResume()
        {
            await VersionManager.Instance.Initialize();
            var paused = false;
            // Install is not awaited, so the test can check that the task stays unfinished while
            // the download is paused.
            var install = Install((size, speed) =>
            {
                // The flag makes only the first progress report pause the download, so reports
                // after the resume pass straight through.
                if (paused) return;
                paused = true;
                VersionManager.Instance.PauseDownload();
            });
            await Eventually(() => paused);

            Assert.True(VersionManager.Instance.Paused);
            // After 300 ms of pause, the install task must still be pending.
            await Task.Delay(300);
            Assert.False(install.IsCompleted);

            VersionManager.Instance.ResumeDownload();
            Assert.True(await install);
            Assert.True(VersionManager.Instance.CurrentVersion.Exist);
        }

        [Fact]
        public async Task DeleteUninstallsTheGame()
        {
            await VersionManager.Instance.Initialize();
            await Install();

            await VersionManager.Instance.Delete();
            await VersionManager.Instance.OnInitialized(manager => { });

            // After Delete, both the folder and the version file must be gone, yet CurrentVersion
            // keeps the configured path and reports that nothing exists there.
            Assert.False(Directory.Exists(installPath));
            Assert.False(File.Exists(versionFile));
            Assert.Equal(installPath, VersionManager.Instance.CurrentVersion.path);
            Assert.False(VersionManager.Instance.CurrentVersion.Exist);
        }

        [Fact]
        public async Task NewsComeFromThePortalAndThenFromTheCache()
        {
            // Compares only the news codes, so other fields of the answer do not matter.
            string[] Codes(NewsSummariesResponseDto response) => response.news.Select(news => news.code).ToArray();
            Assert.Equal(new[] { "news-2", "news-3", "news-4" }, Codes(await Api.Api.GetNews().Request()));
            Assert.Equal(new[] { "news-1" }, Codes(await Api.Api.GetFirstNews().Request()));

            // With the portal stopped, the same requests must give the same codes, which can only
            // come from the answers cached by the calls above.
            portal.Stop();
            try
            {
                Assert.Equal(new[] { "news-2", "news-3", "news-4" }, Codes(await Api.Api.GetNews().Request()));
                Assert.Equal(new[] { "news-1" }, Codes(await Api.Api.GetFirstNews().Request()));
            }
            finally
            {
                portal.Start();
            }
        }

        [Fact]
        public async Task SubscribeReachesThePortal()
        {
            // The number is above int.MaxValue, so the phone number is passed as a 64-bit value.
            await Api.Api.Subscribers(79123456789, "player@example.com").Request();

            var recorded = File.ReadAllLines(Path.Combine(portal.Data, "subscribers.jsonl")).Last();
            // The portal appends one JSON line per subscription, and the last line must match
            // exactly, with the phone number as a JSON number rather than a string.
            Assert.Equal("{\"phoneNumber\": 79123456789, \"email\": \"player@example.com\"}", recorded);

            // A subscription that does not reach the portal is not taken for a success.
            portal.Stop();
            try
            {
                // With the portal down, the HttpRequestException must reach the caller instead of
                // the call ending as a success.
                await Assert.ThrowsAsync<HttpRequestException>(() => Api.Api.Subscribers(0, "player@example.com").Request());
            }
            finally
            {
                portal.Start();
            }
        }

        [Fact]
        public async Task LauncherUpdateIsFoundAndDownloaded()
        {
            // The launcher's version file sits next to the test binaries. The assertions expect
            // the portal's latest launcher to be newer than 1.0.0 but not newer than 2.0.0.
            var launcherVersion = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".versioninfo");
            try
            {
                File.WriteAllText(launcherVersion, "1.0.0");
                Assert.True(await LauncherUpdater.CheckUpdate());
                Assert.Equal("1.0.0", LauncherUpdater.GetVersion());
                File.WriteAllText(launcherVersion, "2.0.0");
                Assert.False(await LauncherUpdater.CheckUpdate());
            }
            finally
            {
                // Deleted in finally so a failed assertion leaves no launcher version file for
                // other tests.
                File.Delete(launcherVersion);
            }

            var latest = await Api.Api.GetLauncherLatestVersion().Request();
            // Install returns the path of the downloaded package, which is opened below as a zip
            // archive.
            var package = await ((DownloaderLauncher)new DownloaderLauncher().LauncherVersionDto(latest).DownloadPath(installPath)).Install();

            using (var archive = ZipFile.OpenRead(package))
            {
                Assert.Equal("Launcher 2.0.0\n", new StreamReader(archive.GetEntry("CHANGES.txt").Open()).ReadToEnd());
            }
        }

        [Fact]
        public async Task SettingsKeepTheInstallPath()
        {
            // Reads back through a separate AppConfig instance, so the test does not rest on the
            // instance that saved the value.
            await AppConfig.Instance.SaveConfig(new Config { pathInstall = "saved" });
            Assert.Equal("saved", (await new AppConfig().GetConfig()).pathInstall);

            // A config file that is not valid JSON must not throw, and GetConfig falls back to a
            // default install path ending in SyvaRex.
            File.WriteAllText(Path.Combine(SystemHelper.PathAppData, ".config"), "{broken");
            Assert.EndsWith("SyvaRex", (await new AppConfig().GetConfig()).pathInstall);
        }
    }
}
