/*
 * Keeps one WinLine for each entry in a Winlines layout and links each line to a pip on the left
 * or right pip bars, so a line can be shown either by its id or from a pip. RecalculatePositions
 * disposes all lines and rebuilds them. For line i it maps i through _LineOrder to a pip index,
 * then uses the first matching pip on the left bars and on the right bars as the line's end
 * points. It records the left pip, or the right pip if there is no left one, as that line's
 * association. Starting a highlight shows a line and can also highlight its pip. Stopping hides
 * the line and resets highlights on every bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.GameLogic.Reels.Pips;
using Kraken.Core.GameModel;
using Kraken.Core.Graphics;

namespace Kraken.Core.GameLogic.Reels.WinLines
{
    public class WinLineContainer : GameObject
    {
        protected const float DEFAULT_WINLINE_THICKNESS = 10f;

        /// <summary>
        /// The position where a line id is found in this array becomes that line's pip index. An id
        /// that is not in the array maps to itself.
        /// </summary>
        protected readonly int[] _LineOrder;
        protected readonly ReelSet _ParentReelset;
        protected readonly List<PipBar> _LeftPipBars = new List<PipBar>();
        protected readonly List<PipBar> _RightPipBars = new List<PipBar>();
        /// <summary>
        /// Holds at most one pip per line, with the left pip taking priority. Several lines may
        /// share the same pip.
        /// </summary>
        protected readonly Dictionary<WinLine, Pip> _WinlinePipAssociations = new Dictionary<WinLine, Pip>();
        /// <summary>
        /// Indexed by line number. RecalculatePositions needs at least as many colours as lines,
        /// while GetWinlineColour falls back to white past the end.
        /// </summary>
        protected readonly Colour[] _WinlineColours;
        protected readonly float _WinlineThickness;
        protected readonly List<WinLine> _Winlines = new List<WinLine>();
        protected Winlines _WinLinePositions;
        protected float _ReelXOffset;

        public WinLineContainer(Colour[] winlineColours, int z, ReelSet reelSet, int[] winlinePipOrder,
            Winlines winLinePositions, IEnumerable<PipBar> leftPipBars = null, IEnumerable<PipBar> rightPipBars = null,
            string name = null, float winlineThickness = 10f, float reelXOffset = 0f) : base(name, true, false)
        {
            lock (this)
            {
                if (leftPipBars != null)
                {
                    _LeftPipBars.AddRange(leftPipBars);
                }

                if (rightPipBars != null)
                {
                    _RightPipBars.AddRange(rightPipBars);
                }

                _LineOrder = winlinePipOrder;
                _WinlineColours = winlineColours;
                _ParentReelset = reelSet;
                _ReelXOffset = reelXOffset;
                _WinLinePositions = winLinePositions;
                _WinlineThickness = winlineThickness;
                // The lines are built before Z is assigned, so z is passed in directly rather than
                // read from Z.
                RecalculatePositions(z);

                Z = z;
            }
        }

        public void SetWinlinePositions(Winlines winLinePositions)
        {
            // Replacing the layout rebuilds every line at the container's current Z.
            _WinLinePositions = winLinePositions;
            RecalculatePositions(Z);
        }

        public void RecalculatePositions(int z)
        {
            // Disposes the old lines and clears the associations before rebuilding, because both
            // collections are only ever appended to.
            foreach (var winline in _Winlines)
            {
                winline.Dispose();
            }
            _WinlinePipAssociations.Clear();
            _Winlines.Clear();

            for (var i = 0; i < _WinLinePositions.GetCount(); i++)
            {
                // Uses the index i as the line's id, and StartHighlightWinLine and
                // StopHighlightWinLine match on that id. Colour i and position row i come from the
                // same index.
                var winline = new WinLine(z, i, _WinlineColours[i], _ParentReelset,
                    GetPipFromCollection(GetPipOrder(i), _LeftPipBars), GetPipFromCollection(GetPipOrder(i), _RightPipBars),
                    _WinLinePositions.GetLines()[i], _WinlineThickness, _ReelXOffset);
                _Winlines.Add(winline);

                var leftPip = GetPipFromCollection(GetPipOrder(i), _LeftPipBars);
                if (leftPip != null)
                {
                    _WinlinePipAssociations.Add(_Winlines[i], leftPip);
                }

                var rightPip = GetPipFromCollection(GetPipOrder(i), _RightPipBars);
                // The key is the line that was just created, so it is already present only when a
                // left pip was stored. Checking first stops Dictionary.Add from throwing on a
                // duplicate key, and a right pip is recorded only when there is no left pip.
                if (rightPip != null && !_WinlinePipAssociations.ContainsKey(_Winlines[i]))
                {
                    _WinlinePipAssociations.Add(_Winlines[i], rightPip);
                }
            }
        }

        /// <summary>
        /// Returns the first index that holds id. For example, with _LineOrder {2, 0, 1}, id 0
        /// returns 1 and id 5, which is absent, returns 5.
        /// </summary>
        protected virtual int GetPipOrder(int id)
        {
            lock (this)
            {
                for (var i = 0; i < _LineOrder.Length; i++)
                {
                    if (id == _LineOrder[i])
                    {
                        id = i;
                        break;
                    }
                }
                return id;
            }
        }

        /// <summary>
        /// Shows every line whose associated pip is p and highlights that pip on the bars. When
        /// there are no associations it returns before taking the lock.
        /// </summary>
        public virtual void StartHighlightWinLine(Pip p)
        {
            if (_WinlinePipAssociations.Count == 0)
            {
                return;
            }

            lock (this)
            {
                foreach (var line in _Winlines.Where(line => _WinlinePipAssociations.ContainsKey(line) && _WinlinePipAssociations[line] == p))
                {
                    // Calls the id overload while this lock is held. Monitor locks are re-entrant,
                    // so its own lock(this) does not block.
                    StartHighlightWinLine(line.ID, true);
                }
            }
        }

        public virtual void StopHighlightWinLine(Pip p)
        {
            if (_WinlinePipAssociations.Count == 0)
            {
                return;
            }

            lock (this)
            {
                foreach (var line in _Winlines.Where(line => _WinlinePipAssociations.ContainsKey(line) && _WinlinePipAssociations[line] == p))
                {
                    // Each matching line also resets highlights on every bar, not only p's
                    // highlight.
                    StopHighlightWinLine(line.ID, true);
                }
            }
        }

        /// <summary>
        /// Hides every line. With incAssociatedPips set, the bar reset runs inside the line loop,
        /// so it repeats once per line and does not run at all when there are no lines.
        /// </summary>
        public virtual void ClearHighlights(bool incAssociatedPips = false)
        {
            lock (this)
            {
                foreach (var winline in _Winlines)
                {
                    winline.Hide();
                    // ReSharper disable once InvertIf
                    if (incAssociatedPips)
                    {
                        foreach (var pipbar in _LeftPipBars)
                        {
                            pipbar.ResetPipHighlights();
                        }
                        foreach (var pipbar in _RightPipBars)
                        {
                            pipbar.ResetPipHighlights();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An unknown id is ignored. numberSymbols is passed to WinLine.Show, so any value other
        /// than 0 leaves the first runs hidden.
        /// </summary>
        public virtual void StartHighlightWinLine(int id, bool incAssociatedPips = false, int numberSymbols = 0)
        {
            lock (this)
            {
                var line = _Winlines.FirstOrDefault(a => a.ID == id);
                if (line == null)
                {
                    return;
                }

                line.Show(numberSymbols);

                if (!incAssociatedPips)
                {
                    return;
                }

                // When the line has no pip, it is shown and the bars are left unchanged.
                if (!_WinlinePipAssociations.ContainsKey(line) || _WinlinePipAssociations[line] == null)
                {
                    return;
                }

                var pipstohighlight = new List<Pip>() {_WinlinePipAssociations[line]};
                foreach (var pipbar in _LeftPipBars)
                {
                    // Each bar receives the same list holding one pip, because the pip may sit on
                    // either side.
                    pipbar.HighlightPips(pipstohighlight);
                }
                foreach (var pipbar in _RightPipBars)
                {
                    pipbar.HighlightPips(pipstohighlight);
                }
            }
        }

        public virtual void StopHighlightWinLine(int id, bool incAssociatedPips = false)
        {
            lock (this)
            {
                var line = _Winlines.FirstOrDefault(a => a.ID == id);
                if (line == null)
                {
                    return;
                }

                line.Hide();
                if (!incAssociatedPips)
                {
                    return;
                }

                foreach (var pipbar in _LeftPipBars)
                {
                    pipbar.ResetPipHighlights();
                }
                foreach (var pipbar in _RightPipBars)
                {
                    pipbar.ResetPipHighlights();
                }
            }
        }

        /// <summary>
        /// Returns the pip at index id from the first non-null bar whose GetPip gives a non-null
        /// result, so earlier bars win. A null collection gives null.
        /// </summary>
        protected virtual Pip GetPipFromCollection(int id, IEnumerable<PipBar> collection)
        {
            if (collection == null)
            {
                return null;
            }

            lock (this)
            {
                return collection.Where(p => p != null).Select(pipBar => pipBar.GetPip(id)).FirstOrDefault(a => a != null);
            }
        }

        public void SetAllWinlineEffectColours(Colour colour)
        {
            lock (this)
            {
                foreach (var winline in _Winlines)
                {
                    // Passes the colour on to each line's SetEffectColour.
                    winline.SetEffectColour(colour);
                }
            }
        }

        public override void Dispose()
        {
            lock (this)
            {
                // The lines are disposed. The pip bars are only removed from the lists, not
                // disposed.
                foreach (var winline in _Winlines)
                {
                    winline.Dispose();
                }
                _Winlines.Clear();
                _WinlinePipAssociations.Clear();
                _LeftPipBars.Clear();
                _RightPipBars.Clear();
                base.Dispose();
            }
        }

        public override void SetPosition(float x, float y)
        {
            // Rebuilds the lines from the current reel and pip positions, not from x and y. This
            // happens before the base position changes.
            foreach (var winline in _Winlines)
            {
                winline.UpdatePositions();
            }

            base.SetPosition(x, y);
        }

        public Colour GetWinlineColour(int id)
        {
            // An id at or past the number of colours reads as white.
            return id < _WinlineColours.Length ? _WinlineColours[id] : Colour.White;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            //nothing to do here
        }
    }
}
