/*
 * Email and password credentials, both empty strings until assigned.
 */
namespace Branerex.Core.Data
{
    public class LoginData
    {
        public string Email { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;
    }
}
