/*
 * Contract with an asynchronous UpdateAsync refresh plus synchronous IsEnabled and typed
 * GetValue<T> lookups by string key.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Core.FeatureFlags
{
    public interface IFeatureRepository
    {
        Task UpdateAsync(CancellationToken cancellationToken);

        bool IsEnabled(string key);

        T GetValue<T>(string key);
    }
}
