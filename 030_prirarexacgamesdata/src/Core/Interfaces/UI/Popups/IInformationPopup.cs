/*
 * Disposable popup that displays an information string and reports dismissal to its listeners.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.UI.Popups
{
    public interface IInformationPopup : INotifier<IInformationPopupListener>, IDisposable
    {
        void Display(string information);
    }
}
