/*
 * Drives a memory round over a set of parcels keyed by ID. Show highlights the IDs of a sequence
 * one after another on timers, and Record then checks each press against the same sequence.
 * Parcels report presses here through ParcelPressed. Results go out to sequence listeners as
 * ParcelHighlighted, ShowSequenceComplete, ParcelSelected and SequenceEnded. All show timers share
 * one callback group, so Reset can cancel any still pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using HF01.Stage1.Interfaces;
using HF01.Stage1.Interfaces.Parcel;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace HF01.Stage1.Objects
{
    [ObjectTag(nameof(HF01ParcelPressSequencer))]
    public class HF01ParcelPressSequencer : CustomObject,IParcelSequencer, IParcelPressListener
    {
        private const string TIMED_GROUP = "HF01Parcel_Group";

        /// <summary>
        /// Keyed by parcel ID; sequences hold these IDs, and Add throws on a repeated ID.
        /// </summary>
        private readonly Dictionary<int,IParcel> _Parcels = new Dictionary<int, IParcel>();
        private bool _Recording;
        private int[] _Sequence;
        private int _SequenceIndex;

        public HF01ParcelPressSequencer(ParsedPackage package) : base(package)
        {
            _Recording = false;
        }

        private readonly List<IParcelSequenceListener> _Listeners = new List<IParcelSequenceListener>();

        public void RegsiterParcel(IParcel parcel)
        {
            _Parcels.Add(parcel.ID,parcel);
            parcel.RegisterListener(this);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        /// <summary>
        /// Presses are ignored unless recording. A wrong press ends recording and reports the
        /// unadvanced index. A right press advances first, so the index passed on counts correct
        /// presses. For example, with sequence {2, 5, 1}, pressing 2, 5, 1 gives indices 1, 2, 3
        /// and then SequenceEnded(true); pressing 2 then 1 gives 1 and then a failure at index 1.
        /// </summary>
        public void ParcelPressed(IParcel parcel)
        {
            if (!_Recording) return;
            if (parcel.ID != _Sequence[_SequenceIndex])
            {
                _Recording = false;
                for (int i = _Listeners.Count - 1; i >= 0; i--)
                {
                    _Listeners[i].ParcelSelected(parcel,false,_SequenceIndex);
                }
                for (int i = _Listeners.Count - 1; i >= 0; i--)
                {
                    _Listeners[i].SequenceEnded(false);
                }
                return;
            }
            else
            {
                _SequenceIndex++;
                for (int i = _Listeners.Count - 1; i >= 0; i--)
                {
                    _Listeners[i].ParcelSelected(parcel, true, _SequenceIndex);
                }
                if (_SequenceIndex >= _Sequence.Length)
                {
                    _Recording = false;
                    for (int i = _Listeners.Count - 1; i >= 0; i--)
                    {
                        _Listeners[i].SequenceEnded(true);
                    }
                }
            }
        }

        /// <summary>
        /// Timing example with three steps and 0.5 seconds: highlights start at 0, 0.5 and 1.0
        /// seconds and each stops 0.5 seconds later. ShowSequenceComplete fires at 1.5 seconds, the
        /// moment the last highlight stops. Input stays off on every remaining parcel throughout.
        /// </summary>
        public void Show(int[] sequence, float showSeconds)
        {
            _Recording = false;
            foreach (var value in _Parcels.Values.Where(s=>!s.Destroyed))
            {
                value.Active = false;
            }
            _Sequence = sequence;
            _SequenceIndex = 0;
            for (int i = 0; i < sequence.Length; i++)
            {
                // The for variable is shared by all closures, so without this copy every callback
                // would read sequence.Length and index past the array.
                var index = i;
                new TimedCallback(TimeSpan.FromSeconds(i * showSeconds), () =>
                {
                    var seqIndex = index;
                    var drop = _Parcels[sequence[index]];
                    drop.SequenceID = seqIndex;
                    drop.Highlight(true);
                    foreach (var listener in _Listeners)
                    {
                        listener.ParcelHighlighted(drop, index);
                    }

                    // Each highlight schedules its own stop one showSeconds later in the same
                    // group.
                    new TimedCallback(TimeSpan.FromSeconds(showSeconds), () => { _Parcels[sequence[seqIndex]].StopHighlight(); }, TIMED_GROUP, TimedCallback.CallbackLevel.Game);
                }, TIMED_GROUP, TimedCallback.CallbackLevel.Game);
            }
            new TimedCallback(TimeSpan.FromSeconds(sequence.Length * showSeconds), () =>
            {
                for (int i = _Listeners.Count - 1; i >= 0; i--)
                {
                    _Listeners[i].ShowSequenceComplete();
                }
            }, TIMED_GROUP, TimedCallback.CallbackLevel.Game);
        }

        /// <summary>
        /// Enables input only on parcels not destroyed.
        /// </summary>
        public void Record(int[] sequence)
        {
            _Recording = true;
            _Sequence = sequence;
            _SequenceIndex = 0;
            foreach (var value in _Parcels.Values.Where(s => !s.Destroyed))
            {
                value.Active = true;
            }
        }

        public void Reset()
        {
            _Recording = false;
            // Cancels pending show callbacks so no highlight or completion fires after the reset;
            // every parcel, destroyed or not, is then reset.
            TimedCallbackManager.CancelGroup(TIMED_GROUP,false);
            foreach (var value in _Parcels.Values)
            {
                value.Reset();
            }
        }

        /// <summary>
        /// Unhooks this sequencer from every parcel it registered with.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            foreach (var value in _Parcels.Values)
            {
                value.DeregisterListener(this);
            }
        }

        public void RegisterListener(IParcelSequenceListener listener)
        {
            if (_Listeners.Contains(listener)) return;
            _Listeners.Add(listener);
        }

        public void DeregisterListener(IParcelSequenceListener listener)
        {
            if (!_Listeners.Contains(listener)) return;
            _Listeners.Remove(listener);
        }
    }
}
