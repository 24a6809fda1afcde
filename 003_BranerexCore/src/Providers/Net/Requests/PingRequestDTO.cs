/*
 * Request that carries only the vid.
 */
namespace Branerex.Core.Providers.Net.Requests
{
    public class PingRequestDTO
    {
        public string vid;
    }
}
