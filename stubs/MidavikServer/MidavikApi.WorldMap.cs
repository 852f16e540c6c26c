// Stand-in for the Midavik server's town unlocks (the credit's C3), which users.requesttowntravel spends on a town the player has not unlocked yet.
namespace MidavikServer
{
	public sealed partial class MidavikApi
	{
		/// <summary>
		///     The player's town unlocks: the data file's starting ones (C3), plus one for every LevelsPerCity levels the
		///     player has climbed above the first, less those spent.
		/// </summary>
		private long TownUnlocks(Player player)
		{
			return player.C3 + (player.Level - 1) / _Data.LevelsPerCity - player.TownUnlocksSpent;
		}

		/// <summary>
		///     Whether the player has the town unlocked, spending one of its town unlocks on it if not; false when it has none,
		///     and for a high-roller town, which only the high-roller confirmation opens.
		/// </summary>
		private bool UnlockTown(Player player, string townId)
		{
			if (player.UnlockedTowns.Contains(townId))
			{
				return true;
			}
			if (TownUnlocks(player) <= 0 || _Data.FindTown(townId)?.Type == "HighRoller")
			{
				return false;
			}
			player.TownUnlocksSpent++;
			player.UnlockedTowns.Add(townId);
			return true;
		}
	}
}
