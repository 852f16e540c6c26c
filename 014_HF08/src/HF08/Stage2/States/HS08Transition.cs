/*
 * Plays the tram explosion in the second scene, then an explosion transition into the third scene,
 * where the collectibles are shown. OnEnter gathers the scene's animations, sounds and passengers,
 * registers for the transition and starts the chain. The chain runs left sparks, then right
 * sparks, then centre sparks with wheel smoke, each start paired with the explosion sound, while
 * every passenger runs at the same time. Update polls until all passengers have finished and the
 * smoke has reached frame 5, then starts the transition once. When the transition covers the
 * screen, the stage 2 UI and the third scene appear; when it completes, the second scene is hidden
 * and the state ends.
 */
using System;
using System.Linq;
using Core.Common.Constants;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Timer;
using Core.Interfaces.Transitions;
using HeistCore.States;
using HF08.Scenes;
using HF08.Stage1.Interfaces;
using HF08.Stage2.Interfaces;
using Kraken.Core.Graphics.Sprites;

namespace HF08.Stage2.States
{
    public class HS08Transition : HeistState, ITransitionListener
    {
        #region DATA MEMBERS

        private HF08Model _Model;
        private HF08Scene2 _TransitionScene;
        private HF08Scene3 _ToScene;

        private IPassenger[] _Passengers;
        private AnimSprite _SparksAnimLeft;
        private AnimSprite _SparksAnimCenter;
        private AnimSprite _SparksAnimRight;
        private AnimSprite _WheelSmoke;
        private ITransition _ExplosionTransition;

        private ISoundEffect _ExplosionSfx;
        private ISoundEffect _LaughSfx;

        private bool _SparksComplete;

        private bool _Transitioning;

        #endregion

        #region ENTER EXIT

        public HS08Transition() : base(nameof(HS08Transition))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF08Model>();

            _TransitionScene = GetScene<HF08Scene2>();
            _ToScene = GetScene<HF08Scene3>();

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

        #endregion

        #region HELPERS

        private void StartTramExplosion()
        {
            // Reaching frame 5 of the wheel smoke sets the flag that Update waits on.
            _WheelSmoke.AddFrameAction(5, anim => _SparksComplete = true, true);

            // Both end actions are attached before the left sparks start, so each link in the
            // chain is in place before the animation that triggers it can finish.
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
                passenger.Run();
        }

        #endregion

        #region ITRANSITIONLISTENER

        public void OnScreenCovered(ITransition transition)
        {
            const string UI_CONFIG = "HF08UIConfig-Stage2";
            HeistUI.SetConfiguration(UI_CONFIG);
            _ToScene.Visible = true;

            foreach (var c in _ToScene.CollectiblesInPlay)
            {
                c.Visible = true;
            }

            _LaughSfx.Play();
        }

        public void OnTransitionComplete(ITransition transition)
        {
            _TransitionScene.Visible = false;
            EndState = true;
        }

        #endregion

        #region IUPDATE

        public override void Update(TimeSpan timeSinceUpdate)
        {
            base.Update(timeSinceUpdate);

            // Three gates must all open: every passenger complete, the smoke flag set, and no
            // transition started yet. With no passengers the first gate is open at once, so only
            // the smoke frame matters.
            if (_Passengers.Any(p => !p.IsComplete)) return;
            if (!_SparksComplete) return;
            if (_Transitioning) return;

            // The flag latches, so the transition is started on one frame only even though Update
            // keeps running until the state ends.
            _Transitioning = true;
            _ExplosionTransition.Visible = true;
            _ExplosionTransition.Start();
        }

        #endregion

        #region ON EXIT

        protected override void OnExit()
        {
            base.OnExit();

            // If the state is left before the transition finishes, the second scene is still
            // hidden and the third scene and its collectibles shown, matching what the transition
            // callbacks do.
            _TransitionScene.Visible = false;
            _ToScene.Visible = true;

            foreach (var c in _ToScene.CollectiblesInPlay)
            {
                c.Visible = true;
            }
        }

        #endregion

        #region IDISPOSE

        public override void Dispose()
        {
            base.Dispose();

            _ExplosionTransition?.DeregisterListener(this);

            _Passengers = null;

            _SparksAnimLeft = null;
            _SparksAnimCenter = null;
            _SparksAnimRight = null;
            _WheelSmoke = null;
            _ExplosionTransition = null;
        }

        #endregion
    }
}
