/*
 * Wraps Json.NET: both methods build JsonSerializerSettings from a type-name handling mode and an
 * optional contract resolver, then serialize with indented output or deserialize to T. Both
 * default to TypeNameHandling.All, which writes and reads $type metadata.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DRARITEC.Config
{
    public static class JsonUtils
    {
        public static string GetJsonString(object input, TypeNameHandling typeNameHandling = TypeNameHandling.All, IContractResolver contractResolver = null)
        {
            var settings = new JsonSerializerSettings()
            {
                TypeNameHandling = typeNameHandling,
                ContractResolver = contractResolver
            };

            return JsonConvert.SerializeObject(input, Formatting.Indented, settings);
        }

        /// <summary>
        /// Declared as a string extension, so it can be called as
        /// json.GetObjectFromJson&lt;T&gt;().
        /// </summary>
        public static T GetObjectFromJson<T>(this string input, TypeNameHandling typeNameHandling = TypeNameHandling.All, IContractResolver contractResolver = null)
        {
            var settings = new JsonSerializerSettings
            {
                TypeNameHandling = typeNameHandling,
                ContractResolver = contractResolver
            };
            return JsonConvert.DeserializeObject<T>(input, settings);
        }
    }
}
