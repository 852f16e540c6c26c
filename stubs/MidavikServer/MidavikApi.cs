// Stand-in for the Midavik API's server side (announce.announce, users.*, games.* calls the start and the town make): answers from the game data and the kept player state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MidavikServer
{
	/// <summary>
	///     The Midavik calls the client makes on its way from the start to the town, by HTTP method and REST path,
	///     each building its JSON answer (the generated client's property names) from the game data and the player's state.
	/// </summary>
	public sealed partial class MidavikApi
	{
		private readonly GameData _Data;
		private readonly Dictionary<string, Player> _Players = new Dictionary<string, Player>();

		/// <summary>The chance the answers have (a heist's sequences, the wheel's segments).</summary>
		private readonly Random _Random = new Random();
		private readonly Dictionary<string, Func<NameValueCollection, JToken>> _Calls;

		public MidavikApi(GameData data)
		{
			_Data = data;
			_Calls = new Dictionary<string, Func<NameValueCollection, JToken>>
			{
				["GET announce.announce"] = Announce,
				["GET users.announceplus"] = q => AnnouncePlus(GetPlayer(q["GUID"])),
				["GET users.getuserprogressiondata"] = q => Progression(GetPlayer(q["GUID"])),
				["GET appdetails.getstoredata"] = q => StoreData(),
				["POST users.confirmpurchase"] = q => ConfirmPurchase(GetPlayer(q["GUID"]), q["PKG"], q["Body"]),
				["GET users.requesttowntravel"] = q => RequestTownTravel(GetPlayer(q["GUID"]), q["Town"]),
				["GET users.gettowndata"] = q => TownData(Town(q["Town"])),
				["GET users.gettownprogressiondata"] = q => TownProgression(GetPlayer(q["GUID"]), Town(q["Town"])),
				["GET users.allTownData"] = q => new JObject { ["Towns"] = new JArray(_Data.Towns.Select(TownData)) },
				["GET users.getcredit"] = q => Credit(GetPlayer(q["GUID"])),
				["GET users.gethighrollerthreshold"] = q => JObject.FromObject(_Data.HighRollerThreshold),
				["PUT users.confirmhighroller"] = q => ConfirmHighRoller(GetPlayer(q["GUID"])),
				["GET users.getfreecreditwheels"] = q => JObject.FromObject(_Data.FreeCreditWheels),
				["GET users.getfreecredittimers"] = q => FreeCreditTimers(GetPlayer(q["GUID"])),
				["GET users.GetMessages"] = q => Messages(GetPlayer(q["Guid"])),
				["GET users.RedeemMessageBonus"] = q => RedeemMessageBonus(GetPlayer(q["Guid"]), q["code"]),
				["GET users.claimfreecredit"] = q => ClaimFreeCredit(GetPlayer(q["GUID"]), int.Parse(q["type"])),
				["GET games.GetStakesTable"] = q => Stakes(PlayerStakes(GetPlayer(q["GUID"]), q["Game"])),
				["GET games.GetTownStakesTable"] = q => new JObject { ["Stakes"] = new JArray(Town(q["Town"]).Games.Select(g => Stakes(_Data.GameStakes(g.ID)))) },
				["GET games.GetGameURL"] = q => GameURL(q["Game"], q["Platform"]),
				["POST games.StartSlotSession"] = q => StartSlotSession(GetPlayer(q["GUID"]), q["Game"]),
				["GET users.GetLevelUpBonus"] = q => LevelUpBonus(GetPlayer(q["GUID"])),
				["GET games.playheist"] = q => PlayHeist(GetPlayer(q["GUID"]), q["heistID"]),
				["GET games.claimheistvoucher"] = q => ClaimHeistVoucher(GetPlayer(q["GUID"]), q["VoucherKey"], q["ClaimedAmount"])
			};
		}

		/// <summary>Answers one call; null when the method and path name no call this server knows.</summary>
		public JToken Call(string httpMethod, string restPath, NameValueCollection query)
		{
			if (!_Calls.TryGetValue(httpMethod + " " + restPath, out Func<NameValueCollection, JToken> call))
			{
				return null;
			}
			lock (_Players)
			{
				return call(query);
			}
		}

		private static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		/// <summary>The player of a GUID; a GUID not seen before (or none) gets a fresh player.</summary>
		private Player GetPlayer(string guid)
		{
			if (string.IsNullOrEmpty(guid))
			{
				guid = Guid.NewGuid().ToString();
			}
			if (!_Players.TryGetValue(guid, out Player player))
			{
				player = new Player(guid, _Data, Now);
				_Players[guid] = player;
			}
			return player;
		}

		private GameData.Town Town(string id)
		{
			return _Data.FindTown(id) ?? throw new KeyNotFoundException("No town " + id);
		}

		private static JObject Version(string version)
		{
			Version v = System.Version.Parse(version);
			return new JObject { ["Major"] = v.Major, ["Minor"] = v.Minor, ["Patch"] = v.Build };
		}

		private JToken Announce(NameValueCollection q)
		{
			return new JObject
			{
				["Endpoints"] = new JObject
				{
					["Project"] = _Data.Announce.Project,
					["Endpoint"] = _Data.Announce.Endpoint,
					["ClientVersion"] = Version($"{q["major"]}.{q["minor"]}.{q["patch"]}")
				},
				["ServerCompatiblityVersion"] = new JObject
				{
					["MinVersion"] = Version(_Data.Announce.MinVersion),
					["MaxVersion"] = Version(_Data.Announce.MaxVersion)
				},
				["Success"] = new JObject { ["ServerTime"] = Now, ["Success"] = true }
			};
		}

		private JToken AnnouncePlus(Player player)
		{
			GameData.Town town = Town(player.CurrentTown);
			JObject response = new JObject
			{
				["ServerTime"] = Now,
				["LevelsPerCity"] = _Data.LevelsPerCity,
				["CurrentUserData"] = new JObject { ["GUID"] = player.Guid },
				["CurrentTownData"] = TownData(town),
				["CurrentUserCredit"] = Credit(player),
				["CurrentUserFreeCreditTimers"] = FreeCreditTimers(player),
				["CurrentUserProgressionData"] = Progression(player),
				["CurrentUserTownProgression"] = TownProgression(player, town),
				["CurrentStakes"] = Stakes(_Data.DefaultStakes)
			};
			foreach (KeyValuePair<string, long> expiry in _Data.ExpirySeconds)
			{
				response[expiry.Key + "ExpiryTime"] = expiry.Value;
			}
			return response;
		}

		private JObject Credit(Player player)
		{
			return new JObject { ["GUID"] = player.Guid, ["C1"] = player.C1, ["C2"] = player.C2, ["C3"] = TownUnlocks(player) };
		}

		private static JObject FreeCreditTimers(Player player)
		{
			return new JObject
			{
				["GUID"] = player.Guid,
				["NextFacebookCredit"] = player.NextFreeCredit,
				["NextTwitterCredit"] = player.NextFreeCredit,
				["NextIntervalCredit"] = player.NextFreeCredit
			};
		}

		private static JObject Stakes(GameData.Stakes stakes)
		{
			return new JObject { ["Min"] = stakes.Min, ["Max"] = stakes.Max, ["Default"] = stakes.Default };
		}

		private static JObject Progression(Player player)
		{
			return new JObject
			{
				["GUID"] = player.Guid,
				["CurrentTown"] = player.CurrentTown,
				["Level"] = player.Level,
				["KeyProgressionTotal"] = player.KeyProgressionTotal,
				["KeyProgressionRemaining"] = player.KeyProgressionRemaining,
				["FreeCreditWheelsClaimed"] = player.FreeCreditWheelsClaimed,
				["NextFreeCreditWheelSuper"] = player.NextFreeCreditWheelSuper,
				["UnlockedTowns"] = new JArray(player.UnlockedTowns),
				["PrestigeLevel"] = player.PrestigeLevel,
				["VIPProgressionTotal"] = 0,
				["VIPProgressionRemaining"] = 0
			};
		}

		private static JObject TownData(GameData.Town town)
		{
			return new JObject
			{
				["Data"] = new JObject
				{
					["Name"] = town.ID,
					["HumanName"] = town.HumanName,
					["Type"] = town.Type,
					["Enabled"] = true,
					["Games"] = new JArray(town.Games.Select(g => new JObject
					{
						["ID"] = g.ID,
						["Name"] = g.Name,
						["NRGSID"] = g.NRGSID,
						["HomeTown"] = town.ID
					})),
					["HeistIDs"] = new JArray(town.Heists.Select(h => h.ID)),
					["HeistNames"] = new JArray(town.Heists.Select(h => h.Name)),
					["SlotStakes"] = new JArray(town.Games.Select(g => g.StakeMultiplier))
				},
				["GameUnlockCosts"] = new JArray(town.Games.Select(g => g.UnlockLevel)),
				["HeistUnlockCosts"] = new JArray(town.Heists.Select(h => h.UnlockCost))
			};
		}

		private JObject TownProgression(Player player, GameData.Town town)
		{
			Player.TownProgress progress = player.Progress(town);
			List<bool> gamesUnlocked = town.Games.Select(g => player.GameUnlocked(town, g, _Data.LevelsPerCity)).ToList();
			return new JObject
			{
				["GUID"] = player.Guid,
				["Town"] = town.ID,
				["Unlocked"] = player.UnlockedTowns.Contains(town.ID),
				["GamesUnlocked"] = new JArray(gamesUnlocked),
				["Games"] = gamesUnlocked.Count(u => u),
				["HeistsCounts"] = new JArray(progress.HeistsCounts),
				["HeistStars"] = new JArray(progress.HeistStars),
				["Heists"] = town.Heists.Count,
				["TimesVisited"] = progress.TimesVisited,
				["Complete"] = false
			};
		}

		/// <summary>
		///     Moves the player to a town, spending one of its town unlocks on a town it has not unlocked; a locked town
		///     without an unlock to spend (or an unknown town) fails and the player stays where it is.
		/// </summary>
		private JToken RequestTownTravel(Player player, string townId)
		{
			bool success = _Data.FindTown(townId) != null && UnlockTown(player, townId);
			if (success)
			{
				player.CurrentTown = townId;
				player.Progress(Town(townId)).TimesVisited++;
			}
			return new JObject
			{
				["ServerTime"] = Now,
				["Success"] = success,
				["UserTownProgression"] = TownProgression(player, Town(player.CurrentTown))
			};
		}
	}
}
