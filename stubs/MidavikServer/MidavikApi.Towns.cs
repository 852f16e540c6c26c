// Stand-in for the Midavik server's high-roller check (users.confirmhighroller): the player's credit and level against the data's threshold.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MidavikServer
{
	public sealed partial class MidavikApi
	{
		/// <summary>
		///     A player whose credit reaches the threshold's ThresholdValue and whose level reaches its FirstHighRollerLevel is a
		///     high roller, and the high-roller towns open to it (users.requesttowntravel then takes it there).
		/// </summary>
		private JToken ConfirmHighRoller(Player player)
		{
			bool highRoller = player.C1 >= _Data.HighRollerThreshold["ThresholdValue"] && player.Level >= _Data.HighRollerThreshold["FirstHighRollerLevel"];
			if (highRoller)
			{
				foreach (GameData.Town town in _Data.Towns.Where(t => t.Type == "HighRoller" && !player.UnlockedTowns.Contains(t.ID)))
				{
					player.UnlockedTowns.Add(town.ID);
				}
			}
			return new JObject { ["HighRoller"] = highRoller };
		}
	}
}
