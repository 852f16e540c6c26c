/*
 * Holds a game's loaded definition (symbols, reel band sets, distributions, winline sets, pick
 * tables and win handlers) and turns a random spin into wins. LoadXML first parses files into a
 * static cache of elements keyed by reference name. The string constructor then builds a model
 * from a cached element, handing each child element to the matching type. A spin picks a random
 * window from a reel band set through GetSpinTarget, GetWins runs that window through every active
 * win handler, and the subclass's CalculateWins settles the combined list. Most instance members
 * throw once disposed, and the list accessors mostly lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Kraken.Core.Events;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.GameModel.PickTable;
using Kraken.Core.GameModel.Wins;
using Kraken.Core.GameModel.WinHandler;
using Kraken.Core.Platform;

namespace Kraken.Core.GameModel
{
    /// <summary>
    /// holds a figure of suitable reel band sets, pay tables from which wins could be calculated and player rewarded for.
    /// a subclass is then defined to use this model such and overriding as needs dictate
    /// </summary>
    public abstract class GameModel : ParsedObject
    {
        /// <summary>
        /// Cache of parsed GameModel elements shared by every instance and keyed by the
        /// referencename attribute. LoadXML fills it, the string constructor reads it, and the
        /// engine's OnExit event empties it.
        /// </summary>
        internal static readonly Dictionary<string, XElement> LoadedModels = new Dictionary<string, XElement>();
        protected readonly List<BaseWinHandler> _ActiveWinHandlers = new List<BaseWinHandler>();
        protected readonly List<ReelBandSet> _LoadedReelBandSets = new List<ReelBandSet>();
        protected readonly List<Winlines> _LoadedWinlineSets = new List<Winlines>();
        protected readonly List<PickTable.PickTable> _LoadedPickTables = new List<PickTable.PickTable>();

        /// <summary>
        /// One generator per model; GetRandom locks on it because System.Random is not thread-safe.
        /// </summary>
        private readonly Random _RND = new Random();
        /// <summary>
        /// Each entry pairs a symbol character with its info text, kept in the order they were read
        /// or registered.
        /// </summary>
        protected readonly List<Tuple<char, string>> _Symbols = new List<Tuple<char, string>>();
        private List<Distribution> _LoadedDistributions = new List<Distribution>();
        /// <summary>
        /// Window that GetWins falls back to when it is called without one.
        /// </summary>
        protected char[][] _LastTargetWindow = null;

        protected bool _PayAverageForDistribution = false;
        /// <summary>
        /// Cleared at the start of every GetWins call.
        /// </summary>
        public readonly StringBuilder Message = new StringBuilder();

        static GameModel()
        {
            // Defines the engine OnExit event if it is not yet registered, so the hook below has
            // an event to attach to; the hook then drops every cached model element on exit.
            if (!EventsService.IsEventRegistered(Kraken.Core.Events.Defined.GameCore.OnExit))
                EventsService.DefineEvent(Kraken.Core.Events.Defined.GameCore.OnExit, EventsService.EventType.ENGINE);

            EventsService.HookEvent(Kraken.Core.Events.Defined.GameCore.OnExit, data => { LoadedModels.Clear(); });
        }

        /// <summary>
        /// constructor with all required values 
        /// </summary>
        /// <param name="name">player friendly identifier</param>
        /// <param name="winHandelers">win handlers to be used</param>
        ///  <param name="distributions">defined distributions that will be used</param>
        /// <param name="reelBandSets">reelbandsets to be used </param>
        /// <param name="winlines">winline arrays that will be used with line win handlers.</param>
        protected GameModel(string name , IEnumerable<BaseWinHandler> winHandelers, IEnumerable<Distribution> distributions, IEnumerable<ReelBandSet> reelBandSets, IEnumerable<Winlines> winlines) : base(name)
        {
            Name = name;

            // Null collections are allowed and leave that list empty; items are copied into this
            // model's own lists, so later changes to the passed sequences do not reach the model.
            if (winHandelers != null)
                foreach (BaseWinHandler winHandler in winHandelers)
                    _ActiveWinHandlers.Add(winHandler);

            if (distributions != null)
                foreach (Distribution dist in distributions)
                    _LoadedDistributions.Add(dist);

            if (reelBandSets != null)
                foreach (ReelBandSet reelBand in reelBandSets)
                    _LoadedReelBandSets.Add(reelBand);

            if (winlines != null)
                foreach (Winlines winline in winlines)
                    _LoadedWinlineSets.Add(winline);
        }

        /// <summary>
        /// Builds from the element that LoadXML cached under this reference name, so LoadXML must
        /// have loaded that name first; an unknown name passes null on to the XML constructor.
        /// </summary>
        public GameModel(string xmlReferenceNamemodelName) : 
            this(LoadedModels.ContainsKey(xmlReferenceNamemodelName)
                ? LoadedModels[xmlReferenceNamemodelName]
                : null)
        {
        }

        internal GameModel(XElement currentNode) : base(currentNode)
        {
            // Starts at the first descendant and then moves through its following siblings, so
            // only one level of the document is read. Element names are matched case-insensitively
            // and unknown names are ignored.
            currentNode = currentNode.Descendants().First();

            while (currentNode != null)
            {
                switch (currentNode.Name.ToString().ToLowerInvariant())
                {
                    case "symbols":

                        // Each child holds "char,info"; for example "A,Ace" becomes ('A', "Ace")
                        // and "W" becomes ('W', ""). Only the first character of the first part is
                        // kept.
                        foreach (string[] splitStr in
                            currentNode.Elements().Cast<XElement>().Select(node => node.Value.Split(',')))
                            _Symbols.Add(new Tuple<char, string>(splitStr[0].ToCharArray()[0], (splitStr.Length > 1) ? splitStr[1] : ""));

                        break;
                    case "reelset":

                        ReelBandSet reelSet = new ReelBandSet(currentNode);

                        _LoadedReelBandSets.Add(reelSet);

                        break;
                    case "distribution":

                        Distribution distribution = new Distribution(currentNode);

                        _LoadedDistributions.Add(distribution);

                        break;
                    case "winlines":

                        Winlines winlines = new Winlines(currentNode);

                        _LoadedWinlineSets.Add(winlines);

                        break;
                    case "linewinhandler":

                        BaseWinHandler lwHandler = new LineWinsHandler(currentNode);

                        _ActiveWinHandlers.Add(lwHandler);

                        break;
                    case "basicscatterhandler":

                        // Unlike the line handler, the scatter handler receives this model.
                        BaseWinHandler sWinHandler = new BasicScatterHandler(currentNode, this);

                        _ActiveWinHandlers.Add(sWinHandler);

                        break;
                    case "picktable":
                        // When the check finds a match, loading stops with InvalidDataException
                        // instead of adding a second table.
                        if (!_LoadedPickTables.Where(s => s.Name == currentNode.Name).Any())
                            _LoadedPickTables.Add(new PickTable.PickTable(this, currentNode));
                        else
                            throw new InvalidDataException(string.Format("XML Pick Table :{0} is already loaded", currentNode.Name));

                        break;
                }

                // Comments between elements are skipped so the cast below sees the next element,
                // or null at the end, which ends the loop.
                var nextNode = currentNode.NextNode;

                // skip past comment like nodes
                while (nextNode is XComment)
                    nextNode = nextNode.NextNode;

                currentNode = (XElement)nextNode;
            }
        }

        /// <summary>
        /// Gets or sets the list of loaded distributions
        /// </summary>
        public List<Distribution> LoadedDistributions
        {
            get
            {
                if(_Disposed)
                    throw new IsDisposedException();

                return _LoadedDistributions;
            }
            // The setter replaces the whole list, and GetDistribution, Dispose and the register
            // methods then work on the new list.
            set
            {
                if (_Disposed)
                    throw new IsDisposedException();

                _LoadedDistributions = value;
            }
        }

        public abstract void Init();
        
        /// <summary>
        /// Disposes each owned child and empties its list before the base disposal. An object also
        /// registered with another model is disposed for that model too.
        /// </summary>
        public override void Dispose()
        {
            foreach (var winhandle in _ActiveWinHandlers)
                winhandle.Dispose();

            _ActiveWinHandlers.Clear();

            foreach (var reelbandset in _LoadedReelBandSets)
                reelbandset.Dispose();

            _LoadedReelBandSets.Clear();

            foreach (var winline in _LoadedWinlineSets)
                winline.Dispose();

            _LoadedWinlineSets.Clear();

            foreach (var ptable in _LoadedPickTables)
                ptable.Dispose();

            _LoadedPickTables.Clear();

            _Symbols.Clear();

            foreach (var dist in _LoadedDistributions)
                dist.Dispose();

            _LoadedDistributions.Clear();

            base.Dispose();
        }

        /// <summary>
        /// Returns the first set with a matching name, or null when none matches; later sets with
        /// the same name are never returned.
        /// </summary>
        public virtual ReelBandSet GetReelBandSet(string name)
        {
            if(_Disposed)
                throw new IsDisposedException();

            lock(this)
                foreach(ReelBandSet bandSet in _LoadedReelBandSets.Where(bandSet => bandSet.Name == name))
                    return bandSet;

            return null;
        }

        /// <summary>
        /// Returns a snapshot array, so callers can iterate it without holding the lock while
        /// registrations change the list.
        /// </summary>
        public virtual ReelBandSet[] GetAllReelBands()
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                return _LoadedReelBandSets.ToArray();
        }

        public virtual Tuple<char, string>[] GetAllSymbols()
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock (this)
                return _Symbols.ToArray();
        }

        public virtual Distribution[] GetAllDistributions()
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                return _LoadedDistributions.ToArray();
        }

        public virtual Winlines[] GetAllWinlineSets()
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                return _LoadedWinlineSets.ToArray();
        }

        public virtual BaseWinHandler[] GetAllWinHandlers()
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                return _ActiveWinHandlers.ToArray();
        }


        /// <summary>
        /// The same first-match-or-null lookup as GetReelBandSet, applied to distributions.
        /// </summary>
        public virtual Distribution GetDistribution(string name)
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                lock(this)
                    foreach(Distribution distribution in _LoadedDistributions.Where(distribution => distribution.Name == name))
                        return distribution;

            return null;
        }

        public virtual Winlines GetWinlineSet(string name)
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                lock(this)
                    foreach(Winlines wl in _LoadedWinlineSets.Where(wls => wls.Name == name))
                        return wl;

            return null;
        }

        public virtual BaseWinHandler GetWinHandler(string name)
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                lock(this)
                        foreach(BaseWinHandler win in _ActiveWinHandlers.Where(wh => wh.Name == name))
                            return win;

            return null;
        }

        /// <summary>
        /// Copies the handler list under the lock and runs DetectWins outside it, so a handler that
        /// registers or removes handlers does not change the collection being looped. Wins are
        /// collected in handler order and passed to CalculateWins.
        /// </summary>
        public virtual List<BaseWin> GetWins(char[][] window = null)
        {
            if (_Disposed)
                throw new IsDisposedException();

            // With no window given, the stored _LastTargetWindow is used.
            if (window == null)
                window = _LastTargetWindow;

            List<BaseWin> wins = new List<BaseWin>();
            List<BaseWinHandler> windHandlers;
            lock (this)
                windHandlers = new List<BaseWinHandler>(_ActiveWinHandlers);

            Message.Clear();
            foreach (BaseWinHandler winHandler in windHandlers)
                wins.AddRange(winHandler.DetectWins(window));

            return CalculateWins(wins);
        }

        /// <summary>
        /// Subclasses price, filter or combine the raw wins here, and its result is what GetWins
        /// returns.
        /// </summary>
        protected abstract List<BaseWin> CalculateWins(List<BaseWin> winsFoundByHandlers);

        /// <summary>
        /// Uses the default 5-wide, 3-high window of CalculateSpinTarget while holding the instance
        /// lock.
        /// </summary>
        public virtual char[][] GetSpinTarget(ReelBandSet bandSet)
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock (this)
                return CalculateSpinTarget(bandSet);
        }

        public char[][] GetLastTargetWindow()
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock (this)
                return _LastTargetWindow;
        }

        public static string LoadXML(string filename, bool replace = false)
        {
            // Opens the file through the platform IO instance and passes the stream to the stream
            // overload.
            return LoadXML(SystemTypes.IOInstance.Open(filename), replace);
        }

        public static string LoadXML(Byte[] file, bool replace = false)
        {
            // Wraps the bytes in a memory stream and passes it to the stream overload.
            return LoadXML(new MemoryStream(file), replace);
        }

        public static string LoadXML(Stream s, bool replace = false)
        {
            using (s)
            {
                XDocument gameModelXML = XDocument.Load(s);

                s.Dispose();

                // The first descendant of the document is its root element, which is registered
                // only when its name is exactly GameModel, compared case-sensitively.
                for (XElement currentNode = gameModelXML.Descendants().First(); currentNode != null; currentNode = (XElement)currentNode.NextNode)
                    if (currentNode.Name.ToString().Equals("GameModel"))
                    {
                        // Stays empty when the element has no referencename attribute, so all such
                        // models share the empty key.
                        string referenceName = "";

                        if (currentNode.Attributes().Any())
                            foreach (XAttribute attrib in currentNode.Attributes())
                                switch (attrib.Name.ToString().ToLowerInvariant())
                                {
                                    case "referencename":
                                        referenceName = attrib.Value;
                                        break;
                                }

                        // For a name that is already cached, replace swaps in the new element.
                        // Otherwise the new file's child elements are appended to the cached one,
                        // so a model built later reads the definitions of both files.
                        if (LoadedModels.ContainsKey(referenceName))
                            if (replace)
                            {
                                LoadedModels.Remove(referenceName);
                                LoadedModels.Add(referenceName, currentNode);
                            }
                            else
                                for (XElement cn = currentNode.Elements().First(); cn != null; cn = (XElement)cn.NextNode)
                                    LoadedModels[referenceName].Add(cn);
                        else
                            LoadedModels.Add(referenceName, currentNode);

                        // Returns after the first GameModel element; a null result means none was
                        // found.
                        return referenceName;
                    }
            }

            return null;
        }

        public static bool IsLoaded(string referenceName)
        {
            return LoadedModels.ContainsKey(referenceName);
        }

        public static string[] GetCurrentLoadedModelReferences()
        {
            return LoadedModels.Keys.ToArray();
        }

        /// <summary>
        /// gets a list of care represting symbols used to describe windows
        /// </summary>
        /// <returns></returns>
        public List<char> GetCurrentLoadedSymbols()
        {
            if (_Disposed)
                throw new IsDisposedException();

            // Returns only the characters, in list order; GetCurrentLoadedSymbolData returns the
            // full tuples.
            return _Symbols.Select(tuple => tuple.Item1).ToList();
        }

        public void RegisterSymbol(Tuple<char, string> symTuple)
        {
            if (_Disposed)
                throw new IsDisposedException();

            // Duplicates are not checked, so a character registered twice appears twice.
            _Symbols.Add(symTuple);
        }

        public void UnRegisterSymbol(int index)
        {
            if (_Disposed)
                throw new IsDisposedException();

            // Removes by list position and throws ArgumentOutOfRangeException for an index outside
            // the list.
            _Symbols.RemoveAt(index);
        }

        public void UnRegisterSymbol(char index)
        {
            if (_Disposed)
                throw new IsDisposedException();

            // Removes only the first tuple with this character; when there is none, FirstOrDefault
            // yields null and nothing is removed.
            _Symbols.Remove(_Symbols.FirstOrDefault(a => a.Item1 == index));
        }

        /// <summary>
        /// gets all loaded symbol data. enumarating tuples of symbol :symbol enumartion, symmbol info
        /// </summary>
        /// <returns></returns>
        public List<Tuple<char, string>> GetCurrentLoadedSymbolData()
        {
            if (_Disposed)
                throw new IsDisposedException();

            // Returns a new list, so adding to or removing from it leaves the model's symbols
            // unchanged; the tuples themselves are immutable.
            return _Symbols.ToList();
        }

        public virtual void RegisterWinHandler(BaseWinHandler handler)
        {
            if (_Disposed)
                throw new IsDisposedException();

            // Duplicates are not checked; a handler added twice runs twice in GetWins and its wins
            // appear twice.
            lock(this)
                _ActiveWinHandlers.Add(handler);
        }

        public virtual void UnRegisterWinHandler(BaseWinHandler handler)
        {
            if (_Disposed)
                throw new IsDisposedException();

            // Null is ignored; otherwise only the first equal entry is removed.
            if (handler == null)
                return;

            lock(this)
                _ActiveWinHandlers.Remove(handler);
        }

        public virtual void RegisterReelBandSet(ReelBandSet reelSet)
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                _LoadedReelBandSets.Add(reelSet);
        }

        public virtual void UnRegisterReelBandSet(ReelBandSet reelSet)
        {
            if (_Disposed)
                throw new IsDisposedException();

            if (reelSet == null)
                return;

            lock(this)
                _LoadedReelBandSets.Remove(reelSet);
        }

        public virtual void RegisterDistribution(Distribution dist)
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                _LoadedDistributions.Add(dist);
        }

        public virtual void UnRegisterDistribution(Distribution dist)
        {
            if (_Disposed)
                throw new IsDisposedException();

            if (dist == null)
                return;

            lock(this)
                _LoadedDistributions.Remove(dist);
        }

        public virtual void RegisterWinlinesSet(Winlines wl)
        {
            if (_Disposed)
                throw new IsDisposedException();

            lock(this)
                _LoadedWinlineSets.Add(wl);
        }

        public virtual void UnRegisterWinlinesSet(Winlines wl)
        {
            if (_Disposed)
                throw new IsDisposedException();

            if (wl == null)
                return;

            lock(this)
                _LoadedWinlineSets.Remove(wl);
        }


        /// <summary>
        /// Builds a window indexed [reel][row]. For each reel r it takes real band r, picks a
        /// random start and reads reelHeight symbols downward, wrapping at the end. For example,
        /// band "ABCDE" with start 3 and height 3 gives D, E, A. The set needs at least reelWidth
        /// real bands, or GetRealBand throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual char[][] CalculateSpinTarget(ReelBandSet bandSet, int reelWidth = 5, int reelHeight = 3)
        {
            if (_Disposed)
                throw new IsDisposedException();

            string[] finalTarget = new string[reelWidth];

            for (int r = 0; r < reelWidth; r++)
            {
                string band = bandSet.GetRealBand(r).ToString();

                finalTarget[r] = "";

                // The upper bound is exclusive, so the start can be any index of the band.
                int pos = GetRandom(0, band.Length);

                for (int s = 0; s < reelHeight; s++)
                    finalTarget[r] += band.ToCharArray()[(pos + s) % band.Length];
            }

            char[][] target = new char[reelWidth][];

            for (int h = 0; h < reelWidth; h++)
                target[h] = finalTarget[h].ToCharArray();

            return target;
        }


        /// <summary>
        /// gets a defined table of individually weighted symbols applicable to the current model from it's string name. 
        /// If the table is undefined it returns null.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public virtual PickTable.PickTable GetPickTable(String tableName)
        {
            if (_Disposed)
                throw new IsDisposedException();

            // Returns null when no table has this name.
            return _LoadedPickTables.Find(ptble => ptble.Name == tableName);
        }


        public virtual int GetRandom(int max)
        {
            if (_Disposed)
                throw new IsDisposedException();

            // The result is in [0, max); Random.Next throws ArgumentOutOfRangeException for a
            // negative max.
            lock(_RND)
                return _RND.Next(max);
        }

        public virtual int GetRandom(int min, int max)
        {
            if (_Disposed)
                throw new IsDisposedException();

            // The result is in [min, max), or equals min when the two are equal.
            lock(_RND)
                return _RND.Next(min, max);
        }
    }
}
