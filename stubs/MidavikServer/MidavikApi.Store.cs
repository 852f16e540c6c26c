// Stand-in for the Midavik server's store (appdetails.getstoredata, users.confirmpurchase): the store's products from the game data, each purchase token confirmed once into the player's credit and keys.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MidavikServer
{
	public sealed partial class MidavikApi
	{
		/// <summary>The purchase tokens confirmed so far: a token pays out once.</summary>
		private readonly HashSet<string> _ConfirmedTokens = new HashSet<string>();

		/// <summary>The store's products (their ids, coins and keys by the same index), the best value and the limited offer.</summary>
		private JToken StoreData()
		{
			List<GameData.Product> products = _Data.Store.Products;
			return new JObject
			{
				["AndroidPackageIDs"] = new JArray(products.Select(p => p.ID)),
				["iOSPackageIDs"] = new JArray(products.Select(p => p.ID)),
				["CoinMultipliers"] = new JArray(products.Select(p => p.Coins)),
				["KeyMultipliers"] = new JArray(products.Select(p => p.Keys)),
				["ProductBestValue"] = _Data.Store.BestValue,
				["ProductLimitedTimeOffer"] = _Data.Store.LimitedTimeOffer,
				["ProductLimitedTimeOfferPercentage"] = _Data.Store.LimitedTimeOfferPercentage
			};
		}

		/// <summary>
		///     Confirms a purchase of a store product: the token it is handed (the body's ConfirmationCode) must be given and not
		///     confirmed before; then the product's coins and keys are added. Either way the answer carries the player's credit.
		/// </summary>
		private JToken ConfirmPurchase(Player player, string productId, string body)
		{
			string token = JObject.Parse(string.IsNullOrEmpty(body) ? "{}" : body).SelectToken("ConfirmationCode.value")?.ToString().Trim();
			GameData.Product product = _Data.Store.Products.Find(p => p.ID == productId);
			bool success = product != null && !string.IsNullOrEmpty(token) && _ConfirmedTokens.Add(token);
			if (success)
			{
				player.C1 += product.Coins;
				player.C2 += product.Keys;
			}
			return new JObject { ["ServerTime"] = Now, ["Success"] = success, ["CurrentCredit"] = Credit(player) };
		}
	}
}
