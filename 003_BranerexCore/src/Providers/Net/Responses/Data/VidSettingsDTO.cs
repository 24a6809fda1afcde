/*
 * Settings reply with one streaming_enabled flag.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class VidSettingsDTO
    {
        public bool streaming_enabled;
    }
}
