/*
 * Declares what the activity property module uses on its host: the property control, centered
 * popup, view model, messenger and editable columns, state flags, commands, selection lookup, and
 * the shared dock panel and layout calls. Only SaveDockLayoutFlag has a setter. AutoFixedOnEdit,
 * DoSaving, IsEditable and MonitoringMode are get-only here, so the module can read those states
 * but not change them.
 */
using CommunityToolkit.Mvvm.Messaging;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.util;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.presentation;
using SyncPlanLite.viewmodel;
using DevExpress.XtraBars.Docking;

namespace SyncPlanLite.modules.property;

/// <summary>
/// <see cref="ManageActivityProperty"/> 이 호출하는 호스트 계약.
/// <br/>
/// 호스트는 <see cref="SmartGanttForm"/> 이다.
/// </summary>
internal interface IActivityPropertyHost
{
    CenteredActivityProperty CenteredProperty     { get; }
    ActivityProperty ActivityProperty              { get; }
    bool AutoFixedOnEdit                           { get; }
    /// <summary>
    /// isLogout defaults to false, so a call with no arguments clears for the non-logout case.
    /// </summary>
    void ClearActivityProperty(bool isLogout = false);
    /// <summary>
    /// 작업 행 변경 전 셀 편집 커밋 — Enter 없이 다른 행 클릭 시 이전 셀 값 유실 방지.
    /// </summary>
    void CommitActivityPropertyOnSelectionChange(Activity target);
    ActivityPropertyViewModel ActivityPropertyViewModel { get; }
    bool DoSaving                                  { get; }
    DockManager DockManager1                       { get; }
    RecalculationColumn[] EditableColumns          { get; }
    void ExecuteCommand(Command command);
    SmartGanttForm Form                            { get; }
    Activity? GetSyncGanttSelectedActivity();
    DockPanel GridDockPanel                        { get; }
    DockPanel HybridDockPanel                      { get; }
    bool IsEditable                                { get; }
    int ListHeigth                                 { get; }
    void LoadDockLayout();
    IMessenger Messenger                           { get; }
    GanttModel Model                               { get; }
    bool MonitoringMode                            { get; }
    DockPanel PropertyDockPanel                    { get; }
    DockPanel ResourcePropertyDockPanel            { get; }
    void SaveDockLayout();
    bool SaveDockLayoutFlag { get; set; }
    /// <summary>
    /// setUpdated defaults to true, so a caller that does not want that behaviour must pass false.
    /// </summary>
    void SetActivityPropertyControl(Activity activity, bool setUpdated = true);
    DockPanel SubGridDockPanel                     { get; }
    SystemConfiguration SystemConfig               { get; }
    ControlTextExtender TextExtender               { get; }
    void UpdateDockLayoutBegin();
    void UpdateDockLayoutEnd();
}
