/*
 * Tests HF12Model's four stages on fixed XML data with a max win of 1000. Desk taps pay their
 * DeskCash entries, the dial stops on safe positions within each step's tolerance, and safe taps
 * pay SafeCash. In stage 4, each cop ram takes a share of the win.
 */
using System;
using HF12;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF12Tests
	{
		[Fact]
		public void CasinoPaysDeskAndSafeCashCracksTheDialAndLosesCashToRams()
		{
			var model = new HF12Model();
			// Desk cash of 300 and safe cash of 700 make a win of 1000. The test expects three
			// stars before the ram, and two after the ram takes 250 and leaves 750.
			model.ParseData("<Heist><DeskTaps>3</DeskTaps><DeskCash>100,100,100</DeskCash><SafeSteps>2</SafeSteps><SafeTolerances>0.4,0.2</SafeTolerances><SafeTaps>2</SafeTaps><SafeCash>350,350</SafeCash><CopRamAttempts>3</CopRamAttempts><CopRamDurations>1.5,1.2,1</CopRamDurations><AccelerateAmounts>0.2,0.2,0.25</AccelerateAmounts><RamSuccessThreshold>0.25</RamSuccessThreshold><RamInterval>2.5</RamInterval><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			for (var i = 0; i < 3; i++)
				Assert.Equal(100, model.Stage1ItemCollected());
			Assert.True(model.Stage1AllCollectionsMade());

			Assert.Equal(2, model.Stage2MaxLocks);
			var next = model.Stage2GetNextSafePosition(0);
			Assert.Equal(1, next.Item1);
			Assert.InRange(next.Item2, Math.PI / 2, Math.PI * 3 / 2);
			// An offset of 0.3 lies inside the first tolerance, 0.4, but outside the second, 0.2.
			// The same offset is expected to pass before the first success and fail after it.
			Assert.True(model.Stage2SafePositionValid(next.Item2 + 0.3, next.Item2));
			model.Stage2SuccessAttempt();
			Assert.Equal(-1, model.Stage2Direction);
			Assert.False(model.Stage2SafePositionValid(next.Item2 + 0.3, next.Item2));
			model.Stage2SuccessAttempt();
			Assert.True(model.IsStage2Completed);

			// The first safe tap's return is not checked; the second tap is expected to pay the
			// second 350.
			model.Stage3ItemCollected();
			Assert.Equal(350, model.Stage3ItemCollected());
			Assert.True(model.Stage3AllCollectionsMade());
			Assert.Equal(3, model.GetStarsWon());

			model.OnStage4Begin();
			Assert.Equal(3, model.TotalRamsToAttempt);
			Assert.Equal(1.5, model.GetRamDuration());
			Assert.Equal(0.25f, model.RamSuccessThreshold);
			Assert.Equal(2.5f, model.RamWaitTime);
			Assert.Equal(250, model.OnRamOccured());
			Assert.Equal(750, model.CurrentWin);
			Assert.Equal(2, model.GetStarsWon());
		}

		[Fact]
		public void EachCopRamTakesItsOwnShareSoAVanRammedEveryTimeKeepsOneShare()
		{
			var model = new HF12Model();
			model.ParseData("<Heist><DeskTaps>3</DeskTaps><DeskCash>100,100,102</DeskCash><SafeSteps>1</SafeSteps><SafeTolerances>0.4</SafeTolerances><SafeTaps>1</SafeTaps><SafeCash>698</SafeCash><CopRamAttempts>3</CopRamAttempts><CopRamDurations>1.5,1.2,1</CopRamDurations><AccelerateAmounts>0.2,0.2,0.25</AccelerateAmounts><RamSuccessThreshold>0.25</RamSuccessThreshold><RamInterval>2.5</RamInterval><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);
			for (var i = 0; i < 3; i++)
				model.Stage1ItemCollected();

			model.OnStage4Begin();
			// Desk cash of 302 is split over the three rams plus the one share that is kept. 302/4
			// is 75.5, so the rams take 76, 76 and 75, and the remaining 75 stays.
			Assert.Equal(new long[] { 76, 76, 75 }, new[] { model.OnRamOccured(), model.OnRamOccured(), model.OnRamOccured() });
			Assert.Equal(75, model.CurrentWin);
		}
	}
}
