/*
 * Declares what activity editing needs from the screen that hosts it: the model, configuration and
 * text, the gantt view and session, a few shared mutable values, and operations that refresh the
 * gantt and grid, create or remove nodes and precedences, open edit forms and update activities.
 * Edit code calls back through these members, yet the Form property still hands out the concrete
 * form.
 */
using System.Windows.Forms;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.ports;
using SyncPlanLite.util;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.application;

/// <summary>작업 편집이 화면 본체에 요구하는 통로</summary>
internal interface IEditHost
{
    SmartGanttForm Form { get; }
    GanttModel Model { get; }
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    IPlanSession Session { get; }
    /// <summary>
    /// SyncGantt and SyncGanttView share a type; the interface does not require them to return the
    /// same instance.
    /// </summary>
    SyncGanttView SyncGantt { get; }
    bool AutoFixedOnEdit { get; }
    /// <summary>
    /// These three are settable, so the Ctrl state and the pending merge criterion and targets
    /// persist between calls, and any edit code holding the host can change them.
    /// </summary>
    bool PressCtrlKey { get; set; }
    Activity MergeCriterionActivity { get; set; }
    List<Activity> MergeTargetActivities { get; set; }

    void AddNewPrecedence(long originId, long newId);
    void ApplySyncGanttTaskColors();
    void CreatedNode(Activity activity);
    void DiscardActivityPropertyPendingEdit();
    void DivisionNode(Activity activity, decimal quantity1, decimal quantity2);
    /// <summary>
    /// Returns a dialog result together with a time that may be null.
    /// </summary>
    KeyValuePair<DialogResult, DateTime?> GetAccessible(Activity activity, DateTime editStartTime);
    ModifyStartEndTimeForm GetModifyStartEndTimeForm(DateTime date);
    DateTime GetStartTimeAddDayStartTime(DateTime date);
    string IsAssignable(Activity activity, string resourceCode, DateTime startTime);
    ChangeActivityItemCodeForm NewChangeActivityItemCodeForm(List<Item> items, string currentItemCode = null);
    QuantityDivisionForm NewQuantityDivisionForm(string itemCode, List<Activity> activities, decimal refQuantity = 1m);
    /// <summary>
    /// target defaults to null when it is not given.
    /// </summary>
    bool NodeUnassigned(Activity activity, bool created, ActivityTimeSlot? target = default);
    string NotMergeableMessage(Activity activity, List<Activity> targetActivities);
    void PopupInformationNotification(string contentText);
    void RefreshBreakCalendar(string resourceCode);
    /// <summary>
    /// The bool overload defaults updatedOnly to true; the other overload takes a single activity.
    /// </summary>
    void RefreshGrid(bool updatedOnly = true);
    void RefreshGrid(Activity activity);
    void RefreshNodes(bool updatedOnly = true, bool checkViolation = true);
    void RefreshNodes(List<Activity> activities, bool checkViolation = true);
    void RefreshSyncGanttTasks();
    void RefreshSyncGanttView();
    void RemoveActivity(long id);
    void RemoveActivityPrecedences(Activity activity);
    void RemoveGridRow(Activity activity);
    void RemovePrecedence(long id);
    void SetActivityPropertyControl(Activity activity, bool setUpdated = true);
    void SetModifyMode(bool modified);
    /// <summary>
    /// The out value carries an edited start time that may be null.
    /// </summary>
    bool ShowEditDialogForClone(Activity activity, Activity clone, bool pressCtrlKey, bool isNodeUpdate,
        bool isActivityUpdate, bool showOnlyStartTime, out DateTime? modifyingEditedStart);
    /// <summary>
    /// The defaults are pressCtrlKey true, an empty reason and no resize; FormActivityEditor passes
    /// all three explicitly.
    /// </summary>
    bool UpdateActivityByValues(Activity target, Activity source, bool pressCtrlKey = true, string editedReason = "",
        bool resizeRightX = false);
    void UpdateActivityInResourceBreak(string resourceCode, DateTime breakStart);
    bool UpdateReadOnlyActivityByValues(Activity target, Activity source);
    void UpdateResourceCount(Activity activity, Activity editActivity);
    void CreateUnassignedNode(Activity activity);
    ActivityEditForm MakeEditForm(Activity clone, Dictionary<string, string> bors, HashSet<string> productVersions,
        bool accessible, bool showOnlyStartTime = false);
    string OxString(bool result);
    void RefreshNode(Activity activity, bool checkViolation = true);
    void SetActivityTime(Activity activity, ActivityTimeSlot slot);
    void SetDisplayLabel(Activity activity);
    bool UpdateActivity(Activity activity, bool pressCtrlKey = true, string editedReason = "");
    bool AutoFixedOnFixStartTime { get; }
    /// <summary>
    /// DivisionActivity takes one quantity and returns an Activity, unlike DivisionNode, which
    /// takes two quantities and returns nothing.
    /// </summary>
    Activity DivisionActivity(Activity activity, decimal quantity);
    RecalculationColumn[] EditableColumns { get; }
    bool ExecuteEventActions(EventAction[] eventActions, EventArgs e, Activity activity, Resource resource);
    PermissionBarCheckItem GridViewBtn { get; }
    bool IsEditable { get; }
    bool MonitoringMode { get; }
    SyncGanttView SyncGanttView { get; }
    UserConfiguration UserConfig { get; }
}
