/*
 * Sign-in data made of Code, Id, Token and Coupon, each defaulting to an empty string rather than
 * null.
 */
namespace Branerex.Core.Data
{
    public class OauthData
    {
        public string Code { get; set; } = string.Empty;

        public string Id { get; set; } = string.Empty;

        public string Token { get; set; } = string.Empty;

        public string Coupon { get; set; } = string.Empty;
    }
}
