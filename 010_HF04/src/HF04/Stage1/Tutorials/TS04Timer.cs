/*
 * Tutorial step that warns about the timer using the lower text box and the pointing hand. Three
 * seconds after the text finishes, End skips the text and shrinks the box over 0.2 seconds. Only
 * when that shrink completes is the hand stopped and EndState set.
 */
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using Kraken.Core.Events;
using OpenTK;
using System;
using HF04.Scenes;

namespace HF04.Stage1.Tutorials
{
    public class TS04Timer : TutorialState
    {
        private IPointHand _PointHand;
        /// <summary>
        /// Same group name as the other text-box tutorial steps, so these cancellations also reach
        /// their pending callbacks.
        /// </summary>
        private const string CALLBACKS = "TextBox_Callbacks";
        private NinePatchTextBox _TxtBox;
        private HF04Scene _Scene;

        public TS04Timer() : base("TS04Timer")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TxtBox = GetScene<HF04TutorialScene>().TextBoxLower;
            _PointHand = GetScene<HF04TutorialScene>().PointHand;
            _Scene = GetScene<HF04Scene>();

            _TxtBox.ChangeText("You are against the timer in real play!", TimeSpan.FromSeconds(0.2), () =>
            {
                new TimedCallback(TimeSpan.FromSeconds(3), End, CALLBACKS);
            });


            _TxtBox.Visible = true;
            _PointHand.Visible = true;
            _PointHand.Start();
        }

        private void End()
        {
            _TxtBox.Skip();
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2), () =>
            {
                _PointHand.Stop();
                EndState = true;
            });
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }

        /// <summary>
        /// Unlike the Easy steps, this leaves the lower box hidden at zero size. It stops the hand
        /// here as well, in case End's shrink never completed.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            _PointHand.Stop();
            _PointHand.Visible = false;
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero, null);
            _TxtBox.Visible = false;
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
