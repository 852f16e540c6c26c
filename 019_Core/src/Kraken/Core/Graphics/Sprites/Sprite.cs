/*
 * Sprite is one drawable textured, coloured quad. Its top-left corner and size live in a Poly
 * (BaseQuad), and its rotation, scale, alignment and clip settings are kept beside it. Setters
 * only mark buffered rotation, scale or translation matrices as invalid, and UpdateBakedPosition
 * later rebuilds just the stale ones and bakes four world-space corners. Culling, the corner
 * properties and the VBO append methods all read those baked corners. A sprite is built either
 * from a ParsedPackage that XMLToParsedPackage fills from layout XML, or from a texture, and most
 * constructors register it with GraphicsManager, which Z changes and copies re-register to
 * reorder. In debug builds, holding left control lets the mouse move or resize a sprite:
 * PerformHitTest creates a SpriteAdjuster, OnMousePress initialises it, OnMouseMove applies it,
 * and release or cancel discards it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using static Kraken.Core.UsefulThings;
using Keyboard = Kraken.Core.Input.Keyboard;
using GraphicsException = Kraken.Core.ErrorManagement.Exceptions.GraphicsException;

namespace Kraken.Core.Graphics.Sprites
{
    /// <summary>
    /// Represents a Single Sprite within the game
    /// </summary>
    public class Sprite : GameObject, IComparable<Sprite>, IAlphable, IRotatable, IScalable, IColourable, IInputListener,
        INameable
    {
        /// <summary>
        /// Tag written into the package Type by XMLToParsedPackage; it is also passed to
        /// ParsedObject.GetAttribute alongside each attribute lookup.
        /// </summary>
        internal const string PARSEDPACKAGENAME = "Sprite";

        /// <summary>
        /// Direct reference to the Vertices & other Qaud Contents that comprises of a single sprite.
        /// Using this allows you to make egregious changes to your sprite (all as long as your sprite doesnt have a 
        /// Parent anchor) that are not possible with the generic sprite methods
        /// </summary>
        internal Poly BaseQuad = new Poly();

        /// <summary>
        /// Cached product of the rotation, scale and translation matrices below. Each component has
        /// its own invalid flag, so a bake rebuilds only what changed since the last one.
        /// </summary>
        protected Matrix4 _BufferedOverallMatrix = Matrix4.Identity;
        protected Matrix4 _BufferedRotationMatrix = Matrix4.Identity;
        /// <summary>
        /// All three flags start true so the first UpdateBakedPosition builds every matrix; only
        /// UpdateBakedPosition clears them, and setters raise them.
        /// </summary>
        protected bool _BufferedRotationMatrixInvalid = true;
        protected Matrix4 _BufferedScaleMatrix = Matrix4.Identity;
        protected bool _BufferedScaleMatrixInvalid = true;
        protected Matrix4 _BufferedTranslateMatrix = Matrix4.Identity;
        protected bool _BufferedTranslateMatrixInvalid = true;

        /// <summary>
        /// World-space corners after alignment, rotation, scale and translation. They are current
        /// only after UpdateBakedPosition has run, and both culling methods and AppendToVBO_VI read
        /// them directly.
        /// </summary>
        protected Vector3 _BakedPositionBl;
        protected Vector3 _BakedPositionBr;
        protected Vector3 _BakedPositionTl;
        protected Vector3 _BakedPositionTr;
        /// <summary>
        /// Clip rectangle state; within this class it is only stored, parsed from XML and exposed
        /// through the clipper accessors.
        /// </summary>
        protected bool _ClipRectActive;
        protected int _ClipRectHeight;
        protected int _ClipRectWidth;
        protected int _ClipRectX;
        protected int _ClipRectY;
        /// <summary>
        /// Per-sprite shader held for the renderer; Dispose drops the reference.
        /// </summary>
        protected Shader _CustomShader;
        protected HorizontalAlignment _HorizontalAlignment;

        /// <summary>
        /// Tracks GraphicsManager membership so Dispose, the Z setter and PostCopyActions
        /// unregister only a sprite that was actually registered.
        /// </summary>
        protected bool _RegisteredWithGraphicsManager;
        protected float _Rotation;
        /// <summary>
        /// Pixel origin as last given by the caller; the bake itself uses the percentage fields
        /// instead.
        /// </summary>
        protected Vector3 _RotationOrigin = Vector3.Zero;
        /// <summary>
        /// Origin as a fraction of the size, e.g. a rotation origin X of 32 on a width of 64 gives
        /// 0.5. The bake multiplies it by the current Width, so after the width grows to 128 the
        /// rotation happens about x = 64.
        /// </summary>
        protected float _RotationOriginXPercent;
        protected float _RotationOriginYPercent;
        /// <summary>
        /// Defaults to one so an unscaled sprite keeps its texture size.
        /// </summary>
        protected Vector2 _Scale = Vector2.One;
        protected Vector3 _ScaleOrigin = Vector3.Zero;
        protected float _ScaleOriginXPercent;
        protected float _ScaleOriginYPercent;
        /// <summary>
        /// Cached result of CheckShouldDraw, read by ShouldSkipRender and InternalShouldDraw every
        /// frame.
        /// </summary>
        protected bool _SkipRender;
        protected VerticalAlignment _VerticalAlignment;
        /// <summary>
        /// Created by PerformHitTest, used by OnMousePress and OnMouseMove, and set back to null on
        /// release or cancel.
        /// </summary>
        private Sprite.SpriteAdjuster _Adjuster;

        /// <summary>
        /// Raw requested state; the InputEnabled getter also requires a debug build.
        /// </summary>
        private bool _InputEnabled;
        /// <summary>
        /// True between a handled press and its release or cancel; while set, further hit tests and
        /// presses are refused.
        /// </summary>
        private bool _IsPressed;

        /// <summary>
        /// Constructor for the Sprite Object
        /// </summary>
        /// <param name="package"></param>
        /// <param name="registerUpdatable"></param>
        public Sprite(ParsedPackage package, bool registerUpdatable = false) : base(package, registerUpdatable)
        {
            // Starts as opaque white, so channels missing from the package stay at 1.0; the colour
            // is applied once after the loop.
            var col = Vector4.One;
            // Each value is a key and boxed object pair. The casts below unbox, so the boxed type
            // must match exactly what XMLToParsedPackage stores (float, string, short, bool or
            // int), or an InvalidCastException is thrown. Keys not listed here fall through.
            foreach (var item in package.Values)
                switch (item.Item1)
                {
                    // Values apply in package order. SetTexture resets Width and Height to the
                    // texture size, so a texture entry after a dimensions entry overrides the
                    // explicit size.
                    case "Width":
                        Width = (float)item.Item2;
                        break;
                    case "Height":
                        Height = (float)item.Item2;
                        break;
                    case "TextureName":
                        SetTexture((string)item.Item2);
                        break;
                    case "ColourR":
                        col.X = (float)item.Item2;
                        break;
                    case "ColourG":
                        col.Y = (float)item.Item2;
                        break;
                    case "ColourB":
                        col.Z = (float)item.Item2;
                        break;
                    case "ColourA":
                        col.W = (float)item.Item2;
                        break;
                    // Fields are written directly here without raising invalid flags; this is
                    // enough because all flags are still true from initialisation.
                    case "ScaleX":
                        _Scale.X = (float)item.Item2;
                        break;
                    case "ScaleY":
                        _Scale.Y = (float)item.Item2;
                        break;
                    // Only the pixel origin is stored here; its percentage is worked out after the
                    // loop, once Width and Height are final.
                    case "ScaleOrigX":
                        _ScaleOrigin.X = (float)item.Item2;
                        break;
                    case "ScaleOrigY":
                        _ScaleOrigin.Y = (float)item.Item2;
                        break;
                    case "Rot":
                        _Rotation = (float)item.Item2;
                        break;
                    case "RotOrigX":
                        _RotationOrigin.X = (float)item.Item2;
                        break;
                    case "RotOrigY":
                        _RotationOrigin.Y = (float)item.Item2;
                        break;
                    // Alignments travel as short and are cast back to the enum.
                    case "HAlign":
                        HorizontalAlign = (Sprite.HorizontalAlignment)(short)item.Item2;
                        break;
                    case "VAlign":
                        VerticalAlign = (Sprite.VerticalAlignment)(short)item.Item2;
                        break;
                    case "ClipState":
                        _ClipRectActive = (bool)item.Item2;
                        break;
                    case "ClipX":
                        _ClipRectX = (int)item.Item2;
                        break;
                    case "ClipY":
                        _ClipRectY = (int)item.Item2;
                        break;
                    case "ClipWidth":
                        _ClipRectWidth = (int)item.Item2;
                        break;
                    case "ClipHeight":
                        _ClipRectHeight = (int)item.Item2;
                        break;
                }

            // Routing through the property computes the percentages from the final size. A zero
            // origin is skipped because its percentage would be zero anyway.
            if (_RotationOrigin.Xy != Vector2.Zero)
                RotationOrigin = _RotationOrigin.Xy;
            if (_ScaleOrigin.Xy != Vector2.Zero)
                ScaleOrigin = _ScaleOrigin.Xy;

            // The Colour setter clamps each channel to 0..1 and refreshes the skip-render flag.
            Colour = (Colour)col;
            // This constructor always registers, unlike the parameterless path with skipRegister.
            GraphicsManager.RegisterSprite(this);
            _RegisteredWithGraphicsManager = true;
        }

        /// <summary>
        /// Starts from the base GameObject package and appends sprite keys in element order.
        /// Element names match case-insensitively, unknown elements are skipped, and a repeated
        /// element adds its keys again, so the constructor keeps the later values.
        /// </summary>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            // The base package already carries whatever GameObject parsed; sprite values are
            // appended after those.
            var package = GameObject.XMLToParsedPackage(node);
            var retVal = new List<Tuple<string, object>>();
            foreach (var element in node.Elements())
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    // Both spellings map to one key; the element text is the texture name that
                    // SetTexture resolves or loads.
                    case "texture":
                    case "texturename":
                        retVal.Add(new Tuple<string, object>("TextureName", element.Value));
                        break;
                    // Reads R, G, B and A attributes. Every float uses the invariant culture, so
                    // "0.5" parses the same on any locale.
                    case "colour":
                        retVal.Add(new Tuple<string, object>("ColourR",
                            float.Parse(ParsedObject.GetAttribute("R", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("ColourG",
                            float.Parse(ParsedObject.GetAttribute("G", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("ColourB",
                            float.Parse(ParsedObject.GetAttribute("B", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("ColourA",
                            float.Parse(ParsedObject.GetAttribute("A", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        break;
                    // X and Y attributes become the width and height keys.
                    case "dimensions":
                        retVal.Add(new Tuple<string, object>("Width",
                            float.Parse(ParsedObject.GetAttribute("X", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("Height",
                            float.Parse(ParsedObject.GetAttribute("Y", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        break;
                    case "scale":
                        retVal.Add(new Tuple<string, object>("ScaleX",
                            float.Parse(ParsedObject.GetAttribute("X", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("ScaleY",
                            float.Parse(ParsedObject.GetAttribute("Y", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        break;
                    case "scaleorigin":
                        retVal.Add(new Tuple<string, object>("ScaleOrigX",
                            float.Parse(ParsedObject.GetAttribute("X", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("ScaleOrigY",
                            float.Parse(ParsedObject.GetAttribute("Y", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        break;
                    // Unlike most entries, the angle comes from the element text. It later feeds
                    // Matrix4.CreateRotationZ, which takes radians.
                    case "rotation":
                        retVal.Add(new Tuple<string, object>("Rot",
                            float.Parse(element.Value, NumberFormatInfo.InvariantInfo)));
                        break;
                    case "rotationorigin":
                        retVal.Add(new Tuple<string, object>("RotOrigX",
                            float.Parse(ParsedObject.GetAttribute("X", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("RotOrigY",
                            float.Parse(ParsedObject.GetAttribute("Y", element, PARSEDPACKAGENAME),
                                NumberFormatInfo.InvariantInfo)));
                        break;
                    // Enum.Parse here is case-sensitive, so the text must match a member such as
                    // BOTTOM, which is stored as the short 2.
                    case "verticalalignment":
                        retVal.Add(new Tuple<string, object>("VAlign",
                            (short)(VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), element.Value)));
                        break;
                    case "horizontalalignment":
                        retVal.Add(new Tuple<string, object>("HAlign",
                            (short)(HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), element.Value)));
                        break;
                    // bool.Parse accepts "true" or "false" in any letter case and throws on
                    // anything else.
                    case "clipperstate":
                        retVal.Add(new Tuple<string, object>("ClipState", bool.Parse(element.Value)));
                        break;
                    case "clipperbounds":
                        // Throws only when the element has no attributes at all; a single missing
                        // attribute is left to ParsedObject.GetAttribute.
                        if (!element.Attributes().Any())
                            throw new BadLayoutXML(
                                "ClipperBounds needs an X, Y, Width and Height attributes");
                        // Clip values parse as integers, so "10.5" throws a FormatException rather
                        // than rounding.
                        retVal.Add(new Tuple<string, object>("ClipX", int.Parse(
                            ParsedObject.GetAttribute("X", element, PARSEDPACKAGENAME),
                            NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("ClipY", int.Parse(
                            ParsedObject.GetAttribute("Y", element, PARSEDPACKAGENAME),
                            NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("ClipWidth", int.Parse(
                            ParsedObject.GetAttribute("Width", element, PARSEDPACKAGENAME),
                            NumberFormatInfo.InvariantInfo)));
                        retVal.Add(new Tuple<string, object>("ClipHeight", int.Parse(
                            ParsedObject.GetAttribute("Height", element, PARSEDPACKAGENAME),
                            NumberFormatInfo.InvariantInfo)));
                        break;
                }

            package.Type = PARSEDPACKAGENAME;
            package.Values.AddRange(retVal);
            // Values are appended to the base list, and the constructor walks them in this order.
            return package;
        }

        /// <summary>
        /// Parameterless path, which Copy needs for Activator.CreateInstance. It registers the new
        /// sprite, and PostCopyActions later re-registers it.
        /// </summary>
        [Preserve]
        public Sprite()
            : this(false, null) { }

        /// <summary>
        /// Requires GraphicsManager to be initialised first. The sprite starts hidden with no
        /// texture, and skipRegister leaves registration to the caller.
        /// </summary>
        public Sprite(bool skipRegister = false, string name = null) : base(name, true)
        {
            if (!GraphicsManager.HasInit())
                throw new GraphicsException("Graphics Manager Init has to be called before creating a sprite");
            // Setting Visible runs CheckShouldDraw, so the sprite is skipped at render time until
            // it is shown.
            Visible = false;
            if (!skipRegister)
            {
                GraphicsManager.RegisterSprite(this);
                _RegisteredWithGraphicsManager = true;
            }

            Colour = (Colour)Vector4.One;
        }

        /// <summary>
        /// GetTexture only looks the name up and does not load it, unlike SetTexture. The sprite
        /// lands on Z 0.
        /// </summary>
        public Sprite(string textureName, float x = 0.0f, float y = 0.0f, bool hidden = true) : this(0,
            TextureManager.GetTexture(textureName), x, y, hidden)
        {
        }

        public Sprite(Texture texture, float x = 0.0f, float y = 0.0f, bool hidden = true)
            : this(0, texture, x, y, hidden) { }

        /// <summary>
        /// Same name lookup as above but with an explicit Z.
        /// </summary>
        public Sprite(int z, string textureName, float x = 0.0f, float y = 0.0f, bool hidden = true) : this(z,
            TextureManager.GetTexture(textureName), x, y, hidden)
        {
        }

        /// <summary>
        /// Main texture constructor. The texture must not be null, because its Width and Height are
        /// read directly after assignment.
        /// </summary>
        public Sprite(int z, Texture texture, float x = 0.0f, float y = 0.0f, bool hidden = true, string name = null) :
            base(name, true)
        {
            if (!GraphicsManager.HasInit())
                throw new GraphicsException("Graphics Manager Init has to be called before creating a sprite");
            // The Texture setter already sizes the quad to the texture; the explicit Width and
            // Height assignments below repeat that from BaseQuad.Tex.
            Texture = texture;
            X = x;
            Y = y;
            // Set after the X and Y writes, while _RegisteredWithGraphicsManager is still false,
            // so no re-register happens here; registration follows below.
            Z = z;
            Width = BaseQuad.Tex.Width;
            Height = BaseQuad.Tex.Height;
            Colour = (Colour)Vector4.One;
            // hidden defaults to true, so these sprites are invisible until shown.
            Visible = !hidden;
            GraphicsManager.RegisterSprite(this);
            _RegisteredWithGraphicsManager = true;
        }

        /// <summary>
        /// Control the colour of the sprite through here, note no colour channel can go beyond 1.0 or below 
        /// 0.0 (it will be clamped internally)
        /// </summary>
        public virtual Colour Colour
        {
            get { return BaseQuad.Colour; }
            set
            {
                // An equal colour returns early, skipping both the clamp and the draw check.
                if (BaseQuad.Colour == value) return;

                // Clamped per channel, e.g. (1.5, -0.2, 0.5, 1) is stored as (1, 0, 0.5, 1).
                BaseQuad.Colour = value;
                BaseQuad.Colour = (Colour)Vector4.Min((Vector4)BaseQuad.Colour, Vector4.One);
                BaseQuad.Colour = (Colour)Vector4.Max((Vector4)BaseQuad.Colour, Vector4.Zero);

                // Alpha may have crossed the 0.01 cut-off, so the skip flag is recomputed.
                CheckShouldDraw();
            }
        }

        public virtual Texture Texture
        {
            get { return BaseQuad.Tex; }
            set
            {
                // Throws IsDisposedException once the sprite is disposed.
                if (IsDisposed()) throw new IsDisposedException();
                // A null texture is stored, but size and matrices stay as they were;
                // InternalShouldDraw then refuses to draw the sprite.
                BaseQuad.Tex = value;
                if (value == null) return;

                // Adopts the texture's pixel size, replacing any size set earlier.
                Width = value.Width;
                Height = value.Height;

                // Forced even when the size is unchanged, because the Width and Height setters
                // invalidate only on a real change.
                _BufferedTranslateMatrixInvalid = true;
                _BufferedRotationMatrixInvalid = true;
                _BufferedScaleMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Control whether the clipper will be used while rendering this sprite
        /// </summary>
        public virtual bool ClipperState
        {
            // Routes through the virtual methods so subclass overrides also apply to the property.
            get { return GetClipperState(); }
            set { SetClipperState(value); }
        }

        /// <summary>
        /// Allows you to control the clipper bounds directly
        /// </summary>
        public virtual Vector4 ClipperBounds
        {
            // Packs X, Y, Width and Height into the vector's X, Y, Z and W.
            get { return GetClipperBounds(); }
            set { SetClipperBounds(value); }
        }

        /// <summary>
        /// Skip when hidden, when |alpha| is below 0.01 (e.g. 0.005), or when the invisible
        /// override is set. Every setter touching these calls back here.
        /// </summary>
        protected virtual void CheckShouldDraw()
        {
            _SkipRender = IsHidden() || Math.Abs(BaseQuad.Colour.A) < 0.01f || _InvisibleOverride;
        }

        /// <summary>
        /// The alpha channel, between 0.0 and 1.0
        /// </summary>
        public virtual float Alpha
        {
            get { return BaseQuad.Colour.A; }
            set
            {
                // Clamped to 0..1, e.g. 1.2 becomes 1.0. Unlike Colour, there is no early return
                // for an unchanged value.
                BaseQuad.Colour.A = value.Clamp(0.0f, 1.0f);

                CheckShouldDraw();
            }
        }

        /// <summary>
        /// The Horizontal alignment of the Sprite (default being left)
        /// </summary>
        public virtual HorizontalAlignment HorizontalAlign
        {
            // Setting the alignment raises no matrix flag; the new value reaches the baked corners
            // on the next bake caused by any other change.
            get { return _HorizontalAlignment; }
            set { _HorizontalAlignment = value; }
        }

        /// <summary>
        /// The Vertical alignment of the Sprite (default being top)
        /// </summary>
        public virtual VerticalAlignment VerticalAlign
        {
            get { return _VerticalAlignment; }
            set { _VerticalAlignment = value; }
        }

        /// <summary>
        /// Compares the incoming Sprite s Z value to this
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public int CompareTo(Sprite s)
        {
            // Orders by ascending Z: Z 3 against Z 5 gives -2, so the lower Z sorts first. The
            // argument must not be null.
            return _Z - s.Z;
        }

        public override void Dispose()
        {
            // Each step runs inside the try. If one throws, the rest, including base.Dispose, are
            // skipped and only a warning is logged.
            try
            {
                _SkipRender = true; //If something keeps a reference to this around, at least we wont break graphics
                _CustomShader = null;
                // Unregisters only if this sprite registered itself, matching the flag set by the
                // constructors.
                if (_RegisteredWithGraphicsManager) GraphicsManager.UnRegisterSprite(this);
                // Input listeners are only ever registered in debug builds, mirroring the
                // InputEnabled setter.
                if (GameCore.Debug)
                    if (InputEnabled)
                        InputManager.UnRegisterInputListener(this);
                base.Dispose();
            }
            catch (Exception)
            {
                Logger.Log(Logger.LogType.WARNING, "Sprite Dispose Exceptioned");
            }
        }

        /// <summary>
        /// Sprites have no per-frame logic of their own; subclasses can override this.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>
        /// Allows you to apply a custom shader to this sprite specifically;
        /// uses the shader programs loaded within the Graphics Manager
        /// </summary>
        /// <param name="customShader"></param>
        public virtual void SetCustomShader(Shader customShader)
        {
            // Stored for the renderer only; nothing here validates the shader.
            _CustomShader = customShader;
        }

        /// <summary>
        /// Returns the current custom shader for this sprite
        /// </summary>
        /// <returns></returns>
        public virtual Shader GetCustomShader()
        {
            return _CustomShader;
        }

        /// <summary>
        /// Sets the texture for this sprite
        /// If the Texture does not exist in The Texture Manager, it will load it from the Filesys
        /// </summary>
        /// <param name="texture"></param>
        public virtual void SetTexture(string texture)
        {
            // Uses the cached texture if present, otherwise loads it and fetches it again; it then
            // goes through the Texture setter, so the sprite adopts the texture size.
            if (!TextureManager.TryGetTexture(texture, out Texture tex))
            {
                TextureManager.LoadTexture(texture);
                tex = TextureManager.GetTexture(texture);
            }

            Texture = tex;
        }

        /// <summary>
        /// Is this sprite within the area provided?
        /// </summary>
        /// <param name="x">left most edge</param>
        /// <param name="y">top most edge</param>
        /// <param name="right">right most edge</param>
        /// <param name="bottom">bottom most edge</param>
        /// <returns></returns>
        public virtual bool VisibleWithinBounds(int x, int y, int right, int bottom)
        {
            // Loose overlap test on the last baked corners; it does not bake, so stale state gives
            // stale answers. A disposed sprite is never visible.
            if (IsDisposed()) return false;

            // spriteSize holds the bottom-right corner, not a size. Without rotation, Tl and Br
            // already bound the quad.
            var spriteLocation = _BakedPositionTl.Xy;
            var spriteSize = _BakedPositionBr.Xy;

            // Below 0.0001 radians the sprite counts as unrotated. Otherwise the min and max of
            // all four corners give the axis-aligned box.
            if (Math.Abs(_Rotation) > 0.0001)
            {
                var computedX = Math.Min(_BakedPositionTl.X, _BakedPositionBr.X);
                computedX = Math.Min(computedX, _BakedPositionBl.X);
                computedX = Math.Min(computedX, _BakedPositionTr.X);
                var computedY = Math.Min(_BakedPositionTl.Y, _BakedPositionBr.Y);
                computedY = Math.Min(computedY, _BakedPositionBl.Y);
                computedY = Math.Min(computedY, _BakedPositionTr.Y);

                spriteLocation = new Vector2(computedX, computedY);

                var computedRX = Math.Max(_BakedPositionTl.X, _BakedPositionBr.X);
                computedRX = Math.Max(computedRX, _BakedPositionBl.X);
                computedRX = Math.Max(computedRX, _BakedPositionTr.X);
                var computedRY = Math.Max(_BakedPositionTl.Y, _BakedPositionBr.Y);
                computedRY = Math.Max(computedRY, _BakedPositionBl.Y);
                computedRY = Math.Max(computedRY, _BakedPositionTr.Y);

                spriteSize = new Vector2(computedRX, computedRY);
            }

            // check if this object is fully to the right, left, top or bottom of the sprite - No need to compute the rest
            if (spriteSize.X < x) return false;
            // Comparisons are strict, so touching counts as visible: a box spanning 10..50 against
            // x = 50 passes, because 50 < 50 is false.
            if (spriteSize.Y < y) return false;
            if (spriteLocation.X > right) return false;
            if (spriteLocation.Y > bottom) return false;

            return true;
        }

        /// <summary>
        /// Draw-time gate: rejects disposed or skipped sprites, bakes, culls against the viewport
        /// and rejects textureless sprites.
        /// </summary>
        internal virtual bool InternalShouldDraw(int x, int y, int right, int bottom)
        {
            if (_Disposed) return false;
            if (_SkipRender) return false; //Should we draw in the first place?

            // Bakes here so the corners read below are current, unlike VisibleWithinBounds.
            UpdateBakedPosition();

            var spriteLocation = _BakedPositionTl.Xy;
            var spriteSize = _BakedPositionBr.Xy;

            // Same bounding box as VisibleWithinBounds: for a rotated sprite it takes the min and
            // max over all four baked corners.
            if (Math.Abs(_Rotation) > 0.0001)
            {
                var computedX = Math.Min(_BakedPositionTl.X, _BakedPositionBr.X);
                computedX = Math.Min(computedX, _BakedPositionBl.X);
                computedX = Math.Min(computedX, _BakedPositionTr.X);
                var computedY = Math.Min(_BakedPositionTl.Y, _BakedPositionBr.Y);
                computedY = Math.Min(computedY, _BakedPositionBl.Y);
                computedY = Math.Min(computedY, _BakedPositionTr.Y);

                spriteLocation = new Vector2(computedX, computedY);

                var computedRX = Math.Max(_BakedPositionTl.X, _BakedPositionBr.X);
                computedRX = Math.Max(computedRX, _BakedPositionBl.X);
                computedRX = Math.Max(computedRX, _BakedPositionTr.X);
                var computedRY = Math.Max(_BakedPositionTl.Y, _BakedPositionBr.Y);
                computedRY = Math.Max(computedRY, _BakedPositionBl.Y);
                computedRY = Math.Max(computedRY, _BakedPositionTr.Y);

                spriteSize = new Vector2(computedRX, computedRY);
            }

            // check if this object is fully to the right, left, top or bottom of the sprite - No need to compute the rest
            //Super precise checking.
            if (spriteLocation.X < x && spriteSize.X <= x) return false;
            if (spriteLocation.Y < y && spriteSize.Y <= y) return false;
            if (spriteLocation.X >= right && spriteSize.X > right) return false;
            if (spriteLocation.Y >= bottom && spriteSize.Y > bottom) return false;

            // A missing texture, or a SourceTextureID of -1, blocks drawing; the warning is logged
            // only in debug builds.
            if (Texture == null || Texture.SourceTextureID == -1)
            {
                if (GameCore.Debug)
                    Logger.Log(Logger.LogType.WARNING, "Attempted to Draw Textureless Sprite " + Name);
                return false;
            }

            return true;
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                // Base visibility is updated first, then the cached skip flag follows it.
                base.Visible = value;
                CheckShouldDraw();
            }
        }

        public override void SetInvisibleOverride(bool invisibleOverride)
        {
            // Same pattern as Visible: the base stores the override, then the skip flag is
            // refreshed.
            base.SetInvisibleOverride(invisibleOverride);
            CheckShouldDraw();
        }

        public virtual object Copy()
        {
            // Needs a parameterless constructor on the runtime type; for Sprite that constructor
            // registers the new instance.
            var copy = Activator.CreateInstance(GetType());
            // Shallow copy of every non-static field that GetRuntimeFields reports, so reference
            // fields such as BaseQuad, the texture and the adjuster start out shared.
            foreach (FieldInfo field in GetType().GetRuntimeFields().ToArray().Where(a => !a.IsStatic))
                field.SetValue(copy, field.GetValue(this));
            // Each readable and writable property except Name is then re-assigned, which runs
            // setter side effects such as clamping and skip-flag checks.
            foreach (PropertyInfo property in
                GetType().GetRuntimeProperties().Where(x => x.CanRead && x.CanWrite && !x.Name.Equals("Name")))
                property.SetValue(copy, property.GetValue(this));
            // Gives this sprite a fresh deep copy of the quad, so the original and the copy no
            // longer share one Poly.
            BaseQuad = BaseQuad.DeepCopy();
            ((Sprite)copy).PostCopyActions();
            return copy;
        }

        /// <summary>
        /// Copies field and property values from the given sprite into this one. Registration is
        /// left untouched, unlike Copy.
        /// </summary>
        public virtual void Clone(Sprite symbolToCloneFrom)
        {
            foreach (FieldInfo field in GetType().GetRuntimeFields().ToArray())
                field.SetValue(this, field.GetValue(symbolToCloneFrom));
            foreach (PropertyInfo property in
                GetType().GetRuntimeProperties().Where(x => x.CanRead && x.CanWrite && !x.Name.Equals("Name")))
                property.SetValue(this, property.GetValue(symbolToCloneFrom));
            // Replaces the quad, now shared with the source, by a deep copy; the flags below then
            // force a full rebake.
            BaseQuad = BaseQuad.DeepCopy();
            _BufferedRotationMatrixInvalid = true;
            _BufferedScaleMatrixInvalid = true;
            _BufferedTranslateMatrixInvalid = true;
        }

        protected virtual void PostCopyActions()
        {
            // Removed first, then added again, so a sprite already registered by its constructor
            // ends up in the manager through one fresh registration.
            if (_RegisteredWithGraphicsManager) GraphicsManager.UnRegisterSprite(this);
            GraphicsManager.RegisterSprite(this);
            _RegisteredWithGraphicsManager = true;

            // Copied flags may say clean, so a full rebake is forced for the new quad.
            _BufferedRotationMatrixInvalid = true;
            _BufferedScaleMatrixInvalid = true;
            _BufferedTranslateMatrixInvalid = true;
        }

        /// <summary>
        /// Control whether the individual Sprite has a Clipper set or not
        /// </summary>
        /// <param name="newState"></param>
        public virtual void SetClipperState(bool newState)
        {
            // Stores the flag only; any clipping is applied by whatever reads ClipperState.
            _ClipRectActive = newState;
        }

        /// <summary>
        /// Returns the active state of the Sprite's Clipper
        /// </summary>
        /// <returns></returns>
        public virtual bool GetClipperState()
        {
            return _ClipRectActive;
        }

        /// <summary>
        /// Allows you to control the clipper bounds directly
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public virtual void SetClipperBounds(int x, int y, int width, int height)
        {
            _ClipRectX = x;
            _ClipRectY = y;
            _ClipRectWidth = width;
            _ClipRectHeight = height;
        }

        /// <summary>
        /// Convenience method
        /// </summary>
        /// <param name="newclipper"></param>
        public virtual void SetClipperBounds(Vector4 newclipper)
        {
            // The int casts truncate toward zero, e.g. 10.7 becomes 10 and -2.5 becomes -2.
            _ClipRectX = (int)newclipper.X;
            _ClipRectY = (int)newclipper.Y;
            _ClipRectWidth = (int)newclipper.Z;
            _ClipRectHeight = (int)newclipper.W;
        }

        /// <summary>
        /// Returns the clipper bounds all packed into a vector4
        /// </summary>
        /// <returns></returns>
        public virtual Vector4 GetClipperBounds()
        {
            return new Vector4(_ClipRectX, _ClipRectY, _ClipRectWidth, _ClipRectHeight);
        }

        /// <summary>
        /// Convenience Method
        /// </summary>
        /// <param name="newclipper"></param>
        public virtual void SetClipperBounds(Rect newclipper)
        {
            // Same truncation as the Vector4 overload.
            _ClipRectX = (int)newclipper.X;
            _ClipRectY = (int)newclipper.Y;
            _ClipRectWidth = (int)newclipper.Width;
            _ClipRectHeight = (int)newclipper.Height;
        }

        /// <summary>
        /// By default returns the unscaled quad size; with scaled it multiplies by the scales,
        /// which may give a negative size for a negative scale.
        /// </summary>
        public virtual Vector2 GetSize(bool scaled = false)
        {
            if (!scaled)
                return new Vector2(Width, Height);
            return new Vector2(Width * ScaleX, Height * ScaleY);
        }

        /// <summary>
        /// Get the Position of the Sprite (Top Left) but with internal adjustments made to return the center position (absolute)
        /// </summary>
        public virtual Vector2 GetCenterPosition()
        {
            // X and Y are the alignment anchor, so the offset to the centre depends on alignment.
            // For LEFT with Width 100, ScaleX 2 and X 10 the result is 10 + 50 * 2 = 110; CENTER
            // adds nothing. Rotation is ignored.
            var xOffsetCenter = Width * 0.5f;
            if (HorizontalAlign == HorizontalAlignment.CENTER)
                xOffsetCenter = 0.0f;
            else if (HorizontalAlign == HorizontalAlignment.RIGHT)
                xOffsetCenter = -xOffsetCenter;
            var yOffsetCenter = Height * 0.5f;
            if (VerticalAlign == VerticalAlignment.CENTER)
                yOffsetCenter = 0.0f;
            else if (VerticalAlign == VerticalAlignment.BOTTOM)
                yOffsetCenter = -yOffsetCenter;
            return new Vector2(X + xOffsetCenter * ScaleX, Y + yOffsetCenter * ScaleY);
        }

        public override void SetPosition(float x, float y)
        {
            // Unlike the Position property, this also calls PositionHasChanged after moving.
            X = x;
            Y = y;
            PositionHasChanged();
        }

        /// <summary>
        /// Allows you to rotate the sprite by the amount in the variable provided based on the existing rotation
        /// </summary>
        /// <param name="rotation"></param>
        public virtual void Rotate(float rotation)
        {
            // Relative change in radians, applied through Rotation so the rotation matrix is
            // invalidated.
            Rotation = Rotation + rotation;
        }

        /// <summary>
        /// returns whether we should skip rendering this sprite or not
        /// </summary>
        /// <returns></returns>
        internal virtual bool ShouldSkipRender()
        {
            // Returns the flag last computed by CheckShouldDraw without re-checking.
            return _SkipRender;
        }

        /// <summary>
        /// Rebuilds only the stale matrices, then transforms a local box into world-space corners;
        /// it returns at once when every flag is clean.
        /// </summary>
        private void UpdateBakedPosition()
        {
            if (!_BufferedRotationMatrixInvalid && !_BufferedScaleMatrixInvalid && !_BufferedTranslateMatrixInvalid)
                return;

            // Local offset that makes X and Y the chosen anchor, e.g. with width 64 and RIGHT
            // alignment the box spans X - 64 to X.
            var anchorLocation = new Vector3(0.0f, 0.0f, 0.0f);
            switch (HorizontalAlign)
            {
                case HorizontalAlignment.CENTER:
                    anchorLocation.X -= Width / 2.0f;
                    break;
                case HorizontalAlignment.RIGHT:
                    anchorLocation.X -= Width;
                    break;
            }
            switch (VerticalAlign)
            {
                case VerticalAlignment.CENTER:
                    anchorLocation.Y -= Height / 2.0f;
                    break;
                case VerticalAlignment.BOTTOM:
                    anchorLocation.Y -= Height;
                    break;
            }

            if (_BufferedScaleMatrixInvalid)
            {
                // Origin percentages times the current size give the pivot in pixels; the matrix
                // translates the pivot to zero, scales, and translates back.
                var absoluteScaleOrigin = new Vector3(_ScaleOriginXPercent * Width, _ScaleOriginYPercent * Height, 0);
                _BufferedScaleMatrix = Matrix4.CreateTranslation(-absoluteScaleOrigin) *
                                       Matrix4.CreateScale(_Scale.X, _Scale.Y, 1.0f) *
                                       Matrix4.CreateTranslation(absoluteScaleOrigin);
            }

            // Also rebuilt when the scale flag is set, since the size setters raise it and the
            // rotation pivot depends on the size.
            if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid)
            {
                var absoluteRotationOrigin =
                    new Vector3(_RotationOriginXPercent * Width, _RotationOriginYPercent * Height, 0);
                _BufferedRotationMatrix = Matrix4.CreateTranslation(-absoluteRotationOrigin) *
                                          Matrix4.CreateRotationZ(_Rotation) *
                                          Matrix4.CreateTranslation(absoluteRotationOrigin);
                _BufferedRotationMatrixInvalid = false;
            }

            // Cleared only after the rotation check above, which still reads it; clearing it
            // earlier would skip the rotation rebuild on a size change.
            _BufferedScaleMatrixInvalid = false;
            if (_BufferedTranslateMatrixInvalid)
            {
                // Translation comes from the quad's top-left, which the X and Y setters maintain.
                _BufferedTranslateMatrix = Matrix4.CreateTranslation(BaseQuad.Tl);
                _BufferedTranslateMatrixInvalid = false;
            }

            // Vector3.TransformPosition treats the point as a row vector, so this product rotates
            // first, then scales, then translates.
            _BufferedOverallMatrix = Matrix4.Identity;
            _BufferedOverallMatrix *= _BufferedRotationMatrix;
            _BufferedOverallMatrix *= _BufferedScaleMatrix;
            _BufferedOverallMatrix *= _BufferedTranslateMatrix;

            // Br minus Tl equals (Width, Height), so the box runs from the anchor to anchor plus
            // size. With X 100, Y 50, size 64 by 32 and no transform, the corners become (100,50)
            // and (164,82).
            _BakedPositionTl = anchorLocation;
            _BakedPositionBr = (BaseQuad.Br - BaseQuad.Tl) + anchorLocation;
            _BakedPositionTr = new Vector3(_BakedPositionBr.X, _BakedPositionTl.Y, 0);
            _BakedPositionBl = new Vector3(_BakedPositionTl.X, _BakedPositionBr.Y, 0);

            // All four corners go through one matrix, so Tr and Bl stay consistent under rotation.
            _BakedPositionTl = Vector3.TransformPosition(_BakedPositionTl, _BufferedOverallMatrix);
            _BakedPositionTr = Vector3.TransformPosition(_BakedPositionTr, _BufferedOverallMatrix);
            _BakedPositionBl = Vector3.TransformPosition(_BakedPositionBl, _BufferedOverallMatrix);
            _BakedPositionBr = Vector3.TransformPosition(_BakedPositionBr, _BufferedOverallMatrix);
        }

        #region LegacyVBOMethods

        /// <summary>
        /// Appends to "adds" the sprite onto a growing float array containing information concerning the vertices of many different sprites
        /// Along with incrementing the positional variable the method was provided as well as the index position related to how many indicies
        /// the sprite contains
        /// </summary>
        /// <param name="vertexArray"></param>
        /// <param name="indexList"></param>
        /// <param name="vertPos"></param>
        /// <param name="indexPos"></param>
#pragma warning disable 1591
        public virtual void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos,
            ref int indexPos)
#pragma warning restore 1591
        {
            // Caller supplies pre-sized arrays and running cursors; the corners must already be
            // baked, e.g. by InternalShouldDraw or QuadValue.
            int initialVertPos = vertPos;

            // Two floats per vertex in the order Tl, Bl, Br, Tr, which AppendToVBO_TC and
            // AppendToVBO_C must match.
            vertexArray[vertPos++] = _BakedPositionTl.X;
            vertexArray[vertPos++] = _BakedPositionTl.Y;

            vertexArray[vertPos++] = _BakedPositionBl.X;
            vertexArray[vertPos++] = _BakedPositionBl.Y;

            vertexArray[vertPos++] = _BakedPositionBr.X;
            vertexArray[vertPos++] = _BakedPositionBr.Y;

            vertexArray[vertPos++] = _BakedPositionTr.X;
            vertexArray[vertPos++] = _BakedPositionTr.Y;

            // The vertex number is the float cursor halved. Two triangles follow, Tl-Bl-Br and
            // Tl-Br-Tr; at vertPos 16 the indices are 8, 9, 10, 8, 10, 11. The unchecked ushort
            // cast wraps past 65535.
            indexList[indexPos++] = (ushort)((initialVertPos / 2) + 0);
            indexList[indexPos++] = (ushort)((initialVertPos / 2) + 1);
            indexList[indexPos++] = (ushort)((initialVertPos / 2) + 2);
            indexList[indexPos++] = (ushort)((initialVertPos / 2) + 0);
            indexList[indexPos++] = (ushort)((initialVertPos / 2) + 2);
            indexList[indexPos++] = (ushort)((initialVertPos / 2) + 3);
        }

        /// <summary>
        /// Appends to "adds" the sprite onto a growing float array containing information concerning the vertices of many different sprites
        /// Along with incrementing the index position provided
        /// </summary>
        /// <param name="textureCoordinateArray"></param>
        /// <param name="position"></param>
#pragma warning disable 1591
        public virtual void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
#pragma warning restore 1591
        {
            // With no texture nothing is written and the cursor does not move.
            if (BaseQuad.Tex == null) return;

            // UVs come from the texture's source rectangle in the same corner order as the
            // vertices.
            textureCoordinateArray[position++] = BaseQuad.Tex.SourceTlUvX;
            textureCoordinateArray[position++] = BaseQuad.Tex.SourceTlUvY;

            textureCoordinateArray[position++] = BaseQuad.Tex.SourceBlUvX;
            textureCoordinateArray[position++] = BaseQuad.Tex.SourceBlUvY;

            textureCoordinateArray[position++] = BaseQuad.Tex.SourceBrUvX;
            textureCoordinateArray[position++] = BaseQuad.Tex.SourceBrUvY;

            textureCoordinateArray[position++] = BaseQuad.Tex.SourceTrUvX;
            textureCoordinateArray[position++] = BaseQuad.Tex.SourceTrUvY;
        }

        /// <summary>
        /// Appends to "adds" the sprite onto a growing float array containing information concerning the vertices of many different sprites
        /// Along with incrementing the index position provided
        /// </summary>
        /// <param name="colorArray"></param>
        /// <param name="position"></param>
#pragma warning disable 1591
        public virtual void AppendToVBO_C(ref byte[] colorArray, ref int position)
#pragma warning restore 1591
        {
            // The same RGBA is repeated for all four vertices, 16 bytes in total.
            for (int i = 0; i < 4; i++) // four times, four verts, one per pair
            {
                // Each channel is scaled to 0..255 and truncated, e.g. 0.5 becomes 127.
                colorArray[position++] = (byte)(BaseQuad.Colour.R * 255.0f);
                colorArray[position++] = (byte)(BaseQuad.Colour.G * 255.0f);
                colorArray[position++] = (byte)(BaseQuad.Colour.B * 255.0f);
                colorArray[position++] = (byte)(BaseQuad.Colour.A * 255.0f);
            }
        }

        #endregion

        /// <summary>
        /// Returns the Quad Value of this sprite
        /// </summary>
#pragma warning disable 1591
        public virtual int QuadValue()
#pragma warning restore 1591
        {
            // Bakes as a side effect so the VBO append methods see current corners; returns a
            // count of one quad.
            UpdateBakedPosition();
            return 1; //A single quad is the unit.
        }

        #region GSET

        public override float X
        {
            get { return BaseQuad.Tl.X; }
            set
            {
                // Changes below 0.00001 are ignored, which keeps the translation cache clean for
                // no-op writes.
                float v = BaseQuad.Tl.X - value;

                if ((v > 0 ? v : -v) > 0.00001)
                {
                    // Only Tl and Br are kept in step, and these are the two corners
                    // UpdateBakedPosition reads; Br keeps the quad width.
                    BaseQuad.Tl.X = value;
                    BaseQuad.Br.X = BaseQuad.Tl.X + BaseQuad.Width;

                    _BufferedTranslateMatrixInvalid = true;
                }
            }
        }

        public override float Y
        {
            get { return BaseQuad.Tl.Y; }
            set
            {
                // Same threshold and bookkeeping as X, on the vertical axis.
                float v = BaseQuad.Tl.Y - value;

                if ((v > 0 ? v : -v) > 0.00001)
                {
                    BaseQuad.Tl.Y = value;
                    BaseQuad.Br.Y = BaseQuad.Tl.Y + BaseQuad.Height;

                    _BufferedTranslateMatrixInvalid = true;
                }
            }
        }

        public override int Z
        {
            get { return _Z; }
            set
            {
                // Re-registering reorders the sprite in GraphicsManager by its new Z; an
                // unregistered sprite just stores the value.
                if (_Z == value) return;
                _Z = value;

                //This objects Z index has changed, the object needs to be "reordered" within the sprite manager.
                if (_RegisteredWithGraphicsManager)
                {
                    GraphicsManager.UnRegisterSprite(this);
                    GraphicsManager.RegisterSprite(this);
                }
            }
        }

        public override float Width
        {
            get { return BaseQuad.Width; }
            set
            {
                // Below 0.00001 the write is ignored. Br follows the new width, and all matrices
                // are invalidated because the pivots and anchor scale with size.
                if (!(Math.Abs(value - BaseQuad.Width) > 0.00001)) return;

                // The pixel origins are not rescaled when the size changes; the bake uses the
                // stored percentages, so the pivots move in proportion.
                BaseQuad.Width = value;
                BaseQuad.Br.X = BaseQuad.Tl.X + BaseQuad.Width;

                _BufferedTranslateMatrixInvalid = true;
                _BufferedScaleMatrixInvalid = true;
                _BufferedRotationMatrixInvalid = true;
            }
        }

        public override float Height
        {
            get { return BaseQuad.Height; }
            set
            {
                // Same threshold and invalidation as Width, on the vertical axis.
                if (!(Math.Abs(BaseQuad.Height - value) > 0.00001)) return;

                BaseQuad.Height = value;
                BaseQuad.Br.Y = BaseQuad.Tl.Y + BaseQuad.Height;

                _BufferedTranslateMatrixInvalid = true;
                _BufferedScaleMatrixInvalid = true;
                _BufferedRotationMatrixInvalid = true;
            }
        }

        public virtual Vector2 Size
        {
            // Unscaled size; use GetSize(true) for the scaled one.
            get { return GetSize(); }
            set
            {
                Width = value.X;
                Height = value.Y;
            }
        }

        public override Vector2 Position
        {
            get { return new Vector2(X, Y); }
            set
            {
                // Goes through the X and Y setters but, unlike SetPosition, does not call
                // PositionHasChanged.
                X = value.X;
                Y = value.Y;
            }
        }

        public virtual float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                // No change threshold; every write invalidates the scale matrix.
                _Scale.X = value;
                _BufferedScaleMatrixInvalid = true;
            }
        }

        public virtual float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale.Y = value;
                _BufferedScaleMatrixInvalid = true;
            }
        }

        public virtual float Scale
        {
            set
            {
                // Write-only shortcut that applies a uniform scale to both axes.
                _Scale.X = value;
                _Scale.Y = value;
                _BufferedScaleMatrixInvalid = true;
            }
        }

        public virtual Vector2 TopLeft
        {
            get
            {
                // Bakes first if anything is stale, so the result includes alignment, rotation and
                // scale.
                if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid || _BufferedTranslateMatrixInvalid)
                    UpdateBakedPosition();
                return _BakedPositionTl.Xy;
            }
        }

        public virtual Vector2 TopRight
        {
            get
            {
                // Same lazy bake before reading the baked corner.
                if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid || _BufferedTranslateMatrixInvalid)
                    UpdateBakedPosition();
                return _BakedPositionTr.Xy;
            }
        }

        public virtual Vector2 BottomLeft
        {
            get
            {
                // Same lazy bake before reading the baked corner.
                if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid || _BufferedTranslateMatrixInvalid)
                    UpdateBakedPosition();
                return _BakedPositionBl.Xy;
            }
        }

        public virtual Vector2 BottomRight
        {
            get
            {
                // Same lazy bake before reading the baked corner.
                if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid || _BufferedTranslateMatrixInvalid)
                    UpdateBakedPosition();
                return _BakedPositionBr.Xy;
            }
        }

        public virtual float ScaleOriginX
        {
            set
            {
                // Stored in pixels and turned into a fraction when the width is non-zero, e.g. 16
                // on width 64 gives 0.25. At zero width the previous percentage stays.
                _ScaleOrigin.X = value;
                if (Math.Abs(Width) > float.Epsilon)
                    _ScaleOriginXPercent = ScaleOriginX / Width;
                _BufferedScaleMatrixInvalid = true;
            }
            get { return _ScaleOrigin.X; }
        }

        public virtual float ScaleOriginY
        {
            set
            {
                // Same conversion against Height.
                _ScaleOrigin.Y = value;
                if (Math.Abs(Height) > float.Epsilon)
                    _ScaleOriginYPercent = ScaleOriginY / Height;
                _BufferedScaleMatrixInvalid = true;
            }
            get { return _ScaleOrigin.Y; }
        }

        public virtual Vector2 ScaleOrigin
        {
            set
            {
                // Sets both axes; each percentage updates only when its dimension is non-zero.
                _ScaleOrigin.Xy = value;
                if (Math.Abs(Width) > float.Epsilon)
                    _ScaleOriginXPercent = ScaleOriginX / Width;
                if (Math.Abs(Height) > float.Epsilon)
                    _ScaleOriginYPercent = ScaleOriginY / Height;
                _BufferedScaleMatrixInvalid = true;
            }
            get { return _ScaleOrigin.Xy; }
        }

        public virtual Vector2 ScaleOriginPercent
        {
            set
            {
                // Sets the fractions directly and leaves the pixel origin alone, so the
                // ScaleOrigin getter may then report an older value.
                _ScaleOriginXPercent = value.X;
                _ScaleOriginYPercent = value.Y;
                _BufferedScaleMatrixInvalid = true;
            }
            get { return new Vector2(_ScaleOriginXPercent, _ScaleOriginYPercent); }
        }

        public virtual float Rotation
        {
            get { return _Rotation; }
            set
            {
                // Radians, as passed to Matrix4.CreateRotationZ during the bake.
                _Rotation = value;
                _BufferedRotationMatrixInvalid = true;
            }
        }

        public virtual float RotationOriginX
        {
            set
            {
                // Pixel pivot converted to a fraction of the width when the width is non-zero.
                _RotationOrigin.X = value;
                if (Math.Abs(Width) > float.Epsilon)
                    _RotationOriginXPercent = RotationOriginX / Width;
                _BufferedRotationMatrixInvalid = true;
            }
            get { return _RotationOrigin.X; }
        }

        public virtual float RotationOriginY
        {
            set
            {
                // Same conversion against Height.
                _RotationOrigin.Y = value;
                if (Math.Abs(Height) > float.Epsilon)
                    _RotationOriginYPercent = RotationOriginY / Height;
                _BufferedRotationMatrixInvalid = true;
            }
            get { return _RotationOrigin.Y; }
        }

        public virtual Vector2 RotationOrigin
        {
            set
            {
                // Both axes at once; the zero-size guards match the single-axis setters.
                _RotationOrigin.Xy = value;
                if (Math.Abs(Width) > float.Epsilon)
                    _RotationOriginXPercent = RotationOriginX / Width;
                if (Math.Abs(Height) > float.Epsilon)
                    _RotationOriginYPercent = RotationOriginY / Height;
                _BufferedRotationMatrixInvalid = true;
            }
            get { return _RotationOrigin.Xy; }
        }

        public int ClipRectX
        {
            // Plain storage with no validation and no matrix invalidation.
            get { return _ClipRectX; }
            set { _ClipRectX = value; }
        }

        public int ClipRectY
        {
            get { return _ClipRectY; }
            set { _ClipRectY = value; }
        }

        public int ClipRectWidth
        {
            get { return _ClipRectWidth; }
            set { _ClipRectWidth = value; }
        }

        public int ClipRectHeight
        {
            get { return _ClipRectHeight; }
            set { _ClipRectHeight = value; }
        }

        /// <summary>
        /// Allows you to set whether the Sprite should receieve input events or not
        /// Only works in DEBUG builds, but appears to do nothing in other modes.
        /// </summary>
        public virtual bool InputEnabled
        {
            // Reports false outside debug builds whatever was requested.
            get { return _InputEnabled && GameCore.Debug; }
            set
            {
                // The request is always remembered, but listener registration happens only in
                // debug builds.
                _InputEnabled = value;
                if (value)
                {
                    if (GameCore.Debug) InputManager.RegisterInputListener(this);
                }
                else
                {
                    if (GameCore.Debug) InputManager.UnRegisterInputListener(this);
                }
            }
        }

        /// <summary>
        /// Simply returns the Z value of the sprite, because yeah.
        /// </summary>
        public virtual int TouchPriority
        {
            // Mirrors Z, so higher sprites win touch ordering; writes are ignored.
            get { return Z; }
            set { }
        }

        #endregion

        #region Adjuster

        public virtual bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Only acts while left control is held and no drag is active.
            shouldConsume = false;
            if (_IsPressed)
                return false;

            if (!Keyboard.IsKeyDown(Keyboard.Key.CONTROL_LEFT))
                return false;

            // Relies on PerformHitTest having just created _Adjuster; it captures the grab offset
            // against the current position.
            _Adjuster.Init(position, Position, ParentAnchor);
            _IsPressed = true;
            // Marks the sprite dirty with GraphicsManager, and setting shouldConsume stops the
            // press from reaching other listeners.
            GraphicsManager.AddDirtySprite(this);
            shouldConsume = true;
            return true;
        }

        public virtual void CancelPress(object data = null)
        {
            // Ends the drag and drops the adjuster so the next hit test starts fresh.
            _IsPressed = false;
            _Adjuster?.Dispose();
            _Adjuster = null;
        }

        public virtual bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            // Does nothing without an active adjuster, but always reports the move as handled.
            _Adjuster?.Update(this, position);
            return true;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
            // Same reset as CancelPress.
            _IsPressed = false;
            _Adjuster?.Dispose();
            _Adjuster = null;
        }

        /// <summary>
        /// Decides whether a left-control press hits the sprite and whether it should move or
        /// resize, then stores a matching SpriteAdjuster. Rotation is ignored.
        /// </summary>
        public bool PerformHitTest(Vector2 position)
        {
            if (!Keyboard.IsKeyDown(Keyboard.Key.CONTROL_LEFT) || _IsPressed)
                return false;

            // Adds 10 pixels on each side around the scaled size, using absolute values so
            // negative scales still give a positive area.
            var border = new Vector2(20, 20);
            var size = GetSize(true);
            var actualSize = new Vector2(Math.Abs(size.X), Math.Abs(size.Y)) + border;
            // For LEFT and TOP alignment with X 100 and width 64, the outer rect spans 90 to 174.
            var rect = new Rect(Position - border / 2.0f, actualSize);

            switch (HorizontalAlign)
            {
                case HorizontalAlignment.CENTER:
                    rect.X -= (actualSize.X / 2.0f);
                    break;
                case HorizontalAlignment.RIGHT:
                    rect.X -= actualSize.X;
                    break;
            }

            switch (VerticalAlign)
            {
                case VerticalAlignment.CENTER:
                    rect.Y -= (actualSize.Y / 2.0f);
                    break;
                case VerticalAlignment.BOTTOM:
                    rect.Y -= actualSize.Y;
                    break;
            }

            if (!rect.Contains(position))
                return false;

            // Shrinks back to the sprite's own box (100 to 164 in the example). A press inside
            // this box moves the sprite; a press only inside the border resizes it.
            rect.X += border.X / 2.0f;
            rect.Y += border.Y / 2.0f;
            rect.Width -= border.X;
            rect.Height -= border.Y;

            var topLeft = rect.TopLeft();
            var bottomRight = rect.BottomRight();

            var canMove = rect.Contains(position);
            var scaleTop = false;
            var scaleBottom = false;
            var scaleLeft = false;
            var scaleRight = false;

            // Outside the inner box, each axis picks the edge that was crossed, so a corner sets
            // two flags. At x = 170, past 164, the right edge scales.
            if (!rect.Contains(position)) //Left or Right
            {
                if (position.X > rect.TopRight().X)
                    scaleRight = true;
                else if (position.X < rect.TopLeft().X)
                    scaleLeft = true;
                if (position.Y < rect.TopLeft().Y)
                    scaleTop = true;
                else if (position.Y > rect.BottomRight().Y)
                    scaleBottom = true;
            }

            // The inner box edges become the fixed reference edges for the resize maths.
            _Adjuster = new SpriteAdjuster(canMove, scaleTop, scaleBottom, scaleLeft, scaleRight, topLeft, bottomRight);
            return true;
        }

        #endregion

        #region ShippedClasses

        /// <summary>
        /// A Four Sided (quad) shape containing all the vertex specific information to describe a single sprite
        /// </summary>
        internal class Poly
        {
            /// <summary>
            /// Static, so one matrix is shared by every Poly; each UpdatePosition overwrites it
            /// before using it.
            /// </summary>
            private static Matrix4 _Mtx;
            /// <summary>
            /// Public corners; Sprite itself maintains only Tl and Br, while Tr and Bl matter for
            /// the Poly helpers.
            /// </summary>
            public Vector3 Bl;
            public Vector3 Br;
            public Colour Colour;
            public float Height;
            public Texture Tex;

            public Vector3 Tl;
            public Vector3 Tr;
            /// <summary>
            /// UVs are held as half-precision vectors, so values narrow when converted in.
            /// </summary>
            public Vector2h UvBl;
            public Vector2h UvBr;
            public Vector2h UvTl;
            public Vector2h UvTr;
            public float Width;

            /// <summary>
            /// Used by DeepCopy only; it also overwrites the shared static matrix.
            /// </summary>
            private Poly(Matrix4 mat, Colour col, float width, float height, Vector3 bl, Vector3 br, Vector3 tl, Vector3 tr,
                Texture tex, Vector2 uvBl, Vector2 uvBr, Vector2 uvTl, Vector2 uvTr)
            {
                _Mtx = mat;
                Colour = col;
                Width = width;
                Height = height;
                Bl = bl;
                Br = br;
                Tl = tl;
                Tr = tr;
                Tex = tex;
                UvBl = (Vector2h)uvBl;
                UvBr = (Vector2h)uvBr;
                UvTl = (Vector2h)uvTl;
                UvTr = (Vector2h)uvTr;
            }

            public Poly() { }

            /// <summary>
            /// Create a poly object out of a upright quad shape with no transformations occuring
            /// </summary>
            /// <param name="topLeft"></param>
            /// <param name="width"></param>
            /// <param name="height"></param>
            /// <returns></returns>
            public static Poly FromSimple(Vector3 topLeft, float width, float height)
            {
                // Axis-aligned quad with Z forced to 0 and all four corners filled.
                var p = new Poly
                {
                    Tl = new Vector3(topLeft.X, topLeft.Y, 0),
                    Br = new Vector3(topLeft.X + width, topLeft.Y + height, 0)
                };

                p.Tr = new Vector3(p.Br.X, p.Tl.Y, 0);
                p.Bl = new Vector3(p.Tl.X, p.Br.Y, 0);

                p.Width = width;
                p.Height = height;

                return p;
            }

            /// <summary>
            /// Create a subtly complex shape with rotated, scaled and translated sides
            /// </summary>
            /// <param name="center"></param>
            /// <param name="width"></param>
            /// <param name="height"></param>
            /// <param name="rot"></param>
            /// <param name="rotOrigin"></param>
            /// <param name="scale"></param>
            /// <param name="scaleOrigin"></param>
            /// <returns></returns>
            public static Poly FromComplex(Vector3 center, float width, float height, float rot, Vector3 rotOrigin,
                Vector2 scale, Vector3 scaleOrigin)
            {
                // Built at the origin and then transformed; the value passed as center is applied
                // as a plain translation of that top-left.
                var p = new Poly { Tl = Vector3.Zero, Br = new Vector3(width, height, 0) };

                p.Tr = new Vector3(p.Br.X, p.Tl.Y, 0);
                p.Bl = new Vector3(p.Tl.X, p.Br.Y, 0);

                p.Width = width;
                p.Height = height;

                p.UpdatePosition(center, rot, rotOrigin, scale.X, scale.Y, scaleOrigin);

                return p;
            }

            public void UpdateSize(float width, float height)
            {
                // Recomputes three corners from Tl but leaves the Width and Height fields
                // unchanged.
                Br = new Vector3(Tl.X + width, Tl.Y + height, 0);
                Tr = new Vector3(Br.X, Tl.Y, 0);
                Bl = new Vector3(Tl.X, Br.Y, 0);
            }

            /// <summary>
            /// Update the current position using current state of the object
            /// </summary>
            /// <param name="translation"></param>
            /// <param name="rot"></param>
            /// <param name="rotOrigin"></param>
            /// <param name="scaleX"></param>
            /// <param name="scaleY"></param>
            /// <param name="scaleOrigin"></param>
            public void UpdatePosition(Vector3 translation, float rot = 0.0f, Vector3 rotOrigin = default(Vector3), float scaleX = 1.0f,
                float scaleY = 1.0f, Vector3 scaleOrigin = default(Vector3))
            {
                // Transforms the current corners in place, so each call adds to the earlier ones.
                // Near-zero rotation and near-unit scale are skipped.
                _Mtx = Matrix4.Identity;
                if (Math.Abs(rot) > 0.00001)
                    _Mtx *= Matrix4.CreateTranslation(-rotOrigin) * Matrix4.CreateRotationZ(rot) *
                            Matrix4.CreateTranslation(rotOrigin);

                if (Math.Abs(scaleX - 1.0f) > 0.00001 || Math.Abs(scaleY - 1.0f) > 0.00001)
                    _Mtx *= Matrix4.CreateTranslation(-scaleOrigin) * Matrix4.CreateScale(scaleX, scaleY, 1.0f) *
                            Matrix4.CreateTranslation(scaleOrigin);

                _Mtx *= Matrix4.CreateTranslation(translation);

                Tl = Vector3.TransformPosition(Tl, _Mtx);
                Br = Vector3.TransformPosition(Br, _Mtx);
                Tr = Vector3.TransformPosition(Tr, _Mtx);
                Bl = Vector3.TransformPosition(Bl, _Mtx);
            }

            /// <summary>
            /// Advanced uses only. Allows updating position with custom identity matrices and so forth
            /// </summary>
            /// <param name="translation"></param>
            /// <param name="rotationMatrix"></param>
            /// <param name="scaleMatrix"></param>
            public void UpdatePosition(Vector3 translation, Matrix4 rotationMatrix, Matrix4 scaleMatrix)
            {
                // Applies rotation, then scale, then translation, in the same row-vector order as
                // the Sprite bake.
                _Mtx = Matrix4.Identity;
                _Mtx *= rotationMatrix;
                _Mtx *= scaleMatrix;
                _Mtx *= Matrix4.CreateTranslation(translation);

                Tl = Vector3.TransformPosition(Tl, _Mtx);
                Br = Vector3.TransformPosition(Br, _Mtx);
                Tr = Vector3.TransformPosition(Tr, _Mtx);
                Bl = Vector3.TransformPosition(Bl, _Mtx);
            }

            /// <summary>
            /// Advanced uses only. Allows updating position with custom identity matrices and so forth
            /// </summary>
            /// <param name="translation"></param>
            /// <param name="customIdentityMatrix"></param>
            public void UpdatePosition(Vector3 translation, Matrix4 customIdentityMatrix)
            {
                // The custom matrix is applied before the translation.
                _Mtx = customIdentityMatrix;
                _Mtx *= Matrix4.CreateTranslation(translation);

                Tl = Vector3.TransformPosition(Tl, _Mtx);
                Br = Vector3.TransformPosition(Br, _Mtx);
                Tr = Vector3.TransformPosition(Tr, _Mtx);
                Bl = Vector3.TransformPosition(Bl, _Mtx);
            }

            public Poly DeepCopy()
            {
                // Value fields are copied and Tex stays shared. UVs go through Vector2 and back to
                // half precision.
                return new Poly(_Mtx, Colour, Width, Height, Bl, Br, Tl, Tr, Tex, (Vector2)UvBl, (Vector2)UvBr,
                    (Vector2)UvTl, (Vector2)UvTr);
            }
        }

        /// <summary>
        /// Simple class for doing remote modifications to a provided sprite
        /// </summary>
        internal class SpriteAdjuster : Kraken.Core.Object
        {
            /// <summary>
            /// The move flag and the edge flags come from PerformHitTest; move is set only inside
            /// the sprite box and edges only outside it, so they never combine.
            /// </summary>
            private readonly bool _ShouldMove;
            private readonly bool _ScaleRight;
            private readonly bool _ScaleLeft;
            private readonly bool _ScaleTop;
            private readonly bool _ScaleBottom;

            /// <summary>
            /// Distance from the grabbed point to the edge or position being dragged, kept so the
            /// sprite does not jump to the cursor.
            /// </summary>
            private Vector2 _PressOffset;
            private Vector2 _TopLeft;
            private Vector2 _BottomRight;

            internal SpriteAdjuster(bool move, bool scaleTop, bool scaleBottom, bool scaleLeft, bool scaleRight,
                Vector2 topLeft, Vector2 bottomRight)
            {
                _ScaleLeft = scaleLeft;
                _ScaleRight = scaleRight;
                _ScaleTop = scaleTop;
                _ScaleBottom = scaleBottom;

                _ShouldMove = move;
                _TopLeft = topLeft;
                _BottomRight = bottomRight;
            }

            internal void Init(Vector2 mousePosition, Vector2 spritePosition, Anchor parentAnchor = null)
            {
                // For a move, the offset is from the sprite position. With a parent anchor its
                // absolute position is added, so Update can set Offset in parent space.
                if (_ShouldMove)
                {
                    _PressOffset = mousePosition - spritePosition;
                    if (parentAnchor != null) _PressOffset += parentAnchor.GetAbsolutePosition();
                }
                // A horizontal edge replaces the whole offset, X and Y.
                if (_ScaleRight)
                    _PressOffset = mousePosition - _BottomRight;
                else if (_ScaleLeft)
                    _PressOffset = mousePosition - _TopLeft;

                // A vertical edge then overrides only Y; top and bottom are exclusive.
                if (_ScaleTop)
                {
                    _PressOffset.Y = mousePosition.Y - _TopLeft.Y;
                    return;
                }

                if (_ScaleBottom)
                    _PressOffset.Y = mousePosition.Y - _BottomRight.Y;
            }

            internal void Update(Sprite sprite, Vector2 position)
            {
                // Moving sets Offset when anchored, otherwise Position, and returns without
                // resizing.
                if (_ShouldMove)
                {
                    if (sprite.ParentAnchor != null)
                        sprite.Offset = position - _PressOffset;
                    else
                        sprite.Position = position - _PressOffset;
                    return;
                }

                if (_ScaleRight)
                {
                    // New width is the cursor minus grab offset minus the fixed left edge. With
                    // left edge 100, width 64, a press at 166 (offset 2) and a move to 230, it
                    // gives 128 and ScaleX 2; a zero unscaled width yields an infinite or NaN
                    // scale.
                    float newSize = (position.X - _PressOffset.X) - _TopLeft.X;
                    float size = sprite.GetSize().X;

                    sprite.ScaleX = newSize / size;
                }
                else if (_ScaleLeft)
                {
                    // Width is measured back from the fixed right edge, and ScaleX becomes that
                    // width over the unscaled width.
                    float newSize = -(position.X - _BottomRight.X + _PressOffset.X);
                    float size = sprite.GetSize().X;
                    sprite.ScaleX = newSize / size;
                    // Only LEFT alignment moves X (or XOffset when anchored) from the original
                    // edges and the new width; other alignments keep their position.
                    if (sprite.HorizontalAlign == HorizontalAlignment.LEFT)
                    {
                        if (sprite.ParentAnchor != null)
                            sprite.XOffset = (_TopLeft.X + (_BottomRight.X - _TopLeft.X - newSize)) - _PressOffset.X;
                        else
                            sprite.X = (_TopLeft.X + (_BottomRight.X - _TopLeft.X - newSize)) -
                                        _PressOffset.X;
                    }
                }


                if (_ScaleTop)
                {
                    // Mirrors the left edge: height is measured up from the fixed bottom edge.
                    float newPos = -(position.Y - _BottomRight.Y + _PressOffset.Y);
                    float size = sprite.GetSize().Y;
                    sprite.ScaleY = newPos / size;
                    // Only TOP alignment moves Y (or YOffset when anchored).
                    if (sprite.VerticalAlign == VerticalAlignment.TOP)
                    {
                        if (sprite.ParentAnchor != null)
                            sprite.YOffset = (_TopLeft.Y + (_BottomRight.Y - _TopLeft.Y - newPos)) - _PressOffset.Y;
                        else
                            sprite.Y = (_TopLeft.Y + (_BottomRight.Y - _TopLeft.Y - newPos)) -
                                        _PressOffset.Y;
                    }
                }
                else if (_ScaleBottom)
                {
                    // Height is the cursor minus grab offset minus the fixed top edge; ScaleY is
                    // that over the unscaled height.
                    float newPos = position.Y - _PressOffset.Y - _TopLeft.Y;
                    float size = sprite.GetSize().Y;
                    sprite.ScaleY = newPos / size;
                }
            }

            /// <summary>
            /// Holds no resources, so disposal does nothing.
            /// </summary>
            public override void Dispose() { }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Horizontal Alignment Options for Sprites
        /// </summary>
#pragma warning disable 1591
        public enum HorizontalAlignment
#pragma warning restore 1591
        {
            /// <summary>
            /// Members are 0, 1 and 2; XMLToParsedPackage stores these numbers as short and the
            /// constructor casts them back.
            /// </summary>
            LEFT,
            CENTER,
            RIGHT
        }

        /// <summary>
        /// Vertical Alignment Options for Sprites
        /// </summary>
#pragma warning disable 1591
        public enum VerticalAlignment
#pragma warning restore 1591
        {
            /// <summary>
            /// Same 0, 1 and 2 numbering, stored as short by the XML parser.
            /// </summary>
            TOP,
            CENTER,
            BOTTOM
        }

        #endregion
    }
}
