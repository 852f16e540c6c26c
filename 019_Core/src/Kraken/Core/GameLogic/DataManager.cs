/*
 * Keeps one process-wide key/value store in which each key carries a prefix for its source:
 * engine, game, INI file or the PAL prefix. StaticInit reads the saved store from user storage
 * first and then adds values from the INI file. Every setter writes the whole store back through
 * Save. The saved layout is a 4-byte length followed by a serialized Packet that holds the
 * IsInitialised flag and then alternating key and value objects. INI and PAL keys are left out of
 * that layout.
 */
using Kraken.Core.ErrorManagement;
using Sbatman.Serialize;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CA1303 // Do not pass literals as localized parameters

namespace Kraken.Core.GameLogic
{
	public static class DataManager
    {
		/// <summary>
		/// The single shared store. A name becomes a key only with its prefix, so "X" set as an
		/// engine value and "X" set as a game value are separate entries.
		/// </summary>
		static readonly EngineData _EngineData = new EngineData();
		static bool _Initialised = false;

		const string DATFILENAME = "EngineData";
		const string INIFILENAME = "Engine";
		const string ENGINEPREFIX = "ENG#";
		const string GAMEPREFIX = "GME#";
		const string INIPREFIX = "INI#";
		const string PALPREFIX = "PAL#";

		/// <summary>
		/// This lock is created in StaticInit, so StaticInit must run before any member that locks
		/// on it, because locking on null throws.
		/// </summary>
		static object _Lock;

		public static void StaticInit()
		{
			if (_Initialised) return;
			_Lock = new object();

			// User storage is read first and skips keys containing the INI prefix, so stored data
			// can never occupy a key that the INI file is about to add.
			LoadFromUserStorage();
			LoadFromIni();

			_Initialised = true;
		}

		public static void StaticDispose()
		{
			if (!_Initialised) return;
			// Persists the store before marking the manager as uninitialised, so a later
			// StaticInit reloads what was saved here.
			Save();

			_Initialised = false;
		}

		internal static void LoadFromIni()
		{
			lock (_Lock)
			{
				try
				{
					// The file is split on line feeds after carriage returns are removed, and only
					// lines with exactly one '=' are kept. For example, "Width=640" becomes key
					// "INI#Width", while "A=b=c" splits into three parts and is dropped. Keys are
					// not trimmed.
					foreach (string[] pair in
						from line in SystemTypes.IOInstance.ReadAllText(INIFILENAME + ".ini").Replace("\r", "").Split(new[] { '\n' })
						let parts = line.Split(new[] { '=' })
						where parts.Length == 2 select parts)
					{
						// A value that parses as a float under the current culture is stored as a
						// float; any other value is kept as the raw string.
						if (float.TryParse(pair[1],out float val))
						{
							_EngineData.DataStore.Add(INIPREFIX + pair[0], val);
						}
						else
						{
							_EngineData.DataStore.Add(INIPREFIX + pair[0], pair[1]);
						}

					}
				}
				catch (Exception e)
				{
					Logger.Log(Logger.LogType.ERROR, "Loading EngineData failed");
					Logger.Log(Logger.LogType.ERROR, e);
				}
			}
		}

		internal static void LoadFromUserStorage()
		{
			if (GameCore.CurrentGameMode == GameCore.GameMode.OGAPI) return;//Cant read anything if we are an OGAPI game mode

			lock (_Lock)
			{
				try
				{
					// Reads the 4-byte length at offset 0 and then that many bytes at offset 4,
					// which mirrors the two writes at the end of Save.
					byte[] lenBytes =
						SystemTypes.IOInstance.ReadFromUserStorage(DATFILENAME, 0, 4);
					if (lenBytes == null) //First ever launch or this game or user works correctly with no extra data
						return;
					byte[] bytes =
						SystemTypes.IOInstance.ReadFromUserStorage(DATFILENAME, 4, BitConverter.ToInt32(lenBytes, 0));
					if (bytes == null || bytes.Length == 0) //First ever launch or this game or user works correctly with no extra data
						return;

					Packet p = Packet.FromByteArray(ref bytes);
					{
						object[] os = p.GetObjects();
						int i = 0;
						// The first object is always the flag written first by Save; key/value
						// pairs follow.
						_EngineData.IsInitialised = (bool) os[i++];
						// With five objects, i runs 1, 3, 5 and reads two pairs. A lone trailing
						// key is never read as a pair.
						while (i < os.Length - 1) //The -1 is because the game data is always an even number so if the -2 parts are all correct then we are left with a matched pair
						{
							string key = (string) os[i++];
							object value = os[i++];
							// Contains matches the prefix anywhere in the key, not only at its
							// start.
							if (key.Contains(INIPREFIX)) //We don't allow overriding the INI
								continue;
							if (_EngineData.DataStore.ContainsKey(key))
								Logger.Log(Logger.LogType.WARNING, "The given key already exists in the DataManager when loading: " + key);
							else
								_EngineData.DataStore.Add(key, value);
						}

					}
				}
				catch (Exception e)
				{
					Logger.Log(Logger.LogType.ERROR, "Loading EngineData failed");
					Logger.Log(Logger.LogType.ERROR, e);
				}
			}

		}

		internal static void Save()
		{
			if (GameCore.CurrentGameMode == GameCore.GameMode.OGAPI) return;//Cant save anything if we are an OGAPI game mode

			lock (_Lock)
			{
				try
				{
					Packet p = new Packet(9968, 128);
					p.Add(_EngineData.IsInitialised);
					//The store is a dictionary setup like Key=Value so we just store its key then value eg ("IsInitalised"=false)
					foreach (KeyValuePair<string, object> kvp in _EngineData.DataStore)
					{
						// INI values are rebuilt from the file on each start, and PAL values last
						// only for the running process.
						if (kvp.Key.Contains(INIPREFIX)) continue;
						if (kvp.Key.Contains(PALPREFIX)) continue;
						object value = kvp.Value;
						// This check covers the same types as the branch chain below, so a value
						// of another type is skipped with a warning instead of aborting the whole
						// save.
						if (!IsSupportedType(value))
						{
							Logger.Log(Logger.LogType.WARNING, "The object type for key " + kvp.Key + " is not supported and was not saved");
							continue;
						}
						p.Add(kvp.Key);
						if (value is string)
						{
							p.Add((string)value);
						}
						else if (value is byte)
						{
							// A byte is written as a short.
							p.Add((short)(byte)value);
						}
						else if (value is bool)
						{
							p.Add((bool)value);
						}
						else if (value is short)
						{
							p.Add((short)value);
						}
						else if (value is int)
						{
							p.Add((int)value);
						}
						else if (value is long)
						{
							p.Add((long)value);
						}
						else if (value is ushort)
						{
							p.Add((ushort)value);
						}
						else if (value is uint)
						{
							p.Add((uint)value);
						}
						else if (value is ulong)
						{
							p.Add((ulong)value);
						}
						else if (value is float)
						{
							p.Add((float)value);
						}
						else if (value is double)
						{
							p.Add((double)value);
						}
						else if (value is decimal)
						{
							p.Add((decimal)value);
						}
						else if (value is TimeSpan)
						{
							p.Add((TimeSpan)value);
						}
						else if (value is Packet)
						{
							p.Add((Packet)value);
						}
						else if (value is DateTime)
						{
							p.Add((DateTime)value);
						}
						else if (value is Guid)
						{
							p.Add((Guid)value);
						}
						else
						{
							throw new NotSupportedException("The object type for key " + kvp.Key + " is not supported");
						}
					}
					// The bytes are taken before the packet is disposed. The length goes at offset
					// 0 and the body at offset 4, the positions LoadFromUserStorage reads.
					byte[] b = p.ToByteArray();
					p.Dispose();
					SystemTypes.IOInstance.SaveToUserStorage(DATFILENAME, BitConverter.GetBytes(b.Length), 0);
					SystemTypes.IOInstance.SaveToUserStorage(DATFILENAME, b, 4);
				}
				catch (Exception e)
				{
					Logger.Log(Logger.LogType.ERROR, "Loading EngineData failed");
					Logger.Log(Logger.LogType.ERROR, e);
				}
			}
		}

		static bool IsSupportedType(object value)
		{
			return value is string || value is byte || value is bool || value is short || value is int ||
				value is long || value is ushort || value is uint || value is ulong || value is float ||
				value is double || value is decimal || value is TimeSpan || value is Packet ||
				value is DateTime || value is Guid;
		}

		/// <summary>
		/// Returns null for a missing key. It does not lock, so callers take _Lock first.
		/// </summary>
		static object GetValue(string keyName)
		{
			if (!_EngineData.DataStore.ContainsKey(keyName))
			{
				return null;
			}
			return _EngineData.DataStore[keyName];
		}

		internal static object GetEngineValue(string keyName)
		{
			lock (_Lock)
			{
				return GetValue(ENGINEPREFIX + keyName);
			}
		}

		public static object GetINIValue(string keyName)
		{
			lock (_Lock)
			{
				return GetValue(INIPREFIX + keyName);
			}
		}

		public static object GetPALValue(string keyName)
		{
			lock (_Lock)
			{
				return GetValue(PALPREFIX + keyName);
			}
		}

		internal static void SetEngineValue(string keyName, object value)
		{
			lock (_Lock)
			{
				SetValue(ENGINEPREFIX + keyName, value);
			}
		}

		public static object GetGameValue(string keyName)
		{
			// Game values are refused in the SGI and SGI_SIM modes before the lock is taken.
			if (GameCore.CurrentGameMode == GameCore.GameMode.SGI ||
				GameCore.CurrentGameMode == GameCore.GameMode.SGI_SIM) throw new NotSupportedException("Function not supported in current game mode");

			lock (_Lock)
			{
				return GetValue(GAMEPREFIX + keyName);
			}
		}

		public static void SetGameValue(string keyName, object value)
		{
			if (GameCore.CurrentGameMode == GameCore.GameMode.SGI ||
				GameCore.CurrentGameMode == GameCore.GameMode.SGI_SIM) throw new NotSupportedException("Function not supported in current game mode");

			lock (_Lock)
			{
				SetValue(GAMEPREFIX + keyName, value);
			}
		}

		public static void SetPALValue(string keyName, object value)
		{
			lock (_Lock)
			{
				SetValue(PALPREFIX + keyName, value);
			}
		}

		/// <summary>
		/// Callers hold _Lock. Save locks again on the same thread, and C# lock allows this without
		/// deadlock. Each call writes the whole store.
		/// </summary>
		static void SetValue(string keyName, object value)
		{
			if (_EngineData.DataStore.ContainsKey(keyName))
			{
				// != compares references here, so setting the same Packet instance again does not
				// dispose it. A replaced or removed Packet is disposed.
				if (_EngineData.DataStore[keyName] != value && _EngineData.DataStore[keyName] is Packet packet)
					packet.Dispose();
				if (value == null)
					_EngineData.DataStore.Remove(keyName);//Remove the key if the value is set to null
				else
					_EngineData.DataStore[keyName] = value;
			}
			else
			{
				if (value != null)//Dont add a new key if the thing we are using to set it is null
					_EngineData.DataStore.Add(keyName, value);
			}
			Save();

		}

		internal static void Clear()
		{
			// Also removes the INI keys without taking the lock. They return only when LoadFromIni
			// runs again, and Save then writes just the flag.
			_EngineData.DataStore.Clear();
			Save();
		}

	}
}
