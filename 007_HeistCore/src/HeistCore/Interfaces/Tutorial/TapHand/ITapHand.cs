/*
 * Contract for a positionable tutorial tap hand that is started, stopped and reset.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HeistCore.Interfaces.Tutorial.TapHand
{
    public interface ITapHand : IResettable, IVisible, IDisposable, INameable
    {
        Vector2 Position { get; set; }

        void Start();
        void Stop();
    }
}
