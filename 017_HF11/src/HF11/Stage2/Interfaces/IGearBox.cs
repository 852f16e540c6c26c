/*
 * Contract for a gear box whose gear can be raised and whose gear changing and idling can be
 * toggled, together with a listener for accelerator interaction, acceleration completion and
 * triggered gear changes.
 */
namespace HF11.Stage2.Interfaces
{
    using Core.Interfaces.Core;
    using Core.Interfaces.Core.Input;
    using Kraken.Core.Interfaces;

    public interface IGearBox : IVisible, IDisposable, INameable, IEnable, IStagable, IResettable, INotifier<IGearBoxListener>
    {
        void SetChangeGearActive(bool canChangeGear);
        void IncreaseGear();
        void SetIdle(bool idle);
    }

    public interface IGearBoxListener
    {
        void AcceleratorInteracted(IGearBox gearbox);
        void AccelerationComplete(IGearBox gearbox);
        void GearChangeTriggered(IGearBox gearbox);
    }
}
