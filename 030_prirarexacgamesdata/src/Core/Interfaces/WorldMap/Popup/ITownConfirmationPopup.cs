/*
 * Popup contract that is given town data and a mediator, and notifies registered
 * IConfirmationListener instances by combining IPopup with INotifier.
 */
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.Popups;

namespace Core.Interfaces.WorldMap.Popup
{
	public interface ITownConfirmationPopup : IPopup, INotifier<IConfirmationListener>
	{
		void SetTown(TownData townData);

		void SetMediator(IMediator mediator);
	}
}
