/*
 * Holds a three-part version number from JSON; each part is nullable, so a partial object leaves
 * the missing parts null rather than zero.
 */
using Google.Apis.Requests;

using Newtonsoft.Json;

namespace QuateTro.Apis.Midavik.v1.Data
{
    public class Version : IDirectResponseSchema
    {
        [JsonProperty("Major")]
        public virtual long? Major { get; set; }

        [JsonProperty("Minor")]
        public virtual long? Minor { get; set; }

        [JsonProperty("Patch")]
        public virtual long? Patch { get; set; }

        public virtual string ETag { get; set; }
    }
}
