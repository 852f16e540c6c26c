/*
 * Static running totals for money in and out, line wins and game rounds.
 */
namespace Kraken.Core.SlotTemplate
{
	public class GameRecordings
	{
		public static Platform.Currency MoneyIn;
		public static Platform.Currency MoneyOut;
		public static long TotalLineWins;
		public static long TotalGameRounds;
	}
}
