/*
 * Shows a button whose lit, off and inactive sprites change with the gamble state. The constructor
 * loads one texture per state tag for each of the three looks. It then subscribes
 * UpdateGameGraphics to the gamble-state-changed event and applies the starting state. Each later
 * event swaps all three sprites to the textures at the new state's index, and Dispose removes the
 * subscription.
 */
using System.Collections.Generic;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Controllers;
using Kraken.Core.SlotTemplate.Events;

namespace Kraken.Core.SlotTemplate.Buttons
{
    /// <summary>
    /// Provides a button whose graphics follow the current gamble state
    /// </summary>
    public class GambleButton : Button
    {
        /// <summary>
        /// Parallel arrays with one entry per state tag, in tag order, indexed by the integer value
        /// of the gamble state.
        /// </summary>
        private readonly Texture[] _BtnInactiveTexture;
        private readonly Texture[] _BtnLitTexture;
        private readonly Texture[] _BtnOffTexture;

        private GambleStateController.GambleState _GambleButtonAssetIndex;

        /// <summary>
        /// Constructor for a new Gamble Button
        /// </summary>
        /// <param name="gambleState"></param>
        /// <param name="assetPath"></param>
        /// <param name="gambleTagas"></param>
        /// <param name="z"></param>
        public GambleButton(int gambleState, string assetPath = "Graphics/Buttons/Gamble/", string[] gambleTagas = null, string z = "Buttons")
            : base(LayoutOrders.GetZValue(z), new Sprite(TextureManager.GetTransparentPixel()), null, null, null, null)
        {
            var activeTextures = new List<Texture>();
            var offTextures = new List<Texture>();
            var inactiveTextures = new List<Texture>();

            // Tag order decides which state index picks which texture, so the tags must follow the
            // numeric order of the gamble states.
            if (gambleTagas == null) gambleTagas = new[] { "Off", "On", "WinsOver" };

            foreach (var stateTag in gambleTagas)
            {
                // With the defaults, tag "On" loads Graphics/Buttons/Gamble/GambleOn.png here,
                // then GambleOn_Off.png and GambleOn_Inactive.png on the next two lines.
                activeTextures.Add(TextureManager.GetTexture(assetPath + "Gamble" + stateTag + ".png"));
                offTextures.Add(TextureManager.GetTexture(assetPath + "Gamble" + stateTag + "_Off.png"));
                inactiveTextures.Add(TextureManager.GetTexture(assetPath + "Gamble" + stateTag + "_Inactive.png"));
            }

            _BtnLitTexture = activeTextures.ToArray();
            _BtnOffTexture = offTextures.ToArray();
            _BtnInactiveTexture = inactiveTextures.ToArray();

            EventsService.HookEvent(DefinedTemplateEvents.GambleEvents.GambleStateChangedTo, UpdateGameGraphics);

            // Applies the starting state now, so the sprites are set before any state-change event
            // arrives.
            UpdateGameGraphics(gambleState);
        }

        /// <summary>
        /// Updates the available graphics
        /// </summary>
        /// <param name="gambleButtonAssetIndex"></param>
        public void UpdateGameGraphics(object gambleButtonAssetIndex)
        {
            // The argument is unboxed as a GambleState, and its integer value must be below the
            // number of tags; otherwise the array lookups below throw.
            _GambleButtonAssetIndex = (GambleStateController.GambleState)gambleButtonAssetIndex;
            SetSprite(ButtonSprites.LIT, new Sprite(_BtnLitTexture[(int)_GambleButtonAssetIndex]));
            SetSprite(ButtonSprites.OFF, new Sprite(_BtnOffTexture[(int)_GambleButtonAssetIndex]));
            SetSprite(ButtonSprites.INACTIVE, new Sprite(_BtnInactiveTexture[(int)_GambleButtonAssetIndex]));
        }

        public override void Dispose()
        {
            base.Dispose();
            EventsService.UnHookEvent(DefinedTemplateEvents.GambleEvents.GambleStateChangedTo, UpdateGameGraphics);
        }
    }
}
