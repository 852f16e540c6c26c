/*
 * Lazily created singleton for in-app purchases that forwards each call to a platform handler
 * built by reflection from SystemTypes.PurchaseHandler. Init must run before any other call,
 * because the forwarding methods use the handler without a null check. Dispose clears both the
 * handler and the singleton, so the next Instance access builds a fresh, uninitialised manager.
 * Results come back only through the callbacks handed to the handler.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Events;

namespace Kraken.Core.Platform.IAP {
	public class PurchaseManager {

		private static PurchaseManager _Instance;
		public static PurchaseManager Instance => _Instance ?? ( _Instance = new PurchaseManager() );

		private bool _Connected;
		
		private IPurchaseHandler _PurchaseHandler;
		private List<ProductData> _Products;
		private bool _LastSuccess;

		private PurchaseManager() {

		}

		/// <summary>
		/// Creates a new handler on each call; calling it twice replaces the first handler without
		/// disposing it.
		/// </summary>
		public void Init() {
			_PurchaseHandler = (IPurchaseHandler)Activator.CreateInstance( SystemTypes.PurchaseHandler );
			_PurchaseHandler.Init();
		}

		internal void Dispose() {
			_PurchaseHandler?.Dispose();
			_PurchaseHandler = null;
			_Instance = null;
		}

		/// <summary>
		/// The handler reports whether the connection succeeded through onConnect.
		/// </summary>
		public void Connect( Action<bool> onConnect ) {
			_PurchaseHandler.Connect( onConnect );
		}

		public void GetProducts( string[] knownIds, ProductType type, Action<List<ProductData>> onProductsReceived ) {
			_PurchaseHandler.GetProducts( knownIds, type, onProductsReceived );
		}

		public void GetPurchases( ProductType type, Action<GetPurchasesResult> onPurchasesReceived ) {
			_PurchaseHandler.GetPurchases( type, onPurchasesReceived );
		}

		/// <summary>
		/// The payload defaults to a single space, not an empty string; the handler receives it
		/// unchanged.
		/// </summary>
		public void PurchaseItem( Action<PurchaseResult> onPurchase, ProductData product, ProductType itemType, string payload = " " ) {
			_PurchaseHandler.PurchaseItem( onPurchase, product, itemType, payload );
		}

		public void ConsumeItem( Action<PurchaseConsumeResult> onConsumed , PurchaseData purchase, ProductType itemType, string payload = " " ) {
			_PurchaseHandler.ConsumeItem( onConsumed, purchase, itemType, payload );
		}

		public void Disconnect() {
			_PurchaseHandler.Disconnect();
		}
	}
}
