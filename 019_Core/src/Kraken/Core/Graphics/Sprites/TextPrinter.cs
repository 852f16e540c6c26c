namespace Kraken.Core.Graphics.Sprites
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Assets;

    using ErrorManagement;

    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.ErrorManagement.Exceptions;

    using Layout;

    using OpenTK;

    using Language;

    /// <summary>
    ///     The text printer.
    /// </summary>
    public class TextPrinter : Sprite
    {

        /// <summary>
        /// The package type name assigned to parsed text printer packages.
        /// </summary>
        internal const string PARSEDPACKAGENAME = "TextPrinter";

        /// <summary>
        /// Adding this to an ASCII capital gives its lower-case letter. For example, 'A' (65) + 32
        /// gives 'a' (97).
        /// </summary>
        public const int UPPER_TO_LOWER_OFFSET = 32;

        /// <summary>
        ///     The drawn bounds.
        /// </summary>
        protected Rect _DrawnBounds = new Rect(0, 0, 0, 0);

        /// <summary>
        ///     The character texture map.
        /// </summary>
        protected Texture[] _CharacterTextureMap;

        /// <summary>
        ///     The container.
        /// </summary>
        protected Container _Container;

        /// <summary>
        ///     The font pack name.
        /// </summary>
        protected string _FontPackName;

        /// <summary>
        ///     The horizontal spacing.
        /// </summary>
        protected float _HorizontalSpacing;

        /// <summary>
        ///     The input string.
        /// </summary>
        protected string _InternalString = "";

        /// <summary>
        ///     The shadow colour.
        /// </summary>
        protected Colour _ShadowColour = Colour.Black;

        /// <summary>
        ///     The shadow offset.
        /// </summary>
        protected Vector2 _ShadowOffset = new Vector2(0, 0);

        /// <summary>
        ///     The vertical spacing.
        /// </summary>
        protected float _VerticalSpacing;

        /// <summary>
        ///     The height.
        /// </summary>
        protected float _PrinterHeight;

        /// <summary>
        ///     The width.
        /// </summary>
        protected float _PrinterWidth;

        /// <summary>
        ///     The shadow active.
        /// </summary>
        protected bool _ShadowActive;

        /// <summary>
        /// Whether the text has changed since the quads were last generated.
        /// </summary>
        protected bool _StringChanged = false;

        /// <summary>
        ///     The text alignment.
        /// </summary>
        protected TextAlignment _TextAlignment;

        protected bool _ColourInvalid = false;

        /// <summary>
        /// Wrapping is used only when a container is set.
        /// </summary>
        protected bool _ShouldWrap;

        /// <summary>
        /// Whether or not this text printer should be locked to fit inside its container.
        /// If not locked the text printer will expand indefinitely.
        /// </summary>
        protected bool _ContainerLocked;

        /// <summary>
        ///     The lines of quads as they are drawn.
        /// </summary>
        internal List<TextLine> DrawnPolyStore;

        /// <summary>
        ///     The lines of quads as generated from the text, before positioning.
        /// </summary>
        internal List<TextLine> OriginalPolyStore;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TextPrinter" /> class.
        /// </summary>
        /// <param name="name">
        ///     The unique name given to this TextPrinter.
        /// </param>
        public TextPrinter(string name = null) : base(true, name)
        {
            this.Text = "";
        }

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="z">The starting z position of this sprite</param>
        /// <param name="fontPackageName">The name of the font package this printer will be using.</param>
        /// <param name="name">The unique name of this text printer</param>
        public TextPrinter(int z, string fontPackageName = null, string name = null) : base(false, name)
        {
            // Z is set before the font so the sprite has its depth before any font setup.
            this.Z = z;
            if (fontPackageName != null)
            {
                this.SetFont(fontPackageName);
            }

            this.Text = "";
        }


        /// <summary>
        /// Copies this text printer.
        /// </summary>
        /// <returns>the new text printer</returns>
        public override object Copy()
        {
            // TextContainer is assigned first because its setter zeroes the offsets and forces the
            // lock on. Offset, ContainerLocked and _ContainerLocked come later so the copied
            // values win. The alignments come after the origins because their setters overwrite
            // the scale and rotation origin percentages.
            return new TextPrinter(this.Z, this._FontPackName)
            {
                TextContainer = this.TextContainer,
                Text = this.Text,
                Colour = this.Colour,
                VerticalAlign = this.VerticalAlign,
                HorizontalAlign = this.HorizontalAlign,
                TextAlign = this.TextAlign,
                ContainerLocked = this.ContainerLocked,
                ContainerScale = this.ContainerScale,
                HorizontalSpacing = this.HorizontalSpacing,
                Rotation = this.Rotation,
                RotationOrigin = this.RotationOrigin,
                ShadowActive = this.ShadowActive,
                ShouldWrap = this.ShouldWrap,
                VerticalSpacing = this.VerticalSpacing,
                ShadowOffset = this.ShadowOffset,
                Offset = this.Offset,
                Position = this.Position,
                ScaleX = this.ScaleX,
                ScaleY = this.ScaleY,
                _ContainerLocked = this._ContainerLocked,
                Alpha = this.Alpha,
                Visible = this.Visible
                
            };
        }

        public TextPrinter(ParsedPackage package, bool registerUpdatable = false) : base(package, registerUpdatable)
        {
            //store the ShadowOffset and Colours till after all the values are set. this is done so that the _BufferedTranslateMatrix is recalculated only one time instead of 8.
            Vector2 shadowOffset = Vector2.Zero;
            Colour shadowColour = Colour.Black;

            foreach (Tuple<string, object> kvp in package.Values)
            {
                // use this to reduce boxing and unboxing
                string val;

                // declared outside the switch so the cases can share it
                Container container;

                // Keys not listed here are ignored by this switch.
                switch (kvp.Item1)
                {
                    case "FontName":
                        this.SetFont((string)kvp.Item2);
                        break;
                    case "HSpacing":
                        // These casts need the exact boxed type (float, bool, string) that
                        // XMLToParsedPackage stores.
                        this.HorizontalSpacing = (float)kvp.Item2;
                        break;
                    case "VSpacing":
                        this.VerticalSpacing = (float)kvp.Item2;
                        break;
                    case "SActive":
                        this.ShadowActive = (bool)kvp.Item2;
                        break;
                    case "SOffsetX":
                        shadowOffset.X = (float)kvp.Item2;
                        break;
                    case "SOffsetY":
                        shadowOffset.Y = (float)kvp.Item2;
                        break;
                    case "SColR":
                        shadowColour.R = (float)kvp.Item2;
                        break;
                    case "SColG":
                        shadowColour.G = (float)kvp.Item2;
                        break;
                    case "SColB":
                        shadowColour.B = (float)kvp.Item2;
                        break;
                    case "SColA":
                        shadowColour.A = (float)kvp.Item2;
                        break;
                    case "Text":
                        val = ((string)kvp.Item2);
                        // A value wrapped in '@' is a language key. One character is stripped from
                        // each end, so "@TITLE@" looks up "TITLE".
                        if (!string.IsNullOrEmpty(val) && val.StartsWith("@") && val.EndsWith("@"))
                        {
                            //its a language key
                            val = val.Remove(0, 1);
                            val = val.Remove(val.Length - 1, 1);
                            this.Text = LanguageManager.GetString(val);
                        }
                        else
                        {
                            this.Text = (string)kvp.Item2;
                        }
                        break;
                    case "TAlign":
                        // The value is boxed as a short by XMLToParsedPackage. It must be unboxed
                        // as short before the enum cast, because unboxing straight to
                        // TextAlignment throws InvalidCastException.
                        this.TextAlign = (TextAlignment)((short)kvp.Item2);
                        break;
                    case "Container":
                        container = Container.GetContainerByName((string)kvp.Item2);
                        if (container == null)
                        {
                            // A layout that names an unknown container fails loading instead of
                            // showing unanchored text.
                            throw new BadLayoutXML("The given TextContainer " + (string)kvp.Item2 + " does not exist for TextPrinter " + this.Name);
                        }
                        this.TextContainer = container;
                        // Package values are applied in element order. A CLock that comes before
                        // Container is overridden here, and one that comes after wins.
                        this._ContainerLocked = true;
                        break;
                    case "CLock":
                        this.ContainerLocked = (bool)kvp.Item2;
                        break;
                }
            }

            // The shadow values are applied once, after all entries, so a package may give them in
            // any order or leave some out.
            this.ShadowColour = shadowColour;
            this.ShadowOffset = shadowOffset;

        }

        /// <summary>
        /// Converts an XML based Definition of a TextPrinter such as the one from the InternalAssets into a parsable package
        /// </summary>
        /// <param name="node">the xml element to be converted</param>
        /// <returns>a Parsable package based on the sent xml</returns>
        public static ParsedPackage XMLToParsedPackage(System.Xml.Linq.XElement node)
        {
            // The base sprite values come first and the text printer entries are appended after
            // them. Type is then overwritten so the package builds a TextPrinter.
            ParsedPackage ret = Sprite.XMLToParsedPackage(node);
            List<Tuple<string, object>> textPrinterValues = new List<Tuple<string, object>>();

            foreach (System.Xml.Linq.XElement element in node.Elements())
            {
                // Element names match in any case. The attribute names X, Y, R, G, B and A are
                // case-sensitive, and each one must be present.
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "fontname":
                        textPrinterValues.Add(new Tuple<string, object>("FontName", element.Value));
                        break;
                    case "horizontalspacing":
                        // Invariant culture means "1.5" parses the same whatever the machine's
                        // locale.
                        textPrinterValues.Add(new Tuple<string, object>("HSpacing", float.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "verticalspacing":
                        textPrinterValues.Add(new Tuple<string, object>("VSpacing", float.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "shadowactive":
                        textPrinterValues.Add(new Tuple<string, object>("SActive", bool.Parse(element.Value)));
                        break;
                    case "shadowoffset":
                            textPrinterValues.Add(new Tuple<string, object>("SOffsetX", float.Parse(element.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                            textPrinterValues.Add(new Tuple<string, object>("SOffsetY", float.Parse(element.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "shadowcolour":
                            textPrinterValues.Add(new Tuple<string, object>("SColR", float.Parse(element.Attribute("R").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                            textPrinterValues.Add(new Tuple<string, object>("SColG", float.Parse(element.Attribute("G").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                            textPrinterValues.Add(new Tuple<string, object>("SColB", float.Parse(element.Attribute("B").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                            textPrinterValues.Add(new Tuple<string, object>("SColA", float.Parse(element.Attribute("A").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "text":
                        textPrinterValues.Add(new Tuple<string, object>("Text", element.Value));
                        break;
                    case "textalignment":
                        // Enum.Parse is case-sensitive here, so the text must match LEFT, CENTER
                        // or RIGHT. The result is stored as a short to match the unboxing in the
                        // package constructor.
                        textPrinterValues.Add(new Tuple<string, object>("TAlign", (short)(TextAlignment)Enum.Parse(typeof(TextAlignment), element.Value)));
                        break;
                    case "container":
                        textPrinterValues.Add(new Tuple<string, object>("Container", element.Value));
                        break;
                    case "containerlocked":
                        textPrinterValues.Add(new Tuple<string, object>("CLock", bool.Parse(element.Value)));
                        break;
                    default:
                        // Unrecognised elements are skipped here. The base sprite package handles
                        // its own.
                        continue;
                }
            }

            ret.Type = PARSEDPACKAGENAME;
            ret.Values.AddRange(textPrinterValues);
            return ret;
        }


        /// <summary>
        ///     Gets the DrawnBounds for the TextPrinter
        /// </summary>
        public Rect DrawnBounds
        {
            get
            {
                return this._DrawnBounds;
            }
        }

        /// <summary>
        ///     Gets/Sets the container.
        /// </summary>
        public virtual Container TextContainer
        {
            get
            {
                return this._Container;
            }
            set
            {
                this._Container = value;
                // Changing container resets both offsets to 0.
                this._XOffset = this._YOffset = 0;
                if (this._Container != null)
                {
                    this._ContainerLocked = true; //Assume its locked
                    // The printer is anchored to the container's top-left corner, and X and Y add
                    // the alignment part of the container size.
                    this.ParentAnchor = this._Container?.TopLeftAnchor;
                    // The text is marked changed so the container fit scale is worked out again
                    // for the new container's size.
                    this._StringChanged = true;
                }
                else
                {
                    // Without a container there is nothing to lock to or anchor on.
                    this._ContainerLocked = false;
                    this.ParentAnchor = null;
                }

                this._BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        ///     True to lock the text printer to its container
        /// </summary>
        public bool ContainerLocked
        {
            get
            {
                return this._ContainerLocked;
            }
            set
            {
                this._ContainerLocked = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// This is the shrink factor, at most 1, from the last rebuild with a container. For
        /// example, text 200 wide in a 100-wide container gives 0.5.
        /// </summary>
        public float ContainerScale { get; private set; }


        /// <summary>
        ///     Gets/Sets the string.
        /// </summary>
        public virtual string Text
        {
            get
            {
                return this._InternalString;
            }
            set
            {
                //Early return if string is the same
                if (this._InternalString.Equals(value))
                {
                    return;
                }
                //string tidy
                this._InternalString = value.Replace('\r', '\0');

                this._StringChanged = true;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the horizontal spacing.
        /// </summary>
        public virtual float HorizontalSpacing
        {
            get
            {
                return this._HorizontalSpacing;
            }
            set
            {
                this._HorizontalSpacing = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the vertical spacing.
        /// </summary>
        public virtual float VerticalSpacing
        {
            get
            {
                return this._VerticalSpacing;
            }
            set
            {
                this._VerticalSpacing = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets the width.
        /// </summary>
        public override float Width
        {
            get
            {
                // Reading Width can regenerate the quads. The value includes the container fit but
                // not _Scale.
                this.GenerateQuads();
                return this._PrinterWidth;
            }
        }

        /// <summary>
        ///     Gets the height.
        /// </summary>
        public override float Height
        {
            get
            {
                // Reading Height can regenerate the quads. The value includes the container fit
                // but not _Scale.
                this.GenerateQuads();
                return this._PrinterHeight;
            }
        }

        /// <summary>
        ///     Sets the size the textPrinter should be.
        /// </summary>
        public override float Scale
        {
            set
            {
                // Scale changes affect both the positions and the sizes of the quads, so both
                // buffered matrices are invalidated.
                base.Scale = value;
                this._BufferedTranslateMatrixInvalid = true;
                this._BufferedScaleMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the horizontal scale.
        /// </summary>
        public override float ScaleX
        {
            get
            {
                return base.ScaleX;
            }
            set
            {
                base.ScaleX = value;
                this._BufferedTranslateMatrixInvalid = true;
                this._BufferedScaleMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the vertical scale.
        /// </summary>
        public override float ScaleY
        {
            get
            {
                return base.ScaleY;
            }
            set
            {
                base.ScaleY = value;
                this._BufferedTranslateMatrixInvalid = true;
                this._BufferedScaleMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the text alignment
        /// </summary>
        public TextAlignment TextAlign
        {
            get
            {
                return this._TextAlignment;
            }
            set
            {
                this._TextAlignment = value;
                
                this._BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Property for Horizontal alignment of the TextPrinter, note; this will alter the Horizontal scale origin and rotation axis
        /// </summary>
        public override Sprite.HorizontalAlignment HorizontalAlign
        {
            get
            {
                return base.HorizontalAlign;
            }
            set
            {
                base.HorizontalAlign = value;
                
                // The scale and rotation origins follow the alignment, so scaling and rotation
                // pivot where the text is anchored. For example, CENTER puts the pivot at half the
                // printer width.
                switch (HorizontalAlign)
                {
                    case Sprite.HorizontalAlignment.LEFT:
                        _ScaleOriginXPercent = 0f;
                        _RotationOriginXPercent = 0f;
                        break;
                    case Sprite.HorizontalAlignment.CENTER:
                        _ScaleOriginXPercent = 0.5f;
                        _RotationOriginXPercent = 0.5f;
                        break;
                    case Sprite.HorizontalAlignment.RIGHT:
                        _ScaleOriginXPercent = 1f;
                        _RotationOriginXPercent = 1f;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(value), "HorizontalAlign provided not supported!");
                }
                this._BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        ///     Gets/Sets if the text wraps if it is longer than its container.
        /// </summary>
        public virtual bool ShouldWrap
        {
            get
            {
                return this._ShouldWrap;
            }
            set
            {
                // Returning early when nothing changed avoids invalidating the buffered quads.
                if (this._ShouldWrap == value)
                {
                    return;
                }
                this._ShouldWrap = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Property for Vertical alignment of the TextPrinter, note this will alter Vertical scale origin and rotation axis
        /// </summary>
        public override Sprite.VerticalAlignment VerticalAlign
        {
            get
            {
                return base.VerticalAlign;
            }
            set
            {
                base.VerticalAlign = value;
                
                // The vertical alignment moves the vertical scale and rotation origin in the same
                // way: TOP 0, CENTER 0.5, BOTTOM 1 of the printer height.
                switch (VerticalAlign)
                {
                    case Sprite.VerticalAlignment.TOP:
                        _ScaleOriginYPercent = 0f;
                        _RotationOriginYPercent = 0f;
                        break;
                    case Sprite.VerticalAlignment.CENTER:
                        _ScaleOriginYPercent = 0.5f;
                        _RotationOriginYPercent = 0.5f;
                        break;
                    case Sprite.VerticalAlignment.BOTTOM:
                        _ScaleOriginYPercent = 1f;
                        _RotationOriginYPercent = 1f;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(value),"VerticalAlign provided not supported!");
                }
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the shadow colour.
        /// </summary>
        public Colour ShadowColour
        {
            get
            {
                return this._ShadowColour;
            }
            set
            {
                this._ShadowColour = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the shadow offset.
        /// </summary>
        public Vector2 ShadowOffset
        {
            get
            {
                return this._ShadowOffset;
            }
            set
            {
                this._ShadowOffset = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Determines if the shadow is to be rendered.
        /// </summary>
        public bool ShadowActive
        {
            get
            {
                return this._ShadowActive;
            }
            set
            {
                this._ShadowActive = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        ///     Gets/Sets the x position.
        /// </summary>
        public override float X
        {
            get
            {
                float x = base.X;
                // Inside a container, the anchor moves with the alignment. For example, CENTER in
                // a 200-wide container adds 100. GenerateQuads then subtracts half the printer
                // width, so the text is centred in the container.
                if (this._Container != null)
                {
                    if (this.HorizontalAlign == HorizontalAlignment.CENTER)
                    {
                        x += this._Container.Width / 2;
                    }
                    else if (this.HorizontalAlign == HorizontalAlignment.RIGHT)
                    {
                        x += this._Container.Width;
                    }
                }

                return x;
            }
            set
            {
                // Changes smaller than float.Epsilon leave the position and buffers as they are.
                if (Math.Abs(base.X - value) < float.Epsilon)
                {
                    return;
                }

                float oldX = base.X;
                // When the quads are already up to date, a move shifts the existing drawn vertices
                // and bounds by the difference instead of regenerating. For example, old 10 and
                // new 15 give diff -5, so every vertex moves +5.
                if (this._BufferedTranslateMatrixInvalid == false)
                {
                    // BaseQuad is written directly rather than through base.X, so the translate
                    // matrix stays marked valid and the shifted quads are kept.
                    this.BaseQuad.Tl.X = value;
                    this.BaseQuad.Br.X = this.BaseQuad.Tl.X + this.BaseQuad.Width;

                    float diff = oldX - value;

                    foreach (Poly p in DrawnPolyStore.SelectMany(t => t.PolyStore))
                    {
                        p.Tl.X -= diff;
                        p.Tr.X -= diff;
                        p.Bl.X -= diff;
                        p.Br.X -= diff;
                    }
                    this._DrawnBounds.X -= diff;
                }
                else
                {
                    base.X = value;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the X offset.
        /// The offset is based off what the container does.
        /// </summary>
        public override float XOffset
        {
            get
            {
                return base.XOffset;
            }
            set
            {
                // XOffset is compared through the property so a repeated value leaves the buffers
                // valid.
                if (Math.Abs(this.XOffset - value) < float.Epsilon)
                {
                    return;
                }
                base.XOffset = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the y position.
        /// </summary>
        public override float Y
        {
            get
            {
                float y = base.Y;
                // CENTER adds half the container height and BOTTOM adds all of it. GenerateQuads
                // subtracts the matching part of the printer height.
                if (this._Container != null)
                {
                    if (this.VerticalAlign == VerticalAlignment.CENTER)
                    {
                        y += this._Container.Height / 2;
                    }
                    else if (this.VerticalAlign == VerticalAlignment.BOTTOM)
                    {
                        y += this._Container.Height;
                    }
                }

                return y;
            }
            set
            {
                if (Math.Abs(base.Y - value) < float.Epsilon)
                {
                    return;
                }

                float oldY = base.Y;
                if (this._BufferedTranslateMatrixInvalid == false)
                {
                    // Same in-place shift as the X setter: BaseQuad is edited directly so the
                    // buffered quads stay valid.
                    this.BaseQuad.Tl.Y = value;
                    this.BaseQuad.Br.Y = this.BaseQuad.Tl.Y + this.BaseQuad.Height;

                    float diff = oldY - value;
                    
                    foreach (Poly p in this.DrawnPolyStore.SelectMany(t => t.PolyStore))
                    {
                        p.Tl.Y -= diff;
                        p.Tr.Y -= diff;
                        p.Bl.Y -= diff;
                        p.Br.Y -= diff;
                    }

                    this._DrawnBounds.Y -= diff;
                }
                else
                {
                    base.Y = value;
                }
            }
        }


        /// <summary>
        /// Gets/Sets the Y offset.
        /// The offset is based off what the container does.
        /// </summary>
        public override float YOffset
        {
            get
            {
                return base.YOffset;
            }
            set
            {
                if (Math.Abs(this.YOffset - value) < float.Epsilon)
                {
                    return;
                }
                base.YOffset = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the rotation.
        /// </summary>
        public override float Rotation
        {
            get
            {
                return base.Rotation;
            }
            set
            {
                base.Rotation = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the rotation origin.
        /// </summary>
        public override Vector2 RotationOrigin
        {
            get
            {
                return base.RotationOrigin;
            }
            set
            {
                base.RotationOrigin = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the horizontal rotation origin.
        /// </summary>
        public override float RotationOriginX
        {
            get
            {
                return base.RotationOriginX;
            }
            set
            {
                base.RotationOriginX = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the vertical rotation origin.
        /// </summary>
        public override float RotationOriginY
        {
            get
            {
                return base.RotationOriginY;
            }
            set
            {
                base.RotationOriginY = value;
                this._BufferedTranslateMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the scale origin.
        /// </summary>
        public override Vector2 ScaleOrigin
        {
            get
            {
                return base.ScaleOrigin;
            }
            set
            {
                base.ScaleOrigin = value;
                this._BufferedTranslateMatrixInvalid = true;
                this._BufferedScaleMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the horizontal scale origin.
        /// </summary>
        public override float ScaleOriginX
        {
            get
            {
                return base.ScaleOriginX;
            }
            set
            {
                base.ScaleOriginX = value;
                this._BufferedTranslateMatrixInvalid = true;
                this._BufferedScaleMatrixInvalid = true;
            }
        }


        /// <summary>
        ///     Gets/Sets the vertical scale origin.
        /// </summary>
        public override float ScaleOriginY
        {
            get
            {
                return base.ScaleOriginY;
            }
            set
            {
                base.ScaleOriginY = value;
                this._BufferedTranslateMatrixInvalid = true;
                this._BufferedScaleMatrixInvalid = true;
            }
        }


        /// <summary>
        /// Appends the Buffered print data to the VBoundObject system for colours
        /// </summary>
        /// <param name="colorArray"> the VBO colour array reference</param>
        /// <param name="position"> the position this sprite should start adding  it's information to in the array</param>
        public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
        {
            if (this.DrawnPolyStore == null)
            {
                return;
            }
            if (this._ShadowActive)
            {
                foreach (TextLine lines in this.DrawnPolyStore)
                {
                    foreach (Poly poly in lines.PolyStore)
                    {
                        int offset = 0;

                        for (int i = 0; i < 4; i++) // 4 vertices per quad
                        {
                            // Shadow alpha is scaled by the sprite's Alpha. The text colour below
                            // is the sprite Colour times the per-character colour from "!#" codes.
                            // For example, R 1.0 × 0.5 × 255 gives 127. Each quad takes 16 bytes:
                            // 4 vertices × RGBA.
                            colorArray[position + offset++] = (byte)(this._ShadowColour.R * 255.0f);
                            colorArray[position + offset++] = (byte)(this._ShadowColour.G * 255.0f);
                            colorArray[position + offset++] = (byte)(this._ShadowColour.B * 255.0f);
                            colorArray[position + offset++] = (byte)(this._ShadowColour.A * this.Alpha * 255.0f);
                        }

                        position += offset;
                    }
                }
            }

            // Shadow quads are written first, then text quads, so the shadow draws behind the
            // text. AppendToVBO_TC, AppendToVBO_VI and QuadValue use this same order and count,
            // and all four must stay in step or colours, UVs and vertices go out of line.
            foreach (TextLine lines in this.DrawnPolyStore)
            {
                foreach (Poly poly in lines.PolyStore)
                {
                    int offset = 0;

                    for (int i = 0; i < 4; i++) // 4 vertices per quad
                    {
                        colorArray[position + offset++] = (byte)((this.Colour.R * poly.Colour.R) * 255.0f);
                        colorArray[position + offset++] = (byte)((this.Colour.G * poly.Colour.G) * 255.0f);
                        colorArray[position + offset++] = (byte)((this.Colour.B * poly.Colour.B) * 255.0f);
                        colorArray[position + offset++] = (byte)((this.Colour.A * poly.Colour.A) * 255.0f);
                    }

                    position += offset;
                }
            }
        }


        /// <summary>
        /// Appends the Buffered print data to the VBoundObject system for UV information
        /// </summary>
        /// <param name="textureCoordinateArray"> the VBO float2 UV array reference</param>
        /// <param name="position"> the position this sprite should start adding  it's information to in the array</param>
        public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
        {
            if (this.DrawnPolyStore == null)
            {
                return;
            }

            if (this._ShadowActive)
            {
                foreach (TextLine textLine in this.DrawnPolyStore)
                {
                    foreach (Poly poly in textLine.PolyStore)
                    {
                        int offset = 0;
                        // The UV order Tl, Bl, Br, Tr matches the vertex order in AppendToVBO_VI.
                        // Textureless quads get zeros so every quad takes 8 floats.
                        if (poly.Tex != null)
                        {
                            textureCoordinateArray[position + offset++] = poly.UvTl.X;
                            textureCoordinateArray[position + offset++] = poly.UvTl.Y;

                            textureCoordinateArray[position + offset++] = poly.UvBl.X;
                            textureCoordinateArray[position + offset++] = poly.UvBl.Y;

                            textureCoordinateArray[position + offset++] = poly.UvBr.X;
                            textureCoordinateArray[position + offset++] = poly.UvBr.Y;

                            textureCoordinateArray[position + offset++] = poly.UvTr.X;
                            textureCoordinateArray[position + offset++] = poly.UvTr.Y;
                        }
                        else
                        {
                            textureCoordinateArray[position + offset++] = 0;
                            textureCoordinateArray[position + offset++] = 0;

                            textureCoordinateArray[position + offset++] = 0;
                            textureCoordinateArray[position + offset++] = 0;

                            textureCoordinateArray[position + offset++] = 0;
                            textureCoordinateArray[position + offset++] = 0;

                            textureCoordinateArray[position + offset++] = 0;
                            textureCoordinateArray[position + offset++] = 0;
                        }

                        // 4 texture Coords, * 2 cause there's a float2 for each vertex(the size of a float, not byte array)
                        position += offset;
                    }
                }
            }

            foreach (TextLine textLine in this.DrawnPolyStore)
            {
                foreach (Poly poly in textLine.PolyStore)
                {
                    int offset = 0;
                    if (poly.Tex != null)
                    {
                        textureCoordinateArray[position + offset++] = poly.UvTl.X;
                        textureCoordinateArray[position + offset++] = poly.UvTl.Y;

                        textureCoordinateArray[position + offset++] = poly.UvBl.X;
                        textureCoordinateArray[position + offset++] = poly.UvBl.Y;

                        textureCoordinateArray[position + offset++] = poly.UvBr.X;
                        textureCoordinateArray[position + offset++] = poly.UvBr.Y;

                        textureCoordinateArray[position + offset++] = poly.UvTr.X;
                        textureCoordinateArray[position + offset++] = poly.UvTr.Y;
                    }
                    else
                    {
                        textureCoordinateArray[position + offset++] = 0;
                        textureCoordinateArray[position + offset++] = 0;

                        textureCoordinateArray[position + offset++] = 0;
                        textureCoordinateArray[position + offset++] = 0;

                        textureCoordinateArray[position + offset++] = 0;
                        textureCoordinateArray[position + offset++] = 0;

                        textureCoordinateArray[position + offset++] = 0;
                        textureCoordinateArray[position + offset++] = 0;
                    }

                    // 4 texture Coords, * 2 cause there's a float2 for each vertex(the size of a float, not byte array)
                    position += offset;
                }
            }
        }

        /// <summary>
        /// Appends the Buffered print data to the VBoundObject system for vertex information
        /// </summary>
        /// <param name="vertexArray">the VBO float3 vertex array reference (the data float array will be normalized)</param>
        /// <param name="indexList">the VBO index list</param>
        /// <param name="vertPos"> the position this sprite should start adding  it's information to in the vertex array(its a ref in case the array needs to be expanded)</param>
        /// <param name="indexPos"> the position this sprite should start adding  it's information to in the vertex array(its a ref in case the array needs to be expanded)</param>
        public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
        {
            if (this.DrawnPolyStore == null)
            {
                return;
            }

            if (this._ShadowActive)
            {
                foreach (TextLine textLine in this.DrawnPolyStore)
                {
                    foreach (Poly poly in textLine.PolyStore)
                    {
                        int startPos = vertPos;
                        int offset = 0;
                        if (poly.Tex != null)
                        {
                            // The shadow is the same glyph quads moved by ShadowOffset. Only the
                            // positions shift; UVs come from the poly unchanged.
                            vertexArray[vertPos + offset++] = poly.Tl.X + this._ShadowOffset.X;
                            vertexArray[vertPos + offset++] = poly.Tl.Y + this._ShadowOffset.Y;

                            vertexArray[vertPos + offset++] = poly.Bl.X + this._ShadowOffset.X;
                            vertexArray[vertPos + offset++] = poly.Bl.Y + this._ShadowOffset.Y;

                            vertexArray[vertPos + offset++] = poly.Br.X + this._ShadowOffset.X;
                            vertexArray[vertPos + offset++] = poly.Br.Y + this._ShadowOffset.Y;

                            vertexArray[vertPos + offset++] = poly.Tr.X + this._ShadowOffset.X;
                            vertexArray[vertPos + offset++] = poly.Tr.Y + this._ShadowOffset.Y;

                            vertPos += offset;
                            offset = 0;
                            // 4 vertices per quad *  2 vector 3 's per vert;
                            indexList[indexPos + offset++] = (ushort)((startPos / 2) + 0);
                            indexList[indexPos + offset++] = (ushort)((startPos / 2) + 1);
                            indexList[indexPos + offset++] = (ushort)((startPos / 2) + 2);

                            indexList[indexPos + offset++] = (ushort)((startPos / 2) + 0);
                            indexList[indexPos + offset++] = (ushort)((startPos / 2) + 2);
                            indexList[indexPos + offset++] = (ushort)((startPos / 2) + 3);

                            indexPos += offset;
                        }
                        else
                        {
                            // A quad with no texture still takes its 8 floats and 6 indices, but
                            // as a degenerate triangle at vertex 0. This keeps every later quad at
                            // the slot QuadValue and the colour and UV writers expect.
                            vertexArray[vertPos + offset++] = 0;
                            vertexArray[vertPos + offset++] = 0;

                            vertexArray[vertPos + offset++] = 0;
                            vertexArray[vertPos + offset++] = 0;

                            vertexArray[vertPos + offset++] = 0;
                            vertexArray[vertPos + offset++] = 0;

                            vertexArray[vertPos + offset++] = 0;
                            vertexArray[vertPos + offset++] = 0;

                            vertPos += offset;
                            offset = 0;
                            // 4 vertices per quad *  2 vector 3 's per vert;
                            indexList[indexPos + offset++] = 0;
                            indexList[indexPos + offset++] = 0;
                            indexList[indexPos + offset++] = 0;

                            indexList[indexPos + offset++] = 0;
                            indexList[indexPos + offset++] = 0;
                            indexList[indexPos + offset++] = 0;

                            indexPos += offset;
                        }
                    }
                }
            }

            foreach (Poly poly in this.DrawnPolyStore.SelectMany(line => line.PolyStore)) // have to use select many to cover all the lines
            {
                int startPos = vertPos;
                int offset = 0;

                // Vertices go Tl, Bl, Br, Tr, the same order as the UVs in AppendToVBO_TC. The
                // index pattern 0-1-2 / 0-2-3 depends on that order.
                if (poly.Tex != null)
                {
                    vertexArray[vertPos + offset++] = poly.Tl.X;
                    vertexArray[vertPos + offset++] = poly.Tl.Y;

                    vertexArray[vertPos + offset++] = poly.Bl.X;
                    vertexArray[vertPos + offset++] = poly.Bl.Y;

                    vertexArray[vertPos + offset++] = poly.Br.X;
                    vertexArray[vertPos + offset++] = poly.Br.Y;

                    vertexArray[vertPos + offset++] = poly.Tr.X;
                    vertexArray[vertPos + offset++] = poly.Tr.Y;

                    vertPos += offset;
                    offset = 0;
                    // 4 vertices per quad *  2 vector 3 's per vert;
                    indexList[indexPos + offset++] = (ushort)((startPos / 2) + 0);
                    indexList[indexPos + offset++] = (ushort)((startPos / 2) + 1);
                    indexList[indexPos + offset++] = (ushort)((startPos / 2) + 2);

                    indexList[indexPos + offset++] = (ushort)((startPos / 2) + 0);
                    indexList[indexPos + offset++] = (ushort)((startPos / 2) + 2);
                    indexList[indexPos + offset++] = (ushort)((startPos / 2) + 3);

                    indexPos += offset;
                }
                else
                {
                    vertexArray[vertPos + offset++] = 0;
                    vertexArray[vertPos + offset++] = 0;

                    vertexArray[vertPos + offset++] = 0;
                    vertexArray[vertPos + offset++] = 0;

                    vertexArray[vertPos + offset++] = 0;
                    vertexArray[vertPos + offset++] = 0;

                    vertexArray[vertPos + offset++] = 0;
                    vertexArray[vertPos + offset++] = 0;

                    vertPos += offset;
                    offset = 0;
                    // 4 vertices per quad *  2 vector 3 's per vert;
                    indexList[indexPos + offset++] = 0;
                    indexList[indexPos + offset++] = 0;
                    indexList[indexPos + offset++] = 0;

                    indexList[indexPos + offset++] = 0;
                    indexList[indexPos + offset++] = 0;
                    indexList[indexPos + offset++] = 0;

                    indexPos += offset;
                }
            }
        }

        /// <summary>
        /// Check to see if the sprite should actually be showing based on a provided viewport square
        /// </summary>
        /// <param name="x"> the x position of the Viewport in world space</param>
        /// <param name="y"> the y position of the Viewport in world space</param>
        /// <param name="right"> the x position + width of the Viewport in world space</param>
        /// <param name="bottom"> the y position + height of the Viewport in world space</param>
        /// <returns>wether or not the sprite is within the view</returns>
        internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
        {
            if (this._Disposed)
            {
                return false;
            }

            if (this._SkipRender)
            {
                return false;
            }

            // Empty text is culled before GenerateQuads is called.
            if (string.IsNullOrEmpty(this.Text))
            {
                return false;
            }

            this.GenerateQuads();

            // A printer is culled only when its drawn bounds lie entirely outside one side of the
            // viewport.
            if (this._DrawnBounds.X < x && this._DrawnBounds.X + this._DrawnBounds.Width <= x)
            {
                return false;
            }

            if (this._DrawnBounds.Y < y && this._DrawnBounds.Y + this._DrawnBounds.Height <= y)
            {
                return false;
            }

            if (this._DrawnBounds.X >= right && this._DrawnBounds.X + this._DrawnBounds.Width > right)
            {
                return false;
            }

            if (this._DrawnBounds.Y >= bottom && this._DrawnBounds.Y + this._DrawnBounds.Height > bottom)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the world position of the textPrinter.
        /// note; this is affected by the container if it is set up to use one.
        /// </summary>
        /// <param name="x">the new X position.</param>
        /// <param name="y">the new Y position.</param>
        public override void SetPosition(float x, float y)
        {
            Vector2 p = this.Position;
            // Setting the same position again leaves the buffered quads untouched.
            if (Math.Abs(p.X - x) < float.Epsilon && Math.Abs(p.Y - y) < float.Epsilon)
            {
                return;
            }
            base.SetPosition(x, y);
        }

        /// <summary>
        /// Not supported on a text printer; use <see cref="SetFont" /> instead.
        /// </summary>
        /// <param name="texture">the texture name</param>
        public override void SetTexture(string texture)
        {
            // This always throws. Text printers get their textures from a font package through
            // SetFont.
            throw new Exception("This method is not valid on the TextPrinter class, use setfont instead");
        }


        /// <summary>
        ///     Sets the font for the text printer to use.
        /// </summary>
        /// <param name="fontPackName"><see cref="TextureManager" /> package name for the font.</param>
        public void SetFont(string fontPackName)
        {
            this._FontPackName = fontPackName;
            // Clearing the texture makes PrepFont size BaseQuad from the new font.
            this.BaseQuad.Tex = null;
            this.PrepFont();
        }

        /// <summary>
        /// Calculates where all the points should be in space for all of the text to be at the correct position
        /// </summary>
        protected virtual void GenerateQuads()
        {

            // Nothing has changed since the last build, so the current drawn quads are reused.
            if (this._BufferedTranslateMatrixInvalid == false && this._BufferedScaleMatrixInvalid == false && this._StringChanged == false)
            {
                return;
            }

            //early return if there is nothing to draw
            if (this._InternalString.Length == 0)
            {
                // Null stores mean nothing to draw. AppendToVBO, QuadValue and ShouldSkipRender
                // all check for null.
                OriginalPolyStore = null;
                DrawnPolyStore = null;
                this._PrinterWidth = 0;
                this._PrinterHeight = 0;
                return;
            }

            // The extreme starting values let the first quad set the bounds.
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;

            // The layout of characters, lines and container fit is rebuilt only when the text or
            // container changed. Moves, scales and rotations reuse OriginalPolyStore and only redo
            // the positioning further down.
            if (this._StringChanged)
            {
                this._PrinterWidth = 0;
                this._PrinterHeight = 0;

                //Prepare values for use
                float lineHeight = 0;
                float lineWidth = 0;

                float currentYPos = 0;

                // Lines split on '\n' only. A trailing newline leaves an empty last line that
                // still adds height.
                List<string> splitString = this._InternalString.Split('\n').ToList();

                // Wrapping only happens with a container, and it wraps to the container's width.
                if (this._ShouldWrap && this.TextContainer != null)
                {
                    this.WrapText(splitString, this.TextContainer.Width);
                }

                this.OriginalPolyStore = new List<TextLine>();

                // The colour starts as white and carries across lines until a colour code changes
                // it.
                Colour charColour = Colour.White;

                //start adding the quads
                for (int i = 0; i < splitString.Count; i++)
                {
                    TextLine line = new TextLine();
                    List<Poly> polysForThisLine = new List<Poly>();

                    for (int x = 0; x < splitString[i].Length; x++)
                    {
                        char currentCharacter = splitString[i][x];

                        // begin code segment for changing the colour of the next character in the string
                        if (currentCharacter == '!' && x + 1 < splitString[i].Length && splitString[i][x + 1] == '#')
                        {
                            bool parseParse = true;
                            int startLength = x + 1;
                            string colourString = "";
                            for (int k = 1; k < 9; k++)
                            {
                                startLength++;
                                if (startLength < splitString[i].Length)
                                {
                                    colourString += splitString[i][startLength];
                                }
                                else
                                {
                                    Logger.Log(Logger.LogType.WARNING, "TextPrinter "+this.Name+" - Code for changing text colour is incomplete!");
                                    parseParse = false;
                                    break;
                                }
                            }
                            // If fewer than 8 characters follow "#", or they are not hex, a
                            // warning is logged and the '!' falls through to be drawn as a normal
                            // character.
                            if (parseParse)
                            {
                                uint c;
                                if (uint.TryParse(colourString, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out c))
                                {
                                    charColour = Colour.FromRgba(c);
                                    x = startLength;
                                    continue;
                                }
                                Logger.Log(Logger.LogType.WARNING, $"TextPrinter {Name} - failed to parse hex code for changing the colour of the text");
                            }
                        } // end code segment for changing the colour of the next character in the string

                        // makes sure the character trying to be added has a texture left for it in the font.
                        if (currentCharacter > 8365 || currentCharacter < 0)
                        {
                            currentCharacter = '?';
                        }

                        Texture charTex;
                        // detects if the current character is upper case and the font for this textPrinter only has entrys for lower case
                        if (this._CharacterTextureMap[currentCharacter] == null
                            && currentCharacter >= 'A'
                            && currentCharacter <= 'Z')
                        {
                            // set the actual target character to be this character instead
                            charTex = this._CharacterTextureMap[currentCharacter + TextPrinter.UPPER_TO_LOWER_OFFSET];
                        }
                        else
                        {
                            charTex = this._CharacterTextureMap[currentCharacter];
                        }

                        // A character with no texture, even after the fallback, makes no quad and
                        // adds neither width nor spacing.
                        if (charTex != null)
                        {
                            Poly pQuad = Poly.FromSimple(new Vector3(lineWidth, currentYPos, 1), charTex.Width, charTex.Height);
                            pQuad.Tex = charTex;

                            pQuad.UvTl = new Vector2h(charTex.SourceTlUvX, charTex.SourceTlUvY);
                            pQuad.UvTr = new Vector2h(charTex.SourceTrUvX, charTex.SourceTrUvY);
                            pQuad.UvBl = new Vector2h(charTex.SourceBlUvX, charTex.SourceBlUvY);
                            pQuad.UvBr = new Vector2h(charTex.SourceBrUvX, charTex.SourceBrUvY);
                            pQuad.Colour = charColour;

                            polysForThisLine.Add(pQuad);

                            if (charTex.Height > lineHeight)
                            {
                                lineHeight = charTex.Height;
                            }

                            lineWidth += charTex.Width;

                            // HorizontalSpacing goes between characters, not after the last one.
                            // For example, three 10-wide glyphs with spacing 2 give 34.
                            if (x < splitString[i].Length - 1)
                            {
                                lineWidth += this._HorizontalSpacing;
                            }
                        }
                    }


                    // do per line adjustments to polys

                    //calculate...
                    line.PolyStore = polysForThisLine;
                    line.LineWidth = lineWidth;

                    // An empty line still takes up height, using the first glyph in the font, so
                    // blank lines between paragraphs keep their space.
                    if (splitString[i].Length > 0)
                    {
                        currentYPos += lineHeight;
                    }
                    else if (this._CharacterTextureMap != null)
                    {
                        if (this._CharacterTextureMap.Any(t => t != null))
                        {
                            currentYPos += this._CharacterTextureMap.First(t => t != null).Height;
                        }
                    }

                    // VerticalSpacing goes between lines only, so the last line adds none.
                    if (i < splitString.Count - 1)
                    {
                        currentYPos += this._VerticalSpacing;
                    }

                    //see if this printer is the hewaviest yet
                    if (this._PrinterWidth < lineWidth)
                    {
                        this._PrinterWidth = lineWidth;
                    }

                    //see if this printer is the hightest yet
                    if (this._PrinterHeight < currentYPos)
                    {
                        this._PrinterHeight = currentYPos;
                    }

                    //Reset values
                    lineWidth = 0;
                    lineHeight = 0;

                    // store the line data
                    this.OriginalPolyStore.Add(line);
                }

                //Scale the text down to fit inside its container
                if (this._Container != null)
                {
                    this.ContainerScale = 1f;
                    if (this._PrinterWidth > this._Container.Width)
                    {
                        this.ContainerScale = this._Container.Width / this._PrinterWidth;
                    }

                    if (this._PrinterHeight > this._Container.Height)
                    {
                        this.ContainerScale = Math.Min(this.ContainerScale, this._Container.Height / this._PrinterHeight);
                    }

                    foreach (TextLine mLine in this.OriginalPolyStore)
                    {
                        foreach (Poly p in mLine.PolyStore)
                        {
                            p.Tl *= this.ContainerScale;
                            p.UpdateSize(p.Width * this.ContainerScale, p.Height * this.ContainerScale);
                        }
                    }

                    this._PrinterWidth *= this.ContainerScale;
                    this._PrinterHeight *= this.ContainerScale;

                    foreach (TextLine mLine in this.OriginalPolyStore)
                    {
                        mLine.LineWidth *= this.ContainerScale;
                    }
                }
            }

            // The drawn lines are deep copies, so the transforms below always start from the
            // unpositioned layout and never build up on OriginalPolyStore over repeated
            // regenerations.
            this.DrawnPolyStore = this.OriginalPolyStore.Select((a) => a.DeepCopy()).ToList();

            Vector2 drawScale = new Vector2(this._Scale.X,this._Scale.Y);
            // A locked printer that would overflow its container at the current scale gets one
            // uniform scale that fits both sides, replacing _Scale. For example, printer 100x20,
            // container 80x40 and scale 1 give min(0.8, 2) = 0.8.
            if (this.ContainerLocked && _Container != null)
            {
                if ((this._PrinterWidth * drawScale.X > this._Container.Width)
                    || (this._PrinterHeight * drawScale.Y > this._Container.Height))
                {
                    float scale = Math.Min(this._Container.Width / this._PrinterWidth, this._Container.Height / this._PrinterHeight);
                    drawScale = new Vector2(scale, scale);
                }
            }

            // X and Y already include the container alignment part.
            float posX = this.X;
            float y = this.Y;

            Vector2 drawOffset = Vector2.Zero;
            Vector2 alignmentOffset = Vector2.Zero;

            switch (HorizontalAlign)
            {
                case HorizontalAlignment.CENTER:
                    alignmentOffset.X -= (this._PrinterWidth / 2);
                    break;
                case HorizontalAlignment.RIGHT:
                    alignmentOffset.X -= this._PrinterWidth;
                    break;
                case HorizontalAlignment.LEFT:
                    //do nothing
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }


            switch (this.VerticalAlign)
            {
                case VerticalAlignment.CENTER:
                    alignmentOffset.Y -= this._PrinterHeight / 2;
                    break;
                case VerticalAlignment.BOTTOM:
                    alignmentOffset.Y -= this._PrinterHeight;
                    break;
                case VerticalAlignment.TOP:
                    //do nothing
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }


            //apply matrix to the quads
            foreach (TextLine textLine in this.DrawnPolyStore)
            {
                float lineOffset = posX;
                float lineWidth = textLine.LineWidth;

                float xDiff = 0f;
                // TextAlign places each line inside the block's width. HorizontalAlign places the
                // whole block. For CENTER, a 100-wide block and a 60-wide line give xDiff 20,
                // which is multiplied by drawScale because lineOffset is in world units.
                switch (this.TextAlign)
                {
                    case TextAlignment.LEFT:
                        //do nothing
                        break;
                    case TextAlignment.CENTER:
                        xDiff = this._PrinterWidth / 2 - lineWidth / 2;
                        break;
                    case TextAlignment.RIGHT:
                        xDiff = this._PrinterWidth - lineWidth;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                lineOffset += xDiff*drawScale.X;

                for (int q = 0; q < textLine.PolyStore.Count; q++)
                {
                    Poly poly = textLine.PolyStore[q];
                    Vector3 scaleOrigin = new Vector3(
                                            this._PrinterWidth * this._ScaleOriginXPercent,
                                            this._PrinterHeight * this._ScaleOriginYPercent,
                                            0) + new Vector3(drawOffset);
                    Vector3 rotationOrigin = new Vector3(
                                            this._PrinterWidth * this._RotationOriginXPercent - xDiff,
                                            this._PrinterHeight * this._RotationOriginYPercent,
                                            0);

                    // Rotation pivots around a point in the whole block, measured in each line's
                    // own frame. Subtracting xDiff cancels the line's alignment shift, so every
                    // line turns about the same spot instead of each line about its own start.
                    poly.UpdatePosition(new Vector3(lineOffset, y, 1) + new Vector3(alignmentOffset), this.Rotation, rotationOrigin, drawScale.X, drawScale.Y, scaleOrigin);

                    textLine.PolyStore[q] = poly;

                    minX = Math.Min(minX, poly.Tl.X);
                    minX = Math.Min(minX, poly.Br.X);

                    minY = Math.Min(minY, poly.Tl.Y);
                    minY = Math.Min(minY, poly.Br.Y);

                    maxX = Math.Max(maxX, poly.Tr.X);
                    maxX = Math.Max(maxX, poly.Bl.X);

                    maxY = Math.Max(maxY, poly.Tr.Y);
                    maxY = Math.Max(maxY, poly.Bl.Y);
                }
                
            }

            // The bounds are used for culling in InternalShouldDraw and are shifted by the X and Y
            // setters.
            this._DrawnBounds = new Rect(minX, minY, maxX - minX, maxY - minY);

            // These flags are cleared only after a full build, so a throw part way through leaves
            // the buffers marked invalid.
            this._BufferedTranslateMatrixInvalid = false;
            this._BufferedScaleMatrixInvalid = false;
            this._StringChanged = false;
        }


        /// <summary>
        /// Takes each string and breaks it up into multiple lines of text so that the sprite fits into the escaping rect given at the provided width
        /// (A first character that is out of bounds on its own is kept on the line)
        /// </summary>
        /// <param name="splitString"> the list of strings</param>
        /// <param name="width"> the maximum that each string can be until it gets split</param>
        protected void WrapText(List<string> splitString, float width)
        {
            for (int i = 0; i < splitString.Count; i++)
            {
                float currentWidth = 0f;
                int lastSpace = 0;
                for (int x = 0; x < splitString[i].Length; x++)
                {
                    if (splitString[i][x] == ' ')
                    {
                        lastSpace = x;
                    }

                    // This uses the same upper-to-lower fallback as GenerateQuads, so measured
                    // widths match drawn widths. Widths are scaled by _Scale.X only.
                    // HorizontalSpacing is not counted.
                    if (this._CharacterTextureMap[splitString[i][x]] == null 
                        && splitString[i][x] >= 'A'
                        && splitString[i][x] <= 'Z')
                    {
                        currentWidth += (this._CharacterTextureMap[splitString[i][x] + TextPrinter.UPPER_TO_LOWER_OFFSET]?.Width ?? 0) * this._Scale.X;
                    }
                    else if (this._CharacterTextureMap[splitString[i][x]] != null)
                    {
                        currentWidth += this._CharacterTextureMap[splitString[i][x]].Width * this._Scale.X;
                    }

                    // On overflow, the line breaks at the last space and the space is dropped. For
                    // example, "hello world" overflowing at 'w' becomes "hello" and "world". The
                    // remainder is inserted as the next entry, so the outer loop measures it and
                    // can split it again.
                    if (currentWidth > width)
                    {
                        // A space at index 0 is not treated as a break point, because lastSpace 0
                        // also means no space was seen.
                        if (lastSpace > 0)
                        {
                            string keepString = splitString[i].Remove(lastSpace);
                            string newtring = splitString[i].Remove(0, lastSpace + 1);

                            splitString[i] = keepString;
                            splitString.Insert(i + 1, newtring);
                            break;
                        }

                        // With no usable space, the word is cut one character before the
                        // overflowing one, with at least one character kept, and a hyphen is
                        // appended. The hyphen is not measured. A single character that is too
                        // wide on its own stays on its line.
                        int splitAt = Math.Max(x - 1, 1);
                        if (splitAt >= splitString[i].Length)
                        {
                            break;
                        }

                        string tempKeep = splitString[i].Remove(splitAt);
                        tempKeep += "-";

                        string tempNew = splitString[i].Remove(0, splitAt);

                        splitString[i] = tempKeep;
                        splitString.Insert(i + 1, tempNew);

                        break;
                    }
                }
            }
        }


        /// <summary>
        ///     Sets up the character map.
        /// </summary>
        protected void PrepFont()
        {
            // Glyph textures are indexed by character code.
            this._CharacterTextureMap = TextureManager.GetCachedFont(this._FontPackName);
            // BaseQuad takes the size of the first glyph in the font.
            if (this.BaseQuad.Tex == null)
            {
                var obj = this._CharacterTextureMap.FirstOrDefault(a => a != null);
                this.BaseQuad.Tex = obj;
                this.BaseQuad.Width = obj.Width;
                this.BaseQuad.Height = obj.Height;
            }
        }

        /// <summary>
        /// Simple method to see if this printer's Texture map has a texture defined for the specified key/char
        /// </summary>
        /// <param name="key">the character to be checker</param>
        /// <returns>true if the character is defined in the texture map, false otherwise</returns>
        public bool HasCharacter(char key)
        {
            // The bounds check is needed because the map may be shorter than the char range. There
            // is no upper-to-lower fallback here, so 'A' is false in a font that has only 'a'.
            return key < this._CharacterTextureMap.Length && this._CharacterTextureMap[key] != null;
        }

        public override int QuadValue()
        {
            // Quads are generated first so the count reflects the current text.
            this.GenerateQuads();
            if (this.DrawnPolyStore == null)
            {
                return 0;
            }

            int val = this.DrawnPolyStore.Sum(t => t.PolyStore.Count);

            if (this._ShadowActive)
            {
                // With the shadow on, every glyph is written twice, matching the AppendToVBO
                // methods.
                val += val;
            }

            return val;
        }

        protected override void PostCopyActions()
        {
            // A copy is registered with the graphics manager so it is drawn.
            GraphicsManager.RegisterSprite(this);
            base.PostCopyActions();
        }

        internal override bool ShouldSkipRender()
        {
            // No drawn quads means there is nothing to render, for example when the text is empty.
            if (this.DrawnPolyStore == null)
            {
                return true;
            }

            return base.ShouldSkipRender();
        }

        /// <summary>
        ///     Text printers do nothing on update.
        /// </summary>
        /// <param name="timeSinceLastUpdate">the time since the last update</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>
        ///     The text alignment.
        /// </summary>
        public enum TextAlignment
        {
            /// <summary>
            ///     Aligns text to the left.
            /// </summary>
            LEFT, 

            /// <summary>
            ///     Aligns the text to the center.
            /// </summary>
            CENTER, 

            /// <summary>
            ///     Alighns the text to the right.
            /// </summary>
            RIGHT
        }
    }
}
