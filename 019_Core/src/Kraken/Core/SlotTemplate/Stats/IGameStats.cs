/*
 * Holds the stake and win figures for a game, with the win recorded once when a gamble is entered
 * and again when it is exited.
 */
using Kraken.Core.GameModel.Wins;
using Kraken.Core.Platform;

namespace Kraken.Core.SlotTemplate.Stats
{
    public interface IGameStats
    {
        Currency Stake { get; }
        Currency TotalWin { get; }
        Currency PreGambleWin { get; }
        Currency PostGambleWin { get; }

        void GambleEntered(Currency preGambleWin);
        void GambleExitted(Currency postGambleWin);
    }
}
