/*
 * Builds a lookup from character code to glyph texture for one font pack. For each code below the
 * array size, it asks Settings.Graphics.TextPrinterCharToString for a name and looks up
 * "<pack>/<name>.png" in TextureManager. A code whose name is empty, or whose texture is missing,
 * gets no texture. Missing textures only log a warning, but the constructor throws if no texture
 * is found at all.
 */
using System;
using Kraken.Core.ErrorManagement;
using Sbatman.Serialize;

namespace Kraken.Core.Assets
{
    internal class CachedFont : Object
    {
        #region Instance Variables

        internal string FontPackName;
        internal Texture[] Textures;

        #endregion

        #region Constructors

        #region Construct Via FontPackName

        internal CachedFont(string fontPackName)
        {
        	// The array is indexed directly by character code, so the loop bound below must stay
        	// equal to this length.
        	Textures = new Texture[8365];
            var fail = false;
            var count = 0;
            for (var i = 0; i < 8365; i++)
            {
                string tex = Settings.Graphics.TextPrinterCharToString((char)i);
                // Codes that map to an empty string are skipped without counting as a failure.
                if (tex.Length <= 0)
                    continue;
                if (!TextureManager.TryGetTexture(fontPackName + "/" + tex + ".png", out Textures[i]))
                {
                    fail = true;
                    continue;
                }
                count++;
            }
            if (fail)
                Logger.Log( Logger.LogType.WARNING, "Not all characters were found when preparing font " + fontPackName );
            if (count == 0)
                throw new Exception( "Cannot parse any data from font package " + fontPackName );
        }

        #endregion

        #endregion

        #region Methods

        public override void Dispose()
        {
            _Disposed = true;
            // Only the references are dropped; Dispose is not called on the Texture objects here.
            for ( var i = 0 ; i < Textures.Length ; i++ )
                Textures[ i ] = null;
        }

        #endregion
    }
}
