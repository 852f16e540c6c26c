namespace Kraken.Core
{
	public static partial class Settings
	{
		/// <summary>
		/// Settings for the internal mechanics of the Audio System
		/// </summary>
		public static class Audio
		{
			#region Properties

			/// <summary>
			/// When true logs messages when the Audio Service is doing its thing.
			/// </summary>
			public static bool DebugLogVerbose = false;

			#endregion
		}
	}
}
