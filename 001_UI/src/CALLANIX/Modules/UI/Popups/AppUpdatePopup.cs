/*
 * Shows a changelog popup with the app version and plays separate display and dismiss animators
 * around it. Display and Dismiss each set _Animating, store a completion step, subscribe to their
 * animator, clear input, disable the confirm button and start the animation. The animator then
 * calls OnAnimationComplete, which runs the stored step and clears the guard. A press outside the
 * changelog area starts the dismiss. When the dismiss animation ends, each registered
 * dismissed-listener is notified. The version text is filled in only through SetMediator.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.UI.Popups
{
	public sealed class AppUpdatePopup : Scene, IAppUpdatePopup, IPressListener, IPopupAnimatorListener
	{
		public Button ConfirmButton { get; }

		private readonly IPopupAnimator _DisplayAnimator;
		private readonly IPopupAnimator _DismissAnimator;
		/// <summary>
		/// Bounds of the changelog background, taken once at construction; presses inside them are
		/// ignored and presses outside start a dismiss.
		/// </summary>
		private readonly Rect _Hitbox;
		private readonly IPressHandler _PressHandler;
		private readonly IChangelogText _UpdateText;

		private readonly List<IPopupDismissedListener> _Listeners = new List<IPopupDismissedListener>();
		/// <summary>
		/// Step to run when the running animator reports completion: OnDisplayComplete or
		/// OnDismissed. It is null when nothing is pending.
		/// </summary>
		private Action _OnAnimationComplete;
		/// <summary>
		/// While set, both Display and Dismiss return at once, so a dismiss requested during the
		/// display animation is dropped, not queued.
		/// </summary>
		private bool _Animating;


		public AppUpdatePopup() : base("AppUpdatePopupScene")
		{
			var changeLogContainer = Container.GetContainerByName("ChangeLogBackgroundContainer");
			_Hitbox = new Rect(changeLogContainer.Bounds);

			_PressHandler = this.Get<IPressHandler>("AppUpdatePressHandler");
			_PressHandler.RegisterListener(this);

			_DisplayAnimator = this.Get<IPopupAnimator>("AppUpdateDisplayAnimator");
			_DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);

			_DismissAnimator = this.Get<IPopupAnimator>("AppUpdateDismissAnimator");
			_DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);

			ConfirmButton = GetObjectFromScene<Button>("ChangeLogConfirmButton");

			var background = GetObjectFromScene<Sprite>("AppUpdateBackgroundFade");
			var screenContainer = Container.GetContainerByName("ScreenContainer");
			// Stretches the fade sprite to the Z and W components of the screen container's bounds
			// so it covers the whole screen.
			background.Size = screenContainer.Bounds.Zw;

			_UpdateText = this.Get<IChangelogText>("ChangeLogText");
		}


		public void SetMediator(IMediator mediator)
		{
			var versionHandler = mediator.GetService<IVersionHandler>();
			_UpdateText.SetVersionNumber(versionHandler.GetVersion());
		}


		public void OnPress(Vector2 position)
		{
			if (_Hitbox.Contains(position) == false)
			{
				Dismiss();
			}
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
			// The button stays disabled until OnDisplayComplete turns it back on, so it cannot be
			// pressed mid-animation.
			ConfirmButton.InputEnabled = false;
			_DisplayAnimator.Start();
		}


		private void OnDisplayComplete()
		{
			_OnAnimationComplete = null;
			// Unsubscribing here means each animator calls back only while an animation this popup
			// started is running.
			_DisplayAnimator.DeregisterListener(this);
			ConfirmButton.InputEnabled = true;
		}


		public void Dismiss()
		{
			if (_Animating)
			{
				return;
			}

			_Animating = true;
			InputManager.ClearInput();
			ConfirmButton.InputEnabled = false;

			_OnAnimationComplete = OnDismissed;

			_DismissAnimator.RegisterListener(this);
			_DismissAnimator.Start();
		}


		private void OnDismissed()
		{
			_OnAnimationComplete = null;
			_DismissAnimator.DeregisterListener(this);

			// Iterates over a copy, so a listener may deregister itself inside the callback
			// without changing the list being enumerated.
			foreach (var listener in _Listeners.ToArray())
			{
				listener.OnPopupDismissed(this);
			}
		}


		public void OnAnimationComplete()
		{
			// The step runs before the guard is cleared, so a Display or Dismiss called from
			// inside a listener callback is ignored.
			_OnAnimationComplete?.Invoke();
			_Animating = false;
		}


		public void RegisterListener(IPopupDismissedListener listener)
		{
			// Duplicate registrations are ignored, so each listener is notified at most once per
			// dismiss.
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


		public override void Dispose()
		{
			// Removes this popup from the press handler before the base scene is torn down.
			_PressHandler.DeregisterListener(this);
			base.Dispose();
		}


		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}


		public void OnAnimationStart()
		{
		}
	}
}
