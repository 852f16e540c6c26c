/*
 * Shows the fit-all-wheels prompt in the shared text box and ends the state after PointHandTime,
 * reusing the point-hand delay. The callback group name is rebuilt from StateName on each access,
 * so OnEnter and OnExit get the same string.
 */
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using HeistCore.States;
using HF11.Scenes;
using Kraken.Core.Events;

namespace HF11.Stage1.Tutorial
{
    public class TS11Stage1RealPlayWheels : TutorialState
    {
        #region Fields

        private string _Callbacks => StateName + "-Callbacks";

        private HF11TutorialScene _TutorialScene;
        private HF11TutorialData1 _Data1;
        private ITextBox _TextBox;

        #endregion

        #region Constructor

        public TS11Stage1RealPlayWheels() : base("TS11Stage1RealPlayWheels")
        { }

        #endregion

        #region TutorialState

        protected override void OnEnter()
        {
            base.OnEnter();
            _TutorialScene = GetScene<HF11TutorialScene>();

            _Data1 = _TutorialScene.Get<HF11TutorialData1>();
            _TextBox = _TutorialScene.Get<ITextBox>("HF11Text1");
            _TextBox.Visible = true;
            _TextBox.ChangeText(_Data1.FitAllWheelsText, _Data1.TextChangeTime);

            new TimedCallback(_Data1.PointHandTime, () => { EndState = true; }, _Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // This stops the pending end-of-state callback when the state is left first. The text
            // box is left visible.
            TimedCallbackManager.CancelGroup(_Callbacks);
        }

        #endregion
    }
}
