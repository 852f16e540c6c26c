/*
 * Shows the out-of-credit popup scene and closes it by itself once the user's coins reach the
 * minimum bet. The mediator and the stake and credit retrievers must be set before Display.
 * Display subscribes to server user credit updates and runs the display animator. OnDataUpdated
 * compares each update with the current stake; dismissal runs the dismiss animator, notifies
 * listeners, and disposes the scene, which unsubscribes again. Pressing the button only plays a
 * sound and raises OnStoreRequested.
 */
using System;
using System.Collections.Generic;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Credit;
using Core.Interfaces.Server;
using Core.Interfaces.Server.User;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Core.Common.Helper;
using Core.Data.Server.Town;

namespace Slots.Scenes
{
	public sealed class NoCreditMessage : Scene, INoCreditMessage, IPopupAnimatorListener, IServerUserCreditListener
	{
		private readonly IPopupAnimator _DisplayAnimator;
		private readonly IPopupAnimator _DismissAnimator;

		private readonly List<IPopupDismissedListener> _DismissListeners =
			new List<IPopupDismissedListener>();
		
		private readonly ISoundEffect _ButtonSound;

		/// <summary>
		/// Raised with this popup when the button is released. The popup does not dismiss itself in
		/// response.
		/// </summary>
		public Action<INoCreditMessage> OnStoreRequested { get; set; }
		
		private Action _OnAnimationComplete;

		private IMediator _Mediator;
		
		private UserCreditData _UserCredit;
		private Func<StakeData> _StakeData;
		private Func<UserCreditData> _UserCreditData;

		public NoCreditMessage() : base(nameof(NoCreditMessage))
		{
			_ButtonSound = this.Get<ISoundEffect>("NoCreditSound");
			
			_DisplayAnimator = this.Get<IPopupAnimator>("NoCreditDisplayAnimator");
			_DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);
			
			_DismissAnimator = this.Get<IPopupAnimator>("NoCreditDismissAnimator");
			_DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);

			Button noCreditButton = GetObjectFromScene<Button>("NoCreditButton");
			noCreditButton.OnRelease += OnNoCreditReleased;

			IPressHandler pressHandler = this.Get<IPressHandler>();
			// Input through the scene's press handler is turned off, and the scene starts hidden.
			pressHandler.InputEnabled = false;
			
			Visible = false;
		}

		public void SetMediator(IMediator mediator)
		{
			_Mediator = mediator;
		}

		public void SetStakeRetriever(Func<StakeData> stakeData)
		{
			_StakeData = stakeData;
		}

		public void SetUserCreditRetriever(Func<UserCreditData> userCreditData)
		{
			_UserCreditData = userCreditData;
		}
		
		public void OnAnimationStart()
		{}

		private void OnNoCreditReleased(ClickableObject btn)
		{
			_ButtonSound.Play();
			OnStoreRequested?.Invoke(this);
		}

		public void OnErrorOccured()
		{}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{}

		public void Display()
		{
			Visible = true;
			
			// Registering here means OnDataUpdated can trigger dismissal any time after Display,
			// including during the display animation.
			_Mediator.GetService<IServer>().User.RegisterListener(this);

			_UserCredit = _UserCreditData();
			
			_OnAnimationComplete = OnTransitionInComplete;
			
			EnableButtons(false);
			InputManager.ClearInput();
			
			_DisplayAnimator.RegisterListener(this);
			_DisplayAnimator.Start();
		}

		private void OnTransitionInComplete()
		{
			_OnAnimationComplete = null;
			
			_DisplayAnimator.DeregisterListener(this);
			// Buttons are enabled only after the display animation completes.
			EnableButtons(true);
		}

		public void Dismiss()
		{
			EnableButtons(false);
			
			_OnAnimationComplete = OnDismissed;
			_DismissAnimator.RegisterListener(this);
			_DismissAnimator.Start();
		}

		public void OnDismissed()
		{
			_OnAnimationComplete = null;
			
			_DismissAnimator.DeregisterListener(this);
			
			for (int i = _DismissListeners.Count - 1; i >= 0; i--)
			{
				_DismissListeners[i].OnPopupDismissed(this);
			}
			
			// Disposing also deregisters from the server user, so no further credit updates reach
			// a dismissed popup.
			Dispose();
		}

		public void OnAnimationComplete() => _OnAnimationComplete?.Invoke();

		public void OnDataUpdated(UserCreditData credit)
		{
			_UserCredit = credit;

			StakeData stakeData = _StakeData();
			// Dismisses once coins reach the minimum bet. With MinBet 250, a balance of 250 or 500
			// coins dismisses, while 100 keeps the popup open.
			if (_UserCredit.Coins >= stakeData.MinBet || _UserCredit.Coins >= stakeData.MinBet)
			{
				Dismiss();
			}
		}

		public override void Dispose()
		{
			// Needs the mediator set through SetMediator. Deregistration happens before the base
			// disposal.
			_Mediator.GetService<IServer>().User.DeregisterListener(this);
			base.Dispose();
		}

		public void RegisterListener(IPopupDismissedListener listener)
		{
			if (!_DismissListeners.Contains(listener)) _DismissListeners.Add(listener);
		}

		public void DeregisterListener(IPopupDismissedListener listener)
		{
			if (_DismissListeners.Contains(listener)) _DismissListeners.Remove(listener);
		}
	}
}
