using HF04;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF04Tests
	{
		[Fact]
		public void ShopTakesTillAndCashHitsAndPaysEachCoinTap()
		{
			var model = new HF04Model();
			model.ParseData("<Heist><Timer>20</Timer><TillHits>30,28</TillHits><CashHits>2,3</CashHits><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 500);

			Assert.Equal(20f, model.TimerDuration);
			Assert.Equal(30, model.GetHitsToBreakDoor(0));
			Assert.Equal(28, model.GetHitsToBreakDoor(1));
			Assert.Equal(2, model.GetTapsForCoinPile(0));
			Assert.Equal(3, model.GetTapsForCoinPile(1));

			// 500 over the 2 + 3 coin taps pays 100 per tap.
			Assert.Equal(100, model.CoinCollected());
			Assert.Equal(1, model.GetStarsWon());
			model.CoinCollected();
			model.CoinCollected();
			Assert.Equal(300, model.CurrentWin);
			// 300 of 500 is exactly 0.6, so a win equal to the threshold already gives two stars.
			Assert.Equal(2, model.GetStarsWon());
			model.CoinCollected();
			model.CoinCollected();
			Assert.Equal(500, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());
		}
	}
}
