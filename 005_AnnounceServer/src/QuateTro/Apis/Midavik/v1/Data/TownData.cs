/*
 * Describes one town: its names, type, enabled flag and ticket price, the slot games it contains
 * as SlotGameReference objects, and string lists of heist IDs, heist names, open heists and open
 * slots.
 */
using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class TownData : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("Enabled")]
    public virtual Nullable<bool> Enabled { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Games")]
    public virtual System.Collections.Generic.IList<SlotGameReference> Games { get; set; }

    /// <summary>
    /// HeistIDs and HeistNames are separate lists; nothing in this class ties their lengths or
    /// order together, so code must not assume matching indices.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("HeistIDs")]
    public virtual System.Collections.Generic.IList<string> HeistIDs { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("HeistNames")]
    public virtual System.Collections.Generic.IList<string> HeistNames { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("HeistsOpen")]
    public virtual System.Collections.Generic.IList<string> HeistsOpen { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("HumanName")]
    public virtual string HumanName { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Name")]
    public virtual string Name { get; set; }

    /// <summary>
    /// SlotStakes is a list of nullable longs, so single entries may be JSON null as well as the
    /// whole list being absent.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("SlotStakes")]
    public virtual System.Collections.Generic.IList<Nullable<long>> SlotStakes { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("SlotsOpen")]
    public virtual System.Collections.Generic.IList<string> SlotsOpen { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("TicketPrice")]
    public virtual Nullable<long> TicketPrice { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Type")]
    public virtual string Type { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
