/*
 * Groups a series of TrackedMetricSnapshot entries under one metric Name; each snapshot carries
 * its own date, metric name and value.
 */
namespace QuateTro.Apis.Midavik.v1.Data
{
  public class TrackedMetricOverTime : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("Data")]
    public virtual System.Collections.Generic.IList<TrackedMetricSnapshot> Data { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Name")]
    public virtual string Name { get; set; }
    
    public virtual string ETag { get; set; }

  }

}
