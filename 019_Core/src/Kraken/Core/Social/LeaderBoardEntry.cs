/*
 * One leaderboard row: player name, rank position and score.
 */
namespace Kraken.Core.Social
{
	public class LeaderBoardEntry
	{
		public string PlayerName;
		public int Position;
		public int Score;
	}
}
