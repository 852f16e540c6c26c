// Stand-in for the Midavik server's free credit wheel (users.claimfreecredit): the spin's win, the player's timer and super-wheel count.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace MidavikServer
{
	public sealed partial class MidavikApi
	{
		private const int WheelCreditType = 2;

		/// <summary>
		///     Spins the player's next wheel (standard or super) once its timer has run out: a segment at random on each ring,
		///     an arrow (a value of 0 or less) going on to the next ring; the segment's multiplier times the wheel's multiplier
		///     is added to the credit, the timer restarts and the spin counts towards the super wheel. Any other claim fails.
		/// </summary>
		private JToken ClaimFreeCredit(Player player, int type)
		{
			long now = Now;
			bool success = type == WheelCreditType && player.NextFreeCredit <= now;
			long multiplier = 0;
			if (success)
			{
				bool super = player.NextFreeCreditWheelSuper;
				foreach (List<long> ring in super ? _Data.FreeCreditWheels.SuperWheel : _Data.FreeCreditWheels.StandardWheel)
				{
					multiplier = ring[_Random.Next(ring.Count)];
					if (multiplier > 0)
					{
						break;
					}
				}
				player.C1 += multiplier * (super ? _Data.FreeCreditWheels.SuperMultiplier : _Data.FreeCreditWheels.Multiplier);
				player.NextFreeCredit = now + _Data.FreeCreditWheelTimer.IntervalSeconds * 1000;
				player.FreeCreditWheelsClaimed++;
				player.NextFreeCreditWheelSuper = (player.FreeCreditWheelsClaimed + 1) % _Data.FreeCreditWheelTimer.SpinsToSuperWheel == 0;
			}
			return new JObject
			{
				["ServerTime"] = now,
				["DidSucceed"] = success,
				["TypeClaimed"] = type,
				["Multiplier"] = multiplier,
				["CurrentCredit"] = Credit(player),
				["CurrentFreeCreditTimers"] = FreeCreditTimers(player),
				["ProgressionData"] = Progression(player)
			};
		}
	}
}
