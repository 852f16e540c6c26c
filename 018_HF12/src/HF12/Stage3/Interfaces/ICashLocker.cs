/*
 * Contracts for a locker that can be opened and reset, and for the listener told when it opens.
 */
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;

namespace HF12.Stage3.Interfaces
{
    public interface ICashLocker : INameable, IDisposable, IVisible, IResettable, INotifier<ICashLockerListener>
    {
        void Open();
    }

    public interface ICashLockerListener
    {
        void OnLockerOpened();
    }
}
