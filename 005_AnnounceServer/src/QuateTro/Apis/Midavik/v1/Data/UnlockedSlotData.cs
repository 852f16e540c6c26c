/*
 * Names one unlocked slot by string ID, Name and the Town it belongs to, where Town is a string
 * rather than a numeric ID.
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class UnlockedSlotData : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("ID")]
    public virtual string ID { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Name")]
    public virtual string Name { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Town")]
    public virtual string Town { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
