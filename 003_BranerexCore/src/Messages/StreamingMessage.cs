/*
 * Four separate streaming flags, Active, Eligible, Enabled and Reported, each false by default.
 */
namespace Branerex.Core.Messages
{
    public class StreamingMessage
    {
        public bool Active { get; set; }

        public bool Eligible { get; set; }

        public bool Enabled { get; set; }

        public bool Reported { get; set; }
    }
}
