/*
 * Tracks one user's free-credit state by GUID: nullable long values for C1 claimed through
 * Facebook, Twitter and at intervals, C2 claimed at intervals, and the next Facebook, Twitter and
 * interval credit.
 */
using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class UserFreeCreditTimers : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("FacebookC1Claimed")]
    public virtual Nullable<long> FacebookC1Claimed { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("GUID")]
    public virtual string GUID { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("IntervalC1Claimed")]
    public virtual Nullable<long> IntervalC1Claimed { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("IntervalC2Claimed")]
    public virtual Nullable<long> IntervalC2Claimed { get; set; }

    /// <summary>
    /// The Next fields are plain longs rather than DateTime values, unlike the date fields
    /// elsewhere in this namespace that pair a raw string with a typed wrapper.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("NextFacebookCredit")]
    public virtual Nullable<long> NextFacebookCredit { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("NextIntervalCredit")]
    public virtual Nullable<long> NextIntervalCredit { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("NextTwitterCredit")]
    public virtual Nullable<long> NextTwitterCredit { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("TwitterC1Claimed")]
    public virtual Nullable<long> TwitterC1Claimed { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
