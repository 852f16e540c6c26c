/*
 * Immutable record of one purchase: its id, product type, the payload given when buying and the
 * purchase token, passed back to ConsumeItem.
 */
namespace Kraken.Core.Platform.IAP {

	public class PurchaseData {

		public string Id { get; }
		public ProductType ProductType { get; }
		public string Payload { get; }
		public string PurchaseToken { get; }

		public PurchaseData(string id, ProductType productType, string payload, string purchaseToken) {
			this.Id = id;
			this.ProductType = productType;
			this.Payload = payload;
			this.PurchaseToken = purchaseToken;
		}

	}
}
