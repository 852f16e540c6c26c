/*
 * First tutorial step. It switches the UI to the tutorial configuration, shows the tutorial scene
 * and sets the chosen till's door and coin-pile stage counts from the tutorial values. The till is
 * activated one second after the prompt text finishes, and a roaming tap hand guides the first
 * tap. The step listens to the till and reacts only to the first Hit and to Break, which ends the
 * state.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using OpenTK;
using System;
using HF04.Scenes;
using HF04.Stage1.Interfaces;

namespace HF04.Stage1.Tutorials
{
    public class TS04SmashDoor : TutorialState, ITillListener
    {
        /// <summary>
        /// Callback group for the delayed till activation; it is cancelled on the first hit, on
        /// exit and on dispose.
        /// </summary>
        private const string CALLBACKS = "TS04Smash_Callbacks";

        private HF04TutorialScene _TutorialScene;
        private HF04Scene _Scene;
        private HF04Model _Model;
        private NinePatchTextBox _TxtBox;
        private ITill _Till;
        private IRoamingTapHand _RoamingTapHand;
        private int _Hits;
        private readonly Tweener _Tweener = new Tweener(true);

        public TS04SmashDoor() : base("TS04SmashDoor")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.SetConfiguration("HF04UIConfig-Tutorial");

            _Scene = GetScene<HF04Scene>();
            _TutorialScene = GetScene<HF04TutorialScene>();
            _TutorialScene.Visible = true;
            _Model = GetModel<HF04Model>();

            _Till = _Scene.Tills[_Model.TutorialTill];
            // With the defaults, the door gets TutorialDoorHits of 3 stages and the pile gets
            // TutorialCollects of 5, the same count the collect step later checks.
            _Till.TillDoor.MaxStage = _Model.TutorialDoorHits;
            _Till.CoinPile.MaxStage = _Model.TutorialCollects;
            _Till.RegisterListener(this);

            _RoamingTapHand = _TutorialScene.RoamingTapHand;
            _RoamingTapHand.Position = _Till.TillDoor.HitBox.Center();
            _RoamingTapHand.SetRect(_Till.TillDoor.HitBox);

            _TxtBox = _TutorialScene.TextBoxUpper;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Tap to smash the till!", TimeSpan.FromSeconds(0.2), () =>
            {
                new TimedCallback(TimeSpan.FromSeconds(1), () => { _Till.Activate(); }, CALLBACKS);
            });

            _RoamingTapHand.Visible = true;
            _RoamingTapHand.Start();
        }

        /// <summary>
        /// Only the first hit acts: _Hits goes from 0 to 1, the hand stops, any pending activation
        /// callback is dropped and the text changes. Every later hit returns at once.
        /// </summary>
        public void Hit(ITill till)
        {
            if (_Hits > 0)
            {
                return;
            }

            _Hits++;

            _RoamingTapHand.Stop();
            TimedCallbackManager.CancelGroup(CALLBACKS, false);

            _TxtBox.ChangeText("Keep Smashing!", TimeSpan.FromSeconds(0.2), null);
        }

        /// <summary>
        /// The coin pile is set inactive here, and the collect step is where it is activated again.
        /// </summary>
        public void Break(ITill till)
        {
            _Till.CoinPile.SetActive(false);
            EndState = true;
        }

        public void Collect(Vector2 position)
        {
        }

        public void Complete()
        {
        }

        protected override void OnExit()
        {
            base.OnExit();

            //Make sure door is fully open if last hit caused hand to stop
            if (!_Till.IsOpen)
            {
                _Till.Skip();
            }

            _RoamingTapHand.Stop();
            _RoamingTapHand.Visible = false;

            // Deregistering here, and again in Dispose, stops further Hit or Break calls from
            // reaching this finished step.
            _Till.DeregisterListener(this);
            _Tweener.Cancel();
            _Tweener.Dispose();
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Cancel();
            _Tweener.Dispose();
            _Till.DeregisterListener(this);
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
