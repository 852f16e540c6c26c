/*
 * Describes where the player is, as a game area plus an optional identifier, with a readable
 * ToString for logging.
 */
namespace Core.Data.GameEvents {
    public class PlayerLocationData
    {
        public GameArea Area           { get; private set; }
        public string   AreaIdentifier { get; private set; }


        public PlayerLocationData(GameArea area, string id = "")
        {
            this.Area           = area;
            this.AreaIdentifier = id;
        }


        public override string ToString()
        {
            // A null or empty id drops the suffix; id "12" yields "GameArea: {Area} | Area ID:
            // 12".
            var areaIdText = string.IsNullOrEmpty(AreaIdentifier) ? "" : " | Area ID: " + AreaIdentifier;
            return $"GameArea: {Area}" + areaIdText;
        }
    }
}
