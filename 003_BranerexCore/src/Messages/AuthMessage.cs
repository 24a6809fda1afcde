/*
 * Two flags, Authorized and External, both false until set.
 */
namespace Branerex.Core.Messages
{
    public class AuthMessage
    {
        public bool Authorized { get; set; }
        public bool External { get; set; }
    }
}
