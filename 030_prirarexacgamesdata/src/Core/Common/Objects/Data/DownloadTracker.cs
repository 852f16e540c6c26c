using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Content;
using Kraken.Core.GameLogic;

namespace Core.Common.Objects.Data {
    /// <summary>
    /// A class for tracking downloads, and providing progress, and completion callbacks.
    /// </summary>
    public sealed class DownloadTracker : GameObject {
        /// <summary>
        /// A class that holds the data required to download a pack.
        /// </summary>
        public class PackData {
            /// <summary>
            /// The file name.
            /// </summary>
            public string FileName;

            /// <summary>
            /// The pack name.
            /// </summary>
            public string PackName;
            
            /// <summary>
            /// The download, this is only available when Run has been called.
            /// </summary>
            protected internal IDownload Download;
            
            /// <summary>
            /// Whether the download has finished.
            /// </summary>
            protected internal bool Downloaded;

            /// <summary>
            /// Initializes a new instance of the <see cref="PackData"/> class.
            /// </summary>
            /// <param name="fileName">Name of the file.</param>
            /// <param name="packName">Name of the pack.</param>
            public PackData(string fileName, string packName) {
                FileName = fileName;
                PackName = packName;
            }
        }
        
        /// <summary>
        /// Packs are kept in the order added. Run starts each one, and Update polls them until
        /// every download reports complete.
        /// </summary>
        private readonly List<PackData> _PackData = new List<PackData>();

        private readonly IServerContent _Loader;

        private bool _Running;
        
        private bool _Complete;

        /// <summary>
        /// Called when [download progress], gives the progress of all downloads.
        /// </summary>
        public Action<float> OnDownloadProgress;

        /// <summary>
        /// Called when [downloaded pack], specifies the name of the pack downloaded.
        /// </summary>
        public Action<string> OnDownloadedPack;

        /// <summary>
        /// Called when [download complete], gets called once all downloads have been completed.
        /// </summary>
        public Action OnDownloadComplete;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadTracker"/> class.
        /// </summary>
        /// <param name="loader">The loader.</param>
        public DownloadTracker(IServerContent loader) : base(true) {
            _Loader = loader;
        }

        /// <summary>
        /// Adds the packs to download.
        /// </summary>
        /// <param name="packs">The packs to download.</param>
        /// <returns>DownloadTracker.</returns>
        public DownloadTracker AddPack(params PackData[] packs) {
            // Packs added after Run are never started. Their Download stays null, so they count as
            // finished and fully progressed.
            _PackData.AddRange(packs);
            return this;
        }

        /// <summary>
        /// Adds the pack.
        /// </summary>
        /// <param name="packs">The packs.</param>
        /// <returns>DownloadTracker.</returns>
        public DownloadTracker AddPack(params System.Tuple<string, string, int>[] packs) {
            _PackData.AddRange(packs.Select(s => new PackData(s.Item1, s.Item2)));
            return this;
        }

        /// <summary>
        /// Runs this instance, all notifications will be made from this point onwards
        /// </summary>
        public void Run() {
            // Downloads start only here. Progress and pack callbacks begin on the next update that
            // CanUpdate allows.
            _Running = true;
            foreach (PackData packData in _PackData) {
                packData.Download = _Loader.Download(packData.FileName, packData.PackName);
            }
        }

        public override bool CanUpdate() {
            // _Complete is only ever set and never cleared, so a tracker reports completion once
            // and then stops updating.
            return _Running && !_Complete;
        }

        /// <summary>
        /// Updates the specified time since last update.
        /// </summary>
        /// <param name="timeSinceLastUpdate">The time since last update.</param>
        public override void Update(TimeSpan timeSinceLastUpdate) {
            float combinedProgress = 0;
            foreach (PackData packData in _PackData) {
                // This is summed before the Downloaded check so finished packs keep adding their
                // share. A pack with no download counts as 1.
                combinedProgress += packData.Download?.Progress ?? 1;
                // Downloaded guards OnDownloadedPack so each pack name is reported once, even
                // though finished packs stay in the loop.
                if (packData.Downloaded) {
                    continue;
                }

                if (!(packData.Download?.Complete ?? true)) {
                    continue;
                }

                packData.Downloaded = true;
                OnDownloadedPack?.Invoke(packData.PackName);
            }

            // This is the average of per-pack progress. Two packs at 0.5 and 1 report 0.75.
            OnDownloadProgress?.Invoke(combinedProgress / _PackData.Count);

            // Completion is checked after the progress report, so listeners see the last progress
            // value before OnDownloadComplete fires.
            if (!_PackData.All(s => s.Download?.Complete ?? true)) {
                return;
            }

            _Running = false;
            _Complete = true;
            OnDownloadComplete?.Invoke();
        }
    }
}
