using System.Configuration;

namespace SyncPlanLite.Properties
{
    /// <summary>
    /// The program's per-user settings (look of the ribbon, saved layouts), kept by .NET's
    /// application settings in the user's profile.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SkinName
        {
            get => (string)this[nameof(SkinName)];
            set => this[nameof(SkinName)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Palette
        {
            get => (string)this[nameof(Palette)];
            set => this[nameof(Palette)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CompactMode
        {
            get => (bool)this[nameof(CompactMode)];
            set => this[nameof(CompactMode)] = value;
        }

        /// <summary>
        /// True in a new version's settings until UserSettingsUpgrader has carried the layouts over.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UpgradeRequired
        {
            get => (bool)this[nameof(UpgradeRequired)];
            set => this[nameof(UpgradeRequired)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string GridLayouts
        {
            get => (string)this[nameof(GridLayouts)];
            set => this[nameof(GridLayouts)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DockManagerLayout
        {
            get => (string)this[nameof(DockManagerLayout)];
            set => this[nameof(DockManagerLayout)] = value;
        }
    }
}
