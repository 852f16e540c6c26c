/*
 * JSON model for a slot state message. The root "state" object maps to State, which holds the
 * state name, balance, bet, win, game mode and free-spin counters, plus flags for autoplay,
 * spectator, replay, too little money, open round and special win display.
 */
using Newtonsoft.Json;

namespace Core.Data.Web.API
{
    public class WebSlotState
    {
        [JsonProperty("state")]
        public State State { get; set; }
    }

    public class State
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("balance")]
        public long Balance { get; set; }

        [JsonProperty("totalBet")]
        public long TotalBet { get; set; }

        [JsonProperty("gameMode")]
        public long GameMode { get; set; }

        [JsonProperty("win")]
        public long Win { get; set; }

        [JsonProperty("autoplay")]
        public bool Autoplay { get; set; }

        /// <summary>
        /// FreespinsWon and FreespinsPlayed are separate counts read as sent; nothing here keeps
        /// played at or below won.
        /// </summary>
        [JsonProperty("freespinsWon")]
        public long FreespinsWon { get; set; }

        [JsonProperty("freespinsPlayed")]
        public long FreespinsPlayed { get; set; }

        [JsonProperty("hasSpecialWinVisualization")]
        public bool HasSpecialWinVisualization { get; set; }

        [JsonProperty("isSpectator")]
        public bool IsSpectator { get; set; }

        [JsonProperty("isReplay")]
        public bool IsReplay { get; set; }

        [JsonProperty("hasTooLittleMoneyToPlay")]
        public bool HasTooLittleMoneyToPlay { get; set; }

        [JsonProperty("hasOpenRound")]
        public bool HasOpenRound { get; set; }
    }
}
