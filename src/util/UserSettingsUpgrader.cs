using System;
using NLog;
using SyncPlanLite.Properties;

namespace SyncPlanLite.util
{
    /// <summary>
    /// 사용자 레이아웃(GridLayouts·DockManagerLayout)을 이전 버전의 설정에서 이어받게 합니다.
    /// </summary>
    public static class UserSettingsUpgrader
    {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// <c>UpgradeRequired==True</c>일 때, 현재 값이 비어 있고 이전 버전에 값이 있는 레이아웃만 이어받습니다.
        /// 승계 여부와 무관하게 플래그를 내리고 설정을 저장합니다.
        /// </summary>
        public static void UpgradeIfRequired()
        {
            var settings = Settings.Default;
            // Returns early once the flag has been cleared, so carrying values forward happens at
            // most once per flag set.
            if (!settings.UpgradeRequired) return;

            try
            {
                // If the grid layout throws, the dock layout is not attempted. The flag is still
                // cleared in finally.
                CarryForward(nameof(Settings.GridLayouts));
                CarryForward(nameof(Settings.DockManagerLayout));
            }
            catch (Exception ex)
            {
                // 시작을 막지 않는다 — 이번 실행은 기본값으로 기동합니다.
                _log.Warn($"Failed to carry forward user layout settings: {ex.Message}");
            }
            finally
            {
                // Runs even after a failure, so a broken previous version does not retry on every
                // start.
                settings.UpgradeRequired = false;
                settings.Save();
            }
        }

        private static void CarryForward(string key)
        {
            Settings settings = Settings.Default;
            var set = CarriedValue(
                settings[key] as string,
                settings.GetPreviousVersion(key) as string);
            // Null means keep the current value. A non-empty current layout is never overwritten.
            if (set == null) return;

            settings[key] = set;
            _log.Info($"Carried forward user setting from previous version: {key}");
        }

        /// <summary>
        /// 현재 값이 비어 있고 이전 값이 있으면 이전 값을, 그 밖에는 null을 반환합니다.
        /// </summary>
        internal static string CarriedValue(string current, string previous)
        {
            // Returns the previous value only when the current one is null or empty and the
            // previous one is not. For example, ("", "x") gives "x", while ("y", "x") and ("", "")
            // give null.
            return string.IsNullOrEmpty(current) && !string.IsNullOrEmpty(previous) ? previous : null;
        }
    }
}
