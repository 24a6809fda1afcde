/*
 * Coupon state in which a new instance counts as expired until Expired is set to false.
 */
using System;

namespace Branerex.Core.Data
{
    public class CouponData
    {
        public string Code { get; set; } = string.Empty;

        public bool Expired { get; set; } = true;

        public string? Type { get; set; } = string.Empty;
    }
}
