/*
 * Models a jewel taken with a single press: one sprite, one glint and one hitbox. A press calls
 * Collect, which hides the object, turns off input, stops the glint and passes Value and the
 * sprite's centre to every registered IJewelListener. Reset makes it visible and uncollected again
 * but leaves input off until Active is set.
 */
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Effects;
using Core.Interfaces.Interaction;
using HF02.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using OpenTK;
using System;
using System.Collections.Generic;

namespace HF02.Stage1.Objects
{
    [ObjectTag("HF02Jewel")]
    public sealed class HF02Jewel : CustomObject, IJewel, Kraken.Core.Interfaces.IInputListener
    {
        private readonly Sprite _Sprite;
        private Vector2 _Position;
        
        private Vector2 _MinHitBoxSize;
        public bool Collected { get; private set; }

        private IGlint _Glint;
        private Hitbox _Hitbox;

        public Rect HitBox => _Hitbox.GetGlobalRect();
        public long Value { get; set; }

        public bool InputEnabled { get; set; }

        /// <summary>
        /// Fixed at 1, since one press collects the jewel.
        /// </summary>
        public int Contents { get; }

        public bool Active
        {
            get { return InputEnabled; }
            set { InputEnabled = value; }
        }

        /// <summary>
        /// Reads return the sprite's centre whatever was last set, so listeners receive the
        /// on-screen position.
        /// </summary>
        public override Vector2 Position
        {
            get { return _Sprite.GetCenterPosition(); }
            set { _Position = value; }
        }

        public int TouchPriority { get; set; }

        public List<IJewelListener> Listeners { get; } = new List<IJewelListener>();

        public HF02Jewel(ParsedPackage package) : base(package, true, false)
        {
            // The sprite and glint are fetched by type alone, without a name.
            _Sprite = Get<Sprite>();
            _Hitbox = Get<Hitbox>(Name + "-Hitbox");
            Contents = 1;

            _Glint = Get<IGlint>();
            _Glint.ShouldFade = true;
            _Glint.Start();
            InputManager.RegisterInputListener(this);
        }

        public void RegisterListener(IJewelListener listener)
        {
            Listeners.Add(listener);
        }
        public void DeregisterListener(IJewelListener listener)
        {
            Listeners.Remove(listener);
        }

        public void Initialise(long value)
        {
            Value = value;
        }
        public void SetHitBoxSize(Vector2 minHitBoxSize)
        {
            _MinHitBoxSize = minHitBoxSize;
            // Unlike HF02Gems, the current source rect is enlarged in place and never reset, so a
            // later call with a smaller minimum keeps the larger rect.
            if (_Hitbox.GetSourceRect().GetMinSize(_MinHitBoxSize, out var minSize))
            {
                _Hitbox.SetSourceRect(minSize);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        { }

        /// <summary>
        /// Collection happens on press rather than release, and the press is consumed.
        /// </summary>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            Collect();
            shouldConsume = true;
            return true;
        }

        public void CancelPress(object data = null)
        { }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        { }

        public bool PerformHitTest(Vector2 position)
        {
            return HitBox.Contains(position);
        }
        public void Collect()
        {
            // Visibility, input and Collected are all updated before any listener is notified, so
            // listeners see the jewel already collected.
            Visible = false;
            InputEnabled = false;
            Collected = true;
            _Glint?.Stop();
            foreach (var listener in Listeners)
            {
                listener.Collected(Value, Position);
            }
        }

        public void Reset()
        {
            Visible = true;
            InputEnabled = false;
            // The glint stopped by Collect is not restarted.
            Collected = false;
        }
        public override void Dispose()
        {
            base.Dispose();
            InputManager.UnRegisterInputListener(this);
            // Walks backwards so that removing an entry doesn't skip the next one.
            for (var i = Listeners.Count - 1; i >= 0; i--)
            {
                var listener = Listeners[i];
                DeregisterListener(listener);
            }
        }
    }
}
