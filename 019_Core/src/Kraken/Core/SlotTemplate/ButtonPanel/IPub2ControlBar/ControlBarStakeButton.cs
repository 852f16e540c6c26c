/*
 * Shows the current stake as image files picked by stake value. The constructor stores the root
 * path and mode and then draws the default stake; UpdateStake replaces sprites whenever the stake
 * changes, building each path through GetTexturePath. In multiple-stakes mode four sprite states
 * are set from "ChangeStake" images; otherwise only the LIT sprite is set from "Stake" images. The
 * transparent pixel given to the base is only a placeholder that these sprites replace.
 */
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using System;

namespace Kraken.Core.SlotTemplate.ButtonPanel.IPub2ControlBar
{
    public class ControlBarStakeButton : Button
    {

        #region Fields

        /// <summary>
        /// Fixed at construction; it chooses the folder name and how many sprite states UpdateStake
        /// sets.
        /// </summary>
        protected readonly bool _MultipleStakesAvailable;
        protected readonly string _RootPath;

        #endregion

        #region Constructor

        /// <summary>
        /// zName is resolved through LayoutOrders; uniqueName is optional and passed to the base.
        /// </summary>
        public ControlBarStakeButton(
            bool multiplestakes,
            Currency defaultStake,
            string rootPath,
            string zName,
            string uniqueName=null) :
                base(
                    LayoutOrders.GetZValue(zName),
                    new Sprite(
                        TextureManager.GetTransparentPixel(),
                        0f,
                        0f,
                        true
                    ),
                    uniqueName: uniqueName
                )
        {
            // Both fields must be set before UpdateStake, since GetTexturePath reads them; a
            // subclass override of either virtual method runs here before the subclass constructor
            // body.
            _RootPath = rootPath;

            _MultipleStakesAvailable = multiplestakes;

            // Update graphics to the set default Stake value
            UpdateStake(defaultStake);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Updates the buttons graphics to reflect the given stake
        /// </summary>
        /// <param name="currentStake">The stake that needs to have its graphics displayed</param>
        public virtual void UpdateStake(Currency currentStake)
        {
            // In single-stake mode only LIT is replaced, so the other states keep whatever sprites
            // the base holds.
            if (!_MultipleStakesAvailable)
            {
                SetSprite(Button.ButtonSprites.LIT,
                    new Sprite(
                        GetTexturePath(
                            currentStake,
                            Button.ButtonSprites.LIT
                        ),
                        0.0f,
                        0.0f,
                        true
                ));

                return;
            }
            else
            {
                // All four states are rebuilt for the new stake; GetTexturePath accepts exactly
                // these four in this mode.
                SetSprite(Button.ButtonSprites.LIT,
                    new Sprite(
                        GetTexturePath(
                            currentStake,
                            Button.ButtonSprites.LIT
                        ),
                        0.0f,
                        0.0f,
                        true
                ));
                SetSprite(Button.ButtonSprites.LIT_PRESSED,
                    new Sprite(
                        GetTexturePath(
                            currentStake,
                            Button.ButtonSprites.LIT_PRESSED
                        ),
                        0.0f,
                        0.0f,
                        true
                ));
                SetSprite(Button.ButtonSprites.OFF,
                    new Sprite(
                        GetTexturePath(
                            currentStake,
                            Button.ButtonSprites.OFF
                        ),
                        0.0f,
                        0.0f,
                        true
                ));
                SetSprite(Button.ButtonSprites.INACTIVE,
                    new Sprite(
                        GetTexturePath(
                            currentStake,
                            Button.ButtonSprites.INACTIVE
                        ),
                        0.0f,
                        0.0f,
                        true
                ));
            }            
        }

        /// <summary>
        ///     Gets the texture path for the given stake and state
        /// </summary>
        /// <param name="stake">The stake of the required texture</param>
        /// <param name="state">The state of the required texture</param>
        /// <returns>Path to required texture</returns>
        protected virtual string GetTexturePath(Currency stake, Button.ButtonSprites state)
        {
            // Get type folder
            string typeFolder = _MultipleStakesAvailable ? "ChangeStake" : "Stake";

            // With root "Graphics/ControlBar/Stake_Buttons" in multiple mode the path becomes
            // "Graphics/ControlBar/Stake_Buttons/<stake text>/ChangeStake", where the stake text
            // comes from the Currency's ToString.
            string path = $"{_RootPath}/{stake}/{typeFolder}";

            if (_MultipleStakesAvailable)
            {
                switch (state)
                {
                    case Button.ButtonSprites.LIT:
                        return $"{path}_On.png";
                    case Button.ButtonSprites.LIT_PRESSED:
                        return $"{path}_Pressed.png";
                    case Button.ButtonSprites.OFF:
                    // OFF and INACTIVE share the Inactive image.
                    case Button.ButtonSprites.INACTIVE:
                        return $"{path}_Inactive.png";
                    default:
                        // Any other state throws; UpdateStake never asks for one.
                        throw new Exception("ControlBarStakeButton does not support state when MultipleStakes are enabled");
                }
            }
            else
            {
                // Single mode has only an _On image, so any state other than LIT throws.
                if(state != Button.ButtonSprites.LIT)
                {
                    throw new Exception("ControlBarStakeButton does not support state when MultipleStakes are disabled");
                }

                return $"{path}_On.png";
            }
        }

        #endregion
    }
}
