/*
 * Opening tutorial step for the desk stage. It shows the "smash the blue" text and, once the text
 * change finishes, waits the configured time and then ends the state. The end timer is registered
 * under a per-state group so it can be cancelled on exit.
 */
using HF07.Scenes;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.States;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using HF07.Tutorials;

namespace HF07.Stage2.Tutorials
{
    public class TS07SmashTheDeskText : TutorialState
    {
        public TS07SmashTheDeskText() : base(nameof(TS07SmashTheDeskText))
        {
        }

        string _Callbacks;

        NinePatchTextBox _TextBox;
        HF07TutorialData _Data;

        protected override void OnEnter()
        {
            base.OnEnter();

            _Callbacks = this.StateName + "Callbacks";

            var scene = this.GetScene<HF07TutorialScene>();

            _Data = scene.Get<HF07TutorialData>();

            _TextBox = scene.Get<NinePatchTextBox>();

            _TextBox.Visible = true;

            // The wait timer starts only from the completion callback, so the total time is the
            // text change time plus the wait time.
            _TextBox.ChangeText(_Data.SmashInBlueText, _Data.TextChangeTime, () =>
            {
                new TimedCallback(_Data.WaitTextTime, endCall: () =>
                {
                    this.EndState = true;
                }, _Callbacks, TimedCallback.CallbackLevel.Game);
            });
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Finishes any text animation still running, so a later step does not inherit a
            // half-changed box.
            _TextBox.Skip();

            // Cancels a pending end timer so it cannot set EndState after the state has left.
            TimedCallbackManager.CancelGroup(_Callbacks);
        }
    }
}
