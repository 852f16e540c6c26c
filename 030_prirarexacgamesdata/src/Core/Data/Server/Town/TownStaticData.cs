/*
 * Static and progression data for towns. HeistStaticData and SlotStaticData each describe a single
 * heist or slot, and TownProgressionData holds per-town unlock flags, heist play counts and star
 * ratings as lists. TownStaticData lists a town's slots, heist ids and names, unlock costs and
 * stake entry multipliers, and derives a high roller flag from a type string.
 */
using System.Collections.Generic;

namespace Core.Data.Server.Town{
    public struct HeistStaticData{
        public long InitialWin{ get; }
        public long SkillWin{ get; }
        public long Cost{ get; }
        public string GameSpecific{ get; }
        public string Name{ get; }

        public HeistStaticData(long initialWin, long skillWin, long cost, string gameSpecific){
            InitialWin = initialWin;
            SkillWin = skillWin;
            Cost = cost;
            GameSpecific = gameSpecific;
            // Name has no constructor argument and is set to an empty string here; being get-only,
            // it keeps that value.
            Name = "";
        }
    }

    public struct SlotStaticData{
        public string Id{ get; }
        public string Name{ get; }
        public string NrgsId{ get; }

        /// <summary>
        /// The third argument is stored as NrgsId.
        /// </summary>
        public SlotStaticData(string id, string name, string specific){
            Id = id;
            Name = name;
            NrgsId = specific;
        }
    }

    public class TownProgressionData{
        public string ID{ get; }
        public List<bool> SlotsUnlocked{ get; }
        public List<long> HeistsPlayCount{ get; }
        public List<long> StarRatings{ get; }
        public bool Unlocked{ get; }

        public TownProgressionData(string id, List<bool> slotsUnlocked, List<long> heistPlayCount, List<long> starRatings, bool unlocked){
            ID = id;
            SlotsUnlocked = slotsUnlocked;
            HeistsPlayCount = heistPlayCount;
            StarRatings = starRatings;
            Unlocked = unlocked;
        }
    }

    public class TownStaticData{
        public string ID{ get; }
        public string Name{ get; }
        public List<SlotStaticData> SlotData{ get; }
        public List<string> HeistIds{ get; }
        public List<string> HeistNames{ get; }
        public List<long> HeistUnlockCosts{ get; }
        public List<long> SlotUnlockCosts{ get; }
        /// <summary>
        /// This is the only list here with a setter, so it can be replaced after construction.
        /// </summary>
        public List<long> StakeEntryMultipliers{ get; set; }
        public bool HighRoller{ get; }

        public TownStaticData(string id, string name, List<SlotStaticData> slotData, List<string> heistIds, List<string> heistNames, List<long> heistUnlockCosts, List<long> slotUnlockCosts, List<long> stakeEntryMultipliers, string type){
            SlotUnlockCosts = slotUnlockCosts;
            ID = id;
            Name = name;
            SlotData = slotData;
            HeistIds = heistIds;
            HeistNames = heistNames;
            HeistUnlockCosts = heistUnlockCosts;
            StakeEntryMultipliers = stakeEntryMultipliers;
            // HighRoller is true only when type equals "HighRoller" exactly (ordinal and
            // case-sensitive); a null type throws NullReferenceException.
            HighRoller = type.Equals("HighRoller");
        }
    }
}
