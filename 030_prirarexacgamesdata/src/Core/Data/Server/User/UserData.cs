namespace Core.Data.Server.User {
    public class UserProgressionData{
        private string _CurrentTown;
        private long _XpRemaining;
        private long _Level;
        private long _FreeCreditWheelsClaimed;
        private long _PrestigeXpRemaining;
        /// <summary>
		/// The unlocked towns
		/// </summary>
		public string[] UnlockedTowns { get; private set; }
		
		
		/// <summary>
		/// The prestige level of the user
		/// </summary>
		public long PrestigeLevel { get; }
		
		/// <summary>
		/// XP Remaining for the current prestige level
		/// </summary>
		public long PrestigeXPRemaining{
            get => _PrestigeXpRemaining;
            set{
                _PrestigeXpRemaining = value;
                Dirty = true;
            }
        }
		
		/// <summary>
		/// The amount of Prestige XP the player has
		/// </summary>
		public long PrestigeXPTotal { get; }

        /// <summary>
		/// Current town
		/// </summary>
		public string CurrentTown{
            get => _CurrentTown;
            set {
                _CurrentTown = value;
                Dirty = true;
            } 
        }

        /// <summary>
        /// Level of the user based on the XP
        /// </summary>
        public long Level
        {
            get => _Level;
            set{
                _Level = value;
                Dirty = true;
            }
        }

        /// <summary>
        /// XP per Level modifier
        /// </summary>
        public long XpPerLevel{ get; }

        /// <summary>
        /// XP left until the next level up
        /// </summary>
        public long XpRemaining{
            get => _XpRemaining;
            set{
                _XpRemaining = value;
                Dirty = true;
            }
        }
        
        public long FreeCreditWheelsClaimed{ 
            get => _FreeCreditWheelsClaimed;
            private set => _FreeCreditWheelsClaimed = value; }
        
        /// <summary>
        /// If the next free credit wheel spin is a super spin
        /// </summary>
        public bool NextWheelSuper{ get; }

        public bool Dirty{ get; private set; }
        
        public UserProgressionData(string town, long level, long xpPerLevel, long xpRemaining, long freeCreditWheelsClaimed, bool nextWheelSuper, string[] unlockedTowns, long prestigeLevel, long prestigeXPTotal, long prestigeXPRemaining){
            UnlockedTowns = unlockedTowns;
            PrestigeLevel = prestigeLevel;
            PrestigeXPTotal = prestigeXPTotal;
            _PrestigeXpRemaining = prestigeXPRemaining;
            _CurrentTown = town;
            _Level = level;
            XpPerLevel = xpPerLevel;
            _XpRemaining = xpRemaining;
            this.FreeCreditWheelsClaimed = freeCreditWheelsClaimed;
            NextWheelSuper = nextWheelSuper;
        }


    }

    public static class UserExtensions{
        public static bool IsPrestige(this UserProgressionData data){
            return data.PrestigeLevel >= 1 || data.PrestigeXPTotal > 0;
        }

        public static long ExpRemaining(this UserProgressionData data){
            return data.IsPrestige() ? data.PrestigeXPRemaining : data.XpRemaining;
        }
    }
}
