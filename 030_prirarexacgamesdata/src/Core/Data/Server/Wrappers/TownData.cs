/*
 * Merges a town's fixed definition with the player's progress into one object, pairing each static
 * slot and heist by index with the progress entry at the same index. Progress lists may be shorter
 * than the static ones, and anything past their end is treated as locked or unplayed.
 */
using System.Collections.Generic;
using Core.Data.Server.Town;

namespace Core.Data.Server.Wrappers{
    public class TownData{
        public string ID{ get; }
        public string Name{ get; }
        public bool HighRoller{ get; }
        public bool Unlocked{ get; set; }
        public List<TownSlotData> SlotData{ get; }
        public List<TownHeistData> HeistData{ get; }


        public TownData(string id, TownStaticData staticData, TownProgressionData progressionData){
            ID = id;
            Name = staticData.Name;
            HighRoller = staticData.HighRoller;
            Unlocked = progressionData.Unlocked;
            SlotData = new List<TownSlotData>();
            for (int i = 0; i < staticData.SlotData.Count; i++){
                SlotStaticData cur = staticData.SlotData[i];
                // A slot counts as unlocked only if the progress entry at i exists and is true.
                // For example, with three static slots and SlotsUnlocked of [true], slots 1 and 2
                // are locked. The cost and multiplier lists are read without a bounds check, so
                // they must be at least as long as SlotData.
                SlotData.Add(new TownSlotData(cur.Id, cur.NrgsId, cur.Name, i < progressionData.SlotsUnlocked.Count && progressionData.SlotsUnlocked[i],
                    staticData.SlotUnlockCosts[i],  staticData.StakeEntryMultipliers[i]));
            }

            HeistData = new List<TownHeistData>();
            for (int i = 0; i < staticData.HeistIds.Count; i++){
                // HeistNames and HeistUnlockCosts are read at the same index unchecked, so they
                // must match HeistIds in length. A missing play count or star rating takes its
                // type's default.
                HeistData.Add(new TownHeistData(staticData.HeistIds[i], staticData.HeistNames[i],
                    i < progressionData.HeistsPlayCount.Count ? progressionData.HeistsPlayCount[i] : default,
                    i < progressionData.StarRatings.Count ? progressionData.StarRatings[i] : default,
                    staticData.HeistUnlockCosts[i]));
            }
        }
    }
}
