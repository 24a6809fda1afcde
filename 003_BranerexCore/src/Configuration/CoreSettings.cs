/*
 * Keeps per-user values in the base class's string-keyed indexer and exposes them as typed
 * properties, one shared store behind the identifier, worker and feature settings interfaces. Each
 * property is marked user-scoped and gives its default as text, which the settings system converts
 * into the property type, for example "60" into an int or "Default" into an enum member. Getters
 * cast the indexer result straight to the declared type, so a stored value of a different type
 * throws InvalidCastException instead of falling back to the default.
 */
using Branerex.Common.Configuration;
using Branerex.Common.WebView2;
using Branerex.Proxies;
using System.Configuration;

namespace Branerex.Core.Configuration
{
    public class CoreSettings :
        ConfigurationSettingsBase,
        IIdentifierSettings,
        IWorkerSettings,
        IFeatureSettings
    {
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Token
        {
            // The key is nameof(Token), so renaming the property also renames the stored key, and
            // values saved under the old name stop being read; every property below works the same
            // way.
            get => (string)this[nameof(Token)];
            set => this[nameof(Token)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Vid
        {
            get => (string)this[nameof(Vid)];
            set => this[nameof(Vid)] = value;
        }

        /// <summary>
        /// Defaults to true, so a user with no saved value counts as allowed.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Allowed
        {
            get => (bool)this[nameof(Allowed)];
            set => this[nameof(Allowed)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool DarkModeFeature
        {
            get => (bool)this[nameof(DarkModeFeature)];
            set => this[nameof(DarkModeFeature)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("60")]
        public int FeatureUpdateIntervalFeature
        {
            get => (int)this[nameof(FeatureUpdateIntervalFeature)];
            set => this[nameof(FeatureUpdateIntervalFeature)] = value;
        }

        /// <summary>
        /// The default text "Default" must match a member name of ProxyMode, or the default cannot
        /// be converted.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Default")]
        public ProxyMode ProxyModeFeature
        {
            get => (ProxyMode)this[nameof(ProxyModeFeature)];
            set => this[nameof(ProxyModeFeature)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("No $20 threshold!")]
        public string JtBannerTextFeature
        {
            get => (string)this[nameof(JtBannerTextFeature)];
            set => this[nameof(JtBannerTextFeature)] = value;
        }

        /// <summary>
        /// With the defaults the range is 120 to 240; the min and the max are stored and set
        /// independently of each other.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("120")]
        public int BalanceTimerIntervalMinFeature
        {
            get => (int)this[nameof(BalanceTimerIntervalMinFeature)];
            set => this[nameof(BalanceTimerIntervalMinFeature)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("240")]
        public int BalanceTimerIntervalMaxFeature
        {
            get => (int)this[nameof(BalanceTimerIntervalMaxFeature)];
            set => this[nameof(BalanceTimerIntervalMaxFeature)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("https://SENTRY_KEY_PLACEHOLDER@reporting.example/35")]
        public string SentryDsnFeature
        {
            get => (string)this[nameof(SentryDsnFeature)];
            set => this[nameof(SentryDsnFeature)] = value;
        }

        /// <summary>
        /// The default text "0.2" is parsed into a float when no saved value exists.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0.2")]
        public float SentrySampleRateFeature
        {
            get => (float)this[nameof(SentrySampleRateFeature)];
            set => this[nameof(SentrySampleRateFeature)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CouponDescriptionsFeature
        {
            get => (string)this[nameof(CouponDescriptionsFeature)];
            set => this[nameof(CouponDescriptionsFeature)] = value;
        }

        /// <summary>
        /// As with the proxy mode, "Default" must name a WebViewMode member.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Default")]
        public WebViewMode WebViewModeFeature
        {
            get => (WebViewMode)this[nameof(WebViewModeFeature)];
            set => this[nameof(WebViewModeFeature)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ExternalLinksFeature
        {
            get => (string)this[nameof(ExternalLinksFeature)];
            set => this[nameof(ExternalLinksFeature)] = value;
        }

        /// <summary>
        /// Defaults to false, unlike the other boolean settings here, which default to true.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AnnounceKitFeature
        {
            get => (bool)this[nameof(AnnounceKitFeature)];
            set => this[nameof(AnnounceKitFeature)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("https://webassets.example/uploads/2023/11/08123102/announcekit-windows.html")]
        public string AnnounceKitLinkFeature
        {
            get => (string)this[nameof(AnnounceKitLinkFeature)];
            set => this[nameof(AnnounceKitLinkFeature)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("2000")]
        public int LoadingDelayFeature
        {
            get => (int)this[nameof(LoadingDelayFeature)];
            set => this[nameof(LoadingDelayFeature)] = value;
        }
    }
}
