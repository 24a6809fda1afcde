/*
 * Generic envelope of meta and data; the new() constraints let both be created at construction, so
 * neither starts null.
 */
namespace Branerex.Core.Providers.Net.Responses
{
    public class ResponseDTO<T, U>
        where T : new()
        where U : new()
    {
        public T meta = new();
        public U data = new();
    }
}
