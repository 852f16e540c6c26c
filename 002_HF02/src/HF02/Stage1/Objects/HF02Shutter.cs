/*
 * Slides a shutter sprite by tweening its anchor's Y between zero (closed) and minus the sprite
 * height (open). A looping move sound plays during the slide. When the tween completes, a stop
 * sound plays and the OnOpen or OnClosed callback runs.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using HF02.Stage1.Interfaces;
using Core.Interfaces.Core.Audio;
using Kraken.Core.Interfaces;

namespace HF02.Stage1.Objects
{
	[ObjectTag("HF02Shutter")]
	public sealed class HF02Shutter : CustomObject, IShutter
	{
		private readonly Tweener _Tweener = new Tweener(true);
		private readonly Sprite _Shutter;

		private readonly ISoundEffect _MoveSfx;
		private readonly ISoundEffect _StopSfx;
		private readonly Anchor _MainAnchor;
		private readonly float _MoveSpeed;

		public Action OnOpen { get; set; }
		public Action OnClosed { get; set; }

		public HF02Shutter(ParsedPackage package) : base(package)
		{
			_MainAnchor = Get<Anchor>();
			_MoveSpeed = GetValue<float>("MoveSpeed");
			_Shutter = Get<Sprite>("ShutterSprite");
			
			// Effects are matched by name prefix, and the last match wins when several share a
			// prefix.
			foreach (var c in GetAll<ISoundEffect>())
			{
				if (c.Name.StartsWith("ShuttersMove")) _MoveSfx = c;
				else if (c.Name.StartsWith("ShuttersClose")) _StopSfx = c;
			}
		}

		public void Open()
		{
			// In Glide, the third argument is the duration, so a larger _MoveSpeed makes a slower
			// slide.
			_Tweener
				.Tween(_MainAnchor, new { Y = -_Shutter.Height }, _MoveSpeed, 0)
				.OnComplete(() => 
					{
						// The callback is invoked without a null check, so OnOpen must be assigned
						// before the tween completes.
						OnOpen();
						_StopSfx.Play();
						_MoveSfx.Stop();
					});

			// The move sound starts at once and runs until the completion handler stops it.
			_MoveSfx.Play();
		}

		public void Close()
		{
			_Tweener
				.Tween(_MainAnchor, new { Y = 0 }, _MoveSpeed, 0)
				.OnComplete(() => 
					{
						// OnClosed must likewise be assigned before this tween completes.
						OnClosed();
						_StopSfx.Play();
						_MoveSfx.Stop();
					});

			_MoveSfx.Play();
		}

		public override void Update(TimeSpan timeSinceLastUpdate) { }
	}
}
