/*
 * Checks that HF08Model reads the tram heist's timer and counts, and pays each swag item the next
 * cash value from its tier's server list.
 */
using HF08;
using HF08.Stage2.Data;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF08Tests
	{
		[Fact]
		public void TramPaysEachSwagItemTheServerCashOfItsTier()
		{
			var model = new HF08Model();
			model.ParseData("<Heist><Timer>25</Timer><HitsRequired>40</HitsRequired><LowTierSwagItems>3</LowTierSwagItems><HighTierSwagItems>2</HighTierSwagItems><LowCash>100,120,80</LowCash><HighCash>300,400</HighCash><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			Assert.Equal(25, model.Timer);
			Assert.Equal(40, model.HitsRequired);
			Assert.Equal(3, model.LowTierSwagItems);
			Assert.Equal(2, model.HighTierSwagItems);

			// Each tier's values are used in list order, so LOW gives 100 now and 120 once one LOW
			// item has been collected.
			Assert.Equal(100, model.GetNextItemValue(TramHeistData.ValueTier.LOW));
			model.ItemCollected(TramHeistData.ValueTier.LOW);
			Assert.Equal(120, model.GetNextItemValue(TramHeistData.ValueTier.LOW));
			Assert.Equal(300, model.GetNextItemValue(TramHeistData.ValueTier.HIGH));
			model.ItemCollected(TramHeistData.ValueTier.HIGH);
			// The win of 400 is 100 from the low item plus 300 from the high item; 400 of 1000
			// gives one star.
			Assert.Equal(400, model.CurrentWin);
			Assert.Equal(1, model.GetStarsWon());

			model.ItemCollected(TramHeistData.ValueTier.HIGH);
			// The second high item adds 400, making 800, which passes 0.6 for two stars.
			Assert.Equal(800, model.CurrentWin);
			Assert.Equal(2, model.GetStarsWon());

			model.ItemCollected(TramHeistData.ValueTier.LOW);
			model.ItemCollected(TramHeistData.ValueTier.LOW);
			// The last two low items add 120 and 80, reaching the full 1000 and three stars.
			Assert.Equal(1000, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());
		}
	}
}
