/*
 * Teaches tapping a wheel in scene one. On entry it picks the first visible wheel, locks it, sets
 * its stage count from WheelTaps, listens to it and plays its intro, with the tap hand placed on
 * the wheel's hit-box centre. When the intro completes, the hand starts and the prompt text
 * animates in, and the wheel is unlocked only once that text change finishes. Each progress report
 * moves the progress bar, the first stage stops the hand, and completion ends the state.
 */
using System;
using System.Linq;
using HeistCore.States;
using HF11.Scenes;
using HF11.Stage1.Interfaces;
using HeistCore.Interfaces.Tutorial.TapHand;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Heist.UI.ProgressBar;

namespace HF11.Stage1.Tutorial
{
    public class TS11TextWheelsOn : TutorialState, IF1WheelListener
    {
        #region Fields

        private HF11Scene1 _Scene1;
        private IF1Wheel _Wheel;

        private HF11TutorialScene _TutorialScene;
        private HF11TutorialData1 _TutorialData1;
        private ITextBox _Textbox;
        private ITapHand _TapHand;
        private IHFUIProgressBar _Progress;

        #endregion

        #region Constructor

        public TS11TextWheelsOn() : base("TS11TextWheelsOn")
        { }

        #endregion

        #region TutorialState

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.SetConfiguration("HF11UIConfig-TutorialStage1");
            _TutorialScene = GetScene<HF11TutorialScene>();
            _TutorialData1 = _TutorialScene.Get<HF11TutorialData1>();

            _Scene1 = GetScene<HF11Scene1>();
            // First throws InvalidOperationException if no wheel in scene one is visible.
            _Wheel = _Scene1.GetAll<IF1Wheel>().First(s => s.Visible);
            // The wheel stays inactive and disabled until the prompt text finishes in
            // IntroComplete, so it cannot be used during its intro.
            _Wheel.SetActive(false);
            _Wheel.SetEnabled(false);
            _Wheel.MaxStage = _TutorialData1.WheelTaps;

            _Wheel.RegisterListener(this);
            
            _Textbox = _TutorialScene.Get<ITextBox>("HF11Text1");
            _TapHand = _TutorialScene.Get<ITapHand>("HF11WheelTapHand");
            // The hand is placed now, before it is shown, so it appears on the wheel when
            // IntroComplete starts it.
            _TapHand.Position = _Wheel.HitBox.Center();
            
            _Progress = GetUIComponent<IHFUIProgressBar>();
            _Wheel.Intro();
        }

        protected override void OnExit()
        {
            base.OnExit();
            _TapHand.Visible = false;
            _TapHand.Stop();
            // Deregistering and locking the wheel means later wheel events no longer move this
            // state's progress bar.
            _Wheel.DeregisterListener(this);
            _Wheel.SetActive(false);
            _Wheel.SetEnabled(false);
        }

        #endregion

        #region F1WheelListener

        public void IntroComplete(IF1Wheel f1Wheel)
        {
            _TapHand.Visible = true;
            _TapHand.Start();

            _Textbox.Visible = true;
            _Textbox.ChangeText(_TutorialData1.PutWheelOnText, _TutorialData1.TextChangeTime, () =>
            {
                // This runs as the text change's completion callback, so input opens only after
                // the prompt is fully shown.
                _Wheel.SetActive(true);
                _Wheel.SetEnabled(true);
            });
        }

        public void ProgressUpdated(IF1Wheel f1Wheel)
        {
            // Reaching stage 1 means the first tap has landed, so the hand stops.
            if(f1Wheel.CurrentStage == 1)
            {
                _TapHand.Stop();
            }
            // The animation time shrinks as progress grows: 0.3 * (1 - p) seconds. Progress 0.25
            // animates over 0.225 s, and progress 1 sets the bar with zero duration.
            _Progress.SetProgress(f1Wheel.Progress, TimeSpan.FromSeconds(0.3 * (1.0f - f1Wheel.Progress)));
        }

        public void Completed(IF1Wheel f1Wheel)
        {
            EndState = true;
        }

        #endregion
    }
}
