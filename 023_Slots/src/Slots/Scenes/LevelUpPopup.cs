/*
 * Runs the level-up popup scene. SetData fills in the reward holder, either the level or the
 * prestige disc, and the credit text. Display plays the glint and the display animator, then
 * enables the collect button when that animation completes. Dismiss plays the coin animation and
 * the dismiss animator, then notifies dismissed and popup listeners. Both animators report back to
 * this object, and the shared _OnAnimationComplete field picks which completion step runs, so it
 * is set before each animator starts.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data.Server.User;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Server;
using Core.Interfaces.Server.User;
using Core.Interfaces.Slots;
using Core.Interfaces.Slots.LevelUp;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Mediator;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Slots.Objects;

namespace Slots.Scenes
{
	public sealed class LevelUpPopup : Scene, ILevelUpPopup, IPopupAnimatorListener
	{
		private readonly Colour _Grey = Colour.FromRgb(123, 123, 123, 255);
		
		private readonly ILevelUpRewardsHolder _RewardHolder;
		private readonly IGlintPlayer _GlintPlayer;
		
		private readonly List<ILevelUpPopupListener> _PopupListeners = new List<ILevelUpPopupListener>();

		private readonly IPopupAnimator _DisplayAnimator;
		private readonly IPopupAnimator _DismissAnimator;
		
		private readonly Button _CollectButton;
		private readonly Button _ShareButton;
		
		private readonly Sprite _BackgroundFade;

		/// <summary>
		/// Holds the step to run when the currently registered animator completes. Each step clears
		/// it, so a later completion with nothing pending does nothing.
		/// </summary>
		private Action _OnAnimationComplete;

		private readonly ISoundEffect _ButtonPressSound;
		private readonly ISoundEffect _AppearSound;
		private readonly ISoundEffect _CloseSound;

		/// <summary>
		/// Assigned from outside the class. It must be set before collect or share is pressed,
		/// because RefreshCredit calls it directly.
		/// </summary>
		[MediatedService] public ISlotMessenger SlotMessenger { get; set; }

		private readonly Sprite _XPDisc;
		private readonly TextPrinter _XPTitleText;
		private readonly TextPrinter _XPLevelText;

		private readonly Sprite _XPPDisc;
		private readonly Sprite _XPPDiscXPHeader;
		private readonly TextPrinter _XPPTitleText;
		private readonly TextPrinter _XPPLevelText;

		private bool _DataSet;
		private bool _PrestigeMode;

		private readonly List<IPopupDismissedListener> _DismissListeners =
			new List<IPopupDismissedListener>();

		public LevelUpPopup() : base(nameof(LevelUpPopup))
		{
			_RewardHolder = this.Get<ILevelUpRewardsHolder>("LevelUpRewardsHolder");
			
			_GlintPlayer = this.Get<IGlintPlayer>("LevelUpGlintPlayer");
			
			_DisplayAnimator = this.Get<IPopupAnimator>("LevelUpDisplayAnimator");
			_DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);
			
			_DismissAnimator = this.Get<IPopupAnimator>("LevelUpDismissAnimator");
			_DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);
			
			_ButtonPressSound = this.Get<ISoundEffect>($"{Name}-ButtonPressSound");;
			_AppearSound = this.Get<ISoundEffect>($"{Name}-AppearSound");;

			_CollectButton = GetObjectFromScene<Button>("LevelUpCollectButton");
			_CollectButton.OnRelease += OnCollectRelease;
			
			_ShareButton = GetObjectFromScene<Button>("LevelUpShareButton");
			_ShareButton.OnRelease += OnShareRelease;

			_BackgroundFade = GetObjectFromScene<Sprite>("LevelUpBackgroundFade");
			// Sized once from the Zw components of the ScreenContainer bounds and not resized
			// afterwards.
			_BackgroundFade.Size = Container.GetContainerByName("ScreenContainer").Bounds.Zw;
			
			_XPDisc = this.Get<Sprite>("LevelUpDisc");
			_XPTitleText = this.Get<TextPrinter>("LevelUpTitleTextPrinter");
			_XPLevelText = this.Get<TextPrinter>("LevelUpValueTextPrinter");
			
			_XPPDisc = this.Get<Sprite>("LevelUpXPPlusDisc");
			_XPPDiscXPHeader = this.Get<Sprite>("LevelUpXPPlusXPHeaderImage");
			_XPPTitleText = this.Get<TextPrinter>("LevelUpXPPlusTitleTextPrinter");
			_XPPLevelText = this.Get<TextPrinter>("LevelUpXPPlusLevelTextPrinter");
		}
		
		private void OnCollectRelease(ClickableObject btn)
		{
			// Both buttons are disabled at once, so a second press of either cannot start another
			// credit refresh.
			_CollectButton.InputEnabled = false;
			_ShareButton.InputEnabled = false;
			
			_ButtonPressSound?.Play();

			// Popup listeners receive OnCollect only from the completion action handed to the
			// credit update, in reverse registration order.
			RefreshCredit(() =>
			{
				for (int i = _PopupListeners.Count - 1; i >= 0; i--)
				{
					_PopupListeners[i].OnCollect();
				}
			});
		}

		private void OnShareRelease(ClickableObject btn)
		{
			_CollectButton.InputEnabled = false;
			_ShareButton.InputEnabled = false;
			
			_ButtonPressSound?.Play();
			
			// Works the same as collect, but listeners receive OnShare from the credit update's
			// completion action.
			RefreshCredit(() =>
			{
				for (int i = _PopupListeners.Count - 1; i >= 0; i--)
				{
					_PopupListeners[i].OnShare();
				}
			});
		}

		private void RefreshCredit(Action onComplete)
		{
			SlotMessenger.UpdateSlotCredit(false, onComplete);
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{}
		
		public void SetData(LevelUpData data)
		{
			_RewardHolder.SetRewardData(data);

			// Prestige mode means any prestige level above zero. With PrestigeLevel 3, the
			// prestige disc, header and title show and the prestige text reads 3, while the plain
			// XP disc, title and level are hidden. With 0, the opposite holds. Each element is
			// null-checked, so a missing one is skipped.
			_PrestigeMode = data.PrestigeLevel > 0;

			if (_XPDisc != null)
			{
				_XPDisc.Visible = !_PrestigeMode;
			}

			if (_XPTitleText != null)
			{
				_XPTitleText.Visible = !_PrestigeMode;
			}

			if (_XPLevelText != null)
			{
				_XPLevelText.Visible = !_PrestigeMode;
				// The plain level text is written even in prestige mode, where it stays hidden.
				_XPLevelText.Text = data.NewLevel.ToString();
			}
			
			if (_XPPDisc != null)
			{
				_XPPDisc.Visible = _PrestigeMode;
			}

			if (_XPPDiscXPHeader != null)
			{
				_XPPDiscXPHeader.Visible = _PrestigeMode;
			}

			if (_XPPTitleText != null)
			{
				_XPPTitleText.Visible = _PrestigeMode;
			}
			
			if (_XPPLevelText != null)
			{
				_XPPLevelText.Visible = _PrestigeMode;
				_XPPLevelText.Text = data.PrestigeLevel.ToString();
			}
			
			long value = data.CreditReceived;
			// The n0 format adds group separators and no decimals, so 1234567 becomes 1,234,567
			// under a culture using commas. The result fills the localised LevelUpCoinAmount
			// template.
			string valueFormat = string.Format("{0:n0}", value);
			string str = string.Format(LanguageManager.GetString("LevelUpCoinAmount"), valueFormat);

			// The text printer is looked up by name on each call rather than cached.
			GetObjectFromScene<TextPrinter>("LevelUpCoinsWonTextPrinter").Text = "!#E6C66BFF" + str;

			_DataSet = true;
		}

		public void OnAnimationStart()
		{}

		public void Display()
		{
			// Set before the animator starts, so its completion runs OnTransitionInComplete.
			_OnAnimationComplete = OnTransitionInComplete;
			
			// Buttons stay disabled and pending input is cleared until the display animation
			// finishes.
			EnableButtons(false);
			InputManager.ClearInput();
			
			_DisplayAnimator.RegisterListener(this);
			_RewardHolder.PositionRewards();
			_GlintPlayer.Play();
			_DisplayAnimator.Start();

			Visible = true;

			_AppearSound?.Play();
		}

		private void OnTransitionInComplete()
		{
			_OnAnimationComplete = null;
			
			_DisplayAnimator.DeregisterListener(this);
			// Only the collect button is re-enabled here.
			_CollectButton.InputEnabled = true;
		}

		public void Dismiss()
		{
			// The display animator is stopped first in case dismissal comes while it is still
			// running. Both buttons are then disabled, so no collect or share can start during the
			// dismiss animation.
			_DisplayAnimator.Stop();
			InputManager.ClearInput();
			_CollectButton.InputEnabled = false;
			_ShareButton.InputEnabled = false;
			
			// The coin animation is fetched by name and started on every dismissal.
			AnimSprite start = this.Get<AnimSprite>("LevelUpCoin");
			start.Playing = true;
			start.Visible = true;
			
			_GlintPlayer.Stop();

			// Switching the completion step before starting the dismiss animator makes its
			// completion run OnDismissed.
			_OnAnimationComplete = OnDismissed;
			_DismissAnimator.RegisterListener(this);
			_DismissAnimator.Start();
			
			_CloseSound?.Play();
		}

		private void OnDismissed()
		{
			_OnAnimationComplete = null;
			
			_DismissAnimator.DeregisterListener(this);

			// Dismissed listeners are notified before popup listeners. Each list is walked from
			// its end, so a listener may remove itself during the call.
			for (int i = _DismissListeners.Count - 1; i >= 0; i--)
			{
				_DismissListeners[i].OnPopupDismissed(this);
			}
			
			for (int i = _PopupListeners.Count - 1; i >= 0; i--)
			{
				_PopupListeners[i].OnPopupDismissed(this);
			}
		}

		/// <summary>
		/// Both animators call this, and it forwards to whichever step Display or Dismiss stored.
		/// </summary>
		public void OnAnimationComplete() => _OnAnimationComplete?.Invoke();

		public void RegisterListener(IPopupDismissedListener listener)
		{
			if (!_DismissListeners.Contains(listener)) _DismissListeners.Add(listener);
		}

		public void DeregisterListener(IPopupDismissedListener listener)
		{
			if (_DismissListeners.Contains(listener)) _DismissListeners.Remove(listener);
		}

		public void RegisterListener(ILevelUpPopupListener listener)
		{
			if (!_PopupListeners.Contains(listener)) _PopupListeners.Add(listener);
		}

		public void DeregisterListener(ILevelUpPopupListener listener)
		{
			if (_PopupListeners.Contains(listener)) _PopupListeners.Remove(listener);
		}

		public override void Dispose()
		{
			base.Dispose();
			// Clearing the lists after base disposal drops the references to every registered
			// listener.
			_PopupListeners.Clear();
			_DismissListeners.Clear();
		}
	}
}
