/*
 * Base class for file downloaders built on the Downloader library. Fluent setters store the
 * callbacks and the target folder, and each subclass implements Install. Install creates downloads
 * one at a time with GetDownloader and keeps the active one in currentDownloader. Pause, Resume
 * and DownloadStatus act on that active download. The progress handler reports a running total:
 * the bytes of files already finished, held in currentDownloadedSize by the subclass, plus the
 * bytes received for the current file.
 */
using Downloader;
using selbevia.hub.Api.Implementation;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace selbevia.hub.Model
{
    public abstract class ADownloader<T> : IDownloader
    {
        protected IDownload? currentDownloader = null;
        protected Action<long, long>? progress;
        protected Action<long>? setterSize;
        protected Action<string>? observer;
        protected Action<DownloadStatus>? onCompleted;
        protected string? path;

        protected long currentDownloadedSize = 0;
        /// <summary>
        /// Reports None until a download has been created.
        /// </summary>
        public DownloadStatus DownloadStatus => currentDownloader?.Status ?? DownloadStatus.None;

        public abstract Task<T> Install();

        /// <summary>
        /// Each setter returns this, so calls chain before Install or StartAsync.
        /// </summary>
        public IDownloader OnProgress(Action<long, long> progress)
        {
            this.progress = progress;
            return this;
        }

        public IDownloader SetObserver(Action<string> observer)
        {
            this.observer = observer;
            return this;
        }

        public IDownloader SetterSize(Action<long> setterSize)
        {
            this.setterSize = setterSize;
            return this;
        }

        public IDownloader DownloadPath(string path)
        {
            this.path = path;
            return this;
        }

        public IDownloader OnCompleted(Action<DownloadStatus> onCompleted)
        {
            this.onCompleted = onCompleted;
            return this;
        }

        public void Resume()
        {
            // Resume and Pause only act on a download in the matching state; any other state is
            // ignored.
            if (currentDownloader?.Status == DownloadStatus.Paused)
                currentDownloader?.Resume();
        }

        public void Pause()
        {
            if (currentDownloader?.Status == DownloadStatus.Running)
                currentDownloader?.Pause();
        }

        protected async Task<long> GetTotalSizeFiles(string[] files)
        {
            // Sends HEAD requests for all files in parallel and sums their Content-Length headers.
            // Responses without that header add nothing, and an empty file list gives 0.
            var responses = await Task.WhenAll(files.Select(p => new ServerRequest<System.Data.SqlTypes.INullable>(p).Method(System.Net.Http.HttpMethod.Head).Request()));
            return responses.Select(p => p.Content.Headers.ContentLength).Sum() ?? 0;
        }

        protected IDownload GetDownloader(string url, string path)
        {
            var res = DownloadBuilder.New()
                .WithConfiguration(new DownloadConfiguration { ParallelDownload=true})
                .WithUrl(url)
                .WithDirectory(path)
                .Build();

            // Every download created here reports into the same handler, so progress stays
            // continuous across files.
            res.DownloadProgressChanged += DownloadProgressChanged;
            return res;
        }
        private void DownloadProgressChanged(object? sender, DownloadProgressChangedEventArgs e)
        {
            // For example, if earlier files total 10 MB and the current file has received 2 MB,
            // the callback receives 12 MB along with the average speed.
            progress?.Invoke(currentDownloadedSize + e.ReceivedBytesSize, (long)e.AverageBytesPerSecondSpeed);
        }

        public async Task StartAsync()
        {
            await Install();
        }
    }
}
