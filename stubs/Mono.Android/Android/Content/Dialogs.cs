// Stands in for Mono.Android's dialog types in Android.Content (DialogClickEventArgs, DialogButtonType)
// and Android.Content.ActivityNotFoundException.
using System;

namespace Android.Content
{
	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
		Neutral = -3
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(DialogButtonType which)
		{
			Which = which;
		}

		public DialogButtonType Which { get; }
	}

	/// <summary>Thrown on Android when no app handles a started intent.</summary>
	public class ActivityNotFoundException : Exception
	{
	}
}
