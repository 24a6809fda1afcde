/*
 * Contract of read-write typed feature values: bools for toggles, ints for intervals and delays,
 * strings for text and links, a float sample rate, and enums from other namespaces for proxy and
 * web-view modes.
 */
using Branerex.Common.WebView2;
using Branerex.Proxies;

namespace Branerex.Core.Configuration
{
    public interface IFeatureSettings
    {
        bool DarkModeFeature { get; set; }
        int FeatureUpdateIntervalFeature { get; set; }
        ProxyMode ProxyModeFeature { get; set; }
        string JtBannerTextFeature { get; set; }
        /// <summary>
        /// The min and max intervals are separately settable integers, so nothing here keeps min at
        /// or below max.
        /// </summary>
        int BalanceTimerIntervalMinFeature { get; set; }
        int BalanceTimerIntervalMaxFeature { get; set; }
        string SentryDsnFeature { get; set; }
        float SentrySampleRateFeature { get; set; }
        string CouponDescriptionsFeature { get; set; }
        WebViewMode WebViewModeFeature { get; set; }
        string ExternalLinksFeature { get; set; }
        bool AnnounceKitFeature { get; set; }
        string AnnounceKitLinkFeature { get; set; }
        int LoadingDelayFeature { get; set; }
    }
}
