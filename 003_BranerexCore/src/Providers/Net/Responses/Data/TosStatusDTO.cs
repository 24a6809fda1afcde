/*
 * Terms status as strings: version, status and the first acceptance time as text.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class TosStatusDTO
    {
        public string version;
        public string status;
        public string first_terms_accepted_at;
    }
}
