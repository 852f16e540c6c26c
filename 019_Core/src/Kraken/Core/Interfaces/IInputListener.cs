/*
 * Named, disposable input target. Press, move, release and cancel calls carry a pointer id and a
 * position, alongside hit testing, an enable flag and an integer touch priority.
 */
using OpenTK;

namespace Kraken.Core.Interfaces
{
    public interface IInputListener : INameable
    {
        bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null);

        void CancelPress(object data = null);

        bool OnMouseMove(int id, Vector2 position, object data = null);

        void OnMouseRelease(int id, Vector2 position, object data = null);

        bool InputEnabled { get; set; }

        bool PerformHitTest(Vector2 position);

        int TouchPriority { get; set; }
    }
}
