/*
 * Builds the autoplay add button: five state sprites made from texture paths, all on one Z layer,
 * go to the base Button, and then a text printer and an optional off sprite are built as hidden
 * detail overlays. VisibleDetails is the one switch that shows or hides both overlays together.
 */
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Assets;
using Kraken.Core.Layout;


namespace Kraken.Core.SlotTemplate.Autoplay
{
    public class AddAutoplayButton : Button
    {
        public TextPrinter AutoplayAddTextPrinter { get; private set; }
        public Sprite AutoplayOffSprite { get; private set; }

        private bool _VisibleDetails;
        /// <summary>
        /// Setting this pushes the same flag to the text printer and, when one was built, to the
        /// off sprite. The getter returns only the stored flag and does not read the children back.
        /// </summary>
        public bool VisibleDetails
        {
            get { return _VisibleDetails; }
            set
            {
                _VisibleDetails = value;
                if (AutoplayAddTextPrinter != null)
                    AutoplayAddTextPrinter.Visible = _VisibleDetails;
                if(AutoplayOffSprite!=null)
                    AutoplayOffSprite.Visible = _VisibleDetails;
            }
        }

        /// <summary>
        /// The button and every base sprite share the Z value resolved from z through
        /// LayoutOrders.GetZValue, and each sprite is placed at 0,0.
        /// </summary>
        public AddAutoplayButton(string z, string spriteLitPath, string spriteLitPressedPath, string spriteOffPath, string spriteInactivePath, string autoplayOffPath, string autoplayOffZ, Container addAutoplayTextContainer)
            :base(LayoutOrders.GetZValue(z), 
                 new Sprite(TextureManager.GetTexture(spriteLitPath), 0, 0) { Z = LayoutOrders.GetZValue(z) }, 
                 new Sprite(TextureManager.GetTexture(spriteLitPressedPath), 0, 0) { Z = LayoutOrders.GetZValue(z) }, 
                 new Sprite(TextureManager.GetTexture(spriteOffPath), 0, 0) { Z = LayoutOrders.GetZValue(z) }, 
                 new Sprite(TextureManager.GetTexture(spriteOffPath), 0, 0) { Z = LayoutOrders.GetZValue(z) }, 
                 new Sprite(TextureManager.GetTexture(spriteInactivePath), 0, 0) { Z = LayoutOrders.GetZValue(z) })
        {
            // The text sits at the button's Z value plus one, starts as "0.00" and hidden, and is
            // laid out inside the supplied container through TextContainer. Its name comes from
            // the Name set by the base constructor.
            AutoplayAddTextPrinter = new TextPrinter(LayoutOrders.GetZValue(z) + 1, 
                                                     "Graphics/Fonts/Autoplay", 
                                                     Name+ "_TextPrinter") {
                                                                               Text = "0.00", 
                                                                               HorizontalAlign = Sprite.HorizontalAlignment.CENTER, 
                                                                               VerticalAlign = Sprite.VerticalAlignment.CENTER, 
                                                                               Visible = false, 
                                                                               TextContainer = addAutoplayTextContainer
                                                                            };

            // When either the off path or its Z name is null, the off sprite is never built and
            // stays null, which VisibleDetails tolerates.
            if (autoplayOffPath == null || autoplayOffZ == null)
                return;

            // It is centred on the container's centre anchor, on its own Z layer, and hidden until
            // VisibleDetails is set to true.
            AutoplayOffSprite = new Sprite(autoplayOffPath, 0, 0)
            {
                ParentAnchor = addAutoplayTextContainer.CenterAnchor, 
                VerticalAlign = Sprite.VerticalAlignment.CENTER, 
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER, 
                Z = LayoutOrders.GetZValue(autoplayOffZ), 
                Visible = false
            };
        }
    }
}
