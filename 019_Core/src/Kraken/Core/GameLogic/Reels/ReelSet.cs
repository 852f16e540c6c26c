using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic.Reels.Controllers;
using Kraken.Core.GameLogic.Reels.WinLines;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.GameLogic.Reels
{
    /// <summary>
    /// Holds a set of reels
    /// </summary>
    public class ReelSet : GameObject, IAlphable
    {
        internal const string PARSEDPACKAGENAME = "ReelSet";

        private readonly List<string> _RegisteredXmlReels;

        private char[][] _LastTarget;

        private PipBar _LeftPipBar;

        private PipBar _RightPipBar;

        private WinLineContainer _WinLineContainer;

        /// <summary>
        /// The definition(s) of the reel symbol(s)
        /// </summary>
        protected readonly Dictionary<char,Symbol> _SymbolDefinitions = new Dictionary<char,Symbol>();

        /// <summary>
        /// Indicates if the reels are spinning
        /// </summary>
        protected bool _Spinning;

        private List<Reel> _Reels = new List<Reel>();

        private List<ReelController> _ReelControllers = new List<ReelController>();

        protected float _Alpha = 1f;

        /// <summary>
        /// Base Constructor
        /// </summary>
        public ReelSet(string uniqueName) : base(uniqueName)
        {
            Name = uniqueName;
        }

        /// <summary>
        /// Constructs a ReelSet from a XML definition
        /// </summary>
        /// <param name="node">the XML Node</param>
        /// <exception cref="ArgumentNullException">No Node passed to constructor</exception>
        /// <exception cref="BadLayoutXML">The XML Node has serious issues with it's format</exception>
        public ReelSet(XElement node):base(node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node), "node is null, building reelSet from xml failed");
            }

            var reelNodes = new List<XElement>();
            // Only the XML constructor creates this list; with the name-only constructor it stays
            // null, which Dispose checks for.
            _RegisteredXmlReels = new List<string>();
            foreach (var childNode in node.Elements())
            {
                switch (childNode.Name.ToString().ToLowerInvariant())
                {
                    case "position":
                        // This only checks that some attribute exists; if X or Y itself is absent,
                        // Attribute returns null and reading Value throws NullReferenceException.
                        if (!childNode.Attributes().Any()) throw new BadLayoutXML("Attributes missing on Position Node");
                        // Invariant culture makes "1.5" parse the same whatever the machine locale
                        // is.
                        X = float.Parse(childNode.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        Y = float.Parse(childNode.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "parentanchor":
                        // The anchor must be given as plain text; any child element inside it is
                        // rejected.
                        if (childNode.Descendants().Any()) throw new BadLayoutXML("Parent Node format not correct");
                        ParentAnchor = Anchor.GetAnchorByName(childNode.Value);
                        break;
                    case "offset":
                        if (!childNode.Attributes().Any()) throw new BadLayoutXML("Attributes missing on Offset Node");
                        XOffset = float.Parse(childNode.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        YOffset = float.Parse(childNode.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "reel":
                        reelNodes.Add(childNode);
                        break;
                    case "reelspincontroller":
                        _ReelControllers.Add(new ReelSpinController(childNode));
                        break;
                    case "reeltumblecontroller":
                        _ReelControllers.Add(new ReelTumbleController(childNode));
                        break;
                    case "visible":
                        Visible = bool.Parse(childNode.Value);
                        break;
                    case "symbol":
                        var tempSymbol = new Symbol(childNode, null);
                        // Dictionary.Add throws ArgumentException when two symbol nodes share the
                        // same stats symbol, so each symbol in the XML must map to a distinct
                        // character.
                        _SymbolDefinitions.Add(tempSymbol.GetStatsSymbol(), tempSymbol);
                        break;
                }
            }

            for (var i = 0; i < reelNodes.Count; i++)
            {
                // Each reel node is registered under the set name plus its order among reel nodes,
                // e.g. "Main-0", "Main-1" for a set named "Main", and Dispose unregisters exactly
                // these keys.
                LayoutIo.RegisterLoadedNode(Name + "-" + i, reelNodes[i]);
                _RegisteredXmlReels.Add(Name + "-" + i);
            }

            // The whole set node is registered only when no node is registered under this name
            // yet, so an existing registration is kept.
            if (!LayoutIo.IsXMLNodeRegistered(Name)) LayoutIo.RegisterLoadedNode(Name, node);
            Logger.LogDebug("ReelSet Created using xml");
        }




        public virtual float Alpha
        {
            get{return _Alpha;}
            set
            {
                _Alpha = value;
                foreach (var reel in _Reels) 
                {
                    // Alpha reaches the reels and pip bars but not the win line container.
                    reel.Alpha = value; 
                }
                if (_LeftPipBar!= null) _LeftPipBar.Alpha = value;
                if (_RightPipBar != null) _RightPipBar.Alpha = value;
            }
        }

        /// <summary>
        /// The symbol(s) definition for this reel set
        /// </summary>
        public Dictionary<char, Symbol> SymbolDefinitions
        {
            get { return _SymbolDefinitions; }
        }

        /// <summary>
        /// Get a reel from the set from an index
        /// This is not thread safe, ensure that the list is stable with controller
        /// </summary>
        /// <param name="i">the id of the reel to return</param>
        /// <returns></returns>
        public Reel this[int i]
        {
            get
            {
                return _Reels[i];
            }
        }

        /// <summary>
        /// Get and set the Z of all reels in this set, Also adjusts the Z of linked components,
        /// Get and sets will return the highest reel Z
        /// </summary>
        public override int Z
        {
            get
            {
                // DefaultIfEmpty makes an empty reel list report 0 instead of Max throwing on an
                // empty sequence.
                return (_Reels.Select(reel => reel.GetZ())).DefaultIfEmpty().Max();
            }
            set
            {
                foreach (var reel in _Reels)
                {
                    reel.SetZ(value);
                }
                foreach (var reel in _Reels)
                {
                    reel.SetZ(value);
                }
                // The win line container is kept one layer above the reels, e.g. Z = 10 puts it at
                // 11.
                if(_WinLineContainer != null) _WinLineContainer.Z = value +1;
            }
        }
        /// <summary>
        /// Sets the string window for all reels in this set
        /// </summary>
        /// <param name="window">the new window(s) for the reels, goes Reel1 -> ReelN</param>
        /// <param name="limitWindow">Automatically limits the number of symbols on the reels to the window size, default true</param>
        public virtual void SetWindow(char[][] window, bool limitWindow = true)
        {
            // The window drives the loop: more rows than reels throws ArgumentOutOfRangeException,
            // and fewer rows leaves the remaining reels unchanged.
            for (var i = 0; i < window.Length; i++)
            {
                _Reels[i].SetReel(window[i], limitWindow);
            }
        }

        /// <summary>
        /// Main init function, can be overridden by the sub-classes
        /// </summary>
        public virtual void Init()
        {
            // Assigning the property to itself runs the setter, pushing the set's current
            // visibility down to the reels and pip bars.
            Visible = Visible;
        }

        /// <summary>
        /// Pretty self explanatory, if all Reels and in this ReelSets are spinning.
        /// </summary>
        /// <returns>is this ReelSet spinning</returns>
        public virtual bool IsSpinning()
        {
            return _Spinning;
        }

        /// <inheritdoc />
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (_Reels != null)
            {
                foreach (var reels in _Reels)
                {
                    reels.Update(timeSinceLastUpdate);
                }
            }

            if (_ReelControllers != null)
            {
                foreach (var controller in _ReelControllers)
                {
                    controller.Update(timeSinceLastUpdate);
                }
            }

            // The check runs after the reels and controllers have updated, so a reel that stops
            // this frame ends the spin in the same frame. The spin ends only when every reel is
            // STOPPED.
            if (!_Spinning || _Reels == null || _Reels.Any(r => r.CurrentState != Reel.SpinState.STOPPED)) return;
            // SpinningEnd runs before the flag is cleared, so inside it IsSpinning is still true
            // and a Spin call made from there is ignored.
            SpinningEnd();
            _Spinning = false;
        }

        /// <summary>
        /// virtual function to be overridden, called when this ReelSet has finished spinning
        /// </summary>
        public virtual void SpinningEnd()
        {
            //nothing here for now
        }

        /// <summary>
        /// Tells the reels to begin slowing to a stop
        /// </summary>
        public virtual void StopReels()
        {
            foreach (var reel in _Reels)
            {
                reel.StopSpin();
            }
        }

        public virtual char[][] GetLastTarget() { return _LastTarget; }

        public virtual void Spin(char[][] targetWindow)
        {
            // A new spin is ignored while one is running, so the stored target stays the one the
            // reels are heading to.
            if (IsSpinning()) return;
            // The array is kept by reference; changing it after the call changes what
            // GetLastTarget returns.
            _LastTarget = targetWindow;
            _Spinning = true;

            // targetWindow needs at least one row per reel, otherwise indexing throws.
            for (var i = 0; i < _Reels.Count; i++)
            {
                _Reels[i].Spin(targetWindow[i]);
            }
        }

        public virtual WinLineContainer GetWinLineContainer()
        {
            return _WinLineContainer;
        }

        public void SetWinLineContainer(WinLineContainer newContainer)
        {
            _WinLineContainer = newContainer;
            // Z here is the highest reel Z, or 0 with no reels. Passing null throws on this line.
            _WinLineContainer.Z = Z + 1; //always above the reel set, and policy no clip is on
        }

        public virtual void HighlightPips(List<int> pipsToHighlight)
        {
            _LeftPipBar?.HighlightPips(pipsToHighlight);
            _RightPipBar?.HighlightPips(pipsToHighlight);
        }

        public virtual void ResetPipHighlights()
        {
            _LeftPipBar?.ResetPipHighlights();
            _RightPipBar?.ResetPipHighlights();
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if (_Reels != null)
                {
                    foreach (var reel in _Reels)
                    {
                        reel.Visible = value;
                    }
                }

                if (_LeftPipBar != null)
                {
                    _LeftPipBar.Visible = value;
                }

                if (_RightPipBar != null)
                {
                    _RightPipBar.Visible = value;
                }

                // Children are updated first and the base state last.
                base.Visible = value;
            }
        }

        public Reel[] GetReels()
        {
            // The array is new, but the reels in it are the same instances the set uses.
            return _Reels.ToArray();
        }

        /// <summary>
        /// Sets the symbol highlight state
        /// </summary>
        /// <param name="symbolsToHighlight">the state of each symbol in the window, goes Reel1 -> ReelN</param>
        /// <param name="dimOthers">dims all symbols in the window, that are not highlighted</param>
        /// <param name="dimOutsideOfWindow">dims all symbols that are outside of the currently visible window</param>
        /// <param name="dimVal">the amount of dimming, with 0 being no dimming and 1 being no color to the symbol at all</param>
        public virtual void SetSymbolHighlight(bool[][] symbolsToHighlight, bool dimOthers = true, bool dimOutsideOfWindow = true, float dimVal = 0.4f)
        {
            // Locking on the instance serializes this with the other locked members that change
            // reels or pip bars.
            lock (this)
            {
                if (dimOutsideOfWindow)
                {//dim all symbols outside of the window
                    foreach (
                        var nonWindowSymbol in 
                        _Reels.SelectMany(reel => reel.GetNonWindowSymbols()))
                    {
                        nonWindowSymbol.DimStart(dimVal);
                    }
                }

                // symbolsToHighlight[i][j] is window position j on reel i, so each row must not be
                // longer than that reel's window.
                for (var i = 0; i < symbolsToHighlight.Length; i++)
                {
                    for (var j = 0; j < symbolsToHighlight[i].Length; j++)
                    {
                        if (symbolsToHighlight[i][j])
                        {
                            _Reels[i].GetSymbolAtPosition(j).HighlightStart();
                        }
                        else if(dimOthers)
                        {
                            _Reels[i].GetSymbolAtPosition(j).DimStart(dimVal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops all Symbol Dims and Highlights
        /// </summary>
        public virtual void StopSymbolHighlight()
        {
            lock (this)
            {
                // Symbols outside the window are only ever dimmed here, never highlighted, so only
                // their dim is stopped.
                foreach (
                    var symbolToStop in
                    _Reels.SelectMany(reel => reel.GetNonWindowSymbols())
                        .Where(sym => sym.IsDimmed()))
                {
                    symbolToStop.DimStop();
                }

                foreach (var symbol in _Reels.SelectMany(reel => reel.GetWindowSymbols()))
                {
                    if (symbol.IsDimmed())
                        symbol.DimStop();
                    if (symbol.IsHighlighted())
                        symbol.HighlightStop();
                }
            }
        }

        public override void SetPosition(float x, float y)
        {
            // The win line container follows the set so lines stay aligned with the reels.
            _WinLineContainer?.SetPosition(x,y);
            base.SetPosition(x, y);
        }

        public PipBar GetLeftPipBar()
        {
            lock (this)
            {
                return _LeftPipBar;
            }
        }

        public PipBar GetRightPipBar()
        {
            lock (this)
            {
                return _RightPipBar;
            }
        }

        public void SetLeftPipBar(PipBar newPipbar)
        {
            lock (this)
            {
                _LeftPipBar = newPipbar;
            }
        }

        public void SetRightPipBar(PipBar newPipbar)
        {
            lock (this)
            {
                _RightPipBar = newPipbar;
            }
        }

        public virtual void SetReels(Reel[] newReels, bool disposeOfOld = true)
        {
            lock (this)
            {
                // _Reels is null only after Dispose, so this makes the call a no-op on a disposed
                // set.
                if (_Reels == null)
                {
                    return;
                }

                // With disposeOfOld false the old reels are dropped from the set but stay alive,
                // and the caller owns them.
                if (disposeOfOld)
                {
                    foreach (var currentReel in _Reels)
                    {
                        currentReel.Dispose();
                    }
                }
                _Reels.Clear();

                // New reels go through AddReel so a subclass override sees every one of them.
                foreach (var currentReel in newReels)
                {
                    AddReel(currentReel);
                }
            }
        }

        public virtual void AddReel(Reel newReel)
        {
            lock (this)
            {
                _Reels.Add(newReel);
            }
        }

        public ReelController GetReelController(string name)
        {
            // Returns null when no controller has this name, and the first match when several do.
            return _ReelControllers.FirstOrDefault(s => s.Name == name);
        }

        public ReelController[] GetReelControllers()
        {
            return _ReelControllers.ToArray();
        }

        public virtual void AddReelController(ReelController controller)
        {
            // A controller whose name is already present is silently ignored and the first one is
            // kept. Controllers read from XML are added without this check.
            if (_ReelControllers.FirstOrDefault(s => s.Name == controller.Name) == null)
            {
                _ReelControllers.Add(controller);
            }
        }

        /// <summary>
        /// Gets a reel from this set. This function is not thread safe, ensure the list is stable with controller
        /// </summary>
        /// <param name="id">the id of the reel (starting at 0)</param>
        /// <returns>the reel referenced by the id</returns>
        public Reel GetReel(int id)
        {
            lock (this)
            {
                return _Reels[id];
            }
        }


        /// <summary>
        /// Converts a XML node to a Packed up object 
        /// </summary>
        /// <param name="node">the XML to convert</param>
        /// <returns></returns>
        public static new ParsedPackage XMLToParsedPackage(XElement node)
        {
            // Declared new because static methods cannot be overridden; it hides the GameObject
            // version and builds on its result.
            var start = GameObject.XMLToParsedPackage(node);
            var values = new List<Tuple<string, object>>();

            foreach (var childNode in node.Elements())
            {
                switch (childNode.Name.ToString().ToLowerInvariant())
                {
                    case "reel":
                        // Only reel and symbol children are packed, under the keys "Reel" and
                        // "Sym"; position, anchor and other nodes come from the base package.
                        values.Add(new Tuple<string, object>("Reel",Reel.XMLToParsedPackage(childNode).ToPacket()));
                        break;
                    case "symbol":
                        values.Add(new Tuple<string, object>("Sym",ParsedObject.XMLToParsedPackage(childNode).ToPacket()));
                        break;
                }
            }

            start.Type = PARSEDPACKAGENAME;
            start.Values.AddRange(values);
            return start;
        }


        public override void Dispose()
        {
            for (var i = 0; i < _Reels.Count; i++)
            {
                _Reels[i].Dispose();
                _Reels[i] = null;
            }
            // Once null, Update and Visible skip the reels and SetReels returns early.
            _Reels = null;

            for (var i = 0; i < _ReelControllers.Count; i++)
            {
                _ReelControllers[i].Dispose();
                _ReelControllers[i] = null;
            }
            _ReelControllers = null;


            if (_LeftPipBar != null)
            {
                _LeftPipBar.Dispose();
                _LeftPipBar = null;
            }

            if (_RightPipBar != null)
            {
                _RightPipBar.Dispose();
                _RightPipBar = null;
            }

            if (_WinLineContainer != null)
            {
                _WinLineContainer.Dispose();
                _WinLineContainer = null;
            }

            // The symbol definitions were created by this set from XML, so the set disposes them.
            if (_SymbolDefinitions.Count > 0)
            {
                foreach(var symbol in _SymbolDefinitions.Values)symbol.Dispose();
                _SymbolDefinitions.Clear();
            }

            if(_RegisteredXmlReels != null)
            {
                // Removes the per-reel registrations added by the XML constructor so the names can
                // be registered again.
                foreach (var reelNode in _RegisteredXmlReels) LayoutIo.UnRegisterLoadedNode(reelNode);
                _RegisteredXmlReels.Clear();
            }

            if(_ReelControllers != null)
            {
                foreach (var controller in _ReelControllers) controller.Dispose();
                _ReelControllers.Clear();
            }

            base.Dispose();

        }
    }
}
