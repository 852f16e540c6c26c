/*
 * JSON model whose "viewdata" property maps to the Viewdata type.
 */
using Newtonsoft.Json;

namespace Core.Data.Web.API
{
    public class WebViewData
    {
        [JsonProperty("viewdata")]
        public Viewdata Viewdata { get; set; }
    }
}
