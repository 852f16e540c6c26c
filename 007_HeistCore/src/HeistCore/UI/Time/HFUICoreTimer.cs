/*
 * Runs a dial timer. While it is playing, Update moves CurrentTime toward TotalTime, turns the
 * hand and red sprites to match, and notifies listeners of progress and completion. Rewind time
 * runs the clock backwards and Freeze time holds it still, and both drain frame by frame. A
 * tick-tock sound switches to a last-ten-seconds sound near the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Timer;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;

namespace HeistCore.UI.Time
{
	[ObjectTag("HFUICoreTimer")]
	public sealed class HFUICoreTimer : CustomObject, IHFUITimer
	{
		private readonly Sprite _Red;
		private readonly Sprite _Hand;

		public bool Active { get; set; }

		private bool _Playing;

		public TimeSpan TotalTime { get; private set; }
		public TimeSpan CurrentTime { get; set; } = TimeSpan.Zero;

		private readonly ISoundEffect _TickTockSfx;
		private float _TickTockVolume = 1.0f;

		private readonly ISoundEffect _Last10SecondsSfx;
		private float _Last10SecondsVolume = 1.0f;
		private bool _UnderTenSecondsRemaning = false;

		private TimeSpan _TimeToRewind = TimeSpan.Zero;

		private TimeSpan _ExtendedTime = TimeSpan.Zero;

		public HFUICoreTimer(ParsedPackage package) : base(package, true, false)
		{
			_Red = Get<Sprite>("TimerRed", ignoreNull: false);
			_Hand = Get<Sprite>("TimerHand", ignoreNull: false);

			_TickTockSfx = Get<Core.Interfaces.Core.Audio.ISoundEffect>("TickTock", ignoreNull: false);
			_TickTockVolume = _TickTockSfx.Volume;

			_Last10SecondsSfx = Get<Core.Interfaces.Core.Audio.ISoundEffect>("Last10Seconds", ignoreNull: false);
			_Last10SecondsVolume = _Last10SecondsSfx.Volume;
		}

		public void SetTotalTime(TimeSpan totalTime)
		{
			TotalTime = totalTime;
			// A total of ten seconds or less makes Start play the last-ten-seconds sound instead
			// of the tick-tock.
			_UnderTenSecondsRemaning = (TotalTime.TotalSeconds <= 10.0);
		}

		public void Start()
		{
			CurrentTime = TimeSpan.Zero;

			if (_UnderTenSecondsRemaning) _Last10SecondsSfx.Play();
			else _TickTockSfx.Play();

			_Playing = true;
		}

		public void Pause()
		{
			_Playing = false;

			// On pause the tick-tock is only muted; Resume restores its saved volume, but restarts
			// the last-ten sound from the beginning.
			if (_UnderTenSecondsRemaning) _Last10SecondsSfx.Stop();
			else _TickTockSfx.Volume = 0;
		}

		public void Resume()
		{
			_Playing = true;

			if (_UnderTenSecondsRemaning)
			{
				_Last10SecondsSfx.Stop();
				_Last10SecondsSfx.Play();
			}
			else
			{
				_TickTockSfx.Volume = _TickTockVolume;

				if (!_TickTockSfx.IsPlaying()) _TickTockSfx.Play();
			}
		}

		public void Stop()
		{
			_Playing = false;

			_TickTockSfx.Stop();
			_Last10SecondsSfx.Stop();

			_UnderTenSecondsRemaning = false;

			CurrentTime = TimeSpan.Zero;
		}

		public void Rewind(TimeSpan time)
		{
			_TimeToRewind += time;

			// Listeners are notified from a copied list, in reverse order, so one can deregister
			// during its callback without disturbing the loop.
			List<IHFUITimerListener> listeners = Listeners.OfType<IHFUITimerListener>().ToList();
			for (var i = listeners.Count - 1; i >= 0; i--)
				listeners[i].TimeAdded(time);
		}

		public void Freeze(TimeSpan time)
		{
			_ExtendedTime += time;

			_TickTockSfx.Stop();
			_Last10SecondsSfx.Stop();

			List<IHFUITimerListener> listeners = Listeners.OfType<IHFUITimerListener>().ToList();
			for (var i = listeners.Count - 1; i >= 0; i--)
				listeners[i].TimeExtended(time);
		}

		public override bool CanUpdate()
		{
			return (Active && base.CanUpdate());
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			if (!_Playing)
				return;

			// While Freeze time remains, each frame only reduces that time, and the clock and
			// sprites stay where they are.
			if (_ExtendedTime <= TimeSpan.Zero)
			{
				if (_TimeToRewind > TimeSpan.Zero)
				{
					// With 3 s left to rewind and a 0.5 s frame, CurrentTime drops by 0.5 s and
					// 2.5 s remain. A whole frame is always applied, and the clamp below keeps
					// CurrentTime from going under zero.
					_TimeToRewind -= timeSinceLastUpdate;
					timeSinceLastUpdate = -timeSinceLastUpdate;
				}
				CurrentTime += timeSinceLastUpdate;
				
				if (CurrentTime > TotalTime)
					CurrentTime = TotalTime;
				else if (CurrentTime < TimeSpan.Zero)
					CurrentTime = TimeSpan.Zero;
				
				// The elapsed fraction maps to a turn of 0 to pi radians, so halfway through a 60
				// s timer both sprites sit at pi/2.
				var angle = (float)(CurrentTime.TotalSeconds / TotalTime.TotalSeconds);

				_Hand.Rotation = _Red.Rotation = (float)Math.PI * angle;

				// The 10.5 s threshold fires once, at 49.5 s into a 60 s timer, and the flag keeps
				// it from firing again every frame.
				if (((TotalTime.TotalSeconds - CurrentTime.TotalSeconds) <= 10.5) && _UnderTenSecondsRemaning == false)
				{
					_UnderTenSecondsRemaning = true;

					_TickTockSfx.Stop();
					_Last10SecondsSfx.Play();
				}

				List<IHFUITimerListener> listeners = Listeners.OfType<IHFUITimerListener>().ToList();
				for (var i = listeners.Count - 1; i >= 0; i--)
					listeners[i].TimerProgressed(CurrentTime, TotalTime);

				// Stop zeroes CurrentTime before the completion listeners run, so they are passed
				// TotalTime.
				if (CurrentTime >= TotalTime)
				{
					Stop();

					List<IHFUITimerCompleteListener> completeListeners = Listeners.OfType<IHFUITimerCompleteListener>().ToList();
					for (var i = completeListeners.Count - 1; i >= 0; i--)
						completeListeners[i].TimerCompleted(TotalTime);
				}
			}
			else _ExtendedTime -= timeSinceLastUpdate;
		}

		public void Reset()
		{
			_Playing = false;
			CurrentTime = TimeSpan.Zero;
			_Hand.Rotation = _Red.Rotation = 0.0f;
		}

		public List<IHFUITimerBaseListener> Listeners { get; } = new List<IHFUITimerBaseListener>();

		public void RegisterListener(IHFUITimerBaseListener listener)
		{
			// Registering the same listener again has no effect.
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
	}
}
