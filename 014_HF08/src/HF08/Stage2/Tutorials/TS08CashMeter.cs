/*
 * Tutorial step that points at the cash meter with a caption, then after three seconds stops the
 * hand, shrinks the caption away and ends the state.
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
    public class TS08CashMeter : TutorialState
    {
        private Scenes.HF08TutorialScene _TutorialScene;
        private IPointHand _CashPointHand;
        private NinePatchTextBox _TxtBox;
        public TS08CashMeter() : base("TS08CashMeter")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TutorialScene = this.GetScene<Scenes.HF08TutorialScene>();
            _CashPointHand = _TutorialScene.CashMeterPointHand;
            _TxtBox = _TutorialScene.TextBoxLower;

            _TxtBox.Visible = true;

            _TxtBox.ChangeText("Grab all loot to fill the cash meter", TimeSpan.FromSeconds(0.2));

            _CashPointHand.Visible = true;

            _CashPointHand.Start();

            // The state ends only when the 0.2 second shrink finishes, so the caption is fully
            // gone before the next step.
            new TimedCallback(TimeSpan.FromSeconds(3), () =>
            {
                _CashPointHand.Stop();

                _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2f), () =>
                {
                    EndState = true;
                });
            });
        }

        protected override void OnExit()
        {
            base.OnExit();

            _CashPointHand.Stop();

            _TxtBox.Visible = false;
            // Restores the box to full size after hiding it, because the timed shrink left it at
            // zero and the timer step reuses the same lower text box.
            _TxtBox.ChangeSize(Vector2.One, TimeSpan.Zero);
        }
    }
}
