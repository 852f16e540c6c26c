/*
 * Result of a completed purchase: a success flag, a server time as a nullable long, and the user's
 * credit balance as a UserCredit object.
 */
using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class OnPurchaseCompleteResponse : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("CurrentCredit")]
    public virtual UserCredit CurrentCredit { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("ServerTime")]
    public virtual Nullable<long> ServerTime { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Success")]
    public virtual Nullable<bool> Success { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
