namespace Kraken.Core
{
	public static partial class Settings
	{
		/// <summary>
		/// Settings regarding the Game Logic
		/// </summary>
		public static class GameLogic
		{
			/// <summary>
			/// Game State Settings
			/// </summary>
			public static class GameStates
			{
				/// <summary>
				/// When true logs messages when the Game State Service is doing its thing.
				/// </summary>
				public static bool DebugLogVerbose = false;
			}

			/// <summary>
			/// Event Service Settings
			/// </summary>
			public static class EventsService
			{
				/// <summary>
				/// When true logs messages when the Event Service is doing its thing.
				/// </summary>
				public static bool DebugLogVerbose = false;
			}
		}
	}
}
