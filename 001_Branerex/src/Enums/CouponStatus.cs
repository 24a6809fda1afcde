/*
 * Coupon result states; None is explicitly zero, so a default value means None.
 */
namespace Branerex.Enums
{
    public enum CouponStatus
    {
        None = 0,
        Error,
        Success,
        Unknown
    }
}
