/*
 * Pairs a string Code with a BonusVoucher object, read from and written to the JSON keys "Code"
 * and "Voucher".
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class MessageDataBonusVoucher : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("Code")]
    public virtual string Code { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Voucher")]
    public virtual BonusVoucher Voucher { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
