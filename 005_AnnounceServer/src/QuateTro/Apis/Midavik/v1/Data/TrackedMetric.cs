/*
 * A single named metric reading: a string Name and a nullable long Value, serialized under "Name"
 * and "Value".
 */
using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class TrackedMetric : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("Name")]
    public virtual string Name { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Value")]
    public virtual Nullable<long> Value { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
