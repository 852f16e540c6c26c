// Stand-in for the Midavik server's heist calls (games.playheist, games.claimheistvoucher): keys spent, heist instances and their win vouchers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace MidavikServer
{
	public sealed partial class MidavikApi
	{
		/// <summary>
		///     Plays a heist: spends its key cost (refused when the keys are short), counts the play, and answers the instance
		///     (the model XML the heist's HeistReaders parser reads, with TutorialActive on the first play) and a win voucher.
		/// </summary>
		private JToken PlayHeist(Player player, string heistId)
		{
			GameData.Town town = _Data.Towns.First(t => t.Heists.Any(h => h.ID == heistId));
			int index = town.Heists.FindIndex(h => h.ID == heistId);
			Player.TownProgress progress = player.Progress(town);
			GameData.HeistModel model = _Data.HeistModels.GetValueOrDefault(heistId);
			bool success = model != null && player.C2 >= town.Heists[index].UnlockCost;
			JObject instance = new JObject { ["SkillWin"] = 0, ["CustomData"] = new JArray() };
			string voucher = null;
			if (success)
			{
				player.C2 -= town.Heists[index].UnlockCost;
				instance = HeistInstance(model, progress.HeistsCounts[index] == 0);
				Console.WriteLine($"playheist {heistId}: {instance["CustomData"][0]}");
				progress.HeistsCounts[index]++;
				voucher = Guid.NewGuid().ToString();
				player.HeistVouchers[voucher] = model.MaxWin;
			}
			return new JObject
			{
				["ServerTime"] = Now,
				["Successful"] = success,
				["FailureReason"] = success ? null : "Not enough keys",
				["Instance"] = instance,
				["SkillWinVoucherID"] = voucher,
				["PostGameUserCredit"] = Credit(player),
				["TownProgressionData"] = TownProgression(player, town),
				["UserProgressionData"] = Progression(player)
			};
		}

		private JObject HeistInstance(GameData.HeistModel model, bool tutorialActive)
		{
			XElement xml = new XElement("Heist", model.Values.Select(v => new XElement(v.Key, v.Value)));
			foreach (KeyValuePair<string, GameData.RandomSequence> sequences in model.RandomSequences)
			{
				// the id a sequence ends on is left out of the later ones (HF01 blows up the parcel a repeated sequence ends on)
				List<int> ids = Enumerable.Range(0, sequences.Value.Choices).ToList();
				XElement stages = new XElement(sequences.Key);
				foreach (int length in sequences.Value.Lengths)
				{
					List<int> sequence = Enumerable.Range(0, length).Select(i => ids[_Random.Next(ids.Count)]).ToList();
					ids.Remove(sequence[length - 1]);
					stages.Add(new XElement("Stage", string.Join(",", sequence)));
				}
				xml.Add(stages);
			}
			xml.Add(new XElement("TwoStarThreshold", model.TwoStarThreshold.ToString(CultureInfo.InvariantCulture)));
			xml.Add(new XElement("TutorialActive", tutorialActive));
			return new JObject
			{
				["SkillWin"] = model.MaxWin,
				["TwoStarThreshold"] = model.TwoStarThreshold,
				["CustomData"] = new JArray(xml.ToString(SaveOptions.DisableFormatting))
			};
		}

		/// <summary>Claims a heist win voucher once: adds the claimed amount, capped by the play's max win, to the credit.</summary>
		private JToken ClaimHeistVoucher(Player player, string voucher, string claimedAmount)
		{
			bool success = player.HeistVouchers.TryGetValue(voucher ?? "", out long maxWin);
			if (success)
			{
				player.C1 += Math.Min(Math.Max(0, long.Parse(claimedAmount ?? "0", CultureInfo.InvariantCulture)), maxWin);
				player.HeistVouchers.Remove(voucher);
			}
			return new JObject { ["ServerTime"] = Now, ["DidSucceed"] = success, ["PostClaimUserCredit"] = Credit(player) };
		}
	}
}
