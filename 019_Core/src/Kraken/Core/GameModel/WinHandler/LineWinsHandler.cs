/*
 * Detects line wins. Each winline is a list of row indices, one per reel. For each winline, the
 * handler tries the configured LineWin templates from highest base value down and records the
 * first that matches, so each line pays at most once. A template matches when one of its position
 * patterns finds the template symbol at every marked reel along the line, or a wild when the
 * template allows wilds. Templates and wild symbols come from XML in the constructor or are added
 * at runtime, and SetWinlines must be called before DetectWins returns anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameModel.Wins;

using Kraken.Core.Platform;

namespace Kraken.Core.GameModel.WinHandler
{
#pragma warning disable CS0618 // Type or member is obsolete
    public class LineWinsHandler : BaseWinHandler
    {
        protected Winlines _CurrentWinlines;
        /// <summary>
        /// Symbols that may stand in for a template's symbol; filled from wild elements.
        /// </summary>
        protected readonly List<char> _WildSymbols = new List<char>();
        protected List<LineWin> _PossibleWins = new List<LineWin>();

        public LineWinsHandler(string name) : base(name) { }
        /// <summary>
        /// Creates a new wins handler from an xml node with possible wins descended from it.
        /// </summary>
        /// <param name="xmlNode">The xml node to read from.</param>
        internal LineWinsHandler(XElement xmlNode) : base(xmlNode)
        {
            try
            {
                // A linewin element holds "symbol,value,wildMult,positions..." fields; a wild
                // element's text is taken character by character, so "WX" adds two wild symbols.
                foreach (XElement j in xmlNode.Descendants())
                {
                    switch (j.Name.ToString().ToLowerInvariant())
                    {
                        case "linewin":
                            try
                            {
                                string[] vals = j.Value.Split(',');
                                AddPossibleWin(vals);
                            }
                            catch (Exception er)
                            {
                                throw new BadStatsXML("win value exceptioned", er);
                            }
                            break;
                        case "wild":
                            _WildSymbols.AddRange(j.Value.ToCharArray());
                            break;
                    }
                }

                // At least one linewin element is required; this and any other failure is rethrown
                // wrapped in a BadStatsXML by the outer catch.
                if (_PossibleWins.Count == 0)
                {
                    throw new BadStatsXML("No Line wins defined");
                }
            }
            catch (Exception e)
            {throw new BadStatsXML("LinWinHandler xml error", e);}
        }

        public List<LineWin> GetPossibleWins()
        {
            // Returns a copy, so callers cannot change the handler's list through it.
            return new List<LineWin>(_PossibleWins);
        }
        /// <summary>
        /// Removes a distribution based win by position
        /// </summary>
        /// <param name="position">Position of win to remove</param>
        public void RemovePossibleWin(int position)
        {
            lock (this)
            {
                _PossibleWins.RemoveAt(position);
            }
        }

        /// <summary>
        /// Removes a distribution based win by entry
        /// </summary>
        /// <param name="win">Entry of win to remove</param>
        public void RemovePossibleWin(LineWin win)
        {
            lock (this)
            {
                _PossibleWins.Remove(win);
            }
        }

        /// <summary>
        /// Uses the winline class to check for possible wins.
        /// </summary>
        /// <param name="window">The current window to check against.</param>
        /// <returns>All the winning lines in the window.</returns>
        public override List<BaseWin> DetectWins(char[][] window)
        {
            List<BaseWin> detectedWins = new List<BaseWin>();
            // Without winlines the result is an empty list.
            if (_CurrentWinlines != null)
            {
                int[][] winlines = _CurrentWinlines.GetLines();
                int ii = winlines.Length;
                for (int i = 0; i < ii; i++)
                {
                    foreach (LineWin pay in _PossibleWins)
                    {
                        int val = CheckForWin(pay, window, winlines[i]);
                        if (val > 0)
                        {
                            // Data records the actual symbols, wilds included, from the first
                            // SymbolCount reels of the line.
                            char[] data = new char[pay.SymbolCount];
                            for (int j = 0; j < pay.SymbolCount; j++)
                            {
                                // window is indexed [reel][row], and the winline supplies the row
                                // for each reel.
                                data[j] = window[j][winlines[i][j]];
                            }
                            detectedWins.Add(new LineWin { SymbolCount = pay.SymbolCount, WinLine = i, Value = (Currency)val, Symbol = pay.Symbol, Data = data });

                            // Templates are sorted by descending value, so breaking here keeps the
                            // highest-valued match for this line.
                            break;
                        }
                    }
                }
            }
            return detectedWins;
        }

        private int CheckForWin(LineWin currentWinModel, char[][] window, int[] currentWinline)
        {
            // A WildMultValue of zero disables substitution, so wilds then break the line.
            bool hasWilds = currentWinModel.WildMultValue > 0.0f;
            foreach (List<bool> p in currentWinModel.WinPositions)
            {
                bool valid = true;
                float wildMul = 1.0f;
                for (int i = 0; i < p.Count; i++)
                {
                    if (p[i] && currentWinModel.Symbol != window[i][currentWinline[i]])
                    {
                        // Wild substitution sets the multiplier rather than multiplying it, so two
                        // wilds give the same factor as one.
                        if (_WildSymbols.Contains(window[i][currentWinline[i]]) && hasWilds)
                        {
                            wildMul = currentWinModel.WildMultValue;
                            continue;
                        }

                        valid = false;
                        break;

                    }
                }
                if (valid)
                {
                    // Example: symbol 'A', Value 10, WildMultValue 2, and a line reading A W A
                    // with W wild and all three reels marked gives 10 * 2 = 20; a line reading A A
                    // A gives 10. The multiplier is cast to long first, so only its whole part
                    // counts.
                    return (int)(currentWinModel.Value * (Currency)(long)wildMul);
                }
            }
            return 0;
        }

        public virtual void AddPossibleWin(string[] values)
        {
            LineWin lw = new LineWin
            {
                Symbol = Convert.ToChar(values[0][0]),
                Value = (Currency)int.Parse(values[1])
            };
            // values[2] is the wild multiplier, and each later field is one win-position pattern
            // passed to ParseWinPositions.
            for (int j = 2; j < values.Length; j++)
            {
                if (j == 2)
                {
                    lw.WildMultValue = int.Parse(values[2]);
                }
                else
                {
                    lw.ParseWinPositions(values[j]);
                }
            }

            _PossibleWins.Add(lw);

            // Re-sorting after each add keeps the descending order DetectWins relies on to stop at
            // the best match.
            _PossibleWins = _PossibleWins.OrderByDescending(a => (int) a.Value).ToList();
        }

        public virtual void AddPossibleWin(LineWin lw)
        {
            _PossibleWins.Add(lw);
            _PossibleWins = _PossibleWins.OrderByDescending(a => (int)a.Value).ToList();
        }

        /// <summary>
        /// Sets the winlines this wins handler uses.
        /// </summary>
        /// <param name="lines">The winlines to be used.</param>
        public virtual void SetWinlines(Winlines lines)
        {_CurrentWinlines = lines;}

        /// <summary>
        /// Adds a wild symbol to the currently handled symbols - requires valid XML. No error is thrown if wild symbol is already registered
        /// </summary>
        /// <param name="sym">The Symbol to be added</param>
        public void AddWildSymbol(char sym)
        { _WildSymbols.Add(sym); }
    }
#pragma warning restore CS0618 // Type or member is obsolete
}
