/*
 * Shows and hides the purchase confirmation popup through two named animators and exposes its
 * loading visual, purchase element and coin and key award visuals. Display and Dismiss each store
 * the completion step to run, register this popup with the matching animator and start it. The
 * animator's OnAnimationComplete callback runs that step and clears the busy flag. While one
 * animation is running, further Display or Dismiss calls are ignored.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.Store.Scenes;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Layout;

namespace CALLANIX.Modules.Store.Scenes
{
	public sealed class PurchaseConfirmPopup : Scene, IPurchasePopup, IPopupAnimatorListener
	{
		#region Properties
		public ILoadingVisual LoadingVisual { get; }
		public IPurchaseElement PurchaseElement { get; }
		public IAwardVisual CoinAward { get; }
		public IAwardVisual KeyAward { get; }
		#endregion


		#region Fields
		private readonly IPopupAnimator _DisplayAnimator;
		private readonly IPopupAnimator _DismissAnimator;

		#region Listeners
		private readonly List<IPopupDismissedListener> _Listeners = new List<IPopupDismissedListener>();
		private readonly List<IPopupDisplayedListener> _DisplayListeners = new List<IPopupDisplayedListener>();
		#endregion

		private bool _Animating;
		/// <summary>
		/// The completion step for the running animation, either OnDisplayComplete or OnDismissed;
		/// null when none is pending.
		/// </summary>
		private Action _OnAnimationComplete;
		#endregion


		#region PurchaseConfirmPopup
		public PurchaseConfirmPopup() : base("PurchaseConfirm", true, false)
		{
			_DisplayAnimator = this.Get<IPopupAnimator>("PurchaseDisplayAnimator");
			// Both animators are initialised with this scene's descriptor reference as soon as
			// they are fetched.
			_DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);

			_DismissAnimator = this.Get<IPopupAnimator>("PurchaseDismissAnimator");
			_DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);

			LoadingVisual = this.Get<ILoadingVisual>();
			PurchaseElement = this.Get<IPurchaseElement>();
			CoinAward = this.Get<IAwardVisual>("PurchaseCoinAward");
			KeyAward = this.Get<IAwardVisual>("PurchaseKeyAward");
		}
		#endregion


		#region Public API
		public void Display()
		{
			if (_Animating)
			{
				return;
			}
			_Animating = true;
			_OnAnimationComplete = OnDisplayComplete;
			_DisplayAnimator.RegisterListener(this);
			_DisplayAnimator.Start();
		}

		private void OnDisplayComplete()
		{
			_OnAnimationComplete = null;
			_DisplayAnimator.DeregisterListener(this);
			// Display listeners are walked backwards so one may deregister during its callback
			// without another being skipped.
			for (int i = _DisplayListeners.Count - 1; i >= 0; i--)
			{
				_DisplayListeners[i].OnPopupDisplayed();
			}
		}

		public void Dismiss()
		{
			if (_Animating)
			{
				return;
			}
			_Animating = true;
			_OnAnimationComplete = OnDismissed;
			_DismissAnimator.RegisterListener(this);
			_DismissAnimator.Start();
		}

		private void OnDismissed()
		{
			_OnAnimationComplete = null;
			_DismissAnimator.DeregisterListener(this);
			// Dismiss listeners are called on a snapshot copy of the list, so they may register or
			// deregister during the callback.
			foreach (IPopupDismissedListener listener in _Listeners.ToArray())
			{
				listener.OnPopupDismissed(this);
			}
		}

		public void OnAnimationComplete()
		{
			_OnAnimationComplete?.Invoke();
			// The flag is cleared only after the completion step runs, so a Display or Dismiss
			// called from inside a listener callback is ignored.
			_Animating = false;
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
		public void OnAnimationStart()
		{
		}
		#endregion
		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}
	}
}
