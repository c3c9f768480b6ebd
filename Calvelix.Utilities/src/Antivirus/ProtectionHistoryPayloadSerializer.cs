/*
 * Converts protection-history payloads to and from JSON through one shared settings object,
 * writing indented text with enums as names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Calvelix.Utilities.Antivirus
{
    public static class ProtectionHistoryPayloadSerializer
    {
        /// <summary>
        /// Both methods use this instance, so enum names written by ToJson parse back in FromJson
        /// rather than expecting numbers.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonConverterSettings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            Formatting = Formatting.Indented
        };

        public static T FromJson<T>(this string payload)
        {
            return JsonConvert.DeserializeObject<T>(payload, _jsonConverterSettings);
        }

        public static string ToJson<T>(this T payload)
        {
            return JsonConvert.SerializeObject(payload, _jsonConverterSettings);
        }
    }
}
