/*
 * Callbacks for loot pickup, drop, collection at a mouse position, and completion.
 */
using OpenTK;

namespace HeistCore.Interfaces.Pickups
{
    public interface ILootCollectListener
    {
        void LootPickedUp();

        void LootDropped();

        void LootCollected(Vector2 mousePosition);

        void AllLootCollected();
    }
}
