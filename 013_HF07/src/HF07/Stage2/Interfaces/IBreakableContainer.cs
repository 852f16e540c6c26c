/*
 * Defines the contract for a breakable container that can be hit-tested, switched active, hold a
 * coin pile, and notify listeners when tapped, broken, or as its loot is collected.
 */
namespace HF07.Stage2.Interfaces {
    using Core.Interfaces.Core;
    using Core.Interfaces.Interaction;

    using HeistCore.Interfaces.CoinPile;

    public interface IBreakableContainer : IStagable, IResettable, IHitbox, Kraken.Core.Interfaces.INameable, Kraken.Core.Interfaces.IVisible, INotifier<IBreakableContainerListener> {
        void SetActive(bool active);

        ICoinPile GetCoinPile();
    }

    public interface IBreakableContainerListener {
        void ContainerTapped(IBreakableContainer container);

        void ContainerBroken(IBreakableContainer container);

        void OnLootCollected(IBreakableContainer container, OpenTK.Vector2 position);
        
        /// <summary>
        /// Unlike the other callbacks, this one receives no container argument.
        /// </summary>
        void AllLootCollected();
    }
}
