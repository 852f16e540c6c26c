/*
 * A disposable-free popup contract taking town data and a mediator, notifying
 * IWorldMapPopupListener subscribers of popup events.
 */
using Core.Data.Server.Wrappers;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI.Popups;

namespace Core.Interfaces.WorldMap.Popup
{
	public interface IWorldMapPopup : IPopup, IEnable, INotifier<IWorldMapPopupListener>
	{
		void SetTownData(TownData data);

		void SetMediator(IMediator mediator);
	}
}
