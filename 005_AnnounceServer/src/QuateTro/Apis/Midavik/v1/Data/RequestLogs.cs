/*
 * Response schema that holds only the ETag its interface requires.
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class RequestLogs : Google.Apis.Requests.IDirectResponseSchema
  {
  
    public virtual string ETag { get; set; }

  }

}
