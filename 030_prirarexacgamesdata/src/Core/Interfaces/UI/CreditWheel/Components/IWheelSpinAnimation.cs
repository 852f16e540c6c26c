/*
 * Scalable spin animation started for a ring index and a direction; it is told when the ring lands
 * and can be reset.
 */
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface IWheelSpinAnimation : INameable, IDisposable, IScalable
    {
        void StartAnimating(int ringIndex, int direction);
        void OnRingLanded();
        void Reset();
    }
}
