/*
 * Holds stake bounds and a default stake, plus a settable current bet.
 */
namespace Core.Data.Server.Town
{
    public class StakeData
    {
        public long MinBet { get; }
        
        public long MaxBet { get; }
        
        public long DefaultBet { get; }

        public long CurrentBet { get; set; }

        public StakeData(long minStake, long maxStake, long defaultStake)
        {
            MinBet = minStake;
            MaxBet = maxStake;
            // The current bet starts at the default stake; only CurrentBet can change later.
            CurrentBet = DefaultBet = defaultStake;
        }
    }
}
