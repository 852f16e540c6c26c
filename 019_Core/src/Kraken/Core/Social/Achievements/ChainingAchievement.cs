using System;
using System.ComponentModel;
using Sbatman.Serialize;

namespace Kraken.Core.Social.Achievements
{
	/// <summary>
	/// Works in combination with other achievements in your the group it's assigned to
	/// For instance, if the achievement is part of the SpinsAchievement group, and it's a Chain,
	/// it will REQUIRE the achievement to have the "CancelOnXXX" group which will Cancel this achievements progress if not progressed on that same game round
	///  to be part of the line of progression towards the achievement. This means:
	///<br></br> Achievement 1: 1/3 Spins
	///<br></br>Line Plays: Game Stops
	///<br></br>Cancel Achievement Progress
	///<br></br> Achievement 1: 0/3 Spins
	///<br></br> Line Plays: Line, FG, Holds
	///<br></br> Cancel Achievement Progress Will Not happen as achievement was progressed
	/// If that achievement was then incremented again, the achievement would have to be progressed from 1/3 spins because the other achievements were not progressed in combination to it
	/// </summary>
	
	public class ChainingAchievement : Achievement
	{
		
		/// <summary>
		/// Set by every increment and cleared by every reset, so a reset only takes effect when no
		/// increment happened since the previous reset.
		/// </summary>
		protected bool _Incremented;
		public ChainingAchievement(string iosId, string androidId, string name, double targetValue, string[] achievementGroups, Func<SocialManager.GameRoundInformation, bool> conditionalIncrementProgress = null, double intialValue = 0) : base(iosId, androidId, name, targetValue, achievementGroups, conditionalIncrementProgress, intialValue)
		{
			// A null group list, or one with no name starting with "CancelOn", throws, because the
			// chain needs such a group to break it.
			if (achievementGroups == null)
				throw new WarningException(
					"A Chaining achievement should be part of a group which attempts to Cancel the achievement, otherwise it won't be attempting a chain");
			var cancelRoundFound = false;
			foreach(var group in achievementGroups)
			{
				if (@group.StartsWith("CancelOn"))
				{
					cancelRoundFound = true;
				}
			}

			if (!cancelRoundFound)
			{
				throw new WarningException(
					"A Chaining achievement should be part of a group which attempts to Cancel the achievement, otherwise it won't be attempting a chain");
			}
		}

		public override void IncrementProgress(double value = 1)
		{
			base.IncrementProgress(value);
			_Incremented = true;
		}

		public override void ResetProgress()
		{
			// E.g. at 1/3, a round with an increment reaches 2/3 and survives the reset; a round
			// without one drops back to the initial value.
			if (!_Incremented)
			{
				base.ResetProgress();
			}
			_Incremented = false;
		}
	}
}
