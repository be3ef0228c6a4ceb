/*
 * Declares what the activity grid module needs from its host. It covers grid columns, filters,
 * editable columns, dock panels and layout saving, and the old cell value during edits. It also
 * exposes field writes on DataRow, activity updates from source values, selection and refresh
 * operations, and a messenger for cross-component messages. ActivityFilterValue and
 * SaveDockLayoutFlag are the host values the module can assign.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using CommunityToolkit.Mvvm.Messaging;
using SmartGantt.view.control;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.presentation;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.viewmodel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace SyncPlanLite.modules.grid;

internal interface IActivityGridHost
{
    void ActivityBatchSelect(Activity activity, string name);
    ActivityDataGrid ActivityDataGrid { get; }
    ActivityDataGridColumn[] ActivityDataGridColumns { get; }
    /// <summary>
    /// Exposed as an EventHandler value, so the module can attach the host's load handler to the
    /// grid view.
    /// </summary>
    EventHandler ActivityDataGridViewLoad { get; }
    PermissionBarCheckItem ActivityFilterBtn { get; }
    string ActivityFilterValue { get; set; }
    void ApplyDetailGridSelection();
    bool AutoFixedOnEdit { get; }
    bool AutoFixedOnFixStartTime { get; }
    void BatchSelectActivityDataGridRow(long activityId);
    RibbonPage ChartRibbonPage { get; }
    void ClearMoveWork();
    PermissionBarEditItem CurveText { get; }
    PermissionBarCheckItem CustomUIBtn { get; }
    DockManager DockManager1 { get; }
    RecalculationColumn[] EditableColumns { get; }
    void ExecuteCommand(SyncPlanLite.command.Command command);
    SmartGanttForm Form { get; }
    KeyValuePair<DialogResult, DateTime?> GetAccessible(Activity activity, DateTime editStartTime);
    Activity GetSyncGanttFirstSelectedActivity();
    /// <summary>
    /// An overload with a string parameter, so a call to GetType() with no arguments on the host
    /// still resolves to object.GetType.
    /// </summary>
    Type GetType(string tableName);
    DockPanel GridDockPanel { get; }
    /// <summary>
    /// Typed as object with only a getter; the module reads the previous cell value but cannot set
    /// it through this interface.
    /// </summary>
    object GridOldValue { get; }
    PanelControl GridPanel { get; }
    PermissionBarCheckItem GridViewBtn { get; }
    void HideGridPanel();
    PermissionBarEditItem HumanResourceTextBox { get; }
    DockPanel HybridDockPanel { get; }
    HybridView HybridView { get; }
    PermissionBarToggleSwitchItem InvGridToggleSwitch { get; }
    string IsAssignable(Activity activity, string resourceCode, DateTime startTime);
    bool IsEditable { get; }
    void LoadDockLayout();
    void MarkingSyncGanttNode(string activityId);
    IMessenger Messenger { get; }
    ActivityGridViewModel ActivityGrid { get; }
    GanttModel Model { get; }
    MultiDataGrid MultiDataGrid { get; }
    PermissionBarCheckItem MultiDataGridBtn { get; }
    void PopupInformationNotification(string contentText);
    DockPanel PropertyDockPanel { get; }
    void RefreshGrid(bool updatedOnly = true);
    void RefreshGrid(Activity activity);
    void RefreshNodes(bool updatedOnly = true, bool checkViolation = true);
    void RefreshNodes(List<Activity> activities, bool checkViolation = true);
    void RefreshSelectionViews(Activity? selectAct);
    void RefreshSyncGanttTasks();
    DockPanel ResourcePropertyDockPanel { get; }
    void SaveDockLayout();
    bool SaveDockLayoutFlag { get; set; }
    void SearchGrid();
    /// <summary>
    /// Writes by column index into a given DataRow, so the index must match that row's table
    /// layout.
    /// </summary>
    void SetFieldValue(DataRow row, int columnIndex, object value);
    void SetGridEditable(bool editable);
    void SetModifyMode(bool modified);
    void SetStatusMsg(string text);
    DockPanel SubGridDockPanel { get; }
    SyncGanttView SyncGanttView { get; }
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    /// <summary>
    /// By default pressCtrlKey is true, editedReason is empty and resizeRightX is false; the bool
    /// result reports whether the update applied.
    /// </summary>
    bool UpdateActivityByValues(Activity target, Activity source, bool pressCtrlKey = true, string editedReason = "", bool resizeRightX = false);
    void UpdateDockLayoutBegin();
    void UpdateDockLayoutEnd();
    UserConfiguration UserConfig { get; }
}
