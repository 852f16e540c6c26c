/*
 * Declares a Firebase messaging service to Android under a fixed name and instance-ID intent
 * filter; its only added method takes a token.
 */
using Firebase.Messaging;
using Android.App;

namespace LobbyAndroid.Source.Notifications
{
    [Service(Name = "com.lannenor.copsworldtour.FirebaseService")]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseService : FirebaseMessagingService
    {
        void SendRegistrationToServer(string token)
        {
        }
    }
}
