/*
 * Terms text paired with its tos_version.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class TosTextDTO
    {
        public string text;
        public string tos_version;
    }
}
