/*
 * Runs the guided show-and-record tutorial: the sequencer plays the model's tutorial sequence,
 * then the player repeats it while a tap hand marks the next parcel. A wrong pick flashes for a
 * second, resets the sequencer and replays the show; a complete correct run destroys the
 * sequence's last parcel, and its destroy event ends the state a second later. Sequencer callbacks
 * arrive through the listener methods, and OnExit undoes every registration.
 */
namespace HF01.Stage1.Tutorials
{
    using HF01.Scenes;
    using HF01.Stage1.Interfaces;
    using HF01.Stage1.Interfaces.Parcel;
    using HeistCore.Interfaces.Tutorial.TapHand;
    using HeistCore.States;
    using Kraken.Core.Events;
    using Kraken.Core.Graphics.Glide;
    using OpenTK;
    using System;
    using System.Linq;

    public class TS01ShowAndRecord : TutorialState, IParcelSequenceListener, IParcelDestroyListener
    {
        private const string CALLBACKS = "PARCEL_TUTORIAL";
        private HF01Model _Model;
        private HF01Scene _Scene;
        private HF01TutorialScene _TutorialScene;
        private IParcelSequencer _ParcelSequencer;
        private IParcel _DestroyedParcel;
        private ITapHand _TapHand;
        private bool _Recording;
        private int _RecordSequenceIndex;
        private readonly Tweener _Tweener = new Tweener(true);

        public TS01ShowAndRecord()
            : base("TS01ShowAndRecord")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF01Model>();
            _Scene = GetScene<HF01Scene>();
            _TutorialScene = GetScene<HF01TutorialScene>();
            _ParcelSequencer = _Scene.ParcelSequencer;
            _ParcelSequencer.RegisterListener(this);

            // The last parcel of the tutorial sequence is the one destroyed on success; First
            // throws if no parcel has that ID.
            _DestroyedParcel =
                _Scene.Parcels.First(s => s.ID == _Model.GetTutorialSequence().Last());

            _DestroyedParcel.RegisterListener(this);

            _ParcelSequencer.Show(_Model.GetTutorialSequence(), _Model.HighlightSeconds);

            _TapHand = _TutorialScene.TapHand;
        }

        public void ParcelSelected(IParcel parcel, bool success, int index)
        {
            // Drops pending unhighlight or replay timers from the previous pick so they cannot act
            // on this one.
            TimedCallbackManager.CancelGroup(CALLBACKS, true);

            // Tags the parcel with its position in the player's attempt, taken before the index
            // advances.
            parcel.SequenceID = _RecordSequenceIndex;

            parcel.Highlight(success);

            if (!success)
            {
                new TimedCallback(TimeSpan.FromSeconds(1), () =>
                {
                    parcel.StopHighlight();
                    _ParcelSequencer.Reset();
                    _ParcelSequencer.Show(_Model.GetTutorialSequence(), _Model.HighlightSeconds);
                }, CALLBACKS);

                return;
            }

            _RecordSequenceIndex++;

            // For a 3-parcel sequence the third correct pick brings the index to 3, so the hand is
            // not moved.
            if (_RecordSequenceIndex < _Model.GetTutorialSequence().Length)
            {
                // Hit
                Vector2 pos = _Scene.Parcels.First(s => s.ID == _Model.GetTutorialSequence()[_RecordSequenceIndex]).HitBox.Center();
                _Tweener.Tween(_TapHand, new { Position = pos }, 0.4f);
            }

            new TimedCallback(TimeSpan.FromSeconds(0.3), parcel.StopHighlight, CALLBACKS);
        }

        public void ParcelHighlighted(IParcel parcel, int index)
        {

        }

        public void ShowSequenceComplete()
        {
            _Recording = true;
            // Recording restarts at the first parcel, which also covers replays after a wrong
            // pick, since ParcelSelected never resets the index.
            _RecordSequenceIndex = 0;
            // Hit
            Vector2 pos = _Scene.Parcels.First(s => s.ID == _Model.GetTutorialSequence()[_RecordSequenceIndex]).HitBox.Center();
            _TapHand.Position = pos;
            _TapHand.Visible = true;
            _TapHand.Start();
            _ParcelSequencer.Record(_Model.GetTutorialSequence());
        }

        public void SequenceEnded(bool success)
        {
            _TapHand.Stop();

            if (!success)
            {
                return;
            }

            // Stops pending highlight timers before the final destruction, whose listener callback
            // ends the state.
            TimedCallbackManager.CancelGroup(CALLBACKS, true);
            _DestroyedParcel.Destroy();
        }

        public void ParcelDestroyed(IParcel parcel)
        {
            new TimedCallback(TimeSpan.FromSeconds(1), () =>
                {
                    EndState = true;
                });
        }

        protected override void OnExit()
        {
            base.OnExit();

            _Tweener.Dispose();
            TimedCallbackManager.CancelGroup(CALLBACKS, true);
            // Resetting the sequencer and deregistering both listeners keeps events from reaching
            // this state after it ends.
            _ParcelSequencer.Reset();
            _TapHand.Stop();
            _ParcelSequencer.DeregisterListener(this);
            _DestroyedParcel.DeregisterListener(this);
        }
    }
}
