/*
 * Points a hand at the power bar and shows the "power at max" text. After the text change time
 * plus the wait time, it stops the hand and ends the state. On exit it cancels any pending timer
 * in its group, hides the hand and collapses the text at once.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF09.Scenes;
using HF09.Stage2.Interfaces;
using Kraken.Core.Events;
using OpenTK;

namespace HF09.Stage2.Tutorials
{
    public class TS09Stage2PowerMax : TutorialState, IStage2HelicopterListener
    {
        private string _Callbacks;
        private HF09Model _Model;
        private HF09Scene2 _Scene2;
        private HF09TutorialScene _TutorialScene;
        private HF09TutorialData2 _TutorialData2;
        private NinePatchTextBox _Text;
        private IPointHand _PointHand;

        public TS09Stage2PowerMax() : base("TS09Stage2PowerMax")
        {}

        protected override void OnEnter()
        {
            base.OnEnter();
            // All timers of this state go into this group, so OnExit can cancel them together.
            _Callbacks = StateName + "-Callbacks";
            _TutorialScene = GetScene<HF09TutorialScene>();
            _TutorialData2 = _TutorialScene.Get<HF09TutorialData2>();
            _PointHand = _TutorialScene.Get<IPointHand>("HF09Stage2PowerBarPointHand");
            _Text = _TutorialScene.Get<NinePatchTextBox>("HF09Stage2Text");
            _PointHand.Visible = true;
            _PointHand.Start();
            _Text.ChangeText(_TutorialData2.PowerMeterAtMax, _TutorialData2.TextChangeTime);
            new TimedCallback(_TutorialData2.TextChangeTime + _TutorialData2.WaitTextTime, () =>
            {
                EndState = true;
                _PointHand.Stop();
            }, _Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Cancelling the group keeps the pending end callback from firing after the state has
            // already been left.
            TimedCallbackManager.CancelGroup(_Callbacks);
            _PointHand.Visible = false;
            _PointHand.Stop();
            // A size of zero over zero time hides the text box instantly.
            _Text.ChangeSize(Vector2.Zero, System.TimeSpan.FromSeconds(0));
        }

        /// <summary>
        /// The listener methods have no body, so helicopter events do not affect this step.
        /// </summary>
        public void OnTapped(IStage2Helicopter helicopter)
        { }

        public void OnComplete(IStage2Helicopter helicopter)
        { }

        public void OnFlownOffScreen(IStage2Helicopter helicopter)
        {}
    }
}
