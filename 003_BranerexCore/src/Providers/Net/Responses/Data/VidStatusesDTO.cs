/*
 * Status reply with one streaming flag.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class VidStatusesDTO
    {
        public bool streaming;
    }
}
