/*
 * Observer told a slot has finished, with a travel destination and an optional id.
 */
using Core.Data.Town;

namespace Core.Interfaces.Slots
{
    public interface ISlotCompleteListener
    {
        void OnSlotComplete(TravelDestination destination, string id = "");
    }
}
