/*
 * Maps one purchase record to and from JSON for Newtonsoft, with nullable scalars so absent
 * members stay null. The purchase time is carried as a raw string and exposed again as a parsed
 * DateTime, and ETag satisfies IDirectResponseSchema.
 */
using System;

using Google.Apis.Requests;
using Google.Apis.Util;

using Newtonsoft.Json;

namespace QuateTro.Apis.Midavik.v1.Data
{
    public class UserPurchase : IDirectResponseSchema
    {
        [JsonProperty("C1AtPurchase")]
        public virtual long? C1AtPurchase { get; set; }

        [JsonProperty("C2AtPurchase")]
        public virtual long? C2AtPurchase { get; set; }

        [JsonProperty("ConfirmationCode")]
        public virtual Text ConfirmationCode { get; set; }

        [JsonProperty("CreditsValue")]
        public virtual long? CreditsValue { get; set; }

        [JsonProperty("KeysUnlockedAtPurchase")]
        public virtual long? KeysUnlockedAtPurchase { get; set; }

        [JsonProperty("PackageLevel")]
        public virtual long? PackageLevel { get; set; }

        [JsonProperty("Platform")]
        public virtual string Platform { get; set; }

        [JsonProperty("PurchaseCount")]
        public virtual long? PurchaseCount { get; set; }

        [JsonProperty("Test")]
        public virtual bool? Test { get; set; }

        [JsonProperty("UID")]
        public virtual string UID { get; set; }

        [JsonProperty("UserGUID")]
        public virtual string UserGUID { get; set; }

        /// <summary>
        /// Only this string is serialized, under the member name When.
        /// </summary>
        [JsonProperty("When")]
        public virtual string WhenRaw { get; set; }

        /// <summary>
        /// Ignored for JSON so it does not clash with WhenRaw's member name; each get re-parses
        /// WhenRaw and each set rewrites it.
        /// </summary>
        [JsonIgnore]
        public virtual DateTime? When
        {
            get { return Utilities.GetDateTimeFromString(WhenRaw); }
            set { WhenRaw = Utilities.GetStringFromDateTime(value); }
        }

        public virtual string ETag { get; set; }
    }
}
