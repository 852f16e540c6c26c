/*
 * Three settable flags saying which of the minimum, maximum and default stakes changed; the
 * constructor only assigns each flag.
 */
namespace Core.Data.Server.Town
{
    public class StakeChangesData
    {
        public bool StakesMinChanged { get; set; }
        
        public bool StakesMaxChanged { get; set; }
        
        public bool StakesDefaultChanged { get; set; }

        public StakeChangesData(bool stakesMinChanged, bool stakesMaxChanged, bool stakesDefaultChanged)
        {
            StakesDefaultChanged = stakesDefaultChanged;
            StakesMaxChanged = stakesMaxChanged;
            StakesMinChanged = stakesMinChanged;
        }
    }
}
