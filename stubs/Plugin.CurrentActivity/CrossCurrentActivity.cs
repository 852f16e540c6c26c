// Stands in for the CurrentActivity plugin (Plugin.CurrentActivity): holds the activity in front.
using Android.App;

namespace Plugin.CurrentActivity
{
	public class CrossCurrentActivity
	{
		public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

		public Activity Activity { get; set; }
	}
}
