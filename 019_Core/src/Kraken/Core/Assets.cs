namespace Kraken.Core
{
	public static partial class Settings
	{
		/// <summary>
		/// Settings relating to the Asset Management of the Game
		/// </summary>
		public static class Assets
		{
			/// <summary>
			/// The Extension that is used to define a packages files
			/// </summary>
			public const string PACK_DEFINITION_EXTENTION = ".PackDat";
			/// <summary>
			/// The Extension of the primary graphics file type
			/// </summary>
			public const string GRAPHICS_PRIMARY_EXTENSION = ".png";
			/// <summary>
			/// The expected name of the Content folder
			/// </summary>
			public const string CONTENT_FOLDER_NAME = "Content";
			/// <summary>
			/// When true out debug spam about asset loading
			/// </summary>
			public const bool DEBUG_LOG_VERBOSE = false;
		}
	}
}
