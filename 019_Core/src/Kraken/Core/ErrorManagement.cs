namespace Kraken.Core
{
	/// <summary>
	/// A collection of settings specifying what errors appear in which Configurations
	/// </summary>
	public static partial class Settings
	{
		/// <summary>
		/// Settings specifying what errors appear in which Configurations
		/// </summary>
		public static class ErrorManagement
		{
			#region bools

			/// <summary>
			/// When true debug logs are run as Debug type errors
			/// </summary>
			public static bool LogDebug = false;

			/// <summary>
			/// When true debug logs are run as Notice type errors
			/// </summary>
			public static bool LogNotice = false;

			#endregion
		}
	}
}
