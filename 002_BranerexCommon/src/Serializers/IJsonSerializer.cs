/*
 * Converts between JSON text and objects; on deserialization the caller chooses the target type
 * through T.
 */
namespace Branerex.Common.Serializers
{
    public interface IJsonSerializer
    {
        T Deserialize<T>(string text);
        string Serialize(object data);
    }
}
