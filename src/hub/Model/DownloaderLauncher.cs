/*
 * Downloads the first file listed in a launcher version into the folder set with DownloadPath. It
 * returns the local path of the downloaded file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Downloader;
using selbevia.hub.Lib.Dto;

namespace selbevia.hub.Model
{
    public class DownloaderLauncher : ADownloader<string>
    {
        private LauncherVersionDto version;
        public DownloaderLauncher LauncherVersionDto(LauncherVersionDto version)
        {
            this.version = version;
            return this;
        }

       
        /// <summary>
        /// LauncherVersionDto and DownloadPath must be set first, because both the version files
        /// and the path are used here unchecked.
        /// </summary>
        public override async Task<String> Install()
        {
            
            using (currentDownloader = GetDownloader(version.files[0], path))
            {
                var fileName = Path.GetFileName(currentDownloader.Url);
                await currentDownloader.StartAsync();

                // Only a Failed status raises an error. Any other final status still returns the
                // path.
                if (currentDownloader.Status == DownloadStatus.Failed)
                {
                    throw new Exception($"{currentDownloader.Status}");
                }

                // The local name is the last segment of the download URL, placed in the target
                // folder.
                return Path.Combine(path, fileName);
            }
        }
    }
}
