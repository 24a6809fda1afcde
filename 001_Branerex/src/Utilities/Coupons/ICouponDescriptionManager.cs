/*
 * Maps a coupon slug string to description text through one lookup method.
 */
namespace Branerex.Utilities.Coupons
{
    public interface ICouponDescriptionManager
    {
        string GetDescription(string slug);
    }
}
