/*
 * Receives a coin pile's collection events with a position, and its completion.
 */
using OpenTK;

namespace HeistCore.Interfaces.CoinPile
{
    public interface ICoinPileListener
    {
        void OnCollect(ICoinPile coinPile, Vector2 position);
        void OnCompleted(ICoinPile coinPile);
    }
}
