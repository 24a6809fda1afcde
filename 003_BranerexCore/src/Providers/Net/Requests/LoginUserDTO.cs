/*
 * Login request that pairs email and password with the vid.
 */
namespace Branerex.Core.Providers.Net.Requests
{
    public class LoginUserDTO
    {
        public string email;
        public string password;
        public string vid;
    }
}
