/*
 * Represents one tappable piece of loot in the tram scene, built from a package. It reads its
 * value tier, finds its sprite, a named hitbox and an optional glint, and registers itself for
 * input when constructed. A press inside the hitbox collects it: the sprite is hidden, the glint
 * stops, input is turned off and every registered listener is told. Active is the same flag as
 * InputEnabled, which starts false, so a new or reset collectible stays inactive until Active is
 * set.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core.Effects;
using Core.Interfaces.Interaction;
using HF08.Stage2.Data;
using HF08.Stage2.Interfaces;
using Kraken;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using OpenTK;
using GameObject = Kraken.Core.GameLogic.GameObject;

namespace HF08.Stage2.Objects
{
    [Kraken.Core.GameLogic.ObjectTag(nameof(HF08TramCollectible))]
    public sealed class HF08TramCollectible : Kraken.Core.GameLogic.CustomObject, ITramCollectible, IInputListener
    {
        public Rect HitBox => _Hitbox.GetGlobalRect();
        public bool Active { get => InputEnabled; set => InputEnabled = value; }
        public bool IsCollected { get; private set; }
        public TramHeistData.ValueTier Tier { get; }

        private readonly Sprite _CollectibleSprite;

        private Hitbox _Hitbox;

        private readonly IGlint _Glint;
        private readonly IList<ITramCollectibleListener> _Listeners = new List<ITramCollectibleListener>();

        public HF08TramCollectible(ParsedPackage package) : base(package)
        {
            _CollectibleSprite = Get<Sprite>();
            _CollectibleSprite.ScaleOrigin = _CollectibleSprite.Size / 2;

            // The position is the sprite's horizontal centre at the sprite's Y. A sprite at X 100
            // with width 40 gives X 120.
            Position = new Vector2(
                _CollectibleSprite.Position.X + _CollectibleSprite.Width / 2,
                _CollectibleSprite.Y);

            // The hitbox child is looked up by this object's name plus "-Hitbox".
            _Hitbox = Get<Hitbox>($"{Name}-Hitbox");

            Tier = GetValue<TramHeistData.ValueTier>("ValueTier");

            _Glint = Get<IGlint>();
            _Glint?.Start();

            TouchPriority = _CollectibleSprite.Z;

            InputManager.RegisterInputListener(this);
        }

        void Collected()
        {
            IsCollected = true;
            InputEnabled = false;
            _CollectibleSprite.Visible = false;
            _Glint?.Stop();

            // Listeners must not register or deregister from inside OnLootCollected, because
            // changing a List during foreach throws.
            foreach (var l in _Listeners)
                l.OnLootCollected(this);
        }

        public void SetMinHitboxSize(Vector2 minSize)
        {
            // The hitbox's source rect is replaced by the rect GetMinSize derives from it and
            // minSize.
            RectExtensions.GetMinSize(_Hitbox.GetSourceRect(), minSize, out var source);
            _Hitbox.SetSourceRect(source);
        }
        
        public void RegisterListener(ITramCollectibleListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(ITramCollectibleListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }
        #region IINPUTLISTENER

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Every press that reaches this handler is consumed and collects the item; IsCollected
            // is not checked here.
            shouldConsume = true;

            Collected();

            return true;
        }

        public void CancelPress(object data = null)
        {
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
        }

        public bool PerformHitTest(Vector2 position)
        {
            return HitBox.Contains(position);
        }

        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }

        #endregion

        #region UPDATE

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        #endregion

        #region IDISPOSE

        public override void Dispose()
        {
            base.Dispose();

            _Listeners.Clear();
            InputManager.UnRegisterInputListener(this);
        }

        #endregion

        public void Reset()
        {
            _CollectibleSprite.Visible = true;
            IsCollected = false;
            // Reset leaves the item inactive, so Active must be set again before it takes input.
            Active = false;

            _Glint?.Stop();
            _Glint?.Start();
        }
    }
}
