/*
 * Coupon response: type, expired flag, description and code.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class CouponDTO
    {
        public string type;
        public bool expired;
        public string description;
        public string coupon_code;
    }
}
