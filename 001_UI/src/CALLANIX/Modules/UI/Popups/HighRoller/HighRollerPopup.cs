/*
 * Wraps a high-roller popup that lives in its own scene. Display builds the scene, takes the popup
 * from it and listens for its dismissal. On dismissal the wrapper disposes the scene and passes
 * the result on to its own listeners.
 */
using System;
using Core;
using Core.Common.Helper;
using Core.Common.Scenes;
using Core.Interfaces.UI.Popups;
using Kraken.Core.Layout;

namespace CALLANIX.Modules.UI.Popups.HighRoller {
	public sealed class HighRollerPopup : IHighRollerPopup, IHighRollerPopupListener {
		readonly Notifier< IHighRollerPopupListener > _Notifier = new Notifier<IHighRollerPopupListener>();

		CoreScene _PopupScene;
		IHighRollerPopup _Popup;
		
		/// <summary>
		/// Dispose uses the scene created here, so Display has to run first.
		/// </summary>
		public void Display( string townId = "", Action onComplete = null ) {
			_PopupScene = new CoreScene("HighRollerPopup", true, true);
			_Popup = _PopupScene.Get< IHighRollerPopup >();
			_Popup.RegisterListener( this );
			_Popup.Display( townId, onComplete );
		}

		public void RegisterListener( IHighRollerPopupListener listener ) {
			_Notifier.Register( listener );
		}

		public void DeregisterListener( IHighRollerPopupListener listener ) {
			_Notifier.Deregister( listener );
		}

		public void Dispose() {
			_PopupScene.Dispose();
		}

		public void OnHighRollerPopupDismissed( IHighRollerPopup popup, bool travelConfirmed, string destination ) {
			popup?.DeregisterListener( this );
			Dispose();
			// Listeners receive this wrapper as the popup, not the inner popup from the scene.
			_Notifier.Invoke( ( IHighRollerPopupListener list ) => { list.OnHighRollerPopupDismissed( this, travelConfirmed, destination ); } );
		}
	}
}
