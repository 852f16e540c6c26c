/*
 * Abstract base for loading textures, which keeps every texture-related dictionary behind one
 * shared lock so that callers on different threads see a consistent cache. Named textures live in
 * a name-keyed store, and the raw source data they come from lives in an id-keyed store.
 * Subclasses provide the actual loading, and GetTexture falls back to their LoadTexture on a cache
 * miss. GcSourceTextures later frees source data whose usage count has dropped to zero, and evicts
 * cached fonts that point at released source data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Graphics;

namespace Kraken.Core.Assets
{
	internal abstract class AssetLoader : Object
	{
		/// <summary>
		/// Font texture sets, created on first request by GetCachedFont and evicted by
		/// GcSourceTextures.
		/// </summary>
		protected readonly Dictionary<string, CachedFont> _CachedFonts = new Dictionary<string, CachedFont>();
		/// <summary>
		/// Every read and write of the stores below takes this lock, including the counters and the
		/// name list.
		/// </summary>
		protected readonly object _LockingObject = new object();
		protected readonly Dictionary<int, TextureManager.SourceTexture> _TextureDataStore = new Dictionary<int, TextureManager.SourceTexture>();
		protected readonly Dictionary<string, Texture> _TextureNameStore = new Dictionary<string, Texture>();

		protected int _NextTextureID = 0;

		internal abstract void Init();

		internal abstract Texture LoadTexture(string name);

		internal abstract bool LoadTextureTest(string name);

		internal abstract Texture LoadTexture(string name, byte[] byteArray, int width, int height, bool dxtCompressed);

		internal abstract void SaveSourceTexture(TextureManager.SourceTexture source, string fileName);

		/// <summary>
		/// Sets the disposed flag first, then empties both texture stores and restarts texture ids
		/// at 0.
		/// </summary>
		public override void Dispose()
		{
			_Disposed = true;
			lock (_LockingObject)
			{
				_TextureNameStore.Clear();
				_TextureDataStore.Clear();
				_NextTextureID = 0;
			}
		}

		/// <summary>
		/// Drops only the name mapping; the source texture data stays in _TextureDataStore until
		/// GcSourceTextures finds its usage count at zero.
		/// </summary>
		internal void UnloadTexture(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			lock (_LockingObject)
			{
				if (!_TextureNameStore.ContainsKey(name))
				{
					return;
				}

				_TextureNameStore.Remove(name);
			}
		}

		internal int GetCurrentTextureCount()
		{
			lock (_LockingObject)
			{
				return _TextureNameStore.Count;
			}
		}

		internal int GetCurrentRawFileCount()
		{
			lock (_LockingObject)
			{
				return _TextureDataStore.Count;
			}
		}

		/// <summary>
		/// A null name is not rejected here, so Dictionary.ContainsKey throws
		/// ArgumentNullException.
		/// </summary>
		internal bool IsTextureLoaded(string name)
		{
			lock (_LockingObject)
			{
				return _TextureNameStore.ContainsKey(name);
			}
		}

		internal void AddTextureToInternalStore(string name, Texture texture)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			if (texture == null)
			{
				throw new ArgumentNullException(nameof(texture));
			}

			lock (_LockingObject)
			{
				// Dictionary.Add throws ArgumentException if the name is already stored, so a name
				// cannot be silently replaced.
				_TextureNameStore.Add(name, texture);
			}
		}

		internal Texture GetTexture(string name, bool tryLoadIfNotfound = true)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			lock (_LockingObject)
			{
				// LoadTexture runs while the lock is held; C# locks are re-entrant, so a loader
				// may call back into these locked methods on the same thread.
				return (_TextureNameStore.ContainsKey(name) ? _TextureNameStore[name] :(tryLoadIfNotfound ? LoadTexture(name) : null));
			}
		}

		internal bool TryGetTexture(string name, out Texture foundTexture)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			lock (_LockingObject)
			{
				if (_TextureNameStore.ContainsKey(name))
				{
					foundTexture = _TextureNameStore[name];
					return true;
				}

				foundTexture = null;
				return false;
			}
		}

		internal TextureManager.SourceTexture GetSourceTexture(int id)
		{
			lock (_LockingObject)
			{
				// An unknown id yields null rather than an exception.
				return _TextureDataStore.ContainsKey(id)
					? _TextureDataStore[id]
					: null;
			}
		}

		public void GcSourceTextures()
		{
			lock (_LockingObject)
			{
				// Snapshot taken first so the graphics unload calls all run before any dictionary
				// entry is removed.
				var unusedSourceTextures = _TextureDataStore.Values.Where(a => a.UsageCount == 0).ToList();
				foreach (var sourceTexture in unusedSourceTextures)
				{
					GraphicsManager.UnloadSourceTexture(sourceTexture.ID);
				}

				// Iterates over a copied list because removing from a Dictionary while enumerating
				// it throws.
				foreach (var kvp in _TextureDataStore.ToList().Where(kvp => unusedSourceTextures.Contains(kvp.Value)).ToList())
				{
					_TextureDataStore.Remove(kvp.Key);
					kvp.Value.Dispose();
				}
				var removeCount = 0;
				foreach (var cFont in _CachedFonts.ToList())
				{
					// A font is dropped if any of its non-null textures has SourceTextureID equal
					// to -1.
					if (cFont.Value.Textures.Any(a => a != null && a.SourceTextureID == -1))
					{
						_CachedFonts.Remove(cFont.Key);
						removeCount++;
					}
				}
				Logger.LogDebug($"Unloaded : {unusedSourceTextures.Count} Source textures & {removeCount} Fonts ");
				unusedSourceTextures.Clear();
			}
		}

		internal string[] GetLoadedTexturesNameArray()
		{
			lock (_LockingObject)
			{
				return _TextureNameStore.Keys.ToArray();
			}
		}

		/// <summary>
		/// Hook for subclasses; the default returns the bytes unchanged.
		/// </summary>
		internal virtual byte[] ProcessPackDatTexture(byte[] data)
		{
			return data;
		}

		internal Texture[] GetCachedFont(string fontPack)
		{
			lock (_LockingObject)
			{
				if (_CachedFonts.ContainsKey(fontPack))
				{
					return _CachedFonts[fontPack].Textures;
				}

				// A first request creates the font and caches it, and later requests return the
				// same Textures array.
				var cFont = new CachedFont(fontPack);
				_CachedFonts.Add(fontPack, cFont);
				return cFont.Textures;
			}
		}
	}
}
