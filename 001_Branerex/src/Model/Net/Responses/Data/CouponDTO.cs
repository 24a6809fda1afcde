/*
 * Coupon response payload: type, expiry flag, description and the code itself.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class CouponDTO
	{
		public string type;
		public bool expired;
		public string description;
		public string coupon_code;
	}
}
