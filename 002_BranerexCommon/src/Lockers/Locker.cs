/*
 * Non-reentrant mutual exclusion for sync and async code: a one-slot semaphore guards the section,
 * and the returned object releases it when disposed. A holder that locks again waits on itself
 * forever.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Common.Lockers
{
    public class Locker
    {
        private readonly SemaphoreSlim _guard = new SemaphoreSlim(1);

        public IDisposable Lock()
        {
            _guard.Wait();
            return new Releaser(_guard);
        }

        public async Task<IDisposable> LockAsync(CancellationToken cancellationToken = default)
        {
            await _guard.WaitAsync(cancellationToken).ConfigureAwait(false);
            return new Releaser(_guard);
        }

        private class Releaser : IDisposable
        {
            private bool _disposed;
            private readonly SemaphoreSlim _guard;

            public Releaser(SemaphoreSlim guard)
            {
                _guard = guard;
            }

            public void Dispose()
            {
                // The flag makes repeat Dispose calls harmless; the semaphore has no maximum, so
                // an extra release would admit two holders.
                if (!_disposed)
                {
                    _disposed = true;
                    _guard.Release();
                }
            }
        }
    }
}
