/*
 * Called with no arguments when a wheel spin is triggered.
 */
namespace Core.Interfaces.UI.Listeners
{
    public interface IWheelTriggerListener
    {
        void OnSpinTriggered();
    }
}
