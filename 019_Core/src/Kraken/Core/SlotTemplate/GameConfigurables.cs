/*
 * Process-wide static switches for autoplay, paystake, demo and tournament modes; each starts
 * false.
 */
namespace Kraken.Core.SlotTemplate
{
	public class GameConfigurables
	{
		public static bool ForcedAutoplay { get; set; }
		public static bool Paystake { get; set; }
		public static bool DesktopDemoMode { get; set; }
		public static bool DesktopTournamentMode { get; set; }
	}
}
