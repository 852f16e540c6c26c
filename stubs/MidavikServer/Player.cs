// Stand-in for the Midavik server's stored player: credit, level, towns and per-town progress of one GUID, kept in memory.
using System.Collections.Generic;

namespace MidavikServer
{
	/// <summary>
	///     One player's state, as the server keeps and changes it.
	/// </summary>
	public sealed class Player
	{
		public sealed class TownProgress
		{
			public List<long> HeistsCounts;
			public List<long> HeistStars;
			public long TimesVisited;
		}

		public string Guid;
		public long C1;
		public long C2;
		public long C3;
		public long Level;
		public long KeyProgressionTotal;
		public long KeyProgressionRemaining;
		public long PrestigeLevel;
		public string CurrentTown;
		public List<string> UnlockedTowns = new List<string>();
		public long FreeCreditWheelsClaimed;
		public bool NextFreeCreditWheelSuper;

		/// <summary>When the next free credit (the wheel) may be claimed, in milliseconds since 1970 (UTC).</summary>
		public long NextFreeCredit;

		public Dictionary<string, TownProgress> Towns = new Dictionary<string, TownProgress>();

		/// <summary>The bonus messages not claimed yet.</summary>
		public List<GameData.Bonus> Bonuses;
		/// <summary>The slot game of the session the player started last.</summary>
		public string SlotSession;

		/// <summary>The max stake the player's levels reached (0: the data's default stakes).</summary>
		public long MaxStake;
		/// <summary>The town unlocks the player has spent on towns (users.requesttowntravel).</summary>
		public long TownUnlocksSpent;
		/// <summary>The heist vouchers not yet claimed: voucher id to the most its heist play may pay.</summary>
		public Dictionary<string, long> HeistVouchers = new Dictionary<string, long>();

		/// <summary>A fresh player: the data file's starting credit and level, in its starting town, which is the one unlocked.</summary>
		public Player(string guid, GameData data, long now)
		{
			Guid = guid;
			C1 = data.NewPlayer.C1;
			C2 = data.NewPlayer.C2;
			C3 = data.NewPlayer.C3;
			Level = data.NewPlayer.Level;
			KeyProgressionTotal = data.NewPlayer.LevelProgress;
			KeyProgressionRemaining = data.NewPlayer.LevelProgress;
			CurrentTown = data.NewPlayer.Town;
			UnlockedTowns.Add(data.NewPlayer.Town);
			NextFreeCredit = now;
			Bonuses = new List<GameData.Bonus>(data.NewPlayer.Bonuses);
		}

		public TownProgress Progress(GameData.Town town)
		{
			if (!Towns.TryGetValue(town.ID, out TownProgress progress))
			{
				progress = new TownProgress { HeistsCounts = new List<long>(), HeistStars = new List<long>() };
				foreach (GameData.Heist heist in town.Heists)
				{
					progress.HeistsCounts.Add(0);
					progress.HeistStars.Add(0);
				}
				Towns[town.ID] = progress;
			}
			return progress;
		}

		/// <summary>
		///     A town's slot game is open once the town is unlocked and the player's level reaches the game's unlock level
		///     plus LevelsPerCity for each town unlocked before it (the level the town shows on the building).
		/// </summary>
		public bool GameUnlocked(GameData.Town town, GameData.Game game, long levelsPerCity)
		{
			int townIndex = UnlockedTowns.IndexOf(town.ID);
			return townIndex >= 0 && Level >= game.UnlockLevel + townIndex * levelsPerCity;
		}
	}
}
