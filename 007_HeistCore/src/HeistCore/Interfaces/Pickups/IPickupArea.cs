/*
 * Contract for a sizable, hittable, staged and enableable pickup area whose Pickup method returns
 * a bool.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;

namespace HeistCore.Interfaces.Pickups
{
    public interface IPickupArea : IResettable, ISizable, ILayoutUpdateable, INameable, IDisposable, IVisible, IHitbox, IStagable, IEnable
    {
        bool Pickup();
    }
}
