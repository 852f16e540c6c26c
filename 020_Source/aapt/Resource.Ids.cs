// Written by the build from aapt's R.txt
namespace LobbyAndroid
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int icon = 0x7f020000;
		}
		public partial class Id
		{
			public const int game_view_splash = 0x7f040003;
			public const int meter_container_top = 0x7f040001;
			public const int root_container = 0x7f040000;
			public const int webView = 0x7f040002;
		}
		public partial class Layout
		{
			public const int main = 0x7f030000;
		}
	}
}
