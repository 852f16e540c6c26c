// Stand-in for Plugin.InAppBilling's abstractions: the billing calls, item types, purchases and the purchase exception.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.InAppBilling.Abstractions
{
	public interface IInAppBilling
	{
		Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase);

		Task DisconnectAsync();

		Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);

		Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);

		Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);

		Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken);
	}

	public enum ItemType
	{
		InAppPurchase,
		Subscription
	}

	public class InAppBillingPurchase
	{
		public string ProductId { get; set; }

		public string Payload { get; set; }

		public string PurchaseToken { get; set; }
	}

	public class InAppBillingPurchaseException : Exception
	{
		public InAppBillingPurchaseException(PurchaseError error, string message) : base(message)
		{
			PurchaseError = error;
		}

		public PurchaseError PurchaseError { get; }
	}
}
