/*
 * Ring callbacks for landing, a new top segment index, and the end of an animation.
 */
namespace Core.Interfaces.UI.Listeners
{
    public interface IRingListener
    {
        void OnRingLanded();
        void OnTopSegmentUpdated(int segmentIndex);

        void OnRingAnimationComplete();
    }
}
