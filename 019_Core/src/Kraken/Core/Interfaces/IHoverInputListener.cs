/*
 * Internal listener that adds a hover switch and start, move and stop hover calls.
 */
using OpenTK;

namespace Kraken.Core.Interfaces
{
    internal interface IHoverInputListener : IInputListener
    {
        bool HoverEnabled { set; get; }
        void StartHover(Vector2 position);

        void OnHover(Vector2 position);

        void StopHover();
    }
}
