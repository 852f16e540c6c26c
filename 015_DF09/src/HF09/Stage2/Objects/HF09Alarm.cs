/*
 * Drives a two-sided flashing alarm: sprites that pulse in a staggered loop together with a sound,
 * switched on and off through IAlarm. The constructor stretches sprites whose names end in Left or
 * Right to the screen container's height, hue-shifts the left ones and mirrors the right ones.
 * Start plays the sound and gives each sprite a repeating alpha tween, and Stop cancels those
 * tweens, fades the sprites out and then hides them. Update is empty, so all motion comes from the
 * tweens, and _Playing only records Start/Stop for IsPlaying.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using HeistCore.Interfaces.Alarm;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF09.Stage2.Objects
{
	[ObjectTagAttribute("HF09Alarm")]
	public sealed class HF09Alarm : CustomObject, IAlarm
	{
		private readonly List<Sprite> _AlarmSprites;

		private readonly ISoundEffect _AlarmSound;
		private bool _Playing;

		private readonly Tweener _Tweener = new Tweener(true);
		private readonly float _FlashDuration;

		public HF09Alarm(ParsedPackage package) : base(package)
		{
			_AlarmSound = Get<ISoundEffect>();

			_AlarmSprites = GetAll<Sprite>();

			foreach (var bm in _AlarmSprites)
			{
				if (bm.Name.EndsWith("Left"))
				{
					// Stretching by the container height fills the screen's full height with one
					// sprite.
					bm.ScaleY = Container.GetContainerByName("ScreenContainer").Height;
					bm.SetCustomShader(new HsvShader()
					{
						HSVOffset = new Vector3(-149f.PaintHueToHsvHue(), 1, 1)
					});
				}
				else if (bm.Name.EndsWith("Right"))
				{
					// A negative X scale mirrors the right-hand sprite.
					bm.ScaleX = -1;
					bm.ScaleY = Container.GetContainerByName("ScreenContainer").Height;
				}
			}

			// If the package has no FlashDuration, 0.5 is used.
			_FlashDuration = package.TryGetValue("FlashDuration", out float flash) ? flash : 0.5f;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{

		}

		public override void Dispose()
		{
			base.Dispose();

			_AlarmSprites.Clear();
			_Tweener.Dispose();
		}

		#region IAlarm

		public void Start()
		{
			_Playing = true;
			_AlarmSound.Play();

			for (var i = 0; i < _AlarmSprites.Count; i++)
			{
				var sprite = _AlarmSprites[i];

				// Each sprite waits i flash durations before it starts, so with 0.5 the sprites
				// begin at 0, 0.5 and 1.0; Repeat plus Reflect makes each one loop up to full
				// alpha and back down.
				_Tweener.Tween(sprite, new { Alpha = 1f }, _FlashDuration, i * _FlashDuration)
					.Repeat()
					.Reflect();
				sprite.Visible = true;
			}
		}

		public void Stop()
		{
			_Playing = false;
			_AlarmSound.Stop();

			foreach (var sprite in _AlarmSprites)
			{
				// Cancelling first keeps the looping fade-in from fighting the fade-out tween.
				_Tweener.TargetCancel(sprite);
				// Hiding only after the fade finishes lets the sprite fade out visibly; Start sets
				// Visible back to true.
				_Tweener.Tween(sprite, new { Alpha = 0f }, _FlashDuration).OnComplete(() => { sprite.Visible = false; });
			}
		}

		public bool IsPlaying()
		{
			return _Playing;
		}
		#endregion
	}
}
