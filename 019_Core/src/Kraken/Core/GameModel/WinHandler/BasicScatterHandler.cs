/*
 * Detects scatter wins by counting every symbol across the whole window, regardless of position,
 * and paying any configured entry whose symbol count matches exactly. There are two kinds of
 * entry. Distribution wins draw their value at random from a Distribution, while feature wins have
 * zero value and carry a name and a data object such as a free spin count. Entries come from XML
 * in the constructor or are added and removed at runtime, and these operations all lock on the
 * handler so DetectWins sees a consistent list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameModel.Wins;
using Kraken.Core.Platform;
#pragma warning disable CS0618 // Type or member is obsolete
namespace Kraken.Core.GameModel.WinHandler
{
    public class BasicScatterHandler : BaseWinHandler
    {
        /// <summary>
        /// Each tuple holds symbol, required count, feature name and feature data.
        /// </summary>
        protected List<Tuple<char, int, string, object>> _PossibleWinFeature = new List<Tuple<char, int, string, object>>();
        /// <summary>
        /// Each tuple holds symbol, required count, distribution name and the Distribution the
        /// value is drawn from.
        /// </summary>
        protected List<Tuple<char, int, string, Distribution>> _PossibleWinFromDistribution = new List<Tuple<char, int, string, Distribution>>();

        public List<Tuple<char,int,string,Distribution>> PossibleWinFromDistribution { get => _PossibleWinFromDistribution; set => _PossibleWinFromDistribution = value; }
        public List<Tuple<char,int,string,object>> PossibleWinFeature { get => _PossibleWinFeature; set => _PossibleWinFeature = value; }
        
        public BasicScatterHandler(string name) : base(name) { }
        internal BasicScatterHandler(XElement xmlNode, GameModel parentGameModel) : base(xmlNode)
        {
            // Assigned before parsing because AddPossibleDistributionWin looks distributions up
            // through the parent game model.
            _ParentGameModel = parentGameModel;
            if (xmlNode == null)
            {
                throw new ArgumentNullException(nameof(xmlNode));
            }

            foreach (XElement j in xmlNode.Descendants())
            {
                switch (j.Name.ToString().ToLowerInvariant())
                {
                    case "distributionwin":
                        try
                        {
                            // Element text is "symbol,count,distribution", e.g. "S,3,name" gives
                            // symbol 'S' and count 3; only the first character of the symbol field
                            // is used.
                            string[] vals = j.Value.Split(',');
                            AddPossibleDistributionWin(vals[0].ToCharArray()[0], int.Parse(vals[1]), vals[2]);
                        }
                        catch { throw new BadStatsXML(); }
                        break;

                    case "freespins":
                        try
                        {
                            // The values come from the first descendant of the freespins element,
                            // as "symbol,count,spins"; the spin count is stored as the feature
                            // data under the name FreeSpins.
                            string[] vals = j.Descendants().First().Value.Split(',');
                            AddPossibleFeatureWin(vals[0].ToCharArray()[0], int.Parse(vals[1]), "FreeSpins", int.Parse(vals[2]));
                        }
                        catch { throw new BadStatsXML(); }
                        break;
                }
            }
        }

        /// <summary>
        /// Used to add distribution wins at runtime
        /// </summary>
        /// <param name="symbol">Symbol count</param>
        /// <param name="count">Count of symbol</param>
        /// <param name="name">Name of distribution</param>
        public void AddPossibleDistributionWin(char symbol, int count, string name)
        {
            lock (this)
            {
                // The distribution is resolved by name when the entry is added, not when a win is
                // detected.
                _PossibleWinFromDistribution.Add(new Tuple<char, int, string, Distribution>(symbol, count, name, _ParentGameModel.GetDistribution(name)));
            }
        }

        /// <summary>
        /// Used to add distribution wins at runtime
        /// </summary>
        /// <param name="symbol">Symbol count</param>
        /// <param name="count">Count of symbol</param>
        /// <param name="name">Name of distribution</param>
        /// <param name="weights"> custom weights of the distribution</param>
        /// <param name="values"> the matching values of a distribution</param>
        public void AddPossibleDistributionWin(char symbol, int count, string name, int[] weights, int[] values)
        {
            lock (this)
            {
                Distribution d = new Distribution(values, weights, name);
                _PossibleWinFromDistribution.Add(new Tuple<char, int, string, Distribution>(symbol, count, name, d));
            }
        }

        /// <summary>
        /// Removes a distribution based win by position
        /// </summary>
        /// <param name="position">Position of win to remove</param>
        public void RemovePossibleDistributionWin(int position)
        {
            lock (this)
            {
                _PossibleWinFromDistribution.RemoveAt(position);
            }
        }
        public void RemovePossibleFeatureWin(int position)
        {
            lock (this)
            {
                _PossibleWinFeature.RemoveAt(position);
            }
        }

        public void AddPossibleFeatureWin(char symbol, int count, string name, object data)
        {
            lock (this)
            {
                _PossibleWinFeature.Add(new Tuple<char, int, string, object>(symbol, count, name, data));
            }
        }

        public override List<BaseWin> DetectWins(char[][] window)
        {
            lock (this)
            {
                if (window == null)
                {
                    return new List<BaseWin>();
                }

                Dictionary<char, int> counts = new Dictionary<char, int>();

                // Flattens all columns, so position is ignored: a window with 'S' on three
                // different reels gives counts['S'] == 3.
                foreach (char c in window.SelectMany(t => t))
                {
                    if (counts.ContainsKey(c))
                    {
                        counts[c]++;
                    }
                    else
                    {
                        counts.Add(c, 1);
                    }
                }

                // The count must equal the entry's count exactly, so an entry for 3 does not pay
                // on 4; one entry per count is needed to pay each. The value is read from the
                // distribution at a position chosen by the game model's GetRandom(0, width).
                List<BaseWin> detectedWins = _PossibleWinFromDistribution.Where(pay => counts.ContainsKey(pay.Item1)).Where(pay => counts[pay.Item1] == pay.Item2).Select(
                    pay => new ScatterWin
                    {
                        Symbol = pay.Item1,
                        SymbolCount = pay.Item2,
                        Value = ((Currency)pay.Item4.GetValueAtPosition(_ParentGameModel.GetRandom(0, pay.Item4.GetDistributionWidth())))
                    }).Cast<BaseWin>().ToList();

                // add possible normal wins
                detectedWins.AddRange(_PossibleWinFeature.Where(pay => counts.ContainsKey(pay.Item1))
                    .Where(pay => counts[pay.Item1] == pay.Item2).Select(
                        pay => new BaseWin
                        {
                            Symbol = pay.Item1,
                            SymbolCount = pay.Item2,
                            Value = (Currency)0,
                            Note = pay.Item3,
                            Data = pay.Item4
                        }).Cast<BaseWin>());
                // Distribution wins come first, then feature wins; one symbol can produce both.
                return detectedWins;
            }
        }
    }
}
#pragma warning restore CS0618 // Type or member is obsolete
