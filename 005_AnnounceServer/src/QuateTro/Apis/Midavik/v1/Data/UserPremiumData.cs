using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  /// <summary>
  /// JSON keys come from the attributes, so a property can be renamed freely, but a key string
  /// cannot change without breaking the wire format.
  /// </summary>
  public class UserPremiumData : Google.Apis.Requests.IDirectResponseSchema
  {
  
    /// <summary>
    /// <para>The value of the "CreationDate" property, in its raw form.
    /// This value may be <c>null</c> if the resource has not yet been deserialized yet, in which case you should use
    /// Creation<see cref="Date" />.</para>
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("CreationDate")]
    public virtual string CreationDateRaw { get; set; }

    /// <summary>
    /// <para>The typed value of the "CreationDate" property.</para>
    /// </summary>
    [Newtonsoft.Json.JsonIgnoreAttribute]
    public virtual System.Nullable<System.DateTime> CreationDate
    {
      get
      {
        // Parsed from CreationDateRaw on every read and not cached. Only the raw string is
        // serialized.
        return Google.Apis.Util.Utilities.GetDateTimeFromString(CreationDateRaw);
      }
      set
      {
        CreationDateRaw = Google.Apis.Util.Utilities.GetStringFromDateTime(value);
      }
    }

    [Newtonsoft.Json.JsonPropertyAttribute("ID")]
    public virtual string ID { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("KeysAwarded")]
    public virtual Nullable<long> KeysAwarded { get; set; }

    /// <summary>
    /// <para>The value of the "LastSpinDate" property, in its raw form.
    /// This value may be <c>null</c> if the resource has not yet been deserialized yet, in which case you should use
    /// Last<see cref="Spin" />Date.</para>
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("LastSpinDate")]
    public virtual string LastSpinDateRaw { get; set; }

    /// <summary>
    /// <para>The typed value of the "LastSpinDate" property.</para>
    /// </summary>
    [Newtonsoft.Json.JsonIgnoreAttribute]
    public virtual System.Nullable<System.DateTime> LastSpinDate
    {
      get
      {
        // Same conversion for LastSpinDate; LastSpinDateRaw is the value that reaches the JSON.
        return Google.Apis.Util.Utilities.GetDateTimeFromString(LastSpinDateRaw);
      }
      set
      {
        LastSpinDateRaw = Google.Apis.Util.Utilities.GetStringFromDateTime(value);
      }
    }

    /// <summary>
    /// The totals are nullable longs and a missing key yields null rather than zero, so sums must
    /// check HasValue.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("TotalCash")]
    public virtual Nullable<long> TotalCash { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("TotalKeys")]
    public virtual Nullable<long> TotalKeys { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("TotalPurchases")]
    public virtual Nullable<long> TotalPurchases { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Towns")]
    public virtual Nullable<long> Towns { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
