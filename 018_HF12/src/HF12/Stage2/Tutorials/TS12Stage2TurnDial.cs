/*
 * Tutorial step that asks the player to turn the dial until it turns green, with an animated hand
 * showing the motion. The target is built from the model's tutorial direction and sweet spot.
 * OnDialRotated checks each rotation in that direction against it. Once the model calls a position
 * valid, it highlights the dial, disables it and ends the state. Pressing the dial stops the hand,
 * and releasing it restarts the hand unless the target was already reached.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore;
using HeistCore.Interfaces.Tutorial.DragHand;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage2.Interfaces;
using Kraken.Core.Events;

namespace HF12.Stage2.Tutorials
{
    public class TS12Stage2TurnDial : TutorialState, ISafeDialListener
    {
        private string Callbacks => $"{StateName}_Callbacks";
        
        private HF12Model _Model;
        private HF12TutorialScene _TutorialScene;
		private HF12TutorialData2 _Data2;
		private NinePatchTextBox _TextBox;
		private IDragHand _DragHand;

        private HF12Scene2 _Scene2;
        private ISafeDial _Dial;
        /// <summary>
        /// Item1 is the direction the dial must turn in, and Item2 is the rotation passed to the
        /// model's tutorial position check.
        /// </summary>
        private Tuple<int, double> _DialData;

        /// <summary>
        /// Set by OnDialRotated and read by OnDialReleased to decide whether the hand restarts.
        /// </summary>
        private bool _Success;
        
        public TS12Stage2TurnDial() : base("TS12Stage2TurnDial") { }

        protected override void OnEnter()
        {
            base.OnEnter();
            HeistUI.SetConfiguration("HF12UIConfig-TutorialStage2");
            
            _Model = GetModel<HF12Model>();
            _DialData = new Tuple<int, double>(_Model.Stage2TutorialDirection, _Model.Stage2TutorialSweetSpot);
                        
            _Scene2 = GetScene<HF12Scene2>();
            _Dial = _Scene2.Get<ISafeDial>();
            _Dial.RegisterListener(this);
            _Dial.Visible = true;
            _Dial.SetEnabled(true);
            _Dial.SetValidDirection(1);

            _TutorialScene = GetScene<HF12TutorialScene>();
            _Data2 = _TutorialScene.Get<HF12TutorialData2>();
            _DragHand = _TutorialScene.Get<IDragHand>();
	        _DragHand.Visible = true;
            _DragHand.Start();

		    _TextBox = _TutorialScene.Get<NinePatchTextBox>();
	        _TextBox.Visible = true;
		    _TextBox.ChangeText(_Data2.TurnDialUntilGreenText, _Data2.TextChangeTime);
        }

        protected override void OnExit()
        {
            base.OnExit();

            _DragHand.Visible = false;
            _DragHand.Stop();
            _Dial.DeregisterListener(this);
            // Cancels any timed callbacks still pending under this state's group name.
            TimedCallbackManager.CancelGroup(Callbacks);
        }
        
        #region ISafeDialListener
        public void OnDialPressed(ISafeDial dial)
        {
            _DragHand.Stop();
        }

        public void OnDialRotated(ISafeDial dial)
        {
            // Rotations in any other direction clear the highlight and are not checked against the
            // target.
            if (_DialData.Item1 != dial.Direction)
            {
                dial.Highlight(false);
                return;
            }
            
            _Success = _Model.Stage2TutorialSafePositionValid(_Dial.Rotation, _DialData.Item2);
           
            if(!_Success)
            {
                return;
            }
            
            dial.Highlight(true);
            dial.SetEnabled(false);
            
            EndState = true;
        }

        public void OnDialFailRecovered(ISafeDial dial)
        {
        }
        #endregion

        public void OnDialReleased(ISafeDial dial)
        {
            // After a successful turn the hand stays stopped, since the state has already been
            // marked to end.
            if(_Success)
            {
                return;
            }
            
            _DragHand.Start();
        }
    }
}
