using Kraken.Core.Assets;
using Kraken.Core.Layout;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace Kraken.Core.SlotTemplate.CreditStakeMessage
{
    /// <summary>
    /// Theme - Defaults for the credit stake message.
    /// </summary>
    public class CreditStakeTheme
    {
        //Change Stake Message
        /// <summary>
        /// The change stake background texture.
        /// </summary>
        public readonly Texture ChangeStakeTexture;
        /// <summary>
        /// The position of the change stake sprite.
        /// </summary>
        public Vector2 ChangeStakePosition;
        /// <summary>
        /// The horizontal alignment of the change stake sprite.
        /// </summary>
        public readonly Sprite.HorizontalAlignment ChangeStakeBackHAlign;
        /// <summary>
        /// The vertical alignment of the change stake sprite.
        /// </summary>
        public readonly Sprite.VerticalAlignment ChangeStakeBackVAlign;
        /// <summary>
        /// The z-index of the change stake sprite.
        /// </summary>
        public readonly int ChangeStakeBackZ;
        /// <summary>
        /// The scale of the change stake sprite.
        /// </summary>
        public Vector2 ChangeStakeBackScale;

        //Insert Credit Message
        /// <summary>
        /// The insert credit background texture.
        /// </summary>
        public readonly Texture InsertCreditTexture;
        /// <summary>
        /// The position of the insert credit sprite.
        /// </summary>
        public Vector2 InsertCreditPosition;
        /// <summary>
        /// The horizontal alignment of the insert credit sprite.
        /// </summary>
        public readonly Sprite.HorizontalAlignment InsertCreditBackHAlign;
        /// <summary>
        /// The vertical alignment of the insert credit sprite.
        /// </summary>
        public readonly Sprite.VerticalAlignment InsertCreditBackVAlign;
        /// <summary>
        /// The z-index of the insert credit sprite.
        /// </summary>
        public readonly int InsertCreditBackZ;
        /// <summary>
        /// The scale of the insert credit sprite.
        /// </summary>
        public Vector2 InsertCreditBackScale;

        //ChangeStakeText

        /// <summary>
        /// The change stake text font.
        /// </summary>
        public readonly string ChangeStakeFont;

        /// <summary>
        /// The change stake text rect.
        /// </summary>
        public readonly Rect ChangeStakeTextRect;

        /// <summary>
        /// The change stake text scale.
        /// </summary>
        public float ChangeStakeTextScale;

        /// <summary>
        /// The change stake text z-index.
        /// </summary>
        public readonly int ChangeStakeTextZ;

        /// <summary>
        /// The change stake text text alignment.
        /// </summary>
        public readonly TextPrinter.TextAlignment ChangeStakeTextAlign;

        /// <summary>
        /// The change stake text horizontal alignment.
        /// </summary>
        public readonly Sprite.HorizontalAlignment ChangeStakeTextHAlign;

        /// <summary>
        /// The change stake text vertical alignment.
        /// </summary>
        public readonly Sprite.VerticalAlignment ChangeStakeTextVAlign;

        //InsertCreditText

        /// <summary>
        /// The insert credit text font.
        /// </summary>
        public readonly string InsertCreditFont;

        /// <summary>
        /// The insert credit text rect.
        /// </summary>
        public readonly Rect InsertCreditTextRect;

        /// <summary>
        /// The insert credit text scale.
        /// </summary>
        public float InsertCreditTextScale;

        /// <summary>
        /// The insert credit text z-index.
        /// </summary>
        public readonly int InsertCreditTextZ;

        /// <summary>
        /// The insert credit text text alignment.
        /// </summary>
        public readonly TextPrinter.TextAlignment InsertCreditTextAlign;

        /// <summary>
        /// The insert credit text horizontal alignment.
        /// </summary>
        public readonly Sprite.HorizontalAlignment InsertCreditTextHAlign;

        /// <summary>
        /// The insert credit text vertical alignment.
        /// </summary>
        public readonly Sprite.VerticalAlignment InsertCreditTextVAlign;

        /// <summary>
        /// Whether text printers will be created or not.
        /// </summary>
        public readonly bool UseTextPrinters;

        /// <summary>
        /// A constructor to define commonly shared settings for the theme, with the difference between text declared in the Insert and Change messages.
        /// </summary>
        /// <param name="textZ">The z index for the text.</param>
        /// <param name="textFont">The font to use for text printers.</param>
        /// <param name="textBounds">The rectangle bounds for both &apos;change&apos; and &apos;insert&apos; text.</param>
        /// <param name="backgroundTexture">The background texture.</param>
        /// <param name="backZ">The z index for the background sprite.</param>
        /// <param name="useTextPrinters">Whether this theme should create text printers.</param>
        public CreditStakeTheme(int textZ, string textFont, Rect textBounds, Texture backgroundTexture, int backZ, bool useTextPrinters = true)
        {
            // When false, ChangeStakeText and InsertCreditText return null and set their container
            // to null, so callers must handle a missing printer.
            UseTextPrinters                 = useTextPrinters;
            //ChangeStakeMessage
            ChangeStakeTexture              = backgroundTexture;
            // The background is centred on the middle of the text bounds, with CENTER alignment on
            // both axes. The insert credit background gets the same texture, centre and Z, so the
            // two backgrounds match exactly unless a field is changed afterwards.
            ChangeStakePosition             = textBounds.Center();
            ChangeStakeBackHAlign           = Sprite.HorizontalAlignment.CENTER;
            ChangeStakeBackVAlign           = Sprite.VerticalAlignment.CENTER;
            ChangeStakeBackZ                = backZ;
            // A scale of 1 keeps the texture at its own size; it is not stretched to fit
            // textBounds.
            ChangeStakeBackScale            = new Vector2(1.0f, 1.0f);

            //InsertCreditMessage
            InsertCreditTexture             = backgroundTexture;
            InsertCreditPosition            = textBounds.Center();
            InsertCreditBackHAlign          = Sprite.HorizontalAlignment.CENTER;
            InsertCreditBackVAlign          = Sprite.VerticalAlignment.CENTER;
            InsertCreditBackZ               = backZ;
            InsertCreditBackScale           = new Vector2(1.0f, 1.0f);

            //ChangeStakeText
            ChangeStakeFont                 = textFont;
            // Rect is a reference type (it can hold null), so each message gets a new Rect built
            // from textBounds' values. The caller's rect and the two text rects stay separate
            // objects. textBounds must not be null, since its properties are read here.
            ChangeStakeTextRect             = new Rect(textBounds.X, textBounds.Y, textBounds.Width, textBounds.Height);
            // This scale and the position and scale fields above are writable, so a caller can
            // adjust them after construction. The builder methods read them on every call, so only
            // sprites and printers built after the change pick it up.
            ChangeStakeTextScale            = 1.0f;
            // Text Z and background Z come from separate parameters. Which layer ends up on top
            // depends on how textZ compares with backZ.
            ChangeStakeTextZ                = textZ;
            ChangeStakeTextAlign            = TextPrinter.TextAlignment.CENTER;
            ChangeStakeTextHAlign           = Sprite.HorizontalAlignment.CENTER;
            ChangeStakeTextVAlign           = Sprite.VerticalAlignment.CENTER;

            //InsertCreditText
            InsertCreditFont                = textFont;
            // A second copy, so the insert credit rect never shares an instance with
            // ChangeStakeTextRect.
            InsertCreditTextRect            = new Rect(textBounds.X, textBounds.Y, textBounds.Width, textBounds.Height);
            InsertCreditTextScale           = 1.0f;
            InsertCreditTextZ               = textZ;
            InsertCreditTextAlign           = TextPrinter.TextAlignment.CENTER;
            InsertCreditTextHAlign          = Sprite.HorizontalAlignment.CENTER;
            InsertCreditTextVAlign          = Sprite.VerticalAlignment.CENTER;
        }

        /// <summary>
        /// Generates a sprite with default settings for the ChangeStake sprite.
        /// </summary>
        /// <returns>A 'change stake' sprite.</returns>
        public Sprite ChangeStakeBackground()
            => new Sprite(ChangeStakeTexture, 0, 0, true)
            {
                Z = ChangeStakeBackZ,
                Position = ChangeStakePosition,
                VerticalAlign = ChangeStakeBackVAlign,
                HorizontalAlign = ChangeStakeBackHAlign,
                ScaleX = ChangeStakeBackScale.X,
                ScaleY = ChangeStakeBackScale.Y
            };

        /// <summary>
        /// Generates a sprite with default settings for the InsertCredit sprite.
        /// </summary>
        /// <returns>An 'insert credit' sprite.</returns>
        public Sprite InsertCreditBackground()
            => new Sprite(InsertCreditTexture, 0, 0, true)
            {
                Z = InsertCreditBackZ,
                Position = InsertCreditPosition,
                VerticalAlign = InsertCreditBackVAlign,
                HorizontalAlign = InsertCreditBackHAlign,
                ScaleX = InsertCreditBackScale.X,
                ScaleY = InsertCreditBackScale.Y
            };

        /// <summary>
        /// Generates a text printer with default settings for the ChangeStake text area.
        /// </summary>
        /// <param name="cont">Container that was generated for this text.</param>
        /// <returns>A 'change stake' text printer.</returns>
        public TextPrinter ChangeStakeText(out Layout.Container cont)
        {
            // An out parameter must be assigned on every path, including the early return below.
            cont = null;
            if (!UseTextPrinters) return null;

            // The container takes the rect's width and height and is placed at the rect's X and Y.
            // The printer is given no Position of its own and is attached to this container
            // instead.
            cont = new Layout.Container(null, null, ChangeStakeTextRect.Width, ChangeStakeTextRect.Height)
            {
                Position = new Vector2(ChangeStakeTextRect.X, ChangeStakeTextRect.Y)
            };

            // Every call builds a new container and printer, and nothing is cached. Two calls give
            // two independent printers.
            return new TextPrinter(ChangeStakeTextZ, ChangeStakeFont)
            {
                TextContainer = cont,
                Scale = ChangeStakeTextScale,
                TextAlign = ChangeStakeTextAlign,
                HorizontalAlign = ChangeStakeTextHAlign,
                VerticalAlign = ChangeStakeTextVAlign
            };
        }

        /// <summary>
        /// Generates a text printer with default settings for the InsertCredit text area.
        /// </summary>
        /// <param name="cont">Container that was generated for this text.</param>
        /// <returns>An 'insert credit' text printer.</returns>
        public TextPrinter InsertCreditText(out Layout.Container cont)
        {
            // Assigned first for the same reason as in ChangeStakeText: the early return still has
            // to set the out parameter.
            cont = null;
            if (!UseTextPrinters) return null;

            // Built the same way as the change stake container, but from InsertCreditTextRect.
            cont = new Layout.Container(null, null, InsertCreditTextRect.Width, InsertCreditTextRect.Height)
            {
                Position = new Vector2(InsertCreditTextRect.X, InsertCreditTextRect.Y)
            };

            return new TextPrinter(InsertCreditTextZ, InsertCreditFont)
            {
                TextContainer = cont,
                Scale = InsertCreditTextScale,
                TextAlign = InsertCreditTextAlign,
                HorizontalAlign = InsertCreditTextHAlign,
                VerticalAlign = InsertCreditTextVAlign
            };
        }
    }
}
