/*
 * Immutable pair of a stake and its RTP, both fixed at construction.
 */
using Kraken.Core.Platform;

namespace Kraken.Core.SlotTemplate.StakeConfiguration
{
    public class StakeConfig
    {
        public Currency Stake { get; }
        public int RTP { get; }

        public StakeConfig(Currency stake, int rtp)
        {
            Stake = stake;
            RTP = rtp;
        }
    }
}
