/*
 * Visible, translatable, layout-updated robber that can be sent to an OpenTK position, immediately
 * if asked.
 */
using Kraken.Core.Interfaces;
using OpenTK;

namespace Core.Interfaces.Towns.Objects.Characters
{
    public interface IRobber : IVisible, IDisposable, ITranslatable, ILayoutUpdateable, INameable
    {
        void SetTarget(Vector2 position, bool immediate = false);
    }
}
