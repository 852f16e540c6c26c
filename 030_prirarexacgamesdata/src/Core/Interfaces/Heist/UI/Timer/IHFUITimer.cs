/*
 * Resettable heist timer set with a total TimeSpan. It has start, pause, resume and stop controls,
 * and Rewind and Freeze each take a duration. Its observers are IHFUITimerBaseListener subtypes.
 */
using Core.Interfaces.Core;
using System;
namespace Core.Interfaces.Heist.UI.Timer
{
    public interface IHFUITimer : IHFUIComponent, IResettable, INotifier<IHFUITimerBaseListener>
    {
        TimeSpan CurrentTime { get; }

        void SetTotalTime(TimeSpan totalTime);

        void Start();

        void Pause();

        void Resume();

        void Stop();

        void Rewind(TimeSpan time);

        void Freeze(TimeSpan time);
    }
}
