/*
 * Account creation request with email, password, vid and coupon; accepted_terms is preset to true
 * and stays true unless changed.
 */
namespace Branerex.Core.Providers.Net.Requests
{
    public class CreateUserDTO
    {
        public string email;
        public string password;
        public string vid;
        public string coupon;
        public bool accepted_terms = true;
    }
}
