/*
 * Per-heist record in a town: id, name and cost are fixed, while play count and star rating can be
 * set after construction.
 */
namespace Core.Data.Server.Town{
    public class TownHeistData{
        public string ID{ get; }
        public string Name{ get; }
        public long PlayCount{ get; set; }
        public long StarRating{ get; set; }
        public long Cost{ get; }

        public TownHeistData(string id, string name, long playCount, long starRating, long cost){
            ID = id;
            Name = name;
            PlayCount = playCount;
            Cost = cost;
            StarRating = starRating;
        }
    }
}
