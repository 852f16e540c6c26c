/*
 * Main menu button that stays switched off in single game mode, because its input and state
 * setters are overridden.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Constants;
using Sprite = Kraken.Core.Graphics.Sprites.Sprite;

namespace Kraken.Core.SlotTemplate.Buttons
{
    /// <summary>
    /// Provides a button for the main menu.
    /// </summary>
    public class MainMenuButton : Button
    {
        public override bool InputEnabled
        {
            get { return base.InputEnabled; }
            // In single game mode, any attempt to enable input is stored as false.
            set { base.InputEnabled = value && !GameConstants.IsSingleGameMode; }
        }

        public override ButtonState State
        {
            get { return base.State; }
            // In single game mode every assigned state becomes INACTIVE, so the button cannot be
            // brought back to lit or off.
            set { base.State = GameConstants.IsSingleGameMode ? ButtonState.INACTIVE : value; }
        }

        /// <summary>
        /// Constructor for a new Main Menu Button
        /// </summary>
        public MainMenuButton(string z, string spriteLit, string spriteLitPressed = null, string spriteOff = null, string spriteOffPressed = null, string spriteInactive = null, Container container = null, string uniqueName = null)
            : base(LayoutOrders.GetZValue(z), new Sprite(spriteLit), spriteLitPressed == null ? null : new Sprite(spriteLitPressed), spriteOff == null ? null : new Sprite(spriteOff), spriteOffPressed == null ? null : new Sprite(spriteOffPressed), spriteInactive == null ? null : new Sprite(spriteInactive), container, uniqueName)
        {
            // Name is set from uniqueName, which is also passed to the base constructor.
            Name = uniqueName;
        }

        /// <summary>
        /// Builds the button from parsed package data; the single-game-mode overrides still apply
        /// to it.
        /// </summary>
        public MainMenuButton(ParsedPackage package)
            : base(package)
        {

        }
    }
}
