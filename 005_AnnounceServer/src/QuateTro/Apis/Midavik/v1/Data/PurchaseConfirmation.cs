/*
 * Wraps a single confirmation code, typed as Text and read from the JSON key "ConfirmationCode".
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class PurchaseConfirmation : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("ConfirmationCode")]
    public virtual Text ConfirmationCode { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
