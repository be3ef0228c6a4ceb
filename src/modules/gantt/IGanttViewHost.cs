/*
 * Declares what the Gantt view module needs from its host. It covers sync Gantt setup, colors,
 * time scale and preview placement, as well as task modify and selection handlers. It also exposes
 * activity edit dialogs, campaign merge and division, event actions, and chart and grid refresh,
 * along with schedule ranges and view models. Several settable flags (Ctrl key, replication
 * selecting, initialized, loaded, modifying edit start, splash handle) let the module keep
 * interaction state in the host across events.
 */
using CommunityToolkit.Mvvm.Messaging;
using SmartGantt.view.control;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.modules.property;
using SyncPlanLite.presentation;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.gantt.sync.mapper;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.viewmodel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SyncPlanLite.modules.gantt;

internal interface IGanttViewHost
{
    ActivityDataGrid ActivityDataGrid { get; }
    void ApplySyncGanttTaskColors();
    void ApplySyncGanttUserTimeScale();
    bool AutoFixedOnEdit { get; }
    void CampaignDivision(Activity divisionActivity);
    void CampaignMerge(List<Activity> activities, Activity mergeActivity);
    ClipBoard ClipBoard { get; }
    PermissionBarCheckItem CustomChartBtn { get; }
    CustomUIGridPanel CustomUIGridPanel { get; }
    void ExecuteCommand(SyncPlanLite.command.Command command);
    bool ExecuteEventActions(EventAction[] eventActions, EventArgs e, Activity? activity, Resource? resource);
    SmartGanttForm Form { get; }
    /// <summary>
    /// Returns a DialogResult paired with an optional DateTime, so the caller gets both the dialog
    /// outcome and a start time that may be null.
    /// </summary>
    KeyValuePair<DialogResult, DateTime?> GetAccessible(Activity activity, DateTime editStartTime);
    /// <summary>
    /// Some selection getters return Activity? and others return a non-null Activity, so only the
    /// nullable ones can signal an empty selection in their type.
    /// </summary>
    Activity? GetSelectedSyncActivity();
    Activity GetSyncGanttFirstSelectedActivity();
    List<Activity> GetSyncGanttSelectedActivities();
    Activity? GetSyncGanttSelectedActivity();
    PermissionBarCheckItem GridViewBtn { get; }
    PermissionBarCheckItem HistogramBtn { get; }
    PermissionBarCheckItem HumanChartBtn { get; }
    PermissionBarCheckItem InvChartBtn { get; }
    /// <summary>
    /// Returns a string, not a bool, so the answer comes back as text.
    /// </summary>
    string IsAssignable(Activity activity, string resourceCode, DateTime startTime);
    bool MarkingFromMultiDataGrid2 { get; }
    void MarkingSyncGanttNode(string activityId);
    GanttModel Model { get; }
    MultiDataGrid MultiDataGrid { get; }
    PermissionBarCheckItem MultiDataGridBtn { get; }
    ActivityBarColorMapper NewActivityBarColorMapper();
    void PopupInformationNotification(string contentText);
    bool PressCtrlKey { get; set; }
    void RecalcDetailChartData();
    void RefreshGrid(bool updatedOnly = true);
    void RefreshGrid(Activity activity);
    void RefreshSyncGanttAuxData();
    void RefreshSyncGanttView();
    void RefreshSyncGanttViolations(IEnumerable<Activity> activities);
    bool ReplicationSelecting { get; set; }
    /// <summary>
    /// Can return null, so callers must handle an unresolved placement.
    /// </summary>
    GanttBarWindow? ResolveSyncGanttPreviewPlacement(GanttPreviewPlacementRequest request);
    PermissionBarCheckItem ResourcePropertyViewBtn { get; }
    PermissionBarCheckItem ResourceUsageGridBtn { get; }
    PermissionBarCheckItem SCurveChartBtn { get; }
    void SearchMultiDataGridForActivity(Activity activity, bool showAll = false);
    void SelectActivityDataGridRow(string nodeId);
    List<string> SelectedItems { get; }
    void SetModifyMode(bool modified);
    void SetResourcePropertyControl(string resourceCode);
    void SetSubGridData(Activity act);
    /// <summary>
    /// The edited start is returned through an out parameter that may be null; the bool result is
    /// separate from that value.
    /// </summary>
    bool ShowActivityModifyingEditDialog(Activity activity, DateTime proposedStart, DateTime? accessibleStart, bool pressCtrlKey, out DateTime? editedStart);
    /// <summary>
    /// The flags choose between node and activity updates and whether only the start time is shown,
    /// and the edited start comes back through the out parameter.
    /// </summary>
    bool ShowEditDialogForClone(Activity activity, Activity clone, bool pressCtrlKey, bool isNodeUpdate, bool isActivityUpdate, bool showOnlyStartTime, out DateTime? modifyingEditedStart);
    PermissionBarCheckItem SubGridBtn { get; }
    PermissionBarCheckItem SubResourceChartBtn { get; }
    void SyncClipBoardMovableHighlight();
    GanttDisplayViewModel GanttDisplay { get; }
    GanttSelectionViewModel GanttSelection { get; }
    ActivityPropertyViewModel ActivityPropertyViewModel { get; }
    SyncGanttView SyncGanttView { get; }
    /// <summary>
    /// Initialized and loaded are two separate settable flags, so the view can be initialized but
    /// not yet loaded.
    /// </summary>
    bool SyncGanttViewInitialized { get; set; }
    bool SyncGanttViewLoaded { get; set; }
    /// <summary>
    /// The four handlers take nullable senders, matching event handler signatures, so they can be
    /// attached directly to the sync Gantt view's events.
    /// </summary>
    void SyncGanttView_TaskModified(object? sender, GanttTaskModifiedEventArgs e);
    void SyncGanttView_TaskModifying(object? sender, GanttTaskModifyingEventArgs e);
    void SyncGanttView_TaskSelectionChanged(object? sender, string activityId);
    void SyncGanttView_UnassignedTaskSelectionChanged(object? sender, string activityId);
    DateTime? SyncModifyingEditStart { get; set; }
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    void UpdateDetailView(Activity? activity);
    UserConfiguration UserConfig { get; }
    void VisibleRibbonPage();
    void WireSyncGanttContextMenu();
    DateTime GetFocusDate();
    /// <summary>
    /// isReset defaults to true, so passing false is needed to initialize without a reset.
    /// </summary>
    void InitializeGantt(bool isReset = true);
    void SetNodesOverlaid(bool nodesOverlaid);
    void UpdateDivisionColors(List<Resource> resources);
    void InvalidateViewHistory();
    void LoadResourceTable();
    /// <summary>
    /// Two ranges are exposed; the second leaves out read-only items.
    /// </summary>
    PersistableDateRange ScheduleStartEnd { get; }
    PersistableDateRange ScheduleStartEndExceptReadOnly { get; }
    void SetScheduleTime();
    void SetViewAll();
    DataTableColumn[] SmartGanttActivityColumns { get; }
    /// <summary>
    /// Nullable and settable, so an overlay splash may or may not be active, and the module can
    /// store or clear its handle.
    /// </summary>
    DevExpress.XtraSplashScreen.IOverlaySplashScreenHandle? SplashScreenHandler { get; set; }
}
