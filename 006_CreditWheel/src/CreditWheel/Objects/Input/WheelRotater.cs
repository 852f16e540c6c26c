/*
 * Turns touch-rotation input into wheel movement and spin triggers. Rotation deltas from the touch
 * rotater are added to the wheel's first ring, and the latest reported velocity is kept so that,
 * on release, spin listeners are notified only when it reaches the package's velocity threshold.
 * SetWheel must be called before rotation events arrive.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;

namespace CreditWheel.Objects.Input
{
    [ObjectTag("WheelRotater")]
    public sealed class WheelRotater : CustomObject, IRotaterListener, IWheelRotater
    {
        private readonly ITouchRotater _Rotater;
        private readonly float _TargetVelocity;

        private readonly List<IWheelTriggerListener> _Listeners = new List<IWheelTriggerListener>();

        private ICreditWheel _Wheel;
        /// <summary>
        /// Holds the last velocity reported; nothing clears it on press or release.
        /// </summary>
        private float _Velocity;
        
        public WheelRotater(ParsedPackage package) : base(package)
        {
            _Rotater = Get<ITouchRotater>();
            _Rotater.RegisterListener(this);

            _TargetVelocity = GetValue<float>("VelocityThreshold");
        }

        public void SetWheel(ICreditWheel wheel)
        {
            _Wheel = wheel;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void OnVelocityChanged(float velocity)
        {
            _Velocity = velocity;
        }

        public void OnRotationChanged(float rotation)
        {
            _Wheel.Rings[0].Rotation += rotation;
        }

        public void OnPressed()
        {
        }

        public void OnReleased()
        {
            // The comparison is signed: with a threshold of 3, a velocity of 3 triggers a spin but
            // -5 does not.
            if (_Velocity >= _TargetVelocity)
            {
                // Iterating backwards lets a listener deregister itself during OnSpinTriggered
                // without another being skipped.
                for (int i = _Listeners.Count - 1; i >= 0; i--)
                {
                    _Listeners[i].OnSpinTriggered();
                }
            }
        }

        public void RegisterListener(IWheelTriggerListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IWheelTriggerListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        public void SetEnabled(bool toEnable)
        {
            _Rotater.InputEnabled = toEnable;
        }
    }
}
