/*
 * Persists user layouts in application settings: grid layouts as one JSON dictionary keyed by grid
 * id, the dock layout as a plain string. Every public call first runs the settings upgrade.
 * RequestRestore empties both settings and sets a pending flag that makes both save methods do
 * nothing until MarkRebuilt clears it. Getters return null instead of an empty string.
 */
using NLog;
using SyncPlanLite.Properties;
using SyncPlanLite.util;
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace SyncPlanLite.view.control {

    /// <summary>
    /// Stores and reloads the user layouts — DevExpress docking and grid layouts — kept as
    /// serialized strings in Settings.Default.
    /// </summary>
    public class CustomUILayoutStore {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();
        public bool IsRestorePending { get; private set; } = false;

        public void SaveGridLayout(string gridId, string layout) {
            EnsureUpgraded();
            // A null or empty grid id is ignored, as is any save while a restore is pending.
            if (IsRestorePending || string.IsNullOrEmpty(gridId)) return;
            Dictionary<string, string> layouts = LoadGridLayouts();
            // Read-modify-write of the whole dictionary: with {"a":"x"} stored, saving "y" for "b"
            // writes {"a":"x","b":"y"}.
            layouts[gridId] = layout;
            Properties.Settings.Default.GridLayouts = JsonSerializer.Serialize(layouts);
            Properties.Settings.Default.Save();
        }

        public string GetGridLayout(string gridId) {
            EnsureUpgraded();
            if (string.IsNullOrEmpty(gridId)) return null;
            Dictionary<string, string> layouts = LoadGridLayouts();
            // A missing id and an empty stored layout both give null.
            return (layouts.TryGetValue(gridId, out string layout) && !string.IsNullOrEmpty(layout)) ? layout : null;
        }

        public void SaveDockLayout(string layout) {
            EnsureUpgraded();
            if (IsRestorePending) return;
            Settings.Default.DockManagerLayout = layout;
            Settings.Default.Save();
        }

        public string GetDockLayout() {
            EnsureUpgraded();
            string layout = Settings.Default.DockManagerLayout;
            return string.IsNullOrEmpty(layout) ? null : layout;
        }

        /// <summary>
        /// Clears every saved layout, persists the cleared state, and marks a restore as pending
        /// so no layout is saved until the UI has been rebuilt.
        /// </summary>
        public void RequestRestore() {
            EnsureUpgraded();
            // An empty string is what LoadGridLayouts treats as "no layouts".
            Properties.Settings.Default.GridLayouts = string.Empty;
            Properties.Settings.Default.DockManagerLayout = string.Empty;
            Properties.Settings.Default.Save();
            IsRestorePending = true;
        }

        /// <summary>
        /// Must be called after the rebuild, or every later save is dropped.
        /// </summary>
        public void MarkRebuilt() => IsRestorePending = false;

        private static void EnsureUpgraded() => UserSettingsUpgrader.UpgradeIfRequired();

        private static Dictionary<string, string> LoadGridLayouts() {
            try {
                string json = Properties.Settings.Default.GridLayouts;
                if (!string.IsNullOrEmpty(json)) {
                    // JSON "null" deserializes to null, so an empty dictionary is returned
                    // instead.
                    return JsonSerializer.Deserialize<Dictionary<string, string>>(json) ?? new Dictionary<string, string>();
                }
            }
            catch (Exception ex) {
                // Unreadable JSON yields an empty dictionary, so the next save replaces the stored
                // text with that single entry.
                _log.Error($"Failed to deserialize grid layouts: {ex.Message}");
            }
            return new Dictionary<string, string>();
        }
    }
}
