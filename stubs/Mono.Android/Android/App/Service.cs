// Stands in for Mono.Android's Android.App.Service: a background component; nothing runs it here.
using Android.Content;

namespace Android.App
{
	public class Service : Context
	{
	}
}
