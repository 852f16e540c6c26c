/*
 * A tutorial step that cannot be skipped. It shows the against-timer message and runs a hand
 * pointing at the timer. It ends itself after the show-text time and then the hand-disappear time,
 * and on leaving it stops the gearbox rev sound and hides the hand.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using Kraken.Core.Events;

namespace HF11.Stage2.Tutorial
{
    [UnSkippable]
    public class TS11AgainstTimer : TutorialState
    {
        private string _Callbacks;
        private Scenes.HF11TutorialScene _TutorialScene;
        private HF11TutorialData2 _TutorialData2;
        private Core.Interfaces.Core.Animations.ITextBox _TextBox;
        private IPointHand _PointHand;

        public TS11AgainstTimer() : base(nameof(TS11AgainstTimer))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // The group name and scene objects are set here, so OnExit depends on OnEnter having
            // run first.
            _Callbacks = StateName + "-Callbacks";
            _TutorialScene = GetScene<Scenes.HF11TutorialScene>();
            _TutorialData2 = _TutorialScene.Get<HF11TutorialData2>();
            _TextBox = _TutorialScene.Get<Core.Interfaces.Core.Animations.ITextBox>("HF11Text1");
            _PointHand = _TutorialScene.Get<IPointHand>("HF11PointHand-Timer");

            _TextBox.Visible = true;
            _TextBox.ChangeText(_TutorialData2.AgainstTimerText, _TutorialData2.TextBoxChangeTime);
            _PointHand.Visible = true;
            _PointHand.Start();
            // Both timers share one group, so the CancelGroup call in OnExit covers whichever one
            // is still pending if the step is left early.
            new TimedCallback(_TutorialData2.ShowTextDuration, () =>
            {
                _PointHand.Stop();
                new TimedCallback(_TutorialData2.HandDisappearTime, () => { EndState = true;}, _Callbacks);
            }, _Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();

            var gearBox = GetScene<Scenes.HF11Scene2>().Get<Interfaces.IGearBox>();
            gearBox.SetIdle(false);
            _PointHand.Visible = false;
            _PointHand.Stop();
            TimedCallbackManager.CancelGroup(_Callbacks, false);
        }
    }
}
