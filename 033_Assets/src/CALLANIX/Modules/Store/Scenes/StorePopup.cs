/*
 * Runs the store popup: its coin and key tabs and pages, limited product panel, close button and
 * loading visual, plus the display and dismiss animations. It listens to every product element on
 * both pages and to the limited panel. A product selection locks the popup's input and subscribes
 * to the purchase service, reached through the mediator, until the purchase completes. Display and
 * Dismiss disable input, start the matching animator and keep a completion step that
 * OnAnimationComplete runs. SetMediator must be called before a product is selected or the popup
 * is disposed, since both paths read the mediator.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.Store.Scenes;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.Store.Scenes
{
	public sealed class StorePopup : Scene, IStorePopup, IPopupAnimatorListener, IProductSelectListener, IPurchaseCompleteListener
	{
		#region Properties
		public ITab CoinTab { get; }
		public ITab KeyTab { get; }
		public ILoadingVisual LoadingVisual { get; }
		public IStorePage CoinPage { get; }
		public IStorePage KeyPage { get; }
		public IUIButton CloseButton { get; }
		public ILimitedProductPanel LimitedProductPanel { get; }
		#endregion


		#region Fields
		private readonly IPopupAnimator _DisplayAnimator;
		private readonly IPopupAnimator _DismissAnimator;
		private readonly ISoundEffect _AppearSound;

		#region Listeners
		private readonly List<IPopupDismissedListener> _Listeners = new List<IPopupDismissedListener>();
		private readonly List<IPopupDisplayedListener> _DisplayListeners = new List<IPopupDisplayedListener>();
		#endregion

		private bool _Animating;
		private Action _OnAnimationComplete;
		private IMediator _Mediator;
		private Container _PopupContainer;
		#endregion


		#region StorePopup
		public StorePopup() : base("StorePopup", true, false)
		{
			_DisplayAnimator = this.Get<IPopupAnimator>("StoreDisplayAnimator");
			_DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);

			_DismissAnimator = this.Get<IPopupAnimator>("StoreDismissAnimator");
			_DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);

			CoinTab = this.Get<ITab>("CoinTab");
			KeyTab = this.Get<ITab>("KeyTab");

			KeyTab.SetActive(false);

			LoadingVisual = this.Get<ILoadingVisual>("LoadingVisual");
			CloseButton = this.Get<IUIButton>("StoreExitBtn");

			CoinPage = this.Get<IStorePage>("CoinStorePage");
			KeyPage = this.Get<IStorePage>("KeyStorePage");

			// Every element on both pages reports selections to this popup; Dispose removes the
			// same registrations.
			for (int i = CoinPage.Elements.Count - 1; i >= 0; i--)
			{
				CoinPage.Elements[i].RegisterListener(this);
			}

			for (int j = KeyPage.Elements.Count - 1; j >= 0; j--)
			{
				KeyPage.Elements[j].RegisterListener(this);
			}

			LimitedProductPanel = this.Get<ILimitedProductPanel>();
			LimitedProductPanel.RegisterListener(this);

			_AppearSound = this.Get<ISoundEffect>(Name + "-AppearSound");

			// Stretches the fade sprite to the Z and W components of the screen container's
			// bounds.
			GetObjectFromScene<Sprite>("StoreFade").Size = Container.GetContainerByName("ScreenContainer").Bounds.Zw;

			IPopupResizer resizer = this.Get<IPopupResizer>();
			resizer.Apply(_SceneDescriptorGameObjectReference);
			// Returns early when the height difference is zero, negative or no larger than
			// 1.1754944e-38, which keeps the non-mobile layout and leaves _PopupContainer unset.
			if (resizer.HeightDifference <= 1.1754944e-38f)
			{
				return;
			}
			LimitedProductPanel.SetMobileVersion();
			CoinPage.SetMobileVersion();
			KeyPage.SetMobileVersion();

			foreach (IPopupBackground property in this.GetAll<IPopupBackground>())
			{
				property.SetResizer(resizer);
			}
			_PopupContainer = Container.GetContainerByName(Name + "Container");
			// Adds half the extra height to the container's Y offset; for example, a difference of
			// 200 adds 100.
			_PopupContainer.YOffset += resizer.HeightDifference / 2f;
		}
		#endregion


		#region Public API
		public void SetMediator(IMediator mediator)
		{
			_Mediator = mediator;
		}

		public void Display()
		{
			if (_Animating)
			{
				return;
			}
			_Animating = true;
			_OnAnimationComplete = OnDisplayComplete;
			_DisplayAnimator.RegisterListener(this);
			// Pending input is cleared and controls are disabled while the popup animates in;
			// OnDisplayComplete enables them again after notifying display listeners.
			InputManager.ClearInput();
			EnableInput(false);
			_DisplayAnimator.Start();
			_AppearSound?.Play();
		}

		private void OnDisplayComplete()
		{
			_OnAnimationComplete = null;
			_DisplayAnimator.DeregisterListener(this);
			for (int i = _DisplayListeners.Count - 1; i >= 0; i--)
			{
				_DisplayListeners[i].OnPopupDisplayed();
			}
			EnableInput(true);
		}

		public void Dismiss()
		{
			if (_Animating)
			{
				return;
			}
			_Animating = true;
			InputManager.ClearInput();
			EnableInput(false);
			// Any running page animations are cancelled and the limited panel is told of the
			// dismissal before the dismiss animator starts.
			CoinPage.CancelAnimation();
			KeyPage.CancelAnimation();
			LimitedProductPanel.OnDismiss();
			_OnAnimationComplete = OnDismissed;
			_DismissAnimator.RegisterListener(this);
			_DismissAnimator.Start();
		}

		private void OnDismissed()
		{
			_OnAnimationComplete = null;
			_DismissAnimator.DeregisterListener(this);
			// Iterates over a copy so listeners can deregister during OnPopupDismissed.
			foreach (IPopupDismissedListener s in _Listeners.ToArray())
			{
				s.OnPopupDismissed(this);
			}
		}

		public void OnAnimationComplete()
		{
			_OnAnimationComplete?.Invoke();
			// Cleared after the completion step, so Display or Dismiss called from a listener
			// callback is still ignored.
			_Animating = false;
		}

		private void EnableInput(bool toEnable)
		{
			CloseButton.SetEnabled(toEnable);
			CoinTab.SetEnabled(toEnable);
			KeyTab.SetEnabled(toEnable);
			LimitedProductPanel.SetEnabled(toEnable);
			// Pages are enabled only while in view; a page outside the view stays disabled even
			// when toEnable is true.
			KeyPage.SetEnabled(KeyPage.IsInView() && toEnable);
			CoinPage.SetEnabled(CoinPage.IsInView() && toEnable);
		}

		public void RegisterListener(IPopupDismissedListener listener)
		{
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(IPopupDismissedListener listener)
		{
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		public void RegisterListener(IPopupDisplayedListener listener)
		{
			if (!_DisplayListeners.Contains(listener))
			{
				_DisplayListeners.Add(listener);
			}
		}

		public void DeregisterListener(IPopupDisplayedListener listener)
		{
			if (_DisplayListeners.Contains(listener))
			{
				_DisplayListeners.Remove(listener);
			}
		}

		public override void Dispose()
		{
			_Listeners.Clear();
			_DisplayListeners.Clear();
			// Removes the purchase-complete registration made in OnProductSelected, whether or not
			// a purchase is still pending.
			_Mediator.GetService<IPurchaseInstance>().DeregisterListener(this);

			for (int i = CoinPage.Elements.Count - 1; i >= 0; i--)
			{
				CoinPage.Elements[i].DeregisterListener(this);
			}

			for (int j = KeyPage.Elements.Count - 1; j >= 0; j--)
			{
				KeyPage.Elements[j].DeregisterListener(this);
			}

			base.Dispose();
		}

		public void OnAnimationStart()
		{
		}
		#endregion
		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		public void OnProductSelected(string id)
		{
			EnableInput(false);
			// Input stays locked until OnPurchaseComplete, which re-enables it whatever the
			// success value and drops this registration.
			_Mediator.GetService<IPurchaseInstance>().RegisterListener(this);
		}

		public void OnPurchaseComplete(bool success)
		{
			EnableInput(true);
			_Mediator.GetService<IPurchaseInstance>().DeregisterListener(this);
		}
	}
}
