/*
 * Sends an email and reports a bool result through a callback; the recipient address is optional.
 */
using System;

namespace Core.Interfaces.Platform.Services
{
    public interface IEmailService
    {
        void SendEmail(string message, string subject, Action<bool> completeAction, string toAddress = null);
    }
}
