/*
 * Disposable insufficient-funds popup; StoreRequested can be read on the popup passed to the
 * dismissal listener.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.UI.Popups
{
    public interface IInsufficientFundsPopup : INotifier<IInsufficientFundsPopupListener>, IDisposable
    {
        bool StoreRequested { get; }
        void Display();
    }
}
