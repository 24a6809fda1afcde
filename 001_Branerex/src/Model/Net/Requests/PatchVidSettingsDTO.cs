/*
 * Body of the PATCH to a vid's settings, carrying only the streaming flag.
 */
namespace Branerex.Model.Net.Requests
{
  internal class PatchVidSettingsDTO
  {
    public bool streaming_enabled;
  }
}
