/*
 * App update popup whose confirm button is Kraken's Button type and whose mediator is set
 * separately.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Input;

namespace Core.Interfaces.UI.Popups
{
    public interface IAppUpdatePopup : IPopup, INotifier<IPopupDismissedListener>
    {
        Button ConfirmButton { get; }
        void SetMediator(IMediator mediator);
    }
}
