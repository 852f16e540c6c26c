/*
 * Contract for a platform social service. SocialManager creates it from SystemTypes.SocialHandler
 * and forwards calls to it: setup and teardown, connecting, showing achievement and leaderboard
 * screens, posting scores, fetching entries through a callback, reporting achievement progress and
 * a Facebook login.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Social.Achievements;

namespace Kraken.Core.Social
{
	[UsefulThings.Preserve(AllMembers = true)]
	public abstract class SocialHandler
	{
		public abstract void Init();
		public abstract void Dispose();
		public abstract void ShowLeaderboards();
		public abstract void ShowLeaderboard(string androidId, string iOsId);
		public abstract void ShowAchievements();
		public abstract void ConnectToService();
		public abstract void SetLeaderboardProgress(string androidId, string iOsId, long score);
		public abstract void GetLeaderboardEntries(string androidBoardId, string iOsId, Action<LeaderBoardEntry[]> action, int numEntries);
		/// <summary>
		/// percentageProgress is on a 0–100 scale; SocialManager passes 100 when awarding.
		/// </summary>
		public abstract void AwardAchievement(Achievement achievement, float percentageProgress);
		public abstract void UpdateAchievementProgress(Achievement achievement, float percentageProgress);
		public abstract void LoginFacebook(string appId, List<string> permissions, Action onLogin);
	}
}
