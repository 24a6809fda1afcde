/*
 * Response holding a single vid string.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class VidDTO
    {
        public string vid;
    }
}
