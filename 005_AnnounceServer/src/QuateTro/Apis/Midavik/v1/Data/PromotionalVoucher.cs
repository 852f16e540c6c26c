using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class PromotionalVoucher : Google.Apis.Requests.IDirectResponseSchema
  {
  
    /// <summary>
    /// <para>The value of the "DueDate" property, in its raw form.
    /// This value may be <c>null</c> if the resource has not yet been deserialized yet, in which case you should use
    /// Due<see cref="Date" />.</para>
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("DueDate")]
    public virtual string DueDateRaw { get; set; }

    /// <summary>
    /// <para>The typed value of the "DueDate" property.</para>
    /// </summary>
    [Newtonsoft.Json.JsonIgnoreAttribute]
    public virtual System.Nullable<System.DateTime> DueDate
    {
      get
      {
        // Parsed from DueDateRaw on each read. Only DueDateRaw is serialized, so a value set here
        // reaches the JSON only through that string.
        return Google.Apis.Util.Utilities.GetDateTimeFromString(DueDateRaw);
      }
      set
      {
        DueDateRaw = Google.Apis.Util.Utilities.GetStringFromDateTime(value);
      }
    }

    [Newtonsoft.Json.JsonPropertyAttribute("Keys")]
    public virtual Nullable<long> Keys { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Message")]
    public virtual string Message { get; set; }

    /// <summary>
    /// A double rather than a long, so fractional multipliers round-trip. A missing key leaves it
    /// null.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("Multiplier")]
    public virtual Nullable<double> Multiplier { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Package")]
    public virtual string Package { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("PromotionID")]
    public virtual string PromotionID { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("UserGUID")]
    public virtual string UserGUID { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
