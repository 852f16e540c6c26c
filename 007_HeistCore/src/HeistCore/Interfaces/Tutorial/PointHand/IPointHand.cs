/*
 * Contract for a resettable, named pointing hand with Start and Stop.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace HeistCore.Interfaces.Tutorial.PointHand
{
    public interface IPointHand : IResettable, IVisible, IDisposable, INameable
    {
        void Start();
        void Stop();
    }
}
