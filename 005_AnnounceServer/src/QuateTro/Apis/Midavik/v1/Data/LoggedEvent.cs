using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  /// <summary>
  /// Wire shape for one logged event. Each JSON key is fixed by its attribute, so a property can be
  /// renamed but changing a key string breaks the wire format.
  /// </summary>
  public class LoggedEvent : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("AssociatedUser")]
    public virtual string AssociatedUser { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("EndingValue")]
    public virtual Nullable<long> EndingValue { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("EventType")]
    public virtual string EventType { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("OtherData")]
    public virtual object OtherData { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("StartingValue")]
    public virtual Nullable<long> StartingValue { get; set; }

    /// <summary>
    /// <para>The value of the "Triggered" property, in its raw form.
    /// This value may be <c>null</c> if the resource has not yet been deserialized yet, in which case you should use Triggered.
    /// </para>
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("Triggered")]
    public virtual string TriggeredRaw { get; set; }

    /// <summary>
    /// <para>The typed value of the "Triggered" property.</para>
    /// </summary>
    [Newtonsoft.Json.JsonIgnoreAttribute]
    public virtual System.Nullable<System.DateTime> Triggered
    {
      get
      {
        // Parsed from TriggeredRaw on every read and never cached, so a change to the raw string
        // shows here at once.
        return Google.Apis.Util.Utilities.GetDateTimeFromString(TriggeredRaw);
      }
      set
      {
        TriggeredRaw = Google.Apis.Util.Utilities.GetStringFromDateTime(value);
      }
    }
    
    public virtual string ETag { get; set; }

  }

}
