/*
 * Contracts for a collectible item that has a hitbox, visibility, reset and listeners, and for the
 * listener that OnCollected tells which collectible was collected.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF12.Stage1.Interfaces
{
    public interface ICollectible : IHitbox, IVisible, IResettable, INotifier<ICollectibleListener>
    {
        bool IsCollected { get; }

        void Collect();
        void SetActive(bool active);
        void SetMinHitBox(Vector2 size);
    }

    public interface ICollectibleListener
    {
        void OnCollected(ICollectible collectible);
    }
}
