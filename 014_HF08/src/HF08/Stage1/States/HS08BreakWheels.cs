/*
 * Runs the wheel-breaking stage. On entry it sets the UI configuration, sets the timer length from
 * the model, gives every wheel the model's hit count, registers as a listener on the wheels, the
 * transition and the timer, and then starts the timer. Each hit recomputes the average wheel
 * progress for the damage bar. Once completion has been reported as many times as there are
 * wheels, the timer is detached and paused. The next break then starts the black transition, which
 * shows the second scene when the screen is covered, and hides the first scene and ends the state
 * when it finishes. If the timer runs out first, the model is marked as failed, the music stops,
 * the wheels are deactivated and the state ends.
 */
using Core.Common;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.ProgressBar;
using Core.Interfaces.Heist.UI.Timer;
using Core.Interfaces.Transitions;
using HeistCore.States;
using HF08.Scenes;
using HF08.Stage1.Interfaces;
using System;

namespace HF08.Stage1.States
{
    public class HS08BreakWheels : HeistState, IWheelListener, ITransitionListener, IHFUITimerListener,
        IHFUITimerCompleteListener
    {
        public HS08BreakWheels() : base("HS08BreakWheels")
        {
        }

        private HF08Scene1 _Scene;
        private HF08Scene2 _TransitionScene;
        private HF08Model _Model;
        private IWheel[] _Wheels;
        private float _Progress;
        private IHFUIProgressBar _DamageBar;
        private ITransition _BlackTransition;
        private IHFUITimer _Timer;

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.SetConfiguration("HF08UIConfig-Stage1");

            _Scene = GetScene<HF08Scene1>();
            _TransitionScene = GetScene<HF08Scene2>();
            _Model = GetModel<HF08Model>();

            _Timer = GetUIComponent<IHFUITimer>();
            _Timer.RegisterListener(this);

            // The model's Timer value is read as seconds.
            _Timer.SetTotalTime(TimeSpan.FromSeconds(_Model.Timer));

            _Wheels = _Scene.Wheels;
            _DamageBar = GetUIComponent<IHFUIProgressBar>();

            _BlackTransition = _Scene.BlackTransition;
            _BlackTransition.RegisterListener(this);

            foreach (IWheel wheel in _Wheels)
            {
                // Each wheel needs the model's HitsRequired before it reports completion through
                // its own MaxStage.
                wheel.MaxStage = _Model.HitsRequired;
                wheel.RegisterListener(this);
                wheel.Active = true;
            }

            // The timer starts only after all listeners are registered.
            _Timer.Start();
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (IWheel wheel in _Wheels)
            {
                wheel.DeregisterListener(this);
            }

            _BlackTransition.DeregisterListener(this);
            _BlackTransition = null;

            _Scene = null;
            _Wheels = null;
            _Model = null;
        }

        public void OnHit(IWheel wheel)
        {
            float progress = 0;
            foreach (IWheel w in _Wheels)
                progress += w.Progress;

            // Averaged over all wheels: three wheels at 1, 0.5 and 0 sum to 1.5 and give 0.5.
            _Progress = progress / _Wheels.Length;
            // Uses the summed progress, not the average: a sum of 0.5 gives 0.55, which is passed
            // as milliseconds for the bar's animation.
            float adjustingProgressSpeed = (1 - progress) + 0.05f;
            _DamageBar.SetProgress(_Progress, TimeSpan.FromMilliseconds(adjustingProgressSpeed));

        }

        private int _WheelsCompleted;

        public void OnProgressComplete(IWheel wheel)
        {
            // This counts calls, not distinct wheels, and the timer is stopped only when the count
            // reaches the number of wheels.
            if (++_WheelsCompleted < _Wheels.Length)
                return;

            // The state is detached from the timer before pausing, so TimerCompleted can no longer
            // mark the stage as failed.
            _Timer.DeregisterListener(this);
            _Timer.Pause();
        }

        public void OnBreak(IWheel wheel)
        {
            // Breaks that come before every wheel has completed are ignored.
            if (_WheelsCompleted < _Wheels.Length)
                return;

            _BlackTransition.Visible = true;
            _BlackTransition.Start();
        }

        public void OnScreenCovered(ITransition transition)
        {
            // The second scene is revealed while the black sprite hides the switch.
            _TransitionScene.Visible = true;
        }

        public void OnTransitionComplete(ITransition transition)
        {
            _Scene.Visible = false;

            EndState = true;
        }

        public void TimerProgressed(TimeSpan currentTime, TimeSpan totalTime)
        {
        }

        public void TimeAdded(TimeSpan timeAdded)
        {
        }

        public void TimeExtended(TimeSpan timeExtended)
        {
        }

        public void TimerCompleted(TimeSpan endTime)
        {
            // The failure is recorded on the shared model before the state ends.
            _Model.WheelBreakFailed = true;
            _Scene.Get<ISoundEffect>("HF08BackgroundMusic").Stop();
            End();
        }

        private void End()
        {
            foreach (IWheel wheel in _Wheels)
            {
                // Deactivated wheels stop the stage from taking any further input.
                wheel.Active = false;
            }

            EndState = true;
        }
    }
}
