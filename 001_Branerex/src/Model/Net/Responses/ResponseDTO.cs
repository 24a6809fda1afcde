/*
 * Generic envelope of meta and data; the new() constraints let both start non-null.
 */
namespace Branerex.Model.Net.Responses
{
	internal class ResponseDTO<T, U>
		where T : new()
		where U : new()
	{
		public T meta = new T();
		public U data = new U();
	}
}
