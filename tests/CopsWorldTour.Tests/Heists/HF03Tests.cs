/*
 * Checks that HF03Model reads the plunger taps and the swipes required, and pays the 1000 win out
 * in equal parts per swipe.
 */
using HF03;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF03Tests
	{
		[Fact]
		public void BankTakesPlungerTapsAndPaysEachSwipe()
		{
			var model = new HF03Model();
			model.ParseData("<Heist><PlungerTaps>30</PlungerTaps><SwipesRequired>4</SwipesRequired><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			Assert.Equal(30, model.PlungerClicks);
			Assert.Equal(4, model.Stage2TotalSwipes);

			// 1000 over 4 swipes is 250 each: 500 is one star, 750 passes 0.6 for two, and 1000
			// gives three.
			Assert.Equal(250, model.Stage2SwipeCompleted());
			Assert.Equal(250, model.Stage2SwipeCompleted());
			Assert.Equal(500, model.CurrentWin);
			Assert.Equal(1, model.GetStarsWon());
			model.Stage2SwipeCompleted();
			Assert.Equal(2, model.GetStarsWon());
			model.Stage2SwipeCompleted();
			Assert.Equal(1000, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());
		}
	}
}
