/*
 * Groups bonus and promotion entries; each list stays null unless assigned.
 */
using System.Collections.Generic;

namespace Core.Data.Server.Messages {
    public sealed class ServerMessagesData {
        public List<ServerBonusData>     Bonuses    { get; set; }
        public List<ServerPromitionData> Promotions { get; set; }
    }
}
