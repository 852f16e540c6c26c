/*
 * Shows a timer warning in the tutorial text box together with the pointing hand, then closes
 * itself after a delay. Once the text change finishes after 0.3 s, a 3 s timed callback in the
 * CALLBACKS group calls End. End shrinks the box over 0.5 s before setting EndState.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF02.Scenes;
using Kraken.Core.Events;
using OpenTK;
using System;

namespace HF02.Stage1.Tutorials
{
    [UnSkippable]
    public sealed class TS02TimerInformation : TutorialState
    {
        private IPointHand _PointHand;
        public TS02TimerInformation() : base("TSTimerInformation")
        { }

        private const string CALLBACKS = "TS_JEWELLER_INFO";
        private NinePatchTextBox _TxtBox;
        protected override void OnEnter()
        {
            base.OnEnter();
            _TxtBox = GetScene<HF02TutorialScene>().TextBox;
            _PointHand = GetScene<HF02TutorialScene>().PointHand;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("You are against the timer in real play!", TimeSpan.FromSeconds(0.3), () =>
            {
                new TimedCallback(TimeSpan.FromSeconds(3), End, CALLBACKS);
            });
            _PointHand.Visible = true;
            _PointHand.Start();
        }

        private void End()
        {
            // Cancelling the group stops any pending callback from calling End again.
            TimedCallbackManager.CancelGroup(CALLBACKS);
            _PointHand.Stop();
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.5f), () =>
            {
                EndState = true;
            });
        }
        protected override void OnExit()
        {
            base.OnExit();
            // The UI is returned to the initial round configuration, the box and hand are reset at
            // once, and the group is cancelled again in case the state exits before the delayed
            // End has run.
            this.HeistUI.SetConfiguration("HF02UIConfig-Initial");
            _TxtBox.Visible = false;
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _PointHand.Stop();
            _PointHand.Visible = false;
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
