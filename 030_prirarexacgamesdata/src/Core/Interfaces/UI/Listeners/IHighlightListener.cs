/*
 * Called by IWheelHighlight once the wheel is covered.
 */
namespace Core.Interfaces.UI.Listeners
{
    public interface IHighlightListener
    {
        void OnWheelCovered();
    }
}
