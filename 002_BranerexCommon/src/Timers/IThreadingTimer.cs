/*
 * Timer that raises Tick; Change sets the delay before the first tick and the interval between
 * later ticks.
 */
using System;

namespace Branerex.Common.Timers
{
    public interface IThreadingTimer
    {
        event EventHandler Tick;

        void Change(TimeSpan dueTime, TimeSpan period);
    }
}
