using HF10;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF10Tests
	{
		[Fact]
		public void ClothesShopPaysEachItemItsServerCashAndTimesTheShopkeeperFromTheServer()
		{
			var model = new HF10Model();
			model.ParseData("<Heist><CashPerClothes>200,200,300,300</CashPerClothes><Duration>30</Duration><AlertTime>1,4</AlertTime><DistractedTime>1.5,3</DistractedTime><PeekTime>0.5,2</PeekTime><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			Assert.Equal(30f, model.TimerSeconds);
			Assert.Equal(new[] { 1f, 4f }, model.AlertRange);
			Assert.Equal(new[] { 1.5f, 3f }, model.DistractedRange);
			Assert.Equal(new[] { 0.5f, 2f }, model.PeekRange);

			model.ItemCollected();
			model.ItemCollected();
			// 200 + 200 = 400 of 1000: one star.
			Assert.Equal(400, model.CurrentWin);
			Assert.Equal(1, model.GetStarsWon());

			model.ItemCollected();
			Assert.Equal(300, model.CashPerClothes);
			// With a third item the win is 700, or 0.7: two stars.
			Assert.Equal(2, model.GetStarsWon());
			// ClothesCollected turns true only with the last entry of CashPerClothes.
			Assert.False(model.ClothesCollected);

			model.ItemCollected();
			Assert.True(model.ClothesCollected);
			Assert.Equal(1000, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());
		}
	}
}
