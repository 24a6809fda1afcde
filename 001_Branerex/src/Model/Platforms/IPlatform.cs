/*
 * Read-only device, manufacturer and OS description plus a Uid string.
 */
namespace Branerex.Model.Platforms
{
	internal interface IPlatform
	{
		string Name { get; }
		string Manufacturer { get; }
		string Model { get; }
		string Os { get; }
		string OsVersion { get; }
		string Uid { get; }
	}
}
