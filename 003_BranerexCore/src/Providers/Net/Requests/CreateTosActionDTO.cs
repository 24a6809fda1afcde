/*
 * Terms action request whose action field stays "skipped" unless it is overwritten.
 */
namespace Branerex.Core.Providers.Net.Requests
{
    public class CreateTosActionDTO
    {
        public string tos_version;
        public string action = "skipped";
    }
}
