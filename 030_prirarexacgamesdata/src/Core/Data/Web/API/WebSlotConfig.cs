/*
 * JSON model for a slot configuration message. The root "config" object maps to Config, which
 * carries balance, bet limits, line counts, game mode, currency, jackpot and open-round flags, a
 * version and a base bet.
 */
using Newtonsoft.Json;

namespace Core.Data.Web.API
{
    public class WebSlotConfig
    {
        [JsonProperty("config")]
        public Config Config { get; set; }
    }

    /// <summary>
    /// Values are kept as sent; nothing here ties TotalBet to MinBet and MaxBet, or Lines to
    /// MaxLines.
    /// </summary>
    public class Config
    {
        [JsonProperty("balance")]
        public long Balance { get; set; }

        [JsonProperty("totalBet")]
        public long TotalBet { get; set; }

        [JsonProperty("minBet")]
        public long MinBet { get; set; }

        [JsonProperty("maxBet")]
        public long MaxBet { get; set; }

        [JsonProperty("maxLines")]
        public long MaxLines { get; set; }

        [JsonProperty("lines")]
        public long Lines { get; set; }

        [JsonProperty("gameMode")]
        public long GameMode { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("currencyFactor")]
        public long CurrencyFactor { get; set; }

        [JsonProperty("hasJackpot")]
        public bool HasJackpot { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("hasOpenRound")]
        public bool HasOpenRound { get; set; }

        [JsonProperty("baseBet")]
        public long BaseBet { get; set; }
    }
}
