/*
 * Tutorial step that shows the attempts bar with one lock filled, points a hand at it and explains
 * that filling it opens the safe. It then shows a second text and shrinks the text box away before
 * ending. The steps are chained through timed callbacks: each text waits its change time plus the
 * reading time, and the final shrink waits its own change time before the state ends.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF12.Scenes;
using Kraken.Core.Events;
using OpenTK;

namespace HF12.Stage2.Tutorials
{
    public class TS12Stage2FillToOpen : TutorialState
    {
        private string Callbacks => $"{StateName}_Callbacks";
        
        private HF12Model _Model;
        private HF12TutorialScene _TutorialScene;
        private HF12TutorialData2 _Data2;
        private NinePatchTextBox _TextBox;
        private IPointHand _PointHand;
        
        public TS12Stage2FillToOpen() : base("TS12Stage2FillToOpen") { }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF12Model>();
            // Fills one lock out of the model's maximum for the demonstration.
            GetUIComponent<IHFUIAttemptsBar>().SetAttempts(1, _Model.Stage2MaxLocks);
            _TutorialScene = GetScene<HF12TutorialScene>();
            _Data2 = _TutorialScene.Get<HF12TutorialData2>();
            _TextBox = _TutorialScene.Get<NinePatchTextBox>();
            _PointHand = _TutorialScene.Get<IPointHand>("HF12-Stage2-PointHand-Damage");
            _PointHand.Visible = true;
            _PointHand.Start();
            
            _TextBox.Visible = true;
            _TextBox.ChangeText(_Data2.FillToOpenSafeText, _Data2.TextChangeTime);

            // Example: with a change time of 0.5 and a reading time of 2, Easy runs 2.5 after
            // entry, and the state ends at 2.5 + 2.5 + 0.5 = 5.5 after entry.
            new TimedCallback(
                waitTime: _Data2.TextChangeTime + _Data2.WaitTextTime,
                endCall: Easy,
                groupName: Callbacks);
        }

        private void Easy()
        {
            _PointHand.Stop();
            
            _TextBox.ChangeText(_Data2.EasyText, _Data2.TextChangeTime);

            new TimedCallback(
                waitTime: _Data2.TextChangeTime + _Data2.WaitTextTime,
                endCall: () =>
                {
                    // Shrinks the box to zero size over one text change time. The state ends once
                    // that shrink has had its time.
                    _TextBox.ChangeSize(Vector2.Zero, _Data2.TextChangeTime);
                    new TimedCallback(
                        waitTime: _Data2.TextChangeTime,
                        endCall: () => this.EndState = true,
                        groupName: Callbacks);
                },
                groupName: Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();
            
            _TextBox.Visible = false;
            _PointHand.Visible = false;
            _PointHand.Stop();
        }
    }
}
