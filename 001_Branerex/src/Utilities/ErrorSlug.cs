/*
 * Groups error identifier slugs as string constants so callers share one spelling. Because C#
 * inlines const values into every assembly that uses them, changing a value requires rebuilding
 * those assemblies.
 */
namespace Branerex.Utilities
{
    public static class ErrorSlug
    {
        /// <summary>
        /// Default is the generic slug; the others name specific failures such as credentials,
        /// timeouts, device limits, coupons and blocked users.
        /// </summary>
        public const string Default = "whoops";
        public const string InvalidCredentials = "not_valid_login_credentials";
        public const string DisabledUser = "user_disabled";
        public const string InvalidVid = "not_valid_vid";
        public const string EmailAlreadyUsed = "email_already_used";
        public const string BlankVid = "vid_must_not_be_blank";
        public const string MaxRegistrations = "error_max_registrations_reached";
        public const string TooManyAttempts = "too_many_attempts";
        public const string LoginTimeout = "login_timeout";
        public const string SignupTimeout = "signup_timeout";
        public const string ResetTimeout = "reset_timeout";
        public const string TooManyDevices = "too_many_devices";
        public const string CouponExpired = "coupon_expired";
        public const string NotFound = "resource_not_found";
        public const string InvalidCurrentPassword = "not_valid_current_password";
        public const string UserBlocked = "user_blocked";
    }
}
