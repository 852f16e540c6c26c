/*
 * Named level-up coin animation that is started on demand; it notifies ILevelUpCoinListener
 * observers.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Slots.LevelUp
{
    public interface ILevelUpCoins : INotifier<ILevelUpCoinListener>, INameable
    {
        void StartAnimation();
    }
}
