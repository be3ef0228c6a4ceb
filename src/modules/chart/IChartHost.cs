/*
 * Declares what a chart module needs from its host. It exposes curve and human-resource filter
 * items, detail-chart check buttons, ribbon page groups, the inventory grid toggle, and the Gantt
 * view and model. It also provides refresh, recalculation and visibility operations for the
 * auxiliary charts and the inventory grid panel. Selection state for curves and items, and the
 * detail-chart loading flag, can be written back by the module.
 */
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.modules.property;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.viewmodel;
using System.Collections.Generic;

namespace SyncPlanLite.modules.chart;

/// <summary>
/// All bar items are permission-aware wrappers, except the BarCheckItem parameter taken by
/// UncheckDetailChartButtons.
/// </summary>
internal interface IChartHost
{
    CenteredActivityProperty CenteredProperty { get; }
    PermissionBarButtonItem CalcInvBtn { get; }
    PermissionBarStaticItem CurveLabel { get; }
    PermissionBarButtonItem CurveRemoveBtn { get; }
    PermissionBarButtonItem CurveSearchBtn { get; }
    PermissionBarButtonGroup CurveSearchGroup { get; }
    PermissionBarEditItem CurveText { get; }
    PermissionBarCheckItem CustomChartBtn { get; }
    PermissionBarCheckItem CustomUIBtn { get; }
    RibbonPageGroup DetailChartRibbonPageGroup { get; }
    PermissionBarCheckItem GridViewBtn { get; }
    void HideInvGridPanel();
    PermissionBarCheckItem HistogramBtn { get; }
    PermissionBarCheckItem HumanChartBtn { get; }
    PermissionBarButtonGroup HumanResourceGroup { get; }
    PermissionBarCheckItem InvChartBtn { get; }
    PermissionBarToggleSwitchItem InvGridToggleSwitch { get; }
    bool IsInventoryProjectionRestricted();
    bool IsVisibleChart();
    /// <summary>
    /// A settable flag, whereas LoadingHistogram is a method that returns a bool, so the two
    /// loading states are read in different ways.
    /// </summary>
    bool LoadingDetailChartData { get; set; }
    bool LoadingHistogram();
    GanttModel Model { get; }
    PermissionBarCheckItem MultiDataGridBtn { get; }
    void PopupInformationNotification(string contentText);
    PermissionBarCheckItem PropertyViewBtn { get; }
    void RecalcDetailChartData();
    RibbonPageGroup RecalcRibbonPageGroup { get; }
    void RefreshSyncGanttAuxChart();
    void RefreshSyncGanttAuxData();
    void RefreshSyncGanttSelectionFilter();
    PermissionBarCheckItem ResourcePropertyViewBtn { get; }
    PermissionBarCheckItem ResourceUsageGridBtn { get; }
    PermissionBarCheckItem SCurveChartBtn { get; }
    void SearchInvGrid();
    /// <summary>
    /// Both selection lists are settable, so a caller may replace the whole list instead of
    /// mutating the one it got.
    /// </summary>
    List<string> SelectedCurves { get; set; }
    List<string> SelectedItems { get; set; }
    void SetVisibleCurveFilter(bool visible);
    void SetVisibleHumanResourceFilter(bool visible);
    void ShowInvGridPanel();
    PermissionBarCheckItem SubResourceChartBtn { get; }
    SyncGanttView SyncGanttView { get; }
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    /// <summary>
    /// Takes key/value string pairs and returns a new list of codes, so it can be fed any
    /// enumerable of group keys.
    /// </summary>
    List<string> ToSyncGanttHumanCodes(IEnumerable<KeyValuePair<string, string>> groupKeys);
    /// <summary>
    /// Takes the base BarCheckItem type, so any check item can be passed as the current button, not
    /// only permission-aware ones.
    /// </summary>
    void UncheckDetailChartButtons(BarCheckItem currentBtn);
    void UpdateSyncGanttAuxVisibility();
    void VisibleRibbonPage();
}
