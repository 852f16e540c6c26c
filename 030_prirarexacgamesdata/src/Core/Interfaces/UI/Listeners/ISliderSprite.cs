/*
 * Slider sprite with a position, a hit test for touch positions and a bounds check on a
 * proportion.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Core.Interfaces.UI.Listeners
{
    public interface ISliderSprite : IVisible, IDisposable, INameable, ISizable, ILayoutUpdateable, IScalable,
        IScaleOrigin
    {
        Vector2 Position { get; }
        bool InBounds(float proportion);
        bool IsTouched(Vector2 position);
        /// <summary>
        /// Moves the sprite; it is also sizable, scalable and layout-updated.
        /// </summary>
        void UpdatePosition(Vector2 position);
    }
}
