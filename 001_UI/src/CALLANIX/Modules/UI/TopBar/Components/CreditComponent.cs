/*
 * Shows a credit balance as formatted text beside a shimmering coin sprite and animates count-ups
 * toward a target value. AddCredit and SetCredit tween the Credit property, whose setter clamps
 * the value and refreshes the text unless the component is in its in-game mode. In that mode, set
 * through ConfigChanged, the text shows a fixed label in grey instead. When a tween completes,
 * every registered listener is notified, and SkipCountup forces that completion at once.
 */
using System;
using System.Collections.Generic;
using Core.Common.Objects.Shaders;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Resources;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using TweenerImpl = Kraken.Core.Graphics.Glide.Tween.TweenerImpl;

namespace CALLANIX.Modules.UI.TopBar.Components {
	[ObjectTag("CreditComponent")]
	public sealed class CreditComponent : CustomObject, ICreditComponent {
		private readonly TextPrinter _CreditText;
		private readonly Colour _ColourGrey;
		private readonly Sprite _Coin;
		private readonly ShimmerShader _ShimmerShader;
		
		private bool _CreditInGame;

		private long _Credit = 0;
		/// <summary>
		/// Holds the final value of the most recent tween, so increments stack on the target rather
		/// than on the displayed value: at target 100, AddCredit(50) then AddCredit(20) before
		/// either finishes gives 170.
		/// </summary>
		private long _TargetCredit = 0;
		public long Credit { 
			get => _Credit; 
			private set {
				// Negative values are clamped to 0.
				_Credit = UsefulThings.Clamp(value, 0, long.MaxValue);
				// Credit still changes while in game, but the text is only rewritten from it when
				// SetCreditInGame(false) runs.
				if (_CreditInGame) {
					return;
				}	
				_CreditText.Text = $"{Credit:n0}";
			}
		}
		
		private readonly Tweener _CreditTweener = new Tweener(true);
		
		private readonly List<ICreditCountupListener> _Listeners = new List<ICreditCountupListener>();

		public CreditComponent(ParsedPackage package) : base(package, true, false) {
			_CreditText = Get<TextPrinter>(Name + "-CreditText");
			_ColourGrey = GetValue<Colour>("CreditInGameColour");

			_Coin = Get<Sprite>(Name + "-CreditCoin");
			float shimmerThickness = GetValue<float>("ShimmerThickness");
			float shimmerSpeed = GetValue<float>("ShimmerSpeed");
			int minShimmer = GetValue<int>("ShimmerMinTime");
			int maxShimmer = GetValue<int>("ShimmerMaxTime");
			string shimmerTexture = GetValue<string>("ShimmerTexture");
			
			_ShimmerShader = new ShimmerShader(_Coin, shimmerTexture, shimmerThickness, shimmerSpeed, minShimmer, maxShimmer);
			_Coin.SetCustomShader(_ShimmerShader);
		}

		public void SetEnabled(bool toEnable) {
			//No interaction, disregard
		}
		
		public void ConfigChanged(Dictionary<string, object> data) {
			// A missing "InGame" key leaves in-game mode, a non-bool value such as the string
			// "true" is parsed, and an unparseable value leaves the mode unchanged.
			if (data.TryGetValue("InGame", out object inGameObj)) {
				if (inGameObj is bool inGameBool) {
					SetCreditInGame(inGameBool);
				} else {
					if (bool.TryParse(inGameObj.ToString(), out bool accessibility)) {
						SetCreditInGame(accessibility);
					}
				}
			} else {
				SetCreditInGame(false);
			}
		}

		public void AddCredit(long increment, TimeSpan duration, bool playAudio = false) {
			long newCredit = _TargetCredit + increment;
			_TargetCredit = newCredit;
			// On completion Credit is set to the exact final value before listeners are told.
			_CreditTweener.Tween(this, new {Credit = newCredit}, (float)duration.TotalSeconds).OnComplete(() => {
				Credit = newCredit;
				foreach (ICreditCountupListener listener in _Listeners) {
					listener.OnCountupComplete();
				}
			});
		}

		public void SetCredit(long newCredit, TimeSpan duration, bool playAudio = false) {
			// Replaces the target outright, so a later AddCredit builds on this value.
			_TargetCredit = newCredit;
			_CreditTweener.Tween(this, new {Credit = newCredit}, (float)duration.TotalSeconds).OnComplete(() => {
				Credit = newCredit;
				foreach (ICreditCountupListener listener in _Listeners) {
					listener.OnCountupComplete();
				}
			});
		}

		private void SetCreditInGame(bool inGame) {
			_CreditInGame = inGame;
			//We will not update the text when in game
			_CreditText.Text = inGame ? ComponentData.CreditInGame : $"{Credit:n0}";
			_CreditText.Colour = inGame ? _ColourGrey : Colour.White;
		}

		//Skips over the countup animation to allow the player to interact
		public void SkipCountup() {
			_CreditTweener.CancelAndComplete();
		}

		public void RegisterListener(ICreditCountupListener listener) {
			// Duplicates are ignored, so each listener is notified once per completed count-up.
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

		public override void Update(TimeSpan timeSinceLastUpdate) {
		}
	}
}
