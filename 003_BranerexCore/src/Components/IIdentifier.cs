/*
 * Contract for persisting one IdData: Save stores it, LoadAsync reads it back, Clear discards it.
 */
using System.Threading;
using System.Threading.Tasks;
using Branerex.Core.Data;

namespace Branerex.Core.Components
{
    public interface IIdentifier
    {
        void Clear();

        Task<IdData> LoadAsync(CancellationToken cancellationToken);

        void Save(IdData id);
    }
}
