// Stands in for Mono.Android's Android.Content.Res.Resources and Android.Util.DisplayMetrics:
// the screen's size in pixels, which the host sets (Context.HostScreenWidth/HostScreenHeight).
namespace Android.Content.Res
{
	public sealed class Resources : Java.Lang.Object
	{
		internal Resources()
		{
		}

		public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics(Context.HostScreenWidth, Context.HostScreenHeight);
	}
}

namespace Android.Util
{
	public sealed class DisplayMetrics : Java.Lang.Object
	{
		internal DisplayMetrics(int widthPixels, int heightPixels)
		{
			WidthPixels = widthPixels;
			HeightPixels = heightPixels;
		}

		public int WidthPixels { get; }
		public int HeightPixels { get; }
	}
}
