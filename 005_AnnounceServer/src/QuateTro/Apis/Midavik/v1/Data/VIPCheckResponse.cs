/*
 * Wraps a single nullable JSON flag; an absent member reads as null, not false.
 */
using Google.Apis.Requests;

using Newtonsoft.Json;

namespace QuateTro.Apis.Midavik.v1.Data
{
    public class VIPCheckResponse : IDirectResponseSchema
    {
        [JsonProperty("VIP")]
        public virtual bool? VIP { get; set; }

        public virtual string ETag { get; set; }
    }
}
