/*
 * Receives sequencer events: each highlight while showing, each press while recording, the end of
 * showing, and the overall result.
 */
using HF05.Stage1.Interfaces.Locker;
using Kraken.Core.Interfaces;

namespace HF05.Stage1.Interfaces.Sequence
{
    public interface ILockerSequenceListener
    {
        void LockerSelected(ILocker locker, bool success, int index);
        void LockerHighlighted(ILocker locker, int index);
        void ShowSequenceComplete();
        void SequenceEnded(bool success);
    }
}
