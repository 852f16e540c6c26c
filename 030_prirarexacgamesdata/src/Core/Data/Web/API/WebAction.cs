/*
 * JSON model for a message whose "action" object carries a name.
 */
using Newtonsoft.Json;

namespace Core.Data.Web.API
{
    public class WebAction
    {
        [JsonProperty("action")]
        public Action Action { get; set; }
    }

    public class Action
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
