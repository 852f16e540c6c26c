/*
 * Names one newly unlocked slot by its id, its town's id and its display name, all fixed at
 * construction.
 */
namespace Core.Data.Server.User {
    public sealed class UnlockedSlotData{
        public string Id { get; }
        public string TownId { get; }
        public string Name { get; }

        public UnlockedSlotData(string id, string townId, string name){
            Id = id;
            TownId = townId;
            Name = name;
        }
    }
}
