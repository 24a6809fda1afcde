/*
 * Wraps Newtonsoft.Json. Deserialize uses the default settings, while Serialize leaves out null
 * fields, so unset optional request fields such as the coupon are absent from the JSON.
 */
using Newtonsoft.Json;

namespace Branerex.Model.Serialization
{
  internal class JsonSerializer : IJsonSerializer
  {
    /// <summary>
    /// Returns null for empty text or JSON null, which NetClient handles for the ping and error
    /// bodies.
    /// </summary>
    public T Deserialize<T>(string text) => JsonConvert.DeserializeObject<T>(text);

    public string Serialize(object data)
    {
      var settings = new JsonSerializerSettings
      {
        NullValueHandling = NullValueHandling.Ignore
      };

      return JsonConvert.SerializeObject(data, settings);
    }
  }
}
