/*
 * Contract for a till that listens to its door and coin pile, notifies till listeners, and can be
 * activated, alarmed, skipped and reset.
 */
using Core.Interfaces.Core;
using HeistCore.Interfaces.CoinPile;

namespace HF04.Stage1.Interfaces
{
    public interface ITill : Core.Interfaces.Core.IResettable, ITillDoorListener, ICoinPileListener, INotifier<ITillListener>
    {
        ITillDoor TillDoor { get; }

        ICoinPile CoinPile { get; }

        bool IsOpen { get; }

        bool AlarmActive { get; }

        bool IsEmpty { get; }

        void Activate();

        void Deactivate();

        void StartAlarm();

        void Skip();
    }
}
