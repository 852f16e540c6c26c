/*
 * Tutorial step that points at the heist timer and warns that it runs in real play. On entry it
 * shows the timer point hand and swaps the text box text. It then schedules the state to end after
 * the text change time plus the wait time. Marked UnSkippable.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Common.Objects.Audio;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core.Audio;
using HeistCore;
using HeistCore.Interfaces.Tutorial.PointHand;
using HF07.Scenes;
using HF07.Stage1;
using HF07.Tutorials;
using Kraken.Core;
using Kraken.Core.Events;
using HeistCore.States;
using Core.Common.Objects.Animations.Popups;
using HeistCore.Popups;

namespace HF07.Stage2.Tutorials
{
    [UnSkippable]
    public class TS07AgainstTimer : TutorialState
    {
        string _Callbacks;

        IPointHand _PointHand;
        NinePatchTextBox _TextBox;
        HF07TutorialData _Data;

        public TS07AgainstTimer() : base(nameof(TS07AgainstTimer))
        { }

        protected override void OnEnter()
        {
            base.OnEnter();

            // A per-state group name, so OnExit can cancel only this state's pending callbacks.
            _Callbacks = this.StateName + "Callbacks";

            var scene = this.GetScene<HF07TutorialScene>();

            _Data = scene.Get<HF07TutorialData>();

            _PointHand = scene.Get<IPointHand>("HF07TimerPointHand");

            _TextBox = scene.Get<NinePatchTextBox>();

            _PointHand.Visible = true;
            _PointHand.Start();

            _TextBox.ChangeText(_Data.TimerInRealPlayText, _Data.TextChangeTime);

            // The total delay covers the text animation plus reading time; for example 0.3 s + 2 s
            // ends the state 2.3 s after entry.
            new TimedCallback(_Data.TextChangeTime + _Data.WaitTextTime, endCall: () =>
            {
                this.EndState = true;
            }, _Callbacks, TimedCallback.CallbackLevel.Game);
        }

        protected override void OnExit()
        {
            base.OnExit();

            _PointHand.Stop();
            // Collapses the text box to zero size at once, with no animation.
            _TextBox.ChangeSize(OpenTK.Vector2.Zero, System.TimeSpan.Zero);

            TimedCallbackManager.CancelGroup(_Callbacks);
        }
    }
}
