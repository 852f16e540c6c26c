/*
 * Slot listener that declares an ActionType filter and is given actions with their JSON payload.
 */
using Core.Data.Slots;

namespace Core.Interfaces.Slots.Web
{
    public interface ISlotActionListener : ISlotListener
    {
        ActionType ActionTypeFilter { get; }

        void OnAction(ActionType actionType, string json);
    }
}
