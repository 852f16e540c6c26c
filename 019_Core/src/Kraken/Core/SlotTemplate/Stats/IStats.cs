/*
 * Feature stats per symbol, and slot stats that add the landed symbol grid as jagged char arrays
 * and the reel wins.
 */
using Kraken.Core.GameModel.Wins;
using Kraken.Core.Platform;

namespace Kraken.Core.SlotTemplate.Stats
{
    public interface IFeatureStats
    {
        char Symbol { get; }
        Currency TotalWon { get; }
    }

    public interface ISlotGameStats : IGameStats
    {
        char[][] LandWindow { get; }
        BaseWin[] ReelWins { get; }
    }
}
