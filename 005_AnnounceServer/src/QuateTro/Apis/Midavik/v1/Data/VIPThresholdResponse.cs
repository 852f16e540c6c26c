/*
 * Carries two nullable numbers from a JSON body; either one is null when its member is missing
 * from the response.
 */
using Google.Apis.Requests;

using Newtonsoft.Json;

namespace QuateTro.Apis.Midavik.v1.Data
{
    public class VIPThresholdResponse : IDirectResponseSchema
    {
        [JsonProperty("FirstHighRollerLevel")]
        public virtual long? FirstHighRollerLevel { get; set; }

        [JsonProperty("ThresholdValue")]
        public virtual long? ThresholdValue { get; set; }

        public virtual string ETag { get; set; }
    }
}
