using System.Collections.Generic;
using Core.Data.Server.FreeCredit;
using CreditWheel.Data;
using Xunit;

namespace CopsWorldTour.Tests.Lobby
{
	public class CreditWheelTests
	{
		[Fact]
		public void TheWheelAdvancesPastARingWithoutTheWonMultiplierAndLandsOnItInTheNext()
		{
			var model = new CreditWheelModel();
			model.SetData(new List<List<WheelSegmentData>>
			{
				new List<WheelSegmentData> { new WheelSegmentData(WheelSegmentType.MULTIPLIER, 2), new WheelSegmentData(WheelSegmentType.ARROW, -1), new WheelSegmentData(WheelSegmentType.MULTIPLIER, 3) },
				new List<WheelSegmentData> { new WheelSegmentData(WheelSegmentType.MULTIPLIER, 5), new WheelSegmentData(WheelSegmentType.MULTIPLIER, 10) }
			}, 1500);

			model.SetWinnings(10);
			model.CalculateTargetSegments();

			// Ring 0 holds no ×10, so the wheel stops on its ARROW at index 1 and moves to ring 1,
			// where ×10 is also at index 1.
			Assert.Equal(new[] { 1, 1 }, model.TargetSegments);
			Assert.Equal(10, model.SegmentData[1][model.TargetSegments[1]].Amount);
			Assert.Equal(10, model.TargetMultiplier);
			// 1500 × 10 = 15000.
			Assert.Equal(15000, model.TotalWon);
		}
	}
}
