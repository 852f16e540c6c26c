/*
 * Timer listener, a subtype of IHFUITimerBaseListener, that is given the end time when the timer
 * completes.
 */
using System;

namespace Core.Interfaces.Heist.UI.Timer
{
    public interface IHFUITimerCompleteListener : IHFUITimerBaseListener
    {
        void TimerCompleted(TimeSpan endTime);
    }
}
