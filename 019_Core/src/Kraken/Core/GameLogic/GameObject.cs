/*
 * Base for scene objects that own a list of sprites and keep their position, Z order and
 * visibility in step with those sprites. An object is built from a name, a generated GUID name,
 * XML, or a parsed package whose key/value entries come from XMLToParsedPackage, and each path can
 * register it with GameCore. Position comes either directly from SetPosition, X and Y, or, when a
 * parent Anchor is set, from the anchor's point plus the offsets via LayoutPositionUpdate. Pausing
 * removes the object from UpdateService, and Dispose unregisters it, disposes its sprites and
 * detaches it from its anchor.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using OpenTK;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;

namespace Kraken.Core.GameLogic
{
    public abstract class GameObject : ParsedObject, IUpdateable, ISizable, ILayoutUpdateable, ITranslatable, Interfaces.IDisposable, System.IDisposable, IVisible
    {
        /// <summary>
        /// Set only after the registration call in each constructor, so it is still false while the
        /// base constructor runs; it decides whether Name changes and Dispose go through GameCore.
        /// </summary>
        private readonly bool _HasRegistered;
        /// <summary>
        /// Sprites receive position, Z, visibility and the invisible override whenever those change
        /// here, but AddSprite copies none of them onto a newly added sprite.
        /// </summary>
        protected readonly List<Sprite> _ObjectsSprites;
        /// <summary>
        /// Starts true in the name, GUID and XML constructors, so those objects stay hidden until
        /// Show or Visible = true; the package constructor sets it through Visible instead.
        /// </summary>
        protected bool _DrawHidden;
        protected bool _InvisibleOverride;
        /// <summary>
        /// Kept in step with the anchor's dependent list by the ParentAnchor setter.
        /// </summary>
        private Anchor _ParentAnchor;
        /// <summary>
        /// Records whether UpdatePause has removed this object from UpdateService; the constructors
        /// only store the flag and do not touch UpdateService themselves.
        /// </summary>
        private bool _UpdatePaused;
        /// <summary>
        /// _X and _Y hold the final position, while the offsets are only added to the anchor point
        /// in LayoutPositionUpdate.
        /// </summary>
        protected float _X, _XOffset;
        protected float _Y, _YOffset;
        protected int _Z;

        /// <summary>
        /// With register true the object is handed to GameCore.RegisterGameObject; an empty or
        /// whitespace name is replaced in the base constructor by the type name, an underscore and
        /// a new GUID.
        /// </summary>
        protected GameObject(string name, bool register = true, bool pausedUpdate = false) : base(name)
        {
            _ObjectsSprites = new List<Sprite>();
            _DrawHidden = true;
            _UpdatePaused = pausedUpdate;

            if (register) GameCore.RegisterGameObject(this);

            _HasRegistered = register;
        }

        /// <summary>
        /// Uses a fresh GUID string as the name, so each instance built this way gets a different
        /// name.
        /// </summary>
        protected GameObject(bool register = true, bool pausedUpdate = false) : base(Guid.NewGuid().ToString())
        {
            _ObjectsSprites = new List<Sprite>();
            _DrawHidden = true;
            _UpdatePaused = pausedUpdate;

            if (register) GameCore.RegisterGameObject(this);

            _HasRegistered = register;
        }

        /// <summary>
        /// Name and additional data come from the XML through the base constructor; unlike the
        /// package constructor, position, offsets, anchor, Z and visibility are not read here.
        /// </summary>
        protected GameObject(XElement node, bool register = true, bool pausedUpdate = false) : base(node)
        {
            _ObjectsSprites = new List<Sprite>();
            _DrawHidden = true;
            _UpdatePaused = pausedUpdate;

            if (register) GameCore.RegisterGameObject(this);

            _HasRegistered = register;
        }

        protected GameObject(Assets.PackageData.ParsedPackage package, bool register = true, bool pausedUpdate = false)
            : base(package)
        {
            _ObjectsSprites = new List<Sprite>();
            bool visibility = false;
            // Entries are applied in list order, so a repeated key leaves its last value.
            foreach (var val in package.Values)
                switch (val.Item1)
                {
                    case "X":
                        _X = (float) val.Item2;
                        break;
                    case "Y":
                        _Y = (float) val.Item2;
                        break;
                    case "XOf":
                        _XOffset = (float) val.Item2;
                        break;
                    case "YOf":
                        _YOffset = (float) val.Item2;
                        break;
                    case "PAnc":
                        // The lookup by name throws KeyNotFoundException when no anchor is known
                        // under that name. Assigning ParentAnchor already repositions the object,
                        // using whatever offsets have been read so far.
                        lock (Anchor.KnownAnchorList)
                        {
                            ParentAnchor = Anchor.KnownAnchorList[(string) val.Item2];
                        }
                        break;
                    case "Vis":
                        visibility = (bool) val.Item2;
                        break;
                    case "Z":
                        // Z arrives as text: a number such as "5" is used directly, while any
                        // other text, or a number outside the short range, goes to
                        // LayoutOrders.GetZValue as a named layer.
                        short zVal;
                        if (!short.TryParse((string) val.Item2, out zVal))
                            zVal = (short) Layout.LayoutOrders.GetZValue((string) val.Item2);
                        Z = zVal;
                        break;
                }

            // Repositioning after the loop makes the final offsets count even when PAnc came
            // before XOf or YOf. Example: an anchor at (100, 50) with offsets (10, -5) gives
            // position (110, 45). Without an anchor the X and Y read above are pushed to the
            // sprites.
            if (_ParentAnchor != null)
                LayoutPositionUpdate(_ParentAnchor);
            else
                SetPosition(_X, _Y);
            // visibility defaults to false, so a package with no Vis entry produces a hidden
            // object.
            Visible = visibility;
            _UpdatePaused = pausedUpdate;

            if (register) GameCore.RegisterGameObject(this);

            _HasRegistered = register;
        }

        /// <summary>
        /// Extends the base package, which already holds the reference name as N, with entries for
        /// recognised child elements; element names are matched in any letter case and unknown
        /// children are skipped.
        /// </summary>
        public static new Assets.PackageData.ParsedPackage XMLToParsedPackage(XElement node)
        {
            var package = ParsedObject.XMLToParsedPackage(node);
            var vals = new List<Tuple<string, object>>();
            foreach (var element in node.Elements())
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "position":
                        // The X and Y attributes are looked up by exact name and parsed with the
                        // invariant culture, so "1.5" works under any locale, and a missing
                        // attribute throws. Values whose magnitude is at or below the threshold,
                        // such as 0, are not added, and the field keeps its default of 0.
                        if (Math.Abs(float.Parse(element.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 1.1754944e-38f)
                            vals.Add(new Tuple<string, object>("X",
                                float.Parse(element.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                        if (Math.Abs(float.Parse(element.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 1.1754944e-38f)
                            vals.Add(new Tuple<string, object>("Y",
                                float.Parse(element.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    // Same filter as position, stored under XOf and YOf.
                    case "offset":
                        if (Math.Abs(float.Parse(element.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 1.1754944e-38f)
                            vals.Add(new Tuple<string, object>("XOf",
                                float.Parse(element.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                        if (Math.Abs(float.Parse(element.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 1.1754944e-38f)
                            vals.Add(new Tuple<string, object>("YOf",
                                float.Parse(element.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "parentanchor":
                        // An empty or whitespace anchor name adds nothing, so the object gets no
                        // parent anchor.
                        if(!string.IsNullOrWhiteSpace(element.Value))
                            vals.Add(new Tuple<string, object>("PAnc", element.Value));
                        break;
                    case "visible":
                    case "isvisible":
                        // bool.Parse accepts true or false in any letter case; any other text
                        // throws FormatException.
                        vals.Add(new Tuple<string, object>("Vis", bool.Parse(element.Value)));
                        break;
                    case "z":
                        // Kept as raw text so that the package constructor can choose between a
                        // number and a named layer.
                        vals.Add(new Tuple<string, object>("Z", element.Value));
                        break;
                }
            package.Values.AddRange(vals);
            package.Type = "GameObject";
            return package;
        }

        #region Properties

        #region Layout Properties

        /// <summary>
        /// Setting one offset moves the object at once when an anchor is set; with no anchor the
        /// value is only stored until the next LayoutPositionUpdate.
        /// </summary>
        public virtual float XOffset { get { return _XOffset; } set { _XOffset = value; LayoutPositionUpdate(_ParentAnchor); } }
        public virtual int Z
        {
            get { return _Z; }
            set
            {
                // Z is pushed to every current sprite before the field is stored; sprites added
                // later keep their own Z.
                foreach (var sprite in _ObjectsSprites)
                    sprite.Z = value;
                _Z = value;
            }
        }

        public virtual float YOffset { get { return _YOffset; } set { _YOffset = value; LayoutPositionUpdate(_ParentAnchor); } }

        #endregion Layout Properties

        #region Drawing Properties

        public virtual float X
        {
            get { return _X; }
            set
            {
                _X = value;
                foreach (var sprite in _ObjectsSprites)
                    sprite.X = value;
                // Each axis setter calls PositionHasChanged on its own, so setting X and then Y
                // fires the hook twice, while SetPosition fires it once.
                PositionHasChanged();
            }
        }

        public virtual float Y
        {
            get { return _Y; }
            set
            {
                _Y = value;
                foreach (var sprite in _ObjectsSprites)
                    sprite.Y = value;
                PositionHasChanged();
            }
        }

        /// <summary>
        /// Shorthand for setting X and Y at the same time
        /// </summary>
        public virtual Vector2 Position
        {
            get { return new Vector2(X, Y); }
            set { SetPosition(value.X, value.Y); }
        }

        #endregion Drawing Properties

        #region Object Properties

        /// <summary>
        /// The Name of this object instance it does not have to be unique however if it being added to a collection of objects it needs a unique name to avoid clashes
        /// </summary>
        public override string Name
        {
            get { return base.Name; }
            set
            {
                // Assigning the current name does nothing, which also avoids a UniqueNameException
                // for the object's own name.
                if (base.Name == value) return;
                // Name is virtual, so the base constructor can call this override before
                // _HasRegistered is set; that first name therefore goes through the plain branch.
                if (_HasRegistered)
                {
                    // Uniqueness is checked before anything changes, so a clash leaves both name
                    // and registration as they were. Unregistering happens while the old name is
                    // still set, and registering again happens after the new one is stored.
                    if (GameCore.IsGameObjectRegistered(value)) throw new UniqueNameException(value + " already in use");
                    GameCore.UnRegisterGameObject(this);
                    base.Name = value;
                    GameCore.RegisterGameObject(this);
                }
                else
                {
                    base.Name = value;
                }
            }
        }

        /// <summary>
        /// Shorthand for setting Xoffset and Yoffset at the same time
        /// </summary>
        public virtual Vector2 Offset
        {
            get { return new Vector2(XOffset, YOffset); }
            set
            {
                // Writes the fields directly instead of going through XOffset and YOffset, so the
                // object is repositioned once instead of twice.
                _XOffset = value.X;
                _YOffset = value.Y;
                LayoutPositionUpdate(_ParentAnchor);
            }
        }

        /// <summary>
        /// The Anchor that we are attached to.
        /// </summary>
        public virtual Anchor ParentAnchor
        {
            get { return _ParentAnchor; }
            set
            {
                var newParentMessage = false;
                // The old anchor is always detached first, even when the same anchor is assigned
                // again, after which it is added back as a dependent.
                if (_ParentAnchor != null)
                {
                    _ParentAnchor.RemoveDependent(this);
                    _ParentAnchor = null;
                }

                if (value != null)
                {
                    _ParentAnchor = value;
                    _ParentAnchor.AddDependent(this);
                    newParentMessage = true;
                }

                // Assigning null only detaches the object; it stays where it was.
                if (newParentMessage)
                    LayoutPositionUpdate(_ParentAnchor);
            }
        }

        #endregion Object Properties

        #endregion Properties

        public virtual void LayoutPositionUpdate(Anchor anchor)
        {
            // With no anchor the object does not move.
            if (anchor == null) return;
            SetPosition(anchor.X + XOffset, anchor.Y + YOffset);
        }

        #region Interfaces

        #region IDisposable

        public bool IsDisposed()
        {
            return _Disposed;
        }

        public void Translate(Vector2 position)
        {
            // Adds the delta to the current position; for example (10, 5) translated by (2, -1)
            // ends at (12, 4).
            Position = Position + position;
        }

        public override void Dispose()
        {
            // A second call returns at once, so unregistering and sprite disposal happen only
            // once.
            if (_Disposed) return;
            if (_HasRegistered) GameCore.UnRegisterGameObject(this);

            foreach (var sprite in _ObjectsSprites)
                sprite.Dispose();

            _ObjectsSprites.Clear();
            // Goes through the ParentAnchor setter so the anchor drops this object from its
            // dependents; assigning null causes no reposition.
            ParentAnchor = null;

            _Disposed = true;
        }

        #endregion IDisposable

        #region IUpdateable

        public abstract void Update(TimeSpan timeSinceLastUpdate);

        /// <summary>
        /// Only disposal stops updates here; pausing is handled by removing the object from
        /// UpdateService.
        /// </summary>
        public virtual bool CanUpdate()
        {
            return !_Disposed;
        }
        #endregion

        #region IVisible

        public virtual void Hide()
        {
            // Hide, Show, IsHidden and the sprite methods throw once the object is disposed, while
            // the Visible getter, SetPosition and SetInvisibleOverride do no such check.
            if (_Disposed) throw new IsDisposedException();
            _DrawHidden = true;
            foreach (var sprite in _ObjectsSprites)
                sprite.Visible = false;
        }

        public virtual void Show()
        {
            if (_Disposed) throw new IsDisposedException();
            _DrawHidden = false;
            foreach (var sprite in _ObjectsSprites)
                sprite.Visible = true;
        }

        public virtual bool Visible
        {
            // Example: after Show() with the override set, Visible stays false until
            // SetInvisibleOverride(false) is called.
            get { return !_DrawHidden && !_InvisibleOverride; }
            set
            {
                // Routes through Show or Hide, so assigning Visible on a disposed object throws
                // IsDisposedException.
                if (value) Show();
                else Hide();
            }
        }

        #endregion

        #region IUpdateable

        public virtual bool IsUpdatePaused()
        {
            // A disposed object also reports itself as paused.
            return _Disposed || _UpdatePaused;
        }

        #endregion IUpdateable

        #region IDrawable

        public virtual void SetOffset(float xOffset, float yOffset)
        {
            _XOffset = xOffset;
            _YOffset = yOffset;
            LayoutPositionUpdate(_ParentAnchor);
        }

        public void SetOffset(Vector2 pt)
        {
            SetOffset(pt.X, pt.Y);
        }

        /// <summary>
        /// Set the position
        /// </summary>
        public virtual void SetPosition(float x, float y)
        {
            _X = x;
            _Y = y;
            // Writes both axes to each sprite and then makes a single PositionHasChanged call.
            foreach (var sprite in _ObjectsSprites)
            {
                sprite.X = x;
                sprite.Y = y;
            }
            PositionHasChanged();
        }

        #endregion IDrawable

        #region IPausable

        public virtual void UpdatePause()
        {
            if (_Disposed) throw new IsDisposedException();
            // Removal happens only on the first pause, so a second pause does not remove it again;
            // UpdateResume likewise re-adds it only when paused, which keeps a single entry in the
            // update list.
            if (!_UpdatePaused)
                UpdateService.UnRegisterUpdateableObject(this);
            _UpdatePaused = true;
        }

        public virtual void UpdateResume()
        {
            if (_Disposed) throw new IsDisposedException();
            if (_UpdatePaused)
                UpdateService.RegisterUpdateableObject(this);
            _UpdatePaused = false;
        }

        #endregion IPausable

        #region IHideable

        public virtual bool IsHidden()
        {
            if (_Disposed) throw new IsDisposedException();
            return _DrawHidden || _InvisibleOverride;
        }

        /// <summary>
        /// The override is forwarded to every sprite and combined with _DrawHidden in Visible and
        /// IsHidden.
        /// </summary>
        public virtual void SetInvisibleOverride(bool invisibleOverride)
        {
            _InvisibleOverride = invisibleOverride;
            foreach (var sprite in _ObjectsSprites)
                sprite.SetInvisibleOverride(invisibleOverride);
        }

        #endregion IHideable

        #region IHasSprites

        public virtual void AddSprite(Sprite s)
        {
            if (_Disposed) throw new IsDisposedException();
            // Membership uses List.Contains, so adding the same sprite twice throws
            // DuplicateRefrenceNameException.
            if (_ObjectsSprites.Contains(s)) throw new DuplicateRefrenceNameException("GameObject " + Name + " is trying to add a sprite that is already added");
            _ObjectsSprites.Add(s);
        }

        public virtual void RemoveSprite(Sprite s)
        {
            if (_Disposed) throw new IsDisposedException();
            // Removing a sprite that is not in the list does nothing.
            _ObjectsSprites.Remove(s);
        }

        /// <summary>
        /// Get a copy of this object internal list of sprites
        /// This list can be modified without effecting this vectorObject's own list
        /// </summary>
        public virtual List<Sprite> GetSprites()
        {
            if (_Disposed) throw new IsDisposedException();
            // Shallow copy: the list is new, but the sprites in it are shared.
            return new List<Sprite>(_ObjectsSprites);
        }
        #endregion IHasSprites

        #endregion Interfaces

        /// <summary>
        /// Hook called after every position change made through X, Y or SetPosition; it is empty
        /// here so that subclasses can override it.
        /// </summary>
        protected virtual void PositionHasChanged()
        {
        }

        #region ILayoutUpdatable

        public Anchor GetParentAnchor()
        {
            return ParentAnchor;
        }

        #endregion ILayoutUpdatable

        public override string ToString()
        {
            // Example: an object named Hero of type Game.Player prints Game.Player-Hero.
            return GetType().FullName + "-" + Name;
        }

        public virtual int GetZ()
        {
            return Z;
        }

        public virtual void SetZ(int newZ)
        {
            Z = newZ;
        }

        /// <summary>
        /// Plain stored values; nothing here ties them to the sprites.
        /// </summary>
        public virtual float Width { get; set; }
        public virtual float Height { get; set; }
    }
}
