// Stand-in for the NuGet package Downloader, which the registry here does not serve: only the
// members the launcher calls, downloading one URL over HTTP in a single stream.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Downloader
{
    public enum DownloadStatus
    {
        None, Running, Paused, Completed, Failed
    }

    public class DownloadConfiguration
    {
        /// <summary>
        /// Accepted for the callers; the stand-in always reads a single stream.
        /// </summary>
        public bool ParallelDownload { get; set; }
    }

    public class DownloadProgressChangedEventArgs : EventArgs
    {
        public long ReceivedBytesSize { get; }
        public double AverageBytesPerSecondSpeed { get; }

        public DownloadProgressChangedEventArgs(long receivedBytesSize, double averageBytesPerSecondSpeed)
        {
            ReceivedBytesSize = receivedBytesSize;
            AverageBytesPerSecondSpeed = averageBytesPerSecondSpeed;
        }
    }

    public interface IDownload : IDisposable
    {
        string Url { get; }
        string Folder { get; }
        long TotalFileSize { get; }
        DownloadStatus Status { get; }
        event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;
        Task StartAsync();
        void Pause();
        void Resume();
    }

    public class DownloadBuilder
    {
        private string url;
        private string directory;

        public static DownloadBuilder New() => new DownloadBuilder();

        /// <summary>
        /// This stub drops the configuration and returns the builder unchanged, unlike the
        /// library's builder, which keeps the configuration for the download it builds.
        /// </summary>
        public DownloadBuilder WithConfiguration(DownloadConfiguration configuration) => this;

        public DownloadBuilder WithUrl(string url)
        {
            this.url = url;
            return this;
        }

        public DownloadBuilder WithDirectory(string directory)
        {
            this.directory = directory;
            return this;
        }

        public IDownload Build() => new Download(url, directory);
    }

    internal class Download : IDownload
    {
        private readonly HttpClient client = new HttpClient();
        // Completed while running; Pause swaps in an open one that the transfer waits on.
        private volatile TaskCompletionSource<bool> running = Released();

        public string Url { get; }
        public string Folder { get; }
        public long TotalFileSize { get; private set; }
        public DownloadStatus Status { get; private set; }
        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;

        public Download(string url, string folder)
        {
            Url = url;
            Folder = folder;
        }

        /// <summary>
        /// Saves the URL into Folder under its file name. A failure ends in Failed, not in an
        /// exception.
        /// </summary>
        public async Task StartAsync()
        {
            Status = DownloadStatus.Running;
            try
            {
                Directory.CreateDirectory(Folder);
                using (var response = await client.GetAsync(Url, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    TotalFileSize = response.Content.Headers.ContentLength ?? 0;
                    using (var source = await response.Content.ReadAsStreamAsync())
                    using (var target = File.Create(Path.Combine(Folder, Path.GetFileName(Url))))
                    {
                        var buffer = new byte[81920];
                        var watch = Stopwatch.StartNew();
                        long received = 0;
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await target.WriteAsync(buffer, 0, read);
                            received += read;
                            DownloadProgressChanged?.Invoke(this, new DownloadProgressChangedEventArgs(received, received / Math.Max(watch.Elapsed.TotalSeconds, 0.001)));
                            await running.Task;
                        }
                    }
                }
                Status = DownloadStatus.Completed;
            }
            catch (Exception)
            {
                Status = DownloadStatus.Failed;
            }
        }

        public void Pause()
        {
            if (Status != DownloadStatus.Running) return;
            running = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Status = DownloadStatus.Paused;
        }

        public void Resume()
        {
            if (Status != DownloadStatus.Paused) return;
            Status = DownloadStatus.Running;
            running.TrySetResult(true);
        }

        public void Dispose()
        {
            client.Dispose();
        }

        private static TaskCompletionSource<bool> Released()
        {
            var released = new TaskCompletionSource<bool>();
            released.SetResult(true);
            return released;
        }
    }
}
