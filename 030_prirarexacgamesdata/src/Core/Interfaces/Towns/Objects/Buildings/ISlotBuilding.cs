/*
 * Building variant set up with a required level, a bet multiplier and an unlocked flag, plus an
 * Unlock call alongside SetUnlocked.
 */
using Core.Interfaces.Core.Input;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Towns.Objects.Buildings
{
    public interface ISlotBuilding : IBuilding, IEnable, INameable, IDisposable
    {
        void SetLevelRequired(int levelReq);
        void SetBetMultiplier(long betMultiplier);
        void SetUnlocked(bool unlocked);
        void Unlock();
    }
}
