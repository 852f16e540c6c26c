/*
 * Immutable result passed to the GetPurchases callback: a success flag plus a failure or a
 * purchase list, each null unless supplied.
 */
using System.Collections.Generic;

namespace Kraken.Core.Platform.IAP {
	public class GetPurchasesResult {

		public bool Success { get;}
		public PurchaseFailure PurchaseFailure { get; }
		public List<PurchaseData> Purchases { get; }

		public GetPurchasesResult(bool success, PurchaseFailure purchaseFailure = null, List<PurchaseData> purchases = null) {
			Success = success;
			PurchaseFailure = purchaseFailure;
			Purchases = purchases;
		}

	}
}
