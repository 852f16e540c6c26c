/*
 * Callback contract for a close action, declaring one parameterless OnClose.
 */
namespace Core.Interfaces.UI.Popups.Listeners
{
    public interface IClosedPressedListener
    {
        void OnClose();
    }
}
