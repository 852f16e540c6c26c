/*
 * Plays the sequence for the player. On entry it registers with the scene's sequencer and asks it
 * to show the model's sequence, highlighting each step for HighlightSeconds. Only
 * ShowSequenceComplete matters here: it ends the state, and OnExit then deregisters from the
 * sequencer. The other listener callbacks are ignored.
 */
using HeistCore.States;
using HF05.Scenes;
using HF05.Stage1.Interfaces.Locker;
using HF05.Stage1.Interfaces.Sequence;

namespace HF05.Stage1.States
{
    public class HS05LockerShow : HeistState, ILockerSequenceListener
    {
        private HF05Scene _Scene;
        private HF05Model _Model;

        private ILockerSequencer _LockerSequencer;

        public HS05LockerShow() : base("HS05LockerShow")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Model = GetModel<HF05Model>();

            _Scene = GetScene<HF05Scene>();

            _LockerSequencer = _Scene.LockerSequencer;
            _LockerSequencer.RegisterListener(this);

            _LockerSequencer.Show(_Model.GetSequence(), _Model.HighlightSeconds);
        }

        public void LockerSelected(ILocker parcel, bool success, int index)
        {
        }
        
        public void LockerHighlighted(ILocker locker, int index)
        {
        }

        public void ShowSequenceComplete()
        {
            EndState = true;
        }

        public void SequenceEnded(bool success)
        {
        }


        protected override void OnExit()
        {
            base.OnExit();
            _LockerSequencer.DeregisterListener(this);
        }
    }
}
