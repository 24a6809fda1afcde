/*
 * String constants naming feature flags, usable as the string keys taken by
 * IFeatureRepository.IsEnabled and GetValue<T>.
 */
namespace Branerex.Core.FeatureFlags
{
    public static class FeatureKey
    {
        /// <summary>
        /// Most keys, eight of fourteen, carry a win- prefix; the six others have no prefix.
        /// </summary>
        public const string DarkMode = "win-dark-mode";
        public const string FeatureUpdateInterval = "win-feature-update-interval";
        public const string ProxyMode = "win-proxy-mode";
        public const string JtBannerText = "win-jt-banner";
        public const string BalanceTimerIntervalMin = "win-balance-timer-interval-min";
        public const string BalanceTimerIntervalMax = "win-balance-timer-interval-max";
        public const string SentryDsn = "sentry-dsn";
        public const string SentrySampleRate = "sentry-sample-rate";
        public const string CouponDescriptions = "coupon-description";
        public const string WebViewMode = "win-webview-mode";
        public const string ExternalLinks = "external-links";
        public const string AnnounceKit = "announce-kit";
        public const string AnnounceKitUrl = "announce-kit-url";
        /// <summary>
        /// The constant name LoadingDelay differs from its key text, which ends in loading-timer.
        /// </summary>
        public const string LoadingDelay = "win-loading-timer";
    }
    
}
