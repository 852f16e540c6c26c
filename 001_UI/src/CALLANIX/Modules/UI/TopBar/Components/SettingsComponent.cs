/*
 * Drives a top-bar settings button that tracks one pointer press at a time by its id and swaps
 * between pressed and unpressed sprites. A press calls OnButtonPress on registered listeners. A
 * release with the matching id restores the idle look, plays a sound and calls OnButtonRelease.
 * CancelPress only restores the idle look and notifies nobody. Child objects are fetched in the
 * constructor by names built from this object's Name, and the instance registers with InputManager
 * there and unregisters in Dispose.
 */
using System;
using System.Collections.Generic;
using Core.Data;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using OpenTK;

namespace CALLANIX.Modules.UI.TopBar.Components
{
    [ObjectTag("SettingsComponent")]
    public sealed class SettingsComponent : CustomObject, ISettingsComponent, Kraken.Core.Interfaces.IInputListener
    {
        /// <summary>
        /// Listeners are kept in registration order, and RegisterListener keeps each one at most
        /// once, so a listener hears each event once.
        /// </summary>
        private readonly List<IButtonListener> _Listeners = new List<IButtonListener>();

        private readonly Hitbox _Hitbox;
        private readonly Sprite _PressedSprite;
        private readonly Sprite _UnpressedSprite;
        private readonly ISoundEffect _PressSound;

        /// <summary>
        /// Id of the pointer whose press is being tracked, where -1 means none; OnMouseRelease acts
        /// only when its id matches this.
        /// </summary>
        private int _PressId = -1;

        public SettingsComponent(ParsedPackage package)
            : base(package)
        {
            // Children are looked up by Name plus a suffix, so with a Name of Foo this fetches
            // Foo-Hitbox.
            _Hitbox = Get<Hitbox>(Name + "-" + "Hitbox");
            _PressedSprite = Get<Sprite>(Name + "-" + "SettingsButtonPressed");
            _UnpressedSprite = Get<Sprite>(Name + "-" + "SettingsButton");
            _PressSound = Get<ISoundEffect>(Name + "-" + "PressSound");
            // The input priority follows the unpressed sprite's Z value.
            TouchPriority = _UnpressedSprite.Z;

            InputManager.RegisterInputListener(this);
        }

        public void SetEnabled(bool toEnable)
        {
            InputEnabled = toEnable;

            // Enabling leaves the sprites alone; disabling forces the idle look but leaves
            // _PressId unchanged.
            if (toEnable) return;

            _PressedSprite.Visible = false;
            _UnpressedSprite.Visible = true;
        }

        public void ConfigChanged(Dictionary<string, object> data)
        {
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;
            // A second pointer pressing while one is tracked is consumed but changes nothing.
            if (_PressId != -1)
                return true;

            _PressId = id;

            _PressedSprite.Visible = true;
            _UnpressedSprite.Visible = false;

            foreach (var listener in _Listeners)
                listener.OnButtonPress(this);

            return true;
        }

        public void CancelPress(object data = null)
        {
            // This clears the tracked press without the sound or listener calls, so the next
            // release is ignored unless a new press is recorded first.
            _PressId = -1;

            _PressedSprite.Visible = false;
            _UnpressedSprite.Visible = true;
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            // This returns whether the position lies inside the hitbox rectangle.
            return _Hitbox.GetSourceRect().Contains(position);
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
            if (id != _PressId)
                return;

            _PressId = -1;

            _PressedSprite.Visible = false;
            _UnpressedSprite.Visible = true;

            // The sound plays on release, not on press, and before listeners are told.
            _PressSound.Play();

            foreach (var listener in _Listeners)
                listener.OnButtonRelease(this);
        }

        public bool PerformHitTest(Vector2 position)
        {
            return _Hitbox.GetSourceRect().Contains(position);
        }

        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }

        public void RegisterListener(IButtonListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IButtonListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();

            InputManager.UnRegisterInputListener(this);
        }
    }
}
