/*
 * A timer with a fixed Interval in milliseconds set from a TimeSpan; fractions are dropped, so 1.9
 * ms becomes 1.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Common.Timers
{
    public class SteadyTimer : TimerBase
    {
        public SteadyTimer(TimeSpan interval, Func<CancellationToken, Task> operation) : base(operation)
        {
            TimeInterval = interval;
        }

        public TimeSpan TimeInterval
        {
            get => TimeSpan.FromMilliseconds(_interval);
            set => _interval = (int)value.TotalMilliseconds;
        }
        protected override int Interval => _interval;

        private int _interval;
    }
}
