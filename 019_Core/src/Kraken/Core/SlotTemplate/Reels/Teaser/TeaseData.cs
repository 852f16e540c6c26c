/*
 * Describes one tease rule: a symbol, the reels where it may land, the count that triggers it, an
 * optional animation and whether reels lock. ReelTeaser raises CurrentSymbolCount as the symbol
 * lands and calls CheckTeaseAnimation, which decides whether the animation starts, moves to the
 * next eligible reel or stops.
 */
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.GameLogic.Reels;

namespace Kraken.Core.SlotTemplate.Reels.Teaser
{
    public class TeaseData : Object
    {
        public char Symbol { get; }
        public List<int> PossibleReels { get; }
        public string AudioToPlay { get; }
        public int MinimumSymbolCount { get; }
        public int MaximumSymbolCount { get; }
        public TeaseAnimation TeaseAnimation { get; }
        public bool LockReels { get; }

        /// <summary>
        /// Landed-symbol count for the current spin; ResetCount sets it back to 0.
        /// </summary>
        public int CurrentSymbolCount { get; set; }

        public TeaseData(char symbol, List<int> possibleReels, int minimumSymbolCount, int maximumSymbolCount, string audioToPlay = "", TeaseAnimation teaseAnimation = null, bool lockReels = false)
        {
            Symbol = symbol;
            PossibleReels = possibleReels;
            MinimumSymbolCount = minimumSymbolCount;
            MaximumSymbolCount = maximumSymbolCount;
            AudioToPlay = audioToPlay;
            TeaseAnimation = teaseAnimation;
            CurrentSymbolCount = 0;
            LockReels = lockReels;
        }

        public virtual void CheckTeaseAnimation(ReelSet reelset, int currentReel)
        {
            if (TeaseAnimation == null)
            {
                return;
            }

            // Stops once no listed reel comes after the current one, e.g. PossibleReels {0,2,4}
            // after reel 4.
            if (PossibleReels.Count(s => s > currentReel) == 0)
            {
                if (TeaseAnimation.Playing)
                    TeaseAnimation.StopAnimation(reelset);
                return;
            }

            // Needs one fewer than the minimum: with Min 3 the animation starts after the second
            // symbol.
            if (CurrentSymbolCount < MinimumSymbolCount - 1)
                return;
            
            // Nothing starts or moves on the reelset's last reel.
            if (currentReel + 1 < reelset.GetReels().Length)
            {
                // First in list order, which is the next reel only when PossibleReels is
                // ascending.
                var reelId = PossibleReels.First(s => s > currentReel);
                // A playing animation moves to that reel instead of restarting.
                if (TeaseAnimation.Playing)
                {
                    TeaseAnimation.UpdateReel(reelset.GetReel(reelId));
                    return;
                }
                TeaseAnimation.StartAnimation(reelset.GetReel(reelId));
            }
        }

        public virtual void ResetCount()
        {
            CurrentSymbolCount = 0;
        }

        public override void Dispose()
        {
            _Disposed = true;
            // The animation is disposed with this object, so one animation shared by several
            // TeaseData objects would be disposed more than once.
            TeaseAnimation?.Dispose();
        }

        public virtual void OnSymbolLand(ReelSet parentReelset, int reelId)
        {
            if (reelId <= 0 || CurrentSymbolCount >= 2)
            {
                foreach (var sym in parentReelset.GetReel(reelId).GetWindowSymbols())
                {
                    var symbol = sym.GetStatsSymbol();
                }
            }            
        }
    }
}
