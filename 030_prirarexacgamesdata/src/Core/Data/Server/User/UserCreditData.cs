/*
 * Holds a user's coin, key and town-unlock counts in backing fields, each exposed through a plain
 * read-write property with no checks.
 */
namespace Core.Data.Server.User {
    public class UserCreditData {
        private long _Coins;
        private long _Keys;
        /// <summary>
        /// TownUnlocks is a short, so it holds at most 32767.
        /// </summary>
        private short _TownUnlocks;

        public long Coins {
            get => _Coins;
            set => _Coins = value;
        }

        public long Keys {
            get => _Keys;
            set => _Keys = value;
        }

        public short TownUnlocks {
            get => _TownUnlocks;
            set => _TownUnlocks = value;
        }

        public UserCreditData(long coins, long keys, short townUnlocks) {
            _Coins = coins;
            _Keys = keys;
            _TownUnlocks = townUnlocks;
        }
    }
}
