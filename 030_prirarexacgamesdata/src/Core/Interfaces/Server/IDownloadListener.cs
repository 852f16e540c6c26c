/*
 * Download observer given progress changes and completion, each with the download that raised it.
 */
namespace Core.Interfaces.Server
{
    public interface IDownloadListener
    {
        void OnDownloadProgressChanged(IDownload download, float progress);
        void OnDownloadComplete(IDownload download);
    }
}
