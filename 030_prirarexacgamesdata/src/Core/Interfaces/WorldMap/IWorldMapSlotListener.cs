/*
 * Callback for a world map slot being selected, given a slot id and a town id.
 */
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces.UI.Popups;

namespace Core.Interfaces.WorldMap
{
	public interface IWorldMapSlotListener
	{
		
		void OnSlotSelect(string slotId, string townId);
	}
}
