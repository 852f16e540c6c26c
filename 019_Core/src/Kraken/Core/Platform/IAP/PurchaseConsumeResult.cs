/*
 * Outcome passed to the ConsumeItem callback; unlike the other result types, every property has a
 * public setter, so it can be changed after construction.
 */
namespace Kraken.Core.Platform.IAP {
	public class PurchaseConsumeResult {

		public bool Success { get; set; }
		public PurchaseFailure PurchaseFailure { get; set; }
		public PurchaseData PurchaseData { get; set; }
		public ProductType ProductType { get; set; }

		public PurchaseConsumeResult(bool success, PurchaseFailure purchaseFailure, PurchaseData purchaseData, ProductType productType) {
			Success = success;
			PurchaseFailure = purchaseFailure;
			PurchaseData = purchaseData;
			ProductType = productType;
		}

	}
}
