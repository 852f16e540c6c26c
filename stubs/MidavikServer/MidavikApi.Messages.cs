// Stand-in for the Midavik API's bonus messages (users.GetMessages, users.RedeemMessageBonus): a player's bonuses from the data file, each claimed once.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MidavikServer
{
	public sealed partial class MidavikApi
	{
		private static JObject Voucher(Player player, GameData.Bonus bonus)
		{
			return new JObject
			{
				["BonusID"] = bonus.BonusID,
				["CashBonus"] = bonus.CashBonus,
				["KeyBonus"] = bonus.KeyBonus,
				["Message"] = bonus.Message,
				["UserGUID"] = player.Guid
			};
		}

		/// <summary>The player's bonuses that are not claimed yet.</summary>
		private static JToken Messages(Player player)
		{
			return new JObject
			{
				["Bonuses"] = new JArray(player.Bonuses.Select(b => new JObject { ["Code"] = b.Code, ["Voucher"] = Voucher(player, b) })),
				["Promotions"] = new JArray()
			};
		}

		/// <summary>Claims a bonus by its code: its coins and keys go to the player's credit; a code the player doesn't hold (or claimed already) fails.</summary>
		private JToken RedeemMessageBonus(Player player, string code)
		{
			GameData.Bonus bonus = player.Bonuses.FirstOrDefault(b => b.Code == code);
			if (bonus != null)
			{
				player.Bonuses.Remove(bonus);
				player.C1 += bonus.CashBonus;
				player.C2 += bonus.KeyBonus;
			}
			return new JObject
			{
				["ServerTime"] = Now,
				["DidSucceed"] = bonus != null,
				["ClaimedVoucher"] = bonus != null ? Voucher(player, bonus) : null,
				["PostClaimUserCredit"] = Credit(player)
			};
		}
	}
}
