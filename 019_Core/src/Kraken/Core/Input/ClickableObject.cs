/*
 * A sprite-backed game object that registers itself with InputManager when built and answers its
 * hit tests, presses and releases until disposed. A press is accepted only when the object is not
 * already pressed, holds no pointer id, has input enabled and the cooldown timer has reached the
 * cooldown. An accepted press fires OnPressLocal and then OnPress. A later release fires
 * OnReleaseLocal and OnRelease and restarts the timer, and Update advances that timer. The hitbox
 * is the sprite's size minus the margins, scaled, and it is placed at the sprite's minimum corner;
 * it is recomputed whenever the position or margins change.
 */
using System;
using OpenTK;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;

namespace Kraken.Core.Input {
    public class ClickableObject : GameObject, IInputListener {
        /// <summary>
        /// Null when built from a parsed package, so code that reaches the sprite goes through
        /// GetSprite and checks for null first.
        /// </summary>
        protected Sprite _ClickableSprite;

        public Sprite Sprite { get { return _ClickableSprite; } }

        /// <summary>
        /// In seconds, so a default of 100 ms between an accepted release and the next accepted
        /// press.
        /// </summary>
        private const float DEFAULT_PRESS_COOLDOWN = 0.1f;

        protected bool _Enabled = true;
        protected bool _Pressed;
        protected bool _Released;

        public event Action<ClickableObject> OnPress;

        public event Action<ClickableObject> OnRelease;

        /// <summary>
        /// Grows in Update and is reset to zero by an accepted release. Because it also starts at
        /// zero, a press is refused until Update has added at least the cooldown after
        /// construction.
        /// </summary>
        protected TimeSpan _TimeSinceRelease;
        protected TimeSpan _PressCooldown = TimeSpan.FromSeconds(DEFAULT_PRESS_COOLDOWN);
        /// <summary>
        /// X and Y trim the sides at the sprite's minimum corner, and Z and W trim the opposite
        /// sides. All four are in unscaled sprite units.
        /// </summary>
        protected Vector4 _HitboxMargin = Vector4.Zero;
        protected Vector2 _HitboxPosition = Vector2.Zero;
        /// <summary>
        /// The pointer id that holds this object, or -1 when no pointer does. While it is set,
        /// presses from any pointer are refused.
        /// </summary>
        protected int _PressId = -1;

        public virtual float HitBoxHeight {
            get {
                // Abs keeps flipped sprites positive: a height of 100 with margins Y=10 and W=20
                // at ScaleY -2 gives (100-30)*2 = 140.
                return (GetSprite().Height - (_HitboxMargin.Y + _HitboxMargin.W)) * Math.Abs(GetSprite().ScaleY);
            }
        }

        public virtual float HitBoxWidth {
            get {
                return (GetSprite().Width - (_HitboxMargin.X + _HitboxMargin.Z)) * Math.Abs(GetSprite().ScaleX);
            }
        }

        public virtual float HitBoxX {
            get {
                return _HitboxPosition.X;
            }
        }

        public virtual float HitBoxY {
            get {
                return _HitboxPosition.Y;
            }
        }

        public virtual Rect HitBox {
            get {
                return new Rect(_HitboxPosition.X, _HitboxPosition.Y, HitBoxWidth, HitBoxHeight);
            }
        }

        /// <summary>
        /// Goes through the stored sprite, not GetSprite, so a subclass that returns another sprite
        /// still resizes the stored one.
        /// </summary>
        public override float Width {
            get {
                return Sprite.Width;
            }
            set {
                Sprite.Width = value;
            }
        }

        public override float Height {
            get {
                return Sprite.Height;
            }
            set {
                Sprite.Height = value;
            }
        }

        /// <summary>
        /// Registration happens here, so the object receives input from construction until Dispose.
        /// With shouldAddSprite false, the sprite is not passed to AddSprite but still defines the
        /// hitbox.
        /// </summary>
        public ClickableObject(Sprite clickSprite, Action<ClickableObject> onPress = null, Action<ClickableObject> onRelease = null, string uniqueName = null, bool shouldAddSprite = true) : base(uniqueName, true, false) {
            _ClickableSprite = clickSprite;
            if (shouldAddSprite) {
                AddSprite(_ClickableSprite);
            }
            if (onPress != null) {
                OnPress += onPress;
            }
            if (onRelease != null) {
                OnRelease += onRelease;
            }
            _TimeSinceRelease = TimeSpan.Zero;
            _Pressed = false;
            InputManager.RegisterInputListener(this);
        }

        /// <summary>
        /// Leaves the sprite null, so hit tests return false until a subclass's GetSprite supplies
        /// one.
        /// </summary>
        internal ClickableObject(ParsedPackage parsedObject) : base(parsedObject, true, false) {
            _ClickableSprite = null;
            _TimeSinceRelease = TimeSpan.Zero;
            _Pressed = false;
            InputManager.RegisterInputListener(this);
        }

        /// <summary>
        /// Takes the minimum X and Y over all four corners, which gives an axis-aligned origin for
        /// flipped sprites. The margin is then scaled by the signed scale: a minimum X of 10 with
        /// margin X=5 and ScaleX=2 gives 20.
        /// </summary>
        protected virtual void SetHitboxPosition(Sprite sprite) {
            float minX = Math.Min(GetSprite().TopLeft.X, GetSprite().TopRight.X);
            minX = Math.Min(minX, GetSprite().BottomLeft.X);
            minX = Math.Min(minX, GetSprite().BottomRight.X);
            float minY = Math.Min(GetSprite().TopLeft.Y, GetSprite().TopRight.Y);
            minY = Math.Min(GetSprite().BottomLeft.Y, minY);
            minY = Math.Min(GetSprite().BottomRight.Y, minY);
            _HitboxPosition = new Vector2(minX, minY) + new Vector2(_HitboxMargin.X * GetSprite().ScaleX, _HitboxMargin.Y * GetSprite().ScaleY);
        }

        public Vector4 HitboxMargin {
            get {
                return _HitboxMargin;
            }
            set {
                _HitboxMargin = value;
                if (GetSprite() != null) {
                    // Uses the same formula as HitBoxWidth and HitBoxHeight. For example, width 50
                    // with X=30 and Z=30 gives -10, which throws.
                    float newWidth = (GetSprite().Width - (value.X + value.Z)) * Math.Abs(GetSprite().ScaleX);
                    float newHeight = (GetSprite().Height - (value.Y + value.W)) * Math.Abs(GetSprite().ScaleY);
                    if ((newWidth < 0) || (newHeight < 0)) {
                        throw new ArgumentOutOfRangeException("value", "The given HitBoxMargin for button " + Name + " has a margin greater than the size of the button");
                    }
                    SetHitboxPosition(GetSprite());
                }
            }
        }

        public override void SetPosition(float newX, float newY) {
            lock (this) {
                // A move under 0.001 on both axes returns early, leaving the sprite and hitbox
                // untouched.
                if ((Math.Abs(newX - _X) < 0.001f) && (Math.Abs(newY - _Y) < 0.001f)) {
                    return;
                }
                base.SetPosition(newX, newY);
                if (GetSprite() != null) {
                    // The sprite has to move first, because SetHitboxPosition reads the sprite's
                    // new corners.
                    GetSprite().Position = new Vector2(newX, newY);
                    SetHitboxPosition(GetSprite());
                }
            }
        }

        protected override void PositionHasChanged() {
            // Sends the current X and Y back through SetPosition so the sprite and hitbox follow,
            // and only then notifies the base class.
            SetPosition(X, Y);
            base.PositionHasChanged();
        }

        public override void LayoutPositionUpdate(Layout.Anchor anchor) {
            // A null anchor is ignored, and the target position is the anchor plus this object's
            // offsets.
            if (anchor == null) {
                return;
            }
            lock (this) {
                SetPosition(anchor.X + XOffset, anchor.Y + YOffset);
                if (GetSprite() != null) {
                    SetHitboxPosition(GetSprite());
                }
            }
        }

        public override int Z {
            get {
                return base.Z;
            }
            set {
                // Also changes TouchPriority, which is this Z, and so changes the order in which
                // InputManager offers presses.
                base.Z = value;
                if (GetSprite() != null) {
                    GetSprite().Z = value;
                }
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
            lock (this) {
                // Only the cooldown timer advances here, under the same lock that SetPosition and
                // Dispose use.
                _TimeSinceRelease += timeSinceLastUpdate;
            }
        }

        /// <summary>
        /// Override point: the hitbox, hit test, position, Z and visibility code all read the
        /// sprite through here.
        /// </summary>
        protected virtual Sprite GetSprite() {
            return _ClickableSprite;
        }

        public virtual bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null) {
            // Set before any check, so InputManager stops offering the press to lower-priority
            // listeners once this object's hit test passes, even when the press is refused.
            shouldConsume = true;
            if ((_Pressed) || (_TimeSinceRelease < _PressCooldown) || (_PressId != -1) || !InputEnabled) {
                return false;
            }
            _Pressed = true;
            _PressId = id;
            OnPressLocal();
            if (OnPress != null) {
                OnPress(this);
            }
            // True tells InputManager to keep this object in the press event, so that it receives
            // the later moves and the release.
            return true;
        }

        protected virtual void OnPressLocal() {
            return;
        }

        /// <summary>
        /// Clears the press without firing OnRelease and without restarting the cooldown timer.
        /// </summary>
        public virtual void CancelPress(object data = null) {
            _Pressed = false;
            _PressId = -1;
        }

        public virtual bool OnMouseMove(int id, Vector2 position, object data = null) {
            // Always true, so a move never makes InputManager cancel this press.
            return true;
        }

        public virtual void OnMouseRelease(int id, Vector2 position, object data = null) {
            // Callbacks fire only if pressed, and the timer restarts only after the cooldown and
            // while enabled. The press state and id are cleared in every case.
            if (_TimeSinceRelease >= _PressCooldown && InputEnabled) {
                if (_Pressed) {
                    OnReleaseLocal();
                    if (OnRelease != null) {
                        OnRelease(this);
                    }
                }
                _TimeSinceRelease = TimeSpan.Zero;
            }
            _PressId = -1;
            _Pressed = false;
        }

        protected virtual void OnReleaseLocal() {
            return;
        }

        public virtual bool PerformHitTest(Vector2 position) {
            if (!_Enabled) {
                return false;
            }

            if (GetSprite() == null) {
                return false;
            }

            // When clipping is on, a point outside the clip rectangle misses even if it lies
            // inside the hitbox. The edges count as inside.
            if (GetSprite().ClipperState) {
                if (
                       position.X < GetSprite().ClipRectX || position.X > GetSprite().ClipRectX + GetSprite().ClipRectWidth
                    || position.Y < GetSprite().ClipRectY || position.Y > GetSprite().ClipRectY + GetSprite().ClipRectHeight
                ) {
                    return false;
                }
            }

            // Inclusive on all four edges of the scaled, margin-trimmed hitbox.
            return (position.X >= HitBoxX) && (position.Y >= HitBoxY) && (position.X <= HitBoxX + HitBoxWidth) && (position.Y <= HitBoxY + HitBoxHeight);
        }

        public override void Dispose() {
            lock (this) {
                // Unregisters only on the first call, but base.Dispose runs on every call.
                if (!IsDisposed()) {
                    InputManager.UnRegisterInputListener(this);
                    _ClickableSprite = null;
                }
                base.Dispose();
            }
        }

        public virtual bool InputEnabled {
            get {
                return _Enabled;
            }
            set {
                _Enabled = value;
                // Disabling clears the pressed flags but leaves _PressId as it is, so that is
                // reset by the later release or cancel.
                if (!value) {
                    _Pressed = false;
                    _Released = false;
                }
            }
        }

        public virtual int TouchPriority {
            get {
                // An alias for Z: InputManager orders presses and hovers by this value, highest
                // first.
                return Z;
            }
            set {
                Z = value;
            }
        }

        public override bool Visible {
            get {
                return base.Visible;
            }
            set {
                base.Visible = value;
                if (GetSprite() != null) {
                    GetSprite().Visible = value;
                }
            }
        }

        public virtual int PressId {
            get {
                return _PressId;
            }
        }

        public void SetPressCooldown(TimeSpan cooldown) {
            // Not validated. TimeSpan.Zero removes the wait between a release and the next press.
            _PressCooldown = cooldown;
        }
    }
}
