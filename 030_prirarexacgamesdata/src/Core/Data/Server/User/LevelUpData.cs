using System.Collections.Generic;
using Core.Data.Server.Town;

namespace Core.Data.Server.User{
    public class LevelUpData{
        // Whether the data was loaded properly
        public bool Success{ get; }

        // The new level of the user after gaining the xp
        public long NewLevel{ get; }
        
        // The user credit before the level ups added credit and keys
        public UserCreditData PreLevelUserCredit{ get; set; }
        
        // The user credit after adding the levelups credit and keys
        public UserCreditData PostLevelUserCredit{ get; }

        // The credit received from the levelup
        public long CreditReceived{ get; }

        // The amount of keys received from the user level up
        public long KeysReceived{ get; }
        
        public long PrestigeLevel{ get; }
        
        // The list of newly unlocked slots for the user, empty if none are unlocked
        public List<UnlockedSlotData> UnlockedSlots { get; }
        
        // The new stake the player can use, null if not changed
        public StakeData Stakes { get; }
        
        // What has changed with the stakes, null if not changed
        public StakeChangesData StakeChangesData { get; }
        
        // The amount of cities that have been unlocked by levelling
        public long UnlockedCities { get; }

        public LevelUpData(
           bool success = false, 
           long level = -1, 
           long prestigeLevel = -1,
           UserCreditData preLevelUserCredit = null,
           long creditReceived = -1, 
           UserCreditData postLevelUserCredit = null,
           long keysWon = -1, 
           List<UnlockedSlotData> unlockedSlots = null,
           StakeData stakes = null,
           StakeChangesData stakeChangeData = null,
           long unlockedCities = 0
        ){
            Success = success;
            NewLevel = level;
            PrestigeLevel = prestigeLevel;
            PreLevelUserCredit = preLevelUserCredit;
            CreditReceived = creditReceived;
            PostLevelUserCredit = postLevelUserCredit;
            KeysReceived = keysWon;
            UnlockedSlots = unlockedSlots;
            Stakes = stakes;
            StakeChangesData = stakeChangeData;
            UnlockedCities = unlockedCities;
        }
    }
}
