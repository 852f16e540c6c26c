/*
 * Wraps a list of CurrentStakes entries under the JSON key "Stakes", with the ETag required by
 * IDirectResponseSchema.
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class TownStakes : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("Stakes")]
    public virtual System.Collections.Generic.IList<CurrentStakes> Stakes { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
