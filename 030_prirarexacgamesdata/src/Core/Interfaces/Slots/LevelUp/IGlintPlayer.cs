/*
 * Named glint effect that can be played and stopped.
 */
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Slots.LevelUp
{
    public interface IGlintPlayer : INameable
    {
        void Play();

        void Stop();
    }
}
