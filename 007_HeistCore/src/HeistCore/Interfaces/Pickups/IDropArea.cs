/*
 * Combines the reset, hitbox, staging and enable contracts without adding members.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Interaction;

namespace HeistCore.Interfaces.Pickups
{
    public interface IDropArea : IResettable, IHitbox, IStagable, IEnable
    {
    }
}
