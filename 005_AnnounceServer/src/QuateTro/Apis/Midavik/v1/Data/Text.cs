/*
 * Response schema with one string read from the JSON key "value", plus its ETag.
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class Text : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("value")]
    public virtual string Value { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
