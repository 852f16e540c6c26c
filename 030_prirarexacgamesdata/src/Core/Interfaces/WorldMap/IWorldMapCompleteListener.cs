/*
 * Listener notified with town and slot data when the world map completes.
 */
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;

namespace Core.Interfaces.WorldMap
{
	public interface IWorldMapCompleteListener
	{
		void OnWorldMapComplete    (TownData townData, TownSlotData slotData);
	}
}
