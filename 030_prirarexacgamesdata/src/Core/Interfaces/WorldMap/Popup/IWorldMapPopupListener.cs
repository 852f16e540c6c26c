/*
 * Adds town selection and slot selection, which pairs a town with its slot, to the close callback.
 */
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces.UI.Popups.Listeners;

namespace Core.Interfaces.WorldMap.Popup
{
	public interface IWorldMapPopupListener : IClosedPressedListener
	{
		void OnSlotSelected(TownData townData, TownSlotData slotData);
		void OnTownSelect(TownData townData);
	}
}
