/*
 * Contract for a hand animated between start and end positions over TravelTime, with Start, Stop
 * and listener notification.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HeistCore.Interfaces.Tutorial.DragHand
{
    public interface IDragHand : IResettable, INotifier<IDragHandListener>, IVisible, IDisposable, INameable
    {
        Vector2 StartPosition { get; set; }
        Vector2 EndPosition { get; set; }
        System.TimeSpan TravelTime { get; set; }

        void Start();
        void Stop();
    }
}
