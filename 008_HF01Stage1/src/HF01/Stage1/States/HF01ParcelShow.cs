/*
 * Game state that plays the sequence to the player. On entry it asks the sequencer to show the
 * model's sequence with the model's highlight time. It ends once the sequencer reports the showing
 * complete, and it deregisters as a listener on exit.
 */
using HeistCore.States;
using HF01.Scenes;
using HF01.Stage1.Interfaces;
using HF01.Stage1.Interfaces.Parcel;

namespace HF01.Stage1.States
{
    public class HF01ParcelShow : HeistState,IParcelSequenceListener
    {
        private HF01Scene _Scene;
        private HF01Model _Model;
        private IParcelSequencer _ParcelSequencer;

        public HF01ParcelShow() : base(nameof(HF01ParcelShow)) { }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Model = GetModel<HF01Model>();
            _Scene = GetScene<HF01Scene>();
            _ParcelSequencer = _Scene.ParcelSequencer;
            _ParcelSequencer.RegisterListener(this);
            // Show switches off input on the parcels for the whole display.
            _ParcelSequencer.Show(_Model.GetSequence(), _Model.HighlightSeconds);
        }

        public void ParcelSelected(IParcel parcel, bool success, int index)
        {
        }

        public void ParcelHighlighted(IParcel parcel, int index)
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
            _ParcelSequencer.DeregisterListener(this);
        }
    }
}
