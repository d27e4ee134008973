/*
 * Checks for and applies launcher updates. Update asks the server for the latest launcher,
 * downloads it into local app data, and starts an elevated updater with the version, file paths
 * and executable location. It then ends the current process. CheckUpdate and GetVersion read the
 * version file in the application folder, falling back to the assembly version. A shared static
 * semaphore keeps reads of that file from overlapping.
 */
using selbevia.hub.Api;
using selbevia.hub.Api.Implementation;
using selbevia.hub.Lib;
using selbevia.hub.Lib.Dto;
using selbevia.hub.Lib.Extentions;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace selbevia.hub.Model
{
    public class LauncherUpdater
    {
        /// <summary>
        /// The version file lives in the application base directory. Its full path is handed to the
        /// updater through --versioninfo.
        /// </summary>
        private const string VERSION_FILE = ".versioninfo";
        private DownloaderLauncher? downloader;

        public LauncherUpdater() { }

        public async Task<string> Update()
        {
            var latestResult=await Api.Api.GetLauncherLatestVersion().Request();

            // A missing response, an empty version string or an empty file list is reported as the
            // string "Internet Error" rather than an exception.
            if (latestResult == null || latestResult.latest == null || latestResult.latest == "" || latestResult.files.Length < 1)
            {
                return "Internet Error";
            }

            // The cast is needed because DownloadPath returns the IDownloader interface.
            downloader = (DownloaderLauncher)new DownloaderLauncher().LauncherVersionDto(latestResult).DownloadPath(SystemHelper.PathLocalAppData);
            var filePath =  await downloader.Install();

            // BaseDirectory ends with a separator, so the --currentdirectory value ends in a
            // backslash. The quoting below handles this case.
            var args = new[]
            {
                "--version=" + latestResult.latest,
                "--versioninfo=" + Path.Combine (AppDomain.CurrentDomain.BaseDirectory,VERSION_FILE),
                "--path=" + filePath,
                "--currentdirectory=" + AppDomain.CurrentDomain.BaseDirectory,
                $"--exefile={Process.GetCurrentProcess().MainModule.FileName}"
            };
            // The updater is started before the current process is ended. If the user declines
            // elevation, Start throws and the launcher keeps running.
            GetProcessUpdater(args).Start();

            Process.GetCurrentProcess().Kill();

            return "ok";
        }

        /// <summary>
        /// This only builds the process; Update starts it.
        /// </summary>
        private Process GetProcessUpdater(string[] args)
        {
            return new Process 
            {
                StartInfo=GetProcessStartInfo(args)
            };
        }

        private ProcessStartInfo GetProcessStartInfo(string[] args)
        {
            // The updater is named without a folder, so it is looked up relative to the working
            // directory. Elevation through "runas" works only with UseShellExecute.
            return new ProcessStartInfo
            {
                FileName = "updater-2.0.exe",
                // Each argument is quoted, so a path with a space stays whole; a trailing backslash
                // is doubled so that it does not escape the closing quote.
                Arguments = args.Select(p => "\"" + (p.EndsWith("\\") ? p + "\\" : p) + "\"").Aggregate((x, y) => x + " " + y),
                UseShellExecute = true,
                Verb = "runas",
            };
        }

        /// <summary>
        /// The semaphore is static with a count of one, so CheckUpdate (waiting asynchronously) and
        /// GetVersion (waiting synchronously) never read the file at the same time.
        /// </summary>
        private static SemaphoreSlim streamSemaphore= new SemaphoreSlim(1);

        public static async Task<bool> CheckUpdate()
        {
            var latestResult = await Api.Api.GetLauncherLatestVersion().Request();


            // A failed or empty response means no update is reported.
            if (latestResult == null || latestResult.latest == null || latestResult.latest == "")
            {
                return false;
            }

            if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, VERSION_FILE)))
            {
                // Without a version file, the server version is compared with this assembly's
                // version. Version.Parse throws on a malformed string.
                return Version.Parse(latestResult.latest) > Assembly.GetExecutingAssembly().GetName().Version;
            }
          
            await streamSemaphore.WaitAsync();

            try
            {
                using (var stream = new StreamReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, VERSION_FILE)))
                {
                    var content = stream.ReadToEnd();
                    // For example, "1.4.0" from the server against "1.3.9" in the file gives true.
                    if (content != null && Version.Parse(latestResult.latest) > Version.Parse(content))
                        return true;
                }
            }
            finally
            {
                // The semaphore is released even when parsing throws.
                streamSemaphore.Release();
            }

            return false;
        }

        public static string GetVersion()
        {
            // The file contents are returned as read, without parsing. The assembly version is
            // used only when the file is absent.
            if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, VERSION_FILE)))
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }

            streamSemaphore.Wait();
            try
            {
                using (var stream = new StreamReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, VERSION_FILE)))
                {
                    var content = stream.ReadToEnd();
                    if (content != null)
                        return content;
                }
            }
            finally
            {
                streamSemaphore.Release();
            }
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }



    }
}
