/*
 * Stores four per-user presentation values through the inherited string-keyed indexer. Each
 * property casts the stored object back to its own type. Each default is given as a string that
 * has to convert to that property's type.
 */
using System.Configuration;
using Branerex.Core.Configuration;
using Branerex.Enums;

namespace Branerex.Configuration
{
    [SettingsGroupName("Branerex.Properties.Settings")]
    public class PresentationSettings : CoreSettings, IPresentationSettings
    {
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NotifyStreaming
        {
            // nameof keeps the indexer key the same as the property name, so renaming the property
            // also renames the stored key.
            get => (bool)this[nameof(NotifyStreaming)];
            set => this[nameof(NotifyStreaming)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Verified
        {
            get => (bool)this[nameof(Verified)];
            set => this[nameof(Verified)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SydevikPromoOpened
        {
            get => (bool)this[nameof(SydevikPromoOpened)];
            set => this[nameof(SydevikPromoOpened)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("Light")]
        public ThemeType Theme
        {
            // The default string "Light" has to name a ThemeType member, so renaming that member
            // would break the default.
            get => (ThemeType)this[nameof(Theme)];
            set => this[nameof(Theme)] = value;
        }
    }
}
