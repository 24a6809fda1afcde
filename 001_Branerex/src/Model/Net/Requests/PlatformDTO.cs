/*
 * Device description that is serialized to JSON and base64-encoded into the x-platform header.
 */
namespace Branerex.Model.Net.Requests
{
  internal class PlatformDTO
  {
    public string platform;
    public string manufacturer;
    public string model;
    public string os;
    public string os_version;
  }
}
