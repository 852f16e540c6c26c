/*
 * Level-up popup given LevelUpData. It notifies both dismissal listeners and ILevelUpPopupListener
 * observers, which add share and collect callbacks.
 */
using Core.Data.Server.User;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;

namespace Core.Interfaces.Slots
{
    public interface ILevelUpPopup : IPopup, INotifier<IPopupDismissedListener>,
        INotifier<ILevelUpPopupListener>
    {
        void SetData(LevelUpData data);
    }
}
