/*
 * Holds a JsonMap of properties plus an optional nested PropertyContainer under "propertiesFrom",
 * so containers can chain inside one another.
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class PropertyContainer : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("properties")]
    public virtual JsonMap Properties { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("propertiesFrom")]
    public virtual PropertyContainer PropertiesFrom { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
