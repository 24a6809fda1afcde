/*
 * Wraps Newtonsoft.Json with default settings for reading; writing leaves out null-valued
 * properties, so they are absent from the JSON rather than written as null.
 */
using Newtonsoft.Json;

namespace Branerex.Common.Serializers
{
    public class JsonSerializer : IJsonSerializer
    {
        public T Deserialize<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text);
        }

        public string Serialize(object data)
        {
            var settings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            return JsonConvert.SerializeObject(data, settings);
        }
    }
}
