/*
 * Lets the player repeat the locker sequence. On entry it tells the model a sequence has started
 * and asks the scene's sequencer to record input against the model's sequence. Each selection
 * highlights the chosen locker as right or wrong and schedules the highlight to clear after the
 * model's HighlightSeconds. When the sequencer reports the end, the state finishes and passes the
 * result to the model.
 */
using System;
using Core.Common.Helper;
using HeistCore.States;
using HF05.Scenes;
using HF05.Stage1.Interfaces.Locker;
using HF05.Stage1.Interfaces.Sequence;
using Kraken.Core.Events;

namespace HF05.Stage1.States
{
    public class HS05LockerRecord : HeistState, ILockerSequenceListener
    {
        private const string LOCKER_HIGHLIGHT = "LOCKER_HIGHLIGHT";
        private HF05Scene _Scene;
        private HF05Model _Model;
        
        private ILockerSequencer _LockerSequencer;

        public HS05LockerRecord() : base("HS05LockerRecord")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            
            _Model = GetModel<HF05Model>();
            _Model.SequenceStarted();

            _Scene = GetScene<HF05Scene>();

            _LockerSequencer = _Scene.LockerSequencer;
            _LockerSequencer.RegisterListener(this);
            _LockerSequencer.Record(_Model.GetSequence());
        }
        
        public void LockerSelected(ILocker locker, bool success, int index)
        {
            // Cancels any pending highlight clear from the previous pick before starting a new
            // one.
            TimedCallbackManager.CancelGroup(LOCKER_HIGHLIGHT, true);
            
            // The index becomes the locker's SequenceID, which sets the pitch of its correct-pick
            // sound.
            locker.SequenceID = index;
            locker.Highlight(success);

            new TimedCallback(TimeSpan.FromSeconds(GetModel<HF05Model>().HighlightSeconds), locker.StopHighlight, LOCKER_HIGHLIGHT);
        }

        public void LockerHighlighted(ILocker locker, int index)
        {
        }

        public void ShowSequenceComplete()
        {
        }

        public void SequenceEnded(bool success)
        {
            if (success)
            {
                // Outstanding highlight timers are cancelled only on success; after a failure they
                // are left to run.
                TimedCallbackManager.CancelGroup(LOCKER_HIGHLIGHT, true);
            }

            EndState = true;
            _Model.SequenceComplete(success);
        }

        protected override void OnExit()
        {
            base.OnExit();
            _LockerSequencer.DeregisterListener(this);
        }
    }
}
