using System;
using Kraken.Core;

namespace Server.ContentInterface
{
	/// <summary>
	/// Keeps the asset packs downloaded from the server in user storage, one entry per file and version.
	/// An entry holds the length of the pack followed by the pack itself.
	/// </summary>
	public static class ContentExtensions
	{
		public static void SaveRemotePack(string file, int version, byte[] data)
		{
			string storageName = GetStorageName(file, version);
			// Layout is a 4-byte length from BitConverter in machine byte order, followed by the
			// data. A 10-byte pack is stored as 14 bytes.
			byte[] entry = new byte[data.Length + 4];
			BitConverter.GetBytes(data.Length).CopyTo(entry, 0);
			data.CopyTo(entry, 4);
			SystemTypes.IOInstance.SaveToUserStorage(storageName, entry, 0);
		}

		public static bool HasRemotePack(string file, int version)
		{
			// Reads only the 4-byte header. A null result means no entry exists for this file and
			// version.
			return SystemTypes.IOInstance.ReadFromUserStorage(GetStorageName(file, version), 0, 4) != null;
		}

		public static byte[] LoadRemotePack(string file, int version)
		{
			string storageName = GetStorageName(file, version);
			byte[] length = SystemTypes.IOInstance.ReadFromUserStorage(storageName, 0, 4);
			// Reads exactly the stored length, starting right after the header.
			return length == null ? null : SystemTypes.IOInstance.ReadFromUserStorage(storageName, 4, BitConverter.ToInt32(length, 0));
		}

		/// <summary>
		/// The name begins with the file name, so that AssetDownload's clean of the file removes every version of it.
		/// </summary>
		private static string GetStorageName(string file, int version)
		{
			return file + "." + version;
		}
	}
}
