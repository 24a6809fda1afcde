/*
 * A single streaming_enabled flag for a settings update.
 */
namespace Branerex.Core.Providers.Net.Requests
{
    public class PatchVidSettingsDTO
    {
        public bool streaming_enabled;
    }
}
