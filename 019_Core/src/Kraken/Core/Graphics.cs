namespace Kraken.Core
{
	public static partial class Settings
	{
		/// <summary>
		/// Settings related to the way the GraphicsManager draws.
		/// </summary>
		public static class Graphics
		{
			#region Hidden Variables

			public const bool DEBUG_LOG_VERBOSE = false;
			public const bool DEBUG_TESTVBODATA = false;

			/// <summary>
			/// The max number of drawn canvases.
			/// <remarks> can't be changed after initialisation currently.</remarks>
			/// </summary>
			public const int MAX_SCREENS = 20;

			/// <summary>
			/// The max number of quads that will be drawn per draw pass.
			/// </summary>
			public const int MAXIMUM_QUADS_PER_DRAW_PASS = 15000;

			/// <summary>
			/// The time in ms that Render Times are assumed to be if no actual reported is available.
			/// </summary>
			public const float INITIAL_TARGET_RENDER_MS = 16.666666f;

			#endregion

			#region Data

			/// <summary>
			/// Maps a character to the name fragment the text printer uses. Lowercase letters and
			/// digits map to themselves. Uppercase letters get a "u" prefix, so 'A' gives "uA" and
			/// never clashes with "a". Only ASCII letters are covered by the range checks. Any
			/// character not listed, including other accented letters, returns an empty string.
			/// </summary>
			public static string TextPrinterCharToString(char c){
				if (c >= 'a' && c <= 'z'){
					return c.ToString();
				}
				if (c >= 'A' && c <= 'Z'){
					return "u" + c;
				}
				if (c >= '0' && c <= '9'){
					return c.ToString();
				}

				switch (c){
					case '£':
						return "pound";
					case '.':
						return "dot";
					case ',':
						return "comma";
					case ' ':
						return "space";
					case '_':
						return "underscore";
					case '-':
						return "dash";
					case ':':
						return "colon";
					case '%':
						return "percent";
					case '!':
						return "exclamation";
					case '?':
						return "question";
					case '(':
						return "bracketleft";
					case ')':
						return "bracketright";
					case '[':
						return "sbracketleft";
					case ']':
						return "sbracketright";
					case '&':
						return "amp";
					case '#':
						return "hash";
					case '€':
						return "euro";
					case '$':
						return "dollar";
					case '+':
						return "plus";
					case '=':
						return "equals";
					case '/':
						return "forwardslash";
					case '©':
						return "copyright";
					case '@':
						return "at";
					case ';':
						return "semicolon";
					case '\'':
						return "apostrophe";
					case '*':
						return "star";
					case '"':
						return "quote";
					// These accented vowels map to themselves rather than to a spelled-out name.
					case 'á':
						return "á";
					case 'é':
						return "é";
					case 'í':
						return "í";
					case 'ó':
						return "ó";
					case 'ú':
						return "ú";
					default:
						return "";
				}
			}

			#endregion
		}
	}
}
