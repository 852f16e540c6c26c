/*
 * A static front over a single AssetLoader, created by reflection in StaticInit. It loads, looks
 * up and unloads textures by name, and gives access to numbered source textures. StaticInit must
 * run first, since most methods forward straight to the loader. StaticDispose disposes the loader
 * and sets it to null. The nested SourceTexture holds raw pixel data together with a usage count
 * that Texture instances adjust. CreateSubTexture is the one method with real logic of its own: it
 * derives a region's UVs from a parent texture.
 */
using System;
using System.Threading.Tasks;
using Kraken.Core.Graphics;

namespace Kraken.Core.Assets {
    /// <summary>
    /// This is the static class responsible for Textures
    /// </summary>
    public static class TextureManager {
        public class SourceTexture : Object {
            /// <summary>
            /// Shared by all SourceTexture instances. GetNextID returns the current value and then
            /// increments it, so IDs run 0, 1, 2 and so on.
            /// </summary>
            private static int _NextID;
            public bool Compressed;
            public int Height;
            public int ID;
            public int UsageCount;
            public int Width;
            private byte[] _Data;

            public byte[] Data {
                get => _Data;
                set => _Data = value;
            }


            public SourceTexture(int id) {
                ID = id;
            }

            public static int GetNextID() {
                return _NextID++;
            }

            /// <summary>
            /// Forwards to the static loader, so StaticInit must have run.
            /// </summary>
            public void Save(string fileName) {
                _AssetLoader.SaveSourceTexture(this, fileName);
            }


            /// <summary>
            /// Only the pixel data is dropped. ID and UsageCount keep their values.
            /// </summary>
            public override void Dispose() {
                _Disposed = true;
                Data = null;
            }
        }

        private static AssetLoader _AssetLoader;
        
        public static void StaticInit() {
            
            // The loader type is chosen at runtime. It needs a public parameterless constructor
            // and must derive from AssetLoader, otherwise creating it or the cast throws.
            _AssetLoader = (AssetLoader) Activator.CreateInstance(SystemTypes.AssetsAssetLoader);
            
            
        }

        /// <summary>
        /// Calls the loader's Init, so StaticInit has to come before it.
        /// </summary>
        internal static void InitialiseSystemTextures() {
            _AssetLoader.Init();
        }

        public static Texture GetWhitePixel() {
            return GetTexture("System/WhitePixel");
        }

        public static Texture GetBlackPixel() {
            return GetTexture("System/BlackPixel");
        }

        public static Texture GetTransparentPixel() {
            return GetTexture("System/TransparentPixel");
        }

        /// <summary>
        /// Returns a fixed address string and loads nothing, as does GetAltDebugFontAddress.
        /// </summary>
        public static string GetDebugFontAddress() {
            return "Graphics/System/DebugFont";
        }
        public static string GetAltDebugFontAddress() {
            return "Graphics/System/AltDebugFont";
        }
        
        

        /// <summary>
        /// Loads a texture into the Texture manager
        /// </summary>
        /// <param name="name">The name of the texture to be loaded</param>
        /// <returns>
        /// Textures
        /// </returns>
        public static Texture LoadTexture(string name) {
            return _AssetLoader.LoadTexture(name);
        }

        public static bool LoadTextureTest(string name) {
            return _AssetLoader.LoadTextureTest(name);

        }


        /// <summary>
        /// Unloads the texture, then loads it again under the same name. The new Texture is not
        /// returned, so callers must fetch it again by name.
        /// </summary>
        public static void ReplaceTexture(string name) {
            _AssetLoader.UnloadTexture(name);
            _AssetLoader.LoadTexture(name);
        }

        public static void UnloadTexture(string name) {
            _AssetLoader.UnloadTexture(name);
        }

        public static Texture LoadTexture(string name, byte[] byteArray, int width, int height,
            bool dxtCompressed = false) {
            return _AssetLoader.LoadTexture(name, byteArray, width, height, dxtCompressed);
        }
        


        /// <summary>
        /// startX, endX, startY and endY are pixel offsets within baseTexture. The new size is endX
        /// - startX by endY - startY.
        /// </summary>
        public static Texture CreateSubTexture(Texture baseTexture, int startX, int endX, int startY, int endY, string name) {
            if(name==null)throw new ArgumentNullException(nameof(name));
            if(baseTexture==null)throw new ArgumentNullException(nameof(baseTexture));
            // Zero or negative extents are rejected, for example startX 10 with endX 10.
            if (endX - startX <= 0 || endY - startY <= 0) {
                throw new ArgumentException("neither the width or the height can be <= 0");
            }
            // Setting SourceTextureID through its property increments the shared source's
            // UsageCount, so the sub-texture holds its own count on that source.
            Texture newTexture = new Texture() {
                Name=name,
                SourceTextureID = baseTexture.SourceTextureID,
                Width = endX - startX,
                Height = endY-startY
            };
            float bSourceTlUvX = baseTexture.SourceTlUvX;
            float bSourceTlUvY = baseTexture.SourceTlUvY;
            float bSourceTrUvX = baseTexture.SourceTrUvX;
            float bSourceBlUvY = baseTexture.SourceBlUvY;

            // Computes the UV size of one parent pixel. Only the top-left U, top-right U and
            // bottom-left V are read, so the parent is treated as an axis-aligned rectangle.
            // Example: a 64-pixel-wide parent spanning U 0.5 to 1.0 gives 0.5/64 per pixel, so
            // startX 16 maps to U 0.625.
            float oneXPixel = ((bSourceTrUvX-bSourceTlUvX)/baseTexture.Width);
            float oneYPixel = ((bSourceBlUvY - bSourceTlUvY)/baseTexture.Height);

            float newStartX = bSourceTlUvX + (oneXPixel * startX);
            float newStartY = bSourceTlUvY + (oneYPixel * startY);
            float newEndX = bSourceTlUvX + (oneXPixel * endX);
            float newEndY = bSourceTlUvY + (oneYPixel * endY);
            
            
            
            // The corners are written so the result stays axis-aligned: top at newStartY, bottom
            // at newEndY, left at newStartX and right at newEndX.
            newTexture.SourceTlUvX = newStartX;
            newTexture.SourceTlUvY = newStartY;
            
            newTexture.SourceTrUvX = newEndX;
            newTexture.SourceTrUvY = newStartY;
            
            newTexture.SourceBlUvX = newStartX;
            newTexture.SourceBlUvY = newEndY;
            
            newTexture.SourceBrUvX = newEndX;
            newTexture.SourceBrUvY = newEndY;
            
            
            // The new texture is registered with the loader under name before it is returned.
            AddTextureToInternalStore(name, newTexture);
            return newTexture;
        }


        public static void LoadTexturePack(string name, bool failSilently = false) {
            GraphicsPack.LoadPackIntoTextureManager(name, failSilently);
            
        }

        /// <summary>
        /// Runs the load on a thread-pool task with no handle kept, so callers cannot wait for it
        /// to finish or see its exceptions.
        /// </summary>
        public static void LoadTexturePackAsync(string name, bool failSilently = false) {
            Task t = new Task(delegate { LoadTexturePack(name,failSilently); });
            t.Start();
        }

        public static int GetCurrentTextureCount() {
            return _AssetLoader.GetCurrentTextureCount();
        }
        public static int GetCurrentRawFileCount() {
            return _AssetLoader.GetCurrentRawFileCount();
        }
        


        public static bool IsTextureLoaded(string name) {
            return _AssetLoader.IsTextureLoaded(name);
        }


        internal static void AddTextureToInternalStore(string name, Texture texture) {
            _AssetLoader.AddTextureToInternalStore(name, texture);
        }
        internal static byte[] ProcessPackDatTexture(byte[] data) {
            return _AssetLoader.ProcessPackDatTexture(data);
        }

        public static Texture GetTexture(string name, bool tryLoadIfNotfound = true) {
            return _AssetLoader.GetTexture(name, tryLoadIfNotfound);
        }

        public static bool TryGetTexture(string name, out Texture foundTexture) {
            return _AssetLoader.TryGetTexture(name, out foundTexture);
        }

        public static SourceTexture GetSourceTexture(int id) {
            return _AssetLoader.GetSourceTexture(id);
        }

        /// <summary>
        /// After this, _AssetLoader is null, so the forwarding methods throw NullReferenceException
        /// until StaticInit runs again.
        /// </summary>
        internal static void StaticDispose() {
            _AssetLoader.Dispose();
            _AssetLoader = null;
        }

        public static string[] GetLoadedTexturesNameArray() {
            return _AssetLoader.GetLoadedTexturesNameArray();
        }

        /// <summary>
        /// Gives the same result as GetCurrentTextureCount. Likewise, GetLoadedRawTextureCount
        /// matches GetCurrentRawFileCount.
        /// </summary>
        public static int GetLoadedTextureCount() {
            return _AssetLoader.GetCurrentTextureCount();
        }

        public static int GetLoadedRawTextureCount() {
            return _AssetLoader.GetCurrentRawFileCount();
        }

        public static Texture[] GetCachedFont(string fontPack) {
            return _AssetLoader.GetCachedFont(fontPack);
        }

        public static void GcSourceTextures() {
            _AssetLoader.GcSourceTextures();
        }
    }
}
