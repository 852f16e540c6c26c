/*
 * Contract for a collectible clothes item with a hitbox, listeners, reset, a collected flag, an
 * active toggle and a minimum hitbox size.
 */
namespace HF10.Stage1.Interfaces
{
    using Core.Interfaces.Core;
    using Core.Interfaces.Interaction;
    using OpenTK;

    public interface IClothes : IHitbox, INotifier<IClothesListener>, IResettable
    {
        bool Collected { get; }
        void Collect();

        void SetActive(bool active);
        void SetMinHitBox(Vector2 size);
    }
}
