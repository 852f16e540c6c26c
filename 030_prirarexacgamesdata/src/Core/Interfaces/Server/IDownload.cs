/*
 * Handle for one file download. It exposes the target file, a completion flag and float progress,
 * and StartDownload takes a flag for loading assets. It notifies IDownloadListener observers and
 * is disposable through the Kraken interface.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using System;

namespace Core.Interfaces.Server
{
    public interface IDownload : INotifier<IDownloadListener>, Kraken.Core.Interfaces.IDisposable
    {
        string TargetFile { get; }
        bool Complete { get; }
        float Progress { get; }

        void StartDownload(bool loadAssets);
    }
}
