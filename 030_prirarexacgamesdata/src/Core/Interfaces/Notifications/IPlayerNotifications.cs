/*
 * Notification counters for each type, keyed by any struct that implements IConvertible, such as
 * an enum. A counter can be read, set, incremented or consumed, and Consume takes an optional
 * count that defaults to -1.
 */
using System;

namespace Core.Interfaces.Notifications
{
    public interface IPlayerNotifications
    {
        int GetCount<T>(T notificationType) where T : struct, IConvertible;

        void Consume<T>(T notificationType, int count = -1) where T : struct, IConvertible;

        void Increment<T>(T notificationType) where T : struct, IConvertible;

        void SetCount<T>(T notificationType, int count) where T : struct, IConvertible;
    }
}
