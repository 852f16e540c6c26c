/*
 * Feeds HF01Model the server's heist XML and a 900 win, then plays three parcel sequences. It
 * checks the pay for each sequence, the stars, and which stage's sequence comes next.
 */
using HF01;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF01Tests
	{
		[Fact]
		public void PostOfficePlaysTheServerSequencesAndPaysPerRepeatedSequence()
		{
			var model = new HF01Model();
			model.ParseData("<Heist><Attempts>3</Attempts><ParcelsToHighlight><Stage>1,4,2,7</Stage><Stage>3,0,5,2,6</Stage><Stage>7,1,3,0,4,5</Stage></ParcelsToHighlight><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 900);

			Assert.Equal(3, model.MaxAttempts);
			// A 900 win over the three stages pays 300 for each successful sequence.
			Assert.Equal(300, model.ParcelValue);
			Assert.Equal(new[] { 1, 4, 2, 7 }, model.GetSequence());
			Assert.Equal(0, model.GetStarsWon());

			model.SequenceStarted();
			model.SequenceComplete(true);
			model.EndOfSequence();
			Assert.Equal(300, model.CurrentWin);
			Assert.Equal(1, model.GetStarsWon());
			Assert.Equal(new[] { 3, 0, 5, 2, 6 }, model.GetSequence());

			model.SequenceStarted();
			// A failed sequence pays nothing, uses up one attempt (3 down to 2) and repeats the
			// same stage's sequence.
			model.SequenceComplete(false);
			model.EndOfSequence();
			Assert.Equal(300, model.CurrentWin);
			Assert.Equal(2, model.CurrentAttempts);
			Assert.Equal(new[] { 3, 0, 5, 2, 6 }, model.GetSequence());

			model.SequenceStarted();
			model.SequenceComplete(true);
			// 600 of 900 is 0.67, which passes the 0.6 two-star threshold; 300 of 900 earned only
			// one star.
			Assert.Equal(600, model.CurrentWin);
			Assert.Equal(2, model.GetStarsWon());
		}
	}
}
