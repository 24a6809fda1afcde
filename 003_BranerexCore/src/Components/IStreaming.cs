/*
 * Contract for streaming state: RefreshAsync and SaveStatusAsync act for an IdData, Permit applies
 * a PermissionData, and Reset takes no input.
 */
using System.Threading;
using System.Threading.Tasks;
using Branerex.Core.Data;

namespace Branerex.Core.Components
{
    public interface IStreaming
    {
        void Permit(PermissionData permission);

        Task RefreshAsync(IdData id, CancellationToken cancellationToken);

        void Reset();

        Task SaveStatusAsync(IdData id, StatusData status, CancellationToken cancellationToken);
    }
}
