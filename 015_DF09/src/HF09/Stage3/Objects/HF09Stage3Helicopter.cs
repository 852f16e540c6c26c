/*
 * Flies the statue-carrying helicopter. It tweens its anchor in from the initial offset. While
 * oscillating, it traces a Lissajous curve around an orbit point that drifts toward random targets
 * on alternating sides of the spot above the plinth. Each frame it turns the anchor's X into a 0–1
 * progress value for listeners, and a press on its hitbox is reported as OnPressed. The listener
 * then calls DropStatue to say whether the drop succeeds. Success places the statue and flies out;
 * failure dips and rises back.
 */
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Core.Data;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using HF09.Stage3.Interfaces;
using OpenTK;
using System;
using System.Collections.Generic;
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using Core.Interfaces.Interaction;
using Core.Interfaces.Core.Audio;

namespace HF09.Stage3.Objects
{
	/// <summary>
	/// The helicopter, it moves horizontally across a set area. It carries the statue, and has a statue dropping
	/// interaction triggered by the user input.
	/// </summary>
	[ObjectTag("HF09Stage3Helicopter")]
	public sealed class HF09Stage3Helicopter : CustomObject, IStage3Helicopter, IInputListener
	{
		#region Fields

		private float _XAngle;
		private float _YAngle;
		private readonly float _FailDropDistance;
		private readonly float _DropDuration;
		private readonly float _FlightDuration;
		private readonly float _DropHeight;
		private readonly Vector2 _InitialOffset;
		private readonly Vector2 _FinalOffset;
		private readonly float _OscillateSpeedX;
		private readonly float _OscillateSpeedY;
		private readonly float _OscillateRadiusX;
		private readonly float _OscillateRadiusY;
		private readonly ISoundEffect _Stage3HelicopterRotorSfx;
		private readonly Random _Rnd = new Random(Environment.TickCount);
		private readonly Tweener _Tweener = new Tweener();
		private readonly List<IStage3HelicopterListener> _Listeners = new List<IStage3HelicopterListener>();

		private bool _Oscillating;
		private TimeSpan _MoveTimer;
		/// <summary>
		/// Sign, +1 or -1, of the side the last target fell on; GetNextPosition flips it before
		/// each use, so targets alternate sides.
		/// </summary>
		private int _PreviousDirection;
		/// <summary>
		/// Centre of the oscillation. It moves toward the target orbit point at MoveSpeed, so a new
		/// target bends the path gradually instead of jumping.
		/// </summary>
		private Vector2 _TargetOrbitPoint;
		private Vector2 _OrbitPoint;

		private Hitbox _Hitbox;

		#endregion

		#region Constructor

		/// <summary>
		/// Main constructor
		/// </summary>
		/// <param name="package"></param>
		public HF09Stage3Helicopter(ParsedPackage package) : base(package, true)
		{
			ParentAnchor = Anchor.GetAnchorByName(Name + "-Anchor", true);

			ParentAnchor.Offset = GetValue<Vector2>("InitialOffset");
			Rope = Get<IStage3HelicopterRope>();

			_PreviousDirection = 1;

			_DropHeight = GetValue<float>("DropY");
			_FinalOffset = GetValue<Vector2>("FinalOffset");
			_InitialOffset = GetValue<Vector2>("InitialOffset");
			_FlightDuration = GetValue<float>("FlightDuration");
			_FailDropDistance = GetValue<float>("FailDropDistance");
			_DropDuration = GetValue<float>("DropDuration");

			_OscillateSpeedX = GetValue<float>("OscillateSpeedX");
			_OscillateSpeedY = GetValue<float>("OscillateSpeedY");
			// Stored negated, so as the X angle grows from zero the swing heads toward negative X;
			// code that needs the extent uses Math.Abs.
			_OscillateRadiusX = -GetValue<float>("OscillateRadiusX");
			_OscillateRadiusY = GetValue<float>("OscillateRadiusY");

			_Stage3HelicopterRotorSfx = Get<ISoundEffect>(Name + "-RotorSfx");

			// AbovePlinthOffset is still its default here, so it becomes (0, FlightY); the drop
			// state later replaces the X with the plinth position and keeps this Y.
			AbovePlinthOffset += new Vector2(0, GetValue<float>("FlightY"));

			_Hitbox = Get<Hitbox>(Name + "-Hitbox");

			InputManager.RegisterInputListener(this);
		}

		#endregion

		#region IStage3Helicopter

		public void IncrementStage() { /* Nothing right now */ }

		#region Public Methods

		public void AnimateIn()
		{
			// After Reset the direction is 1, so this first target lies on the negative-X side.
			// The orbit point starts there too, so oscillation is centred where the fly-in ends.
			_TargetOrbitPoint = GetNextPosition();
			_OrbitPoint = _TargetOrbitPoint;

			_Stage3HelicopterRotorSfx.Volume = 0;
			_Tweener.Tween(_Stage3HelicopterRotorSfx, new { Volume = 1 }, _FlightDuration / 2f);
			_Stage3HelicopterRotorSfx.Play();
			// The rotor fades in over half the flight while the anchor eases over all of it;
			// listeners get OnScreen only when the anchor arrives.
			_Tweener.Tween(
				ParentAnchor,
				new { Offset = _TargetOrbitPoint },
				_FlightDuration).OnComplete(() =>
				{
					// Listeners are walked from the end, so one that deregisters inside its
					// callback does not make the loop skip another.
					for (int i = _Listeners.Count - 1; i >= 0; i--)
					{
						_Listeners[i].OnScreen(this);
					}
				}).Ease(Ease.QuadOut);

			Rope.Statue.SetIdle(true);
		}

		public void SetEnabled(bool enabled)
		{
			InputEnabled = enabled;
		}

		public void SetOscillating(bool active)
		{
			_Oscillating = active;
		}

		public void DropStatue(bool success)
		{
			// Success lowers to DropY above the plinth, then raises OnDropAttempt, places the
			// statue and flies out; OnDropAttemptComplete is not raised on this path.
			if (success)
			{
				Rope.Statue.SetGlow(false, false);
				_Tweener.Tween(
					ParentAnchor,
					new { Offset = new Vector2(AbovePlinthOffset.X, _DropHeight) },
					_DropDuration / 2f).OnComplete(() =>
					{
						for (int i = _Listeners.Count - 1; i >= 0; i--)
						{
							_Listeners[i].OnDropAttempt(this, success);
						}
						Rope.Statue.Place();
						AnimateOut();
					}).Ease(Ease.CircOut);
			}
			else
			{
				// A miss dips FailDropDistance below the current offset, raises OnDropAttempt,
				// rises by the same distance, then raises OnDropAttemptComplete. Each half takes
				// half of DropDuration, and only the dip uses CircIn.
				_Tweener.Tween(
					ParentAnchor,
					new { Offset = new Vector2(ParentAnchor.Offset.X, ParentAnchor.Offset.Y + _FailDropDistance) },
					_DropDuration / 2f).OnComplete(() =>
					{
						for (int i = _Listeners.Count - 1; i >= 0; i--)
						{
							_Listeners[i].OnDropAttempt(this, success);
						}

						_Tweener.Tween(
							ParentAnchor,
							new { Offset = new Vector2(ParentAnchor.Offset.X, ParentAnchor.Offset.Y - _FailDropDistance) },
							_DropDuration / 2f).OnComplete(() =>
							{
								for (int i = _Listeners.Count - 1; i >= 0; i--)
								{
									_Listeners[i].OnDropAttemptComplete(this, success);
								}
							});
					}).Ease(Ease.CircIn);
			}
		}

		public void AnimateOut()
		{
			// Volume is forced to 1 before fading out over the whole flight, and the sound stops
			// once silent; reaching FinalOffset raises OnComplete.
			_Stage3HelicopterRotorSfx.Volume = 1;
			_Tweener.Tween(_Stage3HelicopterRotorSfx, new { Volume = 0 }, _FlightDuration).OnComplete(() =>
				{
					_Stage3HelicopterRotorSfx.Stop();
				});
			_Tweener.Tween(
				ParentAnchor,
				new { Offset = _FinalOffset },
				_FlightDuration).OnComplete(() =>
				{
					for (int i = _Listeners.Count - 1; i >= 0; i--)
					{
						_Listeners[i].OnComplete(this);
					}
				}).Ease(Ease.CircIn);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Returns the point for the current angles, then advances them by speed times deltaTime,
		/// so the advance shows on the next call; with both angles at zero the point is (center.X,
		/// center.Y + yRadius).
		/// </summary>
		private Vector2 GetPointOnLissajousCurve(Vector2 center, float xRadius, float yRadius, float deltaTime)
		{
			float x = center.X + (float)Math.Sin(_XAngle) * xRadius;
			float y = center.Y + (float)Math.Cos(_YAngle) * yRadius;
			Vector2 point = new Vector2(x, y);

			_XAngle += _OscillateSpeedX * deltaTime;
			_YAngle += _OscillateSpeedY * deltaTime;

			return point;
		}

		#endregion

		#endregion

		#region IUpdate

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			if (!_Oscillating)
			{
				// Don't update anything if not oscillating
				return;
			}

			ParentAnchor.Offset = GetPointOnLissajousCurve(_OrbitPoint, _OscillateRadiusX, _OscillateRadiusY, (float)timeSinceLastUpdate.TotalSeconds);

			// Handle random moving at the correct interval.
			_MoveTimer += timeSinceLastUpdate;
			if (_MoveTimer.TotalSeconds >= MoveDelay)
			{
				_TargetOrbitPoint = GetNextPosition();
				_MoveTimer = TimeSpan.Zero;
			}

			// Actually handle movement
			Vector2 delta = _TargetOrbitPoint - _OrbitPoint;
			if (delta.Length > 0)
			{
				// Steps MoveSpeed units per second and snaps when a step would overshoot. With 5
				// units left, MoveSpeed 200 and a 0.016 s frame, the step is 3.2, so it moves. The
				// next frame 1.8 remains, less than 3.2, so it snaps.
				Vector2 movement = delta.Normalized() * MoveSpeed * (float)timeSinceLastUpdate.TotalSeconds;
				if (delta.Length > movement.Length)
				{
					_OrbitPoint += movement;
				}
				else
				{
					_OrbitPoint = _TargetOrbitPoint;
				}
			}

			// Notify listeners of position progression
			float minPosition = AbovePlinthOffset.X - MaxMoveDistance - Math.Abs(_OscillateRadiusX);
			// The range covers the farthest orbit points plus the swing radius. With plinth X 500,
			// MaxMoveDistance 200 and radius 50, it runs from 250 to 750, so anchor X 500 gives
			// progress 0.5.
			float maxPosition = AbovePlinthOffset.X + MaxMoveDistance + Math.Abs(_OscillateRadiusX);
			Progress = ((ParentAnchor.Offset.X - minPosition) / (maxPosition - minPosition));
			for (int i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].OnHelicopterMoved(this, Progress);
			}
		}

		private Vector2 GetNextPosition()
		{
			// Random.Next excludes its upper bound, so distances run from MinMoveDistance to
			// MaxMoveDistance minus one; it throws if the minimum exceeds the maximum.
			int nextX = _Rnd.Next(MinMoveDistance, MaxMoveDistance);
			// Flip previous, as it is our new current and used for distance
			_PreviousDirection = -_PreviousDirection;
			nextX *= _PreviousDirection;
			return new Vector2(AbovePlinthOffset.X + nextX, AbovePlinthOffset.Y);
		}

		#endregion

		#region INotifier

		public void RegisterListener(IStage3HelicopterListener listener)
		{
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(IStage3HelicopterListener listener)
		{
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		#endregion

		#region IInputListener

		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
		{
			// Every press is consumed and passed to listeners as OnPressed; deciding success is
			// left to them.
			shouldConsume = true;
			for (int i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].OnPressed(this);
			}
			return false;
		}
		
		public void CancelPress(object data = null) { }

		public bool OnMouseMove(int id, Vector2 position, object data = null)
		{
			return false;
		}

		public void OnMouseRelease(int id, Vector2 position, object data = null) { }

		#region IHitbox

		public bool PerformHitTest(Vector2 position)
		{
			return HitBox.Contains(position);
		}

		public Kraken.Core.Rect HitBox => _Hitbox.GetGlobalRect();

		#endregion

		#endregion
		#region IndispendableMethods
		public float Progress { get; set; }

		#region IResettable

		/// <summary>
		/// Cancels only anchor tweens, stops the rotor, disables input and oscillation and restores
		/// InitialOffset. Zeroed angles and direction make the next AnimateIn repeat the same first
		/// side and swing phase.
		/// </summary>
		public void Reset()
		{
			_XAngle = _YAngle = 0;
			_Tweener.TargetCancel(ParentAnchor);
			_PreviousDirection = 1;

			_Stage3HelicopterRotorSfx.Stop();

			SetEnabled(false);
			SetOscillating(false);
			ParentAnchor.Offset = _InitialOffset;
			Rope.Reset();
		}

		#endregion

		public override void Dispose()
		{
			base.Dispose();
			_Tweener.Cancel();
			InputManager.UnRegisterInputListener(this);
		}

		public IStage3HelicopterRope Rope { get; }
		public float MoveDelay { get; set; }
		public float MoveSpeed { get; set; }
		public int MinMoveDistance { get; set; }
		public int MaxMoveDistance { get; set; }
		public Vector2 AbovePlinthOffset { get; set; }
		public int MaxStage { get; set; }
		public int CurrentStage { get; }
		public bool InputEnabled { get; set; }
		public int TouchPriority { get; set; }
		#endregion
	}
}
