/*
 * Tracks the installed program version and the latest published one, and drives download, launch
 * and removal of the program through one shared instance. Initialize reads the installed version
 * from a ".versioninfo" file in app data, or builds one from the configured install path, while it
 * fetches the latest version from the API. It then marks the manager initialized and raises
 * onInitialized. Install requires that state, downloads through a DownloaderVersion, records the
 * result in the version file and reinitializes.
 */
using Downloader;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using selbevia.hub.Api;
using selbevia.hub.Lib;
using selbevia.hub.Lib.Dto;
using selbevia.hub.Lib.Extentions;

namespace selbevia.hub.Model
{
    public class VersionManager
    {
        private static VersionManager? _instance;
        public static VersionManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VersionManager();
                }
                return _instance;
            }
        }

        public InstalledVersionDto CurrentVersion { get; private set; }
        public VersionDto LatestVersion { get; private set; }

        public event Action<VersionManager> onInitialized;
        public event Action<Exception> onError;
        private bool initialized;

        public bool Downloading => currentDownloader != null;
        public bool Paused => currentDownloader?.DownloadStatus == DownloadStatus.Paused;

        private DownloaderVersion currentDownloader;
        private string pathVersionFile => Path.Combine(SystemHelper.PathAppData, ".versioninfo");

        public VersionManager()
        {
            
        }

        public async Task Initialize()
        {
            // Cleared first, so OnInitialized callers that arrive during a refresh wait for it to
            // end.
            initialized = false;
            try
            {
                // Both lookups run at once, and an exception from either reaches the caller only
                // after the finally block has run.
                await Task.WhenAll(SetCurrent(), SetLatest());
            }
            finally
            {
                // Set even when a lookup failed, so waiters are released with whatever state was
                // reached, possibly a null LatestVersion.
                initialized = true;
                onInitialized?.Invoke(this);
                // Its task is not awaited, so Initialize does not wait for the migration.
                new MigrationNameData().TryMigrationVersion().Forget();
            }
        }

        private async Task SetCurrent()
        {
            try
            {
                using (StreamReader stream = new StreamReader(pathVersionFile))
                {
                    CurrentVersion = JsonConvert.DeserializeObject<InstalledVersionDto>(await stream.ReadToEndAsync());
                }
                return;
            }
            catch(Exception)
            {

            }
            // Reached only when the version file is missing or unreadable. The install path then
            // comes from the settings, and the null nameExe makes Play return false.
            try
            {
                var config = await AppConfig.Instance.GetConfig();
                var path = config.pathInstall;
                CurrentVersion = new InstalledVersionDto
                {
                    nameExe = null,
                    path = path,
                    version = null
                };
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex);
                throw ex;
            }
        }
        private async Task SetLatest()
        {
            try
            {
                var summary = await Api.Api.GetSummary().Request();
                // The summary only supplies the identifier of the latest version, and a second
                // request resolves that identifier into full details.
                LatestVersion = await Api.Api.GetVersion(summary.latest).Request();
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex);
                // Cleared so that a failed lookup does not leave an earlier value in place, and
                // Install checks for this null before it downloads.
                LatestVersion = null;
                throw ex;
            }
        }

        public async Task OnInitialized(Action<VersionManager> action)
        {
            // Runs the action at once when initialized; otherwise it polls until the flag is set.
            if(initialized)
            {
                action.Invoke(this);
                return;
            }
            await ETask.WaitUntil(() => initialized);
            action.Invoke(this);
        }

        public async Task<bool> Install(
            Action<long, long> progress,
            Action<long> setterSize,
            Action<string> observer)
        {
            if (!initialized)
            {
                throw new Exception("Инофрмация по последней версии еще не получена");
            }
            // Either value can be null after a failed lookup, so one more Initialize attempt is
            // made before downloading.
            if (LatestVersion == null || CurrentVersion == null)
            {
                await Initialize();
            }

            try
            {

                // Downloading stays true while this field is set, which makes Play refuse to start
                // the program.
                currentDownloader = (DownloaderVersion)new DownloaderVersion()
                                        .InstalledVersion(CurrentVersion)
                                        .VersionDto(LatestVersion)
                                        .OnProgress(progress)
                                        .SetObserver(observer)
                                        .SetterSize(setterSize)
                                        .DownloadPath(CurrentVersion.path);

                var result = await currentDownloader.Install();
                // The app data folder may not exist yet, and StreamWriter cannot create the file
                // without it.
                if (!Directory.Exists(Path.GetDirectoryName(pathVersionFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(pathVersionFile));
                }
                using (StreamWriter stream = new StreamWriter(pathVersionFile, false))
                {
                    await stream.WriteAsync(JsonConvert.SerializeObject(result));

                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                currentDownloader = null;
                // Runs on success and on failure, so the downloader is cleared and CurrentVersion
                // is reloaded, normally from the version file just written.
                await Initialize();
            }
        }

        public void PauseDownload()
        {
            if (Downloading && currentDownloader != null)
            {
                currentDownloader.Pause();
            }
        }

        public void ResumeDownload()
        {
            if (Downloading && currentDownloader != null)
            {
                currentDownloader.Resume();
            }
        }

        public bool Play()
        {
            // A version without a known executable name, such as one built from the settings,
            // cannot be launched.
            if (CurrentVersion?.nameExe == null || Downloading)
                return false;
            System.Diagnostics.Process.Start(Path.Combine(CurrentVersion.path, CurrentVersion.nameExe));
            return true;
        }

        public async Task Delete()
        {
            ExecuteUpdateAsAdmin.ExecuteDelete();
            // Removes the whole install folder and the version file, then refreshes without
            // waiting, so CurrentVersion falls back to the configured path with no executable.
            Directory.Delete(CurrentVersion?.path, true);
            File.Delete(pathVersionFile);
            Initialize().Forget();
        }
    }
}
