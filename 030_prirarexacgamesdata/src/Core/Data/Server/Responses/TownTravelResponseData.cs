/*
 * Carries a town travel result as a success flag and the resulting town progression, both fixed at
 * construction.
 */
using Core.Data.Server.Town;

namespace Core.Data.Server.Responses {
    public class TownTravelResponseData {
        public bool                Success                { get; }
        public TownProgressionData TownProgressionData    { get; }
        public TownTravelResponseData(bool success, TownProgressionData progressionData) {
            this.Success             = success;
            this.TownProgressionData = progressionData;
        }
    }
}
