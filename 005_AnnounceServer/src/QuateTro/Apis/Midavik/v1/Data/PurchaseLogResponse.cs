/*
 * Returns a list of UserPurchase entries under "Purchases"; the list stays null when the JSON
 * omits that key.
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class PurchaseLogResponse : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("Purchases")]
    public virtual System.Collections.Generic.IList<UserPurchase> Purchases { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
