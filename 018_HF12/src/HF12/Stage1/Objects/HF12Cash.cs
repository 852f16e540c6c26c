/*
 * A tappable cash pickup built from a package. It is fetched as an ICollectible by the collect
 * states. The constructor pulls the sprite, hitbox and optional glint out of the package and
 * registers with InputManager, and Dispose unregisters it. A press calls Collect, which hides the
 * sprite, disables input, stops the glint and notifies the registered listeners. Reset restores
 * the visible, uncollected state but leaves input off, so a state must call SetActive(true) before
 * the cash can be tapped again.
 */
#region

using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core.Effects;
using Core.Interfaces.Interaction;
using HF12.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using OpenTK;

#endregion

namespace HF12.Stage1.Objects
{
    [ObjectTag("HF12Cash")]
    public sealed class HF12Cash : CustomObject, ICollectible, IInputListener
    {
        private readonly Sprite _CashSprite;
        private readonly IGlint _Glint;
        private Hitbox _Hitbox;
        public bool IsCollected { get; private set; }
        /// <summary>
        /// The hitbox child's rect in global coordinates. PerformHitTest uses it, and the states
        /// use its centre to place popups and the tutorial hand.
        /// </summary>
        public Rect HitBox { get { return _Hitbox.GetGlobalRect(); } }

        private readonly List<ICollectibleListener> _Listeners = new List<ICollectibleListener>();

        public HF12Cash(ParsedPackage package)
            : base(package)
        {
            _CashSprite = Get<Sprite>();
            // Touch order follows the sprite's draw depth.
            TouchPriority = _CashSprite.Z;
            _Hitbox = Get<Hitbox>(Name + "-Hitbox");
            _Glint = Get<IGlint>();
            _Glint?.Start();

            // This registration is paired with UnRegisterInputListener in Dispose.
            InputManager.RegisterInputListener(this);
        }

        public void Collect()
        {
            IsCollected = true;
            InputEnabled = false;
            _CashSprite.Visible = false;
            _Glint?.Stop();

            // The loop walks backwards so a listener that deregisters itself inside OnCollected
            // does not cause another listener to be skipped.
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnCollected(this);
        }

        public void SetActive(bool active)
        {
            InputEnabled = active;
        }

        public void SetMinHitBox(Vector2 size)
        {
            Rect resizedHitBox;
            // The source rect is replaced only when GetMinSize returns true and hands back a
            // resized rect. Otherwise the authored hitbox is kept.
            if (_Hitbox.GetSourceRect().GetMinSize(size, out resizedHitBox))
            {
                _Hitbox.SetSourceRect(resizedHitBox);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void RegisterListener(ICollectibleListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(ICollectibleListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        #region Input

        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // The press is consumed before collecting.
            shouldConsume = true;
            Collect();

            return false;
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

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            InputManager.UnRegisterInputListener(this);
        }

        /// <summary>
        /// Input is switched off here, so a reset cash stays untappable until SetActive(true) is
        /// called.
        /// </summary>
        public void Reset()
        {
            IsCollected = false;
            SetActive(active: false);
            _CashSprite.Visible = true;
            // Stopping before starting restarts the glint, even if it was already running.
            _Glint?.Stop();
            _Glint?.Start();
        }
    }
}
