namespace Core.Interfaces.UI.Popups.Listeners
{
    public interface IPopupDisplayedListener
    {
        /// <summary>
        /// Called when a popup is displayed on the stack/screen
        /// </summary>
        void OnPopupDisplayed();
    }
}
