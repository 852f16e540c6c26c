/*
 * Reads reel symbols for a win line, or a landing position, from a ReelSet. Both
 * GetEffectedSymbolsOnLine overloads take, for each reel in turn, the symbol at that reel's
 * offset, stop after lineWin.SymbolCount symbols and drop nulls. GetSymbolLandPosition turns a
 * reel and row into screen coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.GameModel.Wins;
using OpenTK;

namespace Kraken.Core.SlotTemplate.ExtensionMethods
{
    public static class ReelExtensions
    {
        public static Symbol[] GetEffectedSymbolsOnLine(this ReelSet reelset, LineWin lineWin, int[][] allWinlineOffsets)
        {
            var reelCount = reelset.GetReels().Length;
            var lineSymbols = new List<Symbol>();
            var offsets = allWinlineOffsets[lineWin.WinLine];

            // Only a non-empty bool list whose first entry is false makes the walk run from the
            // last reel leftwards; a null Data or an empty list falls through to left to right.
            // Example: five reels, SymbolCount 3 and Data [false] read reels 4, 3 and 2.
            var data = lineWin.Data as List<bool>;
            int count = 0;
            if (!(data?.Count <= 0))
            {
                if (data != null && !data.ElementAt(0))
                {
                    for (int i = reelCount - 1; i >= 0; i--)
                    {
                        if (count >= lineWin.SymbolCount) break;
                        lineSymbols.Add(reelset.GetReel(i).GetSymbolAtPosition(offsets[i]));
                        count++;
                    }
                }
                else
                {
                    for (var i = 0; i < reelCount; i++)
                    {
                        if (count >= lineWin.SymbolCount) break;
                        lineSymbols.Add(reelset.GetReel(i).GetSymbolAtPosition(offsets[i]));
                        count++;
                    }
                }
            }
            else
            {
                for (var i = 0; i < reelCount; i++)
                {
                    if (count >= lineWin.SymbolCount) break;
                    lineSymbols.Add(reelset.GetReel(i).GetSymbolAtPosition(offsets[i]));
                    count++;
                }
            }

            return lineSymbols.Where(s => s != null).ToArray();
        }

        /// <summary>
        /// Takes the offsets for a single line directly and always reads from reel 0 rightwards.
        /// </summary>
        public static Symbol[] GetEffectedSymbolsOnLine(this ReelSet reelset, LineWin lineWin, int[] winlineOffsets)
        {
            var reelCount = reelset.GetReels().Length;
            var lineSymbols = new List<Symbol>();
            for (var i = 0; i < reelCount; i++)
            {
                if (i >= lineWin.SymbolCount) break;
                lineSymbols.Add(reelset.GetReel(i).GetSymbolAtPosition(winlineOffsets[i]));
            }

            return lineSymbols.Where(s => s != null).ToArray();
        }

        public static Vector2 GetSymbolLandPosition(this ReelSet reelSet, int reelId, int row, bool centre = false)
        {
            var pos = reelSet.GetReel(reelId).Position;

            if (centre)
            {
                // The half-size shift comes from the symbol at row 0 of reel 0, whatever reelId is
                // given.
                var sprite = reelSet.GetReel(0).GetSymbolAtPosition(0).GetSprite();
                pos += new Vector2(sprite.Width / 2 * sprite.ScaleX, sprite.Height / 2 * sprite.ScaleY);
            }

            // Rows are spaced by the symbol height of the chosen reel; row 2 with a height of 150
            // adds 300 to Y.
            pos.Y += (float)(row * reelSet.GetReel(reelId).SymbolHeight());
            return pos;
        }
    }
}
