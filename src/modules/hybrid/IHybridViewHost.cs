/*
 * Declares what the hybrid view module needs from its host: ribbon toggles and check items, the
 * hybrid ribbon page and panels, dock panels, and calls to connect, show and enable the hybrid
 * view. Two writable collections let the module keep restore actions and per-panel DockVisibility
 * values on the host and read them back later.
 */
using SmartGantt.view.control;
using SmartGanttConfiguration;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.ribbon;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;

namespace SyncPlanLite.modules.hybrid;

internal interface IHybridViewHost
{
    bool ConnectHybridView();
    PermissionBarCheckItem CustomUIBtn             { get; }
    DockManager DockManager1                       { get; }
    SmartGanttForm Form                            { get; }
    PanelControl GanttPanel                        { get; }
    PanelControl GanttPanelControl                 { get; }
    int GetHybridCheckedItemCount();
    DockPanel GridDockPanel                        { get; }
    PermissionBarCheckItem GridViewBtn             { get; }
    PermissionBarToggleSwitchItem HybridBarToggleSwitchItem { get; }
    /// <summary>
    /// Takes the ribbon component, the RibbonEvent kind and the change wrapped as an Action, so the
    /// host runs the change itself instead of the caller applying it directly.
    /// </summary>
    void WithoutRibbonEvent(System.ComponentModel.Component item, RibbonEvent kind, Action change);
    DockPanel HybridDockPanel                      { get; }
    RibbonPage HybridRibbonPage                    { get; }
    HybridView HybridView                          { get; }
    PanelControl HybridViewPanel                   { get; }
    PermissionBarToggleSwitchItem InvGridToggleSwitch { get; }
    void LoadDockLayout();
    SmartGantt.view.control.MultiDataGrid MultiDataGrid { get; }
    PermissionBarCheckItem MultiDataGridBtn        { get; }
    /// <summary>
    /// The setter allows the whole list to be replaced, not only appended to.
    /// </summary>
    List<Action> PreHybridButtonRestoreActions   { get; set; }
    /// <summary>
    /// Keyed by DockPanel, so each panel holds at most one stored DockVisibility.
    /// </summary>
    Dictionary<DockPanel, DockVisibility> PreHybridPanelVisibilities { get; set; }
    DockPanel PropertyDockPanel                    { get; }
    DockPanel ResourcePropertyDockPanel            { get; }
    void SaveDockLayout();
    bool SaveDockLayoutFlag { get; set; }
    void SetHybridRibbonPageGroupEnabled();
    void SetHybridViewVisible();
    DockPanel SubGridDockPanel                     { get; }
    SystemConfiguration SystemConfig               { get; }
    void UpdateDockLayoutBegin();
    void UpdateDockLayoutEnd();
}
