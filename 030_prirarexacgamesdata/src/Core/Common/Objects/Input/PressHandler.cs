using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using System;
using System.Collections.Generic;
using Kraken.Core.Layout;
using OpenTK;

// ReSharper disable once CheckNamespace
namespace Core.Common.Objects.Input {
    /// <summary>
    /// An object that allows a component to receive press messages.
    /// </summary>
    [ObjectTag("PressHandler")]
    public class PressHandler : CustomObject, IPressHandler, IInputListener {
        /// <summary>
        /// Claims every position through PerformHitTest and forwards each press to all registered
        /// listeners.
        /// </summary>
        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        private readonly List<IPressListener> _Listeners = new List<IPressListener>();

        /// <summary>
        /// Initialises a new instance of the <see cref="PressHandler" /> class.
        /// </summary>
        /// <param name="package">The package.</param>
        public PressHandler(ParsedPackage package)
            : base(package, true) {
            InputEnabled = GetValue<bool>("Enabled");
            // The priority is looked up from a layout order name in the package, not read as a
            // number.
            TouchPriority = LayoutOrders.GetZValue(GetValue<string>("TouchPriority"));

            // The handler is registered from construction, and only Dispose unregisters it. So a
            // handler that is never disposed keeps receiving input.
            InputManager.RegisterInputListener(this);
        }

        /// <summary>
        /// Updates the specified time since last update.
        /// </summary>
        /// <param name="timeSinceLastUpdate">The time since last update.</param>
        public override void Update(TimeSpan timeSinceLastUpdate) {
        }

        public bool PerformHitTest(Vector2 position) {
            return true;
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null) {
            // The press is always consumed, even when no listeners are registered.
            shouldConsume = true;

            // Iterating backwards lets a listener deregister itself during OnPress without the
            // loop skipping another listener. Listeners registered later are notified first.
            for (int i = _Listeners.Count - 1; i >= 0; i--) {
                _Listeners[i].OnPress(position);
            }

            return true;
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null) {
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null) {
        }

        public void CancelPress(object data = null) {
        }

        /// <summary>
        /// Registers the listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void RegisterListener(IPressListener listener) {
            // Duplicate registrations are ignored, so each listener gets one call per press.
            if (!_Listeners.Contains(listener)) {
                _Listeners.Add(listener);
            }
        }

        /// <summary>
        /// Deregisters the listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void DeregisterListener(IPressListener listener) {
            if (_Listeners.Contains(listener)) {
                _Listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public override void Dispose() {
            base.Dispose();

            _Listeners.Clear();
            InputManager.UnRegisterInputListener(this);
        }
    }
}
