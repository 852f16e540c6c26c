// Stand-in for Plugin.InAppBilling's InAppBillingProduct: a product offered by the store.
namespace Plugin.InAppBilling.Abstractions
{
	public class InAppBillingProduct
	{
		public string CurrencyCode { get; set; }

		public string LocalizedPrice { get; set; }

		public long MicrosPrice { get; set; }

		public string Name { get; set; }

		public string ProductId { get; set; }
	}
}
