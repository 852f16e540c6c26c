/*
 * Drives the top-bar store button, whose single sprite is drawn with a ShimmerShader built from
 * package values. It has no pressed sprite or sound and never calls OnButtonPress. It tracks one
 * pointer id from press to release and notifies listeners only through OnButtonRelease on a
 * matching release. The instance registers with InputManager when built and unregisters in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using Core.Common.Objects.Shaders;
using Core.Data;
using Core.Data.Notifications;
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
    [ObjectTag("StoreComponent")]
    public sealed class StoreComponent : CustomObject, IStoreComponent, Kraken.Core.Interfaces.IInputListener
    {
        private readonly List<IButtonListener> _Listeners = new List<IButtonListener>();

        private readonly Hitbox _Hitbox;
        private readonly Sprite _StoreButton;

        /// <summary>
        /// The shader is created once in the constructor and attached to the store sprite as its
        /// custom shader.
        /// </summary>
        private readonly ShimmerShader _ShimmerShader;

        /// <summary>
        /// The value -1 means no press is tracked; a release counts only when its id equals this.
        /// </summary>
        private int _PressId = -1;

        public StoreComponent(ParsedPackage package)
            : base(package)
        {
            _Hitbox = Get<Hitbox>(Name + "-" + "Hitbox");
            _StoreButton = Get<Sprite>(Name + "-" + "StoreButton");

            // Shimmer settings are read by their bare keys, not prefixed with Name like the child
            // lookups above.
            var thickness = GetValue<float>("ShimmerThickness");
            var speed = GetValue<float>("ShimmerSpeed");
            var minTime = GetValue<int>("ShimmerMinTime");
            var maxTime = GetValue<int>("ShimmerMaxTime");
            var texPath = GetValue<string>("ShimmerTexture");

            // Thickness and speed are floats, the minimum and maximum times are ints, and the
            // texture is a path string; the shader also receives the sprite itself.
            _ShimmerShader = new ShimmerShader(_StoreButton, texPath, thickness, speed, minTime, maxTime);
            _StoreButton.SetCustomShader(_ShimmerShader);

            TouchPriority = _StoreButton.Z;
            InputManager.RegisterInputListener(this);
        }

        /// <summary>
        /// This only sets InputEnabled; with no pressed sprite there is no look to reset.
        /// </summary>
        public void SetEnabled(bool toEnable)
        {
            InputEnabled = toEnable;
        }

        public void ConfigChanged(Dictionary<string, object> data)
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;
            if (_PressId != -1)
                return true;

            _PressId = id;

            return true;
        }

        public void CancelPress(object data = null)
        {
            // This drops the tracked press, so the next release is ignored unless a new press is
            // recorded first.
            _PressId = -1;
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return _Hitbox.GetSourceRect().Contains(position);
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
            if (_PressId != id)
                return;

            _PressId = -1;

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
            // Duplicate registrations are ignored.
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IButtonListener listener)
        {
            // Deregistering an absent listener does nothing.
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override void Dispose()
        {
            base.Dispose();
            
            InputManager.UnRegisterInputListener(this);
        }
    }
}
