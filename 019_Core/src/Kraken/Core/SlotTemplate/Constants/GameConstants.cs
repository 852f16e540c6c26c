/*
 * Holds static settings for the whole process: build flags set by ConstantInit and game names and
 * jackpot total set by GameInit, the only ways to change them since every setter is private.
 * Before either call, PublicBuild is true and JackpotTotal is a Currency built from -1.
 */
using Kraken.Core.Platform;

namespace Kraken.Core.SlotTemplate.Constants
{
	public class GameConstants
	{
		static internal bool EnableDebugging { get; private set; }
		/// <summary>
		/// True only when debugging is off and the build is public, so with the defaults (false,
		/// true) it is true.
		/// </summary>
		static public bool ProductionBuild => !EnableDebugging && PublicBuild;
		static internal bool PublicBuild { get; private set; } = true;
		static internal bool ForcerOverride { get; private set; }
		static internal bool IsSingleGameMode { get; private set; }
		public static string IdleStateName { get; private set; }
		public static string StartButtonName { get; private set; }
		public static Currency JackpotTotal { get; private set; } = new Currency(-1);
		
		public static void ConstantInit(bool enableDebugging, bool publicBuild, bool forceOverride, bool isSingleGameMode)
		{
			EnableDebugging = enableDebugging;
			PublicBuild = publicBuild;
			ForcerOverride = forceOverride;
			IsSingleGameMode = isSingleGameMode;
		}

		
		public static void GameInit(string idleStateName, string startButtonName, Currency jackpotTotal)
		{
			IdleStateName = idleStateName;
			StartButtonName = startButtonName;
			JackpotTotal = jackpotTotal;
		}
	}
}
