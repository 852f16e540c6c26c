/*
 * Shows an "Easy!" message in the shared upper text box, waits two seconds after the text
 * animation finishes, then shrinks the box away and ends the state.
 */
using System;
using Core.Common.Objects.Tutorials;
using HeistCore.States;
using HF03.Scenes;
using Kraken.Core.Events;
using OpenTK;

namespace HF03.Stage1.Tutorials
{
    public class TS03Easy : TutorialState
    {
        private const string CALLBACKS = "TS_EASY_INFO";

        private NinePatchTextBox _TxtBox;

        public TS03Easy() : base("TS03Easy")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TxtBox = GetScene<HF03TutorialScene>().TextBoxUpper;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Easy!", TimeSpan.FromSeconds(0.2), () =>
            {
                // Scheduled under the TS_EASY_INFO group so the cancels in End and OnExit can drop
                // it.
                new TimedCallback(TimeSpan.FromSeconds(2), End, CALLBACKS);
            });
        }

        private void End()
        {
            _TxtBox.Skip();
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2), () => { EndState = true; });
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();
            TimedCallbackManager.CancelGroup(CALLBACKS);
            _TxtBox.Visible = false;
            // Restores full size after End shrank the box to zero, so the next user of the text
            // box sees it normally.
            _TxtBox.ChangeSize(Vector2.One, TimeSpan.Zero);
        }
    }
}
