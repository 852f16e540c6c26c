// Stands in for Mono.Android's Android.Content.ClipboardManager: the device clipboard, holding its text.
namespace Android.Content
{
	public class ClipboardManager : Java.Lang.Object
	{
		internal ClipboardManager()
		{
		}

		public string Text { get; set; }
	}
}
