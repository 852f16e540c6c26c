namespace Kraken.Core.Input
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Assets.PackageData;
    using ErrorManagement;
    using ErrorManagement.Exceptions;
    using Events;
    using Input = Kraken.Core.Events.Defined.Input;
    using Graphics;
    using Graphics.Sprites;
    using GameLogic;
    using Interfaces;
    using Layout;
    using OpenTK;

    using Sbatman.Serialize;

    public class Button : ClickableObject, IHoverInputListener, IScalable
    {
        internal const string PARSEDPACKAGENAME = "Button";
        private const float RELEASE_COOLDOWN = 0.1f;

        private static bool _Init;

        public enum ButtonSprites
        {
            LIT, LIT_OVER, LIT_PRESSED,
            OFF, OFF_OVER, OFF_PRESSED,
            INACTIVE
        }

        public enum ButtonState
        {
            ON,
            FLASHING,
            OFF,
            INACTIVE
        }

        /// <summary>
        /// There is one slot per ButtonSprites value, indexed by its integer value. The enum order
        /// is therefore the slot order and index 0 is LIT. Adding an enum member needs a larger
        /// array.
        /// </summary>
        private readonly Sprite[] _Sprites = new Sprite[7];

        protected Container _Container;
        protected Button.ButtonState _CurrentButtonState;
        protected TimeSpan _TimeBeforeUpdate;
        /// <summary>
        /// Defaults to 0.5 s per half-cycle, one full on/off cycle per second.
        /// </summary>
        protected TimeSpan _FlashInterval = TimeSpan.FromSeconds(0.5d);

        protected Sprite _CurrentSprite;

        protected bool _Lit;

        public static void DefineEvents()
        {
            // Guarded so the two input events are defined only once, however many times this is
            // called.
            if (_Init) return;
            _Init = true;
            EventsService.DefineEvent(Input.ButtonPressed, EventsService.EventType.GAME);
            EventsService.DefineEvent(Input.ButtonReleased, EventsService.EventType.GAME);
        }

        protected override Sprite GetSprite()
        {
            return _CurrentSprite;
        }

        /// <summary>
        /// Sets and Gets the Z value for sorting the rendering order
        /// </summary>
        public override int Z
        {
            get
            {
                return base.Z;
            }
            set
            {
                base.Z = value;
                // Pushes Z to every sprite. TouchPriority reads and writes this same value, so
                // changing touch priority also changes render order.
                foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.Z = value;
            }
        }
        
        /// <summary>
        /// Sets the clipper state of all Sprites
        /// </summary>
        public virtual bool ClipperState
        {
            set
            {
                foreach (Sprite sprite in _Sprites.Where(s => s != null)) sprite.SetClipperState(value);
            }
        }

        /// <summary>
        /// Sets the clipper bounds of all Sprites
        /// </summary>
        public virtual Vector4 ClipperBounds
        {
            set
            {
                foreach (Sprite sprite in _Sprites.Where(s => s != null)) sprite.SetClipperBounds(value);
            }
        }

        /// <summary>
        /// Sets the Alpha of all Sprites or Gets the Alpha of the current Sprite
        /// </summary>
        public virtual float Alpha
        {
            get
            {
                return CurrentSprite.Alpha;
            }
            set
            {
                foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.Alpha = value;
            }
        }

        /// <summary>
        /// Sets or Gets the Container used by the Button
        /// </summary>
        public virtual Container ButtonContainer
        {
            set
            {
                _Container = value;
                ParentAnchor = _Container.TopLeftAnchor;
                foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.Height = _Container.Height;
                foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.Width = _Container.Width;
            }
            get
            {
                return _Container;
            }
        }

        /// <summary>
        /// Sets or Gets the the Colour value of the current Sprite
        /// </summary>
        public virtual Colour Colour
        {
            get
            {
                if (_Disposed) throw new IsDisposedException();
                // Reading after disposal throws. With no current sprite the colour reads as white.
                return _CurrentSprite?.Colour ?? Colour.White;
            }
            set
            {
                foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.Colour = value;
            }
        }
        
        protected float _ScaleX = 1;
        protected float _ScaleY = 1;

        /// <summary>
        /// Sets the Scale of all Sprites
        /// </summary>
        public virtual float Scale
        {
            set
            {
                foreach (Sprite sprite in _Sprites.Where(sp => sp != null)) sprite.Scale = value;
                // Both axis fields follow the uniform scale. The hitbox is only recomputed when a
                // current sprite exists.
                _ScaleX = value;
                _ScaleY = value;
                if (_CurrentSprite == null) return;
                SetHitboxPosition(_CurrentSprite);
            }
        }

        /// <summary>
        /// Sets or Gets the horizontal Scale of the Sprites
        /// </summary>
        public virtual float ScaleX
        {
            set
            {
                foreach (Sprite sprite in _Sprites.Where(sp => sp != null)) sprite.ScaleX = value;
                _ScaleX = value;
                if (_CurrentSprite == null) return;
                SetHitboxPosition(_CurrentSprite);
            }
            get
            {
                return _ScaleX;
            }
        }

        /// <summary>
        /// Sets or Gets the vertical Scale of the Sprites
        /// </summary>
        public virtual float ScaleY
        {
            set
            {
                foreach (Sprite sprite in _Sprites.Where(sp => sp != null)) sprite.ScaleY = value;
                _ScaleY = value;
                if (_CurrentSprite == null) return;
                SetHitboxPosition(_CurrentSprite);
            }
            get
            {
                return _ScaleY;
            }
        }

        /// <summary>
        /// Sets and Gets the Touch Priority for the InputManager - using the [Z order]
        /// </summary>
        public virtual int TouchPriority
        {
            get
            {
                return Z;
            }
            set
            {
                Z = value;
            }
        }

        public bool HoverEnabled
        {
            get;
            set;
        }

        public bool Hovered
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// Sets or Gets the State of the Button
        /// </summary>
        public virtual Button.ButtonState State
        {
            get
            {
                return _CurrentButtonState;
            }
            set
            {
                // Assigning the current state again does nothing. It neither restarts the flash
                // timer nor refreshes the sprite.
                if (value == _CurrentButtonState) return;
                _CurrentButtonState = value;
                switch (_CurrentButtonState)
                {
                    // FLASHING starts from lit. INACTIVE also sets the lit flag, even though
                    // UpdateSprites shows the inactive sprite for it.
                    case Button.ButtonState.ON:
                    case Button.ButtonState.FLASHING:
                    case Button.ButtonState.INACTIVE:
                        OverrideLightState(true);
                        break;
                    case Button.ButtonState.OFF:
                        OverrideLightState(false);
                        break;
                }
                _TimeBeforeUpdate = _FlashInterval;
            }
        }

        /// <summary>
        /// Sets or Gets the interval between state transitions if the button is in flashing mode
        /// </summary>
        public virtual TimeSpan FlashInterval
        {
            get
            {
                return _FlashInterval;
            }
            set
            {
                _FlashInterval = value;
            }
        }
        
        /// <summary>
        /// Sets or Gets whether the button should be visible/rendered
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                UpdateSprites();
            }
        }

        /// <summary>
        /// Gets whether the button is supposed to be lit
        /// </summary>
        public virtual bool Lit
        {
            get
            {
                return _Lit;
            }
        }

        /// <summary>
        /// Gets whether the button is pressed or not
        /// </summary>
        public virtual bool Pressed
        {
            get
            {
                return _Pressed;
            }
        }

        /// <summary>
        /// Gets the list of Sprites of the Button
        /// </summary>
        public List<Sprite> AllButtonSprites => _Sprites.ToList();

        /// <summary>
        /// Creates a Button with the supplied sprites
        /// </summary>
        /// <param name="z">The initial value of Z (for rendering and input management)</param>
        /// <param name="spriteLit">The sprite to use when the button is lit</param>
        /// <param name="spriteLitPressed">The sprite to use when the button is lit pressed</param>
        /// <param name="spriteOff">The sprite to use when the button is not lit</param>
        /// <param name="spriteOffPressed">The sprite to use when the button is not lit pressed</param>
        /// <param name="spriteInactive">The sprite to use when the button is inactive</param>
        /// <param name="container">The container which the button resides in</param>
        /// <param name="uniqueName">A unique name value</param>
        /// <exception cref="ArgumentNullException">spriteLit is null</exception>
        public Button(int z, Sprite spriteLit, Sprite spriteLitPressed = null, Sprite spriteOff = null, Sprite spriteOffPressed = null, Sprite spriteInactive = null, Container container = null, string uniqueName = null) 
            : base(spriteLit, null, null, uniqueName, false)
        {
            // Only LIT is required. Any other slot may stay null, and UpdateSprites falls back to
            // LIT for it.
            if (spriteLit == null) throw new ArgumentNullException(nameof(spriteLit), "Button should be given a lit sprite!");
            // Z is set before the sprites so SetSprite copies it onto each one.
            Z = z;
            // The container is taken before SetSprite, so each sprite is anchored to its top-left
            // and sized to it as it is added.
            if (container != null)
            {
                _Container = container;
                ParentAnchor = container.TopLeftAnchor;
            }
            // LIT goes in first so each UpdateSprites run triggered by the following SetSprite
            // calls already has its fallback.
            SetSprite(ButtonSprites.LIT, spriteLit);
            SetSprite(ButtonSprites.OFF, spriteOff);
            SetSprite(ButtonSprites.LIT_PRESSED, spriteLitPressed);
            SetSprite(ButtonSprites.OFF_PRESSED, spriteOffPressed);
            SetSprite(ButtonSprites.INACTIVE, spriteInactive);
            _TimeBeforeUpdate = _FlashInterval;
            _Pressed = false;
            _TimeSinceRelease = TimeSpan.Zero;
            _Lit = true;
        }

        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            ParsedPackage package = GameObject.XMLToParsedPackage(node);
            
            // Each value is boxed with a fixed type: short state, double seconds, int clip values,
            // float margins, and string or Packet sprites. The package constructor unboxes with
            // exactly these types, so both sides must change together.
            List<Tuple<string, object>> data = new List<Tuple<string, object>>();

            // Elements not matched below are skipped here. GameObject.XMLToParsedPackage has
            // already read the same node.
            foreach (XElement element in node.Elements())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "buttonsprite":
                        if (!element.Attributes().Any())
                            throw new BadLayoutXML("ButtonSprite needs a Type attribute");

                        if (!element.Elements().Any())
                            throw new BadLayoutXML("ButtonSprite needs a Sprite or a SpriteName node as an element");

                        // The Type value becomes the package key and must spell a ButtonSprites
                        // name exactly, in upper case. Element names are matched
                        // case-insensitively but this value is not, and the package constructor
                        // ignores keys it does not know.
                        string type = element.Attribute("Type").Value;

                        // Every child adds its own entry. When several give the same Type, the
                        // last one applied wins, since SetSprite disposes the sprite it replaces.
                        foreach (XElement buttonSpriteElement in element.Elements()) 
                        switch (buttonSpriteElement.Name.ToString().ToLowerInvariant())
                        {
                            case "sprite":
                                data.Add(new Tuple<string, object>(type, Sprite.XMLToParsedPackage(buttonSpriteElement).ToPacket()));
                                break;
                            case "spritename":
                                data.Add(new Tuple<string, object>(type, buttonSpriteElement.Value));
                                break;
                            default:
                                throw new BadLayoutXML("Unknown tag found for ButtonSprite - " +  buttonSpriteElement.Name.ToString());
                        }
                        break;

                    case "container":
                            data.Add(new Tuple<string, object>("Container", element.Value));
                        break;

                    case "state":
                           // Enum.Parse is case-sensitive here and also accepts a numeric string.
                           // The value is narrowed to short for the packet.
                           data.Add(new Tuple<string, object>("S", (short)(ButtonState)Enum.Parse(typeof(ButtonState), element.Value)));
                        break;

                    case "flashinterval":
                            // Seconds, parsed with the invariant culture so '0.5' reads the same
                            // under any locale.
                            data.Add(new Tuple<string, object>("FInterval", double.Parse(element.Value, CultureInfo.InvariantCulture)));
                        break;
                    case "enabled":
                            // bool.Parse accepts only 'true' or 'false' in any letter case; '1' or
                            // 'yes' throws FormatException.
                            data.Add(new Tuple<string, object>("Enabled", bool.Parse(element.Value)));
                        break;
                    case "clipperstate":
                            data.Add(new Tuple<string, object>("ClipState", bool.Parse(element.Value)));
                        break;

                    case "clipperbounds":
                        if (!element.Attributes().Any())
                            throw new BadLayoutXML("ClipperBounds needs an X, Y, Width and Height attributes");
                            data.Add(new Tuple<string, object>("ClipX", int.Parse(element.Attribute("X").Value, CultureInfo.InvariantCulture)));
                            data.Add(new Tuple<string, object>("ClipY", int.Parse(element.Attribute("Y").Value, CultureInfo.InvariantCulture)));
                            data.Add(new Tuple<string, object>("ClipWidth", int.Parse(element.Attribute("Width").Value, CultureInfo.InvariantCulture)));
                            data.Add(new Tuple<string, object>("ClipHeight", int.Parse(element.Attribute("Height").Value, CultureInfo.InvariantCulture)));
                        break;
                    case "hitboxmargin":
                        if (!element.Attributes().Any())
                            throw new BadLayoutXML("HitboxMargin needs a Left, Right, Top and Bottom attributes");
                            // These are written in Left, Right, Top, Bottom order. The constructor
                            // stores them as X = Left, Y = Top, Z = Right, W = Bottom.
                            data.Add(new Tuple<string, object>("MarginL", float.Parse(element.Attribute("Left").Value, CultureInfo.InvariantCulture)));
                            data.Add(new Tuple<string, object>("MarginR", float.Parse(element.Attribute("Right").Value, CultureInfo.InvariantCulture)));
                            data.Add(new Tuple<string, object>("MarginT", float.Parse(element.Attribute("Top").Value, CultureInfo.InvariantCulture)));
                            data.Add(new Tuple<string, object>("MarginB", float.Parse(element.Attribute("Bottom").Value, CultureInfo.InvariantCulture)));
                        break;
                }
            }    
            package.Type = PARSEDPACKAGENAME;
            package.Values.AddRange(data);
            
            return package;
        }

        
        public Button(ParsedPackage package) : base(package)
        {
            _Lit = true;
            bool clipperState = false;
            // Without ClipX to ClipHeight entries the bounds stay at (1, 1, 1, 1); they are still
            // applied to every sprite below.
            Vector4 clipperBounds = Vector4.One;
            Vector4 margins = Vector4.Zero;

            // Entries apply in package order, so a State entry runs against whichever sprites have
            // been set so far. Clip and margin values are only gathered here and applied after the
            // loop.
            foreach (Tuple<string, object> tuple in package.Values)
                switch (tuple.Item1)
                {
                    case "LIT":
                    case "LIT_OVER":
                    case "LIT_PRESSED":
                    case "OFF":
                    case "OFF_OVER":
                    case "OFF_PRESSED":
                    case "INACTIVE":
                        ButtonSprites buttonState = (ButtonSprites)Enum.Parse(typeof(ButtonSprites), tuple.Item1);
                        if (tuple.Item2 is string)
                            SetSprite(buttonState, new Sprite((string) tuple.Item2, 0f, 0f, true));
                        else
                            SetSprite(buttonState, new Sprite(((Packet)tuple.Item2).ToParsedPackage(), false));
                        break;
                    case "Container":
                        // Only sprites set after this entry get anchored and sized by SetSprite.
                        // Sprites set before it are resized later by LayoutPositionUpdate.
                        _Container = Container.GetContainerByName((string) tuple.Item2);
                        ParentAnchor = _Container.TopLeftAnchor;
                        break;
                    case "S":
                        State = (ButtonState)(short)tuple.Item2;
                        break;
                    case "FInterval":
                        FlashInterval = TimeSpan.FromSeconds((double) tuple.Item2);
                        break;
                    case "Enabled":
                        InputEnabled = (bool) tuple.Item2;
                        break;
                    case "ClipState":
                        clipperState = (bool) tuple.Item2;
                        break;
                    case "ClipX":
                        clipperBounds.X = (int) tuple.Item2;
                        break;
                    case "ClipY":
                        clipperBounds.Y = (int) tuple.Item2;
                        break;
                    case "ClipWidth":
                        clipperBounds.Z = (int) tuple.Item2;
                        break;
                    case "ClipHeight":
                        clipperBounds.W = (int) tuple.Item2;
                        break;
                    case "MarginL":
                        margins.X = (float) tuple.Item2;
                        break;
                    case "MarginT":
                        margins.Y = (float)tuple.Item2;
                        break;
                    case "MarginR":
                        margins.Z = (float)tuple.Item2;
                        break;
                    case "MarginB":
                        margins.W = (float)tuple.Item2;
                        break;
                }
            // These are applied after the loop so every slot filled from the package receives
            // them, whatever order the entries came in.
            ClipperBounds = clipperBounds;
            ClipperState = clipperState;
            // Throws BadLayoutXML when the package had no LIT entry.
            CheckSpriteValid();
            Logger.LogDebug("Button Created using Parsed Package");
            _TimeBeforeUpdate = _FlashInterval;
            _Pressed = false;
            _CurrentSprite = CurrentSprite;
            SetHitboxPosition(_CurrentSprite);
            _TimeSinceRelease = TimeSpan.Zero;
            HitboxMargin = margins;
            // Runs last so the position uses the final anchor, offsets and container size.
            if (ParentAnchor != null) LayoutPositionUpdate(ParentAnchor);
        }

        /// <summary>
        /// Handles the flashing the button requires
        /// </summary>
        /// <param name="timeSinceLastUpdate">TimeSpan - Required in the signature</param>
        /// <remarks>
        /// A ThreadLock is required because Exceptions will be thrown if State is changed during update.
        /// </remarks>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Update, UpdateSprites, SetSprite and the position methods all lock this instance, so
            // a state or sprite change cannot run between a toggle and its sprite refresh. C#
            // locks are re-entrant, so UpdateSprites taking the lock again from here does not
            // deadlock.
            lock (this)
            {
                // Both timers advance in every state. The State setter and OverrideLightState
                // reset the flash timer, so a newly flashing button waits one full interval before
                // its first toggle.
                _TimeBeforeUpdate -= timeSinceLastUpdate;
                _TimeSinceRelease += timeSinceLastUpdate;
                if (_CurrentButtonState == ButtonState.FLASHING)
                {
                    // Catches up on long frames. With a 0.5 s interval and 0.1 s remaining, a 1.2
                    // s frame leaves -1.1 s, so three toggles run and 0.4 s remains. FlashInterval
                    // must be above zero while FLASHING, because the loop only ends once the added
                    // interval brings the remaining time to zero or more.
                    while (_TimeBeforeUpdate.Ticks < 0)
                    {
                        _TimeBeforeUpdate += _FlashInterval;
                        _Lit = !_Lit;
                        UpdateSprites();
                    }
                }
            }
        }

        /// <summary>
        /// Checks to make sure the Lit Sprite is not null
        /// </summary>
        /// <exception cref="BadLayoutXML">Thrown when the Lit Sprite is null</exception>
        public virtual void CheckSpriteValid()
        {
            if (_Sprites[0] == null) throw new BadLayoutXML("Lit sprite is null - this must be specified!");
        }

        /// <summary>
        /// Verifies the Container exists [if defined], and updates the Positions of the Sprites
        /// </summary>
        /// <param name="anchor">The container which was updated (Can be null)</param>
        public override void LayoutPositionUpdate(Anchor anchor)
        {
            if (anchor == null) return;
            lock (this)
            {
                // Position is the anchor plus this button's offsets. With a container, every
                // sprite is also resized to it on each layout pass.
                SetPosition(anchor.X + XOffset, anchor.Y + YOffset);
                if (_Container == null) return;
                foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.Height = _Container.Height;
                foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.Width = _Container.Width;
            }
        }

        /// <summary>
        /// Sets the Position of the Sprites, and subsequently the position of the Button itself
        /// </summary>
        /// <param name="newX">New X coordinate</param>
        /// <param name="newY">New Y coordinate</param>
        public override void SetPosition(float newX, float newY)
        {
            lock (this)
            {
                // Moves under 0.001 on both axes are ignored, e.g. 10 to 10.0005. This skips
                // repositioning every sprite and the hitbox.
                if (Math.Abs(newX - _X) < 0.001f && Math.Abs(newY - _Y) < 0.001f) return;
                foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.SetPosition(newX, newY);
                base.SetPosition(newX, newY);
                if (_CurrentSprite == null) return;
                SetHitboxPosition(_CurrentSprite);
            }
        }

        /// <summary>
        /// Sets the Sprite required 
        /// </summary>
        /// <param name="spriteToChange">ButtonSprites State required</param>
        /// <param name="sprite">Sprite to use for the State</param>
        /// <exception cref="ArgumentException">Thrown when the sprite is Disposed</exception>
        public virtual void SetSprite(ButtonSprites spriteToChange, Sprite sprite)
        {
            lock (this)
            {
                float currentAlpha = 1;
                // Replacing a slot disposes the old sprite and carries its alpha over to the new
                // one. Passing null just empties the slot.
                if (_Sprites[(int)spriteToChange] != null)
                {
                    currentAlpha = _Sprites[(int) spriteToChange].Alpha;
                    RemoveSprite(_Sprites[(int) spriteToChange]);
                    _Sprites[(int)spriteToChange].Dispose();
                }
                _Sprites[(int)spriteToChange] = sprite;
                if (sprite == null)
                    return;
                if (sprite.IsDisposed()) throw new ArgumentException("Sprite is disposed", nameof(sprite));
                sprite.Z = Z;
                AddSprite(sprite);
                if (_Container != null)
                {
                    sprite.ParentAnchor = _Container.TopLeftAnchor;
                    sprite.XOffset = 0;
                    sprite.YOffset = 0;
                    sprite.Width = _Container.Width;
                    sprite.Height = _Container.Height;
                }
                else
                {
                    sprite.X = X;
                    sprite.Y = Y;
                }
                sprite.Alpha = currentAlpha;
                UpdateSprites();
                // The hitbox follows the LIT sprite whenever that slot changes, in addition to the
                // current sprite set by UpdateSprites.
                if (spriteToChange != ButtonSprites.LIT)
                    return;
                SetHitboxPosition(sprite);
            }
        }

        /// <summary>
        /// Gets the Sprite required - If Sprite does not exist, returns null
        /// </summary>
        /// <param name="spriteToChange">ButtonSprites enum of the sprite</param>
        public virtual Sprite GetSprite(ButtonSprites spriteToChange)
        {
            lock (this)
            {
                return _Sprites[(int)spriteToChange];
            }
        }
        
        /// <summary>
        /// Sets the Lit Sprite - Use ButtonState to handle Lit properly, this is used by the ButtonState
        /// </summary>
        /// <param name="lightLit">Whether the button should be lit</param>
        public virtual void OverrideLightState(bool lightLit)
        {
            lock (this)
            {_TimeBeforeUpdate = _FlashInterval;
                _Lit = lightLit;
                UpdateSprites();
            }
        }

        /// <summary>
        /// Sets the Override state of the Invisible State
        /// </summary>
        /// <param name="invisibleOverride">Whether to enable the Override state</param>
        public override void SetInvisibleOverride(bool invisibleOverride)
        {
            base.SetInvisibleOverride(invisibleOverride);
            foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.SetInvisibleOverride(invisibleOverride);
            UpdateSprites();
        }

        /// <summary>
        /// Sets the Drawable Sprite depending on his State
        /// </summary>
        protected virtual void UpdateSprites()
        {
            lock (this)
            {
                // After Dispose the slots are empty and nothing is shown or changed.
                if (IsDisposed()) return;
                bool useLitAsDefault = false;
                bool show = !_DrawHidden && !_InvisibleOverride;
                // Every sprite is hidden first so that at most the chosen current sprite is shown
                // afterwards. That sprite also stays hidden while the button is hidden or the
                // invisible override is on.
                foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.Visible = false;

                if (_CurrentButtonState == ButtonState.INACTIVE)
                {
                    if (_Sprites[(int) ButtonSprites.INACTIVE] != null)
                        _CurrentSprite = _Sprites[(int) ButtonSprites.INACTIVE];
                    else
                    {
                        Logger.Log(Logger.LogType.WARNING, "The button " + Name + " does not have an inactive state defined when trying to use the state");
                        _CurrentSprite = _Sprites[(int) ButtonSprites.LIT];
                    }
                }
                else
                {
                    // The four pressed/lit tests exclude each other, so exactly one branch runs.
                    // Pressed and lit uses LIT_PRESSED, else LIT. Off uses OFF_OVER when hovered,
                    // then OFF, then LIT. Off and pressed uses OFF_PRESSED, else LIT. Lit uses
                    // LIT, or LIT_OVER when hovered, else LIT.
                    if (_Pressed && _Lit)
                    {
                        if (_Sprites[(int) ButtonSprites.LIT_PRESSED] != null)
                            _CurrentSprite = _Sprites[(int) ButtonSprites.LIT_PRESSED];
                        else useLitAsDefault = true;
                    }
                    if (!_Pressed && !_Lit)
                    {
                        if (Hovered)
                        {
                            if (_Sprites[(int) ButtonSprites.OFF_OVER] != null)
                                _CurrentSprite = _Sprites[(int) ButtonSprites.OFF_OVER];
                            else if (_Sprites[(int) ButtonSprites.OFF] != null)
                                _CurrentSprite = _Sprites[(int) ButtonSprites.OFF];
                            else useLitAsDefault = true;
                        }
                        else if (_Sprites[(int) ButtonSprites.OFF] != null)
                            _CurrentSprite = _Sprites[(int) ButtonSprites.OFF];
                        else useLitAsDefault = true;
                    }
                    if (_Pressed && !_Lit)
                    {
                        if (_Sprites[(int) ButtonSprites.OFF_PRESSED] != null)
                            _CurrentSprite = _Sprites[(int) ButtonSprites.OFF_PRESSED];
                        else useLitAsDefault = true;
                    }
                    if (!_Pressed && _Lit)
                    {
                        if (!Hovered)
                            _CurrentSprite = _Sprites[(int) ButtonSprites.LIT];
                        else if (_Sprites[(int) ButtonSprites.LIT_OVER] != null)
                            _CurrentSprite = _Sprites[(int) ButtonSprites.LIT_OVER];
                        else useLitAsDefault = true;
                    }
                    // If LIT is also null, _CurrentSprite keeps whatever it held before.
                    if (useLitAsDefault && _Sprites[(int) ButtonSprites.LIT] != null)
                        _CurrentSprite = _Sprites[(int) ButtonSprites.LIT];
                }
                if (_CurrentSprite != null)
                {
                    _CurrentSprite.Visible = show;
                    SetHitboxPosition(_CurrentSprite);
                }
            }
        }

        /// <summary>
        /// Gets the Current Sprite 
        /// </summary>
        public Sprite CurrentSprite => _CurrentSprite;

        /// <summary>
        /// Updates the positions of the sprites and the Touching Hitbox
        /// </summary>
        protected override void PositionHasChanged()
        {
            // All sprites, hidden ones included, share the button's position, so switching the
            // current sprite needs no move.
            foreach (Sprite sprite in _Sprites.Where(t => t != null)) sprite.SetPosition(X, Y);
            base.PositionHasChanged();
            if (_CurrentSprite == null) return;
            SetHitboxPosition(_CurrentSprite);
        }

        /// <summary>
        /// When a mouse press occurs, checks that the position is within the touch Hitbox
        /// </summary>
        /// <param name="id">Mouse ID</param>
        /// <param name="position">Position of the Mouse</param>
        /// <param name="shouldConsume">bool for whether the Mouse Press should be consumed or not</param>
        /// <param name="data">Additional Data</param>
        public override bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;
            if (base.OnMousePress(id, position, out shouldConsume, data))
            {
                UpdateSprites();
                _Pressed = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the Press position has moved outside of the Bounds 
        /// </summary>
        /// <param name="id">Mouse ID</param>
        /// <param name="position">New Mouse Position</param>
        /// <param name="data">Additional Data</param>
        public override bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            bool pressed = _Pressed;
            // _Pressed follows the hit test on every move. The sprite is only refreshed when that
            // flag flips, e.g. when a held pointer leaves the hitbox.
            _Pressed = PerformHitTest(position);
            if (pressed != _Pressed) UpdateSprites();
            return true;
        }

        /// <summary>
        /// Changes the Hover sprite
        /// </summary>
        /// <param name="position">Hover Press position</param>
        public virtual void StartHover(Vector2 position)
        {
            Hovered = true;
            UpdateSprites();
        }

        /// <summary>
        /// Marks the button as hovered
        /// </summary>
        /// <param name="position">Hover Press position</param>
        public virtual void OnHover(Vector2 position)
        {
            // Unlike StartHover and StopHover, this does not refresh the sprite.
            Hovered = true;
        }

        /// <summary>
        /// Changes the Hover sprite
        /// </summary>
        public virtual void StopHover()
        {
            Hovered = false;
            UpdateSprites();
        }

        /// <summary>
        /// Handles the release and updates the displayed Sprite
        /// </summary>
        /// <param name="id">Mouse ID</param>
        /// <param name="position">Mouse position</param>
        /// <param name="data">Additional Data</param>
        public override void OnMouseRelease(int id, Vector2 position, object data = null)
        {
            base.OnMouseRelease(id, position, data);
            UpdateSprites();
        }

        /// <summary>
        /// Cancels the press and updates the displayed Sprite
        /// </summary>
        /// <param name="data">Additional Data</param>
        public override void CancelPress(object data = null)
        {
            base.CancelPress(data);
            UpdateSprites();
        }

        /// <summary>
        /// Perform a <code>HitTest</code> on the button
        /// </summary>
        /// <param name="position">Position of the Touch</param>
        /// <returns>bool based on the success of the HitTest</returns>
        public override bool PerformHitTest(Vector2 position)
        {
            // A disabled button never reports a hit.
            if (!_Enabled) return false;
            if (_CurrentSprite.ClipperState)
            {
                // With clipping on, a point outside the clip rect misses even when it is inside
                // the hitbox. Points on the clip rect's edges still count as inside.
                if (position.X < _CurrentSprite.ClipRectX || 
                    position.X > _CurrentSprite.ClipRectX + _CurrentSprite.ClipRectWidth ||
                    position.Y < _CurrentSprite.ClipRectY ||
                    position.Y > _CurrentSprite.ClipRectY + _CurrentSprite.ClipRectHeight)
                    return false;
            }
            // The test is inclusive on all four edges: a hitbox at X 100 with width 50 accepts X
            // from 100 to 150.
            return position.X >= HitBoxX && position.Y >= HitBoxY && position.X <= HitBoxX + HitBoxWidth && position.Y <= HitBoxY + HitBoxHeight;
        }

        /// <summary>
        /// Triggers the Input Event - Button Pressed
        /// </summary>
        protected override void OnPressLocal()
        {
            base.OnPressLocal();
            EventsService.TriggerEvent(Input.ButtonPressed, this);
        }

        /// <summary>
        /// Triggers the Input Event - Button Released
        /// </summary>
        protected override void OnReleaseLocal()
        {
            base.OnReleaseLocal();
            EventsService.TriggerEvent(Input.ButtonReleased, this);
        }
        
        /// <summary>
        /// Unregisters the input listener and disposes all Sprites
        /// </summary>
        public override void Dispose()
        {
            lock (this)
            {
                // Input unregistration and sprite disposal run only once. The anchor, container
                // and base disposal run on every call.
                if (!IsDisposed())
                {
                    InputManager.UnRegisterInputListener(this);
                    foreach (Sprite sprite in _Sprites.Where(s => s != null)) sprite.Dispose();
                    for (int i = 0; i < _Sprites.Length; i++) _Sprites[i] = null;
                }
                ParentAnchor = null;
                _Container = null;
                base.Dispose();
            }
        }
    }
}
