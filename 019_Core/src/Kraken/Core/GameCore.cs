namespace Kraken.Core
{
	public static partial  class Settings
	{
		/// <summary>
		/// Settings for the core operations of the game.
		/// </summary>
		public static class GameCore
		{
			/// <summary>
			/// The name of the main game thread.
			/// </summary>
			public const string MAIN_THREAD_NAME = "MainThread";

			/// <summary>
			/// The file name of the logged activities.
			/// </summary>
			public const string LOG_FILE_NAME = "Log";

			/// <summary>
			/// When set to true the logger includes thread ids in the logs details
			/// </summary>
			public const bool DEFAULT_LOGGER_THREAD_DETAILS_ENABLED = false;

			/// <summary>
			/// When set to true, the GameObjectUpdateTimeWatcher is enabled
			/// </summary>
			public const bool DEBUG_GO_UT_WATCH_ENABLED = true;

			/// <summary>
			/// The interval the GameObjectUpdateTimeWatcher will report about long running GameObjects
			/// </summary>
			public const float DEBUG_GO_UT_WATCH_MS = 2;
		}
	}
}
