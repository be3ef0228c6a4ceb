/*
 * Declares what the sub grid module needs from its host: the SubGrid control, the currently
 * selected activity, a call that fills the sub grid for one activity, and the dock manager, dock
 * panels and layout calls it shares with the other modules.
 */
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using DevExpress.XtraBars.Docking;

namespace SyncPlanLite.modules.grid;

/// <summary>
/// <see cref="ManageSubGrid"/> 이 호출하는 호스트 계약.
/// <br/>
/// 호스트는 <see cref="SmartGanttForm"/> 이다.
/// </summary>
internal interface ISubGridHost
{
    DockManager DockManager1                       { get; }
    SmartGanttForm Form                            { get; }
    /// <summary>
    /// 현재 선택된 생산 작업을 반환한다.
    /// </summary>
    Activity? GetSyncGanttSelectedActivity();
    DockPanel GridDockPanel                        { get; }
    DockPanel HybridDockPanel                      { get; }
    void LoadDockLayout();
    DockPanel PropertyDockPanel                    { get; }
    DockPanel ResourcePropertyDockPanel            { get; }
    void SaveDockLayout();
    bool SaveDockLayoutFlag { get; set; }
    /// <summary>
    /// SetSubGridData takes the activity as an argument. GetSyncGanttSelectedActivity returns
    /// Activity?, so a caller checks its result for null before passing it here.
    /// </summary>
    void SetSubGridData(Activity act);
    SubGrid SubGrid                                { get; }
    DockPanel SubGridDockPanel                     { get; }
    ControlTextExtender TextExtender               { get; }
    void UpdateDockLayoutBegin();
    void UpdateDockLayoutEnd();
}
