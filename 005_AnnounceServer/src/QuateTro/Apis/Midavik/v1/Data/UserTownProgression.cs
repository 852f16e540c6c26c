/*
 * Describes a user's state in one town as a JSON body mapped by Newtonsoft, mixing nullable
 * counters and flags with lists of nullable values.
 */
using System.Collections.Generic;

using Google.Apis.Requests;

using Newtonsoft.Json;

namespace QuateTro.Apis.Midavik.v1.Data
{
	public class UserTownProgression : IDirectResponseSchema
	{
		[JsonProperty("Complete")]
		public virtual bool? Complete { get; set; }

		[JsonProperty("GUID")]
		public virtual string GUID { get; set; }

		[JsonProperty("Games")]
		public virtual long? Games { get; set; }

		/// <summary>
		/// Nothing here checks these lists against Games or Heists; their lengths come straight
		/// from the JSON.
		/// </summary>
		[JsonProperty("GamesUnlocked")]
		public virtual IList<bool?> GamesUnlocked { get; set; }

		[JsonProperty("HeistStars")]
		public virtual IList<long?> HeistStars { get; set; }

		[JsonProperty("Heists")]
		public virtual long? Heists { get; set; }

		[JsonProperty("HeistsCounts")]
		public virtual IList<long?> HeistsCounts { get; set; }

		[JsonProperty("TimesVisited")]
		public virtual long? TimesVisited { get; set; }

		[JsonProperty("Town")]
		public virtual string Town { get; set; }

		[JsonProperty("Unlocked")]
		public virtual bool? Unlocked { get; set; }

		/// <summary>
		/// It has no JsonProperty attribute, so it is serialized under its own name.
		/// </summary>
		public virtual string ETag { get; set; }
	}
}
