/*
 * Wraps System.Threading.Timer so callers subscribe to a Tick event instead of passing a callback.
 * The timer starts stopped and runs only after Change sets a due time and period, and Tick is
 * raised on a thread-pool thread.
 */
using System;
using System.Threading;

namespace Branerex.Common.Timers
{
    public class ThreadingTimer : IDisposable, IThreadingTimer
    {
        private readonly Timer          _timer;
        public event EventHandler       Tick;
        public ThreadingTimer() =>
            _timer = new Timer(
                Callback,
                null,
                Timeout.InfiniteTimeSpan,
                Timeout.InfiniteTimeSpan);
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Blocking until the wait handle is signaled makes Dispose return only after any
            // running Tick handler finishes; if the timer was already disposed, Dispose returns
            // false and nothing is awaited.
            using (var waitHandle = new ManualResetEvent(false))
            {
                if (_timer.Dispose(waitHandle))
                    waitHandle.WaitOne();
            }
        }
        private void Callback(Object state) => OnTick();
        public void Change(TimeSpan dueTime, TimeSpan period) =>
            _timer.Change(dueTime, period);
        private void OnTick() =>
            Tick?.Invoke(this, EventArgs.Empty);
    }
}
