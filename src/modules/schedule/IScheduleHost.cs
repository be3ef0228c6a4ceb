/*
 * Declares what the schedule process uses on its host: command execution, the first selected
 * activity, batch job checks, a ScheduleForm factory, node refreshes, status text and
 * notifications. It also exposes two writable date ranges and a writable splash overlay handle.
 */
using DevExpress.XtraSplashScreen;
using SyncPlanLite.util;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.modules.schedule;

/// <summary>
/// <see cref="ManageScheduleProcess"/> 이 호출하는 호스트 계약.
/// <br/>
/// 호스트는 <see cref="SmartGanttForm"/> 이다.
/// </summary>
internal interface IScheduleHost
{
    void ExecuteCommand(Command command);
    SmartGanttForm Form                            { get; }
    Activity? GetSyncGanttFirstSelectedActivity();
    bool IsBatchJobRunning(string batchJobName);
    GanttModel Model                               { get; }
    /// <summary>
    /// Returns a ScheduleForm and takes a writeLog flag with no default.
    /// </summary>
    ScheduleForm NewScheduleForm(bool writeLog);
    void PopupInformationNotification(string contentText);
    /// <summary>
    /// There are two overloads. This one works from flags that both default to true, and the other
    /// takes an explicit activity list. A call with no arguments binds to this one.
    /// </summary>
    void RefreshNodes(bool updatedOnly = true, bool checkViolation = true);
    void RefreshNodes(List<Activity> activities, bool checkViolation = true);
    PersistableDateRange ScheduleStartEnd { get; set; }
    PersistableDateRange ScheduleStartEndExceptReadOnly { get; set; }
    void SetModifyMode(bool modified);
    void SetStatusMsg(string text);
    IOverlaySplashScreenHandle? SplashScreenHandler { get; set; }
    ControlTextExtender TextExtender               { get; }
}
