/*
 * Tutorial step that shows the pointing hand and a text box giving the number of ram attempts the
 * model allows. It then stops the hand, shrinks the text and ends after a further pause. Both
 * timers belong to one named callback group, so OnExit can cancel whichever is still pending.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core.Animations;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF12.Scenes;
using Kraken.Core.Events;

namespace HF12.Stage4.Tutorials
{
    public class TS12Stage4Attempts : TutorialState
    {
        HF12Model _Model;
        HF12TutorialData4 _TData;
        HF12TutorialScene _TutorialScene;
        ITextBox _TxtBox;
        IPointHand _Hand;

        /// <summary>
        /// Group name shared by both timers; it is unique per state because it is built from
        /// StateName.
        /// </summary>
        string Callbacks => StateName + "_Callbacks";

        public TS12Stage4Attempts() : base(nameof(TS12Stage4Attempts))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF12Model>();
            _TutorialScene = GetScene<HF12TutorialScene>();
            _TData = _TutorialScene.Get<HF12TutorialData4>();
            _Hand = _TutorialScene.Get<IPointHand>(nameof(HF12) + "-Stage4-PointHand-Attempts");
            _TxtBox = _TutorialScene.Get<NinePatchTextBox>(nameof(HF12) + "-Stage4-Text");

            _Hand.Visible = true;
            _Hand.Start();
            _TxtBox.Visible = true;
            _TxtBox.ChangeText(_TData.AttemptsText(_Model.TotalRamsToAttempt), _TData.TextChangeTime);
            // The total time before EndState is WaitTextTime plus HandStoppageTime; for example, a
            // HandStoppageTime of 1.5 adds a 1.5-second pause after the text starts shrinking.
            new TimedCallback(_TData.WaitTextTime, () =>
            {
                _Hand.Stop();
                _TxtBox.ChangeSize(OpenTK.Vector2.Zero, _TData.TextChangeTime);

                new TimedCallback(System.TimeSpan.FromSeconds(_TData.HandStoppageTime), () =>
                {
                    EndState = true;

                }, Callbacks);
            }, Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Collapses the box immediately in case the animated shrink started above has not
            // finished.
            _TxtBox.ChangeSize(OpenTK.Vector2.Zero, System.TimeSpan.Zero);

            _TxtBox.Visible = false;
            TimedCallbackManager.CancelGroup(Callbacks);
        }
    }
}
