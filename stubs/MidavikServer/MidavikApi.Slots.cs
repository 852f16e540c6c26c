// Stand-in for the Midavik server's slot calls (games.GetGameURL, games.StartSlotSession, users.GetLevelUpBonus): answers from the game data and the kept player state.
using System;
using Newtonsoft.Json.Linq;

namespace MidavikServer
{
	public sealed partial class MidavikApi
	{
		/// <summary>The address of a slot game's page (on this machine, from the data's SlotGameURL), for the platform asked.</summary>
		private JToken GameURL(string gameId, string platform)
		{
			bool known = _Data.Towns.Exists(t => t.Games.Exists(g => g.ID == gameId));
			return new JObject
			{
				["Success"] = known,
				["GamePresentationURL"] = known ? string.Format(_Data.SlotGameURL, gameId, platform) : null
			};
		}

		/// <summary>Opens the player's session at a slot game; the answer is the session's game.</summary>
		private JToken StartSlotSession(Player player, string gameId)
		{
			player.SlotSession = gameId;
			return new JValue(gameId);
		}

		/// <summary>A game's stakes for the player: the default stakes reach up to the max stake the player's levels gave.</summary>
		private GameData.Stakes PlayerStakes(Player player, string gameId)
		{
			GameData.Stakes stakes = _Data.GameStakes(gameId);
			return stakes != _Data.DefaultStakes ? stakes : new GameData.Stakes { Min = stakes.Min, Max = Math.Max(stakes.Max, player.MaxStake), Default = stakes.Default };
		}

		/// <summary>
		///     Takes the player up to the next level of the data's Levels and adds its rewards to the player (coins, keys, a
		///     higher max stake); the town unlocks the new level brings (every LevelsPerCity levels) are reported with them.
		///     A player at the last level has no bonus and stays.
		/// </summary>
		private JToken LevelUpBonus(Player player)
		{
			GameData.LevelRewards next = _Data.Levels.Find(l => l.Level == player.Level + 1);
			if (next == null)
			{
				return new JObject { ["ServerTime"] = Now, ["DidSucceed"] = false };
			}
			JObject before = Credit(player);
			long maxBefore = PlayerStakes(player, "standard").Max;
			long unlocksBefore = TownUnlocks(player);
			player.Level = next.Level;
			player.KeyProgressionTotal = next.LevelProgress;
			player.KeyProgressionRemaining = next.LevelProgress;
			player.C1 += next.Coins;
			player.C2 += next.Keys;
			player.MaxStake = Math.Max(player.MaxStake, next.MaxStake);
			GameData.Stakes stakes = PlayerStakes(player, player.SlotSession ?? "standard");
			return new JObject
			{
				["ServerTime"] = Now,
				["DidSucceed"] = true,
				["LevelCreditBonus"] = next.Coins,
				["LevelKeyBonus"] = next.Keys,
				["LevelTicketBonus"] = TownUnlocks(player) - unlocksBefore,
				["PreClaimUserCredit"] = before,
				["PostClaimUserCredit"] = Credit(player),
				["StakeRange"] = Stakes(stakes),
				["CurrentSlotStakeRange"] = Stakes(stakes),
				["StakeUpdates"] = new JObject { ["MinChanged"] = false, ["MaxChanged"] = PlayerStakes(player, "standard").Max > maxBefore, ["DefaultChanged"] = false },
				["Slots"] = new JArray(),
				["UPD"] = Progression(player)
			};
		}
	}
}
