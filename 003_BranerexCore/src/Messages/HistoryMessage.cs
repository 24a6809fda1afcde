/*
 * Carries a device history list that may be null.
 */
using Branerex.Core.Data;
using System.Collections.Generic;

namespace Branerex.Core.Messages
{
    public class HistoryMessage
    {
        public IList<HistoryData>? Device { get; set; }
    }
}
