/*
 * Tutorial step that points at the timer with a caption, holds for three seconds after the caption
 * finishes changing, then shrinks the caption over half a second and ends.
 */
using System;
using Core.Common.Objects.Tutorials;
using Core.Data.Server.Responses;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using Kraken.Core.Events;
using OpenTK;

namespace HF08.Stage2.Tutorials
{
    public class TS08Timer : TutorialState
    {
        private IPointHand _PointHand;
        private NinePatchTextBox _TxtBox;
        private const string CALLBACKS = "Tram_Timer_Callbacks";

        public TS08Timer() : base("TS08Timer")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TxtBox = this.GetScene<Scenes.HF08TutorialScene>().TextBoxLower;
            _PointHand = this.GetScene<Scenes.HF08TutorialScene>().TimerPointHand;

            _TxtBox.Visible = true;

            _TxtBox.ChangeText("You are against the timer in real play!", TimeSpan.FromSeconds(0.3), () =>
            {
                // The three-second hold starts only when the 0.3 second text change completes, so
                // the pause counts from the moment the full caption is shown.
                new TimedCallback(TimeSpan.FromSeconds(3), End, CALLBACKS);
            });

            _PointHand.Visible = true;
            _PointHand.Start();
        }

        private void End()
        {
            TimedCallbackManager.CancelGroup(CALLBACKS);
            _PointHand.Stop();

            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.5), () =>
            {
                EndState = true;
            });
        }

        protected override void OnExit()
        {
            base.OnExit();
            _TxtBox.Visible = false;
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _PointHand.Stop();
            _PointHand.Visible = false;

            // Cancelling the group here stops a pending End from firing after the state has
            // already been left.
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
