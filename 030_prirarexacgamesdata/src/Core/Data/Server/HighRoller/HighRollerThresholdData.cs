namespace Core.Data.Server.HighRoller {
    /// <summary>
    /// Contains the minimum thresholds required for a player to get into the highroller game mode
    /// </summary>
    public class HighRollerThresholdData {
        /// <summary>
        /// The minimum amount of credits required.
        /// </summary>
        public long CreditThreshold{ get; }
        /// <summary>
        /// The minimum level required
        /// </summary>
        public long LevelThreshold{ get; }

        public HighRollerThresholdData(long credit, long level){
            CreditThreshold = credit;
            LevelThreshold = level;
        }
    }
}
