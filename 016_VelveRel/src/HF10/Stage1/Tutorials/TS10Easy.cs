/*
 * Tutorial step that shows the "easy" text in the shared text box and ends itself after the
 * text-change time plus the wait time. The end timer belongs to a named group that OnExit cancels,
 * so leaving early leaves no pending end behind.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HF10.Scenes;
using HeistCore.States;
using Kraken.Core.Events;

namespace HF10.Stage1.Tutorials
{
    public class TS10Easy
        : TutorialState
    {
        /// <summary>
        /// Group name that ties the end timer to the cancel call in OnExit.
        /// </summary>
        private const string CALLBACKS = "TS10Easy_Callbacks";

        private HF10TutorialScene _TutorialScene;
        private HF10TutorialData _Data;
        private NinePatchTextBox _TxtBox;

        public TS10Easy()
            : base ("TS10Easy")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TutorialScene = GetScene<HF10TutorialScene>();
            _Data = _TutorialScene.Get<HF10TutorialData>("HF10TutorialData");
            _TxtBox = _TutorialScene.Get<NinePatchTextBox>("HF10Text");

            _TxtBox.ChangeText(_Data.EasyText, _Data.TextChangeTime);

            // The step lasts as long as the text change plus the reading time.
            new TimedCallback(_Data.TextChangeTime + _Data.WaitTextTime, () =>
            {
                EndState = true;
            }, CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Cancelling the group drops the end timer if the state is left before it fires.
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
