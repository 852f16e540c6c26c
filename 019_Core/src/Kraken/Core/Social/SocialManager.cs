/*
 * Static hub for achievements and leaderboards. StaticInit defines the award event and, if a
 * handler type is configured, creates and initialises a SocialHandler; leaderboard and display
 * calls forward to it and do nothing without one. A game sets the achievement list, loads saved
 * progress, registers group names once, then assigns achievements to groups. Increments, sets and
 * resets go through here, so each change is checked against the list, reported to the handler as a
 * percentage, raised as an award event on reaching the target, and saved to engine data.
 * GameRoundStart and GameRoundEnd both replace the per-round information that achievement
 * conditions inspect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Events;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.GameModel.Wins;
using Kraken.Core.Platform;
using Kraken.Core.Social.Achievements;
using Sbatman.Serialize;

namespace Kraken.Core.Social
{
	public static class SocialManager
	{
		/// <summary>
		/// Thrown when an achievement is not in the list given to SetAchievementList; the message
		/// is the achievement's ToString.
		/// </summary>
		public class UnknownAchievementException : Exception
		{
			public UnknownAchievementException(string msg = "") : base(msg)
			{
			}
		}

		public class AchievementsAlreadyRegisteredException : Exception
		{
			public AchievementsAlreadyRegisteredException(string msg = "") : base(msg)
			{

			}
		}

		public class AchievementGroupDoesNotExist : Exception
		{
			public AchievementGroupDoesNotExist(string msg = "") : base(msg)
			{
			}
		}

		public class AchievementGroupAlreadyRegistered : Exception
		{
			public AchievementGroupAlreadyRegistered(string msg = "You have already registered your achievement groups, you cannot do it again") : base(msg)
			{

			}
		}

		/// <summary>
		/// Collects what happened in the current round (wins, amounts, features, win thresholds) so
		/// achievement conditions can test it.
		/// </summary>
		public class GameRoundInformation
		{
			private List<BaseWin> _AwardedWins = new List<BaseWin>();
			private readonly List<char?> _FeaturesWon = new List<char?>();
			private List<BaseWin> _PrevSetOfAwardedWins = new List<BaseWin>();
			private Currency _RunningWonTotal;
			private Currency _LastSingleWon;
			private char? _CurrentFeatureWon;

			public void AddWins(List<BaseWin> awardedWins)
			{
				// Keeps the latest batch alongside the cumulative list, e.g. batches of 2 then 3
				// wins give 5 in CurrentAllAwardedWins and 3 in LastSetOfWinsAwarded.
				_PrevSetOfAwardedWins = awardedWins;
				_AwardedWins.AddRange(awardedWins);
			}

			/// <summary>
			/// Both properties return new lists built with ToList, so callers adding or removing
			/// items do not change the stored ones.
			/// </summary>
			public List<BaseWin> CurrentAllAwardedWins => _AwardedWins.ToList();
			public List<BaseWin> LastSetOfWinsAwarded => _PrevSetOfAwardedWins.ToList();
			public void AddWinValue(Currency winValue)
			{
				// The running total accumulates every amount, while the last-single value keeps
				// only the most recent one.
				_RunningWonTotal += winValue;
				_LastSingleWon = winValue;
			}

			public Currency CurrentRunningWinTotal => _RunningWonTotal;

			public Currency LastAmountWonAtOnce => _LastSingleWon;

			public void AddFeatureWon(char? featureStatValue)
			{
				_FeaturesWon.Add(featureStatValue);
				_CurrentFeatureWon = featureStatValue;
			}

			/// <summary>
			/// Unlike the win lists, this returns the live list.
			/// </summary>
			public List<char?> CurrentFeaturesWonInGameRound => _FeaturesWon;
			public char? CurrentFeatureWon => _CurrentFeatureWon;

			/// <summary>
			/// Each threshold stays at -1 until a caller sets it for the round.
			/// </summary>
			public long CurrentBigWinThreshold { get; set; } = -1;
			public long CurrentSuperWinThreshold { get; set; } = -1;
			public long CurrentMegaWinThreshold { get; set; } = -1;

			public void Clear()
			{
				_AwardedWins.Clear();
				_PrevSetOfAwardedWins.Clear();
				_RunningWonTotal = new Currency(0);
				_LastSingleWon = new Currency(0);
				_FeaturesWon.Clear();
				_AwardedWins = null;
			}
		}

		/// <summary>
		/// Null until GameRoundStart or GameRoundEnd first runs; until then, achievement conditions
		/// receive null.
		/// </summary>
		public static GameRoundInformation CurrentGameRoundInformation { get; private set; }

		public static List<Achievement> Achievements => _Achievements;

		public static void SetAchievementList(List<Achievement> achievements)
		{
			_Achievements = achievements;
		}

		/// <summary>
		/// Maps each registered group name to its achievements; filled by RegisterAchievementGroups
		/// and AddAchievementToGroup.
		/// </summary>
		private static readonly Dictionary<string, List<Achievement>> _GroupedAchievements = new Dictionary<string, List<Achievement>>();
		private static List<Achievement> _Achievements;
		private static string[] _AchievementGroups;
		private static SocialHandler _SocialHandler;
		internal static void StaticInit()
		{
			// The event is defined even without a handler type, so AwardAchievement can still
			// trigger it.
			EventsService.DefineEvent(Events.Defined.Social.AchievementAwarded, EventsService.EventType.ENGINE);
			if (SystemTypes.SocialHandler == null) return;
			_SocialHandler = (SocialHandler) Activator.CreateInstance(SystemTypes.SocialHandler);
			_SocialHandler.Init();
		}

		internal static void StaticDispose()
		{
			// Progress is saved before the list is cleared, since Save writes from _Achievements.
			Save();
			EventsService.UnDefineEvent(Events.Defined.Social.AchievementAwarded);
			_Achievements?.Clear();
			_SocialHandler?.Dispose();
		}

		private static void Save()
		{
			if (_Achievements == null) return;
			var packet = new Packet(5625, 128);
			// size
			packet.Add(_Achievements.Count);
			// The layout is the count followed by an (iOS id, current value) pair per achievement,
			// e.g. [2, idA, vA, idB, vB]. LoadAchievements and Achievement.OnLoad depend on this
			// order.
			foreach (var achievement in _Achievements)
			{
				achievement.OnSave(packet);
			}
			DataManager.SetEngineValue("Achievements", packet.Copy());
			packet.Dispose();
		}

		internal static void LoadAchievements()
		{
			// SetAchievementList must run first, because saved entries are matched against that
			// list.
			if (_Achievements == null)
				throw new NullReferenceException("No Achievement list has been defined, please define an AchievementList to the SocialManager before calling LoadAchievements");
			try
			{
				const int skipVal = 2;
				var loadedPacket = (Packet) DataManager.GetEngineValue("Achievements");
				// With no saved data, every achievement keeps its constructed value.
				if (loadedPacket == null) return;
				var packetObjs = loadedPacket.GetObjects();
				var achievementCount = (int)packetObjs[0];
				for (var i = 0; i < achievementCount; i ++)
				{
					// Slot 0 is the count, so achievement i has its id at 2i+1. For i = 1 that is
					// slot 3, and OnLoad reads the value from slot 4.
					var iOsId = (string) packetObjs[i * skipVal + 1];
					// Entries whose iOS id matches no current achievement are skipped; if ids
					// repeat, only the first match receives the value.
					var achievement = _Achievements.FirstOrDefault(a => a.IosId.Equals(iOsId));
					achievement?.OnLoad(packetObjs, i * skipVal);
				}
			}
			catch (Exception ex)
			{
				// A read or cast failure is logged and stops loading; entries already applied keep
				// their loaded values.
				Logger.Log(Logger.LogType.ERROR,"Loading achievements failed");
				Logger.Log(Logger.LogType.ERROR, ex);
			}
		}

		public static void RegisterAchievementGroups(string[] achievementGroups)
		{
			// Groups can be registered once per process; a second call throws even with the same
			// names, and a duplicate name within the array makes Dictionary.Add throw.
			if (_AchievementGroups != null)
				throw new AchievementGroupAlreadyRegistered();
			_AchievementGroups = achievementGroups;
			foreach (var achievementGroup in _AchievementGroups)
			{
				_GroupedAchievements.Add(achievementGroup, new List<Achievement>());
			}
		}

		public static void RegisterAchievement(Achievement achievement)
		{
			// The achievement must already be in the list. One with no groups is accepted but
			// joins none, and registering it twice puts it in each group twice, so group
			// increments then apply twice.
			if (!_Achievements.Contains(achievement))
				throw new UnknownAchievementException(achievement.ToString());
			if (achievement.AssignedAchievementGroups == null)
				return;
			foreach (var assignedAchievementGroup in achievement.AssignedAchievementGroups)
			{
				AddAchievementToGroup(assignedAchievementGroup, achievement);
			}
		}

		private static void AddAchievementToGroup(string groupName, Achievement achievement)
		{
			// The group check runs first, so an unregistered group is reported even for an unknown
			// achievement.
			if(_AchievementGroups == null || !_AchievementGroups.Contains(groupName))
				throw new AchievementGroupDoesNotExist(groupName);
			if (!_Achievements.Contains(achievement))
				throw new UnknownAchievementException(achievement.ToString());
			_GroupedAchievements[groupName].Add(achievement);
		}

		public static void GameRoundStart()
		{
			// The previous round's data is cleared and a fresh object replaces it; GameRoundEnd
			// does the same.
			CurrentGameRoundInformation?.Clear();
			CurrentGameRoundInformation = new GameRoundInformation();
		}

		public static void GameRoundEnd()
		{
			CurrentGameRoundInformation?.Clear();
			CurrentGameRoundInformation = new GameRoundInformation();
		}

		public static void IncrementAchievementProgress(Achievement achievement, double value = 1)
		{
			if (!_Achievements.Contains(achievement))
				throw new UnknownAchievementException(achievement.ToString());
			// The per-round condition is evaluated before Achieved. The achievement is left
			// unchanged if the condition rejects the round or the achievement is already complete.
			if(!achievement.ConditionalIncrementProgress(CurrentGameRoundInformation) || achievement.Achieved)
				return;
			achievement.IncrementProgress(value);
			// The percentage is current over target times 100, e.g. 3 of 10 reports 30.
			_SocialHandler?.UpdateAchievementProgress(achievement, (float)(achievement.CurrentValue / achievement.TargetValue) * 100);
			if (!achievement.Achieved)
				return;
			_SocialHandler?.AwardAchievement(achievement, 100);
			AwardAchievement(achievement);
			// MarkAsAchieved pins the value to the target, so an overshoot such as 12 of 10 is
			// stored as 10. Only completion saves here; plain increments stay in memory until the
			// next save.
			achievement.MarkAsAchieved();
			Save();
		}

		public static void IncrementAchievementGroupProgress(string achievementGroup, double value = 1)
		{
			// RegisterAchievementGroups must have run first.
			if (!_AchievementGroups.Contains(achievementGroup))
				throw new AchievementGroupDoesNotExist(achievementGroup);
			foreach (var achievement in _GroupedAchievements[achievementGroup])
			{
				IncrementAchievementProgress(achievement, value);
			}
		}

		public static void SetAchievementProgress(Achievement achievement, double newValue)
		{
			// Without a handler this returns before any checks, so progress is not changed.
			if (_SocialHandler == null) return;
			if (!_Achievements.Contains(achievement))
				throw new UnknownAchievementException(achievement.ToString());
			if (achievement.Achieved)
				return;
			// The value is clamped to the target, e.g. 15 against a target of 10 becomes 10, which
			// then counts as achieved.
			newValue = newValue > achievement.TargetValue ? achievement.TargetValue : newValue;
			achievement.SetCurrentProgressValue(newValue);
			_SocialHandler.UpdateAchievementProgress(achievement, (float)(achievement.CurrentValue / achievement.TargetValue) * 100);
			if (achievement.Achieved)
			{
				_SocialHandler.AwardAchievement(achievement, 100);
				AwardAchievement(achievement);
				achievement.MarkAsAchieved();
			}
			// This saves even when the target is not reached, unlike IncrementAchievementProgress.
			Save();
		}

		internal static void AwardAchievement(Achievement achievement)
		{
			// The event payload is the achievement followed by its target value.
			var achievementData = new List<object>
			{
				achievement,
				achievement.TargetValue
			};
			EventsService.TriggerEvent(Events.Defined.Social.AchievementAwarded, achievementData.ToArray());
		}

		public static void ResetProgress(Achievement achievement)
		{
			if (!_Achievements.Contains(achievement))
				throw new UnknownAchievementException(achievement.ToString());

			// Completed achievements keep their progress, and the save happens either way. A
			// ChainingAchievement skips its reset if it was incremented since its last reset.
			if (!achievement.Achieved)
				achievement.ResetProgress();
			Save();
		}

		public static void ResetGroupProgress(string achievementGroup)
		{
			// RegisterAchievementGroups must have run first.
			if (!_AchievementGroups.Contains(achievementGroup))
				throw new AchievementGroupDoesNotExist(achievementGroup);

			foreach (var achievement in _GroupedAchievements[achievementGroup])
			{
				ResetProgress(achievement);
			}
		}

		public static void LoginFacebook(string appId, List<string> permissions, Action onLogin)
		{
			_SocialHandler?.LoginFacebook(appId, permissions, onLogin);
		}

		public static void ResetAll()
		{
			foreach (var achievement in _Achievements)
			{
				// Each achievement's own ResetProgress decides the outcome, so completed ones keep
				// their value.
				achievement.ResetProgress();
			}
			Save();
		}

		public static void ConnectToClient()
		{
			// This and the remaining forwarding calls do nothing when no handler was created.
			_SocialHandler?.ConnectToService();
		}

		public static void ShowPlatformAchievements()
		{
			_SocialHandler?.ShowAchievements();
		}

		public static void ShowPlatformLeaderboards()
		{
			_SocialHandler?.ShowLeaderboards();
		}

		public static void ShowPlatformLeaderboard(string androidId, string iOsId)
		{
			_SocialHandler?.ShowLeaderboard(androidId, iOsId);
		}

		public static void GetLeaderboardEntrys(string androidBoardId, string iOsId, Action<LeaderBoardEntry[]> action, int numEntries)
		{
			_SocialHandler?.GetLeaderboardEntries(androidBoardId, iOsId, action, numEntries);
		}

		public static void SetLeaderboardProgress(string androidId, string iOsId, long score)
		{
			_SocialHandler?.SetLeaderboardProgress(androidId, iOsId, score);
		}
	}
}
