/*
 * Runs the tutorial step where the player smashes one chosen wheel. OnEnter applies the tutorial
 * UI configuration, picks the wheel by the model's index, sets how many hits break it, listens to
 * it and points the roaming tap hand at it. The wheel is activated only one second after the
 * caption has finished appearing. Each hit updates the damage bar, the first hit also stops the
 * hand and changes the caption, and the wheel's break ends the state.
 */
using System;
using Core.Interfaces.Heist.UI.ProgressBar;
using HeistCore.States;
using HF08.Scenes;
using HF08.Stage1.Interfaces;
using Kraken.Core.Events;

namespace HF08.Stage1.Tutorials
{
    public class TS08BreakWheel : TutorialState, IWheelListener
    {
        #region DATA MEMBERS

        private const string CALLBACKS = "TS08_WheelSmash_Callbacks";

        private HF08TutorialScene _TutorialScene;
        private HF08Scene1 _Scene;
        private HF08Model _Model;

        private IWheel _TutorialWheel;
        private HeistCore.Interfaces.Tutorial.TapHand.IRoamingTapHand _RoamingTapHand;

        private Core.Common.Objects.Tutorials.NinePatchTextBox _TxtBox;

        private bool _IsHit;
        private IHFUIProgressBar _DamageBar;

        #endregion

        #region ENTER EXIT

        public TS08BreakWheel() : base(nameof(TS08BreakWheel))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            const string UI_CONFIG = "HF08UIConfig-TutorialStage1";
            HeistUI.SetConfiguration(UI_CONFIG);

            _TutorialScene = GetScene<HF08TutorialScene>();
            _Scene = GetScene<HF08Scene1>();
            _Model = GetModel<HF08Model>();

            _DamageBar = GetUIComponent<IHFUIProgressBar>();

            _TutorialWheel = _Scene.Wheels[_Model.TutorialWheel];
            // MaxStage comes from the model's required hit count, so the number of taps needed to
            // break the tutorial wheel is set by data.
            _TutorialWheel.MaxStage = _Model.TutorialWheelHitsRequired;
            _TutorialWheel.RegisterListener(this);

            _RoamingTapHand = _TutorialScene.RoamingTapHand;
            _RoamingTapHand.Position = _TutorialWheel.Center;
            _RoamingTapHand.SetRect(_TutorialWheel.HitBox);

            _TxtBox = _TutorialScene.TextBoxLower;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Tap to smash the wheel",
                TimeSpan.FromSeconds(.2),
                () =>
                {
                    const int DELAY = 1;
                    // The timed callback is filed under the CALLBACKS group. The wheel's Active
                    // flag is set to true only when the callback fires.
                    var c = new TimedCallback(TimeSpan.FromSeconds(DELAY),
                        () => { _TutorialWheel.Active = true; },
                        CALLBACKS);
                });

            _RoamingTapHand.Visible = true;
            _RoamingTapHand.Start();
        }

        #endregion

        #region IWHEELLISTENER IMPLEMENTATIONS

        public void OnHit(IWheel wheel)
        {
            _DamageBar.SetProgress(wheel.Progress, TimeSpan.FromMilliseconds(50));
            
            // Only the first hit stops the hand and swaps the caption; later hits just move the
            // damage bar.
            if (_IsHit) return;

            _IsHit = true;

            _RoamingTapHand.Stop();

            _TxtBox.ChangeText("Keep Smashing!", 
                TimeSpan.FromSeconds(.2));
        }
        
        public void OnProgressComplete(IWheel wheel)
        {
        }

        public void OnBreak(IWheel wheel)
        {
            _TutorialWheel.Active = false;

            _TutorialWheel.DeregisterListener(this);
            EndState = true;
            
        }

        #endregion

        #region ON EXIT

        protected override void OnExit()
        {
            base.OnExit();

            _DamageBar.SetProgress(1, TimeSpan.FromMilliseconds(50));
            // On exit the bar is set to full and Break is called on the wheel directly, so leaving
            // early still breaks the wheel.
            _TutorialWheel.Break();
            _TutorialWheel.DeregisterListener(this);
        }

        #endregion
    }
}
