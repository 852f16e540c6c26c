/*
 * Enableable control that is given a credit wheel and tells IWheelTriggerListener when a spin is
 * triggered.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI.Listeners;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface IWheelRotater : IEnable, INotifier<IWheelTriggerListener>
    {
        void SetWheel(ICreditWheel wheel);
    }
}
