/*
 * Called when a spin is triggered, with a flag for whether autoplays were triggered.
 */
namespace Core.Interfaces.UI.Listeners
{
    public interface ISpinButtonListener
    {
        void OnSpinTriggered(bool autoplaysTriggered);
    }
}
