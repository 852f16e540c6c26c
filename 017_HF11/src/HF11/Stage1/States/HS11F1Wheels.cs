/*
 * Runs the first heist stage as a chain of wheels tapped in numeric order. OnEnter sets up the
 * stage timer, cash meter, progress bar and transition, then introduces the first wheel. The
 * wheels' listener callbacks drive the rest: intro completion enables a wheel, progress updates
 * fill its slice of the bar, and completion pauses the clocks and then either ends the state or
 * plays a transition that swaps in and introduces the next wheel. If the timer runs out the cash
 * meter starts draining, and its depletion fails the stage.
 */
using System;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Heist.UI.ProgressBar;
using Core.Interfaces.Heist.UI.Timer;
using Core.Interfaces.Transitions;
using HeistCore.States;
using HF11.Scenes;
using HF11.Stage1.Interfaces;
using HF11.Stage1.Objects;
using HF11.UI.Interfaces;
using Kraken.Core.Layout;

namespace HF11.Stage1.States
{
    public class HS11F1Wheels : HeistState, IF1WheelListener, IHFUITimerCompleteListener, IHFUICashMeterTimerListener, ITransitionListener
    {
        private HF11Scene1 _Scene1;
        private HF11TransitionScene _TransScene;
        private IF1Wheel[] _Wheels;
        /// <summary>
        /// Index of the most recently completed wheel; the transition callbacks use it to pick the
        /// next one.
        /// </summary>
        private int _WheelIndex;
        private ITransition  _WheelTransition;
        private HF11Model  _HF11Model;
        private IHFUIProgressBar _ProgressBar;
        private IHFUICashMeterTimer _CashMeter;
        private IHFUITimer _Timer;

        public HS11F1Wheels() : base("HFF1Front")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.SetConfiguration("HF11UIConfig-Stage1");

            _HF11Model = GetModel<HF11Model>();

            // init cash meter
            _CashMeter = GetUIComponent<IHFUICashMeterTimer>();
            _CashMeter.SetTotalTime(TimeSpan.FromSeconds(_HF11Model.Stage1CashReductionDuration));
            _CashMeter.RegisterListener(this);

            // init the progress bar
            _ProgressBar = GetUIComponent<IHFUIProgressBar>();

            _Timer = GetUIComponent<IHFUITimer>();
            _Timer.SetTotalTime(TimeSpan.FromSeconds(_HF11Model.Stage1Duration));
            _Timer.RegisterListener(this);

            _TransScene = GetScene<HF11TransitionScene>();
            _WheelTransition = _TransScene.Get<ITransition>();
            _WheelTransition.RegisterListener(this);
            _WheelTransition.Visible = false;

            _Scene1 = GetScene<HF11Scene1>();
            
            // init wheels
            _Wheels = _Scene1.GetAll<IF1Wheel>().OrderBy(s => int.Parse(s.Name.Replace(nameof(HF11F1Wheel), ""))).ToArray();
            for (int i = 0; i < _Wheels.Length; i++)
            {
                var wheel = _Wheels[i];
                // Each wheel's required tap count comes from the model by its position.
                wheel.MaxStage = _HF11Model.GetWheelTaps(i);
                wheel.SetActive(i == 0);
                wheel.SetEnabled(i == 0);
                wheel.RegisterListener(this);
                wheel.SetActive(false);
                wheel.SetEnabled(false);
            }

            // Only the first wheel is introduced here; later wheels are introduced from
            // OnTransitionComplete.
            _Wheels[0].Intro();
        }

        protected override void OnExit()
        {
            base.OnExit();
            _WheelTransition.DeregisterListener(this);
            _CashMeter.DeregisterListener(this);
            _Timer.DeregisterListener(this);
            foreach (var f1Wheel in _Wheels)
            {
                f1Wheel.SetActive(false);
                f1Wheel.SetEnabled(false);
                f1Wheel.DeregisterListener(this);
            }
        }

        public void IntroComplete(IF1Wheel f1Wheel)
        {
            f1Wheel.SetActive(true);
            f1Wheel.SetEnabled(true);
            // The first wheel starts the timer. Later wheels resume it only if time remains,
            // because once it has run out the cash meter takes over.
            if (f1Wheel.Equals(_Wheels[0]))
            {
                _Timer.Start();
                return;
            }

            if (_Timer.CurrentTime > TimeSpan.Zero)
            {
                _Timer.Resume();
            }
            _CashMeter.Resume();
        }

        public void ProgressUpdated(IF1Wheel f1Wheel)
        {
            for (int i = 0; i < _Wheels.Length; i++)
            {
                if (_Wheels[i].Equals(f1Wheel))
                {
                    // Each wheel fills an equal slice of the bar; e.g. with 3 wheels, wheel index
                    // 1 at Progress 0.5 sets 1/3 + 0.5 × 1/3 = 0.5, animated over (1 − 0.5) × 0.3
                    // = 0.15 seconds.
                    float start = i * (1f / _Wheels.Length);
                    float end = 1f / _Wheels.Length;
                    _ProgressBar.SetProgress(start + f1Wheel.Progress * end,
                        TimeSpan.FromSeconds((1 - f1Wheel.Progress) * 0.3));
                    break;
                }
            }
        }

        public void Completed(IF1Wheel f1Wheel)
        {
            for (int i = 0; i < _Wheels.Length; i++)
            {
                var wheel = _Wheels[i];
                // Every wheel is disabled while the loop records the index of the finished one.
                wheel.SetActive(false);
                wheel.SetEnabled(false);
                if (f1Wheel.Equals(_Wheels[i]))
                {
                    _WheelIndex = i;
                }
            }
            if (_Timer.CurrentTime > TimeSpan.Zero)
            {
                _Timer.Pause();
            }
            _CashMeter.Pause();

            // Finishing the last wheel ends the state with no transition.
            if (f1Wheel.Equals(_Wheels.Last()))
            {
                EndState = true;
            }
            else
            {
                _WheelTransition.Visible = true;
                _WheelTransition.Start();
            }
        }

        public void OnScreenCovered(ITransition transition)
        {
            for (int i = 0; i < _Wheels.Length; i++)
            {
                var wheel = _Wheels[i];
                // While the screen is covered only the wheel after the finished one is made
                // visible, and it stays inactive until its intro completes.
                bool visible = i == _WheelIndex + 1;
                wheel.Visible = visible;
                wheel.SetActive(false);
                wheel.SetEnabled(false);
            }
        }

        public void OnTransitionComplete(ITransition transition)
        {
            if (_WheelIndex + 1 < _Wheels.Length)
            {
                _Wheels[_WheelIndex + 1].Intro();
            }
        }

        public void TimerCompleted(TimeSpan endTime)
        {
            // Running out of time does not end the stage; it starts the cash meter, which drains
            // until a wheel completes or the cash runs out.
            _HF11Model.Stage1TimerRanOut();
            _CashMeter.Start();
        }

        public void CashDepleted(IHFUICashMeterTimer cashTimer)
        {
            // Empty cash marks the stage failed in the model and ends the state.
            _HF11Model.Stage1Failed();
            EndState = true;
        }
    }
}
