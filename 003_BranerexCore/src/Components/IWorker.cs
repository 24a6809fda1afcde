/*
 * Contract with two paired switches, AllowAsync/Forbid and EnableAsync/Disable, where only
 * switching on is asynchronous and cancellable, plus Initiate.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Core.Components
{
    public interface IWorker
    {
        Task AllowAsync(CancellationToken cancellationToken);

        void Forbid();

        Task EnableAsync(CancellationToken cancellationToken);

        void Disable();

        void Initiate();
    }
}
