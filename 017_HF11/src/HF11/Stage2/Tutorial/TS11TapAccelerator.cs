/*
 * Teaches the stage-two gearbox in two steps: tapping the accelerator TapsRequired times, then
 * triggering a gear change. The gearbox reports each accelerator interaction, the end of
 * acceleration and each gear-change trigger to this state as its listener. After acceleration
 * completes, the gear-change control is made active, but input is held off for TextBoxChangeTime
 * while the OnGreenText message animates in; then a point hand appears and input returns. A gear
 * change locks the gearbox, raises the gear and shows two messages in turn, each for
 * ShowTextDuration, before the text box shrinks and the state ends.
 */
using System;
using HeistCore.States;
using HF11.Scenes;
using HF11.Stage2.Interfaces;
using Kraken.Core.Events;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using OpenTK;

namespace HF11.Stage2.Tutorial
{
    public class TS11TapAccelerator : TutorialState, IGearBoxListener
    {
        #region Fields

        private string _Callbacks;

        private HF11Scene2 _Scene2;
        private IGearBox _GearBox;

        private HF11TutorialScene _TutorialScene;
        private HF11TutorialData2 _Data2;
        private ITextBox _TextBox;

        private HeistCore.Interfaces.Tutorial.TapHand.ITapHand _TapHand;
        private HeistCore.Interfaces.Tutorial.PointHand.IPointHand _BoxPointHand;
        private HeistCore.Interfaces.Tutorial.PointHand.IPointHand _ChangeGearPointHand;

        #endregion
        
        #region Constructor
        
        public TS11TapAccelerator() : base("TS11TapAccelerator")
        { }

        #endregion
        
        #region TutorialState

        protected override void OnEnter()
        {
            _Callbacks = StateName + "-Callbacks";
            base.OnEnter();
            _TutorialScene = GetScene<HF11TutorialScene>();
            _Data2 = _TutorialScene.Get<HF11TutorialData2>();
            _TextBox = _TutorialScene.Get<ITextBox>("HF11Text2");
            _TapHand = _TutorialScene.Get<HeistCore.Interfaces.Tutorial.TapHand.ITapHand>("HF11AcceleratorTapHand");
            _ChangeGearPointHand =
                _TutorialScene.Get<HeistCore.Interfaces.Tutorial.PointHand.IPointHand>(
                    "HF11ChangeGearPointHand");
            
            _Scene2 = GetScene<HF11Scene2>();
            _GearBox = _Scene2.Get<IGearBox>();

            // The gearbox is locked while it is configured and its listener is attached, and it is
            // enabled only at the end of OnEnter, once the text and tap hand are shown.
            _GearBox.SetChangeGearActive(false);
            _GearBox.SetEnabled(false);
            // This sets how many accelerator stages must be reached before AccelerationComplete is
            // reported.
            _GearBox.MaxStage = _Data2.TapsRequired;

            _GearBox.RegisterListener(this);

            _TextBox.Visible = true;
            _TextBox.ChangeText(_Data2.TapAcceleratorText, _Data2.TextBoxChangeTime);

            _TapHand.Visible = true;
            _TapHand.Start();

            _GearBox.SetChangeGearActive(false);
            _GearBox.SetEnabled(true);
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Cancelling the group stops every pending timer from this state, including the nested
            // ones, before the gearbox and UI are reset.
            TimedCallbackManager.CancelGroup(_Callbacks);

            _GearBox.DeregisterListener(this);
            _GearBox.SetChangeGearActive(false);
            _GearBox.SetEnabled(false);

            _TextBox.Visible = false;
            // The text box is snapped to zero size with no animation, so it starts collapsed the
            // next time it is used.
            _TextBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);

            _TapHand.Visible = false;
            _TapHand.Stop();
            
            _ChangeGearPointHand.Visible = false;
            _ChangeGearPointHand.Stop();
        }

        #endregion

        #region IGearBoxListener

        public void AcceleratorInteracted(IGearBox gearbox)
        {
            // Stage 1 marks the first accelerator tap, after which the tap hand stops.
            if(gearbox.CurrentStage == 1)
            {
                _TapHand.Stop();
            }
        }

        public void AccelerationComplete(IGearBox gearbox)
        {
            _GearBox.SetChangeGearActive(true);
            // The gearbox is disabled again while the text changes. The timer below re-enables it
            // after TextBoxChangeTime, for example after 0.5 s when that value is 0.5 s.
            _GearBox.SetEnabled(false);
            
            _TextBox.ChangeText(_Data2.OnGreenText, _Data2.TextBoxChangeTime);

            new TimedCallback(_Data2.TextBoxChangeTime, () =>
            {
                _ChangeGearPointHand.Visible = true;
                _ChangeGearPointHand.Start();

                _GearBox.SetEnabled(true);
            }, _Callbacks);
        }

        public void GearChangeTriggered(IGearBox gearbox)
        {
            // Locking comes before IncreaseGear, so the gearbox takes no more input while the
            // closing messages play.
            gearbox.SetChangeGearActive(false);
            gearbox.SetEnabled(false);
            gearbox.IncreaseGear();
            _ChangeGearPointHand.Stop();

            _TextBox.ChangeText(_Data2.WellDoneText, _Data2.TextBoxChangeTime);
            // These are two nested timers. The second message appears ShowTextDuration after this
            // change, and the state ends another ShowTextDuration later, so 2 s gives 4 s from the
            // trigger to the end.
            new TimedCallback(_Data2.ShowTextDuration, () =>
            {
                _TextBox.ChangeText(_Data2.CompleteAllGearsText, _Data2.TextBoxChangeTime);

                new TimedCallback(_Data2.ShowTextDuration, () =>
                {
                    _TextBox.ChangeSize(Vector2.Zero, _Data2.TextBoxChangeTime);
                    EndState = true;
                }, _Callbacks);

            }, _Callbacks);
        }

        #endregion
    }
}
