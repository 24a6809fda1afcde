/*
 * Contract for terms status per IdData: UpdateAsync records a TosData, and VerifyAsync answers
 * asynchronously with a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using Branerex.Core.Data;

namespace Branerex.Core.Components
{
    public interface ITerms
    {
        Task UpdateAsync(IdData id, TosData status, CancellationToken cancellationToken);

        Task<bool> VerifyAsync(IdData id, CancellationToken cancellationToken);
    }
}
