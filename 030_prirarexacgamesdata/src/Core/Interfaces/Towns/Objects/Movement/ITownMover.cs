/*
 * Enableable mover that is sent to a target position, immediately if asked, reports whether it is
 * Moving, and can be Reset.
 */
using Core.Interfaces.Core.Input;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Core.Interfaces.Towns.Objects.Movement
{
    public interface ITownMover : IEnable, INameable, IDisposable
    {
        bool Moving { get; }
        void Reset();
        void SetTarget(Vector2 targetPosition, bool immediate = false);
    }
}
