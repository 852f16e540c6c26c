// Stand-in for Plugin.InAppBilling's CrossInAppBilling and its Android implementation: no store is
// behind it, so it answers unpaid: it connects, lists each product asked for at no price (nothing prices it),
// holds no purchases, and every purchase fails with PurchaseError.PaymentInvalid. Only a test's own IInAppBilling set as Current answers otherwise.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling
{
	public static class CrossInAppBilling
	{
		/// <summary>The billing in use; a test may set its own.</summary>
		public static IInAppBilling Current { get; set; } = new InAppBillingImplementation();
	}

	public class InAppBillingImplementation : IInAppBilling
	{
		public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase) => Task.FromResult(true);

		public Task DisconnectAsync() => Task.CompletedTask;

		public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
			Task.FromResult<IEnumerable<InAppBillingProduct>>(productIds.Select(id => new InAppBillingProduct
			{
				ProductId = id, Name = id, LocalizedPrice = "£0.00", CurrencyCode = "GBP", MicrosPrice = 0
			}).ToList());

		public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
			Task.FromResult<IEnumerable<InAppBillingPurchase>>(new InAppBillingPurchase[0]);

		public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload) =>
			Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.PaymentInvalid, "Not paid: " + productId));

		/// <summary>Nothing was bought, so nothing is consumed.</summary>
		public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken) => Task.FromResult(false);
	}
}
