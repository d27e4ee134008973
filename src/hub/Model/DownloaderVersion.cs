/*
 * Installs or updates a game version. Install requires elevation and checks that a version and a
 * target path are set. It then chooses which files to fetch, skipping files already installed
 * except the catalog, and reports their total size. Each file is downloaded in turn into a folder
 * chosen by its type. After each download, the file is post-processed: engine archives are
 * extracted and then deleted, a new bundle replaces the older bundle with the same prefix, and the
 * catalog is moved into the catalog folder. The result describes the install path, the version and
 * the first executable found.
 */
using Downloader;
using selbevia.hub.Lib;
using selbevia.hub.Lib.Dto;
using System;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.IO;

namespace selbevia.hub.Model
{
    public class DownloaderVersion : ADownloader<InstalledVersionDto>
    {
        /// <summary>
        /// Both folders are relative to the install path. Bundles download straight into
        /// BUNDLE_PATH; the catalog lands at the root and is moved into CATALOG_PATH afterwards.
        /// </summary>
        public const string BUNDLE_PATH = "SyvaRex_Data/StreamingAssets/aa/StandaloneWindows64/";
        public const string CATALOG_PATH = "SyvaRex_Data/StreamingAssets/aa/";

        protected VersionDto? version;
        protected InstalledVersionDto? installedVersion;

        /// <summary>
        /// The patterns are unanchored, so they match anywhere in a name or URL. Engine is checked
        /// before bundle and catalog in both the dispatch and the folder choice, so a name that
        /// matches several patterns is handled as the first match.
        /// </summary>
        private Regex engineRegex = new Regex("engine.*");
        private Regex bundleRegex = new Regex(".*\\.bundle");
        private Regex catalogRegex = new Regex("catalog.json");

        public DownloaderVersion VersionDto(VersionDto dto)
        {
            version = dto;
            return this;
        }
        /// <summary>
        /// This also sets the target path, so it overrides an earlier DownloadPath call, and a
        /// later DownloadPath call overrides it.
        /// </summary>
        public DownloaderVersion InstalledVersion(InstalledVersionDto installedVersion)
        {
            this.installedVersion = installedVersion;
            this.path = installedVersion.path;
            return this;
        }

        public override async Task<InstalledVersionDto> Install()
        {
            // If the process is not elevated, it relaunches itself and ends here; the code below
            // runs only in an elevated process.
            ExecuteUpdateAsAdmin.ExecuteUpdate();

            if (path == null)
            {
                throw new Exception("Не указан путь установки");
            }
            if (version == null)
            {
                throw new Exception("Не указана версия установки");
            }
            // Installed file names are only passed on when the previous install is marked as
            // existing. Otherwise every listed file is downloaded.
            await _Install(path,
                version.files,
                installedVersion?.Exist == true ? installedVersion?.version?.files?.Select(p => Path.GetFileName(p)).ToArray() ?? new string[0] : new string[0]);

            // The completion callback fires only after every file has been downloaded and
            // processed. A failure throws before this point.
            onCompleted?.Invoke(DownloadStatus.Completed);
            return new InstalledVersionDto()
            {
                nameExe = Directory.GetFiles(path).FirstOrDefault(p => new Regex(".*\\.exe").IsMatch(p)),
                path = path,
                version = version
            };
        }

        private async Task _Install(string path, string[] downloadFiles, string[] installedFiles)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Names are compared by file name alone. For example, if "engine_1.zip" is already
            // installed and is listed again, it is skipped. Any catalog file is always fetched
            // again.
            var files = downloadFiles
                .Where(p => catalogRegex.IsMatch(p) || installedFiles == null || !installedFiles.Contains(Path.GetFileName(p)))
                .ToArray();

            if (setterSize != null)
            {
                // The total is requested before any download starts, so the progress maximum is
                // known up front.
                setterSize(await GetTotalSizeFiles(files));
            }

            foreach (var file in files)
            {

                // Downloads run one after another, and each new download replaces
                // currentDownloader, so Pause and Resume target the active file.
                using (currentDownloader = GetDownloader(file, GetDownloadDirectoryPath(file, path)))
                {

                    this.observer?.Invoke("Downloading " + Path.GetFileName(currentDownloader.Url) + ", " +
                       $"totalSize: {currentDownloader.TotalFileSize}, " + "folder: " + currentDownloader.Folder);
                    var fileName = Path.GetFileName(currentDownloader.Url);
                    await currentDownloader.StartAsync();
                    // Any status other than Completed, including a pause-related state, aborts the
                    // whole install. Files not yet downloaded are left out.
                    if (currentDownloader.Status != DownloadStatus.Completed)
                    {
                        throw new Exception($"{currentDownloader.Status}");
                    }

                    // The finished file's size becomes the base for the next file's progress
                    // figures.
                    currentDownloadedSize += currentDownloader.TotalFileSize;
                    // Post-processing finishes before the next download starts, so a bundle's
                    // older copy is removed before another bundle arrives.
                    await FileCompleted(fileName, currentDownloader.Folder);

                }
            }
        }

        /// <summary>
        /// A file that matches none of the patterns is only logged; nothing else happens to it.
        /// </summary>
        private async Task FileCompleted(string fileName, string path)
        {
            observer?.Invoke("Extracting " + fileName + " to " + path);
            if (engineRegex.IsMatch(fileName))
            {
                await EngineFileCompleted(fileName, path);
            }
            else if (bundleRegex.IsMatch(fileName))
            {
                await BundleFileCompleted(fileName, path);
            }
            else if (catalogRegex.IsMatch(fileName))
            {
                await CatalogFileCompleted(fileName, path);
            }
            observer?.Invoke("Completed " + fileName + " to " + path);
        }

        private async Task EngineFileCompleted(string fileName, string path)
        {
            await Task.Run(() =>
            {

                // The trailing separator makes the prefix check exact. Without it, a sibling
                // folder such as "game2" would pass a check against "game".
                string basePath = System.IO.Path.GetFullPath(path);
                if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += System.IO.Path.DirectorySeparatorChar;
                }

                using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(System.IO.Path.Combine(path, fileName)))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, entry.FullName));
                        // Entries whose resolved path leaves the target folder stop the extraction
                        // with an IOException. Files already extracted stay in place.
                        if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new IOException("Archive entry " + entry.FullName + " is outside the target directory");
                        }
                        if (!Directory.Exists(System.IO.Path.GetDirectoryName(fullPath)))
                        {
                            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fullPath));
                        }

                        // Entries with an empty Name are folders; they only need the directory
                        // created above. Files overwrite existing copies.
                        if (entry.Name != "")
                        {
                            entry.ExtractToFile(fullPath, true);
                        }
                    }
                }
                // The archive is deleted only after every entry is extracted. On an exception it
                // stays on disk.
                File.Delete(Path.Combine(path, fileName));
            });

        }


        private async Task BundleFileCompleted(string fileName, string path)
        {
            await Task.Run(() =>
            {
                // Picks another file in the bundle folder with the same prefix before the last
                // underscore. Only the first such file is deleted; for example, "ui_b2.bundle"
                // removes "ui_a1.bundle".
                var oldFileName = (Directory.GetFiles(path).FirstOrDefault(p => Path.GetFileName(p) != fileName && GetBundleName(Path.GetFileName(p)) == GetBundleName(fileName)));

                if (oldFileName != null && oldFileName != "")
                {
                    File.Delete(oldFileName);
                }

            });

        }

        private async Task CatalogFileCompleted(string fileName, string path)
        {
            await Task.Run(() =>
            {
                // File.Move fails when the destination exists, so an older catalog is deleted
                // first.
                if (File.Exists(Path.Combine(path, CATALOG_PATH, fileName)))
                {
                    File.Delete(Path.Combine(path, CATALOG_PATH, fileName));
                }

                File.Move(Path.Combine(path, fileName), Path.Combine(path, CATALOG_PATH, fileName));

            });
        }

        /// <summary>
        /// Engine archives and the catalog go to the install root; bundles go to the bundle folder.
        /// </summary>
        private string GetDownloadDirectoryPath(string url, string path)
        {
            if (engineRegex.IsMatch(url))
            {
                return path;
            }
            else if (bundleRegex.IsMatch(url))
            {
                return Path.Combine(path, BUNDLE_PATH);
            }
            else if (catalogRegex.IsMatch(url))
            {
                return (Path.Combine(path));
            }
            return path;
        }
        private float ByteToMb(long bytes)
        {
            return bytes / UnitInformation.STEP / UnitInformation.STEP;
        }

        /// <summary>
        /// The text before the last underscore identifies the bundle: "ui_a1.bundle" gives "ui". A
        /// name without an underscore is its own key.
        /// </summary>
        private string GetBundleName(string fileName)
        {
            var index = fileName.LastIndexOf('_');
            return index < 0 ? fileName : fileName.Substring(0, index);
        }
    }


}
