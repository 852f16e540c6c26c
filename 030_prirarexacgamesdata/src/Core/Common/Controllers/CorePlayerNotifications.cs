/*
 * Keeps a count for each notification type and stores it through DataManager as a serialized
 * packet. The constructor loads the stored packet, or starts from an empty package when none
 * exists, and saves at once. Every change saves again, so the stored copy always matches memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Data.Notifications;
using Core.Interfaces.Notifications;
using Core.Interfaces.Server;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Sbatman.Serialize;

namespace Core.Common.Controllers
{
    public class CorePlayerNotifications : IPlayerNotifications
    {
        private const string DATA_ID = "PlayerNotify";
        private const string PACKAGE_TYPE = "PlayerNotifyData";

        public IServer Server { get; private set; }

        private readonly PlayerNotificationData _Data;

        public CorePlayerNotifications()
        {
            // A missing value, or one that is not a Packet, gives null here and falls back to an
            // empty package, so every count starts at zero.
            Packet packet = DataManager.GetGameValue(DATA_ID) as Packet;
            var parsedPackage = packet == null ? new ParsedPackage(PACKAGE_TYPE) : packet.ToParsedPackage();

            _Data = new PlayerNotificationData(parsedPackage);
            // Writes the loaded set straight back, so the stored packet holds an entry for every
            // enum member.
            Save();
        }

        public void ListenToServer(IServer server)
        {
            Server = server;
        }

        private void Save()
        {
            DataManager.SetGameValue(DATA_ID, _Data.ToPacket());
        }

        public int GetCount<T>(T notificationType) where T : struct, IConvertible
        {
            var convert = (PlayerNotifications)Convert.ChangeType(notificationType, typeof(PlayerNotifications));
            // A type with no stored entry reads as 0.
            if (!_Data.Counts.TryGetValue(convert, out var value))
            {
                return 0;
            }

            return value;
        }

        public void Consume<T>(T notificationType, int count = -1) where T : struct, IConvertible
        {
            var convert = (PlayerNotifications)Convert.ChangeType(notificationType, typeof(PlayerNotifications));
            // A negative count, which is the default of -1, clears the type. A positive count is
            // subtracted and the result is held at zero: 3 minus 5 gives -2, which becomes 0.
            if (count < 0)
            {
                _Data.Counts[convert] = 0;
            }
            else
            {
                // The indexer read needs the key to exist. The constructor adds every enum member,
                // so it always does.
                _Data.Counts[convert] = _Data.Counts[convert] - count;

                if (_Data.Counts[convert] <= 0)
                {
                    _Data.Counts[convert] = 0;
                }
            }

            Save();
        }

        public void Increment<T>(T notificationType) where T : struct, IConvertible
        {
            var convert = (PlayerNotifications)Convert.ChangeType(notificationType, typeof(PlayerNotifications));
            _Data.Counts[convert]++;

            Save();
        }

        public void SetCount<T>(T notificationType, int count) where T : struct, IConvertible
        {
            var convert = (PlayerNotifications)Convert.ChangeType(notificationType, typeof(PlayerNotifications));
            // The value is stored exactly as given. Unlike Consume, a negative value is not raised
            // to zero.
            _Data.Counts[convert] = count;

            Save();
        }

        /// <summary>
        /// Holds one count for each PlayerNotifications member, read from a package by member name.
        /// </summary>
        private class PlayerNotificationData
        {
            public Dictionary<PlayerNotifications, int> Counts { get; private set; }

            public PlayerNotificationData(ParsedPackage package)
            {
                Counts = new Dictionary<PlayerNotifications, int>();

                var types = Enum.GetValues(typeof(PlayerNotifications)).OfType<PlayerNotifications>().ToArray();
                foreach (var t in types)
                {
                    // Members the package gives no integer for start at 0.
                    if (package.TryGetValue(t.ToString(), out int count))
                    {
                        Counts.Add(t, count);
                    }
                    else
                    {
                        Counts.Add(t, 0);
                    }
                }
            }

            public Packet ToPacket()
            {
                var package = new ParsedPackage(PACKAGE_TYPE);
                foreach (var pair in Counts)
                {
                    package.Add(pair.Key.ToString(), pair.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

                return package.ToPacket();
            }
        }
    }
}
