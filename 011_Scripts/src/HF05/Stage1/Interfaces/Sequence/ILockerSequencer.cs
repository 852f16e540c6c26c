/*
 * Shows a sequence of locker IDs as timed highlights, then records presses against it.
 */
using Core.Interfaces.Core;

namespace HF05.Stage1.Interfaces.Sequence
{
    public interface ILockerSequencer : IResettable, INotifier<ILockerSequenceListener>
    {
        void RegsiterLocker(Locker.ILocker locker);
        void Show(int[] sequence, float showSeconds);
        void Record(int[] sequence);
    }
}
