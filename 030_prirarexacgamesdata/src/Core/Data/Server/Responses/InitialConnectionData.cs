/*
 * Bundles everything the initial connection returns: success flag, GUID, levels per town, static
 * town data, credit, free-credit timers, user and town progression, stakes, and six expiry
 * durations. Only the expiry durations have public setters, so they alone can be changed after
 * construction; every other value is fixed by the constructor.
 */
using System;
using Core.Data.Server.FreeCredit;
using Core.Data.Server.Town;
using Core.Data.Server.User;

namespace Core.Data.Server.Responses {
    public class InitialConnectionData {
        public TimeSpan EconomyExpiry { get; set; }
        public TimeSpan HeistExpiry { get; set; }
        public long     LevelsPerTown { get; }
        public TimeSpan SlotExpiry { get; set; }
        public TimeSpan StoreExpiry { get; set; }
        public bool     Success { get; }
        public string   GUID    { get; }
        public TimeSpan TownExpiry { get; set; }
        public TownStaticData    TownData          { get; }
        public TimeSpan UserExpiry { get; set; }
        public UserCreditData      CreditData       { get; }
        public FreeCreditTimerData FreeCreditTimers { get; }
        public UserProgressionData UserProgression  { get; }
        public TownProgressionData TownProgression  { get; }
        public StakeData           Stakes           { get; }

        /// <summary>
        /// Yields a failed result: Success false, LevelsPerTown 0, every reference null and every
        /// expiry TimeSpan.Zero.
        /// </summary>
        public InitialConnectionData() : this(false, 0, null, null, null, null, null, null, null, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero)
        {}

        /// <summary>
        /// Argument order differs from the property order; the six expiries come last as economy,
        /// heist, slot, store, town, user, and since they share one type a swapped pair still
        /// compiles.
        /// </summary>
        public InitialConnectionData(
            bool                success,
            long                levelsPerTown,
            string              guid,
            TownStaticData      townData,
            UserCreditData      creditData, 
            FreeCreditTimerData freeCreditTimers,
            UserProgressionData userProgression,
            TownProgressionData townProgression,
            StakeData           stakes,
            TimeSpan            economyExpiry,
            TimeSpan heistExpiry,
            TimeSpan slotExpiry,
            TimeSpan storeExpiry,
            TimeSpan townExpiry,
            TimeSpan userExpiry)
        {
            this.LevelsPerTown   = levelsPerTown;
            this.Success         = success;
            this.GUID            = guid;
            this.TownData        = townData;
            this.CreditData      = creditData;
            this.FreeCreditTimers = freeCreditTimers;
            this.UserProgression = userProgression;
            this.TownProgression = townProgression;
            this.Stakes          = stakes;
            this.EconomyExpiry   = economyExpiry;
            this.HeistExpiry   = heistExpiry;
            this.SlotExpiry    = slotExpiry;
            this.StoreExpiry   = storeExpiry;
            this.TownExpiry    = townExpiry;
            this.UserExpiry    = userExpiry;
        }
    }
}
