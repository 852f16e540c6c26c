using System;
using System.IO;
using Android.Content.Res;
using Kraken.Core.Sys;

namespace Kraken.Android
{
	/// <summary>
	/// The engine's file access on Android: content is read from the app's assets, the user's data
	/// is kept in files in the app's private files folder
	/// </summary>
	internal sealed class AndroidIo : IIo
	{
		#region Members

		private readonly AssetManager _Assets;
		private readonly string _UserStorageFolder;
		private readonly object _UserStorageLock = new object();

		#endregion

		#region Constructor

		public AndroidIo()
		{
			_Assets = KrakenActivity.GetSingleton().Assets;
			_UserStorageFolder = KrakenActivity.GetSingleton().FilesDir.AbsolutePath;
		}

		#endregion

		#region Assets

		public bool Exists(string filename)
		{
			try
			{
				_Assets.Open(filename).Dispose();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Opens an asset, null when there is none of that name
		/// </summary>
		public Stream Open(string filename)
		{
			return Exists(filename) ? _Assets.Open(filename) : null;
		}

		public byte[] ReadAllBytes(string filename)
		{
			using (var stream = _Assets.Open(filename))
			using (var bytes = new MemoryStream())
			{
				stream.CopyTo(bytes);
				return bytes.ToArray();
			}
		}

		public string ReadAllText(string filename)
		{
			using (var reader = new StreamReader(_Assets.Open(filename)))
				return reader.ReadToEnd();
		}

		/// <summary>
		/// An app has no console: there is never a key to read
		/// </summary>
		public char ConsoleReadKey()
		{
			return '\0';
		}

		#endregion

		#region User Storage

		public void SaveToUserStorage(string fileIdetifier, byte[] data, int filePosition, bool requiresLock = false)
		{
			lock (_UserStorageLock)
			{
				string path = Path.Combine(_UserStorageFolder, fileIdetifier);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (var file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
				{
					file.Position = filePosition;
					file.Write(data, 0, data.Length);
				}
			}
		}

		/// <summary>
		/// Reads up to dataLength bytes from the position of a user file, null when there is no such file
		/// </summary>
		public byte[] ReadFromUserStorage(string fileIdetifier, int filePosition, int dataLength, bool requiresLock = false)
		{
			lock (_UserStorageLock)
			{
				var path = Path.Combine(_UserStorageFolder, fileIdetifier);
				if (!File.Exists(path))
					return null;

				using (var file = File.OpenRead(path))
				{
					file.Position = filePosition;
					var data = new byte[dataLength];
					Array.Resize(ref data, file.ReadAtLeast(data, dataLength, false));
					return data;
				}
			}
		}

		public void CleanUserStorageByFilename(string fileStart)
		{
			lock (_UserStorageLock)
			{
				string folder = Path.GetDirectoryName(Path.Combine(_UserStorageFolder, fileStart));
				if (!Directory.Exists(folder)) return;
				foreach (var file in Directory.GetFiles(folder, Path.GetFileName(fileStart) + "*"))
					File.Delete(file);
			}
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Nothing is held open between calls
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}
}
