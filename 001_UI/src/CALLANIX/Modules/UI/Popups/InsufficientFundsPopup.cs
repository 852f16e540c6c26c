/*
 * Wraps the popup in a one-shot object: it creates its own scene, finds the popup inside it and
 * forwards Display to it. When the inner popup reports dismissal, this object copies
 * StoreRequested, unsubscribes, disposes itself and the scene, then notifies its own listeners.
 */
using System;
using Core.Common.Helper;
using Core.Common.Scenes;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Popups;
using Kraken.Core.GameLogic;

namespace CALLANIX.Modules.UI.Popups
{
	public class InsufficientFundsPopup : GameObject, IInsufficientFundsPopup, IInsufficientFundsPopupListener
	{
		public bool StoreRequested { get; private set; }

		private readonly CoreScene _Scene;
		private readonly IInsufficientFundsPopup _Popup;
		private readonly Notifier<IInsufficientFundsPopupListener> _Notifier = new Notifier<IInsufficientFundsPopupListener>();


		public InsufficientFundsPopup() : base(true, false)
		{
			_Scene = new CoreScene("InsufficientFundsPopup", true, true);

			_Popup = _Scene.Get<IInsufficientFundsPopup>();
			_Popup.RegisterListener( this );
		}

		public void RegisterListener(IInsufficientFundsPopupListener listener)
		{
			_Notifier.Register(listener);
		}

		public void DeregisterListener(IInsufficientFundsPopupListener listener)
		{
			_Notifier.Deregister(listener);
		}


		public void Display()
		{
			_Popup.Display();
		}


		public override void Dispose()
		{
			base.Dispose();
			_Scene.Dispose();
		}


		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}


		public void OnInsufficientFundsPopupDismissed(IInsufficientFundsPopup popup)
		{
			// The flag is copied before Dispose, so listeners can still read it after the scene is
			// gone.
			StoreRequested = popup.StoreRequested;
			_Popup.DeregisterListener( this );
			Dispose();
			// Listeners are notified only after this object and its scene have been disposed.
			_Notifier.Invoke<IInsufficientFundsPopupListener>(s => { s.OnInsufficientFundsPopupDismissed(this); });
		}
	}
}
