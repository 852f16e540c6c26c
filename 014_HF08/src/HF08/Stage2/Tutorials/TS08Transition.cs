/*
 * Tutorial step that plays the tram wheel blowing out and then moves into the interior scene. The
 * sparks play as a chain, left then right then centre with the smoke, while the passengers run;
 * Update waits until every passenger reports complete and the smoke has reached frame 5 before
 * starting the explosion transition once. When that transition covers the screen, the interior
 * scene, its loot and the tutorial UI layout are switched in, and when it finishes the state ends.
 */
using System;
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Data.Server.Responses;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.ProgressBar;
using Core.Interfaces.Transitions;
using HeistCore.States;
using HF08.Stage1.Interfaces;
using Kraken.Core.Graphics.Sprites;

namespace HF08.Stage2.Tutorials
{
    [UnSkippable]
    public class TS08Transition : TutorialState, ITransitionListener
    {
        private HF08Model _Model;
        private Scenes.HF08Scene2 _TransitionScene;
        private Scenes.HF08Scene3 _ToScene;
        private IPassenger[] _Passengers;
        private AnimSprite _SparksAnimLeft;
        private AnimSprite _SparksAnimCenter;
        private AnimSprite _SparksAnimRight;
        private AnimSprite _WheelSmoke;
        private ITransition _ExplosionTransition;
        private bool _SparksComplete;
        private bool _Transitioning;
        private ISoundEffect _ExplosionSfx;
        private ISoundEffect _LaughSfx;
        private Scenes.HF08TutorialScene _TutorialScene;
        private IHFUIProgressBar _DamageBar;

        public TS08Transition() : base("TS08Transition")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TutorialScene = this.GetScene<Scenes.HF08TutorialScene>();
            _DamageBar = this.GetUIComponent<IHFUIProgressBar>();

            _Model = this.GetModel<HF08Model>();

            _TransitionScene = this.GetScene<Scenes.HF08Scene2>();
            _ToScene = this.GetScene<Scenes.HF08Scene3>();

            _Passengers = _TransitionScene.Passengers;
            _SparksAnimLeft = _TransitionScene.LeftSparks;
            _SparksAnimCenter = _TransitionScene.CenterSparks;
            _SparksAnimRight = _TransitionScene.RightSparks;
            _WheelSmoke = _TransitionScene.WheelSmoke;
            _ExplosionSfx = _TransitionScene.ExplosionSfx;
            _LaughSfx = _TransitionScene.LaughSfx;

            _ExplosionTransition = _TransitionScene.ExplosionTransition;
            _ExplosionTransition.RegisterListener(this);

            StartTramExplosion();
        }

        private void StartTramExplosion()
        {
            // All actions are registered before any animation starts, so no end event is missed;
            // reaching frame 5 of the smoke is what lets Update begin the explosion.
            _WheelSmoke.AddFrameAction(5, anim =>
            {
                _SparksComplete = true;
            }, true);

            // Right sparks finishing start the centre sparks and the smoke, which gives three
            // explosion sounds across the chain.
            _SparksAnimRight.AddEndAction(anim =>
            {
                _SparksAnimCenter.Playing = true;
                _SparksAnimCenter.Visible = true;
                _WheelSmoke.Playing = true;
                _WheelSmoke.Visible = true;
                _ExplosionSfx.Play();
            }, true);

            _SparksAnimLeft.AddEndAction(anim =>
            {
                _SparksAnimRight.Playing = true;
                _SparksAnimRight.Visible = true;
                _ExplosionSfx.Play();
            }, true);

            _SparksAnimLeft.Playing = true;
            _SparksAnimLeft.Visible = true;
            _ExplosionSfx.Play();

            foreach (var passenger in _Passengers)
            {
                passenger.Run();
            }
        }

        /// <summary>
        /// Runs while the screen is hidden, so the UI layout, the empty damage bar and the interior
        /// scene change out of sight.
        /// </summary>
        public void OnScreenCovered(ITransition transition)
        {
            HeistUI.SetConfiguration("HF08UIConfig-TutorialStage2");
            _DamageBar.Reset();
            _DamageBar.SetProgress(0, TimeSpan.Zero);

            _ToScene.Visible = true;

            foreach (var collectible in _ToScene.CollectiblesInPlay)
                collectible.Visible = true;

            _LaughSfx.Play();
        }

        /// <summary>
        /// Hides the exterior scene only after the transition is over, then ends the state.
        /// </summary>
        public void OnTransitionComplete(ITransition transition)
        {
            _TransitionScene.Visible = false;
            EndState = true;
        }
   
        public override void Update(TimeSpan timeSinceUpdate)
        {
            base.Update(timeSinceUpdate);

            //All passengers have landed, and the sparks have finished..
            if (_Passengers.Any(p => !p.IsComplete) || !_SparksComplete)
                return;

            // Guard so Start runs once, because Update keeps being called every frame after the
            // conditions are met.
            if (_Transitioning)
                return;

            _Transitioning = true;

            _ExplosionTransition.Visible = true;
            _ExplosionTransition.Start();
        }

        /// <summary>
        /// Repeats the end-of-transition setup and skips any running transition, so leaving early
        /// still ends with the interior scene visible and an empty damage bar.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();

            _DamageBar.Reset();
            _DamageBar.SetProgress(0, TimeSpan.Zero);

            _ExplosionTransition?.DeregisterListener(this);
            _ExplosionTransition.Skip();
            _TransitionScene.Visible = false;
            _ToScene.Visible = true;

            foreach (var collectible in _ToScene.CollectiblesInPlay)
                collectible.Visible = true;
        }
    }
}
