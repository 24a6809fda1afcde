/*
 * Allowed, Enabled and Started flags, each false by default.
 */
namespace Branerex.Core.Messages
{
    public class WorkerMessage
    {
        public bool Allowed { get; set; }
        public bool Enabled { get; set; }
        public bool Started { get; set; }
    }
}
