/*
 * Contract that asynchronously refreshes data for an IdData, updates a stored email, and clears
 * it.
 */
using System.Threading;
using System.Threading.Tasks;
using Branerex.Core.Data;

namespace Branerex.Core.Components
{
    public interface IInformation
    {
        void Clear();

        Task RefreshAsync(IdData id, CancellationToken cancellationToken);
        void Update(string email);
    }
}
