/*
 * Builds and shows one win line as a chain of connected BatchLine segments across a ReelSet. The
 * chain starts at the start pip's centre and runs to the first reel's edge. For each reel it then
 * adds a horizontal run across the chosen row, followed by a link to the next reel's row, and it
 * ends at the end pip's centre. The runs across reels are kept in _SymbolWinlines and the links in
 * _MainWinlines, so Show can reveal every link but only some of the runs. UpdatePositions throws
 * the chain away and rebuilds it from the current layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.GameLogic.Reels.Pips;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites.Primitives;
using OpenTK;

namespace Kraken.Core.GameLogic.Reels.WinLines
{
    public class WinLine : IDisposable
    {
        public readonly int ID;
        protected Pip _EndPip;
        protected List<BatchLine> _MainWinlines;
        protected ReelSet _ParentReelset;
        protected Pip _StartPip;
        /// <summary>
        /// One row index for each reel, measured in symbol heights from the reel container's Y. Its
        /// length sets how many reels the line crosses.
        /// </summary>
        protected int[] _SymbolPositions;
        protected List<BatchLine> _SymbolWinlines;
        protected Colour _WinlineColour;
        protected int _WinlineZ;
        protected float _WinlineThickness;
        /// <summary>
        /// Inset at both edges of each reel: a run starts this far right of the reel's X and ends
        /// this far left of its top-right X.
        /// </summary>
        protected float _ReelXOffset;

        /// <summary>
        /// The segments are built straight away, so reelSet must hold at least one reel and
        /// symbolPositions at least one entry, or the indexing throws.
        /// </summary>
        public WinLine(int z, int id, Colour col, ReelSet reelSet, Pip startPip, Pip endPip, int[] symbolPositions, float winlineThickness = 10, float reelXOffset = 0f)
        {
            ID = id;
            _ReelXOffset = reelXOffset;
            _SymbolPositions = symbolPositions;
            _StartPip = startPip;
            _EndPip = endPip;
            _ParentReelset = reelSet;
            _WinlineZ = z;
            _WinlineColour = col;
            _WinlineThickness = winlineThickness;
            _MainWinlines = new List<BatchLine>();
            _SymbolWinlines = new List<BatchLine>();

            CalculateWinlineParts();
        }

        /// <summary>
        /// Disposes every segment and drops the references to the reel set and the pips. The null
        /// checks let a second call pass without error.
        /// </summary>
        public virtual void Dispose()
        {
            lock (this)
            {
                if (_MainWinlines != null)
                {
                    foreach (var winline in _MainWinlines)
                    {
                        winline.Dispose();
                    }

                    _MainWinlines.Clear();
                }

                _MainWinlines = null;
                if (_SymbolWinlines != null)
                {
                    foreach (var winline in _SymbolWinlines)
                    {
                        winline.Dispose();
                    }

                    _SymbolWinlines.Clear();
                }

                _SymbolWinlines = null;
                _ParentReelset = null;
                _StartPip = null;
                _EndPip = null;
            }
        }

        /// <summary>
        /// Disposes the old segments before CalculateWinlineParts runs, because that method appends
        /// to the lists rather than replacing them. Calling it alone would leave the old chain
        /// beside the new one.
        /// </summary>
        public virtual void UpdatePositions()
        {
            foreach (var winline in _MainWinlines)
            {
                winline.Dispose();
            }

            _MainWinlines.Clear();

            foreach (var winline in _SymbolWinlines)
            {
                winline.Dispose();
            }

            _SymbolWinlines.Clear();

            CalculateWinlineParts();
        }

        public virtual void CalculateWinlineParts()
        {
            var vertscreated = new List<Vector2>();

            if (_StartPip != null)
            {
                vertscreated.Add(_StartPip.GetPipGraphic().GetCenterPosition());
            }

            // Finds the vertical centre of the row on reel 0. For example, with container Y 100,
            // symbol height 80 and row 2, y = 100 + 160 + 40 = 300.
            var y = _ParentReelset[0].ReelContainer.Y + _SymbolPositions[0] * _ParentReelset[0].SymbolHeight() + _ParentReelset[0].SymbolHeight() / 2f;
            vertscreated.Add(new Vector2(_ParentReelset[0].ReelContainer.X + _ReelXOffset, (float)y));
            // The lead-in segment goes into _MainWinlines. Without a start pip it holds only the
            // reel-edge point. ToList copies the points because vertscreated is cleared and
            // reused.
            var prevsymbolwinline = new BatchLine(_WinlineZ, vertscreated.ToList(), _WinlineColour, _WinlineThickness);

            _MainWinlines.Add(prevsymbolwinline);

            //begin dealing with the reels & symbol positions
            for (var i = 0; i < _SymbolPositions.Length; i++)
            {
                vertscreated.Clear();

                // Builds three points at the row's y: the left edge plus the inset, the reel's
                // centre, and the top-right edge minus the inset.
                y = _ParentReelset[i].ReelContainer.Y + _SymbolPositions[i] * _ParentReelset[i].SymbolHeight() + _ParentReelset[i].SymbolHeight() / 2f;
                vertscreated.Add(new Vector2(_ParentReelset[i].ReelContainer.X + _ReelXOffset, (float)y));
                vertscreated.Add(new Vector2(_ParentReelset[i].ReelContainer.CenterAnchor.X, (float)y));
                vertscreated.Add(new Vector2(_ParentReelset[i].ReelContainer.TopRightAnchor.X - _ReelXOffset, (float)y));

                var nextsymbolwinline = new BatchLine(_WinlineZ, vertscreated.ToList(), _WinlineColour, _WinlineThickness);
                // Connects the run to the segment made just before it, whether that was the
                // lead-in or a link, so the chain stays continuous.
                nextsymbolwinline.ConnectLine(prevsymbolwinline);

                //add to list
                _SymbolWinlines.Add(nextsymbolwinline);
                prevsymbolwinline = nextsymbolwinline;

                //build the line that takes us from this symbol to the next symbol
                if (i + 1 < _SymbolPositions.Length && i + 1 < _ParentReelset.GetReels().Length)
                {
                    vertscreated.Clear();
                    vertscreated.Add(new Vector2(_ParentReelset[i].ReelContainer.TopRightAnchor.X - _ReelXOffset, (float)y));

                    // Reassigns y to the next reel's row. After the loop, y holds the row of the
                    // last position visited, and the end-pip segment uses that value.
                    y = _ParentReelset[i + 1].ReelContainer.Y + _SymbolPositions[i + 1] * _ParentReelset[i + 1].SymbolHeight() + _ParentReelset[i + 1].SymbolHeight() / 2f;
                    vertscreated.Add(new Vector2(_ParentReelset[i + 1].ReelContainer.X + _ReelXOffset, (float)y));

                    nextsymbolwinline = new BatchLine(_WinlineZ, vertscreated.ToList(), _WinlineColour, _WinlineThickness);
                    nextsymbolwinline.ConnectLine(prevsymbolwinline);

                    _MainWinlines.Add(nextsymbolwinline);
                    prevsymbolwinline = nextsymbolwinline;
                }
            }

            //dealing with the end pip
            vertscreated.Clear();
            if (_EndPip != null)
            {
                // The x comes from the last reel in the set, with no inset. The y is the row of
                // the last position, which belongs to an earlier reel when there are fewer
                // positions than reels.
                vertscreated.Add(new Vector2(_ParentReelset.GetReels().Last().ReelContainer.TopRightAnchor.X, (float)y));
                vertscreated.Add(_EndPip.GetPipGraphic().GetCenterPosition());

                // Passes vertscreated without copying it, because it is not reused after this
                // point.
                var finalwinline = new BatchLine(_WinlineZ, vertscreated, _WinlineColour, _WinlineThickness);
                finalwinline.ConnectLine(prevsymbolwinline);

                _MainWinlines.Add(finalwinline);
            }
        }

        public virtual void SetEffectColour(Colour effectColour)
        {
            lock (this)
            {
            }
        }

        /// <summary>
        /// With numSymbols 0, every run is shown. Otherwise only the runs from index numSymbols to
        /// the end are shown: for example, 5 runs and numSymbols 2 makes runs 2, 3 and 4 visible.
        /// Runs that were already visible stay visible, and all links are shown in every case.
        /// </summary>
        public virtual void Show(int numSymbols = 0)
        {
            lock (this)
            {
                foreach (var line in _MainWinlines)
                {
                    line.Visible = true;
                }
                if (numSymbols == 0)
                {
                    foreach (var line in _SymbolWinlines)
                    {
                        line.Visible = true;
                    }
                }
                else
                {
                    for (var i = _SymbolWinlines.Count - 1; i > numSymbols - 1; i--)
                    {
                        _SymbolWinlines[i].Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Hides every segment, both links and runs, whatever Show revealed.
        /// </summary>
        public virtual void Hide()
        {
            lock (this)
            {
                foreach (var line in _MainWinlines)
                {
                    line.Visible = false;
                }
                foreach (var line in _SymbolWinlines)
                {
                    line.Visible = false;
                }
            }
        }
    }
}
