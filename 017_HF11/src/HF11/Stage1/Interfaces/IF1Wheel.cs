/*
 * Contract for an interactive, resettable wheel with an intro, and for the listener that hears
 * when the intro ends, when progress changes and when the wheel completes.
 */
namespace HF11.Stage1.Interfaces
{
    using Core.Interfaces.Core;
    using Core.Interfaces.Core.Input;
    using Core.Interfaces.Interaction;
    using Kraken.Core.Interfaces;

    public interface IF1Wheel : IVisible, IDisposable, INameable, IEnable, IHitbox, IStagable, IResettable, INotifier<IF1WheelListener>
    {
        void SetActive(bool active);
        void Intro();
    }

    public interface IF1WheelListener
    {
        void IntroComplete(IF1Wheel f1Wheel);
        void ProgressUpdated(IF1Wheel f1Wheel);
        void Completed(IF1Wheel f1Wheel);
    }
}
