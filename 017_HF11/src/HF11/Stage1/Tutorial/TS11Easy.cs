/*
 * Shows the easy message in the shared tutorial text box, waits WaitTextTime, then shrinks the box
 * to zero size and ends the state.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using HeistCore.States;
using HF11.Scenes;
using Kraken.Core.Events;
using OpenTK;

namespace HF11.Stage1.Tutorial
{
    public class TS11Easy : TutorialState
    {
        #region Fields

        private string _Callbacks;

        private HF11TutorialScene _TutorialScene;
        private HF11TutorialData1 _Data1;
        private ITextBox _TextBox;

        #endregion

        #region Constructor

        public TS11Easy() : base("TS11Easy")
        { }

        #endregion

        #region TutorialState

        protected override void OnEnter()
        {
            base.OnEnter();

            // The group name ties this state's timed callback to OnExit's CancelGroup.
            _Callbacks = StateName + "-Callbacks";
            _TutorialScene = GetScene<HF11TutorialScene>();
            _Data1 = _TutorialScene.Get<HF11TutorialData1>();
            _TextBox = _TutorialScene.Get<ITextBox>("HF11Text1");
            
            _TextBox.ChangeText(_Data1.EasyText, _Data1.TextChangeTime);

            new TimedCallback(_Data1.WaitTextTime, () =>
            {
                _TextBox.ChangeSize(Vector2.Zero, _Data1.TextChangeTime);
                EndState = true;
            }, _Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Cancelling first keeps a pending callback from resizing the box or setting EndState
            // after exit. The box is then hidden and snapped to zero size at once.
            TimedCallbackManager.CancelGroup(_Callbacks);
            _TextBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _TextBox.Visible = false;
        }

        #endregion
    }
}
