/*
 * Drives a progress bar and its text label, both found in the package. SetProgress clamps the
 * value and stores it in Progress at once, then tweens the bar's own Progress toward it over the
 * given time. Reset cancels that tween and zeroes both values straight away.
 */
using System;
using Core.Interfaces.Heist.UI.ProgressBar;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.GameLogic;
using HeistCore.Information;

namespace HeistCore.UI.Progress
{
	[ObjectTag("HFUICoreProgressBar")]
	public sealed class HFUICoreProgressBar : CustomObject, IHFUIProgressBar
	{
		public bool Active { get; set; }

		public float Progress { get; private set; }
		private readonly Tweener _Tweener = new Tweener(true);

		private readonly ProgressBar _ProgressBar;
		private readonly TextPrinter _Label;
		
		public HFUICoreProgressBar(ParsedPackage package) : base(package, true, false)
		{
			_ProgressBar = Get<ProgressBar>(null, ignoreNull: false);
			_Label = Get<TextPrinter>($"{Name}Text", ignoreNull: false);
		}

		public void SetProgress(float progress, TimeSpan updateTime)
		{
			// Values outside 0..1 are clamped, so 1.4 is stored and tweened as 1.0 and -0.2 as
			// 0.0.
			if (progress < 0.0f) progress = 0.0f;
			if (progress > 1.0f) progress = 1.0f;

			Progress = progress;

			_Tweener.Tween(_ProgressBar, new { Progress = progress }, (float)updateTime.TotalSeconds, 0, true);
		}

		public void SetText(string label)
		{
			_Label.Text = label;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{

		}

		public void Reset()
		{
			Progress = 0.0f;
			// The tween is cancelled before the bar is zeroed, so an unfinished tween can't move
			// the bar away from zero afterwards.
			_Tweener.TargetCancel(_ProgressBar);
			_ProgressBar.Progress = 0.0f;
		}
	}
}
