/*
 * Value-type record of a reel set's name, winline count, reel count and Z value.
 */
namespace Kraken.Core.SlotTemplate.Reels
{
    public struct ReelsetData
    {
        public string ReelsetName;
        public int Winlines;
        public int TotalReels;
        public int ReelsetZ;
    }
}
