/*
 * Password reset request holding only the email.
 */
namespace Branerex.Core.Providers.Net.Requests
{
    public class RequestResetPasswordDTO
    {
        public string email;
    }
}
