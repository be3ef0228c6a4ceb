/*
 * Declares what Gantt navigation needs from its host: the move-date picker and its value, the
 * move-work combo and text box, the search-work object, and ways to mark a node or select a grid
 * row by id.
 */
using DevExpress.XtraEditors.Repository;
using SmartGanttConfiguration;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.viewmodel;
using SyncPlanLite.view.control.gantt.sync;
using System;

namespace SyncPlanLite.modules.gantt;

internal interface IGanttNavigationHost
{
    ActivityDataGrid ActivityDataGrid { get; }
    PermissionBarToggleSwitchItem InvLogScaleToggleSwitchItem { get; }
    /// <summary>
    /// Both marking and row selection take string ids, not Activity objects.
    /// </summary>
    void MarkingSyncGanttNode(string activityId);
    GanttModel Model { get; }
    RepositoryItemDateEdit MoveDatePickerEditor { get; }
    /// <summary>
    /// Settable, so navigation can move the picker to a new date through the host.
    /// </summary>
    DateTime MoveDatePickerValue { get; set; }
    PermissionBarEditItem MoveWorkCombo { get; }
    PermissionBarEditItem MoveWorkTextBox { get; }
    /// <summary>
    /// Nullable and settable, so the search state may be absent or replaced.
    /// </summary>
    SearchWork? SearchWorkObj { get; set; }
    void SelectActivityDataGridRow(string nodeId);
    SyncGanttView SyncGanttView { get; }
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    UserConfiguration UserConfig { get; }
}
