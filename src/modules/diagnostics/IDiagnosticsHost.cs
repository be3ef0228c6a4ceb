/*
 * Declares what the diagnostics module needs from its host. It covers crash report and log-server
 * state, version-fetch caching, toast notifications, error dialogs and the client address lookup.
 * CachedLatestVersion and LatestVersionFetched are settable, so the module can store the version
 * result in the host between calls.
 */
using DevExpress.XtraBars.ToastNotifications;
using SmartGanttConfiguration;
using SyncPlanLite.util;
using SyncPlanLite.util.crash;
using SyncPlanLite.viewmodel;
using System;
using System.Windows.Forms;

namespace SyncPlanLite.modules.diagnostics;

internal interface IDiagnosticsHost
{
    string CachedLatestVersion { get; set; }
    CrashReport CrashReport { get; }
    /// <summary>
    /// Exposed as an EventHandler value, so the module can subscribe the host's handler to a
    /// control event.
    /// </summary>
    EventHandler ErrorTrackingCheckedChanged { get; }
    void ExportUserConfiguration();
    SmartGanttForm Form { get; }
    string GetClientIpAddress();
    bool IsLogCollectEnabled { get; }
    bool LatestVersionFetched { get; set; }
    LogServerPending LogPending { get; }
    GanttModel Model { get; }
    void PopupInformationNotification(string contentText);
    /// <summary>
    /// fetchVersion defaults to true, so a plain call also asks for the version; the bool result
    /// reports the outcome.
    /// </summary>
    bool SendLogToServer(bool fetchVersion = true);
    void ShowErrorMessageBox(bool recoverFileSaved = false);
    /// <summary>
    /// Unlike ShowErrorMessageBox, this returns the user's DialogResult.
    /// </summary>
    DialogResult ShowErrorReportMessageBox(bool recoverFileSaved = false);
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    ToastNotificationsManager ToastNotificationsManager { get; }
    UserConfiguration UserConfig { get; }
}
