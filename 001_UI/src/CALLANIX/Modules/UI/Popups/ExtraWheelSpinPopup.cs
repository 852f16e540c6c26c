/*
 * Shows a popup with purchase and close buttons, using the same guarded animation flow as the app
 * update popup. Display and Dismiss each set _Animating, store a completion step, subscribe to
 * their animator, clear input, disable the buttons and start the animation. The animator's
 * OnAnimationComplete callback runs the stored step and clears the guard. Dismissal notifies the
 * registered listeners. This code has no outside-press handling, so a dismiss starts only when a
 * caller invokes Dismiss.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Input;
using Kraken.Core.Layout;

namespace CALLANIX.Modules.UI.Popups
{
	public sealed class ExtraWheelSpinPopup : Scene, IExtraWheelSpinPopup, IPopupAnimatorListener
	{
		public IPurchaseButton PurchaseButton { get; }
		public IUIButton CloseButton { get; }

		private readonly IPopupAnimator _DisplayAnimator;
		private readonly IPopupAnimator _DismissAnimator;

		private readonly List<IPopupDismissedListener> _Listeners = new List<IPopupDismissedListener>();
		/// <summary>
		/// Pending completion step; null once it has run.
		/// </summary>
		private Action _OnAnimationComplete;
		/// <summary>
		/// Blocks overlapping Display and Dismiss calls until the current animation reports
		/// completion.
		/// </summary>
		private bool _Animating;

		public ExtraWheelSpinPopup() : base("ExtraWheelSpinPopup")
		{
			PurchaseButton = this.Get<IPurchaseButton>("ExtraWheelPurchaseButton");
			CloseButton = this.Get<IUIButton>("ExtraWheelCloseButton");

			_DisplayAnimator = this.Get<IPopupAnimator>("ExtraWheelSpinDisplayAnimator");
			_DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);

			_DismissAnimator = this.Get<IPopupAnimator>("ExtraWheelSpinDismissAnimator");
			_DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);
		}


		public override void Update(TimeSpan timeSinceLastUpdate)
		{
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
			InputManager.ClearInput();
			// The buttons stay off until OnDisplayComplete re-enables them.
			EnableButtons(false);
			_DisplayAnimator.Start();
		}


		private void OnDisplayComplete()
		{
			_OnAnimationComplete = null;
			_DisplayAnimator.DeregisterListener(this);
			EnableButtons(true);
		}


		public void Dismiss()
		{
			if (_Animating)
			{
				return;
			}

			_Animating = true;
			InputManager.ClearInput();
			EnableButtons(false);

			_OnAnimationComplete = OnDismissed;

			_DismissAnimator.RegisterListener(this);
			_DismissAnimator.Start();
		}


		private void OnDismissed()
		{
			_OnAnimationComplete = null;
			_DismissAnimator.DeregisterListener(this);

			// Notifies over a copy so listeners can deregister during the callback.
			foreach (var listener in _Listeners.ToArray())
			{
				listener.OnPopupDismissed(this);
			}
		}


		public void OnAnimationComplete()
		{
			// Runs the step before clearing the guard, so a Display or Dismiss called from a
			// listener callback is ignored.
			_OnAnimationComplete?.Invoke();
			_Animating = false;
		}


		public override void EnableButtons(bool toEnable)
		{
			// Extends the base toggle to also cover the purchase button, which the base method is
			// not shown handling.
			base.EnableButtons(toEnable);
			PurchaseButton.SetEnabled(toEnable);
		}

		public void RegisterListener(IPopupDismissedListener listener)
		{
			// Duplicate registrations are ignored.
			if (_Listeners.Contains(listener) == false)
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


		public void OnAnimationStart()
		{
		}
	}
}
