/*
 * Immutable outcome passed to the PurchaseItem callback: a success flag with either the new
 * purchase's data or a failure, each null unless given.
 */
namespace Kraken.Core.Platform.IAP {
	public class PurchaseResult {

		public bool Success { get; }
		public PurchaseData PurchaseData { get; }
		public PurchaseFailure PurchaseFailure { get; }

		public PurchaseResult(bool success, PurchaseData purchaseData = null, PurchaseFailure purchaseFailure = null) {
			Success = success;
			PurchaseData = purchaseData;
			PurchaseFailure = purchaseFailure;
		}

	}
}
