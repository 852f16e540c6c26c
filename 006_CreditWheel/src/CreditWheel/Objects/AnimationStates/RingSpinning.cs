using System;
using System.Collections.Generic;

using Kraken.Core.GameLogic;

using Core.Interfaces.Core;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.CreditWheel.Components;

namespace CreditWheel.Objects.AnimationStates
{
    /// <summary>
    /// State for a spinning ring prior to a target being set
    /// </summary>
    [ObjectTag("RingSpinning")]
    public sealed class RingSpinning : CustomObject, IRingAnimationState
    {
        #region Fields

        /// <summary>
        /// Container for segment completion listeners
        /// </summary>
        private readonly List<ICompletionListener> _Listeners = new List<ICompletionListener>();

        /// <summary>
        /// Minimum lenght of this state in seconds
        /// </summary>
        private readonly TimeSpan _SpinDuration;

        /// <summary>
        /// Whether or not this state is active
        /// </summary>
        private bool _Active;

        /// <summary>
        /// Reference to the ring being updated
        /// </summary>
        private ICreditWheelRing _Ring;

        /// <summary>
        /// Time spent in this state
        /// </summary>
        private TimeSpan _SpinTime;

        #endregion /Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RingSpinning" /> class.
        /// </summary>
        /// <param name="package">Package data for the instance</param>
        public RingSpinning(Kraken.Core.Assets.PackageData.ParsedPackage package)
            : base(package)
        {
            _SpinDuration = TimeSpan.FromSeconds(GetValue<float>("SpinDuration"));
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
            _SpinTime = TimeSpan.Zero;
            _Active = true;
        }

        /// <summary>
        /// Updates the state
        /// </summary>
        /// <param name="timeSinceLastUpdate">Game time since last update</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _Ring.Rotation +=
                _Ring.Velocity * _Ring.SpinDirection * (float)timeSinceLastUpdate.TotalSeconds;
            if (!_Ring.TargetSet)
            {
                return;
            }
            _SpinTime += timeSinceLastUpdate;
            if (_SpinTime < _SpinDuration)
            {
                return;
            }
            TriggerListeners();
        }

        /// <summary>
        /// Performs all required cleanup actions for this state
        /// </summary>
        public void OnExit()
        {
            _Active = false;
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
        /// Adds a new <see cref="ICompletionListener"/> to the list to recieve event notifications.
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
        /// Removes a <see cref="ICompletionListener"/> from the list to receive notifications.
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
