/*
 * Shows the "Easy!" caption and waits two seconds after it has appeared. It then shrinks the
 * caption away and ends the state. The pending timer is filed under the CALLBACKS group so it can
 * be cancelled as a group.
 */
using System;
using Core.Common.Objects.Tutorials;
using HeistCore.States;
using Kraken;
using Kraken.Core.Events;
using OpenTK;

namespace HF08.Stage1.Tutorials
{
    public class TS08Easy : TutorialState
    {
        #region DATA MEMBERS

        private const string CALLBACKS = "TS_EASY_INFO";

        private NinePatchTextBox _TxtBox;

        #endregion

        #region ENTER EXIT

        public TS08Easy() : base("TS05Easy")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TxtBox = GetScene<HF08.Scenes.HF08TutorialScene>().TextBoxLower;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Easy!",
                TimeSpan.FromSeconds(.2),
                () =>
                {
                    new TimedCallback(TimeSpan.FromSeconds(2f),
                        End, CALLBACKS);
                });
        }

        private void End()
        {
            _TxtBox.Skip();
            _TxtBox.ChangeSize(Vector2.Zero,
                TimeSpan.FromSeconds(.2),
                () => { EndState = true; });

            TimedCallbackManager.CancelGroup(CALLBACKS);
        }

        #endregion

        #region ON EXIT

        protected override void OnExit()
        {
            base.OnExit();

            // Cancelling the group on exit stops the two-second timer from calling End after the
            // state has been left.
            TimedCallbackManager.CancelGroup(CALLBACKS);

            _TxtBox.Visible = false;
            // The shared lower text box is set back to size One with zero duration, undoing any
            // shrink started by End.
            _TxtBox.ChangeSize(Vector2.One, TimeSpan.Zero);
        }

        #endregion
    }
}
