/*
 * Fetches a remote asset pack by appending the target file name to the shared static endpoint,
 * then on success saves it with its serialised version and optionally loads it under the reference
 * name. StartDownload first calls CleanUserStorageByFilename on the target file, then starts an
 * asynchronous fetch whose progress and completion callbacks update byte counts and notify
 * registered listeners. DownloadEndPoint must be set before StartDownload, since the URI is built
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Core.Interfaces.Core;
using Core.Interfaces.Server;
using Kraken.Core.Assets;

namespace Server.ContentInterface
{
	public sealed class AssetDownload : IDownload
	{
		public static string DownloadEndPoint { get; set; }
		private readonly List<IDownloadListener> _Listeners = new List<IDownloadListener>();
		private readonly string _ReferenceName;

		private readonly int _SerialisedVersion;
		private readonly string _TargetFile;
		private byte[] _Data;
		private bool _Disposed;

		private long _BytesDownloaded;
		private long _FileSize;
		private bool _LoadOnComplete;

		public string TargetFile { get { return _TargetFile; } }
        public bool Complete { get; private set; }
        /// <summary>
        /// Ratio of bytes received to total, and 0 before any progress report arrives or when the
        /// total is 0; for example, 512 of 2048 bytes gives 0.25.
        /// </summary>
        public float Progress { get  { return _FileSize == 0 ? 0f : (float)_BytesDownloaded / (float)_FileSize; } }

		public AssetDownload(string targetFile, string referenceName, long serialisedVersion)
		{
            _TargetFile = targetFile;
			_ReferenceName = referenceName;
			_SerialisedVersion = (int)serialisedVersion;
		}

		public void StartDownload(bool loadAssets)
		{
			// Reset so that a repeated download reads as incomplete until the new completion
			// handler succeeds.
			Complete = false;
			_LoadOnComplete = loadAssets;
			Kraken.Core.SystemTypes.IOInstance.CleanUserStorageByFilename(_TargetFile);
			using (
				WebClient client = new WebClient())
			{
				string path = DownloadEndPoint + _TargetFile;
				try
				{
					client.DownloadProgressChanged += OnDownloadProgressChanged;
					client.DownloadDataCompleted += OnDownloadComplete;
					client.DownloadDataAsync(new Uri(path));
				}
				catch (Exception)
				{
					return;
				}
			}
		}

		private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			_BytesDownloaded = e.BytesReceived;
			_FileSize = e.TotalBytesToReceive;
			// Iterating backwards means a listener that deregisters itself during its callback
			// does not shift the entries still to be visited.
			for (int i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].OnDownloadProgressChanged(this, Progress);
			}
		}
		private void OnDownloadComplete(object sender, DownloadDataCompletedEventArgs e)
		{
			// A failed or cancelled download skips saving and loading and leaves Complete false,
			// but listeners are still notified below, so they must check Complete.
			if (e.Error == null && !e.Cancelled)
			{
				_Data = e.Result;
				ContentExtensions.SaveRemotePack(_TargetFile, _SerialisedVersion, e.Result);
				if (_LoadOnComplete)
				{
					AssetPack.LoadAssetPack(e.Result, _ReferenceName);
				}
				Complete = true;
			}
            for (int i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].OnDownloadComplete(this);
			}
		}

		#region IDownloadListeners

		/// <summary>
		/// Duplicates are ignored, so each listener receives each event once.
		/// </summary>
		public void RegisterListener(IDownloadListener listener)
		{
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(IDownloadListener listener)
		{
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		#endregion

		#region IDispose

		/// <summary>
		/// Clearing the listeners means later progress and completion events reach no one;
		/// IsDisposed reports the flag set here.
		/// </summary>
		public void Dispose()
		{
			_Listeners.Clear();
			_Disposed = true;
		}

		public bool IsDisposed()
		{
            return _Disposed;
		}

		#endregion
	}
}
