/*
 * Checks that HF07Model reads the timer and each hit and cash count from the server XML, then
 * shares the 1003 win across the coin taps.
 */
using HF07;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF07Tests
	{
		[Fact]
		public void OperaHouseTakesHitsFromTheServerAndSplitsTheWinOverTheCoinTaps()
		{
			var model = new HF07Model();
			model.ParseData("<Heist><Timer>45</Timer><DoorHits>40</DoorHits><SafeHits>30</SafeHits><SafeCashHits>4</SafeCashHits><DrawerHits>20</DrawerHits><DrawerCashHits>3</DrawerCashHits><CabinetHits>15</CabinetHits><CabinetCashHits>3</CabinetCashHits><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1003);

			Assert.Equal(45f, model.HeistDuration);
			Assert.Equal(40, model.DoorSmashesRequired);
			Assert.Equal(30, model.SafeHitsRequired);
			Assert.Equal(4, model.SafeCoinsRequired);
			Assert.Equal(20, model.DrawerHitsRequired);
			Assert.Equal(3, model.DrawerCoinsRequired);
			// The XML's CabinetHits and CabinetCashHits fill the Desk properties.
			Assert.Equal(15, model.DeskHitsRequired);
			Assert.Equal(3, model.DeskCoinsRequired);

			// Ten coins (4 + 3 + 3) share 1003: 100 each, with the 3 left over added to the first
			// coin, making 101; after six coins the win is 603.
			Assert.Equal(101, model.CoinCollected(4, 0));
			for (var i = 1; i < 6; i++)
				model.CoinCollected(4, i);
			Assert.Equal(603, model.CurrentWin);
			// 603 of 1003 is just over 0.6, which gives two stars.
			Assert.Equal(2, model.GetStarsWon());

			for (var i = 6; i < 10; i++)
				Assert.Equal(100, model.CoinCollected(4, i));
			Assert.Equal(1003, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());
		}
	}
}
