/*
 * Visible, disposable ambient object that can be activated and cloned into another IAmbient.
 */
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Towns.Objects.Ambients
{
    public interface IAmbient : IVisible, IDisposable
    {
        void Activate();
        IAmbient Clone();
    }
}
