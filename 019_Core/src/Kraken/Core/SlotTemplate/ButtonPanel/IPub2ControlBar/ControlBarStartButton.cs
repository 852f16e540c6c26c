/*
 * Start button that swaps its artwork among three folders as autoplay changes. The constructor
 * hooks three autoplay events, and each handler sets StartType. The setter redraws all four sprite
 * states from the folder chosen by GetStartPath, which also runs once at construction to draw the
 * plain start art.
 */
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Events;

namespace Kraken.Core.SlotTemplate.ButtonPanel.IPub2ControlBar
{
    public class ControlBarStartButton : Button
    {
        public enum StartTypes
        {
            START,
            START_AUTOPLAY,
            CANCEL_AUTOPLAY
        }

        #region Fields

        /// <summary>
        /// Base folder for the plain start art; the two autoplay folders are subfolders of it.
        /// </summary>
        protected readonly string _PathToStart;
        
        private StartTypes _StartType;

        /// <summary>
        /// With "Graphics/ControlBar/Start" this gives "Graphics/ControlBar/Start/Autoplay_Start".
        /// </summary>
        protected virtual string PathToAutoStart
        {
            get
            {
                return $"{_PathToStart}/Autoplay_Start";
            }
        }

        protected virtual string PathToAutoCancel
        {
            get
            {
                return $"{_PathToStart}/Autoplay_Cancel";
            }
        }

        /// <summary>
        /// The setter always redraws, even when the value is unchanged.
        /// </summary>
        public StartTypes StartType
        {
            get
            {
                return _StartType;
            }
            set
            {
                _StartType = value;

                UpdateStartType();
            }
        }

        #endregion

        #region Constructor

        public ControlBarStartButton(
            string z, 
            string pathToStartGraphics,
            string uniqueName=null) :
                base(
                    LayoutOrders.GetZValue(z),
                    new Sprite(
                        pathToStartGraphics + "/Start_On.png",
                        0f,
                        0f,
                        true
                    ),
                    uniqueName: uniqueName
                )
        {
            _PathToStart = pathToStartGraphics;

            // _StartType still holds START, the enum default, so this draws from the base folder.
            UpdateStartType();

            EventsService.HookEvent(DefinedTemplateEvents.AutoplayEvents.AutoplayConsumed, AutoplayConsumed);
            EventsService.HookEvent(DefinedTemplateEvents.AutoplayEvents.AutoplaysReady, AutoplaysReady);
            EventsService.HookEvent(DefinedTemplateEvents.AutoplayEvents.AutoplaysCancelled, AutoplaysCancelled);
        }

        #endregion

        #region Methods

        private void AutoplayConsumed(object obj)
        {
            // With no games remaining the artwork is left unchanged; otherwise it switches to the
            // cancel art.
            if (NativeGame.AutoplayController.AutoplayGamesRemaining == 0)
            {
                return;
            }

            StartType = StartTypes.CANCEL_AUTOPLAY;
        }

        private void AutoplaysReady(object obj)
        {
            StartType = StartTypes.START_AUTOPLAY;
        }

        private void AutoplaysCancelled(object obj)
        {
            StartType = StartTypes.START;
        }

        private void UpdateStartType()
        {
            // For CANCEL_AUTOPLAY this loads "<start path>/Autoplay_Cancel/Start_On.png"; OFF and
            // INACTIVE share the Inactive image.
            SetSprite(ButtonSprites.LIT, new Sprite($"{GetStartPath()}/Start_On.png", 0, 0, true));
            SetSprite(ButtonSprites.LIT_PRESSED, new Sprite($"{GetStartPath()}/Start_Pressed.png", 0, 0, true));
            SetSprite(ButtonSprites.OFF, new Sprite($"{GetStartPath()}/Start_Inactive.png", 0, 0, true));
            SetSprite(ButtonSprites.INACTIVE, new Sprite($"{GetStartPath()}/Start_Inactive.png", 0, 0, true));
        }

        protected virtual string GetStartPath()
        {
            switch (_StartType)
            {
                case StartTypes.START_AUTOPLAY:
                    return PathToAutoStart;
                case StartTypes.CANCEL_AUTOPLAY:
                    return PathToAutoCancel;
                case StartTypes.START:
                    return _PathToStart;
            }

            // Reached only for a value outside the three enum members, which falls back to the
            // base folder.
            return _PathToStart;
        }

        #endregion
    }
}
