/*
 * Drives a tram sprite that alternates between offscreen and parked. After a random wait it tweens
 * the sprite's X offset in or out, skips updates until the tween's completion callback flips the
 * state, and then draws a new wait.
 */
using System;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace T05.Objects
{
	[ObjectTag("T05Tram")]
	public sealed class T05Tram : CustomObject
	{
		public T05Tram(ParsedPackage package) : base(package)
		{
			_Sprite            = Get<Sprite>();
			_XLimit            = GetValue<float>("XLimit");
			_MinWaitTime       = GetValue<int>("MinWaitTime");
			_MaxWaitTime       = GetValue<int>("MaxWaitTime");
			_OffscreenOffset   = GetValue<Vector2>("OffscreenOffset");
			_ParkedOffset      = GetValue<Vector2>("ParkedOffset");
			_LeaveAnimationDuration = GetValue<float>("LeaveAnimationDuration");
			_EnterAnimationDuration = GetValue<float>("EnterAnimationDuration");

			// Random.Next excludes its upper bound, so MinWaitTime 1000 and MaxWaitTime 3000 give
			// a wait of 1000 to 2999 ms.
			_WaitTime          = TimeSpan.FromMilliseconds(_Rng.Next(_MinWaitTime, _MaxWaitTime));
			_Offscreen         = true;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			// Don't update if we're still animating.
			if (_Transitioning)
				return;

			_WaitTime -= timeSinceLastUpdate;

			// The comparison is strict, so a wait of exactly zero runs one more update before
			// moving.
			if (_WaitTime < TimeSpan.Zero)
			{
				if (_Offscreen)
				{
					// Snapping to the offscreen offset first means every entry starts from the
					// same place; only X is then tweened.
					_Sprite.Offset = _OffscreenOffset;

					_Tweener.Tween(_Sprite, new { XOffset = _ParkedOffset.X }, _LeaveAnimationDuration, 0f, true)
						.Ease(Ease.CubeOut)
						.OnComplete(OnTransitionComplete);
				}

				else
				{
					_Tweener.Tween(_Sprite, new { XOffset = _XLimit }, _EnterAnimationDuration, 0f, true)
						.Ease(Ease.CubeInOut)
						.OnComplete(OnTransitionComplete);
				}

				// This flag makes each later Update return early until OnTransitionComplete clears
				// it.
				_Transitioning = true;
			}
		}

		private void OnTransitionComplete()
		{
			_Transitioning = false;
			_Offscreen     = !_Offscreen;
			_WaitTime      = TimeSpan.FromMilliseconds(_Rng.Next(_MinWaitTime, _MaxWaitTime));
		}

		public override void Dispose()
		{
			base.Dispose();
			_Tweener.Cancel();
			_Tweener.Dispose();
		}

		private readonly Sprite       _Sprite;
		private          bool         _Offscreen;
		private          bool         _Transitioning;
		private readonly Vector2      _ParkedOffset;
		private readonly Tweener      _Tweener = new Tweener(true);
		private          TimeSpan     _WaitTime;
		private readonly float        _XLimit;

		private readonly int _MinWaitTime;
		private readonly int _MaxWaitTime;
		private readonly Vector2 _OffscreenOffset;
		private readonly float _LeaveAnimationDuration;
		private readonly float _EnterAnimationDuration;

		/// <summary>
		/// This one generator is shared by every tram instance.
		/// </summary>
		private static readonly Random _Rng = new Random();
	}
}
