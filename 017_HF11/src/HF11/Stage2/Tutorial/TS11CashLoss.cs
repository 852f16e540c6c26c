/*
 * A tutorial step that points a hand at the cash display and shows the cash-loss message. After
 * ShowTextDuration it stops the hand, shrinks the text box to zero over TextBoxChangeTime, and
 * ends once that shrink is done.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using Kraken.Core.Events;
using OpenTK;

namespace HF11.Stage2.Tutorial
{
    public sealed class TS11CashLoss : TutorialState
    {
        private readonly string _CallbackGroup;
        private Scenes.HF11TutorialScene _TutorialScene;
        private HF11TutorialData2 _TutorialData2;
        private IPointHand _CashPointHand;
        private NinePatchTextBox _TextBox;

        public TS11CashLoss() : base(nameof(TS11CashLoss))
        {
            _CallbackGroup = StateName + "_Callbacks";
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _TutorialScene = GetScene<Scenes.HF11TutorialScene>();
            _TutorialData2 = _TutorialScene.Get<HF11TutorialData2>();
            _CashPointHand = _TutorialScene.Get<IPointHand>("HF11-Stage2-PointHand-Cash");
            _TextBox = _TutorialScene.Get<NinePatchTextBox>("HF11Text1");

            _CashPointHand.Visible = true;
            _CashPointHand.Start();

            _TextBox.ChangeText(_TutorialData2.CashLoss, _TutorialData2.TextBoxChangeTime);
            new TimedCallback(_TutorialData2.ShowTextDuration, () =>
            {
                _CashPointHand.Stop();
                _TextBox.ChangeSize(Vector2.Zero, _TutorialData2.TextBoxChangeTime);
                // Waiting the same TextBoxChangeTime as the shrink lets it finish before the state
                // ends.
                new TimedCallback(_TutorialData2.TextBoxChangeTime, () => { EndState = true; }, _CallbackGroup);

            }, _CallbackGroup);
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Pending callbacks are cancelled first. The zero-length resize then collapses the
            // text box at once, even if the step was left before the timed shrink.
            TimedCallbackManager.CancelGroup(_CallbackGroup, false);
            _CashPointHand.Visible = false;
            _CashPointHand.Stop();
            _TextBox.Visible = false;
            _TextBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
        }
    }
}
