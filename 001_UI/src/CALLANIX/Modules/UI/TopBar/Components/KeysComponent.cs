/*
 * Shows a key count in a text printer next to a shimmering key icon, and can count up to a new
 * value over time. The Keys setter clamps values to zero or more and refreshes the text. SetKeys
 * either assigns the value at once or tweens the Keys property. Both paths tell
 * ICreditCountupListeners when the count settles.
 */
using System;
using System.Collections.Generic;
using Core.Common.Objects.Shaders;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using TweenerImpl = Kraken.Core.Graphics.Glide.Tween.TweenerImpl;

namespace CALLANIX.Modules.UI.TopBar.Components {
	[ObjectTag("KeyComponent")]
	public sealed class KeysComponent : CustomObject, IKeysComponent {
		private readonly TextPrinter _TextDisplay;
		private readonly Sprite _Key;
		private readonly ShimmerShader _ShimmerShader;

		public long Keys {
			get => VisualKeys;

			set {
				// Negative values become 0. The text uses the current culture's group separators,
				// e.g. 1234567 shows as 1,234,567 under en-US.
				VisualKeys = UsefulThings.Clamp(value, 0, long.MaxValue);
				if (_TextDisplay != null) {
					_TextDisplay.Text = $"{VisualKeys:n0}";
				}
			}
		}

		private readonly Tweener _Tweener = new Tweener(true);

		private readonly List<ICreditCountupListener> _Listeners = new List<ICreditCountupListener>();

		public KeysComponent(ParsedPackage package) : base(package, true, false) {
			// Looked up without a name, so the first TextPrinter found is used; the Keys setter
			// tolerates it being null.
			_TextDisplay = Get<TextPrinter>();

			_Key = Get<Sprite>(Name + "-KeyIcon");
			float shimmerThickness = GetValue<float>("ShimmerThickness");
			float shimmerSpeed = GetValue<float>("ShimmerSpeed");
			int minShimmer = GetValue<int>("ShimmerMinTime");
			int maxShimmer = GetValue<int>("ShimmerMaxTime");
			string shimmerTexture = GetValue<string>("ShimmerTexture");
			
			_ShimmerShader = new ShimmerShader(_Key, shimmerTexture, shimmerThickness, shimmerSpeed, minShimmer, maxShimmer);
			_Key.SetCustomShader(_ShimmerShader);
		}
		
		public override void Update(TimeSpan timeSinceLastUpdate) {
			
		}

		public void SetEnabled(bool toEnable)
		{
		}

		public void ConfigChanged(Dictionary<string, object> data) {

		}

		public void RegisterListener(ICreditCountupListener listener) {
			if (_Listeners.Contains(listener)) {
				return;
			}
			
			_Listeners.Add(listener);
		}

		public void DeregisterListener(ICreditCountupListener listener) {
			if (!_Listeners.Contains(listener)) {
				return;
			}
			
			_Listeners.Remove(listener);
		}

		public long VisualKeys { get; private set; }

		public void SetKeys(long newKeys, TimeSpan duration, bool playAudio = false) {
			// Only an exact zero duration takes the immediate path; e.g. a 2-second duration
			// tweens for 2.0f seconds, starting with no delay.
			if (duration.Equals(TimeSpan.Zero)) {
				SetKeys(newKeys, playAudio);
				return;
			}
			
			// The tweener drives the Keys property through the anonymous object's matching member,
			// easing out on a sine curve. Listeners fire only once the tween completes.
			_Tweener.Tween(this, new { Keys = newKeys }, (float) duration.TotalSeconds, 0).Ease(Ease.SineOut).OnComplete(() => {
				foreach (ICreditCountupListener listener in _Listeners) {
					listener.OnCountupComplete();
				}
			});
		}
		
		public void SetKeys(long newKeys, bool playAudio = false)
		{
			Keys = newKeys;
			// Overwrites the setter's formatted text with the plain ToString form, e.g. 1500
			// rather than 1,500.
			_TextDisplay.Text = newKeys.ToString();
	

			foreach (ICreditCountupListener listener in _Listeners) {
				listener.OnCountupComplete();
			}
		}

		public void CancelCountup()
		{
			_Tweener.CancelAndComplete();
		}
	}
}
