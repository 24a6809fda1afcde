/*
 * Describes the host device: a name, manufacturer, model, OS name and version, and an identifier
 * string.
 */
namespace Branerex.Common.Host
{
    public interface IPlatform
    {
        string Name { get; }
        string Manufacturer { get; }
        string Model { get; }
        string Os { get; }
        string OsVersion { get; }
        string Id { get; }
    }
}
