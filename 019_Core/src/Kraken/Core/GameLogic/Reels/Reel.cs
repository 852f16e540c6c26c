namespace Kraken.Core.GameLogic.Reels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.ErrorManagement;
    using Kraken.Core.ErrorManagement.Exceptions;
    using Kraken.Core.GameLogic.Reels.Controllers;
    using Kraken.Core.GameModel;
    using Kraken.Core.Interfaces;
    using Kraken.Core.Layout;

    using OpenTK;

    /// <summary>
    ///  Wrapper for a single reel.
    ///  Note that this does not handle visibility of the symbols, just the position of them
    /// </summary>
    public class Reel : GameObject,IAlphable
    {

        /// <summary>
        ///  States for the self-update thread of Reel. These are used by the control thread on the reel.
        /// </summary>
        public enum SpinState
        {
            /// <summary>
            /// Not Spinning - not progressing symbols
            /// </summary>
            STOPPED,

            /// <summary>
            /// Waiting - this is a generic delay state for the spin, it creates a delay which is not counted into the duration.
            /// This state should not be relied on to last x milliseconds or seconds, you should use pre-spin start due to later implementations having to stretch out
            /// pre-spinstart without affecting spin duration.
            /// </summary>
            PRESPINSTART,

            /// <summary>
            /// Reel is spinning up - increase symbol acceleration towards max acceleration
            /// </summary>
            SPINSTART,

            /// <summary>
            /// Reel is spinning. Symbol speed equals constant.
            /// </summary>
            SPIN,

            /// <summary>
            /// Reel is stopping. Symbol acceleration decreases towards 0
            /// </summary>
            SPINEND,

            /// <summary>
            /// Reel is bouncing. Symbol update is the same as spinend.
            /// </summary>
            POSTSPIN

        }

        /// <summary>
        /// This type tag is written to every package produced by XMLToParsedPackage.
        /// </summary>
        internal const string PARSEDPACKAGENAME = "Reel";

        /// <summary>
        /// One instance is shared by all reels, so reels preloaded in quick succession draw
        /// different start positions.
        /// </summary>
        protected static readonly Random _RND = new Random();
        /// <summary>
        /// This is static, so fast play applies to every reel at once.
        /// </summary>
        protected static bool _FastPlay = false;

        protected readonly Dictionary<char, Symbol> _SymbolDefinitions = new Dictionary<char, Symbol>();

        protected readonly double _SymbolHeight = 200d;

        /// <summary>
        /// The current alpha of the reel, applied to all of its symbols.
        /// </summary>
        protected float _Alpha = 1;

        private float _SpinStartDelayMs;
        private ReelController _ReelController = null;

        /// <summary>
        /// The definitive symbol array of this reel. This does not take into account symbol visibility, so in the 5x3 case, we would have 7 symbols
        /// in each of the 5 arrays, using the second-fourth in each array as our actual visible symbols.
        /// The reason for the random padding (7 instead of 3) is because no reel will look the same way when starting or ending.
        /// To use your symbols, we update the position of the symbol to reflect their place and we disable visibility on the 1st and last symbols.
        /// The symbol index is not reset per reel spin, instead we update the symbols to reflect their new place. This is because updating symbol position causes it to animate where it should be.
        /// Resetting the position would cause all symbols to simply disappear and re-appear.
        /// </summary>
        protected readonly Symbol[] _Symbols;
        protected readonly int _TotalSymbols;
        protected readonly int _WindowHeight;

        /// <summary>
        /// The offset of the reels to display. This is what sets up the padded symbols so they're in the right positions.
        /// </summary>
        protected double _ReelOffset = 0L; 

        /// <summary>
        /// Clipping rectangle height. Used during positioning updates to ensure the clipper still works.
        /// </summary>
        protected int _ClipRectHeight;

        /// <summary>
        /// The clipping rectangle width. Used during updates of positions
        /// </summary>
        protected int _ClipRectWidth;

        /// <summary>
        /// The clipping rectangle x offset. Used during updates of positions
        /// </summary>
        protected int _ClipRectX;

        /// <summary>
        /// The clipping rectangle y offset. Used during updates of positions
        /// </summary>
        protected int _ClipRectY;
        protected int _CurrentReelBandPosition = 0;
        protected TimeSpan _CurrentSpinDuration;

        /// <summary>
        /// The current state of the reel
        /// </summary>
        protected SpinState _CurrentSpinState = SpinState.STOPPED;

        /// <summary>
        /// Is the reel currently bouncing - used when the reel isn't visible to prevent bouncing reels from running.
        /// </summary>
        protected bool _IsBouncing = false;

        /// <summary>
        /// Has the reel's clipping rectangle been manually overridden rather than relying on the bounds
        /// </summary>
        protected bool _OverrideClipper = false;

        /// <summary>
        /// The reelband of the reel - this controls what array of symbols the reel can be populated with and therefore what symbols will be rendered upon it
        /// </summary>
        protected ReelBand _ReelBand;

        /// <summary>
        /// The bounding container for the reel. This allows the reel to easily know it's bounds based on the container.
        /// Used with the override clipper to manually set the bounds if it's wanted.
        /// </summary>
        protected Container _ReelContainer;

        /// <summary>
        /// The number that represents the identifier out of the whole. Nomally if we have 3 reels, we have reels with index 0, 1 and 2.
        /// </summary>
        protected readonly int _ReelIndex;

        /// <summary>
        /// This is the number of padding slots above the visible window.
        /// </summary>
        public readonly int TopSymbolsOffset;

        /// <summary>
        /// The symbol Y offset. This is used by all symbols to simply calculate their positions.
        /// </summary>
        internal readonly double ComputedSymbolYOffset;

        /// <summary>
        /// Spin resets this to zero at the start of each spin.
        /// </summary>
        internal TimeSpan CurrentRunTime;

        /// <summary>
        /// The target for the reel, as written by the outcome.
        /// </summary>
        protected char[] _TargetWindow = new char[0];

        /// <summary>
        /// Offset of the actual symbols to get to the window target.
        /// </summary>
        protected int _TargetWindowOffset = 0;

        /// <summary>
        /// The time elapsed since the spin was last started.
        /// </summary>
        protected TimeSpan _TimeSinceLastSpinStart;

        protected float _TopSymbolPadding;

        protected readonly List<Action<SpinState, Reel>> _StateChangeEvents; 

        public bool SkipSpin { get; set; }

        /// <summary>
        /// Used as a sync between the factory and the reel itself - this is to stop free spins being stopped mid-way by user input when the spin has to stop, but the inputs are allowed to send the out.
        /// </summary>
        public bool SpinLock { get; set; }

        public ReelSet ParentReelSet { get; protected set; }

        public ReelController ReelControllerRef
        {
            get
            {
                return this._ReelController;
            }
            set
            {
                // The first assignment has no previous controller. Later assignments unregister
                // from the old controller before the new one registers, so the reel moves rather
                // than joining both.
                this._ReelController?.RemoveReel(this);

                this._ReelController = value ?? throw new NullReelControllerException("Reelcontroller passed is null");

                this._ReelController.AddReel(this);
            }
        }

        public Container ReelContainer
        {
            get
            {
                return this._ReelContainer;
            }
            set
            {
                this._ReelContainer = value;
            }
        }

        public override int Z
        {
            get
            {
                return this._Z;
            }
            set
            {
                // Skipping unchanged values avoids a repositioning pass over every symbol.
                if (this._Z == value)
                {
                    return;
                }
                this._Z = value;
                this.UpdateSymbolPositions();
            }
        }

        public virtual float Alpha
        {
            get { return this._Alpha; }
            set
            {
                this._Alpha = value;
                foreach (Symbol sym in this._Symbols.Where(a => a != null))
                {
                    sym.Alpha = value;
                }
            }

        }

        public int WindowHeight
        {
            get
            {
                return this._WindowHeight;
            }
        }

        public int TotalSymbols
        {
            get
            {
                return this._TotalSymbols;
            }
        }

        public bool IsFastPlay
        {
            get
            {
                return Reel._FastPlay;
            }
        }

        public Reel( string uniqueName, int z, float symbolHeight, int reelIndex,
                    Container container, ReelSet parentReelSet, ReelController reelController, int windowHeight = 3, int totalSymbols = 7)
            : base(uniqueName, true, false)
        {
            // This runs before _Symbols is allocated, so the repositioning inside the Z setter
            // returns early and only stores the value.
            this.Z = z;
            this._SymbolHeight = symbolHeight;
            this._ReelIndex = reelIndex;
            this._WindowHeight = windowHeight;
            this._TotalSymbols = totalSymbols;
            this._Symbols = new Symbol[this._TotalSymbols];
            // The padding rows split around the window, truncated toward zero. With 7 total and 3
            // visible this gives 2, so slots 2 to 4 are the window. With 8 and 3 it gives (int)2.5
            // = 2, leaving one more padding row below than above.
            this.TopSymbolsOffset = (int)((this._TotalSymbols - this._WindowHeight) * 0.5f);
            // With a symbol height of 200 and an offset of 2 this is -400, which lifts slot 0 two
            // rows above the reel's Y so that slot 2 lands on the window top.
            this.ComputedSymbolYOffset = -(this.TopSymbolsOffset * this._SymbolHeight) + this._TopSymbolPadding;
            this.ParentReelSet = parentReelSet;
            this.ReelControllerRef = reelController;
            this._ReelContainer = container;
            // The container must be non-null; its size seeds the clip rectangle, and its top-left
            // anchor is the reel's parent.
            this._ClipRectWidth = (int)this._ReelContainer.Width;
            this._ClipRectHeight = (int)this._ReelContainer.Height;
            this.ParentAnchor = this._ReelContainer.TopLeftAnchor;
            this._StateChangeEvents = new List<Action<SpinState, Reel>>();
            // This is not an override, so the clip origin is taken from the reel position. No
            // symbols exist yet to receive it.
            this.UpdateClipperBounds();
            this.CurrentRunTime = TimeSpan.Zero;

        }

        protected Reel( string xmlReferenceName, ReelSet parentReelSet)
            :this(LayoutIo.GetLoadedNode(xmlReferenceName), parentReelSet)
        {
            
        }

        public Reel( XElement node, ReelSet parentReelSet) : base(node, true, false)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            // Tags are applied in document order. SpinStartDelaySeconds and SpinStartDelayMS write
            // the same field, so whichever comes later wins.
            foreach (XElement element in node.Elements())
            {
                switch (element.Name.ToString())
                {
                    case "Z":
                        {
                            // _Symbols is still null at this point, so the Z setter only stores
                            // the value.
                            this.Z = int.Parse(element.Value);
                        }
                        continue;
                    
                    case "SymbolHeight":
                        {
                            // Invariant culture makes "0.5" parse the same under any system
                            // locale.
                            this._SymbolHeight = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        }
                        continue;

                    case "ReelsetPositionID":
                        {
                            this._ReelIndex = int.Parse(element.Value);
                        }
                        continue;
                    
                    case "WindowHeight":
                        {
                            this._WindowHeight = int.Parse(element.Value);
                        }
                        continue;
                    
                    case "TotalSymbols":
                        {
                            this._TotalSymbols = int.Parse(element.Value);
                        }
                        continue;
                    
                    case "SpinStartDelaySeconds":
                        {
                            // Seconds are stored as milliseconds, e.g. 0.25 becomes 250.
                            this._SpinStartDelayMs = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat) * 1000;
                        }
                        continue;

                    case "AdditionalWindowYOffset":
                        {
                            this._TopSymbolPadding = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        }
                        continue;

                    case "SpinStartDelayMS":
                        {
                            this._SpinStartDelayMs = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        }
                        continue;

                    case "Container":
                        {
                            this._ReelContainer = Container.GetContainerByName(element.Value);
                        }
                        continue;

                    case "ReelController":
                        {
                            // This resolves through the parentReelSet argument, because
                            // ParentReelSet is not assigned until after the loop.
                            this.ReelControllerRef = parentReelSet.GetReelController(element.Value);
                        }
                        continue;
                    
                    // Unknown tags are logged and skipped rather than failing the load.
                    default:
                        {
                            Logger.Log(Logger.LogType.WARNING, "UnrecognisedXML Tag In Reel Definition");
                        }
                        continue;
                }
            }

            // Every reel needs a container, because its size and anchor are read right after this
            // check.
            if (this._ReelContainer == null)
            {
                throw new BadLayoutXML("A container must be specified!");
            }

            this.ParentAnchor = this._ReelContainer.TopLeftAnchor;
            this.ParentReelSet = parentReelSet;
            this._ClipRectWidth = (int)this._ReelContainer.Width;
            this._ClipRectHeight = (int)this._ReelContainer.Height;
            // The array is sized only after parsing, since TotalSymbols may come from the XML. The
            // tag has no default on this path, and PreloadReels reads _Symbols[0], so it must be
            // present and positive.
            this._Symbols = new Symbol[this._TotalSymbols];
            this.TopSymbolsOffset = (int)((this._TotalSymbols - this._WindowHeight) * 0.5f);
            // Top padding is left out here; UpdateSymbolPositions adds _TopSymbolPadding on every
            // position update.
            this.ComputedSymbolYOffset = -(this.TopSymbolsOffset * this._SymbolHeight);
            this.CurrentRunTime = TimeSpan.Zero;
            this._StateChangeEvents = new List<Action<SpinState,Reel>>();
            this.UpdateClipperBounds();
            Logger.LogDebug( "Reel " + this.Name + " Created using xml");

            // On this path no reelband or definitions exist yet, so this returns early. The slots
            // are filled by whichever of DefineSymbols or SetReelBand completes the setup.
            this.PreloadReels();
        }

        /// <summary>
        /// Used for debugging to post process any symbols as they're created
        /// </summary>
        /// <param name="sym">The symbol that was created</param>
        protected internal virtual void PostSymbolCreate(Symbol sym)
        {
            this.UpdateClipperBounds();
        }

        /// <summary>
        /// Gets the next symbol in the sequence of the reelband
        /// </summary>
        /// <param name="direction">The way we're travelling</param>
        /// <returns></returns>
        internal virtual Symbol GetNextSymbol(int direction)
        {
            // update the current position based on the way we're travelling.
            this._CurrentReelBandPosition += direction;

            // keep the position in the range of the reelband supplied
            this._CurrentReelBandPosition %= this._ReelBand.Length;

            // make sure that the character of the new symbol is defined in the symbol definitions.
            if (!this._SymbolDefinitions.ContainsKey(this._ReelBand[this._CurrentReelBandPosition]))
            {
                // A reelband character with no matching definition stops the fill here.
                throw new KeyNotFoundException("The symbol " + this._ReelBand[this._CurrentReelBandPosition] + " has not been defined in the reelband.");
            }

            return this._SymbolDefinitions[this._ReelBand[this._CurrentReelBandPosition]];
        }

        internal Symbol GetDefinedSymbol(char statsChar)
        {
            return this._SymbolDefinitions[statsChar];
        }

        /// <summary>
        /// Sets the target window for the reel. This is done at the start of the spin in this base cased.
        /// This is implemented here incase it's decided that targets can be defined without a spin being started, or to give the ability to define a target without starting for every symbol.
        /// </summary>
        /// <param name="targetWindow">The target window outcome</param>
        protected virtual void SetTargetWindow(char[] targetWindow)
        {
            this._TargetWindow = targetWindow;           
        }
        
        /// <summary>
        /// Gets the target window
        /// </summary>
        public virtual char[] GetTargetWindow()
        {
            return this._TargetWindow;
        }

        /// <summary>
        /// Gets the symbol at the supplied position.
        /// </summary>
        /// <param name="position">The position to get the symbol at</param>
        /// <param name="limitWindow">If the position should be limited to the window or all symbols</param>
        /// <returns>The symbol that is in the supplied position</returns>
        public virtual Symbol GetSymbolAtPosition(int position, bool limitWindow = true)
        {
            if (!limitWindow)
            {
                return this._Symbols[position];
            }
            
            // Position 0 is the top visible row. With an offset of 2 it reads slot 2.
            return this._Symbols[this.TopSymbolsOffset + position];
        }

        /// <summary>
        /// Overrides setposition on the gameobject to update the symbols and positioning.
        /// </summary>
        /// <param name="x">The x position to set the reel to</param>
        /// <param name="y">The y position to set the reel to</param>
        public override void SetPosition( float x, float y)
        {
            base.SetPosition(x, y);
            this.UpdateSymbolPositions();
            this.UpdateClipperBounds();
        }

        /// <summary>
        ///  Updates the positions of the symbols. This takes into account the reel offset position. This must be called manually for symbol animations.
        /// </summary>
        protected virtual void UpdateSymbolPositions()
        {
            if (this._Symbols == null)
            {
                return;
            }
            for (int i = 0; i < this._Symbols.Length; i++)
            {
                if (this._Symbols[i] == null)
                {
                    continue;
                }

                // Updates based on the index of the symbol, it's height, it's height*amount of the reel offset, plus any padding.
                this._Symbols[i].UpdatePosition(new Vector2(this._X, this._Y + (float)(this._ReelOffset * this._SymbolHeight + this._SymbolHeight * i + this.ComputedSymbolYOffset + this._TopSymbolPadding)),this._Z);
            }
        }

        /// <summary>
        /// Update the clipper rectangle for the reel and it's child symbols. Used to recalculate the max x,y,height,width for the rectangle.
        /// </summary>
        public virtual void UpdateClipperBounds(bool overriding = false)
        {
           // Only an override freezes X and Y. Otherwise the clip origin follows the reel
           // position. Width and height are never recalculated here; they come from the container
           // or from OverrideClipperBounds.
           if (!this._OverrideClipper)
           {
                this._ClipRectX = (int)this._X;
                this._ClipRectY = (int)this._Y; 
            }

            if (this._Symbols == null)
            {
                return;
            }

            foreach (Symbol symbol in this._Symbols.Where(a => a != null))
            {
                symbol.UpdateClipperBounds(this._ClipRectX, this._ClipRectY, this._ClipRectWidth, this._ClipRectHeight);
            }
        }

        /// <summary>
        /// The method that starts a spin of the reel. This needs to be overriden to manipulate the symbols that were put into the reel.
        /// </summary>
        /// <param name="targetWindow">The array symbols that need to be symbols on the payline at the end of the spin.</param>
        public virtual void Spin( char[] targetWindow)
        {
            // A spin request is ignored unless the reel is fully stopped.
            if (this._CurrentSpinState != SpinState.STOPPED)
            {
                return;
            }

            this.SkipSpin = false;

            this.CurrentRunTime = TimeSpan.Zero;

            this.SetTargetWindow(targetWindow);

            // Fast play skips the pre-start, start and constant-speed phases. The state is written
            // directly, so registered state-change actions are not invoked for this transition.
            this._CurrentSpinState = Reel._FastPlay ? SpinState.SPINEND : SpinState.PRESPINSTART;
            this._TimeSinceLastSpinStart = TimeSpan.FromTicks(0);
        }

        /// <summary>
        /// Set the symbol definitions for this reel.
        /// </summary>
        /// <param name="definitions">The definitions to set</param>
        public virtual void DefineSymbols(Dictionary<char, Symbol> definitions)
        {
            this._SymbolDefinitions.Clear();

            foreach (KeyValuePair<char, Symbol> keyValuePair in definitions)
            {
                this._SymbolDefinitions.Add(keyValuePair.Key, keyValuePair.Value);
                // Definitions take the reel's current Z. A later Z change repositions slot symbols
                // but does not touch these definitions.
                keyValuePair.Value.SetZ(this._Z);
            }

            this.PreloadReels();
        }

        /// <summary>
        /// Set the reelband for the reel
        /// </summary>
        /// <param name="newReelBand">The new reelband that controls which symbols can be displayed on this reel.</param>
        public virtual void SetReelBand(ReelBand newReelBand)
        {
            this._ReelBand = newReelBand;
            this.PreloadReels();
        }

        /// <summary>
        /// Stop the reel by enabling the skip spin updater
        /// </summary>
        public virtual void StopSpin()
        {
            // This only raises the flag, and Spin clears it again. Stopping is left to whatever
            // reads SkipSpin.
            this.SkipSpin = true;
        }

        public virtual void SetReelbandPosition(int newposition)
        {
            // The value is not range-checked here. The next GetNextSymbol adds its direction and
            // then wraps by the band length.
            this._CurrentReelBandPosition = newposition;

        }

        /// <summary>
        /// Overrides the clipper bounds to a specific area. Useful for debugging or to have specific outcomes with masks
        /// </summary>
        /// <param name="x">The x value of the clipping rectangle</param>
        /// <param name="y">The y value of the clipping rect</param>
        /// <param name="width">The width of the clipping rectangle</param>
        /// <param name="height">The height of the clipping rectangle</param>
        public virtual void OverrideClipperBounds( int x, int y, int width, int height)
        {
            this._ClipRectX = x;
            this._ClipRectY = y;
            this._ClipRectWidth = width;
            this._ClipRectHeight = height;
            // The flag is set before the update so that UpdateClipperBounds keeps the supplied X
            // and Y instead of replacing them with the reel position.
            this._OverrideClipper = true;

            this.UpdateClipperBounds(true);
        }
        
        /// <summary>
        /// Reset the clipper bounds back to the bounding container.
        /// </summary>
        public void ResetClipperOverride()
        {
            this._OverrideClipper = false;
            // The size returns to the container's size, and the origin returns to the reel
            // position through UpdateClipperBounds.
            this._ClipRectWidth = (int)this._ReelContainer.Width;
            this._ClipRectHeight = (int)this._ReelContainer.Height;
            this.UpdateClipperBounds();
        }

        /// <summary>
        /// Sets the padding at the top - this is used to offset the symbols so they're in the correct place.
        /// </summary>
        /// <param name="padding">The padding to offset them by</param>
        public virtual void SetWindowTopPadding(float padding)
        {
            // This only stores the value. Symbols move on the next UpdateSymbolPositions, such as
            // from SetPosition or a Z change.
            this._TopSymbolPadding = padding;
        }

        public virtual SpinState CurrentState
        {
            get
            {
                return this._CurrentSpinState;
            }
        }

        public virtual void SetSpinState(SpinState state)
        {
            this._CurrentSpinState = state;
            // Actions run in registration order on the caller's thread. Adding or removing an
            // action from inside one changes the list during enumeration and throws.
            foreach (var stateaction in this._StateChangeEvents)
            {
                stateaction.Invoke(state, this);
            }
        }

        public void AddStateChangeAction( Action<SpinState, Reel> action )
        {
            this._StateChangeEvents.Add(action);
        }

        public void RemoveStateChangeAction(Action<SpinState,Reel> action)
        {
            this._StateChangeEvents.Remove(action);
        }

        /// <summary>
        /// Sets the visibility of the reel. We have to override this as disabling symbol 1 and 7 don't have an effect unless we do this - the visible bool in symbol is used for animations internally.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }

            set
            {
                // Symbols are updated before the base, because the first and last padding slots
                // otherwise keep their own visibility.
                foreach (Symbol symbol in this._Symbols.Where(a=>a!=null))
                {
                    symbol.Visible = value;
                }

                base.Visible = value;
            }
        }

        /// <summary>
        /// Settup the symbols based off the first element of each of the reelbands.
        /// </summary>
        protected void PreloadReels()
        {
            // don't run if already preloaded
            if (this._Symbols[0] != null)
            {
                return;
            }

            // don't run if not set up
            if (this._ReelBand == null || this._ReelBand.Length == 0)
            {
                return;
            }
            if (this._SymbolDefinitions == null || this._SymbolDefinitions.Count == 0)
            {
                return;
            }

            // set a random symbol point on the reelband
            this._CurrentReelBandPosition = _RND.Next(0, this._ReelBand.Length);

            // set this symbols into the array
            for (int i = 0; i < this._TotalSymbols; i++)
            {

                // Each slot gets a symbol made by Copy for this reel. Dispose disposes these slot
                // symbols, while the definitions are only cleared from the dictionary.
                this._Symbols[i] = this.GetDefinedSymbol(this.GetNextSymbol(1).GetStatsSymbol()).Copy(this);
            }

            // update our positions
            this.UpdateSymbolPositions();
            this.UpdateClipperBounds();
        }

        public virtual void SetReel( char[] symbols, bool limitWindow = true)
        {
            if (this._ReelBand == null || this._ReelBand.Length == 0)
            {
                return;
            }
            if (this._SymbolDefinitions == null || this._SymbolDefinitions.Count == 0)
            {
                return;
            }
            if (limitWindow)
            {
                if (symbols.Length != this._WindowHeight)
                {
                    throw new ArgumentException("The number of symbols given for the reel is wrong - there should be " + this._WindowHeight + " symbols");
                }
            }
            else if (symbols.Length != this._TotalSymbols)
            {
                throw new ArgumentException("The number of symbols given for the reel is wrong - there should be " + this._TotalSymbols + " symbols");
            }
            // set this symbols into the array
            for (int i = 0; i < symbols.Length; i++)
            {
                // In window mode, input row i goes to the visible slot, e.g. rows 0 to 2 map to
                // slots 2 to 4 when the offset is 2.
                int index = limitWindow ? i + this.TopSymbolsOffset : i;
                // The replaced symbol is disposed first. The target slot must already be filled,
                // which is why the guards above match those of PreloadReels.
                this._Symbols[index].Dispose();
                // Every character must exist in the definitions, otherwise the dictionary lookup
                // throws.
                this._Symbols[index] = this._SymbolDefinitions[symbols[i]].Copy( this);
                // This is set explicitly because the reel's Visible value reaches symbols only
                // when that property is assigned.
                this._Symbols[index].Visible = true;
                // used when overriding, mainly in master games
                this.PostSymbolCreate( this._Symbols[index]);
            }

            // update positions
            this.UpdateSymbolPositions();
            this.UpdateClipperBounds();
        }

        public List<Symbol> GetWindowSymbols()
        {
            lock (this)
            {
                List<Symbol> windowsymbols = new List<Symbol>();

                // Window slots are returned top first, from TopSymbolsOffset through
                // TopSymbolsOffset + WindowHeight - 1.
                for (int i = this.TopSymbolsOffset; i < this.TopSymbolsOffset + this._WindowHeight; i++)
                {
                    windowsymbols.Add(this._Symbols[i]);
                }

                return windowsymbols;
            }
        }

        public List<Symbol> GetNonWindowSymbols()
        {
            lock (this)
            {
                List<Symbol> notwindowsymbols = new List<Symbol>();

                for (int i = this.TopSymbolsOffset; i < this.TopSymbolsOffset + this._WindowHeight; i++)
                {
                    notwindowsymbols.Add(this._Symbols[i]);
                }

                List<Symbol> allsymbols = this._Symbols.ToList();

                foreach (Symbol sym in notwindowsymbols)
                {
                    // Removing each window symbol leaves the padding slots, e.g. slots 0, 1, 5 and
                    // 6 for 7 total and 3 visible.
                    allsymbols.Remove(sym);
                }

                return allsymbols;
            }
        }


        public Symbol[] GetAllSymbols()
        {
            lock (this)
            {
                // The live array is returned, so callers see and can alter the reel's slots. The
                // lock covers only the read of the reference.
                return this._Symbols;
            }
        }

        public double SymbolHeight()
        {
            return this._SymbolHeight;
        }

        public float TopSymPadding()
        {
            return this._TopSymbolPadding;
        }

        public virtual int GetReelsetPositionID()
        {
            lock (this)
            {
                return this._ReelIndex;
            }
        }

        public virtual float GetSpinStartDelayMs()
        {
            lock (this)
            {
                return this._SpinStartDelayMs;
            }
        }

        public virtual void SetSpinStartDelayMS(float value)
        {
            lock (this)
            {
                this._SpinStartDelayMs = value;
            }
        }

        public virtual void SetSpinStartDelayMS(TimeSpan value)
        {
            lock (this)
            {
                // For example, 1.5 seconds becomes 1500.
                this._SpinStartDelayMs = (float) value.TotalMilliseconds;
            }
        }

        public override void Dispose()
        {
            // Definitions are removed without being disposed. Only the slot symbols created for
            // this reel are disposed and nulled.
            this._SymbolDefinitions.Clear();
            if (this._Symbols != null)
            {
                for (int i = 0; i < this._Symbols.Length; i++)
                {
                    if (this._Symbols[i] != null)
                    {
                        this._Symbols[i].Dispose();
                    }
                    this._Symbols[i] = null;
                }
            }
            this._ReelBand = null;
            this._StateChangeEvents.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Overrides the update loop; the reel does nothing here.
        /// </summary>
        /// <param name="timeSinceLastUpdate">The time since last update - unused</param>
        public override void Update( TimeSpan timeSinceLastUpdate)
        {
        }

        public static new ParsedPackage XMLToParsedPackage( XElement node)
        {
            var package = GameObject.XMLToParsedPackage( node);

            var valueTuples = new List<Tuple<string,object>>();

            foreach (var element in node.Elements())
            {
                // Tag names are matched without regard to case here. Tags not listed are skipped
                // silently.
                switch(element.Name.ToString().ToLowerInvariant())
                {
                    case "targetspeed":
                        {
                            valueTuples.Add( new Tuple<string,object>( "SpS", float.Parse( element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;

                    case "symbolheight":
                        {
                            valueTuples.Add(new Tuple<string, object>("SymH", float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;

                    case "windowheight":
                        {
                            valueTuples.Add(new Tuple<string, object>("WinH", int.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;

                    case "reelsetpositionid":
                        {
                            valueTuples.Add(new Tuple<string, object>("RPID", int.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;

                    case "totalsymbols":
                        {
                            valueTuples.Add(new Tuple<string, object>("TotSym", int.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;

                    case "spinstartdelayseconds":
                        {
                            // This is stored in seconds, unconverted, under its own key.
                            valueTuples.Add(new Tuple<string, object>("SSDS", float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;

                    case "spinstartdelayms":
                        {
                            valueTuples.Add(new Tuple<string, object>("SSDMS", float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;

                    case "additionalwindowyoffset":
                        {
                            valueTuples.Add(new Tuple<string, object>("WinYOff", float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;

                    case "container":
                        {
                            valueTuples.Add(new Tuple<string, object>("Container", element.Value));
                        }
                        break;
                }
            }

            package.Type = PARSEDPACKAGENAME;

            package.Values.AddRange(valueTuples);

            return package;
        }

    }
}
