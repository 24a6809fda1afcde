/*
 * Ping reply that carries only streaming_eligible.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class PingDTO
    {
        public bool streaming_eligible;
    }
}
