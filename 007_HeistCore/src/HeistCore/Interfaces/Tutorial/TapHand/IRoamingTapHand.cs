/*
 * Tap hand contract with a settable position, an area given by SetRect, and Start and Stop.
 */
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HeistCore.Interfaces.Tutorial.TapHand
{
    public interface IRoamingTapHand : IResettable, IVisible, IDisposable, INameable
    {
        Vector2 Position { get; set; }

        void SetRect(Rect area);
        void Start();
        void Stop();
    }
}
