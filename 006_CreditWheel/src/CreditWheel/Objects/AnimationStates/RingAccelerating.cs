/*
 * Spins one credit-wheel ring up from its current speed toward a configured top speed along a
 * sigmoid curve, as one state of the ring's animation. OnEnter must run first: it attaches the
 * ring, rewinds the curve clock and turns the state on. Update then advances the clock, raises the
 * ring's velocity and turns the ring. Once the clock passes the acceleration duration, every
 * update notifies the completion listeners until OnExit turns the state off, which stops CanUpdate
 * from letting further updates through.
 */
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.CreditWheel.Components;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using Kraken.Core.Numbers;
using System;
using System.Collections.Generic;

namespace CreditWheel.Objects.AnimationStates
{
    [ObjectTag("RingAccelerating")]
    public sealed class RingAccelerating : CustomObject, IRingAnimationState
    {
        #region Fields

        private readonly List<ICompletionListener> _Listeners = new List<ICompletionListener>();

        private readonly TimeSpan _AccelerationDuration;
        private readonly float _TimeMultiplier;
        private readonly float _MaxVelocity;

        /// <summary>
        /// Curve clock in scaled seconds. It runs from minus the acceleration duration up to plus
        /// that duration.
        /// </summary>
        private TimeSpan _SigmoidTime;

        private bool _Active;

        private ICreditWheelRing _Ring;

        #endregion

        #region Constructors
        public RingAccelerating(ParsedPackage package)
            : base(package, true, false)
        {
            _AccelerationDuration = TimeSpan.FromSeconds(GetValue<float>("AccelerationDuration"));
            _TimeMultiplier = GetValue<float>("TimeMultiplier");
            _MaxVelocity = GetValue<float>("MaxVelocity");
        }
        #endregion

        #region Triggering Methods

        public void OnEnter(ICreditWheelRing creditRing)
        {
            // Starting at minus the duration gives a span of twice the duration around zero. For
            // example, a duration of 2 s and a TimeMultiplier of 4 cover 4 s of curve time in 1 s
            // of real time.
            _SigmoidTime = -_AccelerationDuration;
            _Ring = creditRing;
            _Active = true;
        }

        /// <summary>
        /// Math.Max keeps the velocity from ever dropping, so a ring that is already faster than
        /// the curve value keeps its speed. The clock uses multiplied time, but the rotation uses
        /// the real frame time, so TimeMultiplier changes how quickly the ring accelerates and not
        /// how far a given velocity turns it.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Increment time.
            _SigmoidTime += TimeSpan.FromSeconds(timeSinceLastUpdate.TotalSeconds * _TimeMultiplier);

            // Acquire the incremental position on the sigmoid curve.
            var sigmoidPosition = Equations.CalculateSigmoidPosition(_SigmoidTime);

            // Set ring velocity.
            _Ring.Velocity = Math.Max(_Ring.Velocity, sigmoidPosition * _MaxVelocity);

            // Update rotation.
            _Ring.Rotation += _Ring.Velocity * _Ring.SpinDirection * (float) timeSinceLastUpdate.TotalSeconds;

            // Nothing here clears _Active. Listeners are told again on every later update until
            // OnExit is called.
            if(_SigmoidTime >= _AccelerationDuration)
                TriggerListeners();
        }

        private void TriggerListeners()
        {
            // Walking backwards lets a listener deregister itself inside OnComplete without the
            // next listener being skipped.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnComplete();
        }
        #endregion

        #region Complete Methods

        public void OnExit()
        {
            _Active = false;
        }
        #endregion

        #region Listener Methods

        public void RegisterListener(ICompletionListener listener)
        {
            // A listener that is already registered is ignored, so each listener hears once per
            // trigger.
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(ICompletionListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override bool CanUpdate()
        {
            return base.CanUpdate() && _Active;
        }

        #endregion
    }
}
