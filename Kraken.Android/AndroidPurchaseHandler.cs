/*
 * Wraps the shared CrossInAppBilling instance behind the engine's purchase interface. Each call
 * starts a billing task and adds a continuation that turns its result into the engine's types and
 * passes it to the caller's callback through OnGameThread. A faulted task is not rethrown. It
 * becomes a false, null or failed result, and ToFailure takes the reason from the task's
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Kraken.Core.Events;
using Kraken.Core.Platform.IAP;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace Kraken.Android
{
	/// <summary>
	/// The engine's in-app purchases through Google Play's billing (Plugin.InAppBilling). The billing answers
	/// on its own threads; every answer is handed to the game on the game thread
	/// </summary>
	internal sealed class AndroidPurchaseHandler : IPurchaseHandler
	{
		#region Init

		/// <summary>
		/// Nothing to prepare: the billing is reached on Connect
		/// </summary>
		public void Init()
		{
		}

		#endregion

		#region Billing

		public void Connect(Action<bool> onConnect)
		{
			// IsFaulted is checked first, so t.Result is only read when the task did not fault.
			CrossInAppBilling.Current.ConnectAsync().ContinueWith(t =>
				OnGameThread(() => onConnect?.Invoke(!t.IsFaulted && t.Result)));
		}

		public void GetProducts(string[] ids, ProductType type, Action<List<ProductData>> onProductsReceived)
		{
			// On a fault the callback gets null, not an empty list.
			CrossInAppBilling.Current.GetProductInfoAsync(ToItemType(type), ids).ContinueWith(t =>
				OnGameThread(() => onProductsReceived?.Invoke(t.IsFaulted
					? null
					: t.Result.Select(p => new ProductData(p.ProductId, p.LocalizedPrice, p.CurrencyCode, p.MicrosPrice)).ToList())));
		}

		public void GetPurchases(ProductType type, Action<GetPurchasesResult> onPurchasesReceived)
		{
			CrossInAppBilling.Current.GetPurchasesAsync(ToItemType(type)).ContinueWith(t =>
				OnGameThread(() => onPurchasesReceived?.Invoke(t.IsFaulted
					? new GetPurchasesResult(false, ToFailure(t.Exception))
					: new GetPurchasesResult(true, null, t.Result.Select(p => ToPurchaseData(p, type)).ToList()))));
		}

		public void PurchaseItem(Action<PurchaseResult> onPurchase, ProductData product, ProductType itemType, string payload = " ")
		{
			// A null purchase with no fault also counts as a failure; t.Exception is then null, so
			// ToFailure reports GeneralError.
			CrossInAppBilling.Current.PurchaseAsync(product.ProductId, ToItemType(itemType), payload).ContinueWith(t =>
				OnGameThread(() => onPurchase?.Invoke(t.IsFaulted || t.Result == null
					? new PurchaseResult(false, null, ToFailure(t.Exception))
					: new PurchaseResult(true, ToPurchaseData(t.Result, itemType)))));
		}

		public void ConsumeItem(Action<PurchaseConsumeResult> onConsumed, PurchaseData purchase, ProductType itemType, string payload = " ")
		{
			// The purchase and its type go back in both outcomes. A false result without a fault
			// reports GeneralError.
			CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.Id, purchase.PurchaseToken).ContinueWith(t =>
				OnGameThread(() => onConsumed?.Invoke(!t.IsFaulted && t.Result
					? new PurchaseConsumeResult(true, null, purchase, itemType)
					: new PurchaseConsumeResult(false, ToFailure(t.Exception), purchase, itemType))));
		}

		public void Disconnect()
		{
			// The returned task is not awaited, so this returns before the billing has
			// disconnected.
			CrossInAppBilling.Current.DisconnectAsync();
		}

		public void Dispose()
		{
		}

		#endregion

		#region Helpers

		private static void OnGameThread(Action action)
		{
			// The action is not invoked here; it is wrapped in a TimedCallback with a zero delay.
			new TimedCallback(TimeSpan.Zero, () => action());
		}

		private static ItemType ToItemType(ProductType type)
		{
			// Any type other than SUBSCRIPTION maps to InAppPurchase.
			return type == ProductType.SUBSCRIPTION ? ItemType.Subscription : ItemType.InAppPurchase;
		}

		private static PurchaseData ToPurchaseData(InAppBillingPurchase purchase, ProductType type)
		{
			return new PurchaseData(purchase.ProductId, type, purchase.Payload, purchase.PurchaseToken);
		}

		/// <summary>
		/// The billing's reason for a failure, or a general error where it gave none
		/// </summary>
		private static PurchaseFailure ToFailure(AggregateException exception)
		{
			// Only an InAppBillingPurchaseException as the inner exception supplies a reason; a
			// null exception or any other inner type gives GeneralError.
			return new PurchaseFailure((exception?.InnerException as InAppBillingPurchaseException)?.PurchaseError ?? PurchaseError.GeneralError);
		}

		#endregion
	}
}
