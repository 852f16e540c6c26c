/*
 * Runs a ring's animation as an ordered chain of state objects and reports when the whole chain
 * has finished. Each state from the package gets this animator as its completion listener, so a
 * state's own completion drives the chain: exit it, enter the next one with the ring given to
 * Start, and after the last one notify this animator's listeners. Start must come before any state
 * completes, since it supplies the ring and resets the index.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.CreditWheel.Components;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;

namespace CreditWheel.Objects.Animators
{
    [ObjectTag("RingAnimator")]
    public sealed class RingAnimator : CustomObject, IRingAnimator, ICompletionListener
    {
        private readonly IRingAnimationState[] _States;

        private readonly List<ICompletionListener> _Listeners = new List<ICompletionListener>();

        /// <summary>
        /// Index into _States of the active state; it equals _States.Length once the chain has
        /// finished.
        /// </summary>
        private int _CurrentState;
        private ICreditWheelRing _CreditRing;
        
        public RingAnimator(ParsedPackage package) : base(package)
        {
            _States = GetAll<IRingAnimationState>().ToArray();
            foreach (var state in _States)
            {
                state.RegisterListener(this);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Start(ICreditWheelRing ring)
        {
            _CreditRing = ring;
            _CurrentState = 0;
            _States[_CurrentState].OnEnter(ring);
        }

        public void Stop()
        {
            // Once every state has completed, none is active, so there is nothing to exit.
            if (_CurrentState >= _States.Length)
            {
                return;
            }
            _States[_CurrentState].OnExit();
        }

        public void OnComplete()
        {
            _States[_CurrentState].OnExit();
            
            // With three states, completion of state 2 moves the index to 3, which triggers the
            // listeners instead of entering a state.
            _CurrentState++;
            if (_CurrentState >= _States.Length)
            {
                TriggerListeners();
                return;
            }
            _States[_CurrentState].OnEnter(_CreditRing);
        }

        public void RegisterListener(ICompletionListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(ICompletionListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        private void TriggerListeners()
        {
            // Walking backwards means a listener that deregisters itself during OnComplete does
            // not cause another to be skipped.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnComplete();
            }
        }
    }
}
