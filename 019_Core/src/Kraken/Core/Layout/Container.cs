using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Layout
{
    /// <summary>
    ///     A container containing five anchors - topleft, topright, bottomleft, bottomright, center
    /// </summary>
    public sealed class Container : GameObject, IAlphable, Interfaces.IDisposable, System.IDisposable, IColourable, IScalable
    {
        /// <summary>
        /// The horizontal alignment options
        /// </summary>
        public enum HAlignment
        {
            /// <summary>
            /// Left hand side alignment
            /// </summary>
            LEFT,

            /// <summary>
            /// Center alignment
            /// </summary>
            CENTER,

            /// <summary>
            /// Right hand side alignment
            /// </summary>
            RIGHT
        }

        /// <summary>
        /// The vertical alignment options
        /// </summary>
        public enum VAlignment
        {
            /// <summary>
            /// Top alignment
            /// </summary>
            TOP,

            /// <summary>
            /// Center alignment
            /// </summary>
            CENTER,

            /// <summary>
            /// Bottom alignment
            /// </summary>
            BOTTOM
        }
        /// <summary>
        /// A master list of all containers by their name
        /// </summary>
        internal static Dictionary<string, Container> KnownContainerList = new Dictionary<string, Container>();
        
        private static readonly Random _InternalRandom = new Random();
        internal const string PARSEDPACKAGENAME = "Container";
        private const int CONTAINER_GHOST_Z_OFFSET = 10000;
        private float _Bottom;
        private float _Height;
        private HAlignment _ParentAnchorHAlignment;
        private VAlignment _ParentAnchorVAlignment;
        private float _Right;
        private float _Width;

        private Anchor _BottomLeftAnchor;
        private Anchor _BottomRightAnchor;
        private Anchor _CenterAnchor;
        private Anchor _TopLeftAnchor;
        private Anchor _TopRightAnchor;

        private Vector2 _Scale = Vector2.One;

        /// <summary>
        ///     Default constructor for a container - note this should not be used outside of unit testing and prototyping
        /// </summary>
        public Container()
            : base(true,true)
        {
        }

        /// <summary>
        ///     Create a new Container with a positon of X and Y with a Width and Height
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public Container(string uniqueName, float x, float y, float width, float height)
            : base(uniqueName, true,true)
        {
            // Each setter calls HandlePositionChange while the anchors are still null. Only _X,
            // _Y, _Right and _Bottom are updated until Init positions the anchors.
            X = x;
            Y = y;
            Width = width;
            Height = height;

            CreateAnchors();

            Init();
        }

        /// <summary>
        ///     Create a new container with the specified properties
        /// </summary>
        /// <param name="uniqueName">The name of the container</param>
        /// <param name="parentAnchor">The parent anchor to position this container from</param>
        /// <param name="width">The width of the container</param>
        /// <param name="height">The heighjt of the container</param>
        /// <param name="xOffset">x</param>
        /// <param name="yOffset"></param>
        /// <param name="parentAnchorHAlignment">The alignment in the x axis</param>
        /// <param name="parentAnchorVAlignment">The alighment in the y axis</param>
        public Container(string uniqueName, Anchor parentAnchor, float width, float height, float xOffset = 0.0f,
            float yOffset = 0.0f, HAlignment parentAnchorHAlignment = HAlignment.LEFT,
            VAlignment parentAnchorVAlignment = VAlignment.TOP
            )
            : base(uniqueName,true, true)
        {
            // Offsets and alignment go into the fields before ParentAnchor is assigned, so any
            // positioning done from here on already uses them.
            _XOffset = xOffset;
            _YOffset = yOffset;
            _ParentAnchorHAlignment = parentAnchorHAlignment;
            _ParentAnchorVAlignment = parentAnchorVAlignment;
            ParentAnchor = parentAnchor;

            CreateAnchors();
            Init();
            // Width and Height are set after the anchors exist, so these setters place the anchors
            // with the final size. Init ran while the size was still zero.
            Width = width;
            Height = height;
            HandlePositionChange();
        }

        /// <summary>
        /// Creates a container from layout XML
        /// </summary>
        /// <param name="xmlReferenceName">The name of the reference of the xml file, as in the text contained within the 
        /// Kraken.Core.Layout.LayoutIO.LoadLayoutCache immedietly prior to calling this method.</param>
        internal Container(string xmlReferenceName)
            : this(LayoutIo.GetLoadedNode(xmlReferenceName))
        {
        }

        /// <summary>
        ///     Creates a Container and loads settings from a XElement (such as loaded from a xml file)
        /// </summary>
        /// <param name="node">The XML Element to load from</param>
        public Container(XElement node)
            : base(node, false,true)
        {
            foreach (var element in node.Elements())
            {
                // Element names match case-insensitively, and unknown elements are skipped without
                // error.
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "position":
                        // Invariant culture makes "1.5" parse the same on every locale. Fields are
                        // written directly, so no repositioning happens per element and Init does
                        // the layout once.
                        _X = float.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);
                        _Y = float.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);
                        break;

                    case "offset":
                        _XOffset = float.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);
                        _YOffset = float.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);

                        break;

                    case "dimensions":
                        _Width = float.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);
                        _Height = float.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);
                        break;

                    case "parentanchor":
                        try
                        {
                            // Any failure inside this block, including from the ParentAnchor
                            // setter, is reported as a missing anchor.
                            lock (Anchor.KnownAnchorList)
                            {
                                ParentAnchor = Anchor.KnownAnchorList[element.Value];
                            }
                        }
                        catch
                        {
                            throw new BadLayoutXML("The specified Anchor \"" + element.Value + "\" does not exist");
                        }
                        break;

                    case "verticalalignment":
                        // Enum.Parse is used without ignoreCase, so the text must match the member
                        // name exactly, such as TOP, CENTER or BOTTOM. Unknown text throws.
                        VerticalAlignment = (VAlignment)Enum.Parse(typeof(VAlignment), element.Value);

                        break;

                    case "horizontalalignment":
                        HorizontalAlignment = (HAlignment)Enum.Parse(typeof(HAlignment), element.Value);
                        break;
                }
            }

            CreateAnchors();
            Init();
        }

        /// <summary>
        ///     Creates a Container and loads settings from a ParsedPackage of data
        /// </summary>
        /// <param name="package">The parsed package to load from</param>
        public Container(ParsedPackage package)
            : base(package, false,true)
        {
            //Loop through the object
            foreach (var pack in package.Values)
            {
                switch (pack.Item1)
                {
                    case "Width":
                        // This is an unboxing cast, so the stored object must be a boxed float. A
                        // boxed double or int throws InvalidCastException. XMLToParsedPackage
                        // stores floats to match.
                        _Width = (float)pack.Item2;
                        break;

                    case "Height":
                        _Height = (float)pack.Item2;
                        break;

                    case "VAlign":
                        // Expects a boxed int, which is why XMLToParsedPackage stores the
                        // alignment as int rather than as the enum.
                        VerticalAlignment = (VAlignment)(int)pack.Item2;
                        break;

                    case "HAlign":
                        HorizontalAlignment = (HAlignment)(int)pack.Item2;
                        break;
                }
            }

            CreateAnchors();

            //Call mah init method
            Init();
        }

        /// <summary>
        ///     Converts the given xml node into packge data, giving blank default values on fields not set
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            // Only dimensions and the two alignments are added here. Position, offset and parent
            // anchor elements are not read by this method.
            var package = GameObject.XMLToParsedPackage(node);
            var values = new List<Tuple<string, object>>();

            foreach (var element in node.Elements())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "dimensions":
                        // A missing X or Y attribute makes Attribute return null, so .Value throws
                        // NullReferenceException.
                        values.Add(new Tuple<string, object>("Width",
                            float.Parse(element.Attribute("X").Value, NumberFormatInfo.InvariantInfo)));
                        values.Add(new Tuple<string, object>("Height",
                            float.Parse(element.Attribute("Y").Value, NumberFormatInfo.InvariantInfo)));

                        break;

                    case "verticalalignment":
                        values.Add(new Tuple<string, object>("VAlign",
                            (int)(VAlignment)Enum.Parse(typeof(VAlignment), element.Value)));

                        break;

                    case "horizontalalignment":

                        values.Add(new Tuple<string, object>("HAlign",
                            (int)(HAlignment)Enum.Parse(typeof(HAlignment), element.Value)));
                        break;
                }
            }

            package.Type = PARSEDPACKAGENAME;
            package.Values.AddRange(values);
            return package;
        }

        /// <summary>
        ///     Get or set the depth of the container
        /// </summary>
        public override int Z
        {
            // Depth is only stored. Changing it does not reposition the anchors.
            get { return _Z; }
            set
            {
                _Z = value;
            }
        }

        /// <summary>
        ///     The x position of the container - this derives from the calculated position from parent anchor and x position and
        ///     resizing. Setting these will recalculate them - be sure of the settings as to where you want to set them as it will
        ///     reposition
        /// </summary>
        public override float X
        {
            get { return _X; }
            set
            {
                // With a parent anchor, HandlePositionChange rebuilds _X from the parent and
                // XOffset, so the value set here only lasts for containers without a parent.
                _X = value;
                // Right and Bottom come from the unscaled size and the position before alignment.
                // HandlePositionChange does not refresh them.
                _Right = _X + _Width;
                HandlePositionChange();
            }
        }

        /// <summary>
        ///     The y position of the container - this derives from the calculated position from parent anchor and y position and
        ///     resizing. Setting these will recalculate them - be sure of the settings as to where you want to set them as it will
        ///     reposition
        /// </summary>
        public override float Y
        {
            get { return _Y; }
            set
            {
                _Y = value;
                _Bottom = _Y + _Height;
                HandlePositionChange();
            }
        }

        /// <summary>
        ///     The width of the container - Setting this will require a resize
        /// </summary>
        public override float Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                _Right = _X + _Width;
                HandlePositionChange();
            }
        }

        /// <summary>
        ///     The height of the container - Setting this will require a resize
        /// </summary>
        public override float Height
        {
            get { return _Height; }
            set
            {
                _Height = value;
                _Bottom = _Y + _Height;
                HandlePositionChange();
            }
        }

        /// <summary>
        ///     Gets the calculated position of the bottom position of the container
        /// </summary>
        public float Bottom
        {
            get { return _Bottom; }
        }

        /// <summary>
        ///     Gets the calculated position of the right  position of the container
        /// </summary>
        public float Right
        {
            get { return _Right; }
        }

        /// <summary>
        /// Manage the positional x offset from the parrent anchor
        /// </summary>
        public override float XOffset
        {
            get { return _XOffset; }
            set
            {
                // The recomputation here is repeated by HandlePositionChange, which also applies
                // alignment and scale.
                _XOffset = value;
                if (ParentAnchor != null)
                {
                    _X = ParentAnchor.X + _XOffset;
                    _Y = ParentAnchor.Y + _YOffset;
                }
                HandlePositionChange();
            }
        }

        /// <summary>
        /// Manage the positional Y offset from the parrent anchor
        /// </summary>
        public override float YOffset
        {
            get { return _YOffset; }
            set
            {
                _YOffset = value;
                if (ParentAnchor != null)
                {
                    _X = ParentAnchor.X + _XOffset;
                    _Y = ParentAnchor.Y + _YOffset;
                }
                TriggerPositionUpdate();
            }
        }

        /// <summary>
        ///     The scale of the container, note: This is of the container not the sprites, to get the absolute scaling of a
        ///     sprite grab the individual sprites
        /// </summary>
        public float Scale
        {
            // Write-only property. It sets both axes to the same factor, and the getters are
            // ScaleX and ScaleY.
            set
            {
                _Scale.X = value;
                _Scale.Y = value;
                HandlePositionChange();
            }
        }

        /// <summary>
        /// Manage the scale of the object
        /// </summary>
        public float ScaleX
        {
            get { return _Scale.X; }
            set { _Scale.X = value; HandlePositionChange(); }
        }

        /// <summary>
        /// Manage the scale of the object
        /// </summary>
        public float ScaleY
        {
            get { return _Scale.Y; }
            set { _Scale.Y = value; HandlePositionChange(); }
        }

        #region Anchors

        /// <summary>
        ///     The bottom left anchor
        /// </summary>
        public Anchor BottomLeftAnchor
        {
            get { return _BottomLeftAnchor; }
            set { _BottomLeftAnchor = value; }
        }

        /// <summary>
        ///     The bottom right anchor
        /// </summary>
        public Anchor BottomRightAnchor
        {
            get { return _BottomRightAnchor; }
            set { _BottomRightAnchor = value; }
        }

        /// <summary>
        ///     The center anchor
        /// </summary>
        public Anchor CenterAnchor
        {
            get { return _CenterAnchor; }
            set { _CenterAnchor = value; }
        }

        /// <summary>
        ///     The top left anchor
        /// </summary>
        public Anchor TopLeftAnchor
        {
            get { return _TopLeftAnchor; }
            set { _TopLeftAnchor = value; }
        }

        /// <summary>
        ///     The top right anchor
        /// </summary>
        public Anchor TopRightAnchor
        {
            get { return _TopRightAnchor; }
            set { _TopRightAnchor = value; }
        }

        #endregion

        

        /// <summary>
        ///     A dispose method that will remove it from being updated and from the parent Anchor
        /// </summary>
        public override void Dispose()
        {
            // The container is detached from its parent and unregistered before its anchors are
            // disposed, so the name can be reused afterwards.
            ParentAnchor = null;
            KnownContainerList.Remove(this.Name);
            _TopLeftAnchor.Dispose();
            _TopRightAnchor.Dispose();
            _CenterAnchor.Dispose();
            _BottomLeftAnchor.Dispose();
            _BottomRightAnchor.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Alpabillity - not supported for a container - this sets the alpha on all internal anchors
        /// </summary>
        public float Alpha
        {
            // The five anchors may hold different alpha values, so there is no single value to
            // return. Only the setter is usable.
            get { throw new NotSupportedException("Getting the alpha not supported on a container"); }
            set
            {
                _TopLeftAnchor.Alpha = value;
                _TopRightAnchor.Alpha = value;
                _BottomLeftAnchor.Alpha = value;
                _BottomRightAnchor.Alpha = value;
                _CenterAnchor.Alpha = value;
            }
        }

        /// <summary>
        /// Colourable - not supported for a container - this sets the colour on all internal anchors
        /// </summary>
        public Colour Colour
        {
            // Same rule as Alpha: setting colours all five anchors, and reading throws.
            get { throw new NotSupportedException("Getting colour not supported on a container!"); }
            set
            {
                _TopLeftAnchor.Colour = value;
                _TopRightAnchor.Colour = value;
                _BottomLeftAnchor.Colour = value;
                _BottomRightAnchor.Colour = value;
                _CenterAnchor.Colour = value;
            }
        }

        /// <summary>
        ///     Used by the anchor to update its positions - you should not need to call this
        /// </summary>
        public override void LayoutPositionUpdate(Anchor anchor)
        {
            // Called when the parent anchor moves. The position is rebuilt from the parent, so the
            // anchor argument is not needed.
            TriggerPositionUpdate();
        }

        /// <summary>
        /// Update method as part of interface, does nothing in this object
        /// </summary>
        /// <param name="timeSinceLastUpdate">The time since the last update</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>
        /// Does nothing, is part of the interface
        /// </summary>
        /// <returns>False, always</returns>
        public override bool IsUpdatePaused()
        {
            return false;
        }

        /// <summary>
        ///     Create the anchors - for neatness this is its own method
        /// </summary>
        private void CreateAnchors()
        {
            // Anchor names are the container name plus a suffix. They start at zero and get real
            // positions on the next HandlePositionChange. Calling this again replaces the existing
            // anchors.
            _TopLeftAnchor = new Anchor(Name + "TL", 0.0f, 0.0f, true);
            _TopRightAnchor = new Anchor(Name + "TR", 0.0f, 0.0f, true);
            _BottomRightAnchor = new Anchor(Name + "BR", 0.0f, 0.0f, true);
            _BottomLeftAnchor = new Anchor(Name + "BL", 0.0f, 0.0f, true);
            _CenterAnchor = new Anchor(Name + "C", 0.0f, 0.0f, true);
        }

        internal void Init()
        {
            // These use the size known at this point, which is zero in the parent-anchor
            // constructor until Width and Height are set.
            _Right = X + Width;
            _Bottom = Y + Height;

            if (ParentAnchor != null)
            {
                HandlePositionChange();
            }
            else
            {
                // A container without a parent anchor is attached to the layout root instead.
                LayoutIo.RootAnchor.AddDependent(this);
            }

            HandlePositionChange();

            //Add to the known container list
            lock (KnownContainerList)
            {
                // Dictionary.Add throws ArgumentException when the name is already registered, so
                // two live containers cannot share a name. The name is freed again only by
                // Dispose.
                KnownContainerList.Add(Name, this);
            }
        }

        /// <summary>
        /// Recomputes the container's top-left and the five anchor positions. With a parent anchor,
        /// _X and _Y are rebuilt from the parent position plus the offsets on every call, so the
        /// alignment shift is never applied twice. Without a parent, no alignment is applied, so
        /// repeated calls also leave _X and _Y unchanged.
        /// </summary>
        private void HandlePositionChange()
        {
            // With no parent anchor, the lifted sum is null, so the ?? falls back to the current
            // value. The stored position then acts as an absolute position rather than an offset.
            _X = ParentAnchor?.X + _XOffset ?? _X;
            _Y = ParentAnchor?.Y + _YOffset ?? Y;
            var xx = _X + _Width;
            var yy = _Y + _Height;

            // Alignment position

            var width = _Width * ScaleX;
            var height = _Height * ScaleY;

            var widthChange = width - _Width;
            var heightChange = height - _Height;

            // The right and bottom anchors take the full scaled size. For example, _X 110 with
            // width 40 and ScaleX 1.5 gives xx = 110 + 40 + 20 = 170 before alignment.
            xx += widthChange;
            yy += heightChange;

            // Alignment is relative to the parent anchor point, so it is skipped for containers
            // without one. For example, with the parent at X 100, offset 10, scaled width 60 and
            // CENTER, _X = 110 - 30 = 80 and xx = 170 - 30 = 140, so the anchor at 110 sits in the
            // middle.
            if (ParentAnchor != null)
            {
                switch (_ParentAnchorHAlignment)
                {
                    case HAlignment.CENTER:
                        _X -= width / 2.0f;
                        xx -= width / 2.0f;
                        break;
                    case HAlignment.RIGHT:
                        _X -= width;
                        xx -= width;
                        break;
                    case HAlignment.LEFT:
                        break;
                }
                switch (_ParentAnchorVAlignment)
                {
                    case VAlignment.TOP:
                        break;
                    case VAlignment.CENTER:
                        _Y -= height / 2.0f;
                        yy -= height / 2.0f;
                        break;
                    case VAlignment.BOTTOM:
                        _Y -= height;
                        yy -= height;
                        break;
                }
            }

            // The anchors may still be null here, because the X, Y, Width, Height and alignment
            // setters call this from constructors before CreateAnchors has run.
            _TopLeftAnchor?.SetPosition(_X, _Y);
            _TopRightAnchor?.SetPosition(xx, _Y);
            _BottomRightAnchor?.SetPosition(xx, yy);
            _BottomLeftAnchor?.SetPosition(_X, yy);
            // Uses the scaled size, so the center stays midway between the corner anchors.
            _CenterAnchor?.SetPosition(_X + width * 0.5f, _Y + height * 0.5f);
        }

        /// <summary>
        ///     DO NOT USE THIS METHOD, its required for the anchor interface - use the anchors to make sprites registered to the
        ///     container positions
        /// </summary>
        /// <param name="s"></param>
        public override void AddSprite(Graphics.Sprites.Sprite s)
        {
            throw new NotSupportedException("AddSprite is not supported for a container - if you want to make this container the parent of the sprite use the ParentAnchor property of the Sprite");
        }

        /// <summary>
        /// Get all the dependents of this containers anchors of the specified type
        /// </summary>
        /// <typeparam name="T">The type of the anchor to search for</typeparam>
        /// <returns>A list of type T</returns>
        public List<T> GetAllDependents<T>()
        {
            // Results come in the order TL, TR, BL, BR, C. An object attached to more than one
            // anchor appears once per anchor.
            var oowDeps = _TopLeftAnchor.GetAllDependents<T>();
            oowDeps.AddRange(_TopRightAnchor.GetAllDependents<T>());
            oowDeps.AddRange(_BottomLeftAnchor.GetAllDependents<T>());
            oowDeps.AddRange(_BottomRightAnchor.GetAllDependents<T>());
            oowDeps.AddRange(_CenterAnchor.GetAllDependents<T>());
            return oowDeps;
        }

        /// <summary>
        /// Trigger a positional update on all anchors, You useally should not require this, it has its uses if you are using a class that is generated by a class that 
        /// inherits from TWMO so you can move it and the layout will update
        /// </summary>
        public void TriggerPositionUpdate()
        {
            HandlePositionChange();
        }

        /// <summary>
        /// Change or get the vertical alignment - this will trigger a position change
        /// </summary>
        public VAlignment VerticalAlignment
        {
            get { return _ParentAnchorVAlignment; }
            set { _ParentAnchorVAlignment = value; TriggerPositionUpdate(); }
        }

        /// <summary>
        /// Change or get the horizontal alignment - this will trigger a position change
        /// </summary>
        public HAlignment HorizontalAlignment
        {
            get { return _ParentAnchorHAlignment; }
            set { _ParentAnchorHAlignment = value; TriggerPositionUpdate(); }
        }

        /// <summary>
        /// Find a container by its name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Container GetContainerByName(string name)
        {
            lock (KnownContainerList)
            {
                return KnownContainerList.ContainsKey(name) ? KnownContainerList[name] : null;
            }
        }

        /// <summary>
        /// Gets all known containers
        /// </summary>
        /// <returns></returns>
        public static Container[] GetAllKnownContainers()
        {
            // Returns a snapshot, so containers added or disposed later do not change the array.
            return KnownContainerList.Values.ToArray();
        }

        /// <summary>
        /// Gets all the know container names
        /// </summary>
        /// <returns></returns>
        public static String[] GetAllKnownContainerNames()
        {
            return KnownContainerList.Keys.ToArray();
        }

        #region ILayoutUpdateable Implementation

        /// <summary>
        ///     Set the position of the container - this is relative to its parent anchor so resetting it will adjust the offset
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public override void SetPosition(float x, float y)
        {
            // With a parent, x and y become offsets from it. Without one, they are absolute
            // coordinates.
            if (ParentAnchor != null)
            {
                _XOffset = x;
                _YOffset = y;
            }
            else
            {
                _X = x;
                _Y = y;
            }
            HandlePositionChange();
        }

        /// <summary>
        ///     Get or set the position of the container - getting gives its absolute position setting it changes its
        ///     offset from its parentanchor
        /// </summary>
        public override Vector2 Position
        {
            get { return GetPosition(); }
            set
            {
                base.Position = value;
            }
        }

        /// <summary>
        /// Get the position of the container
        /// </summary>
        /// <param name="getRelative">True to get the coordinates relative to the anchor, if false the position is absolute from zero</param>
        /// <returns></returns>
        public Vector2 GetPosition(bool getRelative = false)
        {
            // Relative values are returned only when both a parent exists and getRelative is true.
            // Otherwise the result is the aligned top-left.
            return ParentAnchor != null & getRelative
                ? new Vector2(XOffset, _YOffset)
                : new Vector2(X, Y);
        }

        /// <summary>
        /// Perform a point intersection check
        /// </summary>
        /// <param name="pt">The postion to check</param>
        /// <returns>True if inside the bounds of this object, false otherwise</returns>
        public bool Intersect(Vector2 pt)
        {
            // The left and top edges are inside and the right and bottom edges are outside. For
            // example, with X 10 and Width 20, pt.X 10 hits and pt.X 30 misses. The unscaled size
            // is used.
            return (pt.X >= X && pt.X < X + Width && pt.Y >= Y && pt.Y < Y + Height);
        }

        /// <summary>
        /// Gets the bounds of this container, the the bounds are in the space (origin topleft)
        /// </summary>
        public Vector4 Bounds
        {
            // The layout is (x, y, width, height), not (left, top, right, bottom), and the size is
            // unscaled.
            get { return new Vector4(X, Y, Width, Height); }
        }
        #endregion
    }
}
