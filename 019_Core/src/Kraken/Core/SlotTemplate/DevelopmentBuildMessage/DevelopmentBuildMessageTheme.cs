/*
 * Holds the layout settings for the development-build warning and builds its background sprite and
 * text printer from them. Fields that are not readonly can be changed after construction and
 * before Background or Text are called, since each call reads the current values and makes new
 * objects. The text printer gets a Z one above the background.
 */
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;

using OpenTK;

namespace Kraken.Core.SlotTemplate.DevelopmentBuildMessage
{
    public class DevelopmentBuildMessageTheme
    {
        public readonly Texture BackgroundTexture;
        public Vector2 BackgroundPosition;
        public Sprite.HorizontalAlignment BackgroundHAlign;
        public Sprite.VerticalAlignment BackgroundVAlign;
        public Vector2 BackgroundScale;
        public Colour BackgroundColour;

        public readonly string TextFont;
        public Rect TextContainerDetails;
        public Vector2 TextPosition;
        public readonly float TextScale;
        public readonly Sprite.HorizontalAlignment TextHAlign;
        public readonly Sprite.VerticalAlignment TextVAlign;
        public readonly TextPrinter.TextAlignment TextTAlign;

        public DevelopmentBuildMessageTheme(Texture backgroundTexture, Vector2 backgroundPosition, string textFont, Vector2 textPosition)
        {
            BackgroundTexture   = backgroundTexture;
            BackgroundPosition  = backgroundPosition;
            BackgroundHAlign    = Sprite.HorizontalAlignment.LEFT;
            BackgroundVAlign    = Sprite.VerticalAlignment.TOP;
            BackgroundScale     = new Vector2(1.0f, 1.0f);
            BackgroundColour    = Colour.White;

            TextFont            = textFont;
            // Starts null, so Text places the printer at TextPosition with no container until a
            // caller assigns a rectangle here.
            TextContainerDetails = null;
            TextPosition        = textPosition;
            TextScale           = 10.0f;
            TextHAlign          = Sprite.HorizontalAlignment.CENTER;
            TextVAlign          = Sprite.VerticalAlignment.CENTER;
            TextTAlign          = TextPrinter.TextAlignment.CENTER;
        }

        public Sprite Background()
            => new Sprite(BackgroundTexture, 0, 0, true)
            {
                Position = BackgroundPosition,
                ScaleX = BackgroundScale.X,
                ScaleY = BackgroundScale.Y,
                VerticalAlign = BackgroundVAlign,
                HorizontalAlign = BackgroundHAlign,
                Colour = BackgroundColour,
                Z = int.MaxValue - 1,
                Visible = true
            };

        public TextPrinter Text(out Container textCont)
        {
            // With TextContainerDetails set, e.g. X 100, Y 50, width 400, height 80, a 400 by 80
            // container is placed at (100, 50). The printer's own position below then becomes
            // Vector2.Zero, so TextPosition is ignored.
            textCont = TextContainerDetails == null ? null : new Container(null, null, TextContainerDetails.Width, TextContainerDetails.Height)
            {
                Position = new Vector2(TextContainerDetails.X, TextContainerDetails.Y)
            };

            return new TextPrinter(int.MaxValue, TextFont)
            {
                Position = textCont == null ? TextPosition : Vector2.Zero,
                Scale = TextScale,
                VerticalAlign = TextVAlign,
                HorizontalAlign = TextHAlign,
                TextAlign = TextTAlign,
                TextContainer = textCont,
                Visible = true
            };
        }

    }
}
