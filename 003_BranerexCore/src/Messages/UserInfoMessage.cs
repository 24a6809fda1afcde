/*
 * User id, email and earning flag, each of which may be null.
 */
namespace Branerex.Core.Messages
{
    public class UserInfoMessage
    {
        public string? Id { get; set; }

        public string? Email { get; set; }

        public bool? Earning { get; set; }
    }
}
