/*
 * Runs an async operation in a loop until stopped. Start begins the loop once, and StopAsync
 * cancels it and waits for the current pass to finish. Each pass starts the operation together
 * with a delay of Interval milliseconds and waits for both, so passes begin no more often than
 * every Interval. The operation's token is also cancelled once the interval elapses. Start and
 * StopAsync share a lock and the _cts field, whose null state means stopped.
 */
using Branerex.Common.Lockers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Common.Timers
{
    public abstract class TimerBase : IDisposable
    {
        private bool                        _disposed;
        private readonly Locker             _mutex = new Locker();
        private CancellationTokenSource     _cts;
        private Func<CancellationToken, Task> _operation;
        private Task                        _task = Task.CompletedTask;
        
        protected abstract int              Interval { get; }

        public TimerBase(
            Func<CancellationToken, Task> operation) =>
            _operation = operation;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                    _cts?.Cancel();
                
                _disposed = true;
            }
        }
        public void Start()
        {
            using (_mutex.Lock())
            {
                if (_cts == null)
                {
                    _cts = new CancellationTokenSource();
                    // _task holds the loop so StopAsync can await it, and a null _cts lets Start
                    // run again after a stop.
                    _task = ScheduleAsync(_cts);
                }
            }
        }
        public async Task StopAsync(CancellationToken cancellationToken)
        {
            using (await _mutex.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                // Cancelling ends the loop after the current pass; the loop itself disposes the
                // source in its finally block.
                _cts?.Cancel();
                _cts = null;
                await _task.ConfigureAwait(false);
            }
        }
        private async Task ScheduleAsync(
            CancellationTokenSource cts)
        {
            try
            {
                var ct = cts.Token;
                // Interval is read on every pass, so a subclass may change it between passes.
                while (!ct.IsCancellationRequested)
                    await RunAsync(Interval, ct).ConfigureAwait(false);
            }
            finally
            {
                cts.Dispose();
            }
        }
        private async Task RunAsync(
            int interval,
            CancellationToken cancellationToken)
        {
            try
            {
                // With Interval 5000, for example, the operation's token is cancelled five seconds
                // after the pass starts, even without a stop.
                using (var intervalCts = new CancellationTokenSource(interval))
                using (var linkedCts = CancellationTokenSource
                    .CreateLinkedTokenSource(
                        cancellationToken,
                        intervalCts.Token))
                {
                    var delay = Task.Delay(interval, cancellationToken);
                    var task = _operation(linkedCts.Token);
                    // Exceptions from either task, including the delay cancelled by a stop, are
                    // swallowed below, so a failing operation does not end the loop; only the
                    // outer token ends it.
                    await Task.WhenAll(delay, task).ConfigureAwait(false);
                }
            }
            catch (Exception) {  }
        }
    }
}
