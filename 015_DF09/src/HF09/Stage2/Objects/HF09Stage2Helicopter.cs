/*
 * Controls a tappable helicopter that lifts a statue on a rope, climbs with each tap and flies
 * away when finished. Each press raises CurrentStage, with Progress = CurrentStage / MaxStage,
 * briefly applies a flicker shader and notifies listeners with OnTapped, and also with OnComplete
 * once the cap is reached. While vibrating is active, Update lifts an oscillation centre toward a
 * height set by Progress, places the anchor on a Lissajous path whose Y radius and speed also
 * blend with Progress, and lengthens the rope by the height gained. FlyOffScreen reels the rope
 * in, tweens the helicopter and rotor volume away, and then reports OnFlownOffScreen.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Core.Data;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Interaction;
using HF09.Stage2.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace HF09.Stage2.Objects
{
	[ObjectTagAttribute("HF09Stage2Helicopter")]
	public sealed class HF09Stage2Helicopter : CustomObject, IStage2Helicopter, IInputListener
	{
		private readonly string _Callbacks;

		#region Renderables
		private readonly Sprite _Main;
		#endregion

		#region Vibrating
		private readonly Anchor _Anchor;

		private readonly Vector2 _StartingOffset;
		private readonly float _TargetY;
		private readonly float _RiseSpeed;

		private bool _Active;

		private float _XAngle;
		private float _YAngle;

		private readonly float _OscillateSpeedX;
		private readonly float _OscillateSpeedY;
		private float _OscillateRadiusX;
		private float _OscillateRadiusY;
		private readonly float _OscillateRadiusYMax;

		private Vector2 _OscPoint;

		private readonly float _YTargetMaxRadius;
		private readonly float _YTargetSpeed;
		private readonly Vector2 _OffScreenOffset;
		private readonly float _OffScreenTime;

		private readonly Tweener _Tweener = new Tweener(true);

		private readonly HsvShader _Flicker;
		private readonly TimeSpan _FlickerTime;

		private ISoundEffect _RotorSfx;
		private float _ReducedRotorVolume;
		#endregion

		#region Interface Related
		private readonly List<IStage2HelicopterListener> _Listeners = new List<IStage2HelicopterListener>();

		private Hitbox _Hitbox;

		public Rect HitBox => _Hitbox.GetGlobalRect();

		/// <summary>
		/// Offset is redirected to the anchor whenever one exists, so Update and the off-screen
		/// tween move the anchor rather than the object itself.
		/// </summary>
		public override Vector2 Offset
		{
			get { return _Anchor?.Offset ?? base.Offset;}
			set
			{
				if (_Anchor != null){
					_Anchor.Offset = value;
				}
				else{
					base.Offset = value;
				}
			}
		}

		#endregion

		public HF09Stage2Helicopter(ParsedPackage package) : base(package)
		{
			// Group name for timed callbacks, so Dispose can cancel a pending flicker reset.
			_Callbacks = Name + "_Callbacks";

			// Renderables
			_Main = Get<Sprite>(Name + "-Main");

			// Anchor
			ParentAnchor = _Anchor = Get<Anchor>(Name + "-Anchor");
			_Anchor.Offset = package.GetValue<Vector2>("Offset");

			Rope = Get<IStage2HelicopterRope>();
			Rope.Length = _RopeLength = GetValue<float>("RopeLength");
			Rope.MaxRotation = package.TryGetValue("RopeMaxRotation", out float ropeMaxRotation) ? ropeMaxRotation : 0.6f;
			// When StartingRotation is missing, this falls back to the value read for
			// RopeMaxRotation.
			Rope.Rotation = package.TryGetValue("StartingRotation", out float startingRotation) ? startingRotation : ropeMaxRotation;

			_RopeLength = GetValue<float>("RopeLength");
			_RopeRaiseTime = package.TryGetValue("RopeRaiseTime", out float ropeRaiseTime) ? ropeRaiseTime : 1.0f;

			// Vibrate
			Z = TouchPriority = _Main.Z;
			// Rising means a smaller Y, so VerticalRise is subtracted from the starting Y.
			_TargetY = Offset.Y - GetValue<float>("VerticalRise");
			_RiseSpeed = GetValue<float>("RiseSpeed");

			_StartingOffset = _OscPoint = Offset;
			_OscillateSpeedX = package.TryGetValue("OscillateSpeedX", out float ospeedx) ? ospeedx : -0.08f;
			_OscillateSpeedY = package.TryGetValue("OscillateSpeedY", out float ospeedy) ? ospeedy : -60.0f;
			_OscillateRadiusX = package.TryGetValue("OscillateRadiusX", out float orx) ? orx : 0.1f;
			_OscillateRadiusY = package.TryGetValue("OscillateRadiusY", out float ory) ? ory : 0.1f;
			_OscillateRadiusYMax = package.TryGetValue("OscillateRadiusYMax", out float orymax) ? orymax : 1f;
			_YTargetSpeed = package.TryGetValue("YTargetSpeed", out float ytspeed) ? ytspeed : -60.0f;
			_YTargetMaxRadius = package.TryGetValue("YTargetRadiusMax", out float ytmaxradius) ? ytmaxradius : 1f;
			_OffScreenOffset = GetValue<Vector2>("OffScreenOffset");
			_OffScreenTime = GetValue<float>("OffScreenTime");

			_Hitbox = Get<Hitbox>(Name + "-Hitbox");

			_Flicker = new HsvShader {HSVOffset = new Vector3(1f, 1f, 1.5f)};
			_FlickerTime = TimeSpan.FromSeconds(package.TryGetValue("FlickerSeconds", out float flkr) ? flkr : 0.05f);

			// Last
			InputManager.RegisterInputListener(this);

			// Sounds
			_RotorSfx = Get<ISoundEffect>(Name + "-RotorSfx");
			_ReducedRotorVolume = GetValue<float>("ReducedRotorVolume");
		}

		private Vector2 GetPointOnLissajousCurve(Vector2 center, float xRadius, float yRadius, float deltaTime)
		{
			// The Y radius cap blends from OscillateRadiusYMax at Progress 0 to YTargetRadiusMax
			// at Progress 1; the current radius climbs by 1 per call while it is below the cap,
			// and the caller has already passed the old value in, so the increase shows on the
			// next frame.
			var MaxYRadius = _OscillateRadiusYMax + (_YTargetMaxRadius - _OscillateRadiusYMax) * Progress;

			if (_OscillateRadiusY < MaxYRadius)
			{
				_OscillateRadiusY++;
			}

			// The point uses the angles from before this frame's advance, so the first frame, with
			// both angles at 0, gives X = center.X and Y = center.Y + yRadius.
			float w = center.X + (float)Math.Sin(_XAngle) * xRadius;
			float z = center.Y + (float)Math.Cos(_YAngle) * yRadius;

			var point = new Vector2(w, z);

			_XAngle += _OscillateSpeedX * deltaTime;

			// With the defaults, OscillateSpeedY and YTargetSpeed are both -60, so the Y angular
			// speed does not change with Progress.
			var YChange = _OscillateSpeedY + (_YTargetSpeed - _OscillateSpeedY) * Progress;
			_YAngle += YChange * deltaTime;

			return point;
		}

		public override bool CanUpdate()
		{
			return base.CanUpdate() && _Active;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			if (!_Active)
			{
				return;
			}

			// The allowed height for the current progress is start + (target − start) × Progress.
			// For example, start 500 and VerticalRise 200 give a target of 300, and at Progress
			// 0.5 the centre rises at RiseSpeed per second until it passes 400. It never goes
			// above 300.
			if (_StartingOffset.Y + (_TargetY - _StartingOffset.Y) * Progress <= _OscPoint.Y)
			{
				_OscPoint -= new Vector2(0, _RiseSpeed * (float)timeSinceLastUpdate.TotalSeconds);
				if (_OscPoint.Y < _TargetY)
				{
					_OscPoint = new Vector2(_OscPoint.X, _TargetY);
				}
			}

			Offset = GetPointOnLissajousCurve(_OscPoint, _OscillateRadiusX, _OscillateRadiusY,
				(float)timeSinceLastUpdate.TotalSeconds);

			// The rope grows by exactly the height gained: 50 units above the start gives
			// RopeLength + 50.
			Rope.Length = _RopeLength + (_StartingOffset.Y - Offset.Y);
		}

		public override void Dispose()
		{
			base.Dispose();

			TimedCallbackManager.CancelGroup(_Callbacks);

			_Main.SetCustomShader(null);
			_Flicker.Dispose();
			_Tweener.Dispose();

			// Looping sounds that are still playing, such as the rotor, are stopped so they do not
			// outlive the object.
			foreach (var snd in GetAll<ISoundEffect>().Where(s => s.Looping && s.IsPlaying()))
			{
				snd.Stop();
			}
		}

		#region HF09IStage2Helicopter
		public float Progress { get; set; }
		public int MaxStage { get; set; }

		public int CurrentStage { get; private set; }

		public void IncrementStage()
		{
			CurrentStage += 1;
			if (CurrentStage > MaxStage)
			{
				CurrentStage = MaxStage;
			}

			// For example, 3 taps with MaxStage 10 give Progress 0.3; clamping keeps Progress at
			// or below 1.
			Progress = (float)CurrentStage/(float)MaxStage;
		}

		private readonly float _RopeLength;
		private readonly float _RopeRaiseTime;

		public IStage2HelicopterRope Rope { get; }

		public void GrabStatue(IStage2Statue statue)
		{
			Rope.Statue = statue;
		}

		public void SetEnabled(bool enabled)
		{
			InputEnabled = enabled;
		}

		public void SetVibrating(bool active)
		{
			_Active = active;

			// The rotor is started whether vibration is switched on or off; only its volume
			// changes, full when active and ReducedRotorVolume when not.
			if (!_RotorSfx.IsPlaying())
			{
				_RotorSfx.Play();
			}

			_RotorSfx.Volume = _Active ? 1 : _ReducedRotorVolume;
		}

		public void FlyOffScreen()
		{
			// The break sound is optional; the null-conditional call skips it when the sprite
			// package lacks it.
			Get<ISoundEffect>(Name + "-BreakStatueSfx")?.Play();

			SetEnabled(false);
			SetVibrating(false);

			// The steps are chained: the rope first tweens back to its original length, and only
			// then do the rotor fade and the QuadIn flight to OffScreenOffset run, and only after
			// the flight are listeners told.
			_Tweener.Tween(Rope, new { Length = _RopeLength }, duration: _RopeRaiseTime).OnComplete(() =>
			{
				_Tweener.Tween(_RotorSfx, new { Volume = 0 }, _OffScreenTime);
				_Tweener.Tween(this, new { Offset = _OffScreenOffset }, _OffScreenTime)
					.Ease(Ease.QuadIn)
					.OnComplete(() =>
					{
						// Walking the list backwards lets a listener deregister itself during the
						// callback without another listener being skipped.
						for (int i = _Listeners.Count - 1; i >= 0; --i)
						{
							_Listeners[i].OnFlownOffScreen(this);
						}
					});
			});
		}
		#endregion

		#region IInputListener
		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
		{
			shouldConsume = true;

			IncrementStage();

			_Main.SetCustomShader(_Flicker);

			// The shader is cleared after FlickerSeconds (default 0.05 s) under the _Callbacks
			// group.
			new TimedCallback(_FlickerTime, () => { _Main.SetCustomShader(null);}, _Callbacks);

			for (int i = _Listeners.Count - 1; i >= 0; --i)
			{
				_Listeners[i].OnTapped(this);
			}

			// CurrentStage is clamped at MaxStage, so any press at the cap fires OnComplete again;
			// the listeners shown disable input in response.
			if (CurrentStage >= MaxStage)
			{
				for (int i = _Listeners.Count - 1; i >= 0; --i)
				{
					_Listeners[i].OnComplete(this);
				}
			}

			return false;
		}
		public void CancelPress(object data = null)
		{
			
		}

		public bool OnMouseMove(int id, Vector2 position, object data = null)
		{
			return false;
		}

		public void OnMouseRelease(int id, Vector2 position, object data = null)
		{
			
		}

		public bool PerformHitTest(Vector2 position)
		{
			// The test uses the hitbox's global rectangle, so the position is expected in the same
			// global space.
			return HitBox.Contains(position);
		}
		#endregion
		public bool InputEnabled { get; set; }
		public int TouchPriority { get; set; }
		#region IResettable
		/// <summary>
		/// Puts stage, progress, the oscillation centre and the anchor back to their starting
		/// state, cancels all tweens and stops the rotor.
		/// </summary>
		public void Reset()
		{
		    CurrentStage = 0;
			Progress = 0;
			_OscPoint = _StartingOffset;
			_Main.SetCustomShader(null);
			_Tweener.Cancel();
			_Anchor.Offset = _StartingOffset;
			Rope.Rotation = 0;
			_RotorSfx.Stop();
		}

		#endregion
		#region INotifier<IStage2HelicopterListener>

		public void RegisterListener(IStage2HelicopterListener listener)
		{
			// Registering the same listener twice is ignored, so it is never called twice per
			// event.
			if (_Listeners.Contains(listener))
			{
				return;
			}
			_Listeners.Add(listener);
		}

		public void DeregisterListener(IStage2HelicopterListener listener)
		{
			if (!_Listeners.Contains(listener))
			{
				return;
			}
			_Listeners.Remove(listener);
		}
		#endregion
	}
}
