namespace Kraken.Core
{
	public static partial class Settings
	{
		/// <summary>
		/// Settings for the Layout settings and functionality
		/// </summary>
		public static class Layout
		{
			/// <summary>
			/// The base Z of the debug sprites
			/// </summary>
			public const int Z_OF_CONTAINER_DEBUG_SPRITES_BASE = 6000;
			/// <summary>
			/// The percentage variance that colours will be more than the base colour
			/// </summary>
			public const float DEBUG_COLOUR_VARIANCE = 0.6f;
			/// <summary>
			/// The alpha of the debug sprites colours. 
			/// </summary>
			public const float DEBUG_COLOUR_ALPHA = 0.4f;
		}
	}
}
