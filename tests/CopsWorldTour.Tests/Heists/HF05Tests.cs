/*
 * Plays the hotel heist model through two locker sequences with a 1000 win, checking the pay per
 * success, the stars, and the next stage's sequence.
 */
using HF05;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF05Tests
	{
		[Fact]
		public void HotelPlaysTheServerLockerSequencesAndPaysPerSuccess()
		{
			var model = new HF05Model();
			model.ParseData("<Heist><Attempts>2</Attempts><LockersToHighlight><Stage>2,1,5,0</Stage><Stage>4,3,1,5,2</Stage></LockersToHighlight><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			Assert.Equal(2, model.MaxAttempts);
			Assert.Equal(new[] { 2, 1, 5, 0 }, model.GetSequence());

			model.SequenceStarted();
			model.SequenceComplete(true);
			model.EndOfSequence();
			// 1000 over the two stages pays 500 per success; 500 earns one star and 1000 earns
			// three.
			Assert.Equal(500, model.CurrentWin);
			Assert.Equal(1, model.GetStarsWon());
			Assert.Equal(new[] { 4, 3, 1, 5, 2 }, model.GetSequence());

			model.SequenceStarted();
			model.SequenceComplete(true);
			Assert.Equal(1000, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());
		}
	}
}
