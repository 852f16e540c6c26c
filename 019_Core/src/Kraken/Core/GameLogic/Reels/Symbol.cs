using System;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using OpenTK;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.GameLogic.Reels
{
    /// <summary>
    /// Handles the graphic and state side of a symbol on the reel
    /// </summary>
    public class Symbol : ParsedObject, IAlphable, IRotatable, IScalable, IVisible
    {
        /// <summary>
        /// Called when a Symbol lands on a reel
        /// </summary>
        /// <param name="r">the reel which the symbol landed on</param>
        /// <param name="s">the actual symbol</param>
        public delegate void LandedOnReelDelegate(Reel r, Symbol s);

        /// <summary>
        /// The alignment correction for this symbol
        /// Since graphic alignment may change based on being utilized in functions
        /// this corrects it for x/y placements
        /// </summary>
        protected Vector2 _AlignmentOffset;

        /// <summary>
        /// Current graphic object
        /// </summary>
        protected Sprite _CurrentSprite;

        /// <summary>
        /// Is the sprite currently dimmed
        /// </summary>
        protected bool _Dimmed;

        /// <summary>
        /// Is the sprite currently highlighted
        /// </summary>
        protected bool _Highlighted;

        /// <summary>
        /// The parent reel of this symbol
        /// </summary>
        protected Reel _ParentReel;

        /// <summary>
        /// Symbol identifier for use with the statistics system
        /// </summary>
        protected char _StatsSymbol;

        /// <summary>
        /// The base colour of the sprite
        /// </summary>
        protected Colour _GraphicColour = Colour.White;

        /// <summary>
        /// Base Constructor, parameterless
        /// </summary>
        [Preserve]
        public Symbol()
            : base("")
        {
           
        }

        /// <summary>
        /// Constructs a Symbol from XML
        /// </summary>
        /// <param name="node">the XML </param>
        /// <param name="parentReel">the parent reel</param>
        /// <exception cref="BadLayoutXML">the XML Node has issues with its format</exception>
        public Symbol(XElement node, Reel parentReel)
            : base(node)
        {
            lock (this)
            {
                _ParentReel = parentReel;
                foreach (var childNode in node.Elements())
                {
                    // Element names are matched case-insensitively, so "StatsSymbol" and
                    // "statssymbol" both parse.
                    switch (childNode.Name.ToString().ToLowerInvariant())
                    {
                        case "statssymbol":
                            // Only the first character is kept. An empty element throws
                            // IndexOutOfRangeException rather than BadLayoutXML.
                            _StatsSymbol = childNode.Value.ToCharArray()[0];
                            break;
                        case "sprite":
                            // A later sprite element replaces an earlier one. If there is none,
                            // the sprite stays null and every member that touches it will throw.
                            _CurrentSprite = new Sprite(Sprite.XMLToParsedPackage(childNode));
                            break;
                        default:
                            // Any other child element aborts construction.
                            throw new BadLayoutXML("Unrecognised node in Symbol Definition");
                    }
                }
            }
        }

        /// <summary>
        /// Constructs a Symbol using sprite, intended for style changes frequently during runtime
        /// </summary>
        /// <param name="textureName">the texture asset name</param>
        /// <param name="statsSymbol">the statistics symbol isnt used if creating a state symbol</param>
        public Symbol(string textureName, char statsSymbol = '-')
            : base("")
        {
            lock (this)
            {
                _StatsSymbol = statsSymbol;
                // Unlike the constructors that take a Sprite, this one does not set the sprite's
                // visibility.
                _CurrentSprite = new Sprite(1000,textureName, 0, 0, true);
            }
        }

        /// <summary>
        /// Constructs a symbol using a pre-made sprite
        /// </summary>
        /// <param name="sprite">the sprite</param>
        /// <param name="statsSymbol">the symbol for the statistics system</param>
        public Symbol(Sprite sprite, char statsSymbol = '-')
            : base("")
        {
            lock (this)
            {
                // The sprite is held by reference, not copied, and Dispose on this symbol disposes
                // it, so one sprite must not back two symbols.
                _CurrentSprite = sprite;
                _StatsSymbol = statsSymbol;
                _CurrentSprite.Visible = false;
            }
        }

        public Symbol(Sprite sprite, Reel parentReel, char statsSymbol = '-')
            : base("")
        {
            lock (this)
            {
                _StatsSymbol = statsSymbol;
                _CurrentSprite = sprite;
                _CurrentSprite.Visible = false;
                // Setting the parent does not compute the alignment offset; it stays zero until
                // SetHorizontalAlignment runs.
                SetParentReel(parentReel);
            }
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            lock (this)
            {
                // Call once only: afterwards the sprite is null, so a second Dispose or any
                // sprite-backed member throws NullReferenceException.
                _Disposed = true;
                _ParentReel = null;
                _CurrentSprite.Dispose();
                _CurrentSprite = null;
            }
        }

        /// <summary>
        /// Gets and sets the alpha of the current sprite
        /// </summary>
        public virtual float Alpha
        {
            get
            {
                return _CurrentSprite.Alpha;
            }
            set
            {
                _CurrentSprite.Alpha = value;
            }
        }

        /// <summary>
        /// Gets and sets the rotation of the current sprite
        /// </summary>
        public virtual float Rotation
        {
            get
            {
                return _CurrentSprite.Rotation;
            }
            set
            {
                _CurrentSprite.Rotation = value;
            }
        }

        /// <summary>
        /// Adds the rotation value to the currently set rotation
        /// </summary>
        /// <param name="rotation">the rotation value to be added to existing</param>
        public virtual void Rotate(float rotation)
        {
            _CurrentSprite.Rotate(rotation);
        }

        /// <summary>
        /// Sets the Scale of the current sprite (on all axes)
        /// </summary>
        public virtual float Scale
        {
            set
            {
                _CurrentSprite.Scale = value;
            }
        }

        /// <summary>
        /// Gets and Sets the X Scale of the current sprite
        /// </summary>
        public virtual float ScaleX
        {
            get
            {
                return _CurrentSprite.ScaleX;
            }
            set
            {
                _CurrentSprite.ScaleX = value;
            }
        }

        /// <summary>
        /// Gets and Sets the Y scale of the current sprite
        /// </summary>
        public virtual float ScaleY
        {
            get
            {
                return _CurrentSprite.ScaleY;
            }
            set
            {
                _CurrentSprite.ScaleY = value;
            }
        }

        /// <summary>
        /// Creates a deep copy of the current symbol
        /// </summary>
        /// <param name="parentReel">the parent reel to use</param>
        /// <returns></returns>
        public virtual Symbol Copy(Reel parentReel = null)
        {
            lock (this)
            {
                // The alignment offset is not copied; it is rebuilt below against the new parent,
                // so a copy with no parent gets a zero offset. Copying LandedOnReel copies the
                // current handler list, and handlers added to either symbol later are not shared.
                var temp = new Symbol
                {
                    _CurrentSprite = (Sprite) _CurrentSprite.Copy(),
                    _ParentReel = parentReel,
                    LandedOnReel = LandedOnReel,
                    _StatsSymbol = _StatsSymbol,
                    _GraphicColour = _GraphicColour,
                    _Highlighted = _Highlighted,
                    _Dimmed = _Dimmed
                };
                // Must follow the initializer because it reads the new sprite and the new parent.
                temp.SetHorizontalAlignment(_CurrentSprite.HorizontalAlign);
                return temp;
            }
        }

        /// <summary>
        /// Updates the position of the current sprite, including rotation, and adjusting for alignment
        /// </summary>
        /// <param name="position">the new position x/y</param>
        /// <param name="z">The new Z Index, relative to the reel set z index</param>
        public virtual void UpdatePosition(Vector2 position, int z)
        {
            // Callers pass the same position whatever the alignment; the offset from
            // SetHorizontalAlignment shifts it for centre or right alignment.
            _CurrentSprite.Position = position + _AlignmentOffset;
            SetZ(z);
        }

        /// <summary>
        /// Updates the Z of the sprite
        /// </summary>
        /// <param name="z"></param>
        public virtual void SetZ(int z)
        {
            _CurrentSprite.Z = z;
        }

        /// <summary>
        /// Updates the clipping status of the sprite
        /// </summary>
        /// <param name="x">x of the clipping bounds</param>
        /// <param name="y">y of the clipping bounds</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        public virtual void UpdateClipperBounds(int x, int y, int width, int height)
        {
            // Clipping is switched on at every call; nothing in this class switches it off.
            _CurrentSprite.SetClipperState(true);
            _CurrentSprite.SetClipperBounds(x, y, width, height);
        }

        /// <summary>
        /// Clones the state of the symbolToCloneFrom, to this instance
        /// </summary>
        /// <param name="symbolToCloneFrom">the symbol to clone the state from</param>
        public virtual void Clone(Symbol symbolToCloneFrom)
        {
            // Locks are taken source first, then target; other code that locks two symbols should
            // keep that order.
            lock (symbolToCloneFrom)
            {
                lock (this)
                {
                    // Reusing the existing sprite keeps references handed out by GetSprite
                    // pointing at the sprite that is displayed.
                    if (_CurrentSprite == null) //so no errors thrown
                    {
                        _CurrentSprite = (Sprite) symbolToCloneFrom._CurrentSprite.Copy();
                    }
                    else
                    {
                        _CurrentSprite.Clone(symbolToCloneFrom._CurrentSprite);
                    }
                    _ParentReel = symbolToCloneFrom._ParentReel;
                    LandedOnReel = symbolToCloneFrom.LandedOnReel;
                    // Unlike Copy, this keeps the tint colour and the highlight and dim flags of
                    // this instance.
                    _StatsSymbol = symbolToCloneFrom._StatsSymbol;

                    // Recomputes the offset against the parent just taken from the source.
                    SetHorizontalAlignment(symbolToCloneFrom._CurrentSprite.HorizontalAlign);
                }
            }
        }

        /// <summary>
        /// Sets the parent reel
        /// </summary>
        /// <param name="parentReel"></param>
        public virtual void SetParentReel(Reel parentReel)
        {
            lock (this)
            {
                // The alignment offset is not recomputed here; call SetHorizontalAlignment
                // afterwards if it should follow the new reel.
                _ParentReel = parentReel;
            }
        }

        /// <summary>
        /// Gets the internal sprite
        /// </summary>
        /// <returns></returns>
        public virtual Sprite GetSprite()
        {
            lock (this)
            {
                return _CurrentSprite;
            }
        }

        /// <summary>
        /// Called when this symbol lands on a reel
        /// </summary>
        public event LandedOnReelDelegate LandedOnReel;

        /// <summary>
        /// Fires the LandedOnReel Event
        /// </summary>
        internal virtual void FireLandedOnReel(Reel r)
        {
            // The local copy stops a handler removed on another thread, between the null check and
            // the call, from causing a NullReferenceException.
            var reelFunc = LandedOnReel;
            reelFunc?.Invoke(r, this);
        }

        /// <summary>
        /// Returns the center position of this symbol, taking into account horizontal/vertical alignment
        /// </summary>
        /// <returns></returns>
        public virtual Vector2 GetCenterPosition()
        {
            float tempX = 0, tempY = 0;

            // Converts the anchor position to the centre. For example, LEFT with X 100 and Width
            // 80 gives 140, and BOTTOM with Y 300 and Height 60 gives 270. An alignment value not
            // listed leaves that coordinate at 0.
            switch (GetSprite().HorizontalAlign)
            {
                case Sprite.HorizontalAlignment.LEFT:
                    tempX = GetSprite().X + GetSprite().Width / 2;
                    break;
                case Sprite.HorizontalAlignment.CENTER:
                    tempX = GetSprite().X;
                    break;
                case Sprite.HorizontalAlignment.RIGHT:
                    tempX = GetSprite().X - GetSprite().Width / 2;
                    break;
            }

            switch (GetSprite().VerticalAlign)
            {
                case Sprite.VerticalAlignment.BOTTOM:
                    tempY = GetSprite().Y - GetSprite().Height / 2;
                    break;
                case Sprite.VerticalAlignment.CENTER:
                    tempY = GetSprite().Y;
                    break;
                case Sprite.VerticalAlignment.TOP:
                    tempY = GetSprite().Y + GetSprite().Height / 2;
                    break;
            }

            return new Vector2(tempX,tempY);
        }

        /// <summary>
        /// tells the symbol to start highlighting
        /// </summary>
        public virtual void HighlightStart()
        {
            lock (this)
            {
                _Highlighted = true;
            }
        }

        /// <summary>
        /// tells the symbol to stop highlighting
        /// </summary>
        public virtual void HighlightStop()
        {
            lock (this)
            {
                _Highlighted = false;
            }
        }

        /// <summary>
        /// Tells the symbol to start Dimming
        /// </summary>
        /// <param name="dimPercentage">the dim factor applied to the base colour</param>
        public virtual void DimStart(float dimPercentage = 0.4f)
        {
            // Only factors in [0, 1) are applied; any other value returns without setting the
            // dimmed flag.
            if (dimPercentage >= 1.0f || dimPercentage < 0.0f)
            { //a 100% dim would be an overlay anyway, 
                //per-chance that a value greater than 100 will create RGB being negative.
                return;
            }
            lock (this)
            {
                _Dimmed = true;
                // The factor is the share of brightness kept, so 0 gives black: a channel of 0.5
                // with the default 0.4 becomes 0.2. Dimming always starts from the tint colour, so
                // repeated calls do not compound, and the sprite's current alpha is kept.
                _CurrentSprite.Colour = new Colour(
                    _GraphicColour.R * dimPercentage,
                    _GraphicColour.G * dimPercentage,
                    _GraphicColour.B * dimPercentage,
                    Alpha);
            }
        }

        /// <summary>
        /// Tells the symbol to stop Dimming
        /// </summary>
        public virtual void DimStop()
        {
            lock (this)
            {
                _Dimmed = false;
                // Restores the tint colour, undoing the dimmed colour.
                _CurrentSprite.Colour = _GraphicColour;
            }
        }

        /// <summary>
        /// Sets the horizontal alignment of the sprite
        /// </summary>
        /// <param name="align">the required horizontal alignment</param>
        public virtual void SetHorizontalAlignment(Sprite.HorizontalAlignment align)
        {
            // Resetting first leaves a zero offset for LEFT and for symbols with no parent reel.
            _AlignmentOffset = new Vector2();
            GetSprite().HorizontalAlign = align;

            if (_ParentReel ==  null) return; //no need if no parent, they don't know where they are in the world yet

            // With a container width of 200, CENTER adds 100 and RIGHT adds 200. The offset only
            // takes effect at the next UpdatePosition.
            switch (align)
            {
                case Sprite.HorizontalAlignment.CENTER:
                    _AlignmentOffset.X = _ParentReel.ReelContainer.Width / 2;
                    break;
                case Sprite.HorizontalAlignment.RIGHT:
                    _AlignmentOffset.X = _ParentReel.ReelContainer.Width;
                    break;
            }
        }

        /// <summary>
        /// Tints the symbol a defined colour (passing in white resets the tint)
        /// </summary>
        /// <param name="colour">the colour to tint by</param>
        public virtual void Tint(Colour colour)
        {
            lock (this)
            {
                _GraphicColour = colour;
                // While dimmed, the new tint is only stored; it shows after DimStop, and a later
                // DimStart dims from it.
                if (!_Dimmed)
                {
                    _CurrentSprite.Colour = _GraphicColour;
                }
            }
        }

        /// <summary>
        /// Is the Symbol currently highlighted
        /// </summary>
        /// <returns></returns>
        public virtual bool IsHighlighted() {
            lock (this)
            {
                return _Highlighted;
            }
        }

        /// <summary>
        /// Is the symbol currently dimmed
        /// </summary>
        /// <returns></returns>
        public virtual bool IsDimmed()
        {
            lock (this)
            {
                return _Dimmed;
            }
        }

        /// <summary>
        /// Gets the Stats symbol related to this symbol
        /// </summary>
        /// <returns>the Statistics symbol</returns>
        public virtual char GetStatsSymbol()
        {
            return _StatsSymbol;
        }

        public virtual void SetStatsSymbol(char symbol) { _StatsSymbol = symbol; }
        /// <summary>
        /// Shows the current sprite
        /// </summary>
        public virtual void Show()
        {
            _CurrentSprite.Visible = true;
        }

        /// <summary>
        /// Hides the current sprite
        /// </summary>
        public virtual void Hide()
        {
            _CurrentSprite.Visible = false;
        }

        public virtual bool Visible
        {
            get { return _CurrentSprite.Visible; }
            set
            {
                if (value)
                {
                    // Routed through Show and Hide so overrides of those also apply to the
                    // property.
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }
    }
}
