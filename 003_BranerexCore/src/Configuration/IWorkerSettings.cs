/*
 * Settings contract with a single read-write Allowed flag.
 */
namespace Branerex.Core.Configuration
{
    public interface IWorkerSettings
    {
        bool Allowed { get; set; }
    }
}
