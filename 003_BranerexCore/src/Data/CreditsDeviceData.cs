/*
 * Groups the Today and Total credit values reported for a device.
 */
namespace Branerex.Core.Data
{
    public class CreditsDeviceData
    {
        public CreditsData Today { get; set; }
        public CreditsData Total { get; set; }
    }
}
