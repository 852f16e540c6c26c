using HF11;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF11Tests
	{
		[Fact]
		public void F1PitStopTimesAndGearTapsComeFromTheServerAndTheMeterCashIsTheWin()
		{
			var model = new HF11Model();
			model.ParseData("<Heist><Stage1Timer>35</Stage1Timer><Stage1ExtraTimer>20</Stage1ExtraTimer><AcceleratorTaps>12,18,24,36</AcceleratorTaps><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			Assert.Equal(35f, model.Stage1Duration);
			Assert.Equal(20f, model.Stage1CashReductionDuration);
			// Each gear takes the next AcceleratorTaps entry, and the final gear is reached only
			// after the fourth change.
			foreach (var taps in new[] { 12, 18, 24, 36 })
			{
				Assert.False(model.Stage2FinalGear());
				Assert.Equal(taps, model.Stage2GearBoxTaps());
				model.GearChangeCompleted();
			}
			Assert.True(model.Stage2FinalGear());

			model.SetFinalWin(700);
			// 700 of a 1000 max win is 0.7: two stars.
			Assert.Equal(0.7, model.PercentageWon);
			Assert.Equal(2, model.GetStarsWon());
			model.SetFinalWin(1000);
			Assert.Equal(3, model.GetStarsWon());
		}
	}
}
