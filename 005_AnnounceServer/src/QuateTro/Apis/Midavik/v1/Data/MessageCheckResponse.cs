/*
 * Carries two lists returned together from a message check: bonus voucher entries and promotional
 * voucher entries, each pairing a code with its voucher.
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class MessageCheckResponse : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("Bonuses")]
    public virtual System.Collections.Generic.IList<MessageDataBonusVoucher> Bonuses { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Promotions")]
    public virtual System.Collections.Generic.IList<MessageDataPromotionalVoucher> Promotions { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
