using System;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using CoreTypes = Kraken.Core.SystemTypes;

namespace Kraken.Android
{
	/// <summary>
	/// Keeps the engine's textures. Nothing is drawn (the engine runs headless), so a texture keeps the
	/// pixels it is given, and an image file from the assets is not decoded: only its size is read
	/// </summary>
	internal sealed class AndroidAssetLoader : AssetLoader
	{
		#region Init

		/// <summary>
		/// Makes the engine's one-pixel system textures
		/// </summary>
		internal override void Init()
		{
			LoadTexture("System/WhitePixel", new byte[] { 255, 255, 255, 255 }, 1, 1, false);
			LoadTexture("System/BlackPixel", new byte[] { 0, 0, 0, 255 }, 1, 1, false);
			LoadTexture("System/TransparentPixel", new byte[] { 0, 0, 0, 0 }, 1, 1, false);
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads a PNG image of the assets by its file name, null when there is none
		/// </summary>
		internal override Texture LoadTexture(string name)
		{
			if (!CoreTypes.IOInstance.Exists(name))
			{
				Logger.Log(Logger.LogType.WARNING, "Texture not found: " + name);
				return null;
			}

			//The PNG header: an 8 byte signature, then the IHDR chunk with the width and height, big endian, at 16 and 20
			byte[] file = CoreTypes.IOInstance.ReadAllBytes(name);
			if (file.Length < 24 || file[1] != 'P' || file[2] != 'N' || file[3] != 'G')
			{
				Logger.Log(Logger.LogType.ERROR, "Texture is not a PNG image: " + name);
				return null;
			}

			return LoadTexture(name, null, ReadBigEndian(file, 16), ReadBigEndian(file, 20), false);
		}

		internal override bool LoadTextureTest(string name)
		{
			return GetTexture(name) != null;
		}

		/// <summary>
		/// Keeps a texture of the given pixels under the name, replacing one of that name
		/// </summary>
		internal override Texture LoadTexture(string name, byte[] byteArray, int width, int height, bool dxtCompressed)
		{
			lock (_LockingObject)
			{
				var source = new TextureManager.SourceTexture(_NextTextureID++)
				{
					Data = byteArray,
					Width = width,
					Height = height,
					Compressed = dxtCompressed
				};
				_TextureDataStore.Add(source.ID, source);

				var texture = new Texture { Name = name, Width = width, Height = height, SourceTextureID = source.ID };
				_TextureNameStore[name] = texture;
				return texture;
			}
		}

		private static int ReadBigEndian(byte[] data, int offset)
		{
			return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
		}

		#endregion

		#region Save

		internal override void SaveSourceTexture(TextureManager.SourceTexture source, string fileName)
		{
			throw new NotSupportedException("The headless asset loader has no image encoder");
		}

		#endregion
	}
}
