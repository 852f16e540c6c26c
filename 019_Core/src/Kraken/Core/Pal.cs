namespace Kraken.Core
{
	public static partial class Settings
	{
		/// <summary>
		/// Settings for the Pal Service
		/// </summary>
		public static class Pal
		{
			#region Properties

			/// <summary>
			/// When true logs messages when the Pal Service is doing its thing.
			/// </summary>
			public static bool DebugLogVerbose = false;
			
			#endregion
		}
	}
}
