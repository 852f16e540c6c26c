/*
 * Immutable bundle of the font name, text box and background sprite for an error message; all
 * three are set only through the constructor.
 */
using Kraken.Core.Layout;

namespace Kraken.Core.SlotTemplate.Errors
{
    public struct ErrorMessageTheme
    {
        internal string ErrorFont { get; }
        internal Rect TextBox { get; }
        internal Graphics.Sprites.Sprite BackgroundSprite { get; }

        public ErrorMessageTheme(string errorFont, Rect textBox, Graphics.Sprites.Sprite backgroundSprite)
        {
            ErrorFont = errorFont;
            TextBox = textBox;
            BackgroundSprite = backgroundSprite;
        }
    }
}
