/*
 * Teaches the radar timer. It points a hand at the timer and shows the timer text, then stops the
 * hand and shows the expiry text. It then resizes the text box to full size and ends the state
 * when that resize completes.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF09.Scenes;
using Kraken.Core.Events;
using OpenTK;

namespace HF09.Stage2.Tutorials
{
    /// <summary>
    /// The class carries the UnSkippable attribute from the heist attributes namespace.
    /// </summary>
    [UnSkippable]
    public class TS09Stage2RadarTimer : TutorialState
    {
        /// <summary>
        /// The group name is rebuilt from StateName on each read, so entry and exit always use the
        /// same group.
        /// </summary>
        private string _Callbacks { get { return StateName + "-Callbacks"; } }
        private HF09TutorialScene _TutorialScene;
        private HF09TutorialData2 _Data2;
        private NinePatchTextBox _Text;
        private IPointHand _TimerPointHand;

        public TS09Stage2RadarTimer() : base("TS09Stage2RadarTimer")
        {    }

        protected override void OnEnter()
        {
            base.OnEnter();
            _TutorialScene = GetScene<HF09TutorialScene>();
            _Data2 = _TutorialScene.Get<HF09TutorialData2>();
            _Text = _TutorialScene.Get<NinePatchTextBox>();
            _TimerPointHand = _TutorialScene.Get<IPointHand>("HF09PointHand-Timer");
            _TimerPointHand.Visible = true;
            _TimerPointHand.Start();

            _Text.ChangeText(_Data2.RadarTimer, _Data2.TextChangeTime);
            _Text.Visible = true;
            new TimedCallback(_Data2.TextChangeTime + _Data2.WaitTextTime, () =>
            {
                _TimerPointHand.Stop();
                _Text.ChangeText(_Data2.RadarExpire, _Data2.TextChangeTime);
                new TimedCallback(_Data2.TextChangeTime + _Data2.WaitTextTime, () =>
                {
                    // The end is tied to the resize completion callback, not to a timer in the
                    // group. So the state ends only after the text box reaches Vector2.One.
                    _Text.ChangeSize(Vector2.One, _Data2.TextChangeTime, () =>
                    {
                        EndState = true;
                    });
                }, _Callbacks);
            }, _Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Cancels whichever of the two nested timers is still pending.
            TimedCallbackManager.CancelGroup(_Callbacks);
            _Text.ChangeSize(Vector2.Zero, System.TimeSpan.Zero);
            _TimerPointHand.Stop();
            _TimerPointHand.Visible = false;
        }
    }
}
