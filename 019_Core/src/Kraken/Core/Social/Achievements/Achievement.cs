/*
 * Tracks one achievement's numeric progress from an initial value toward a target. It also carries
 * iOS and Android ids, group names and a per-round condition that SocialManager checks before each
 * increment. Progress counts as achieved once the current value reaches the target. OnSave writes
 * the iOS id and current value as a pair, and OnLoad reads that pair back from a flat object
 * array.
 */
using System;
using Kraken.Core.Interfaces;

namespace Kraken.Core.Social.Achievements
{
	public class Achievement : Object, INameable
	{
		public double TargetValue { get; }

		/// <summary>
		/// The comparison uses &gt;=, so overshoot also counts, e.g. 12 against a target of 10.
		/// </summary>
		public bool Achieved => CurrentValue >= TargetValue;

		public virtual void ResetProgress()
		{
			// Achieved progress is kept; only unfinished achievements fall back to InitialValue,
			// unlike ForcedReset.
			if (Achieved) return;
			CurrentValue = InitialValue;
		}

		public double InitialValue { get; }

		public double CurrentValue { get; private set; }

		public void SetCurrentProgressValue(double newValue)
		{
			CurrentValue = newValue;
		}

		public void MarkAsAchieved()
		{
			CurrentValue = TargetValue;
		}

		public string IosId { get; }
		public string AndroidId { get; }

		public string[] AssignedAchievementGroups { get; }

		public Func<SocialManager.GameRoundInformation, bool> ConditionalIncrementProgress { get; }

		private bool DefaultValidateAchievement(SocialManager.GameRoundInformation gameRoundInfo) 
		{
			return true;
		}

		public Achievement(string iosId, string androidId, string name, double targetValue, string[] achievementGroups = null, Func<SocialManager.GameRoundInformation, bool> conditionalIncrementProgress = null, double intialValue = 0)
		{
			IosId = iosId;
			AndroidId = androidId;
			Name = name;

			InitialValue = intialValue;
			CurrentValue = InitialValue;

			TargetValue = targetValue;
			AssignedAchievementGroups = achievementGroups;
			// With no condition supplied, every round qualifies.
			ConditionalIncrementProgress = conditionalIncrementProgress ?? DefaultValidateAchievement;
		}

		public string Name { get; set; }

		public void ForcedReset()
		{
			CurrentValue = InitialValue;
		}

		public virtual void IncrementProgress(double value = 1)
		{
			CurrentValue += value;
		}

		public virtual void OnSave(Sbatman.Serialize.Packet packet)
		{
			packet.Add(IosId);
			packet.Add(CurrentValue);
		}

		public virtual void OnLoad(object[] packetObjects, int index)
		{
			// index points just before this achievement's saved pair, so index+1 holds its id and
			// index+2 its value. For example, the second achievement gets index 2 and reads its
			// value from slot 4.
			var saveValue = (double) packetObjects[index + 2];
			SetCurrentProgressValue(saveValue);
		}

		public override void Dispose()
		{
			_Disposed = true;
		}
	}
}
