/*
 * Wraps the billing plugin's PurchaseError for IAP results; ToString defers to the wrapped error.
 */
using Plugin.InAppBilling.Abstractions;

namespace Kraken.Core.Platform.IAP {
	public class PurchaseFailure {

		public PurchaseError PurchaseError { get; }

		public PurchaseFailure(PurchaseError error) {
			PurchaseError = error;
		}

		public override string ToString() {
			return PurchaseError.ToString();
		}
	}
}
