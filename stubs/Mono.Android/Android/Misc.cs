// Stands in for small Mono.Android types: Android.OS.Bundle, Android.Net.Uri,
// Android.Runtime.JniHandleOwnership and ResourceIdManager, Android.Util.IAttributeSet, and the Android.Graphics namespace.
namespace Android.OS
{
	/// <summary>Saved instance state handed to OnCreate; holds nothing here.</summary>
	public class Bundle : Java.Lang.Object
	{
	}
}

namespace Android.Net
{
	/// <summary>An Android URI; keeps the text it was parsed from.</summary>
	public sealed class Uri : Java.Lang.Object
	{
		readonly string _UriString;

		Uri(string uriString)
		{
			_UriString = uriString;
		}

		public static Uri Parse(string uriString) => new Uri(uriString);

		public override string ToString() => _UriString;
	}
}

namespace Android.Runtime
{
	/// <summary>How a JNI handle handed to a constructor is owned.</summary>
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2
	}

	/// <summary>On Android, renumbers the libraries' resource ids to the app's at start; here the ids are already final.</summary>
	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}

namespace Android.Util
{
	/// <summary>The attributes of a view's element in a layout file; no members are called.</summary>
	public interface IAttributeSet
	{
	}
}

namespace Android.Graphics
{
	/// <summary>The app's web clients import Android.Graphics but call nothing in it; this type only makes the namespace exist.</summary>
	public struct Color
	{
	}
}
