/*
 * Shares a text message to one of three social channels; each reports a bool result through its
 * own callback.
 */
using System;

namespace Core.Interfaces.Platform.Services
{
    public interface ISocialService
    {
        void SendTweet(string message, Action<bool> completeAction);
        void PostToFacebook(string message, Action<bool> completeAction);
        void ShareToWhatsapp(string message, Action<bool> completeAction);
    }
}
