/*
 * Short praise step that shows "Easy!" in the upper text box. Two seconds after the text finishes
 * it shrinks the box to zero over 0.2 seconds, and the step ends when the shrink completes.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Tutorials;
using HeistCore.States;
using HF04.Scenes;
using Kraken.Core.Events;
using OpenTK;
using System;

namespace HF04.Stage1.Tutorials
{
    public class TS04CollectCoinsEasy : TutorialState
    {
        private const string TEXTBOX_CALLBACKS = "TextBox_Callbacks";
        private NinePatchTextBox _TxtBox;

        public TS04CollectCoinsEasy() : base("TS04CollectCoinsEasy")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TxtBox = GetScene<HF04TutorialScene>().TextBoxUpper;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Easy!", TimeSpan.FromSeconds(0.2), () =>
            {
                new TimedCallback(TimeSpan.FromSeconds(2), End, TEXTBOX_CALLBACKS);
            });
        }

        /// <summary>
        /// EndState is set only in the shrink callback, so the state stays active for the whole 0.2
        /// second shrink.
        /// </summary>
        private void End()
        {
            _TxtBox.Skip();
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2), () => { EndState = true; });
            TimedCallbackManager.CancelGroup(TEXTBOX_CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();
            TimedCallbackManager.CancelGroup(TEXTBOX_CALLBACKS);
            _TxtBox.Visible = false;
            // Restores the size to (1, 1) at once, so the next step that reuses TextBoxUpper
            // starts at full size.
            _TxtBox.ChangeSize(new Vector2(1), TimeSpan.Zero, null);
        }
    }
}
