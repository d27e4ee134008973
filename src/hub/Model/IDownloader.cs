/*
 * Describes a pausable download configured by chaining: each setup method returns the downloader,
 * StartAsync begins the transfer, and completion reports the Downloader library's DownloadStatus.
 */
using Downloader;
using System;
using System.Threading.Tasks;


namespace selbevia.hub.Model
{
    public interface IDownloader
    {
        void Pause();
        void Resume();
        IDownloader OnProgress(Action<long, long> progress);
        IDownloader SetObserver(Action<string> observer);
        IDownloader SetterSize(Action<long> setterSize);
        IDownloader DownloadPath(string path);
        IDownloader OnCompleted(Action<DownloadStatus> onCompleted);
        Task StartAsync();
    }
}
