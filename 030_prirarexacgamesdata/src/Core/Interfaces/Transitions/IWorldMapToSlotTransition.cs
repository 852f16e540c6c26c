/*
 * Transition from the world map into a slot, started with a mediator, slot id, nrgsId and town id;
 * unlike the other scene transitions here it is not IDisposable.
 */
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface IWorldMapToSlotTransition : INotifier<IWorldMapToSlotTransitionListener>
    {
        void Start(IMediator mediator, string slotId, string nrgsId, string townId);
    }
}
