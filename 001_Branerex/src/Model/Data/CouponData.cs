/*
 * Coupon code, type and expiry flag; a new instance counts as expired until Expired is set.
 */
namespace Branerex.Model.Data
{
	internal class CouponData
	{
		public string Code { get; set; } = string.Empty;
		public bool Expired { get; set; } = true;
		public string Type { get; set; } = string.Empty;
	}
}
