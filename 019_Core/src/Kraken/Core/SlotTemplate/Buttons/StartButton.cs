/*
 * Start button whose graphics cycle between start, start-autoplay and stop-autoplay looks as
 * autoplay events arrive. Assigning StartType reloads all five sprites from the graphics path and
 * the matching asset name. The State and InputEnabled overrides refuse to deactivate the button
 * while its type is anything other than START. The constructor sets START first and then
 * subscribes the three autoplay handlers, which Dispose removes before disposing the base.
 */
using Kraken.Core.Events;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.SlotTemplate.Events;

namespace Kraken.Core.SlotTemplate.Buttons
{
    /// <summary>
    /// Provides an adaption of a Button, which changes its graphics / functionality based upon the available Autoplays.
    /// </summary>
    public class StartButton : Button
    {

        /// <summary>
        /// Folder prefix joined directly to the asset names, so it needs its own trailing
        /// separator.
        /// </summary>
        private readonly string _ButtonGraphicsPath;
        private readonly string _StartButtonName;
        private readonly string _StartAutoButtonName;
        private readonly string _StopAutoplayButtonName;

        public enum ButtonType
        {
            START = 0,
            START_AUTOPLAY,
            STOP_AUTOPLAY,
            /// <summary>
            /// NUM_TYPES counts the real types and serves as the initial value of _StartType.
            /// </summary>
            NUM_TYPES
        }


        /// <summary>
        /// Until the constructor assigns START, NUM_TYPES makes the State and InputEnabled guards
        /// treat the button as a non-START type.
        /// </summary>
        private ButtonType _StartType = ButtonType.NUM_TYPES;
        public ButtonType StartType
        {
            get { return _StartType; }
            set
            {
                _StartType = value;

                // For START_AUTOPLAY the files resolve to path + startAutoplayName + ".png",
                // "_Off.png" and "_Inactive.png"; each pressed variant reuses the file of its
                // unpressed look.
                SetSprite(ButtonSprites.LIT, new Graphics.Sprites.Sprite(_ButtonGraphicsPath + GetAssetName(_StartType) + ".png"));
                SetSprite(ButtonSprites.LIT_PRESSED, new Graphics.Sprites.Sprite(_ButtonGraphicsPath + GetAssetName(_StartType) + ".png"));
                SetSprite(ButtonSprites.OFF, new Graphics.Sprites.Sprite(_ButtonGraphicsPath + GetAssetName(_StartType) + "_Off.png"));
                SetSprite(ButtonSprites.OFF_PRESSED, new Graphics.Sprites.Sprite(_ButtonGraphicsPath + GetAssetName(_StartType) + "_Off.png"));
                SetSprite(ButtonSprites.INACTIVE, new Graphics.Sprites.Sprite(_ButtonGraphicsPath + GetAssetName(_StartType) + "_Inactive.png"));
            }
        }

        public override ButtonState State
        {
            get { return base.State; }
            set
            {
                //this trick allows this button to trigger go to their "lit" graphic on 'autospin exhaust',
                //otherwise state going to inactive while their 'lit' and 'off' graphic still looks the same
                if (_StartType != ButtonType.START && value == ButtonState.INACTIVE) return;
                base.State = value;
            }
        }

        public override bool InputEnabled
        {
            get { return base.InputEnabled;}
            set
            {
                // Same guard as State: while an autoplay type is shown, requests to disable input
                // are dropped and the button stays pressable.
                if (_StartType != ButtonType.START && !value) return;

                base.InputEnabled = value;
            }
        }

        /// <summary>
        /// Constructor for StartButton
        /// </summary>
        /// <param name="zKey"></param>
        /// <param name="buttonGraphicPath"></param>
        /// <param name="startButtonName"></param>
        /// <param name="startAutoplayName"></param>
        /// <param name="stopAutoplayName"></param>
        public StartButton(string zKey, string buttonGraphicPath, string startButtonName, string startAutoplayName, string stopAutoplayName)
            : base(LayoutOrders.GetZValue(zKey), new Graphics.Sprites.Sprite(), null, null, null, null, null,GameConstants.StartButtonName)
        {
            // These three names are asset file names only; the button's own unique name comes from
            // GameConstants.StartButtonName in the base call.
            _ButtonGraphicsPath = buttonGraphicPath;
            _StartButtonName = startButtonName;
            _StartAutoButtonName = startAutoplayName;
            _StopAutoplayButtonName = stopAutoplayName;

            StartType = ButtonType.START;

            // Ready shows the start-autoplay look, each consumed autoplay shows stop-autoplay, and
            // cancellation returns to start.
            EventsService.HookEvent(DefinedTemplateEvents.AutoplayEvents.AutoplayConsumed, AutoplayConsumed);
            EventsService.HookEvent(DefinedTemplateEvents.AutoplayEvents.AutoplaysReady, AutoplaysReady);
            EventsService.HookEvent(DefinedTemplateEvents.AutoplayEvents.AutoplaysCancelled, AutoplaysCancelled);
        }

        private void AutoplayConsumed(object obj)
        {
            StartType = ButtonType.STOP_AUTOPLAY;
        }

        private void AutoplaysReady(object obj)
        {
            StartType = ButtonType.START_AUTOPLAY;
        }

        private void AutoplaysCancelled(object obj)
        {
            StartType = ButtonType.START;
        }

        /// <summary>
        /// Any type other than the two autoplay ones, including NUM_TYPES, falls back to the start
        /// asset name.
        /// </summary>
        public string GetAssetName(ButtonType buttonType)
        {
            switch (buttonType)
            {
                case ButtonType.START_AUTOPLAY:
                    return _StartAutoButtonName;
                case ButtonType.STOP_AUTOPLAY:
                    return _StopAutoplayButtonName;
                default:
                    return _StartButtonName;
            }
        }

        public override void Dispose()
        {
            EventsService.UnHookEvent(DefinedTemplateEvents.AutoplayEvents.AutoplaysReady, AutoplaysReady);
            EventsService.UnHookEvent(DefinedTemplateEvents.AutoplayEvents.AutoplaysCancelled, AutoplaysCancelled);
            EventsService.UnHookEvent(DefinedTemplateEvents.AutoplayEvents.AutoplayConsumed, AutoplayConsumed);

            base.Dispose();
        }
    }
}
