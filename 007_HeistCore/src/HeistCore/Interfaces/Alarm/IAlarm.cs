/*
 * Contract for an alarm that can be started, stopped and queried.
 */
using Kraken.Core.Interfaces;

namespace HeistCore.Interfaces.Alarm
{
    public interface IAlarm : INameable, IDisposable, IVisible
    {
        void Start();
        void Stop();
        bool IsPlaying();
    }
}
