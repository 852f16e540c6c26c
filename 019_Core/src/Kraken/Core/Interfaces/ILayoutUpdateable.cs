/*
 * Positions an object from a parent anchor and an offset, and declares IsDisposed without
 * extending IDisposable.
 */
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.Interfaces
{
    public interface ILayoutUpdateable
    {
        Anchor ParentAnchor { get; set; }
        Vector2 Offset { get; set; }
        void LayoutPositionUpdate(Anchor anchor);
        bool IsDisposed();
    }
}
