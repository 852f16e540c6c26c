/*
 * Builds a force-menu button from a black pixel sprite sized 500 by 200. One TextPrinter shows the
 * forcer's name in a centred box, and a second shows the category name in a strip offset from that
 * box's centre. Offset, anchor and clipping set on the button are passed on to the text container
 * and printers so the labels follow it. The InUse flag tints both labels, while ForcerOpen and
 * ForcerClosed switch visibility and input together.
 */
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.SlotTemplate.ForceController.Buttons
{
    class ForceButton : Button
    {
        protected readonly Container _TextContainer;
        protected readonly TextPrinter _TextPrinter;
        protected readonly Container _CatgetoryNamesContainer;
        protected readonly TextPrinter _CategoryNamesTextPrinter;

        private bool _InUse;
        private string _DisplayName;

        /// <summary>
        /// Grey at one third brightness while in use, white otherwise; a subclass can override this
        /// to pick other colours, which the InUse setter then applies.
        /// </summary>
        public virtual Colour InUseColour => _InUse ? new Colour(0.33f, 0.33f, 0.33f, 1) : Colour.White;

        public bool InUse
        {
            get => _InUse;
            // Reapplies the colour on every set, even when the value is unchanged.
            set
            {
                _InUse = value;
                InUseColourChange(InUseColour);
            }
        }

        public string DisplayName
        {
            get => _DisplayName;
            set
            {
                _DisplayName = value;
                _TextPrinter.Text = DisplayName;
            }
        }

        public override Vector2 Offset
        {
            get => base.Offset;
            set
            {
                base.Offset = value;
                _TextContainer.Offset = value;
            }
        }

        public override Anchor ParentAnchor
        {
            get => base.ParentAnchor;
            set
            {
                base.ParentAnchor = value;
                _TextContainer.ParentAnchor = value;
            }
        }

        /// <summary>
        /// Setting bounds also turns clipping on for the button and both printers, so one
        /// assignment clips the whole button.
        /// </summary>
        public override Vector4 ClipperBounds
        {
            set
            {
                base.ClipperBounds = value;
                _TextPrinter.ClipperBounds = value;
                _CategoryNamesTextPrinter.ClipperBounds = value;
                ClipperState = true;
                _TextPrinter.ClipperState = true;
                _CategoryNamesTextPrinter.ClipperState = true;
            }
        }

        public ForceButton(string forcerName, ForceCategory forceCategory)
            : base(LayoutOrders.GetZValue("ForceButton"),
                new Sprite(TextureManager.GetBlackPixel())
                {
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    Size = new Vector2(500, 200),
                    Visible = true
                },
                null, null, null, null, null, forcerName)
        {
            // The text box is 50 narrower and 100 shorter than the sprite, so 450 by 100 at the
            // default size; ForceSettingButton later resizes it to match its own sprite.
            _TextContainer = new Container(null, 0, 0, CurrentSprite.Width - 50, CurrentSprite.Height - 100)
            {
                VerticalAlignment = Container.VAlignment.CENTER,
                HorizontalAlignment = Container.HAlignment.CENTER
            };
            AddSprite(_TextPrinter =
                new TextPrinter(Z + 1, "Graphics/Fonts/Arial", null)
                {
                    TextContainer = _TextContainer,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    TextAlign = TextPrinter.TextAlignment.CENTER,
                    Scale = 2,
                    Text = forcerName
                });
            // A strip 20 high and as wide as the text box, offset on Y by half the sprite height
            // less 10, which is 90 for a 200-high sprite.
            _CatgetoryNamesContainer = new Container(null, _TextContainer.CenterAnchor, _TextContainer.Width, 20, 0, 0,
                Container.HAlignment.LEFT, Container.VAlignment.TOP)
            {
                Offset = new Vector2(0, _CurrentSprite.Height / 2 - 10),
                VerticalAlignment = Container.VAlignment.CENTER,
                HorizontalAlignment = Container.HAlignment.CENTER
            };
            // None shows no category text; any other category shows its full space-separated name.
            AddSprite(_CategoryNamesTextPrinter =
                new TextPrinter(Z + 1, "Graphics/Fonts/Arial", null)
                {
                    TextContainer = _CatgetoryNamesContainer,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    TextAlign = TextPrinter.TextAlignment.CENTER,
                    Scale = 2,
                    Text = forceCategory == ForceCategory.None ? "" : forceCategory.ToString()
                });

            // Goes through the DisplayName setter, so both _DisplayName and the name printer's
            // text take Name.
            DisplayName = Name;
        }

        public virtual void InUseColourChange(Colour col)
        {
            _TextPrinter.Colour = col;
            _CategoryNamesTextPrinter.Colour = col;
        }

        /// <summary>
        /// This base version does not use the scenarios argument; it only shows the button and
        /// enables input.
        /// </summary>
        public virtual void ForcerOpen(string[] scenarios)
        {
            Visible = true;
            InputEnabled = true;
        }

        public virtual void ForcerClosed(string[] scenarios)
        {
            Visible = false;
            InputEnabled = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            _TextContainer.Dispose();
            _CatgetoryNamesContainer.Dispose();
        }
    }
}
