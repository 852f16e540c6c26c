using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class UserData : Google.Apis.Requests.IDirectResponseSchema
  {
  
    /// <summary>
    /// Nullable flag: a missing key gives null, so test with == true to treat unknown as false.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("CanCheat")]
    public virtual Nullable<bool> CanCheat { get; set; }

    /// <summary>
    /// Null when absent, which is distinct from zero connections.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("Connections")]
    public virtual Nullable<long> Connections { get; set; }

    /// <summary>
    /// Numeric, unlike LastClientVersion, which is kept as a string.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("EconomyVersion")]
    public virtual Nullable<long> EconomyVersion { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("GUID")]
    public virtual string GUID { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("LastClientVersion")]
    public virtual string LastClientVersion { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("LastPlatform")]
    public virtual string LastPlatform { get; set; }

    /// <summary>
    /// <para>The value of the "LastStartup" property, in its raw form.
    /// This value may be <c>null</c> if the resource has not yet been deserialized yet, in which case you should use
    /// Last<see cref="Startup" />.</para>
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("LastStartup")]
    public virtual string LastStartupRaw { get; set; }

    /// <summary>
    /// <para>The typed value of the "LastStartup" property.</para>
    /// </summary>
    [Newtonsoft.Json.JsonIgnoreAttribute]
    public virtual System.Nullable<System.DateTime> LastStartup
    {
      get
      {
        // Parsed from LastStartupRaw on every read and not cached. Only the raw string is
        // serialized.
        return Google.Apis.Util.Utilities.GetDateTimeFromString(LastStartupRaw);
      }
      set
      {
        LastStartupRaw = Google.Apis.Util.Utilities.GetStringFromDateTime(value);
      }
    }

    [Newtonsoft.Json.JsonPropertyAttribute("TestUser")]
    public virtual Nullable<bool> TestUser { get; set; }

    /// <summary>
    /// <para>The value of the "UserCreation" property, in its raw form.
    /// This value may be <c>null</c> if the resource has not yet been deserialized yet, in which case you should use
    /// User<see cref="Creation" />.</para>
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("UserCreation")]
    public virtual string UserCreationRaw { get; set; }

    /// <summary>
    /// <para>The typed value of the "UserCreation" property.</para>
    /// </summary>
    [Newtonsoft.Json.JsonIgnoreAttribute]
    public virtual System.Nullable<System.DateTime> UserCreation
    {
      get
      {
        // Same pattern as LastStartup. UserCreationRaw holds the wire value, and this property
        // converts on each get and set.
        return Google.Apis.Util.Utilities.GetDateTimeFromString(UserCreationRaw);
      }
      set
      {
        UserCreationRaw = Google.Apis.Util.Utilities.GetStringFromDateTime(value);
      }
    }

    [Newtonsoft.Json.JsonPropertyAttribute("UserRedirect")]
    public virtual string UserRedirect { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
