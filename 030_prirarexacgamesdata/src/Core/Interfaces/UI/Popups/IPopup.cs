/*
 * Base popup: visible, disposable and named, displayed and dismissed on demand, and notifying
 * IPopupDismissedListener.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.Popups
{
    public interface IPopup : INotifier<IPopupDismissedListener>, IVisible, IDisposable, INameable
    {
        void Display();
        void Dismiss();
    }
}
