/*
 * Declares a resettable, enableable plunger with a hitbox and a configurable step maximum. It can
 * be plunged and reports progress and completion to plunge listeners.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;

namespace HF03.Stage1.Interfaces
{
    public interface IPlunger : IResettable, IHitbox, IEnable, INotifier<IPlungeListener>
    {
        int MaxPlungerSteps { get; set; }

        void Plunge();
    }

    public interface IPlungeListener
    {
        void PlungeComplete();
        void PlungeProgression(float progress);
    }
}
