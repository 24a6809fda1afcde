/*
 * Carries a single Active flag, false by default.
 */
namespace Branerex.Core.Data
{
    public class StateData
    {
        public bool Active { get; set; }
    }
}
