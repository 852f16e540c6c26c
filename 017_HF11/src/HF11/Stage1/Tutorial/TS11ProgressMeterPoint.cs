/*
 * Points a hand at the progress meter while the text box shows the progress-at-max message, then
 * ends after two chained delays. The hand stops after PointHandTime, and the state ends
 * HandDisappearTime after that. With 2 s and 0.5 s, for example, the state ends 2.5 s after entry.
 * Both callbacks share one group, so OnExit cancels whichever is still pending.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using HeistCore.States;
using HeistCore.Interfaces.Tutorial.PointHand;
using HF11.Scenes;
using Kraken.Core.Events;

namespace HF11.Stage1.Tutorial
{
    public class TS11ProgressMeterPoint : TutorialState
    {
        #region Fields

        private readonly string _Callbacks;

        private HF11TutorialScene _TutorialScene;
        private HF11TutorialData1 _TutorialData1;
        private ITextBox _TextBox;
        private IPointHand _PointHand;

        #endregion

        #region Constructor

        public TS11ProgressMeterPoint() : base("TS11ProgressMeterPoint")
        {
            // The group name is built once here, so OnEnter and OnExit use the same string.
            _Callbacks = StateName + "-Callbacks";
        }

        #endregion

        #region TutorialState

        protected override void OnEnter()
        {
            base.OnEnter();
            _TutorialScene = GetScene<HF11TutorialScene>();

            _TutorialData1 = _TutorialScene.Get<HF11TutorialData1>();
            _PointHand = _TutorialScene.Get<IPointHand>("HF11PointHand-Progress");

            _TextBox = _TutorialScene.Get<ITextBox>("HF11Text1");

            _PointHand.Visible = true;
            _PointHand.Start();

            _TextBox.Visible = true;
            _TextBox.ChangeText(_TutorialData1.ProgressMax, _TutorialData1.TextChangeTime);

            new TimedCallback(_TutorialData1.PointHandTime, () =>
            {
                _PointHand.Stop();
            
                // This inner callback is created only when the outer one fires. It joins the same
                // group, so CancelGroup still reaches it.
                new TimedCallback(_TutorialData1.HandDisappearTime, () =>
                {
                    EndState = true;
                }, _Callbacks);

            }, _Callbacks);
        }

        /// <summary>
        /// The text box is not hidden here, so the message stays on screen into the next state.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            _PointHand.Stop();
            _PointHand.Visible = false;
            TimedCallbackManager.CancelGroup(_Callbacks);
        }

        #endregion
    }
}
