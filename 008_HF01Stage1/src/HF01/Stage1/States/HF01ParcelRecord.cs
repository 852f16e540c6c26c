/*
 * Game state that runs the player's input phase. On entry it tells the model a sequence started
 * and asks the sequencer to record the model's sequence. Each reported press briefly lights the
 * parcel. The end of the sequence ends the state and passes the result to the model.
 */
using System;
using HeistCore.States;
using HF01.Scenes;
using HF01.Stage1.Interfaces;
using HF01.Stage1.Interfaces.Parcel;
using Kraken.Core.Events;

namespace HF01.Stage1.States
{
    public class HF01ParcelRecord : HeistState, IParcelSequenceListener
    {
        private const string PARCEL_HIGHLIGHT = "PARCEL_HIGHLIGHT";

        private HF01Scene _Scene;
        private HF01Model _Model;
        private IParcelSequencer _ParcelSequencer;

        public HF01ParcelRecord() : base(nameof(HF01ParcelRecord)) { }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Model = GetModel<HF01Model>();
            _Model.SequenceStarted();
            _Scene = GetScene<HF01Scene>();
            _ParcelSequencer = _Scene.ParcelSequencer;
            _ParcelSequencer.RegisterListener(this);

            _ParcelSequencer.Record(_Model.GetSequence());
        }

        public void ParcelSelected(IParcel parcel, bool success, int index)
        {
            // Only one press-highlight timer is kept; a newer press cancels the pending one.
            TimedCallbackManager.CancelGroup(PARCEL_HIGHLIGHT, true);
            // Set before Highlight so the success pitch follows the number of correct presses.
            parcel.SequenceID = index;
            parcel.Highlight(success);
            new TimedCallback(TimeSpan.FromSeconds(GetModel<HF01Model>().HighlightSeconds),parcel.StopHighlight,PARCEL_HIGHLIGHT,TimedCallback.CallbackLevel.Game);
        }

        public void ParcelHighlighted(IParcel parcel, int index)
        {
            
        }

        public void ShowSequenceComplete()
        {
            
        }

        public void SequenceEnded(bool success)
        {
            if (success)
            {
                TimedCallbackManager.CancelGroup(PARCEL_HIGHLIGHT, true);
            }
            // ParcelSelected has already run for the last press, so its highlight is showing when
            // the state ends.
            EndState = true;
            _Model.SequenceComplete(success);
        }

        protected override void OnExit()
        {
            base.OnExit();
            _ParcelSequencer.DeregisterListener(this);
        }
    }
}
