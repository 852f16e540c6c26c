/*
 * Groups an info sprite, a lock sprite and a button, all taken from the layout package, into one
 * map slot and forwards parent, offset, layer, scale and clipping changes to the parts so they
 * move together. Initialise binds the slot to a slot id and town id, sets its texture and hooks
 * the button's release. Releasing an unlocked slot notifies listeners with both ids. SetLocked
 * greys the parts, shows the lock and blocks selection. Clone builds a new slot from copies of the
 * two sprites plus a new button made from a copy of the lit button sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.WorldMap;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using Core.Common.Helper;

namespace WorldMap.Objects.Popup
{
    [ObjectTag("WorldMapSlot")]
    public sealed class WorldMapSlot : CustomObject, IWorldMapSlot
    {
        #region Fields

        private readonly List<IWorldMapSlotListener> _Listeners;

        private readonly Button _Button;
        private readonly Sprite _Lock;
        private readonly Sprite _InfoSprite;

        private readonly Vector2 _SlotSize;
        private readonly Vector2 _SlotOffset;

        private bool _Locked;
        private Vector2 _ScaleOrigin;

        private string _TownId;

        #endregion

        #region Properties

        public string SlotID { get; private set; }

        public bool InputEnabled
        {
            // The getter reports false while locked even if the button accepts input. The setter
            // only touches the button, so only SetLocked(false) clears the lock itself.
            get { return _Button.InputEnabled && !_Locked; }
            set { _Button.InputEnabled = value; }
        }

        public override Anchor ParentAnchor
        {
            get { return base.ParentAnchor; }
            set
            {
                base.ParentAnchor = value;
                _InfoSprite.ParentAnchor = value;
                _Lock.ParentAnchor = value;
                _Button.ParentAnchor = value;
            }
        }

        public override Vector2 Offset
        {
            get { return base.Offset; }
            set
            {
                base.Offset = value;
                _Button.Offset = value;
                // The info sprite is shifted by the package's SlotOffset, and the lock by half the
                // button sprite's size. For example, offset (100,50) with a 64x64 button puts the
                // lock at (132,82).
                _InfoSprite.Offset = value + _SlotOffset;
                _Lock.Offset = value + (_Button.Sprite.Size/2);
            }
        }

        public override int Z
        {
            get { return base.Z; }
            set
            {
                // The info sprite sits one layer above the slot and the lock two layers above, so
                // the lock draws over the info sprite.
                base.Z = value;
                _InfoSprite.Z = value + 1;
                _Lock.Z = value + 2;
            }
        }

        #endregion

        #region IScalable
        public float Scale
        {
            // Both this getter and ScaleX report the info sprite's horizontal scale, while the
            // setters change all three parts.
            get { return _InfoSprite.ScaleX; }
            set
            {
                _InfoSprite.Scale = value;
                _Lock.Scale = value;
                _Button.Scale = value;
            }
        }

        public float ScaleX
        {
            get { return _InfoSprite.ScaleX; }
            set
            {
                _InfoSprite.ScaleX = value;
                _Lock.ScaleX = value;
                _Button.ScaleX = value;
            }
        }

        public float ScaleY
        {
            get { return _InfoSprite.ScaleY; }
            set
            {
                _InfoSprite.ScaleY = value;
                _Lock.ScaleY = value;
                _Button.ScaleY = value;
            }
        }

        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;
                _InfoSprite.ScaleOrigin = value;
                // Null button sprites are skipped, because a button can lack some states; a
                // clone's button is built with only the lit sprite.
                foreach (var s in _Button.AllButtonSprites.Where(s => s != null)) s.ScaleOrigin = value;
                _Lock.ScaleOrigin = value;
            }
        }
        #endregion

        #region Constructors

        public WorldMapSlot(ParsedPackage package) : base(package, true, true)
        {
            _Listeners = new List<IWorldMapSlotListener>();

            //Get sprites and throw exceptions if they do not exist
            _InfoSprite = Get<Sprite>(s => s.Name == "SlotInfoSprite");
            // Each of the three required children must exist, or construction fails with
            // BadLayoutXML.
            if (_InfoSprite == null) throw new BadLayoutXML("The WorldMapSlot needs to have a sprite name SlotInfoSprite");

            _Lock = Get<Sprite>(s => s.Name == "SlotLockSprite");
            if (_Lock == null) throw new BadLayoutXML("The WorldMapSlot needs to have a sprite name SlotLockSprite");

            _Button = Get<Button>(s => s.Name == "WorldSlotButton");
            if (_Button == null) throw new BadLayoutXML("The WorldMapSlot needs to have a Button named WorldSlotButton");

            Width = _Button.HitBoxWidth;
            _SlotSize = package.GetValue<Vector2>("SlotSize");
            _SlotOffset = package.GetValue<Vector2>("SlotOffset");
        }

        /// <summary>
        /// The clone starts with no listeners, no slot or town id and unlocked. OnSlotSelected is
        /// only hooked in Initialise, so the clone needs Initialise before it reacts to clicks.
        /// </summary>
        private WorldMapSlot(WorldMapSlot slot) : base(true, false)
        {
            _Listeners = new List<IWorldMapSlotListener>();
            Add(_InfoSprite = (Sprite) slot._InfoSprite.Copy());
            Add(_Lock = (Sprite) slot._Lock.Copy());
            var bt = new Button(slot._Button.Z, slot._Button.GetSprite(Button.ButtonSprites.LIT).Copy() as Sprite, null, null, null, null)
            {ParentAnchor = slot._Button.ParentAnchor};
            Add(_Button = bt);
            Width = _Button.HitBoxWidth;
            _SlotSize = slot._SlotSize;
            _SlotOffset = slot._SlotOffset;
        }

        #endregion

        #region Public Functions

        public void Initialise(string townName, string slotName, string slotTexture, Vector2 offset)
        {
            SlotID = slotName;
            _TownId = townName;
            Texture outTexture;
            // If the texture name is not found, the info sprite keeps its current texture.
            if (TextureManager.TryGetTexture(slotTexture, out outTexture)) _InfoSprite.Texture = outTexture;
            // The handler is added on every call, so running Initialise once per slot keeps a
            // single notification per release.
            _Button.OnRelease += OnSlotSelected;
            Visible = true;
            _InfoSprite.Visible = true;
            _Button.Visible = true;
            // Setting Offset and Z through the overrides repositions and relayers the sprites as
            // well.
            Offset = offset;
            Z = LayoutOrders.GetZValue("WorldPopupUnlockableButton");
        }

        public void SetClipper(Vector4 clipperBounds)
        {
            _InfoSprite.ClipperBounds = clipperBounds;
            _Button.ClipperBounds = clipperBounds;
            _Lock.ClipperBounds = clipperBounds;
        }

        private void OnSlotSelected(ClickableObject obj)
        {
            // This check comes on top of disabled input, because InputEnabled can be set true
            // again while _Locked stays set.
            if (_Locked) return;
            foreach (var s in _Listeners)
            {
                s.OnSlotSelect(SlotID, _TownId);
            }
        }

        public void SetLocked(bool locked)
        {
            _Locked = locked;
            InputEnabled = !locked;
            _Lock.Visible = locked;
            // A locked slot is tinted to 30% grey at full alpha, and the info sprite copies the
            // button's tint.
            _Button.Colour = locked ? new Colour(.3f, .3f, .3f, 1) : Colour.White;
            _InfoSprite.Colour = _Button.Colour;
        }
        #endregion

        #region IClonable
        public IWorldMapSlot Clone()
        {
            return new WorldMapSlot(this);
        }
        #endregion

        #region Listeners

        public void RegisterListener(IWorldMapSlotListener listener)
        {
            // Duplicates are not filtered, so a listener added twice is notified twice, and one
            // Remove call drops only one entry.
            _Listeners.Add(listener);
        }

        public void DeregisterListener(IWorldMapSlotListener listener)
        {
            _Listeners.Remove(listener);
        }
        #endregion

        #region IDisposable
        public override void Dispose()
        {
            base.Dispose();
            _Listeners.Clear();
        }
        #endregion

        #region Overrides of GameObject

        public override void Update(TimeSpan timeSinceLastUpdate){}

        #endregion

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // This passes the origin straight to each part without changing _ScaleOrigin, so the
            // ScaleOrigin getter still returns the last value set through that property.
            _Button.SetWorldScaleOrigin(worldOrigin);
            _InfoSprite.SetWorldScaleOrigin(worldOrigin);
            _Lock.SetWorldScaleOrigin( worldOrigin);
        }
    }
}
