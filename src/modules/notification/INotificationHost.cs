/*
 * Declares what notification code uses on its host: the toast manager, status message item, model,
 * text extender and user configuration, plus calls for the performance notifier click, the
 * performance config and error reporting.
 */
using SmartGanttConfiguration;
using SmartGanttConfiguration.util;
using SyncPlanLite.util;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.viewmodel;
using DevExpress.XtraBars.ToastNotifications;

namespace SyncPlanLite.modules.notification;

/// <summary>
/// 알림 기능이 호출하는 호스트 계약.
/// </summary>
internal interface INotificationHost
{
    GanttModel Model                               { get; }
    void PerformanceNotifier_Click();
    /// <summary>
    /// Both flags have defaults, false and true, and the call returns a bool.
    /// </summary>
    bool SendErrorReport(bool recoverFileSaved = false, bool showErrorReportMessage = true);
    void SetPerformanceConfig();
    PermissionBarStaticItem StatusMsg              { get; }
    ControlTextExtender TextExtender               { get; }
    ToastNotificationsManager ToastNotificationsManager { get; }
    UserConfiguration UserConfig                   { get; }
}
