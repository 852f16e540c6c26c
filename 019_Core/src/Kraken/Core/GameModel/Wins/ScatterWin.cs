/*
 * Marks a scatter win; it adds nothing to BaseWin.
 */
namespace Kraken.Core.GameModel.Wins
{
	public class ScatterWin : BaseWin
	{
	}
}
