/*
 * Declares what the resource property module uses on its host: the resource property control, the
 * sync gantt view, the model, command execution, notifications, activity updates, and the shared
 * dock panel and layout calls. Only SaveDockLayoutFlag has a setter.
 */
using SmartGanttConfiguration;
using SmartGanttConfiguration.util;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.viewmodel;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;

namespace SyncPlanLite.modules.resource;

/// <summary>
/// <see cref="ManageResourceProperty"/> 이(가) 호출하는 호스트 계약.
/// 호스트는 <see cref="SmartGanttForm"/> 이다.
/// </summary>
internal interface IResourceHost
{
    DockManager DockManager1                       { get; }
    void ExecuteCommand(Command command);
    SmartGanttForm Form                            { get; }
    DockPanel GridDockPanel                        { get; }
    DockPanel HybridDockPanel                      { get; }
    void LoadDockLayout();
    GanttModel Model                               { get; }
    void PopupInformationNotification(string contentText);
    DockPanel PropertyDockPanel                    { get; }
    ResourceProperty ResourceProperty              { get; }
    DockPanel ResourcePropertyDockPanel            { get; }
    void SaveDockLayout();
    bool SaveDockLayoutFlag { get; set; }
    /// <summary>
    /// Takes the resource as a code string, not as an object.
    /// </summary>
    void SetResourcePropertyControl(string resourceCode);
    DockPanel SubGridDockPanel                     { get; }
    SyncGanttView SyncGanttView                    { get; }
    SystemConfiguration SystemConfig               { get; }
    ControlTextExtender TextExtender               { get; }
    /// <summary>
    /// A call that passes only target and source uses pressCtrlKey true, an empty editedReason and
    /// resizeRightX false. The result comes back as a bool.
    /// </summary>
    bool UpdateActivityByValues(Activity target,
        Activity source,
        bool pressCtrlKey = true,
        string editedReason = "",
        bool resizeRightX = false);
    void UpdateDockLayoutBegin();
    void UpdateDockLayoutEnd();
    /// <summary>
    /// IsEditable is get-only here, so the module can test it but cannot toggle editing.
    /// </summary>
    bool IsEditable { get; }
}
