/*
 * Drives a radar-style countdown: a sweep sprite rotates every frame, and while the timer plays,
 * blips the sweep passes flash to full alpha and fade back while sliding from the rim to the
 * centre over the total time. Update advances CurrentTime, spends any queued rewind or freeze,
 * plays a periodic beep and a last-ten-seconds cue, and notifies listeners of progress and
 * completion. SetTotalTime should come before Start, because Start tweens the blips over TotalTime
 * and SetTotalTime decides whether the final cue plays at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Timer;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using OpenTK;

namespace HeistCore.UI.Time
{
	[ObjectTag("HFUIProximityTimer")]
	public class HFUIProximityTimer : CustomObject, IHFUITimer
	{
		public TimeSpan TotalTime { get; private set; }

		private readonly Tweener _Tweener = new Tweener(true);

		private readonly Sprite _Sweep;

		private readonly List<Blip> _Blips;

		private readonly float _SweepDetectRange, _BlipPulseDuration, _SweepsPerSecond, _BlipMinAlpha;

		public bool Active { get; set; }
		
		private bool _Playing;

		private readonly ISoundEffect _BeepSfx;
		private float _BeepSfxTickRate;
		private float _BeepTickRateCount;

		private readonly ISoundEffect _Last10SecondsSfx;
		private readonly float _TickTockVolume = 1.0f;
		private bool _UnderTenSecondsRemaning = false;

		/// <summary>
		/// Rewind time still to be spent; Update drains it by running the clock backwards.
		/// </summary>
		private TimeSpan _TimeToRewind = TimeSpan.Zero;

		/// <summary>
		/// While positive, the clock is frozen and Update only drains this value.
		/// </summary>
		private TimeSpan _ExtendedTime = TimeSpan.Zero;

		public HFUIProximityTimer(ParsedPackage package) : base(package, true, false)
		{
			_Sweep = Get<Sprite>($"{Name}Sweep", ignoreNull: false);

			_Blips = new List<Blip>();

			// Blip sprites are sorted by their numeric suffix, so Blip10 comes after Blip2.
			Sprite[] blipSprites = GetAll<Sprite>(s => s.Name.StartsWith($"{Name}-Blip")).OrderBy(s => int.Parse(s.Name.Replace($"{Name}-Blip", ""))).ToArray();

			_SweepDetectRange = package.TryGetValue("SweepDetectRange", out float value1) ? value1 : 0.1f;
			_BlipPulseDuration = package.TryGetValue("BlipPulseDuration", out float value2) ? value2 : 0.4f;
			_BlipMinAlpha = package.TryGetValue("BlipMinAlpha", out float value3) ? value3 : 0.2f;
			_SweepsPerSecond = package.TryGetValue("SweepsPerSecond", out float value4) ? value4 : 1.0f;

			var initialGap = GetValue<float>("InitialRotationGap");
			// Blips are spread over a half circle, leaving half the gap at each end. For example,
			// a gap of 0.2 with 5 blips gives steps of about 0.735 rad and angles from 0.1 to
			// about 3.04.
			var eachGap = ((float)Math.PI - initialGap) / (blipSprites.Length - 1);
			var radarRadius = GetValue<int>("RadarRadius");

			for(var i = 0; i < blipSprites.Length; i++)
			{
				Sprite blipSprite = blipSprites[i];
				var blipRotation = (i * eachGap) + (initialGap / 2.0f);

				blipSprite.Offset = new Vector2((float)(radarRadius * Math.Cos(blipRotation)), (float)(radarRadius * Math.Sin(blipRotation)));
				blipSprite.Visible = true;

				_Blips.Add(new Blip{Sprite = blipSprite, Angle = blipRotation });
			}

			_BeepSfx = Get<ISoundEffect>("TickTock", ignoreNull: false);
			_TickTockVolume = _BeepSfx.Volume;
			_BeepSfxTickRate = package.TryGetValue<float>("BeepTickRate", out var beepTickRate) ? beepTickRate : 1.0f;
			_Last10SecondsSfx = Get<ISoundEffect>("Last10Seconds", ignoreNull: false);
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			_Sweep.Rotation += ((float)(Math.PI * 2.0d * _SweepsPerSecond)) * (float)timeSinceLastUpdate.TotalSeconds;
			// Keeps the rotation in the same 0 to 2π range as the blip angles used by the sweep
			// test below.
			_Sweep.Rotation %= (float)(2.0d * Math.PI);

			if (!_Playing) return;

			_BeepTickRateCount += (float)timeSinceLastUpdate.TotalSeconds;
			if (_BeepTickRateCount >= _BeepSfxTickRate)
			{
				// Resetting to zero drops any overshoot, so the beep interval drifts slightly
				// longer than the tick rate.
				_BeepTickRateCount = 0;
				_BeepSfx?.Play();
			}


			foreach (Blip blip in _Blips)
			{
				// A blip near the sweep flashes. If it stays in range across several frames, the
				// flash and fade restart each frame.
				if (Math.Abs(blip.Angle - _Sweep.Rotation) < _SweepDetectRange)
				{
					blip.Sprite.Alpha = 1.0f;

					_Tweener.Tween(blip.Sprite, new { Alpha = _BlipMinAlpha }, _BlipPulseDuration, 0, true);
				}
			}

			if (_ExtendedTime <= TimeSpan.Zero)
			{
				if (_TimeToRewind > TimeSpan.Zero)
				{
					_TimeToRewind -= timeSinceLastUpdate;
					// The delta is negated so the clock runs backwards. The last frame of a rewind
					// can overshoot the remaining rewind amount.
					timeSinceLastUpdate = -timeSinceLastUpdate;
				}
				CurrentTime += timeSinceLastUpdate;

				if (CurrentTime > TotalTime)
					CurrentTime = TotalTime;
				else if (CurrentTime < TimeSpan.Zero)
					CurrentTime = TimeSpan.Zero;

				// The 10.5 threshold starts the cue a little early. The flag makes it play only
				// once per run, and a rewind does not clear it.
				if (TotalTime.TotalSeconds - CurrentTime.TotalSeconds <= 10.5 && !_UnderTenSecondsRemaning)
				{
					_UnderTenSecondsRemaning = true;
					_Last10SecondsSfx.Play();
				}

				List<IHFUITimerListener> listeners = Listeners.OfType<IHFUITimerListener>().ToList();
				// Iterates a copy from the end, so a listener may deregister during its callback.
				for (var i = listeners.Count - 1; i >= 0; i--)
					listeners[i].TimerProgressed(CurrentTime, TotalTime);

				if (CurrentTime >= TotalTime)
				{
					// Stop runs before completion callbacks, so listeners already see CurrentTime
					// reset to zero.
					Stop();

					List<IHFUITimerCompleteListener> completeListeners = Listeners.OfType<IHFUITimerCompleteListener>().ToList();
					for (var i = completeListeners.Count - 1; i >= 0; i--)
						completeListeners[i].TimerCompleted(TotalTime);
				}
			}
			else _ExtendedTime -= timeSinceLastUpdate;
		}

		public override bool CanUpdate()
		{
			return (Active && base.CanUpdate());
		}

		public TimeSpan CurrentTime { get; private set; }

		public void SetTotalTime(TimeSpan totalTime)
		{
			TotalTime = totalTime;
			// A total of 10 seconds or less sets the flag, so Start plays the cue immediately and
			// Update won't play it again.
			_UnderTenSecondsRemaning = (TotalTime.TotalSeconds <= 10.0);
		}

		public void Start()
		{
			CurrentTime = TimeSpan.Zero;

			if(_UnderTenSecondsRemaning)
				_Last10SecondsSfx.Play();

			_BeepSfx.Play();
			_BeepTickRateCount = 0;

			_Playing = true;

			// Blips go back to the rim and tween to the centre over the whole total time.
			var radarRadius = GetValue<int>("RadarRadius");
			foreach (Blip blip in _Blips)
			{
				blip.Sprite.Offset = new Vector2((float)(radarRadius * Math.Cos(blip.Angle)), (float)(radarRadius * Math.Sin(blip.Angle)));
				_Tweener.Tween(blip.Sprite, new { Offset = new Vector2(0, 0) }, (float)TotalTime.TotalSeconds, 0, true);
			}
		}

		public void Pause()
		{
			_Playing = false;

			if (_UnderTenSecondsRemaning)
				_Last10SecondsSfx.Stop();

			// The beep is muted rather than stopped, so Resume can restore the volume read at
			// construction.
			_BeepSfx.Volume = 0;

			foreach (Blip blip in _Blips)
			{
				_Tweener.Tween(blip.Sprite, new { Alpha = 0.0f }, _BlipPulseDuration, 0, true);
			}
		}

		public void Resume()
		{
			_Playing = true;

			if (_UnderTenSecondsRemaning)
			{
				// Stopping first restarts the cue from its beginning.
				_Last10SecondsSfx.Stop();
				_Last10SecondsSfx.Play();
			}

			_BeepSfx.Volume = _TickTockVolume;
		}

		public void Stop()
		{
			_Playing = false;

			_BeepSfx.Stop();
			_Last10SecondsSfx.Stop();
			
			_UnderTenSecondsRemaning = false;

			CurrentTime = TimeSpan.Zero;

			foreach (Blip blip in _Blips)
			{
				_Tweener.Tween(blip.Sprite, new { Alpha = 0.0f }, _BlipPulseDuration, 0, true);
			}
		}

		public void Rewind(TimeSpan time)
		{
			// Rewinds add up; Update spends them frame by frame.
			_TimeToRewind += time;

			List<IHFUITimerListener> listeners = Listeners.OfType<IHFUITimerListener>().ToList();
			for (var i = listeners.Count - 1; i >= 0; i--)
				listeners[i].TimeAdded(time);
		}

		public void Freeze(TimeSpan time)
		{
			_ExtendedTime += time;

			_BeepSfx.Stop();
			_Last10SecondsSfx.Stop();

			List<IHFUITimerListener> listeners = Listeners.OfType<IHFUITimerListener>().ToList();
			for (var i = listeners.Count - 1; i >= 0; i--)
				listeners[i].TimeExtended(time);
		}

		public void Reset()
		{
			// Unlike Stop, no sounds or tweens are stopped here.
			_Playing = false;
			CurrentTime = TimeSpan.Zero;
		}

		public List<IHFUITimerBaseListener> Listeners { get; } = new List<IHFUITimerBaseListener>();

		public void RegisterListener(IHFUITimerBaseListener listener)
		{
			// Duplicate registrations are ignored.
			if (Listeners.Contains(listener))
				return;

			Listeners.Add(listener);
		}

		public void DeregisterListener(IHFUITimerBaseListener listener)
		{
			if (!Listeners.Contains(listener))
				return;

			Listeners.Remove(listener);
		}

		class Blip
		{
			public float Angle { get; set; }

			public Sprite Sprite { get; set; }
		}
	}
}
