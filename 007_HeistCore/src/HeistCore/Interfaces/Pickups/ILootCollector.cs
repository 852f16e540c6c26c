/*
 * Contract for a staged, enableable loot collector wired to a pickup area, a drop area and a
 * pickupable item, notifying loot-collect listeners.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Kraken.Core.Interfaces;

namespace HeistCore.Interfaces.Pickups
{
    public interface ILootCollector : IResettable, IVisible, IDisposable, IStagable, IEnable, INotifier<ILootCollectListener>
    {
        void SetPickupArea(IPickupArea pickpArea);

        void SetDropArea(IDropArea dropArea);

        void SetPickupable(IPickupable pickupable);
    }
}
