/*
 * Declares what the custom UI grid module may use on its host: the activity and multi data grids,
 * the hybrid view, several dock panels and ribbon check items, a toggle switch, the configuration,
 * and calls to hide the grid panel, load the dock layout and bracket layout changes. All of its
 * properties are get-only except SaveDockLayoutFlag, so that flag is the one piece of host state a
 * caller can change through this contract.
 */
using SmartGanttConfiguration;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.viewmodel;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;

namespace SyncPlanLite.modules.grid;

/// <summary>
/// <see cref="ManageCustomUiGridHost"/> 이 호출하는 호스트 계약.
/// <br/>
/// 호스트는 <see cref="SmartGanttForm"/> 이다.
/// </summary>
internal interface ICustomUiGridHost
{
    ActivityDataGrid ActivityDataGrid              { get; }
    PermissionBarCheckItem CustomUIBtn             { get; }
    CustomUIGridPanel CustomUIGridPanel            { get; }
    DockManager DockManager1                       { get; }

    /// <summary>상세그리드0(CustomUI) 우클릭 메뉴가 삭제·변경·이동 대상으로 삼을 "선택된 작업". 없으면 null.</summary>
    Activity? GetSelectedSyncActivity();
    SmartGanttForm Form                            { get; }
    DockPanel GridDockPanel                        { get; }
    PanelControl GridPanel                         { get; }
    PermissionBarCheckItem GridViewBtn             { get; }
    void HideGridPanel();
    PermissionBarCheckItem HistogramBtn            { get; }
    PermissionBarCheckItem HumanChartBtn           { get; }
    DockPanel HybridDockPanel                      { get; }
    HybridView HybridView                          { get; }
    PermissionBarToggleSwitchItem InvGridToggleSwitch { get; }
    void LoadDockLayout();
    SmartGantt.view.control.MultiDataGrid MultiDataGrid { get; }
    PermissionBarCheckItem MultiDataGridBtn        { get; }
    DockPanel PropertyDockPanel                    { get; }
    DockPanel ResourcePropertyDockPanel            { get; }
    bool SaveDockLayoutFlag { get; set; }
    /// <summary>
    /// 그리드(상세그리드0) 토글 진입 시 CustomUIGridPanel 초기화를 지금 할지 결정한다.
    /// </summary>
    bool ShouldInitializeCustomUiGridPanelOnToggle();
    DockPanel SubGridDockPanel                     { get; }
    SystemConfiguration SystemConfig               { get; }
    /// <summary>
    /// Begin and End take no arguments and return nothing, so nothing in the contract ties an End
    /// call to its Begin; callers keep them paired themselves.
    /// </summary>
    void UpdateDockLayoutBegin();
    void UpdateDockLayoutEnd();
}
