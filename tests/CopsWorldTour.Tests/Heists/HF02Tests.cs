/*
 * Checks that HF02Model reads each cabinet's tap count and the timer, then shares the 1000 win
 * across the three collectables set after parsing.
 */
using HF02;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF02Tests
	{
		[Fact]
		public void JewellersTakesCabinetTapsAndSharesTheWinOverTheJewels()
		{
			var model = new HF02Model();
			model.ParseData("<Heist><Taps>15,18,12,20</Taps><Time>25</Time><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);
			model.SetTotalCollectables(3);

			Assert.Equal(new[] { 15, 18, 12, 20 }, new[] { model.GetHitsToBreakGlass(0), model.GetHitsToBreakGlass(1), model.GetHitsToBreakGlass(2), model.GetHitsToBreakGlass(3) });
			Assert.Equal(25f, model.TimerSeconds);

			// 1000 split three ways leaves a remainder of 1, which goes to the first item: 334,
			// 333, 333, adding up to exactly 1000.
			Assert.Equal(334, model.ItemCollected());
			// 334 of 1000 gives one star, 667 passes 0.6 for two, and the full 1000 gives three.
			Assert.Equal(1, model.GetStarsWon());
			Assert.Equal(333, model.ItemCollected());
			Assert.Equal(2, model.GetStarsWon());
			Assert.Equal(333, model.ItemCollected());
			Assert.Equal(1000, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());
		}
	}
}
