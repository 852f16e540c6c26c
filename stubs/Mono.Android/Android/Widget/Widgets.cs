// Stands in for Mono.Android's Android.Widget types the app uses: RelativeLayout (with its layout
// params), ImageView and Toast. Nothing is drawn; a shown toast's text is recorded in Toast.ShownTexts and printed.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}

		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
			}
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class Toast : Java.Lang.Object
	{
		/// <summary>The texts of every toast shown so far, in order.</summary>
		public static readonly List<string> ShownTexts = new List<string>();

		readonly string _Text;

		Toast(string text, ToastLength duration)
		{
			_Text = text;
			Duration = duration;
		}

		public ToastLength Duration { get; }

		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

		public void Show()
		{
			ShownTexts.Add(_Text);
			System.Console.WriteLine("toast: " + _Text);
		}
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}
}
