/*
 * Contract for a car that can be told to exit and that reports when it has exited.
 */
namespace HF11.Stage2.Interfaces
{
    using Core.Interfaces.Core;
    using Kraken.Core.Interfaces;

    public interface IF1Car : IVisible, IDisposable, INameable, INotifier<IF1CarListener>
    {
        void Exit();
    }

    public interface IF1CarListener
    {
        void OnExitted(IF1Car car);
    }
}
