/*
 * Wraps a JSON event object found under the key event. Its fields map through JsonProperty to
 * camel-case and lower-case keys. Stake, winning, balance, value and duration fields are held as
 * strings, and round, limit and ticket fields as longs.
 */
using Newtonsoft.Json;

namespace Core.Data.Web.API {
    public class WebEvent {
        [JsonProperty("event")]
        public Event Event { get; set; }
    }

    public class Event {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Held as strings, so no numeric conversion happens during deserialization.
        /// </summary>
        [JsonProperty("sumStakes")]
        public string SumStakes { get; set; }

        
        [JsonProperty("sumWinnings")]
        public string SumWinnings { get; set; }

        
        [JsonProperty("winlossbalance")]
        public string Winlossbalance { get; set; }

        
        [JsonProperty("value")]
        public string Value { get; set; }

        
        [JsonProperty("animationDuration")]
        public string AnimationDuration { get; set; }

        
        [JsonProperty("rounds")]
        public long Rounds { get; set; }

        
        [JsonProperty("lossLimit")]
        public long LossLimit { get; set; }

        
        [JsonProperty("singleWinLimit")]
        public long SingleWinLimit { get; set; }

        
        [JsonProperty("currentSessionTickets")]
        public long CurrentSessionTickets{ get; set; }
    }
}
