/*
 * Serialises and parses the web slot models with one shared Newtonsoft.Json settings object.
 */
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Core.Data.Web
{
    public class SlotDataSerialiser
    {
        /// <summary>
        /// Metadata such as $type is not handled specially. Date-like strings stay strings unless
        /// the target member is a date type, where ISO dates without an offset are read as UTC.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter
                {
                    DateTimeStyles = DateTimeStyles.AssumeUniversal,
                }
            },
        };

        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public static T Deserialize<T>(string json)
        {
            var value = JsonConvert.DeserializeObject(json, typeof(T), Settings);
            // A JSON null yields default(T): null for classes, 0 for long.
            return value == null ? default(T) : (T) value;
        }

    }
}
