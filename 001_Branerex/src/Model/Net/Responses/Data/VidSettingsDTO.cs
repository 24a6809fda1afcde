/*
 * Settings payload with one flag for whether streaming is enabled.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class VidSettingsDTO
	{
		public bool streaming_enabled;
	}
}
