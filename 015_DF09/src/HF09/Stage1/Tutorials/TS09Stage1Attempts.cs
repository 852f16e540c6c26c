/*
 * Shows the tutorial step about attempts: a pointing hand plus a text box stating the stage's
 * maximum attempts. After the text change time and the wait time have passed, the box shrinks, the
 * hand stops and the state ends itself.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Common.Attributes.Heist;
using HeistCore.Interfaces.Tutorial.PointHand;
using HF09.Scenes;
using HeistCore.States;
using Kraken.Core.Events;
using OpenTK;
using Kraken.Core;

namespace HF09.Stage1.Tutorials
{
    /// <summary>
    /// Marked unskippable, so the state runs until its timed callback sets EndState.
    /// </summary>
    [UnSkippable]
    public class TS09Stage1Attempts : TutorialState
    {
        private string _Callbacks;
        private HF09TutorialScene _TutorialScene;
        private HF09TutorialData1 _TData1;
        private NinePatchTextBox _TextBox;
        private IPointHand _PointHand;

        public TS09Stage1Attempts() : base(nameof(TS09Stage1Attempts))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // A name specific to this state groups its timed callbacks, so OnExit can cancel only
            // these.
            _Callbacks = StateName + "_Callbacks";
            _TutorialScene = GetScene<HF09TutorialScene>();
            _TData1 = _TutorialScene.Get<HF09TutorialData1>((Func<HF09TutorialData1, bool>) null);
            _TextBox = _TutorialScene.Get<NinePatchTextBox>("HF09Stage1Text");

            _PointHand = _TutorialScene.Get<IPointHand>("HF09PointHandStage1-Attempts");
            _PointHand.Start();
            _PointHand.Visible = true;
            
            _TextBox.Visible = true;
            // The text animates in over TextChangeTime, and the shown count comes from the model's
            // Stage1MaxAttempts.
            _TextBox.ChangeText(_TData1.AttemptsText(GetModel<HF09Model>().Stage1MaxAttempts), _TData1.TextChangeTime);

            // Waits for the text animation plus the reading time, then shrinks the box over
            // TextChangeTime and ends the state.
            new TimedCallback(_TData1.TextChangeTime + _TData1.WaitTextTime, () =>
            {
                _TextBox.ChangeSize(Vector2.Zero, _TData1.TextChangeTime);
                _PointHand.Stop();
                EndState = true;
            }, _Callbacks, TimedCallback.CallbackLevel.Game);
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Cancels the pending callback if the state exits early, so it cannot act on a state
            // that has already ended.
            TimedCallbackManager.CancelGroup(_Callbacks, false);

            _PointHand.Visible = false;
            // A zero duration collapses the box at once, whatever animation was running.
            _TextBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _TextBox.Visible = false;
        }
    }
}
