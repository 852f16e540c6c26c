/*
 * Contract for an object that takes registered parcels, shows or records int sequences, notifies
 * listeners and resets.
 */
using Core.Interfaces.Core;
using HF01.Stage1.Interfaces.Parcel;

namespace HF01.Stage1.Interfaces
{
    public interface IParcelSequencer : IResettable, INotifier<IParcelSequenceListener>
    {
        void RegsiterParcel(IParcel parcel);
        void Show(int[] sequence, float showSeconds);
        void Record(int[] sequence);
    }
}
