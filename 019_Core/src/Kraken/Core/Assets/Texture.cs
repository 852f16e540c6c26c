/*
 * A named region of a shared source texture, described by UV coordinates at its four corners plus
 * a pixel width and height. Assigning SourceTextureID keeps the source texture's UsageCount in
 * step. Dispose releases that count and unloads the texture by name through TextureManager.
 */
using Kraken.Core.Interfaces;

namespace Kraken.Core.Assets {
    /// <summary>
    /// A drawable texture, representing a 2D part of an image that can be drawn to the screen
    /// </summary>
    public class Texture : Object, INameable {
        /// <summary>
        /// -1 means no source texture is attached, so no usage count is held.
        /// </summary>
        private int _SourceTextureID = -1;
        public float SourceBlUvX;
        public float SourceTlUvX;
        public float SourceTlUvY;
        public float SourceTrUvY;
        /// <summary>
        /// Width and Height start at -1 until they are assigned.
        /// </summary>
        public float Height = -1;

        /// <summary>
        /// The ID to the source Texture
        /// </summary>
        public int SourceTextureID {
            get => _SourceTextureID;

            set {
                // The old source's count is decremented before the new one is incremented.
                // Reassigning the same ID therefore leaves its count unchanged overall.
                if (_SourceTextureID != -1) {
                    TextureManager.GetSourceTexture(_SourceTextureID).UsageCount--;
                }

                _SourceTextureID = value;
                if (value != -1) {
                    TextureManager.GetSourceTexture(value).UsageCount++;
                }
            }
        }

        /// <summary>
        /// The bottom and right corners default to 1, while the top and left default to 0. A new
        /// texture therefore spans the full 0 to 1 UV range.
        /// </summary>
        public float SourceBlUvY = 1;
        public float SourceBrUvX = 1;
        public float SourceBrUvY = 1;
        public float SourceTrUvX = 1;
        public float Width = -1;
        public string Name { get; set; }

        /// <summary>
        /// Dispose resets the ID to -1, so a second call does not decrement the count again, though
        /// UnloadTexture is still called.
        /// </summary>
        public override void Dispose() {
            _Disposed = true;
            if (_SourceTextureID != -1) {
                TextureManager.GetSourceTexture(_SourceTextureID).UsageCount--;
            }

            _SourceTextureID = -1;
            TextureManager.UnloadTexture(Name);
        }

        public float GetWidth() {
            return Width;
        }

        public float GetHeight() {
            return Height;
        }
        
        public TextureManager.SourceTexture GetSourceTexture() {
            return TextureManager.GetSourceTexture(SourceTextureID);
        }
    }
}
