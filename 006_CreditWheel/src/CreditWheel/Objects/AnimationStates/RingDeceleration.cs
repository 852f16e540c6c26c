using System;
using System.Collections.Generic;

using Kraken.Core;
using Kraken.Core.GameLogic;

using Core.Interfaces.Core;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.CreditWheel.Components;

namespace CreditWheel.Objects.AnimationStates
{
    /// <summary>
    /// Causes ring to decelerate to stop on the target segment
    /// </summary>
    [ObjectTag("RingDeceleration")]
    public sealed class RingDeceleration : CustomObject, IRingAnimationState
    {
        #region Fields

        /// <summary>
        /// Container for segment completion listeners
        /// </summary>
        private readonly List<ICompletionListener> _Listeners =
            new List<ICompletionListener>();

        /// <summary>
        /// Minimum rotational velocity for the ring on this sprin
        /// </summary>
        private readonly float _MinimumVelocity;

        /// <summary>
        /// Velocity multiplier value
        /// </summary>
        private readonly float _VelocityMultiplier;

        /// <summary>
        /// Whether or not this state is active
        /// </summary>
        private bool _Active;

        /// <summary>
        /// Reference to the ring being updated
        /// </summary>
        private ICreditWheelRing _Ring;

        #endregion /Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RingDeceleration" /> class.
        /// </summary>
        /// <param name="package">Package data for the instance</param>
        public RingDeceleration(Kraken.Core.Assets.PackageData.ParsedPackage package)
            : base(package)
        {
            _VelocityMultiplier = GetValue<float>("VelocityMultiplier");
            _MinimumVelocity = GetValue<float>("MinimumVelocity");
        }

        #endregion /Constructors

        #region IRingAnimationState Members

        /// <summary>
        /// Performs all required setup actions for this state
        /// </summary>
        /// <param name="ring">Ring this state applies to</param>
        public void OnEnter(ICreditWheelRing ring)
        {
            _Ring = ring;
            _Ring.Rotation = _Ring.Rotation % (float)(2.0 * Math.PI);
            _Ring.OnDecelerate();
            _Active = true;
        }

        /// <summary>
        /// Updates the state
        /// </summary>
        /// <param name="timeSinceLastUpdate">Game time since last update</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            float velocity =
                (_Ring.TargetRotation - Math.Abs(_Ring.Rotation)) * _VelocityMultiplier;
            velocity = UsefulThings.Clamp(velocity, _MinimumVelocity, _Ring.Velocity);
            _Ring.Rotation +=
                velocity * _Ring.SpinDirection * (float)timeSinceLastUpdate.TotalSeconds;
            if ((_Ring.TargetRotation - Math.Abs(_Ring.Rotation)) < 1.1754944e-38f)
            {
                TriggerListeners();
            }
        }

        /// <summary>
        /// Performs all required cleanup actions for this state
        /// </summary>
        public void OnExit()
        {
            _Active = false;
            _Ring.Velocity = 0.0f;
            _Ring.Rotation = _Ring.TargetRotation * _Ring.SpinDirection;
        }

        #endregion /IRingAnimationState Members

        #region Private

        /// <summary>
        /// Triggers any registered listener
        /// </summary>
        private void TriggerListeners()
        {
            for (int index = _Listeners.Count - 1; index >= 0; index--)
            {
                _Listeners[index].OnComplete();
            }
        }

        #endregion /Private

        #region INotifier<ICompletionListener> Members

        /// <summary>
        /// Adds a new <see cref="ICompletionListener"/> to the list to recieve event notifications
        /// </summary>
        /// <param name="listener"><see cref="ICompletionListener"/> instance to add</param>
        public void RegisterListener(ICompletionListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        /// <summary>
        /// Removes a <see cref="ICompletionListener"/> from the list to receive notifications
        /// </summary>
        /// <param name="listener"><see cref="ICompletionListener"/> instance to remove</param>
        public void DeregisterListener(ICompletionListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        #endregion /INotifier<ICompletionListener> Members

        #region CustomObject Overrides

        /// <summary>
        /// Determines if this instance can have it's Update method called in the PlayerProgressionUpdate stage.
        /// </summary>
        /// <returns><c>true</c> if this instance can be updated; otherwise, <c>false</c>.</returns>
        public override bool CanUpdate()
        {
            return base.CanUpdate() && _Active;
        }

        #endregion /CustomObject Overrides
    }
}
