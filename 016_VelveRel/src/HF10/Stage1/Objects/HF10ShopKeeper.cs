/*
 * Drives a shop keeper through a state machine of named animations, starting on ALERT. While it is
 * alert, Idle plays random idle animations that fit a given wait. Distract sends it offscreen or
 * under the till and tells listeners OnDistracted when that finishes. Return then has it peek for
 * a tease duration and come back to ALERT, which ends with OnAlert. Each step starts the next
 * through the current animation's CompleteAction, and every timer shares one callback group, so
 * Distract, Catch and Reset can cancel all pending steps.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core;
using HF10.Stage1.Data;
using HF10.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HF10.Stage1.Objects
{
	[ObjectTag("HF10ShopKeeper")]
	public sealed class HF10ShopKeeper : CustomObject, IShopKeeper
	{
		public ShopKeeperData.State State { get; private set; }

		private const string ALERT = "ALERT";
		private const string LEAVING = "LEAVING";
		private const string PEEKING = "PEEKING";
		private const string RETURNING = "RETURNING";
		private const string CROUCHING = "CROUCHING";
		private const string CROUCHED = "CROUCHED";
		private const string PEEKCROUCHED = "CROUCHPEEKING";
		private const string STANDING = "STANDING";
		private const string CATCH = "CATCH";

		private readonly double _BehaviourChance;
		private readonly float _MinIdleDelay;
		private readonly float _MaxIdleDelay;
		private readonly int _MaxBehaviourRepeats;
		private readonly Random _BehaviourRandom = new Random(Environment.TickCount);

		private ShopKeeperData.Behaviour _LastBehaviour;
		private int _BehaviourRepeats;
		private readonly List<IShopKeeperListener> _Listeners = new List<IShopKeeperListener>();
		private readonly Dictionary<string, IShopKeeperAnimation> _Animations = new Dictionary<string, IShopKeeperAnimation>();
		private readonly Dictionary<string, IShopKeeperIdleAnimation> _IdleAnimations = new Dictionary<string, IShopKeeperIdleAnimation>();
		private IShopKeeperAnimation _CurrentAnimation;

		private const string CALLBACKS = "ShopKeeper_Callbacks";

		public HF10ShopKeeper(ParsedPackage package) : base(package)
		{
			_MinIdleDelay = GetValue<float>("MinIdleDelay");
			_MaxIdleDelay = GetValue<float>("MaxIdleDelay");
			_BehaviourChance = GetValue<double>("BehaviourChance");
			_MaxBehaviourRepeats = GetValue<int>("MaxBehaviourRepeats");

			// Animations are keyed by their Key, and two with the same key make Add throw. Those
			// that also implement IShopKeeperIdleAnimation form the idle pool.
			foreach (var action in GetAll<IShopKeeperAnimation>())
			{
				var key = action.Key;
				_Animations.Add(key, action);

			}
			foreach (var action in _Animations)
			{
				if (action.Value is IShopKeeperIdleAnimation) _IdleAnimations.Add(action.Value.Key, (IShopKeeperIdleAnimation)action.Value);
			}

			if (!_Animations.TryGetValue(ALERT, out var alert))
			{
				throw new Kraken.Core.ErrorManagement.Exceptions.BadLayoutXML(Name + " does not have an ALERT animation defined");
			}
			// ALERT must exist because it is the starting state and the one Reset and StandAtTill
			// return to. Its completion is what first sets State to ALERT.
			_CurrentAnimation = alert;
			_CurrentAnimation.CompleteAction = () => { State = ShopKeeperData.State.ALERT; };
			_CurrentAnimation.Visible = true;
			_CurrentAnimation.Play();
		}

		private float GetRandomIdleDelay()
		{
			var randomDouble = _BehaviourRandom.NextDouble();
			// Scales a uniform draw across the configured range: for example, min 1, max 3 and a
			// draw of 0.5 give a 2 second delay.
			var randomRange = (_MaxIdleDelay - _MinIdleDelay) * (float)randomDouble;

			return _MinIdleDelay + randomRange;
		}

		public void Idle(float waitTime)
		{
			if (State != ShopKeeperData.State.ALERT) return;

			var delay = GetRandomIdleDelay();
			var nextWaitTime = waitTime;

			var validAnimations = new List<IShopKeeperIdleAnimation>();
			foreach (var animations in _IdleAnimations)
			{
				// An idle animation qualifies only if its duration plus the delay is strictly less
				// than the remaining wait. If none qualifies, the keeper just stays put.
				if(animations.Value.DurationInSeconds + delay < waitTime) validAnimations.Add(animations.Value);
			}

			if (validAnimations.Count == 0) return;

			var choice = _BehaviourRandom.Next(0, validAnimations.Count);
			SetCurrentAnimation(validAnimations[choice].Key);
			// The remaining wait carries into the next round: a wait of 10 with delay 2 and a 3
			// second animation leaves 5, so the chain stops once nothing fits.
			nextWaitTime -= delay + validAnimations[choice].DurationInSeconds;
			_CurrentAnimation.CompleteAction = () => { Idle(nextWaitTime); };

			var timer = new TimedCallback(TimeSpan.FromSeconds(delay), () =>
			{
				_CurrentAnimation.Play();
			}, CALLBACKS);
		}

		public bool IsAlert()
		{
			return State == ShopKeeperData.State.ALERT;
		}

		public void Distract()
		{
			if (State != ShopKeeperData.State.ALERT) return;

			// Pending idle timers are dropped first, so an idle animation can't start after the
			// keeper has begun to leave or crouch.
			TimedCallbackManager.CancelGroup(CALLBACKS);

			// A draw above _BehaviourChance gives Behaviour value 0 and anything else gives value
			// 1. For example, a chance of 0.3 picks value 1 about 30% of the time.
			var behaviour = (ShopKeeperData.Behaviour)(_BehaviourRandom.NextDouble() > _BehaviourChance ? 0 : 1);

			switch (behaviour)
			{
				case ShopKeeperData.Behaviour.WALK:
					// If the pick matches the previous behaviour and the repeat count has reached
					// _MaxBehaviourRepeats, the other behaviour runs instead. The variable is
					// updated so the counter below records what actually ran.
					if (behaviour == _LastBehaviour && _BehaviourRepeats >= _MaxBehaviourRepeats)
					{
						CrouchUnderTill();
						behaviour = ShopKeeperData.Behaviour.CROUCH;
					}
					else
					{
						WalkOffscreen();
					}
					break;
				case ShopKeeperData.Behaviour.CROUCH:
					if (behaviour == _LastBehaviour && _BehaviourRepeats >= _MaxBehaviourRepeats)
					{
						WalkOffscreen();
						behaviour = ShopKeeperData.Behaviour.WALK;
					}
					else
					{
						CrouchUnderTill();
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			if (_LastBehaviour == behaviour)
			{
				_BehaviourRepeats++;
			}
			else
			{
				_BehaviourRepeats = 0;
			}

			_LastBehaviour = behaviour;
		}

		public void Return(float teaseDuration)
		{
			switch (State)
			{
				case ShopKeeperData.State.OFFSCREEN:
					StandingPeek(teaseDuration);
					break;
				case ShopKeeperData.State.CROUCHED:
					CrouchPeek(teaseDuration);
					break;
				// A keeper that is still mid-transition is stopped and snapped to the settled
				// state, then the method recurses to start the matching peek. Any other state,
				// including ALERT, throws.
				case ShopKeeperData.State.CROUCHING:
					_CurrentAnimation.Stop();
					State = ShopKeeperData.State.CROUCHED;
					Return(teaseDuration);
					break;
				case ShopKeeperData.State.LEAVING:
					_CurrentAnimation.Stop();
					State = ShopKeeperData.State.OFFSCREEN;
					Return(teaseDuration);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public void Catch()
		{
			// Cancelling first keeps a pending peek or idle timer from replacing CATCH afterwards.
			TimedCallbackManager.CancelGroup(CALLBACKS);
			SetCurrentAnimation(CATCH);
		}

		#region Animations

		private void SetCurrentAnimation(string key)
		{
			// Only visibility is swapped here; callers set CompleteAction and call Play
			// themselves. An unknown key makes the dictionary lookup throw.
			_CurrentAnimation.Visible = false;
			_CurrentAnimation = _Animations[key];
			_CurrentAnimation.Visible = true;
		}

		private void WalkOffscreen()
		{
			if (State != ShopKeeperData.State.ALERT)
			{
				return;
			}

			State = ShopKeeperData.State.LEAVING;
			SetCurrentAnimation(LEAVING);
			_CurrentAnimation.CompleteAction = () =>
			{
				State = ShopKeeperData.State.OFFSCREEN;
				foreach(var listener in _Listeners) listener.OnDistracted();
			};

			_CurrentAnimation.Play();
		}

		private void StandingPeek(float peekDuration)
		{
			State = ShopKeeperData.State.PEEKING;

			SetCurrentAnimation(PEEKING);
			_CurrentAnimation.CompleteAction = () =>
			{
				new TimedCallback(TimeSpan.FromSeconds(peekDuration), WalkToTill, CALLBACKS);
			};

			_CurrentAnimation.Play();
		}

		private void WalkToTill()
		{
			State = ShopKeeperData.State.RETURNING;

			SetCurrentAnimation(RETURNING);
			_CurrentAnimation.CompleteAction = StandAtTill;

			_CurrentAnimation.Play();
		}

		private void StandAtTill()
		{
			// State becomes ALERT before the animation plays, so Idle and Distract accept calls
			// right away. With HF10SKAlert, the OnAlert notices fire inside Play.
			State = ShopKeeperData.State.ALERT;
			SetCurrentAnimation(ALERT);
			_CurrentAnimation.CompleteAction = () => {
				for (var i = _Listeners.Count - 1; i >= 0; i--)
				{
					_Listeners[i].OnAlert();
				}
			};

			_CurrentAnimation.Play();
		}

		private void CrouchUnderTill()
		{
			State = ShopKeeperData.State.CROUCHING;

			SetCurrentAnimation(CROUCHING);
			// Crouching runs in two stages: when CROUCHING ends, CROUCHED is shown, and listeners
			// hear OnDistracted when it completes.
			_CurrentAnimation.CompleteAction = () =>
			{
				SetCurrentAnimation(CROUCHED);
				State = ShopKeeperData.State.CROUCHED;
				_CurrentAnimation.CompleteAction = () =>
				{
					foreach (var listener in _Listeners) listener.OnDistracted();
				};
				_CurrentAnimation.Play();
			};

			_CurrentAnimation.Play();
		}

		private void CrouchPeek(float peekDuration)
		{
			State = ShopKeeperData.State.PEEKCROUCHING;

			SetCurrentAnimation(PEEKCROUCHED);
			_CurrentAnimation.CompleteAction = () =>
			{
				new TimedCallback(TimeSpan.FromSeconds(peekDuration), StandUp, CALLBACKS);
			};

			_CurrentAnimation.Play();
		}

		private void StandUp()
		{
			State = ShopKeeperData.State.STANDING;

			SetCurrentAnimation(STANDING);
			_CurrentAnimation.CompleteAction = StandAtTill;

			_CurrentAnimation.Play();
		}

		#endregion

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			return;
		}

		#region Notifier
	
		public void RegisterListener(IShopKeeperListener listener)
		{
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(IShopKeeperListener listener)
		{
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		#endregion

		public void Reset()
		{
			TimedCallbackManager.CancelGroup(CALLBACKS);
			// Stop is called on the animation being left, so any pending completion timer of its
			// own is cancelled before ALERT is shown.
			_CurrentAnimation.Stop();
			SetCurrentAnimation(ALERT);
			State = ShopKeeperData.State.ALERT;
			_CurrentAnimation.Play();
		}
	}
}
