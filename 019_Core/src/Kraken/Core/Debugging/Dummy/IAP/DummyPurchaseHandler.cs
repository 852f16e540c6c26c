/*
 * Simulates an in-app billing service so purchase flows can run without a store. Connect sets a
 * connected flag from inside a timed callback, and the other operations check that flag first.
 * Products come from a local Purchases.csv and are cached after the first successful read.
 * Purchases alternate between success and failure, while purchase listing and consumption succeed
 * at once and change no state.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Input;
using Kraken.Core.Platform.IAP;
using Plugin.InAppBilling.Abstractions;

namespace Kraken.Core.Debugging.Dummy.IAP
{
    public class DummyPurchaseHandler : IPurchaseHandler
    {
	    #region Init

	    public void Init()
        {
			
        }

        #endregion

        #region Member Variables


	    private bool _Connected;
	    /// <summary>
	    /// Filled by the first GetProducts call that finds a non-empty file and reused after that,
	    /// even across Disconnect.
	    /// </summary>
	    private List<ProductData> _Products;
	    /// <summary>
	    /// Flipped each time a purchase completes; it starts false, so the first purchase succeeds,
	    /// the second fails, and so on.
	    /// </summary>
	    private bool _LastSuccess;


	    #endregion

        #region Connect

        public void Connect(Action<bool> onConnect)
        {
	        if (_Connected)
	        {
		        onConnect?.Invoke(true);
		        return;
	        }

	        // The delegate is handed to an Events.TimedCallback with a two-second span. _Connected
	        // stays false, and the other calls keep failing, until that delegate runs.
	        Events.TimedCallback callback = new Events.TimedCallback(TimeSpan.FromSeconds(2), delegate
	        {
		        _Connected = true;
		        onConnect?.Invoke(_Connected);
	        }, null, Events.TimedCallback.CallbackLevel.Game);
        }

        #endregion

        #region GetProducts

        public void GetProducts(string[] knownIds, ProductType type, Action<List<ProductData>> onProductsReceived)
        {
	        if (!_Connected)
	        {
		        onProductsReceived?.Invoke(null);
		        return;
	        }

	        if (_Products == null)
	        {
		        string file = SystemTypes.IOInstance.ReadAllText(@"Purchases.csv");

		        // An empty or missing file gives an empty list without caching it, so the next
		        // call reads the file again.
		        if (String.IsNullOrEmpty(file))
		        {
			        onProductsReceived?.Invoke(new List<ProductData>());
			        return;
		        }

		        // Splitting on both newline characters and dropping empty entries keeps CRLF files
		        // from yielding blank rows.
		        string[] prods = file.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

		        _Products = new List<ProductData>(prods.Length);

		        foreach (string prod in prods)
		        {
			        // Each row is id,sku,price; a row with fewer than three fields throws
			        // IndexOutOfRangeException.
			        string[] items = prod.Split(',');

			        string id = items[0];
			        string sku = items[1];
					string price = items[2];

					// Whole-number prices scale to millionths: "3" gives 3000000, while "0.99"
					// fails the long parse and gives 0.
					long priceValue = (long.TryParse(price, out long priceLong)) ? priceLong * 1000000L : 0L;
					
					_Products.Add(new ProductData(id, price, "GBP", priceValue));
		        }

		        onProductsReceived?.Invoke(_Products);
	        }
	        else
	        {
		        onProductsReceived?.Invoke(_Products);
	        }
        }

        #endregion

        #region GetPurchases

        public void GetPurchases(ProductType type, Action<GetPurchasesResult> onPurchasesReceived)
        {
	        if (!_Connected)
	        {
		        onPurchasesReceived?.Invoke(null);
		        return;
	        }

	        onPurchasesReceived?.Invoke(new GetPurchasesResult(true, null, new List<PurchaseData>()));
        }

	    #endregion

		#region PurchaseItem

		public void PurchaseItem(Action<PurchaseResult> onPurchase, ProductData product, ProductType itemType, string payload = @" ")
        {
	        // When not connected, onPurchase is never invoked.
	        if (!_Connected)
	        {
		        return;
	        }

	        Events.TimedCallback callback = new Events.TimedCallback(TimeSpan.FromSeconds(3), delegate
	        {
		        _LastSuccess = !_LastSuccess;

				PurchaseData success = (_LastSuccess) ? new PurchaseData(product.ProductId, ProductType.IN_APP_PURCHASE, @"TestPayload", @" ") : null;
				PurchaseFailure failure = (!_LastSuccess) ? new PurchaseFailure(PurchaseError.GeneralError) : null;

		        onPurchase?.Invoke(new PurchaseResult(_LastSuccess, success, failure));
	        }, null, Events.TimedCallback.CallbackLevel.Game);
        }

        #endregion

        #region ConsumeItem

        public void ConsumeItem(Action<PurchaseConsumeResult> onConsumed, PurchaseData purchase, ProductType itemType, string payload = @" ")
        {
	        if (!_Connected)
	        {
				onConsumed?.Invoke(new PurchaseConsumeResult(false, new PurchaseFailure(PurchaseError.ServiceUnavailable), purchase, itemType));
				return;
	        }

			onConsumed?.Invoke(new PurchaseConsumeResult(true, null, purchase, itemType));
		}

		#endregion

		#region Disconnect

		public void Disconnect()
        {
	        if (!_Connected) return;

	        _Connected = false;
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
			
        }

        #endregion

		
    }
}
