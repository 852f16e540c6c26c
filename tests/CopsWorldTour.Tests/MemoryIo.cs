using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Kraken.Core.GameLogic;
using Kraken.Core.Sys;

namespace CopsWorldTour.Tests
{
	/// <summary>
	/// User storage held in memory, for the engine tests that save and load through SystemTypes.IOInstance
	/// </summary>
	public sealed class MemoryIo : IIo
	{
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

		public bool Exists(string filename) => Files.ContainsKey(filename);
		/// <summary>
		/// A missing file throws; ReadAllText instead returns empty text.
		/// </summary>
		public Stream Open(string filename) => new MemoryStream(Files[filename]);
		public byte[] ReadAllBytes(string filename) => Files[filename];
		public string ReadAllText(string filename) => Files.TryGetValue(filename, out var b) ? System.Text.Encoding.UTF8.GetString(b) : "";
		public char ConsoleReadKey() => '\0';

		public void SaveToUserStorage(string id, byte[] data, int position, bool requiresLock = false)
		{
			Files.TryGetValue(id, out var old);
			// Writing past the end pads with zeros: 2 bytes at position 5 in a 3-byte file give 7
			// bytes, with zeros at 3 and 4. Bytes after the written range are kept.
			var bytes = (old ?? new byte[0]).ToList();
			while (bytes.Count < position + data.Length) bytes.Add(0);
			for (int i = 0; i < data.Length; i++) bytes[position + i] = data[i];
			Files[id] = bytes.ToArray();
		}

		public byte[] ReadFromUserStorage(string id, int position, int length, bool requiresLock = false)
		{
			// A range that runs past the end gives null, not a shorter array.
			if (!Files.TryGetValue(id, out var b) || b.Length < position + length) return null;
			return b.Skip(position).Take(length).ToArray();
		}

		public void CleanUserStorageByFilename(string fileStart)
		{
			// The keys are copied first, since removing entries while enumerating them throws.
			foreach (var key in Files.Keys.Where(k => k.StartsWith(fileStart)).ToList()) Files.Remove(key);
		}

		public void Dispose() { }
	}

	/// <summary>
	/// What a new start of the app does to the DataManager: its values in memory are gone, and it reads its saved data back
	/// </summary>
	public static class DataManagerRestart
	{
		public static void ForgetMemory()
		{
			((EngineData)typeof(DataManager).GetField("_EngineData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DataStore.Clear();
		}

		public static void LoadSaved()
		{
			// The private loader is found by name, so renaming it breaks this only at run time.
			typeof(DataManager).GetMethod("LoadFromUserStorage", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		}
	}
}
