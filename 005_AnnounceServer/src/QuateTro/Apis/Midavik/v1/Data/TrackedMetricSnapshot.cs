using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class TrackedMetricSnapshot : Google.Apis.Requests.IDirectResponseSchema
  {
  
    /// <summary>
    /// <para>The value of the "Date" property, in its raw form.
    /// This value may be <c>null</c> if the resource has not yet been deserialized yet, in which case you should use
    /// Date.</para>
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("Date")]
    public virtual string DateRaw { get; set; }

    /// <summary>
    /// <para>The typed value of the "Date" property.</para>
    /// </summary>
    [Newtonsoft.Json.JsonIgnoreAttribute]
    public virtual System.Nullable<System.DateTime> Date
    {
      get
      {
        // Parsed from DateRaw on each read. Only DateRaw is serialized; this typed view is ignored
        // by the serializer.
        return Google.Apis.Util.Utilities.GetDateTimeFromString(DateRaw);
      }
      set
      {
        DateRaw = Google.Apis.Util.Utilities.GetStringFromDateTime(value);
      }
    }

    /// <summary>
    /// Carried per snapshot even though TrackedMetricOverTime also has a Name; nothing here checks
    /// that they match.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("MetricName")]
    public virtual string MetricName { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Value")]
    public virtual Nullable<long> Value { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
