/*
 * Receives the float progress when a progress bar updates.
 */
namespace Core.Interfaces.UI.Listeners
{
    public interface IProgressBarListener
    {
        void OnProgressBarUpdated(float progress);
    }
}
