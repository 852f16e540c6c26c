/*
 * Tutorial state for grabbing the statue in stage 1: it brings the helicopter in, reacts to its
 * listener callbacks, and decides whether a press wins. Progress callbacks set the win flag and
 * the statue glow. Update times how long it has been since the flag was last lost, and OnPressed
 * reads both to allow a short grace period. Text changes and point hands guide the player. Every
 * delayed step is a TimedCallback in one named group, so OnExit or a win can cancel them together.
 */
using System;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF09.Scenes;
using HF09.Stage1.Interfaces;
using Kraken.Core.Events;
using OpenTK;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
namespace HF09.Stage1.Tutorials {
    public class TS09Stage1GrabStatue : TutorialState, IStage1HelicopterListener {
        /// <summary>
        /// Group name for every TimedCallback this state creates, built from the state name so
        /// CancelGroup can drop them all at once.
        /// </summary>
        private readonly string _Callbacks;
        private HF09TutorialScene _TutorialScene;
        private HF09TutorialData1 _Data1;
        private NinePatchTextBox _Stage1TextBox;
        private IPointHand _StatuePointHand;
        private IPointHand _CashPointHand;
        private HF09Scene1 _Scene;
        private IStage1Helicopter _Helicopter;
        private IStage1Statue _Statue;
        private HF09Model _Model;
        private HF09Scene2 _Scene2;
        private bool _ShowHelicopterDamageText;
        private bool _WinCondition;
        /// <summary>
        /// Time since the win flag last went from true to false, or since the state was created if
        /// that never happened; Update adds each frame's delta.
        /// </summary>
        private TimeSpan _WinWindowDuration;

        public TS09Stage1GrabStatue() : base("TS09PromptUser") {
            _Callbacks = StateName + "_Callbacks";
        }

        protected override void OnEnter() {
            base.OnEnter();
            _ShowHelicopterDamageText = true;
            HeistUI.SetConfiguration("HF09UIConfig-TutorialStage1");
            _Model = GetModel<HF09Model>();
            _TutorialScene = GetScene<HF09TutorialScene>();
            _TutorialScene.Visible = true;
            _Data1 = _TutorialScene.Get<HF09TutorialData1>();
            _Stage1TextBox = _TutorialScene.Get<NinePatchTextBox>("HF09Stage1Text");
            _StatuePointHand = _TutorialScene.Get<IPointHand>("HF09Stage1StatuePointHand");
            _CashPointHand = _TutorialScene.Get<IPointHand>("HF09Stage1CashPointHand");
            _Scene = GetScene<HF09Scene1>();
            _Statue = _Scene.Get<IStage1Statue>();
            _Helicopter = _Scene.Get<IStage1Helicopter>();
            _Helicopter.RegisterListener(this);
            // Input is switched on only in OnHookLowered, after the hook is down.
            _Helicopter.SetEnabled(false);
            _Helicopter.AnimateIn();
            _Scene2 = GetScene<HF09Scene2>();
        }

        public override void Update(TimeSpan timeSinceUpdate) {
            base.Update(timeSinceUpdate);
            _WinWindowDuration += timeSinceUpdate;
        }

        protected override void OnExit() {
            base.OnExit();
            // Pending text callbacks are cancelled first so none of them fires after the scenes
            // have been reset and hidden.
            TimedCallbackManager.CancelGroup(_Callbacks);
            _Helicopter.DeregisterListener(this);
            _Helicopter.SetEnabled(false);
            _Helicopter.SetMovementActive(false);
            _Helicopter.Reset();
            _Scene.Reset();
            _Scene.Visible = false;
            _Scene2.Visible = true;
            _StatuePointHand.Visible = false;
            _StatuePointHand.Stop();
            _CashPointHand.Visible = false;
            _CashPointHand.Stop();
            _Stage1TextBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _Stage1TextBox.Visible = false;
        }

        public void OnScreen(IStage1Helicopter helicopter) {
            helicopter.LowerHook();
            helicopter.SetMovementActive(true);
        }

        public void OnHookLowered(IStage1Helicopter helicopter) {
            helicopter.SetEnabled(true);
            _Stage1TextBox.Visible = true;
            _Stage1TextBox.ChangeText(_Data1.GreenTapText, _Data1.TextChangeTime);
            _StatuePointHand.Visible = true;
            _StatuePointHand.Start();
        }

        public void OnProgressUpdated(IStage1Helicopter helicopter, float progression) {
            // On target means strictly inside the open interval from minus to plus the threshold;
            // with a threshold of 0.1, both 0.05 and -0.09 qualify, while 0.1 and -0.2 do not.
            var winCondition = progression > -_Model.Stage1WinThreshold && progression < _Model.Stage1WinThreshold;

            // The grace timer restarts only on the transition out of the target zone, so it
            // measures the time since the player was last on target.
            if(_WinCondition && !winCondition) {
                _WinWindowDuration = TimeSpan.Zero;
            }
            _WinCondition = winCondition;
            _Statue.SetGlow(_WinCondition);
        }

        public void OnPressed(IStage1Helicopter helicopter) {
            // A press wins while on target or within Stage1WinHangSeconds of leaving it; with 0.5
            // seconds, a press 0.3 s after the glow went off still counts.
            var canWin = _WinCondition || _WinWindowDuration <= TimeSpan.FromSeconds(_Model.Stage1WinHangSeconds);

            _StatuePointHand.Stop();
            
            if (!canWin) { 
                helicopter.FailedHookAttempt();
                return;
            }

            // Cancels any running damage-text sequence so it cannot overwrite the text shown on a
            // win.
            TimedCallbackManager.CancelGroup(_Callbacks);
            _Stage1TextBox.ChangeSize(Vector2.One, _Data1.TextChangeTime);
            helicopter.CenterHelicopterOnWinLocation();
        }

        public void OnHookFailedStatueHit(IStage1Helicopter helicopter) {
            _Statue.StatueHit();

            // The flag keeps repeated hits from restarting the message sequence, while the statue
            // reaction above still plays on every hit.
            if (!_ShowHelicopterDamageText) {
                return;
            }
            
            _ShowHelicopterDamageText = false;
            _Stage1TextBox.ChangeText(_Data1.DamagedStatue, _Data1.TextChangeTime);
            _CashPointHand.Visible = true;
            _CashPointHand.Start();
            // Two chained callbacks, each waiting TextChangeTime plus WaitTextTime, step from the
            // damage text to the cash text and back to the tap prompt, then re-arm the flag.
            new TimedCallback(_Data1.TextChangeTime + _Data1.WaitTextTime, () => {
                _Stage1TextBox.ChangeText(_Data1.LoseCash, _Data1.TextChangeTime);
                new TimedCallback(_Data1.TextChangeTime + _Data1.WaitTextTime, () => {
                    _CashPointHand.Stop();
                    _Stage1TextBox.ChangeText(_Data1.GreenTapText, _Data1.TextChangeTime);
                    _StatuePointHand.Start();
                    _ShowHelicopterDamageText = true;
                }, _Callbacks);
            }, _Callbacks);
        }

        public void OnHookFailedComplete(IStage1Helicopter helicopter) {
        }

        public void OnComplete(IStage1Helicopter helicopter) {
            _Stage1TextBox.ChangeText(_Data1.Easy, _Data1.TextChangeTime);
            // EndState is set once the Easy text has finished changing and stayed up for
            // WaitTextTime.
            new TimedCallback(_Data1.TextChangeTime + _Data1.WaitTextTime, () => {
                EndState = true;
            }, _Callbacks);
        }
    }
}
