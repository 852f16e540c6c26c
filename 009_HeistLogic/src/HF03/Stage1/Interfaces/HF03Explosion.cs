/*
 * Declares an explosion that can be started, shown, disposed and reset, and that notifies
 * listeners when it covers the screen and when it completes.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace HF03.Stage1.Interfaces
{
    public interface IExplosion : IVisible, Kraken.Core.Interfaces.IDisposable, IResettable, INotifier<IExplosionListener>
    {
        void Start();
    }

    public interface IExplosionListener
    {
        void OnExplosionCoverScreen();
        void OnExplosionComplete();
    }
}
