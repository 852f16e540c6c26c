/*
 * Identifies one slot game as listed inside a town: string ID, Name and NRGSID, the home town as a
 * string alongside a numeric TownID, and a MinimumBet held as a nullable long.
 */
using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class SlotGameReference : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("HomeTown")]
    public virtual string HomeTown { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("ID")]
    public virtual string ID { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("MinimumBet")]
    public virtual Nullable<long> MinimumBet { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("NRGSID")]
    public virtual string NRGSID { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Name")]
    public virtual string Name { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("TownID")]
    public virtual Nullable<long> TownID { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
