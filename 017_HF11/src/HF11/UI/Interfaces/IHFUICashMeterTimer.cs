/*
 * Extends the cash meter with a timer that has a configurable total time and can be started,
 * paused and resumed, plus a listener told when the cash runs out.
 */
namespace HF11.UI.Interfaces
{
    using Core.Interfaces.Core;
    using Core.Interfaces.Heist.UI.Gold;
    using System;

    public interface IHFUICashMeterTimer : IHFUICashMeter, IResettable, INotifier<IHFUICashMeterTimerListener>
    {
        bool Playing { get; }

        void SetTotalTime(TimeSpan duration);
        void Start();
        void Pause();
        void Resume();
    }

    public interface IHFUICashMeterTimerListener
    {
        void CashDepleted(IHFUICashMeterTimer cashTimer);
    }
}
