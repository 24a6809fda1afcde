/*
 * Platform description: platform, manufacturer, model, OS name and OS version, all as strings.
 */
namespace Branerex.Core.Providers.Net.Requests
{
    public class PlatformDTO
    {
        public string platform;
        public string manufacturer;
        public string model;
        public string os;
        public string os_version;
    }
}
