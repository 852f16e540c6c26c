/*
 * Abstract contract for a platform monitor: implementations receive round notifications through
 * StartGameRound, GameRoundFound and EndGameRound and expose TurboMode and KillGame; DesktopMask
 * is one static value shared by all monitors.
 */
using static Kraken.Core.GameLogic.GameCore;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.Stats;

namespace Kraken.Core.SlotTemplate.PlatformMonitor
{
    public abstract class BasePlatformMonitor
    {
        public abstract bool TurboMode { get; }
        public abstract bool KillGame { get; }

        public static GameMode DesktopMask;

        public abstract void GameRoundFound(ISlotGameStats statsObject);
        public abstract void StartGameRound();
        public abstract void EndGameRound();
    }
}
