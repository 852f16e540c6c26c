/*
 * Disposable high roller popup, displayed for an optional town id and with an optional completion
 * action.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.UI.Popups
{
    public interface IHighRollerPopup : INotifier<IHighRollerPopupListener>, IDisposable
    {
        
        void Display(string townId = "", Action onComplete = null);
    }
}
