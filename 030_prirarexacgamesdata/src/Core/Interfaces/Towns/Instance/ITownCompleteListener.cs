/*
 * Listener told when a town completes, with a travel destination and an id that defaults to empty.
 */
using Core.Data.Town;

namespace Core.Interfaces.Towns.Instance
{
    public interface ITownCompleteListener : ITownListener
    {
        void OnTownComplete(TravelDestination destination, string id = "");
    }
}
