/*
 * Declares what the inventory grid module needs from its host. It covers the dock manager and dock
 * panels, grid panels, the inventory and activity data grids, and the orientation, show-detail and
 * visibility switches for the inventory grid. It also gives dock-layout load/update operations,
 * and a setter that fills the inventory grid from a list of InventoryTrend values. The two switch
 * items and SaveDockLayoutFlag are the members the module can assign.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using SmartGantt.view.control;
using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.util.crash;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.viewmodel;
using System.Collections.Generic;
using System.ComponentModel;

namespace SyncPlanLite.modules.chart;

internal interface IInventoryGridHost
{
    ActivityDataGrid ActivityDataGrid { get; }
    PermissionBarCheckItem CustomUIBtn { get; }
    DockManager DockManager1 { get; }
    SmartGanttForm Form { get; }
    Activity GetSyncGanttFirstSelectedActivity();
    DockPanel GridDockPanel { get; }
    PanelControl GridPanel { get; }
    PermissionBarCheckItem GridViewBtn { get; }
    void HideGridPanel();
    void HideInvGridPanel();
    DockPanel HybridDockPanel { get; }
    HybridView HybridView { get; }
    PermissionBarCheckItem InvChartBtn { get; }
    /// <summary>
    /// Settable, so the module can supply the switch instance itself; the visibility switch is
    /// get-only and permission-aware.
    /// </summary>
    BarToggleSwitchItem InvGridOrientationSwitch { get; set; }
    void BindRibbonEntry(System.ComponentModel.Component item, SyncPlanLite.view.control.ribbon.RibbonEvent kind, string entry);
    BarToggleSwitchItem InvGridShowDetailSwitch { get; set; }
    PermissionBarToggleSwitchItem InvGridToggleSwitch { get; }
    ActivityDataGrid InventoryDataGrid { get; }
    void LoadDockLayout();
    GanttModel Model { get; }
    MultiDataGrid MultiDataGrid { get; }
    PermissionBarCheckItem MultiDataGridBtn { get; }
    void PopupInformationNotification(string contentText);
    DockPanel PropertyDockPanel { get; }
    DockPanel ResourcePropertyDockPanel { get; }
    /// <summary>
    /// A host-held flag that the module can both read and write around its layout changes.
    /// </summary>
    bool SaveDockLayoutFlag { get; set; }
    void SearchInvGrid();
    /// <summary>
    /// Takes a List&lt;InventoryTrend&gt;, so data must be fully materialized before it is handed
    /// to the grid.
    /// </summary>
    void SetInventoryDataGridDataSource(List<InventoryTrend> inventoryTrends);
    void ShowInvGridPanel();
    DockPanel SubGridDockPanel { get; }
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    /// <summary>
    /// Begin and End are two separate calls, not a scoped object, so nothing in the interface pairs
    /// them; a caller that begins must also end.
    /// </summary>
    void UpdateDockLayoutBegin();
    void UpdateDockLayoutEnd();
}
