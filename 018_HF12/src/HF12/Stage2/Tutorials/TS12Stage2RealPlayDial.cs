/*
 * Tutorial step that shows what happens when the dial is turned past its green spot. Two texts are
 * shown in turn on timed callbacks, after which a tween spins the dial a full turn.
 * CompleteDialError stops the spin, shows the failed attempt and ends the state after a pause. It
 * is reached either when the spin finishes or when a rotation leaves the valid spot it was on.
 */
using System;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage2.Interfaces;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;

namespace HF12.Stage2.Tutorials
{
    public class TS12Stage2RealPlayDial : TutorialState, ISafeDialListener
    {
        private string Callbacks => $"{StateName}-Callbacks";

        private HF12TutorialScene _TutorialScene;
        private HF12TutorialData2 _Data2;
        private NinePatchTextBox _TextBox;
        private HF12Scene2 _Scene2;
        private ISafeDial _Dial;
        private HF12Model _Model;
        private Tweener _Tweener = new Tweener(true);
        /// <summary>
        /// Whether the previous rotation event was on the valid spot. This lets OnDialRotated tell
        /// leaving the spot apart from never reaching it.
        /// </summary>
        private bool _Success;
        
        public TS12Stage2RealPlayDial() : base("TS12Stage2RealPlayDial") { }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF12Model>();
            _Scene2 = GetScene<HF12Scene2>();
            _Dial = _Scene2.Get<ISafeDial>();
            _Dial.RegisterListener(this);
            _TutorialScene = GetScene<HF12TutorialScene>();
            _Data2 = _TutorialScene.Get<HF12TutorialData2>();
            _TextBox = _TutorialScene.Get<NinePatchTextBox>();

            _TextBox.Visible = true;
            _TextBox.ChangeText(_Data2.RealPlayDialText, _Data2.TextChangeTime);

            new TimedCallback(
                waitTime: _Data2.WaitTextTime + _Data2.TextChangeTime,
                endCall: () =>
                {
                    _TextBox.ChangeText(_Data2.DialPastGreenText, _Data2.TextChangeTime); 

                    new TimedCallback(
                        waitTime: _Data2.WaitTextTime + _Data2.TextChangeTime,
                        endCall: ShowDialError,
                        groupName: Callbacks);
                },
                groupName: Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();

            _Dial.DeregisterListener(this);
        }
        
        private void ShowDialError()
        {
            // Tweens the dial's Rotation to 2π, one full turn, over AutoRotateSeconds, starting
            // after AutoRotateDelaySeconds.
            _Tweener
                .Tween(_Dial, new { Rotation = Math.PI * 2 }, _Data2.AutoRotateSeconds, _Data2.AutoRotateDelaySeconds)
                .OnComplete(CompleteDialError);
        }

        private void CompleteDialError()
        {
            // Stops any tween still driving the dial's rotation. This matters when a rotation
            // event, rather than the end of the tween, led here.
            _Tweener.TargetCancel(_Dial);
            _Dial.Highlight(false);
            _Dial.FailedAttempt();
            
            new TimedCallback(
                waitTime: TimeSpan.FromSeconds(_Data2.ShowDialErrorSeconds),
                endCall: () => this.EndState = true,
                groupName: Callbacks);
        }

        #region ISafeDialListener
        public void OnDialPressed(ISafeDial dial)
        {
        }

        public void OnDialRotated(ISafeDial dial)
        {
            // The valid spot here is the tutorial sweet spot shifted by π, half a turn. Turning in
            // the wrong direction only clears the highlight.
            var data = new Tuple<int, double>(_Model.Stage2TutorialDirection, _Model.Stage2TutorialSweetSpot + Math.PI);
            
            if (data.Item1 != dial.Direction)
            {
                dial.Highlight(false);
                return;
            }
            
            var prevSuccess = _Success;
            _Success = _Model.Stage2TutorialSafePositionValid(_Dial.Rotation, data.Item2);
            
            // Leaving the spot after being on it is the error being demonstrated. For example, a
            // valid position on one event followed by an invalid one on the next triggers it.
            if (prevSuccess && !_Success)
            {
                CompleteDialError();
                return;
            }
            
            if(!_Success)
            {
                return;
            }

            dial.Highlight(true);
        }

        public void OnDialReleased(ISafeDial dial)
        {
        }

        public void OnDialFailRecovered(ISafeDial dial)
        {
        }
        #endregion
    }
}
