/*
 * Listener called with no arguments when autoplays are triggered.
 */
namespace Core.Interfaces.UI.Listeners
{
    public interface IAutoplaysTriggeredListener
    {
        void OnAutoplaysTriggered();
    }
}
