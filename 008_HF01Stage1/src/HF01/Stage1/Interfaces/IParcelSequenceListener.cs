/*
 * Callbacks a sequencer's listeners receive for selections, highlights, a finished showing and a
 * sequence's end.
 */
using HF01.Stage1.Interfaces.Parcel;

namespace HF01.Stage1.Interfaces
{
    public interface IParcelSequenceListener
    {
        void ParcelSelected(IParcel parcel, bool success, int index);
        void ParcelHighlighted(IParcel parcel, int index);
        void ShowSequenceComplete();
        void SequenceEnded(bool success);
    }
}
