/*
 * Callbacks for a drag hand's start, stop, each movement and reaching its end.
 */
using OpenTK;

namespace HeistCore.Interfaces.Tutorial.DragHand
{
    public interface IDragHandListener
    {
        void HandStarted();
        void HandStopped();
        void HandMoved(Vector2 position);
        void HandEndReached();
    }
}
