/*
 * Holds one user's balances, keyed by GUID, for three quantities named C1, C2 and C3, each with
 * matching Spent and Won totals, all as nullable longs.
 */
using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class UserCredit : Google.Apis.Requests.IDirectResponseSchema
  {
  
    /// <summary>
    /// Each amount is Nullable&lt;long&gt;: an omitted JSON key stays null, which differs from an
    /// explicit 0, so code that sums these must decide how to treat null.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("C1")]
    public virtual Nullable<long> C1 { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("C1Spent")]
    public virtual Nullable<long> C1Spent { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("C1Won")]
    public virtual Nullable<long> C1Won { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("C2")]
    public virtual Nullable<long> C2 { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("C2Spent")]
    public virtual Nullable<long> C2Spent { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("C2Won")]
    public virtual Nullable<long> C2Won { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("C3")]
    public virtual Nullable<long> C3 { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("C3Spent")]
    public virtual Nullable<long> C3Spent { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("C3Won")]
    public virtual Nullable<long> C3Won { get; set; }

    /// <summary>
    /// GUID is a plain string; this class does not check its format.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("GUID")]
    public virtual string GUID { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
