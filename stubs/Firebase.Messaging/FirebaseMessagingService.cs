// Stands in for the Firebase Cloud Messaging binding (Firebase.Messaging): the service base the app's
// push service derives from; no messages arrive here.
using Android.App;

namespace Firebase.Messaging
{
	public class FirebaseMessagingService : Service
	{
	}
}
