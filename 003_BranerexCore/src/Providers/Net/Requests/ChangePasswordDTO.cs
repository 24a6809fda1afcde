/*
 * Request fields for a password change: the current value and the new one.
 */
namespace Branerex.Core.Providers.Net.Requests
{
    public class ChangePasswordDTO
    {
        public string current_password;
        public string new_password;
    }
}
