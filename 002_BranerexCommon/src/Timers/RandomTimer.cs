/*
 * A timer whose Interval, in whole milliseconds, is drawn anew on every read from MinInterval to
 * MaxInterval inclusive. One lock covers both bounds and the shared Random, which is not thread
 * safe.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Common.Timers
{
    public class RandomTimer : TimerBase
    {
        public RandomTimer(TimeSpan min, TimeSpan max, Func<CancellationToken, Task> operation) : base(operation)
        {
            MinInterval = min;
            MaxInterval = max;
        }

        public TimeSpan MinInterval
        {
            get
            {
                lock (_guard)
                    return TimeSpan.FromMilliseconds(_min);
            }
            set
            {
                lock (_guard)
                    _min = (int)value.TotalMilliseconds;
            }
        }
        public TimeSpan MaxInterval
        {
            get
            {
                lock (_guard)
                    return TimeSpan.FromMilliseconds(_max);
            }
            set
            {
                lock (_guard)
                    _max = (int)value.TotalMilliseconds;
            }
        }

        protected override int Interval
        {
            get
            {
                // The +1 makes the upper bound inclusive: min 1 s and max 3 s call Next(1000,
                // 3001), giving 1000 to 3000. Equal bounds give that value, and a max more than
                // one millisecond below min makes Next throw.
                lock (_guard)
                    return _random.Next(_min, _max + 1);
            }
        }

        private readonly object _guard = new object();
        private readonly Random _random = new Random();
        private int _min;
        private int _max;
    }
}
