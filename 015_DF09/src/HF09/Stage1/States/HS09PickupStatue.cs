/*
 * Runs the statue pickup. On entry it loads attempts and cash into the UI, shows the first scene,
 * then configures and starts the helicopter and reacts to its listener callbacks. A press counts
 * as a hit when hook progression is inside the model's threshold band or was inside it only
 * recently; a miss costs an attempt and some cash. The state ends when the helicopter reports
 * completion, and on exit the helicopter is stopped, this listener is removed and the second-stage
 * UI configuration is applied.
 */
using System;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.Gold;
using HeistCore.States;
using HF09.Scenes;
using HF09.Stage1.Interfaces;
using Kraken.Core.Graphics.Glide;
using Core.Common.Helper;
using Kraken.Core.Layout;
using Kraken.Core.Graphics.Sprites;

namespace HF09.Stage1.States
{
    public class HS09PickupStatue : HeistState, IStage1HelicopterListener
    {
        private IStage1Helicopter _Helicopter;
        private IStage1Statue _Statue;
        /// <summary>
        /// Set once the hook is down; progress updates before that are ignored.
        /// </summary>
        private bool _Lowered;

        private IHFUIAttemptsBar _AttemptsBar;
        private IHFUICashMeter _CashMeter;
        private int _Attempts;

        private bool _WinCondition;
        /// <summary>
        /// Time since the band was last left: Update adds each frame's elapsed time, and leaving
        /// the band sets it back to zero.
        /// </summary>
        private TimeSpan _WinWindowDuration;

        private HF09Model _Model;

        private readonly Tweener _Tweener = new Tweener(true);

        public HS09PickupStatue() : base(nameof(HS09PickupStatue))
        { }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF09Model>();
            
            HeistUI.SetConfiguration(nameof(HF09) + "UIConfig-" + nameof(Stage1));

            _AttemptsBar = GetUIComponent<IHFUIAttemptsBar>();
            // Attempts restart at the model maximum each time the state is entered.
            _AttemptsBar.SetAttempts(_Attempts = _Model.Stage1MaxAttempts, _Model.Stage1MaxAttempts);
            _CashMeter = GetUIComponent<IHFUICashMeter>();
            _CashMeter.SetCash(_Model.CurrentWin, _Model.MaxWin);

            HF09Scene1 scene = GetScene<HF09Scene1>();
            scene.Visible = true;
            scene.Get<Sprite>("HF09-Stage1-RoofBase").Visible = true;
            _Statue = scene.Get<IStage1Statue>();

            _Helicopter = GetScene<HF09Scene1>().Get<IStage1Helicopter>();
            _Helicopter.SetMovementDelay(_Model.Stage1MoveDelay);
            _Helicopter.SetMovementDistanceRange(_Model.Stage1MinMoveRange, _Model.Stage1MaxMoveRange);
            _Helicopter.SetSpeed(_Model.Stage1HelicopterSpeed);
            _Helicopter.RegisterListener(this);
            _Helicopter.Visible = true;
            _Helicopter.AnimateIn();
            _Helicopter.SetMovementActive(true);
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            base.Update(timeSinceUpdate);

            _WinWindowDuration += timeSinceUpdate;
        }

        protected override void OnExit()
        {
            base.OnExit();

            _Helicopter.SetEnabled(false);
            _Helicopter.SetMovementActive(false);
            _Helicopter.DeregisterListener(this);

            HeistUI.SetConfiguration(nameof(HF09) + "UIConfig-" + nameof(Stage2));
        }

        public void OnScreen(IStage1Helicopter helicopter)
        {
            // Waits on a 0.3 timer before lowering the hook once the helicopter is on screen.
            _Tweener.Timer(0.3f).OnComplete(helicopter.LowerHook);
        }

        public void OnHookLowered(IStage1Helicopter helicopter)
        {
            _Lowered = true;
            // The helicopter is enabled only once the hook is down.
            helicopter.SetEnabled(true);
        }

        public void OnProgressUpdated(IStage1Helicopter helicopter, float progression)
        {
            if (!_Lowered)
                return;

            // The band is strict: with a threshold of 0.1, a progression of 0.05 is accurate, but
            // 0.1 or -0.1 is not.
            bool accuracy = (progression > -_Model.Stage1WinThreshold) && (progression < _Model.Stage1WinThreshold);

            // The hang timer restarts only on the change from inside to outside the band, so it
            // measures time since progression last left it.
            if (_WinCondition && !accuracy)
                _WinWindowDuration = TimeSpan.Zero;
            _WinCondition = accuracy;

            _Statue.SetGlow(_WinCondition);
        }

        public void OnPressed(IStage1Helicopter helicopter)
        {
            // A press still hits if progression left the band no more than Stage1WinHangSeconds
            // ago, for example 0.2 s after leaving with a hang of 0.25 s.
            bool accuracy = _WinCondition || _WinWindowDuration <= TimeSpan.FromSeconds(_Model.Stage1WinHangSeconds);

            _Model.Stage1HookAttempt();

            if (!accuracy)
            {
                helicopter.FailedHookAttempt();

                _AttemptsBar.SetAttempts(--_Attempts, _Model.Stage1MaxAttempts);
                // The cash loss animates over (1 - Progress) * 0.3 seconds, for example 0.15 s at
                // a progress of 0.5.
                _CashMeter.ChangeCash(
                    -_Model.Stage1HookMissed(),
                    TimeSpan.FromSeconds((1f - helicopter.Progress) * 0.3)
                );
            }
            else
                helicopter.CenterHelicopterOnWinLocation();
        }

        public void OnHookFailedStatueHit(IStage1Helicopter helicopter)
        {
            _Statue.StatueHit();
        }

        public void OnHookFailedComplete(IStage1Helicopter helicopter)
        {
            // With no attempts left, the helicopter is sent to the win location, the same call
            // that a hit makes.
            if (_Attempts <= 0)
                helicopter.CenterHelicopterOnWinLocation();
        }

        public void OnComplete(IStage1Helicopter helicopter)
        {
            EndState = true;
        }
    }
}
