/*
 * Turns JSON text into a requested type and any object back into text.
 */
namespace Branerex.Model.Serialization
{
	internal interface IJsonSerializer
	{
		T Deserialize<T>(string text);
		string Serialize(object data);
	}
}
