/*
 * Builds the autoplay count button in the same way as the add button: five state sprites on one Z
 * layer go to the base Button, with a hidden text printer and an optional hidden off sprite as
 * detail overlays. Unlike the add button, the text starts as a pound amount and is anchored to the
 * container's centre rather than given the container as its text container. VisibleDetails
 * switches both overlays together.
 */
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.Input;

namespace Kraken.Core.SlotTemplate.Autoplay
{
    public class AutoplayCountButton : Button
    {
        /// <summary>
        /// Text printer for displaying details on the autoplay button
        /// </summary>
        public TextPrinter AutoplayCountTextPrinter { get; private set; }
        public Sprite AutoplayOffSprite { get; private set; }

        private bool _VisibleDetails;
        /// <summary>
        /// Stores the flag and copies it to each overlay that exists. The off sprite is null
        /// whenever the constructor returned early.
        /// </summary>
        public bool VisibleDetails
        {
            get { return _VisibleDetails; }
            set
            {
                _VisibleDetails = value;
                if (AutoplayCountTextPrinter != null)
                    AutoplayCountTextPrinter.Visible = _VisibleDetails;
                if (AutoplayOffSprite != null)
                    AutoplayOffSprite.Visible = _VisibleDetails;
            }
        }

        /// <summary>
        /// All base sprites take the Z value resolved from z and sit at 0,0. The container is
        /// needed only for anchoring the overlays, not for the button itself.
        /// </summary>
        public AutoplayCountButton(string z, string spriteLitPath, string spriteLitPressedPath, string spriteOffPath,
            string spriteInactivePath, string autoOffPath, string autoOffZ, Container addAutoplayTextContainer)
            : base(LayoutOrders.GetZValue(z), 
                new Sprite(TextureManager.GetTexture(spriteLitPath), 0, 0) {Z = LayoutOrders.GetZValue(z)},
                new Sprite(TextureManager.GetTexture(spriteLitPressedPath), 0, 0) { Z = LayoutOrders.GetZValue(z) }, 
                new Sprite(TextureManager.GetTexture(spriteOffPath), 0, 0){Z = LayoutOrders.GetZValue(z)},
                new Sprite(TextureManager.GetTexture(spriteOffPath), 0, 0){Z = LayoutOrders.GetZValue(z)},
                new Sprite(TextureManager.GetTexture(spriteInactivePath), 0, 0){Z = LayoutOrders.GetZValue(z)}
                )
        {
            // The text is drawn one Z step above the button, starts hidden as "£0.00", and is
            // centred on the container's centre anchor.
            AutoplayCountTextPrinter = new TextPrinter(LayoutOrders.GetZValue(z) + 1, 
                                                       "Graphics/Fonts/Autoplay", 
                                                       Name + "_TextPrinter"){
                                                                        Text = "£0.00", 
                                                                        HorizontalAlign = Sprite.HorizontalAlignment.CENTER, 
                                                                        VerticalAlign = Sprite.VerticalAlignment.CENTER, 
                                                                        Visible = false, 
                                                                        ParentAnchor = addAutoplayTextContainer.CenterAnchor
                                                                       };

            // A null off path or off Z name leaves AutoplayOffSprite null, and the button then
            // shows only the text as its detail.
            if (autoOffPath == null || autoOffZ == null)
                return;
            // The off sprite shares the text's anchor and centring but takes its Z from autoOffZ,
            // so its layering is set apart from the button's.
            AutoplayOffSprite = new Sprite(autoOffPath, 0, 0)
            {
                ParentAnchor = addAutoplayTextContainer.CenterAnchor,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                Z = LayoutOrders.GetZValue(autoOffZ),
                Visible = false
            };
        }

    }
}
