/*
 * Holds one user's progression record as a JSON body mapped by Newtonsoft: each property reads and
 * writes the member named in its JsonProperty attribute. Every scalar is nullable, so a member
 * missing from the JSON stays null instead of turning into zero or false. Three timestamps travel
 * as raw strings and are exposed a second time as DateTime values computed from those strings.
 * Implementing IDirectResponseSchema is what requires the ETag property.
 */
using System;
using System.Collections.Generic;

using Google.Apis.Requests;
using Google.Apis.Util;

using Newtonsoft.Json;

namespace QuateTro.Apis.Midavik.v1.Data
{
    public class UserProgressionData : IDirectResponseSchema
    {
        [JsonProperty("CurrentGame")]
        public virtual string CurrentGame { get; set; }

        [JsonProperty("CurrentSession")]
        public virtual EmbeddedEntity CurrentSession { get; set; }

        [JsonProperty("CurrentTown")]
        public virtual string CurrentTown { get; set; }

        [JsonProperty("FreeCreditWheelsClaimed")]
        public virtual long? FreeCreditWheelsClaimed { get; set; }

        [JsonProperty("GUID")]
        public virtual string GUID { get; set; }

        /// <summary>
        /// Only this string is written to and read from JSON, under the name HeistRefund; the
        /// DateTime view below is derived from it.
        /// </summary>
        [JsonProperty("HeistRefund")]
        public virtual string HeistRefundRaw { get; set; }

        /// <summary>
        /// JsonIgnore is required: without it this property would also serialize as HeistRefund,
        /// colliding with the raw property's member name, which Newtonsoft rejects. The getter
        /// re-parses the raw string on every access and the setter overwrites it, so both views
        /// always agree.
        /// </summary>
        [JsonIgnore]
        public virtual DateTime? HeistRefund
        {
            get { return Utilities.GetDateTimeFromString(HeistRefundRaw); }
            set { HeistRefundRaw = Utilities.GetStringFromDateTime(value); }
        }

        [JsonProperty("KeyProgressionRemaining")]
        public virtual long? KeyProgressionRemaining { get; set; }

        [JsonProperty("KeyProgressionTotal")]
        public virtual long? KeyProgressionTotal { get; set; }

        /// <summary>
        /// Same raw/parsed pairing as HeistRefund: only this string reaches the JSON, and the
        /// LaunchTime view is computed from it.
        /// </summary>
        [JsonProperty("LaunchTime")]
        public virtual string LaunchTimeRaw { get; set; }

        [JsonIgnore]
        public virtual DateTime? LaunchTime
        {
            get { return Utilities.GetDateTimeFromString(LaunchTimeRaw); }
            set { LaunchTimeRaw = Utilities.GetStringFromDateTime(value); }
        }

        [JsonProperty("Level")]
        public virtual long? Level { get; set; }

        [JsonProperty("LevellingRate")]
        public virtual double? LevellingRate { get; set; }

        [JsonProperty("NextFreeCreditWheelSuper")]
        public virtual bool? NextFreeCreditWheelSuper { get; set; }

        [JsonProperty("PrestigeLevel")]
        public virtual long? PrestigeLevel { get; set; }

        [JsonProperty("PurchasedAmount")]
        public virtual long? PurchasedAmount { get; set; }

        [JsonProperty("Purchases")]
        public virtual long? Purchases { get; set; }

        [JsonProperty("Rated")]
        public virtual bool? Rated { get; set; }

        [JsonProperty("SlotRefund")]
        public virtual string SlotRefundRaw { get; set; }

        /// <summary>
        /// Ignored for the same name clash as HeistRefund; each get parses SlotRefundRaw afresh and
        /// each set replaces it.
        /// </summary>
        [JsonIgnore]
        public virtual DateTime? SlotRefund
        {
            get { return Utilities.GetDateTimeFromString(SlotRefundRaw); }
            set { SlotRefundRaw = Utilities.GetStringFromDateTime(value); }
        }

        [JsonProperty("TotalKeysAwarded")]
        public virtual long? TotalKeysAwarded { get; set; }

        [JsonProperty("Tutorial")]
        public virtual bool? Tutorial { get; set; }

        /// <summary>
        /// When the member is absent the list stays null rather than empty.
        /// </summary>
        [JsonProperty("UnlockedTowns")]
        public virtual IList<string> UnlockedTowns { get; set; }

        [JsonProperty("VIPProgressionRemaining")]
        public virtual long? VIPProgressionRemaining { get; set; }

        [JsonProperty("VIPProgressionTotal")]
        public virtual long? VIPProgressionTotal { get; set; }

        /// <summary>
        /// It has no JsonProperty attribute, so Newtonsoft uses the property name ETag as the
        /// member name.
        /// </summary>
        public virtual string ETag { get; set; }
    }
}
