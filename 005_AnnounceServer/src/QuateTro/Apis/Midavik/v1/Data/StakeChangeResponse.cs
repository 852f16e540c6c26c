/*
 * Reports which stake limits a change affected, as three nullable flags for default, maximum and
 * minimum; a flag left null means the JSON did not include it.
 */
using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class StakeChangeResponse : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("DefaultChanged")]
    public virtual Nullable<bool> DefaultChanged { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("MaxChanged")]
    public virtual Nullable<bool> MaxChanged { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("MinChanged")]
    public virtual Nullable<bool> MinChanged { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
