/*
 * Result of unlocking a game: a success flag and server time, the user's credit as a UserCredit
 * object, and the user's town progression as a UserTownProgression object, all returned from the
 * same response.
 */
using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class UnlockGameResponse : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("Credit")]
    public virtual UserCredit Credit { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("ServerTime")]
    public virtual Nullable<long> ServerTime { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Success")]
    public virtual Nullable<bool> Success { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("TownProgression")]
    public virtual UserTownProgression TownProgression { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
