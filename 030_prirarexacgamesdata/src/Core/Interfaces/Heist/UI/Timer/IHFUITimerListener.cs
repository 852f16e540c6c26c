/*
 * Full timer listener: on top of completion it gets progress as current and total time, plus time
 * added and time extended.
 */
using System;

namespace Core.Interfaces.Heist.UI.Timer
{
    public interface IHFUITimerListener : IHFUITimerCompleteListener
    {
        void TimerProgressed(TimeSpan currentTime, TimeSpan totalTime);
        void TimeAdded(TimeSpan timeAdded);
        void TimeExtended(TimeSpan timeExtended);
    }
}
