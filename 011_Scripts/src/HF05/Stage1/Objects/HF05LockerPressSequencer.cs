/*
 * Shows a sequence of locker IDs as timed highlights and then checks the player's presses against
 * it. Lockers are stored by ID and subscribed to. Show and Record share the current sequence and
 * index, and listeners hear each highlight, each press and the final result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using HF05.Stage1.Interfaces.Locker;
using HF05.Stage1.Interfaces.Sequence;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;

namespace HF05.Stage1.Objects
{
    [ObjectTag("HF05LockerPressSequencer")]
    public class HF05LockerPressSequencer : CustomObject, ILockerSequencer, ILockerPressListener
    {
        private bool _Recording;
        private readonly Dictionary<int, ILocker> _Lockers = new Dictionary<int, ILocker>();
        private int[] _Sequence;
        private int _SequenceIndex;
        /// <summary>
        /// Every timer created by Show goes into this group so that Reset can cancel them together.
        /// </summary>
        private const string CALLBACK_GROUP = "Locker_Sequence_Group";

        private readonly List<ILockerSequenceListener> _Listeners = new List<ILockerSequenceListener>();

        public HF05LockerPressSequencer(ParsedPackage package)
            : base(package, true, false)
        {
            _Recording = false;
        }

        public void RegsiterLocker(ILocker locker)
        {
            // Dictionary.Add throws on a duplicate ID, so every locker needs a distinct ID.
            _Lockers.Add(locker.ID, locker);
            locker.RegisterListener(this);
        }

        public void Show(int[] sequence, float showSeconds)
        {
            _Recording = false;
            // Unopened lockers are disabled while the sequence is shown; Record enables them
            // again.
            foreach (var locker in _Lockers.Values.Where(s => !s.IsOpen)) locker.SetEnabled(false);
            _Sequence = sequence;
            _SequenceIndex = 0;

            // Step i lights at i*showSeconds for showSeconds; for {3,1,4} at 0.5 s, lockers light
            // at 0, 0.5 and 1.0 s, and completion fires at 1.5 s.
            for (int z = 0; z < sequence.Length; z++)
            {
                // Closures capture this per-step copy, since a for loop shares one variable across
                // iterations.
                int i = z;
                new TimedCallback(TimeSpan.FromSeconds(i*showSeconds), () =>
                {
                    _Lockers[sequence[i]].SequenceID = i;
                    _Lockers[sequence[i]].Highlight(true);

                    foreach (var listener in _Listeners)
                    {
                        listener.LockerHighlighted(_Lockers[sequence[i]], i);
                    }

                    new TimedCallback(TimeSpan.FromSeconds(showSeconds), () => { _Lockers[sequence[i]].StopHighlight(); }, CALLBACK_GROUP);}, CALLBACK_GROUP);
            }

            new TimedCallback(TimeSpan.FromSeconds(sequence.Length * showSeconds),
                () => { for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].ShowSequenceComplete(); }, CALLBACK_GROUP);
        }

        public void LockerPressed(ILocker locker)
        {
            if (!_Recording) return;

            // Index advances only on a correct press; for {2,5}, pressing 2 then 5 reports 1 then
            // 2, and a wrong first press reports 0.
            bool success = locker.ID == _Sequence[_SequenceIndex];
            if (success) _SequenceIndex++;

            // Listeners are walked from the end so that one deregistering during its callback does
            // not cause others to be skipped.
            for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].LockerSelected(locker, success, _SequenceIndex);

            // Ends at the first wrong press or at a full match; the result is true only for a full
            // match.
            if (!success || _SequenceIndex >= _Sequence.Length)
            {
                _Recording = false;
                bool sucess = _SequenceIndex >= _Sequence.Length;
                for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].SequenceEnded(sucess);
            }
        }

        public void Record(int[] sequence)
        {
            _Recording = true;
            _Sequence = sequence;
            _SequenceIndex = 0;
            foreach (var locker in _Lockers.Values.Where(s => !s.IsOpen)) locker.SetEnabled(true);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Reset()
        {
            _Recording = false;
            // Cancels highlight and completion timers still pending from Show.
            TimedCallbackManager.CancelGroup(CALLBACK_GROUP);

            foreach (var locker in _Lockers.Values)
            {
                locker.Reset();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (var locker in _Lockers.Values)
            {
                locker.DeregisterListener(this);
            }
        }

        public void RegisterListener(ILockerSequenceListener listener)
        {
            if (_Listeners.Contains(listener)) return;
            _Listeners.Add(listener);
        }

        public void DeregisterListener(ILockerSequenceListener listener)
        {
            if (!_Listeners.Contains(listener)) return;
            _Listeners.Remove(listener);
        }
    }
}
