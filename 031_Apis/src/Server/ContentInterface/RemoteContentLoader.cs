using System;
using System.Threading.Tasks;
using Core.Common.Assets;
using Core.Interfaces;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Content;
using Kraken.Core.Assets;

namespace Server.ContentInterface
{
	/// <summary>
	/// The server's content: downloads the packs that are asked for (for the game's version) into user storage,
	/// and loads them from there into AssetPack.
	/// </summary>
	public sealed class RemoteContentLoader : IServerContent
	{
		private readonly IVersionHandler _VersionHandler;
		private int _SerialisedVersion;

		public RemoteContentLoader(IMediator mediator, AssetVersion assetVersion, IVersionHandler versionHandler)
		{
			_VersionHandler = versionHandler;
		}

		public void Initialise(Action initaliseComplete)
		{
			_SerialisedVersion = new Version(_VersionHandler.GetVersion()).SerialiseVersion();
			initaliseComplete?.Invoke();
		}

		/// <summary>
		/// Starts the download of a pack, or gives null when the pack of this version is already stored.
		/// </summary>
		public IDownload Download(string filename, string referenceName)
		{
			if (IsDownloaded(filename, referenceName))
			{
				return null;
			}
			AssetDownload download = new AssetDownload(filename, referenceName, _SerialisedVersion);
			download.StartDownload(false);
			return download;
		}

		public bool IsDownloaded(string filename, string referenceName)
		{
			return ContentExtensions.HasRemotePack(filename, _SerialisedVersion);
		}

		public void LoadContent(string filename, string referenceName)
		{
			AssetPack.LoadAssetPack(ContentExtensions.LoadRemotePack(filename, _SerialisedVersion), referenceName);
		}

		public void PreloadContent(string filename, string referenceName)
		{
			if (AssetPack.IsAssetPackLoaded(referenceName))
			{
				return;
			}
			Task.Run(() => LoadContent(filename, referenceName));
		}
	}
}
