/*
 * Carries a user's series of values as JSON lists for Newtonsoft; the elements are nullable, so a
 * JSON null inside a list becomes a null entry instead of failing.
 */
using System.Collections.Generic;

using Google.Apis.Requests;

using Newtonsoft.Json;

namespace QuateTro.Apis.Midavik.v1.Data
{
    public class UserStatistics : IDirectResponseSchema
    {
        [JsonProperty("LaunchGaps")]
        public virtual IList<long?> LaunchGaps { get; set; }

        [JsonProperty("Purchases")]
        public virtual IList<double?> Purchases { get; set; }

        [JsonProperty("SessionTimes")]
        public virtual IList<long?> SessionTimes { get; set; }

        [JsonProperty("UserGUID")]
        public virtual string UserGUID { get; set; }

        public virtual string ETag { get; set; }
    }
}
