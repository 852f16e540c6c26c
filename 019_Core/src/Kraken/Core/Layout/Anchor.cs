using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Layout
{
    /// <summary>
    ///     An anchor typed object
    /// </summary>
    public sealed class Anchor : GameObject, IAlphable, Interfaces.IDisposable, System.IDisposable, IColourable, IRotatable, IScalable
    {
        /// <summary>
        ///     The enum type used by Anchor
        /// </summary>
        public enum AnchorType
        {
            /// <summary>
            ///     This is a relative anchor - it is relative to its parent anchor
            /// </summary>
            RELATIVE = 0,
            /// <summary>
            ///     This is an absolute anchor - it has a set location
            /// </summary>
            ABSOLUTE = 1
        }

        /// <summary>
        /// A master list of all anchors by their name
        /// </summary>
        internal static Dictionary<string, Anchor> KnownAnchorList = new Dictionary<string, Anchor>();

        internal const string PARSEDPACKAGENAME = "Anchor";
        private readonly List<ILayoutUpdateable> _Dependents = new List<ILayoutUpdateable>();
        private AnchorType _AnchorType;
        internal bool _IsSlave;
        private bool _RootAnchorDependent;

        /// <summary>
        ///     Construct a new empty anchor, note this should not be used outside of unit tests
        /// </summary>
        public Anchor()
            : base(true,true)
        {
        }

        /// <summary>
        /// Constructs an absolute anchor at the given position, a slave anchor is not attached to the root anchor
        /// </summary>
        /// <param name="uniqueName"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="isSlave"></param>
        internal Anchor(string uniqueName, float x, float y, bool isSlave)
            : base(uniqueName, true,true)
        {
            // This constructor does not call Init, so no position update runs and no root check is
            // made. A non-slave needs LayoutIo.RootAnchor to exist.
            _AnchorType = AnchorType.ABSOLUTE;
            _X = x;
            _Y = y;
            _IsSlave = isSlave;
            if (!_IsSlave)
            {
                LayoutIo.RootAnchor.AddDependent(this);
                _RootAnchorDependent = true;
            }
            else
            {
                _RootAnchorDependent = false;
            }
            lock (KnownAnchorList)
            {
                // Names must be unique; Dictionary.Add throws ArgumentException on a repeated
                // name.
                KnownAnchorList.Add(this.Name, this);
            }
        }

        /// <summary>
        ///     Create a new absolute anchor, this does not inherit from any parent anchors the character can then set the position of it
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Anchor(string uniqueName, float x, float y)
            : base(uniqueName,true,true)
        {
            _AnchorType = AnchorType.ABSOLUTE;
            _X = x;
            _Y = y;
            Init();
        }

        /// <summary>
        ///     Create a new relative anchor - this is an anchor that has the attachment to a parent Anchor
        /// </summary>
        /// <param name="parentAnchor">The anchor that this will be be its offset from - can be null for no parent anchor - this will be treated as absolute</param>
        /// <param name="xOffset">The x offset from the anchor -  if this anchor is absolute then this is ignored</param>
        /// <param name="yOffset">The y offset from the anchor -  if this anchor is absolute then this is ignored</param>
        public Anchor(string uniqueName, Anchor parentAnchor, float xOffset, float yOffset)
            : base(uniqueName,true,true)
        {
            // A null parent makes this absolute. The offsets are set before Init because Init
            // computes the position from parent plus offset.
            _AnchorType = parentAnchor == null ? AnchorType.ABSOLUTE : AnchorType.RELATIVE;
            _RootAnchorDependent = false;
            ParentAnchor = parentAnchor;
            _XOffset = xOffset;
            _YOffset = yOffset;
            Init();
        }

        /// <summary>
        ///     Used in the creation of an anchor when the nodes are loaded from XML
        /// </summary>
        /// <param name="node"></param>
        public Anchor(XElement node)
            : base(node, true, true)
        {
            // Element names are matched case-insensitively, and numbers are parsed with the
            // invariant culture, so "1.5" reads the same in any locale.
            foreach (var element in node.Elements())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "position":
                        // Position only holds for an absolute anchor; with a parent, Init
                        // recomputes _X/_Y from the parent and the offset.
                        _X = float.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);
                        _Y = float.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);
                        break;

                    case "offset":
                        _XOffset = float.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);
                        _YOffset = float.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo);
                        break;

                    case "parentanchor":
                        _RootAnchorDependent = false;
                        lock (KnownAnchorList)
                        {
                            // The parent must already be registered, otherwise the indexer throws
                            // KeyNotFoundException, so parents have to be loaded before their
                            // children.
                            ParentAnchor = KnownAnchorList[element.Value];
                        }

                        break;
                }
            }

            _AnchorType = ParentAnchor == null ? AnchorType.ABSOLUTE : AnchorType.RELATIVE;
            Init();
        }

        /// <summary>
        ///     Used in the creation of an anchor from package data
        /// </summary>
        /// <param name="package"></param>
        public Anchor(ParsedPackage package)
            : base(package,true,true)
        {  
            // The mode follows whatever ParentAnchor the base constructor left.
            _AnchorType = ParentAnchor == null ? AnchorType.ABSOLUTE : AnchorType.RELATIVE;
            Init();
        }

        /// <summary>
        ///     Converts the given xml node into packge data, giving blank default values on fields not set
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            var package = GameObject.XMLToParsedPackage(node);

            package.Type = PARSEDPACKAGENAME;

            return package;
        }

        /// <summary>
        /// Registers the name, attaches a parentless anchor to the root when a root exists, then
        /// pushes the first position update. An anchor built before the root exists does not follow
        /// the root.
        /// </summary>
        internal void Init()
        {
            lock (KnownAnchorList)
            {
                KnownAnchorList.Add(this.Name, this);
            }

            if (ParentAnchor == null && LayoutIo.RootAnchor != null)
            {
                LayoutIo.RootAnchor.AddDependent(this);
                _RootAnchorDependent = true;
            }

            TriggeredUpdate();
        }

        /// <summary>
        /// The x this is only valid an absolute anchor
        /// </summary>
        public override float X
        {
            get { return _X; }
            set
            {
                // On a relative anchor, setting X or Y is silently ignored; move it through
                // XOffset, YOffset or SetPosition.
                if (_AnchorType != AnchorType.ABSOLUTE)
                    return;
                _X = value;
                UpdateDependents();
            }
        }

        /// <summary>
        /// The y - this is only valid for absolute anchors
        /// </summary>
        public override float Y
        {
            get { return _Y; }
            set
            {
                if (_AnchorType != AnchorType.ABSOLUTE)
                    return;
                _Y = value;
                UpdateDependents();
            }
        }

        /// <summary>
        /// The X position offset from the parent anchor if this is a relative anchor
        /// </summary>
        public override float XOffset
        {
            get { return _XOffset; }
            set
            {
                // Offsets are kept on an absolute anchor too, but only take effect once it has a
                // parent.
                _XOffset = value;
                TriggeredUpdate();
            }
        }

        /// <summary>
        /// The Y position offset from the parent anchor if this is a relative anchor
        /// </summary>
        public override float YOffset
        {
            get { return _YOffset; }
            set
            {
                _YOffset = value;
                TriggeredUpdate();
            }
        }

        /// <summary>
        /// Dispose of this anchor, this will detach all dependents
        /// </summary>
        public override void Dispose()
        {
            // The loop runs over a copy so it stays valid if clearing a dependent's parent removes
            // it from this list. Dependents keep their last position.
            foreach (var dependent in _Dependents.ToList())
            {
                dependent.ParentAnchor = null;
            }
            _Dependents.Clear();
            // Clearing the parent attaches this anchor to the root, so the root detach below must
            // come after this line.
            ParentAnchor = null;
            if (_RootAnchorDependent)
            {
                LayoutIo.RootAnchor.RemoveDependent(this);
                _RootAnchorDependent = false;
            }
            lock (KnownAnchorList)
            {
                // Removing the name lets a new anchor reuse it.
                KnownAnchorList.Remove(this.Name);
            }
            base.Dispose();
        }

        /// <summary>
        /// Alpabillity - not supported for an anchor - this sets the alpha on all dependents
        /// </summary>
        public float Alpha
        {
            // Alpha, Colour, Rotation, ScaleX and ScaleY can be set but not read. Setting reaches
            // only direct dependents of the matching interface. Anchor dependents implement it
            // too, so they pass the value on to their own dependents.
            get { throw new NotSupportedException("Can't get alpha from an anchor!"); }
            set
            {
                foreach (var dependent in _Dependents.OfType<IAlphable>())
                {
                    dependent.Alpha = value;
                }
            }
        }

        /// <summary>
        /// Colourable - not supported for an anchor - this sets the colour on all dependents
        /// </summary>
        public Graphics.Colour Colour
        {
            get { throw new System.NotSupportedException("GetColour not supported on an anchor!"); }
            set
            {
                foreach (var dependent in _Dependents.OfType<IColourable>())
                {
                    dependent.Colour = value;
                }
            }
        }

        /// <summary>
        /// Manually rotate the anchor - this will rotate all dependents, to remove sprites that are dependents use the RemoveDependent
        /// </summary>
        public float Rotation
        {
            get { throw new System.NotSupportedException(); }
            set
            {
                foreach (var rotateable in _Dependents.Where(t=>t is IRotatable).Cast<IRotatable>())
                {
                    rotateable.Rotation = value;
                }
            }
        }

        /// <summary>
        /// Roate the anchor - will apply a rotational delta to all dependents, to remove sprites that are dependents use the RemoveDependent
        /// </summary>
        /// <param name="rotation"></param>
        public void Rotate(float rotation)
        {
            // This only adds the delta to each dependent's own rotation; it moves no positions.
            foreach (var rotateable in _Dependents.Where(t=> t is IRotatable).Cast<IRotatable>())
            {
                rotateable.Rotate(rotation);
            }
        }

        /// <summary>
        /// Not supported - this will scale all dependents - to remove sprites that are dependents use the RemoveDependent
        /// </summary>
        public float Scale
        {
            set
            {
                foreach (var scaleable in _Dependents.OfType<IScalable>())
                {
                    scaleable.Scale = value;
                }
            }
        }

        /// <summary>
        /// Soon to be deprecated as i want to use vector scaling
        /// </summary>
        public float ScaleX
        {
            get
            {
                throw new NotSupportedException("Getting the scaleX not supported for an anchor");
            }
            set
            {
                foreach (var scaleable in _Dependents.OfType<IScalable>())
                {
                    scaleable.ScaleX = value;
                }
            }
        }

        /// <summary>
        /// Soon to be deprecated as i want to use vector scaling
        /// </summary>
        public float ScaleY
        {
            get
            {
                throw new NotSupportedException("Getting the ScaleY not supported for an anchor");
            }
            set
            {
                foreach (var scaleable in _Dependents.OfType<IScalable>())
                {
                    scaleable.ScaleY = value;
                }
            }
        }

        /// <summary>
        ///     Manage the parent anchor - this will change the behavioural mode of the anchor, i.e. a null will effectivly make it
        /// an absolute anchor. Changing the mode to relative will combine its current position with this in a delta
        /// </summary>
        public override Anchor ParentAnchor
        {
            get { return base.ParentAnchor; }
            set
            {
                // Assigning the current parent again does nothing, so the anchor is never added to
                // the root twice.
                if (ParentAnchor == value)
                    return;
                if (value == null)
                {
                    // A parentless anchor follows the root; _RootAnchorDependent keeps it from
                    // being added to the root twice.
                    if (LayoutIo.RootAnchor != null && !_RootAnchorDependent)
                    {
                        LayoutIo.RootAnchor.AddDependent(this);
                        _RootAnchorDependent = true;
                    }
                    _AnchorType = AnchorType.ABSOLUTE;
                }
                else
                {
                    // The anchor leaves the root before it becomes relative, so only its parent
                    // moves it.
                    if (_RootAnchorDependent)
                    {
                        LayoutIo.RootAnchor.RemoveDependent(this);
                        _RootAnchorDependent = false;
                    }
                    _AnchorType = AnchorType.RELATIVE;
                }
                // Mode and root membership are settled before the base parent is set.
                base.ParentAnchor = value;
            }
        }

        /// <summary>
        ///     Set the position of the anchor - if i'm absolute this sets the x and y, if i'm relative this sets the delta
        /// </summary>
        /// <param name="x">The x position or offset</param>
        /// <param name="y">The y position or offset</param>
        public override void SetPosition(float x, float y)
        {
            // Relative example: parent at (100,50), SetPosition(10,5) puts this anchor at
            // (110,55).
            switch (_AnchorType)
            {
                case AnchorType.RELATIVE:
                    _XOffset = x;
                    _YOffset = y;
                    TriggeredUpdate();
                    break;
                case AnchorType.ABSOLUTE:
                    _X = x;
                    _Y = y;
                    UpdateDependents();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Triggered by a parrent anchor positional change
        /// </summary>
        /// <param name="anchor"></param>
        public override void LayoutPositionUpdate(Anchor anchor)
        {
            // A null anchor is ignored.
            if (anchor == null)
            {
                return;
            }
            TriggeredUpdate();
        }

        /// <summary>
        ///     Get or set the relative coordinates
        /// </summary>
        public override Vector2 Position
        {
            get
            {
                switch (_AnchorType)
                {
                    case AnchorType.RELATIVE:
                        // For a relative anchor this returns the offset, not the screen position;
                        // use GetAbsolutePosition for that.
                        return new Vector2(XOffset,_YOffset);

                    case AnchorType.ABSOLUTE:
                        return new Vector2(X, Y);

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set { base.Position = value; }
        }

        /// <summary>
        /// Get the x and y coordinates in absolutes from this anchor
        /// </summary>
        /// <returns>The value relative to the root anchor</returns>
        public Vector2 GetAbsolutePosition()
        {
            // _X/_Y hold absolute coordinates in both modes once TriggeredUpdate has run.
            return new Vector2(X,Y);
        }

        /// <summary>
        ///     This allows you to trigger an update on all your dependents - if you want to be called on a parent anchor move
        ///     implement the ILayoutUpdateable interface
        /// </summary>
        public void TriggeredUpdate()
        {
            if (ParentAnchor != null)
            {
                // Example: parent at (200,100), offset (-20,15) gives (180,115). This uses the
                // parent's stored _X/_Y, so the parent must be updated first, as it is when
                // updates are pushed down from the parent.
                _X = ParentAnchor._X + _XOffset;
                _Y = ParentAnchor._Y + _YOffset;
            }
            UpdateDependents();
        }

        private void UpdateDependents()
        {
            // Dependents must not add to or remove from this list while handling the update;
            // changing a List during enumeration throws.
            foreach (var it in _Dependents)
            {
                it.LayoutPositionUpdate(this);
            }
        }

        /// <summary>
        ///     Add a known dependent
        /// </summary>
        /// <param name="a"></param>
        public void AddDependent(ILayoutUpdateable a)
        {
            // No duplicate check: a dependent added twice is updated twice per move.
            _Dependents.Add(a);
        }

        /// <summary>
        ///     Remove the specified dependent from the anchor - this will require the removee to be triggered by another system to
        ///     update its location, this is useful for custom position contol
        /// </summary>
        /// <param name="a"></param>
        public void RemoveDependent(ILayoutUpdateable a)
        {
            // List.Remove drops only the first occurrence.
            _Dependents.Remove(a);
        }

        /// <summary>
        ///     Get this anchors dependents
        /// </summary>
        /// <returns></returns>
        public List<ILayoutUpdateable> GetDependents()
        {
            // A copy is returned, so changing it does not touch this anchor.
            return _Dependents.ToList();
        }

        /// <summary>
        /// Not supported for an anchor
        /// </summary>
        /// <param name="s"></param>
        public override void AddSprite(Graphics.Sprites.Sprite s)
        {
            throw new NotSupportedException("AddSprite is not supported for an anchor - if you want to make this anchor the parent of the sprite use the ParentAnchor property of the Sprite");
        }

        /// <summary>
        /// Get all the dependents of this anchor of the specified type
        /// </summary>
        /// <typeparam name="T">The type of the anchor to search for</typeparam>
        /// <returns>A list of type T</returns>
        public List<T> GetAllDependents<T>()
        {
            // Recurses through Container and Anchor dependents, so the hierarchy must be free of
            // cycles. A dependent that is both T and a container appears once, followed by its own
            // matches.
            var anchorDependents = GetDependents();
            var oowDeps = anchorDependents.OfType<T>().ToList();
            foreach (var container in anchorDependents.OfType<Container>().ToList())
            {
                oowDeps.AddRange(container.GetAllDependents<T>());
            }
            foreach (var anchor in anchorDependents.OfType<Anchor>().ToList())
            {
                oowDeps.AddRange(anchor.GetAllDependents<T>());
            }
            return oowDeps;
        }

        /// <summary>
        /// Get an anchor by its name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="exceptionIfNotFound"></param>
        /// <returns></returns>
        public static Anchor GetAnchorByName(string name,bool exceptionIfNotFound = true)
        {
            Anchor a = null;
            lock (KnownAnchorList)
            {
                if (KnownAnchorList.ContainsKey(name))
                {
                    a = KnownAnchorList[name];
                }
            }

            // Returns null when the name is unknown and exceptionIfNotFound is false.
            if (a == null & exceptionIfNotFound)
                throw new ArgumentOutOfRangeException("name", "The specified anchor, " + name + ", cannot be found, call to GetAnchorByName failed");

            return a;
        }

        /// <summary>
        /// Gets all known anchors
        /// </summary>
        /// <returns></returns>
        public static Anchor[] GetAllKnownAnchors()
        {
            Anchor[] knownAnchors;
            lock (KnownAnchorList)
            {
                // The copy is taken under the lock, so callers can iterate it while other threads
                // register anchors.
                knownAnchors = KnownAnchorList.Values.ToArray();
            }
            return knownAnchors;
        }

        /// <summary>
        /// Gets all known anchor names
        /// </summary>
        /// <returns></returns>
        public static String[] GetAllKnownAnchorNames()
        {
            string[] knownAnchors;
            lock (KnownAnchorList)
            {
                knownAnchors = KnownAnchorList.Keys.ToArray();
            }
            return knownAnchors;
        }

        /// <summary>
        /// Anchors only move when a position update is pushed to them, so they do nothing per
        /// frame.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
