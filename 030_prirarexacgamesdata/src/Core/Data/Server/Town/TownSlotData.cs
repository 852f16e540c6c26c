/*
 * Per-slot record in a town: id, NrgsId, name, unlock cost and stake entry multiplier are fixed
 * after construction, while the Unlocked flag can be set.
 */
namespace Core.Data.Server.Town{
    public class TownSlotData{
        public long UnlockCost{ get; }
        public string ID{ get; }
        public string NrgsId{ get; }
        public string Name{ get; }
        public bool Unlocked{ get; set; }
        public long StakeEntryMultiplier{ get; }

        public TownSlotData(string id, string nrgsId, string name, bool unlocked, long unlockCost, long stakeEntryMultiplier){
            UnlockCost = unlockCost;
            ID = id;
            NrgsId = nrgsId;
            Name = name;
            Unlocked = unlocked;
            StakeEntryMultiplier = stakeEntryMultiplier;
        }
    }
}
