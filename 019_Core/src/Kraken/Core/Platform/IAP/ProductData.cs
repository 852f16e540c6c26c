namespace Kraken.Core.Platform.IAP {
	public class ProductData {

		public string ProductId { get; }
		public string LocalisedPrice { get; }
		public string CurrencyCode { get; }
		/// <summary>
		/// MicroPrice is in millionths, while Currency's GBP format reads hundredths, so the two
		/// must not be mixed.
		/// </summary>
		public long MicroPrice { get; }
		//This is not the currency type that can be used in game, this is simply the price internally within the system in micros
		//		IE 1.32GBP = 1320000

		public ProductData(string productId, string localisedPrice, string currencyCode,  long microPrice) {
			ProductId = productId;
			LocalisedPrice = localisedPrice;
			CurrencyCode = currencyCode;
			MicroPrice = microPrice;
		}

	}
}
