/*
 * Nests two Version objects under MaxVersion and MinVersion; either one stays null when its JSON
 * member is absent.
 */
using Google.Apis.Requests;

using Newtonsoft.Json;

namespace QuateTro.Apis.Midavik.v1.Data
{
    public class VersionData : IDirectResponseSchema
    {
        [JsonProperty("MaxVersion")]
        public virtual Version MaxVersion { get; set; }

        [JsonProperty("MinVersion")]
        public virtual Version MinVersion { get; set; }

        public virtual string ETag { get; set; }
    }
}
