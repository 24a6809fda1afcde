/*
 * Sign-up input of email, password and coupon, all starting as empty strings.
 */
namespace Branerex.Core.Data
{
    public class SignupData
    {
        public string Email { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public string Coupon { get; set; } = string.Empty;
    }
}
