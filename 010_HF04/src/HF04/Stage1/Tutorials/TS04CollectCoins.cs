/*
 * Unskippable tutorial step where the player taps the tutorial till's coin pile until enough
 * collects are counted. It listens to the till through ITillListener but acts only on Collect. The
 * pile is activated 0.2 seconds after the prompt text finishes, and each Collect stops the tap
 * hand and counts toward Model.TutorialCollects.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using Kraken.Core.Events;
using OpenTK;
using System;
using HF04.Scenes;
using HF04.Stage1.Interfaces;

namespace HF04.Stage1.Tutorials
{
    [UnSkippable]
    public class TS04CollectCoins : TutorialState, ITillListener
    {
        /// <summary>
        /// This group name is shared with the other tutorial steps that use "TextBox_Callbacks", so
        /// cancelling it also drops their pending callbacks.
        /// </summary>
        private const string TEXTBOX_CALLBACKS = "TextBox_Callbacks";

        private HF04TutorialScene _TutorialScene;
        private HF04Scene _Scene;
        private HF04Model _Model;
        private NinePatchTextBox _TxtBox;
        private ITill _Till;
        private ITapHand _TapHand;

        private int _CurrentCollects;

        public TS04CollectCoins() : base("TS04CollectCoins")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Scene = GetScene<HF04Scene>();
            _TutorialScene = GetScene<HF04TutorialScene>();
            _Model = GetModel<HF04Model>();
            // TutorialTill is an editable value limited to 0 to 1, and it indexes Tills directly.
            _Till = _Scene.Tills[_Model.TutorialTill];
            _Till.TillDoor.MaxStage = _Model.TutorialDoorHits;
            _Till.CoinPile.MaxStage = _Model.GetHitsToBreakDoor(_Model.TutorialTill);
            _Till.CoinPile.Visible = true;
            _Till.RegisterListener(this);

            _TapHand = _TutorialScene.TapHand;
            _TapHand.Position = _Till.CoinPile.HitBox.Center();

            _TxtBox = _TutorialScene.TextBoxUpper;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Tap to grab cash", TimeSpan.FromSeconds(0.2), () =>
            {
                new TimedCallback(TimeSpan.FromSeconds(0.2), () =>
                {
                    _Till.CoinPile.SetActive(true);
                },TEXTBOX_CALLBACKS);
            });

            _TapHand.Visible = true;
            _TapHand.Start();
        }

        public void Hit(ITill till)
        {
        }

        public void Break(ITill till)
        {
        }

        public void Collect(Vector2 position)
        {
            _TapHand.Stop();
            _CurrentCollects++;

            // With the default TutorialCollects of 5, the fifth Collect sets EndState and
            // deactivates the till.
            if (_CurrentCollects >= _Model.TutorialCollects)
            {
                EndState = true;
                _Till.Deactivate();
            }
        }

        public void Complete()
        {
        }

        protected override void OnExit()
        {
            base.OnExit();

            _TapHand.Stop();
            _TapHand.Visible = false;
        }

        /// <summary>
        /// The listener registered in OnEnter is removed only here, not in OnExit, so Collect can
        /// still be called after exit until Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _Till.DeregisterListener(this);
            TimedCallbackManager.CancelGroup(TEXTBOX_CALLBACKS, false);
        }
    }
}
