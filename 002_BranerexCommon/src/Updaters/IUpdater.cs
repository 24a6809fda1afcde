/*
 * Schedules recurring work that first runs after dueTime and then repeats every period.
 */
using System;

namespace Branerex.Common.Updaters
{
    public interface IUpdater
    {
        void Schedule(TimeSpan dueTime, TimeSpan period);
    }
}
