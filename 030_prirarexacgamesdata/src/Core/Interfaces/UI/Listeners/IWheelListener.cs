/*
 * Completion listener that is also told each ring index and segment index change.
 */
using Core.Interfaces.Core.Listeners;

namespace Core.Interfaces.UI.Listeners
{
    public interface IWheelListener : ICompletionListener
    {
        void OnSegmentChange(int ringIndex, int segmentIndex);
    }
}
