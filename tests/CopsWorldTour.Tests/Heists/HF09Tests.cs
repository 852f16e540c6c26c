using HF09;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF09Tests
	{
		[Fact]
		public void TownHallStartsWithTheFullWinAndLosesCashOnEveryMiss()
		{
			var model = new HF09Model();
			model.ParseData("<Heist><HookAttempts>3</HookAttempts><EscapeTime>12.5</EscapeTime><PullStrength>60</PullStrength><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			Assert.Equal(3, model.Stage1MaxAttempts);
			// The one HookAttempts value sets the attempts of both stage 1 and stage 3.
			Assert.Equal(3, model.Stage3MaxAttempts);
			Assert.Equal(12.5f, model.Stage2DurationSeconds);
			Assert.Equal(60, model.Stage2HelicopterPresses);
			Assert.Equal(1000, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());

			model.Stage1HookAttempt();
			// A miss takes a quarter of the win still held: 1000 drops to 750.
			Assert.Equal(250, model.Stage1HookMissed());
			Assert.Equal(1, model.Stage1CurrentAttempts);
			Assert.Equal(750, model.CurrentWin);
			Assert.Equal(2, model.GetStarsWon());

			model.Stage3StatueAttempt();
			// A quarter of 750 is 187.5, and 187 is taken, leaving 563.
			Assert.Equal(187, model.Stage3StatueMissed());
			Assert.Equal(563, model.CurrentWin);
			// 563 of 1000 is below 0.6: one star.
			Assert.Equal(1, model.GetStarsWon());

			model.FailStage2();
			Assert.True(model.IsStage2Failed);
			// A failed stage 2 gives no stars, whatever cash is left.
			Assert.Equal(0, model.GetStarsWon());
		}
	}
}
