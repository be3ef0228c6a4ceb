/*
 * Keeps the planning Gantt views, the activity grid and the property panels in step with the
 * model, and handles deleting, unassigning and moving activities, precedence links, interaction
 * modes and searching. Edits reach the model first: `Model` flags activities as Updated, Added,
 * Removed or IsRefresh, and `SetModifyMode` marks the plan dirty. `RefreshNodes` then redraws the
 * flagged activities on the main and unassigned charts and clears their IsRefresh flags. A search
 * runs in a fixed order: prepare the controls, run the query, apply the success or failure
 * handling, then compute detail chart data in the background. The grid is built from activity,
 * item and resource triples, one value per configured column.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using NETRONIC.XGantt;
using NLog;
using SmartGantt.view.control;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.control.ribbon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SyncPlanLite;

public partial class SmartGanttForm : XtraUserControl
{
    /// <summary>
    /// Redraws activities on the charts, then restores the order chart for the last selected node
    /// and widens the time scale when activities run past the scenario end. With updatedOnly set,
    /// only activities flagged Updated, Added or IsRefresh are redrawn; otherwise every activity
    /// is.
    /// </summary>
    public virtual void RefreshNodes(bool updatedOnly = true, bool checkViolation = true)
    {
        _log.Debug("RefreshNodes updatedOnly : {0}", updatedOnly);
        
        List<Activity> list;
        if (updatedOnly)
        {
            list = Model.Activities.Where((Activity act) => act.Updated || act.Added || act.IsRefresh).ToList();
        }
        else
        {
            list = Model.Activities;
        }
        RefreshNodes(list, checkViolation);
        if (mainGantt.IsEmptySelectNodeIds())
        {
            // With nothing selected, the order chart is passed null; otherwise the last selected
            // node is marked again and shown.
            ShowOrderGanttNode(null);
        }
        else
        {
            VcNode lastSelectNode = mainGantt.GetLastSelectNode();
            mainGantt.MarkingNode(lastSelectNode);
            ShowOrderGanttNode(lastSelectNode);
        }
        // This must run before IsRefresh is cleared below, because the unassigned chart uses the
        // same flags to choose its nodes.
        RefreshUnassignedGanttNode(updatedOnly);
        if (Model.Activities.Count > 0)
        {
            // The chart end is one day after the latest teardown end. If that falls at 15:00 on
            // day D, the chart end is 15:00 on day D+1. A scenario ending on day D is then earlier
            // than D+1, so all three charts are stretched to midnight of D+1 and keep the main
            // chart's start.
            DateTime chartEnd = Model.Activities.Max((Activity a) => a.TeardownEndTime).AddDays(1.0);
            DateTime scenarioEnd = Model.ActiveScenario.EndTime.Date;
            if (scenarioEnd.CompareTo(chartEnd.Date) < 0)
            {
                mainGantt.SetTimeScale(mainGantt.TimeScaleStartTime, chartEnd.Date);
                OrderGantt?.SetTimeScale(mainGantt.TimeScaleStartTime, chartEnd.Date);
                UnassignedGantt?.SetTimeScale(mainGantt.TimeScaleStartTime, chartEnd.Date);
            }
        }
        // Only IsRefresh is reset, and only on the activities just redrawn; Updated and Added stay
        // set for saving and later refreshes.
        foreach (Activity item in list)
        {
            item.IsRefresh = false;
        }
        _log.Debug("RefreshNodes End");
    }

    /// <summary>
    /// Redraws nodes on the unassigned chart without violation checks. Nodes with no matching
    /// activity are skipped. Any exception is logged and not rethrown, so a failure here never
    /// stops the main refresh.
    /// </summary>
    public virtual void RefreshUnassignedGanttNode(bool updatedOnly)
    {
        if (UnassignedGantt == null)
        {
            return;
        }
        _log.Debug("RefreshUnassignedGanttNode");
        try
        {
            VcNodeCollection nodeCollection = UnassignedGantt.NodeCollection;
            // Every node on the unassigned chart is selected before the loop over the collection.
            nodeCollection.SelectNodes(VcSelectionType.vcAll);
            foreach (VcNode item in nodeCollection)
            {
                Activity activityById = Model.GetActivityById(item.ID);
                if (activityById != null && (!updatedOnly || activityById.Added || activityById.Updated || activityById.IsRefresh))
                {
                    RefreshNode(UnassignedGantt, activityById, checkViolation: false);
                }
            }
        }
        catch (Exception exception)
        {
            _log.Error(exception);
        }
    }

    /// <summary>
    /// Updates are suspended around the loop so the main chart redraws once for the whole list
    /// instead of once per node.
    /// </summary>
    public virtual void RefreshNodes(List<Activity> activities, bool checkViolation = true)
    {
        _log.Debug("RefreshNodes activities Count : {0}", activities.Count);
        mainGantt.SuspendUpdate(true);
        foreach (Activity activity in activities)
        {
            RefreshNode(mainGantt, activity, checkViolation);
        }
        mainGantt.SuspendUpdate(false);
    }

    /// <summary>
    /// The label is built before the node update so the redrawn node shows the current text. The
    /// violation check, when asked for, also runs before the update. A null activity is ignored.
    /// </summary>
    public virtual void RefreshNode(BaseNodeGantt nodeGantt, Activity activity, bool checkViolation = true)
    {
        if (activity == null)
        {
            return;
        }
        SetDisplayLabel(activity);
        if (checkViolation)
        {
            Model.CheckViolation(activity);
        }
        nodeGantt.UpdateNode(activity);
    }

    public virtual void SetDisplayLabel(Activity activity)
    {
        if (activity != null)
        {
            // The label template comes from the system configuration when the user opted for the
            // system text, otherwise from the user's own Gantt setting; the grid column
            // definitions are passed along with it.
            string str = (UserConfig.Gantt.UseSystemLabelText ? SystemConfig.GanttNode.LabelText : UserConfig.Gantt.LabelText);
            var columns = SystemConfig.ActivityDataGrid.Columns;
            activity.SetDisplayLabel(str, columns, null);
        }
    }

    public virtual void RefreshResource(Resource resource)
    {
        // The resource's group on the main chart is found by its resource code, and its quantity
        // display is set from the resource.
        VcGroup group = mainGantt.GetGroup(resource.ResourceCode);
        mainGantt.SetResourceQuantity(group, resource.Quantity);
    }

    /// <summary>
    /// Deletes the given activities after three checks pass: the list is not empty, every resource
    /// involved is editable, and the user confirms. Returns false if any check fails. The passed
    /// list is consumed and is empty when the method returns true.
    /// </summary>
    public virtual bool RemoveActivities(List<Activity> activityList)
    {
        if (activityList.Count <= 0)
        {
            TextExtender.ShowMessageBox("PleaseSelectDeleteActivity", "Information", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }
        // Gives the distinct non-null resource codes, so codes A, A, null, B become [A, B] for the
        // single edit-rights check.
        string[] array = activityList.Select((Activity a) => a.ResourceCode).OfType<string>().GroupBy((string a) => a)
            .Select((IGrouping<string, string> a) => a.Key)
            .ToArray();
        if (!Model.IsEditableResources(array))
        {
            PopupInformationNotification("AccessRightMsg");
            return false;
        }

        DialogResult dialogResult = TextExtender.ShowMessageBox($"{activityList.Count}개 작업을 삭제하시겠습니까?", "ActivityDeleteMenu", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        if (dialogResult != DialogResult.OK)
        {
            return false;
        }
        SetModifyMode(true);
        // Each pass takes the first entry and removes every entry with that Id, so duplicates are
        // deleted once. The loop always ends because the taken entry removes itself.
        while (activityList.Count > 0)
        {
            Activity activity = activityList.First();
            activityList.RemoveAll((Activity a) => a.Id == activity.Id);
            if (activity != null)
            {
                // Read-only activities are skipped unless the login id is "admin".
                if (activity.ReadOnly && Model.LoginUser?.LoginId != "admin")
                {
                    continue;
                }

                // The node is deleted from whichever chart holds it, and the activity is flagged
                // Removed and TaskRemoved rather than taken out of the model.
                GetGantt(activity).DeleteNode(activity.Id.ToString());
                activity.Removed = true;
                activity.TaskRemoved = true;
                RemoveGridRow(activity);
                if (SystemConfig.SaveUserEdits)
                {
                    activity.SetEdited("Delete");
                }
            }
        }
        
        // Clears the node marking after the deletions.
        MarkingNode(null, false);
        return true;
    }

    /// <summary>
    /// Activities on the "unassigned" resource belong to the unassigned chart when that chart
    /// exists; all others, and all activities when it is absent, map to the main chart.
    /// </summary>
    public BaseGantt GetGantt(Activity activity)
    {
        if (activity.ResourceCode == "unassigned" && UnassignedGantt != null)
        {
            return UnassignedGantt;
        }
        return mainGantt;
    }

    /// <summary>
    /// Moves one activity to the unassigned chart. obj may be a node or a node id. Replicated
    /// activities are redirected to their origin activity and its main chart node. Read-only
    /// activities, resources that are not editable and approval statuses that are not accepted stop
    /// the move; the last two also show an access notice.
    /// </summary>
    public virtual void NodeUnassigned(object obj, bool created, ActivityTimeSlot? target = null)
    {
        VcNode node = (obj as VcNode) ?? mainGantt.GetNodeByID(obj);
        Activity activity = GetActivity(node);
        if (activity?.IsReplicationActivity() == true)
        {
            activity = Model.GetActivityById(activity.OriginId);
            node = mainGantt.GetNodeByID(activity?.Id);
        }
        if (activity != null && node != null)
        {
            if (activity.ReadOnly)
            {
                return;
            }
            if (!Model.IsEditableResource(activity.ResourceCode))
            {
                PopupInformationNotification("AccessRightMsg");
                return;
            }
            if (!Model.IsApprovalStatus(activity.ApprovalStatus))
            {
                PopupInformationNotification("AccessRightMsg");
                return;
            }
            activity.Updated = true;
            // A target time slot is applied only for a created move and must come before the
            // unassigned node is built, so the new node carries the new times.
            if (created && target.HasValue)
            {
                SetActivityTime(activity, target.Value);
            }
            CreateUnassignedNode(node);
            // SetUnassigned runs only when the move is not a creation.
            if (!created)
            {
                SetUnassigned(node);
            }
            // Copies of a multi-resource activity are refreshed from the origin after it moves.
            if (SystemConfig.UseReplicationActivity && activity.ResourceCnt > 1)
            {
                Model.RefreshReplicationActivities(activity);
            }
        }
    }

    /// <summary>
    /// Unassigns each activity that has a node, then refreshes the charts, selection and grid once
    /// for the whole batch.
    /// </summary>
    public virtual void NodesUnassigned(List<Activity> activities, bool created, ActivityTimeSlot? target = null)
    {
        foreach (Activity item in activities)
        {
            VcNode node = GetNode(item);
            if (node != null)
            {
                NodeUnassigned(node, created, target);
            }
        }
        RefreshNodes();
        UnassignedGantt?.ClearSelectNodeIds();
        RefreshGrid();
    }

    public virtual bool UpdateActivity(Activity activity, bool pressCtrlKey = true, string editedReason = "")
    {
        return UpdateActivity(GetNode(activity), pressCtrlKey, editedReason);
    }

    /// <summary>
    /// Applies a node's new position to its activity. The target resource is read from where the
    /// node sits on the main chart, and the activity's current resource code is kept as the old
    /// one. Returns false when there is no node, the resource is not editable or not found, there
    /// is no activity, or the approval status is not accepted. An exception during the update is
    /// logged and shown, and the method still returns true.
    /// </summary>
    public virtual bool UpdateActivity(VcNode node, bool pressCtrlKey = true, string editedReason = "")
    {
        if (node == null)
        {
            return false;
        }
        string resourceCode = mainGantt.GetResourceCode(node);
        if (resourceCode == null || !Model.IsEditableResource(resourceCode))
        {
            PopupInformationNotification("AccessRightMsg");
            return false;
        }
        Activity activity = Model.GetActivityById(node.ID);
        // A replicated activity is edited through its origin.
        if (activity?.IsReplicationActivity() == true)
        {
            activity = Model.GetActivityById(activity.OriginId);
        }
        if (activity == null)
        {
            return false;
        }
        if (!Model.IsApprovalStatus(activity.ApprovalStatus))
        {
            PopupInformationNotification("AccessRightMsg");
            return false;
        }
        DebugUtil.TraceLog($"UpdateActivity Start ID = {activity.Id}, ItemCode = {activity.ItemCode}");
        DebugUtil.TraceActivity($"UpdateActivity Start ID = {activity.Id}, ItemCode = {activity.ItemCode}");
        SetModifyMode(true);
        string oldResourceCode = activity.ResourceCode;
        Resource resource = Model.GetResource(resourceCode);
        if (resource == null)
        {
            return false;
        }
        // The start time is captured before the update so UpdateByNode receives the old start
        // along with the old resource.
        DateTime startTime = activity.StartTime;
        DebugUtil.TraceLog($"oldResourceCode = {oldResourceCode}, newResourceCode = {resourceCode}");
        DebugUtil.TraceActivity($"oldResourceCode = {oldResourceCode}, newResourceCode = {resourceCode}");
        try
        {
            activity.UpdateByNode(this, node, pressCtrlKey, resource, oldResourceCode, startTime);
            // An empty reason leaves the activity's edit record unchanged.
            if (editedReason != "")
            {
                activity.SetEdited(editedReason);
            }
        }
        catch (Exception ex)
        {
            _log.Error($"UpdateActivity Exception {ex}");
            TextExtender.ShowErrorMessageBox("EditErrorMsg", ex.Message, "Error");
        }
        DebugUtil.TraceLog($"UpdateActivity ID = {activity.Id} Updated = {activity.Updated}");
        DebugUtil.TraceActivity($"UpdateActivity ID = {activity.Id} Updated = {activity.Updated}");
        return true;
    }

    /// <summary>
    /// Updates an activity that is read-only from its node. When the main chart is dragging a right
    /// edge and right-edge resizing of read-only activities is allowed, only the right-edge update
    /// runs. The plan is marked modified before the null checks. Exceptions are logged, shown and
    /// return false.
    /// </summary>
    public virtual bool UpdateReadOnlyActivity(Activity activity, bool pressCtrlKey = true)
    {
        try
        {
            SetModifyMode(true);
            if (activity == null)
            {
                return false;
            }
            VcNode node = GetNode(activity);
            if (node == null)
            {
                return false;
            }
            if (mainGantt.IsResizeRightX && SystemConfig.ActivityRightXResize.ReadOnlyActivityEnabled)
            {
                activity.UpdateReSizeRightXReadOnlyActivity(node, this);
                return true;
            }
            activity.UpdateReadOnlyActivity(node, this);
        }
        catch (Exception ex)
        {
            _log.Error($"UpdateReadOnlyActivity Exception {ex}");
            TextExtender.ShowErrorMessageBox("EditErrorMsg", ex.Message, "Error");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Activities added in this session are taken out of the model, and out of the grid when it is
    /// shown. Stored activities stay in the model flagged Removed. In both cases the node is
    /// deleted from the main chart only.
    /// </summary>
    public virtual void RemoveActivity(long id)
    {
        SetModifyMode(true);
        Activity activityById = Model.GetActivityById(id);
        if (activityById == null)
        {
            return;
        }
        if (activityById.Added)
        {
            Model.Activities.Remove(activityById);
            if (gridViewBtn.Checked)
            {
                RemoveGridRow(activityById);
            }
        }
        else
        {
            activityById.Removed = true;
        }
        mainGantt.DeleteNode(id.ToString());
    }

    /// <summary>
    /// Builds a precedence from the link's id and its predecessor and successor node ids, with the
    /// fixed "EAS" type, two zero values and true as they stand, and adds it to the model.
    /// </summary>
    public virtual void AddPrecedence(VcLink link)
    {
        SetModifyMode(true);
        Precedence value = new Precedence(Convert.ToInt64(link.ID), Convert.ToInt64(link.PredecessorNode.ID), Convert.ToInt64(link.SuccessorNode.ID), "EAS", 0m, 0m, true);
        Model.AddPrecedence(value);
    }

    public virtual void RemovePrecedence(long id)
    {
        SetModifyMode(true);
        Model.RemovePrecedence(id);
    }

    /// <summary>
    /// Each link id is converted to a long and removed one at a time, so the plan is marked
    /// modified once per link.
    /// </summary>
    public virtual void RemovePrecedenceList(VcLinkCollection links)
    {
        foreach (VcLink link in links)
        {
            RemovePrecedence(Convert.ToInt64(link.ID));
        }
    }

    /// <summary>
    /// Pointer mode also turns editing off, which updates the status label, the charts and the
    /// grid.
    /// </summary>
    public virtual void SetPointerMode()
    {
        pointerModeBtn.Checked = true;
        panningModeBtn.Checked = false;
        editModeBtn.Checked = false;
        SyncGanttView.SetPointerMode();
        SetEditMode(editable: false);
    }

    public virtual void SetPanningMode()
    {
        // A disabled panning button leaves the current mode untouched.
        if (!((BarItem)panningModeBtn).Enabled)
        {
            return;
        }
        pointerModeBtn.Checked = false;
        panningModeBtn.Checked = true;
        editModeBtn.Checked = false;
        SyncGanttView.SetPanningMode();
    }

    /// <summary>
    /// Link mode leaves the edit button as it is.
    /// </summary>
    public virtual void SetLinkMode()
    {
        pointerModeBtn.Checked = false;
        panningModeBtn.Checked = false;
        SyncGanttView.SetLinkMode();
    }

    /// <summary>
    /// Node mode and box mode switch the main chart only, not the synchronised view.
    /// </summary>
    public virtual void SetNodeMode()
    {
        pointerModeBtn.Checked = false;
        panningModeBtn.Checked = false;
        editModeBtn.Checked = true;
        mainGantt.SetNodeMode();
    }

    /// <summary>
    /// Stores the flag, then syncs the buttons, the status label, both charts and, when the grid is
    /// shown, the grid's editable columns. Turning editing off does not reset the pointer or
    /// panning buttons.
    /// </summary>
    public virtual void SetEditMode(bool editable)
    {
        _isEditable = editable;
        if (editable)
        {
            pointerModeBtn.Checked = false;
            panningModeBtn.Checked = false;
            editModeBtn.Checked = true;
        }
        else
        {
            // In monitoring mode the status label gives the monitoring reason; otherwise it gives
            // the general not-editable message.
            if (MonitoringMode)
            {
                ((BarItem)editModeStatusLabel).Caption = TextExtender.GetString("MonitoringModeNotEditing");
            }
            else
            {
                ((BarItem)editModeStatusLabel).Caption = TextExtender.GetString("NotEditableMsg");
            }
        }
        editModeStatusLabel.Visible = !editable;
        SyncGanttView?.SetEditable(editable);
        UnassignedGantt?.SetEditable(editable);
        if (gridViewBtn.Checked)
        {
            SetGridEditable(editable);
        }
    }

    public virtual void SetGridEditable(bool editable)
    {
        activityDataGrid.SetColumnEditable(EditableColumns, editable);
    }

    public virtual void SetBoxMode()
    {
        pointerModeBtn.Checked = false;
        panningModeBtn.Checked = false;
        editModeBtn.Checked = false;
        mainGantt.SetBoxMode();
    }

    /// <summary>
    /// Fills the grid with visible, non-removed, non-replicated activities. When the main chart's
    /// activity filter is on, only activities whose filter column matches the filter value are
    /// kept, plus all unassigned ones.
    /// </summary>
    public virtual void SearchGrid()
    {
        IEnumerable<Activity> activitiesExceptReplication = Model.GetActivitiesExceptReplication((Activity a) => a.Visible && !a.Removed)
            .Where((Activity a) => !mainGantt.ActivityFilterChecked || a.GetValue(mainGantt.ActivityFilterColumn).ToString() == _activityFilterValue || a.ResourceCode == "unassigned");
        if (activitiesExceptReplication == null)
        {
            return;
        }
        List<Resource> resources = Model.GetResources();
        if (resources == null)
        {
            return;
        }
        // A left join, so activities with no matching resource still appear with a null resource.
        // Rows are ordered by operation code, then resource display order, then start time. Each
        // row is {activity, item, resource}.
        IEnumerable<object[]> list = (from a in activitiesExceptReplication
            join r in resources on a.ResourceCode equals r.ResourceCode into rr
            from res in rr.DefaultIfEmpty()
            orderby a.OperationCode, res?.DisplayOrder, a.StartTime
            select (new object[3] { a, a.Item, res }));
        SetActivityDataGridDataSource(list);
    }

    /// <summary>
    /// Appends one table row per object array. Each configured column takes its value from the
    /// array element whose runtime type exactly matches the column's class. Key/value columns use
    /// the pair whose key equals the column code, or "" if none; other columns read the property
    /// named by the code from the first match. Values are added in column order, so the table's
    /// columns must follow the same order. Existing rows are not cleared here.
    /// </summary>
    public virtual void SetActivityDataGridDataSource(IEnumerable<object> list)
    {
        try
        {
            DataTable dataTable = activityDataGrid.DataSource;
            dataTable.BeginLoadData();
            foreach (object[] item in list)
            {
                List<object> rowValues = new List<object>();
                ActivityDataGridColumn[] activityDataGridColumns = ActivityDataGridColumns;
                for (int i = 0; i < activityDataGridColumns.Length; i++)
                {
                    ActivityDataGridColumn activityDataGridColumn = activityDataGridColumns[i];
                    {
                        Type type = ((activityDataGridColumn.ClassName == null) ? null : GetType(activityDataGridColumn.ClassName));
                        if (type == null)
                        {
                            // A column whose class cannot be resolved shows an error and stops
                            // filling; rows already added stay in the table.
                            TextExtender.ShowErrorMessageBox("세부정보 컬럼 정보 설정이 잘못되었습니다.", "", "Error");
                            return;
                        }
                        List<object> matches = item.Where((o) => o != null && o.GetType() == type).ToList();
                        object value;
                        if (type == typeof(KeyValuePair<string, object>))
                        {
                            KeyValuePair<string, object>? keyValuePair = (KeyValuePair<string, object>?)matches.Find((t) => ((KeyValuePair<string, object>)t).Key == activityDataGridColumn.Code);
                            value = keyValuePair?.Value ?? "";
                        }
                        else
                        {
                            value = FieldUtil.GetPropValue(matches.FirstOrDefault(), activityDataGridColumn.Code);
                        }
                        rowValues.Add(value);
                    }
                }
                dataTable.Rows.Add(rowValues.ToArray());
            }
            dataTable.EndLoadData();
            activityDataGrid.DataSource = dataTable;
            activityDataGrid.BestFitColumns(true);
        }
        catch (Exception ex)
        {
            _log.Error($"Error in SetActivityDataGridDataSource: {ex}");
        }
    }

    /// <summary>
    /// Any name containing "KeyValuePair" maps to the string-keyed pair type. Other names go to
    /// Type.GetType, which gives null for unknown names and makes the caller stop.
    /// </summary>
    public virtual Type GetType(string tableName)
    {
        if (tableName.Contains("KeyValuePair"))
        {
            return typeof(KeyValuePair<string, object>);
        }
        return Type.GetType(tableName);
    }

    /// <summary>
    /// Marks the plan dirty or clean and updates the status message and the multi-grid sync notice.
    /// The save button is not touched while a save is running; otherwise the save policy sets it
    /// from the modified state, pending property edits, editability and monitoring mode.
    /// </summary>
    public virtual void SetModifyMode(bool modified)
    {
        if (!_doSaving)
        {
            ((BarItem)saveBtn).Enabled = ActivityPropertyAutoSavePolicy.ShouldEnableSaveButton(modified, SystemConfig.SaveActivityPropertyOnDataSave, activityProperty.HasUncommittedEditorInput, IsEditable, MonitoringMode);
        }
        Model.Dirty = modified;
        if (modified)
        {
            SetStatusMsg("Modifying");
        }
        else
        {
            SetStatusMsg(string.Empty);
        }
        multiDataGrid.SetSyncNoticeVisible(modified);
    }

    /// <summary>
    /// Recalculates times starting from the first selected activity, then redraws the flagged nodes
    /// and the order chart for that node.
    /// </summary>
    public virtual void Recalculate()
    {
        if (mainGantt.IsEmptySelectNodeIds())
        {
            TextExtender.ShowMessageBox("NoActivitySelect", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }
        VcNode firstSelectNode = mainGantt.GetFirstSelectNode();
        Activity activity = GetActivity(firstSelectNode);
        if (activity != null)
        {
            SetModifyMode(true);
            Model.AdjustTimes(activity);
            RefreshNodes();
            ShowOrderGanttNode(firstSelectNode);
        }
    }

    /// <summary>
    /// async void, so callers cannot await it. A failed search becomes false instead of an
    /// exception. The detail chart data is loaded after both outcomes.
    /// </summary>
    public virtual async void Search(bool isSelectPlan)
    {
        PrepareForSearch();
        if (await SearchAsync(isSelectPlan))
        {
            OnSearchSuccess();
        }
        else
        {
            OnSearchFailure();
        }
        await LoadDetailChartData();
    }

    protected void PrepareForSearch()
    {
        mainGantt.ClearSelectNodeIds(false);
        UnassignedGantt?.ClearSelectNodeIds(false);
        // Controls are reset for the user's Gantt permission, or for NONE when no one is logged
        // in.
        SetEnabledControl(Model.LoginUser?.RolePermission.SmartGantt ?? Permission.NONE, ControlUseType.None);
    }

    protected async Task<bool> SearchAsync(bool isSelectPlan)
    {
        try
        {
            return await SearchGanttAsync(isSelectPlan);
        }
        catch (Exception e)
        {
            HandleSearchGanttException(e);
            return false;
        }
    }

    /// <summary>
    /// After a failed search, a connection warning is shown and the active scenario is replaced
    /// with a new empty one, so later steps see an empty plan.
    /// </summary>
    protected void HandleSearchGanttException(Exception e)
    {
        TextExtender.ShowMessageBox("NotConnectWeb", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        _log.Info("Search : SetActiveScenario");
        Model.SetActiveScenario(new Scenario());
        _log.Error("Search Error  " + e.Message);
        _log.Error("Search Error  " + e.StackTrace);
    }

    /// <summary>
    /// Applies the display settings after a successful search. A setting of "System" takes the
    /// system default; any other value turns the option on only when it is "True". Errors are
    /// logged and not rethrown.
    /// </summary>
    protected virtual void OnSearchSuccess()
    {
        try
        {
            SetResourceFilter();
            if (activityDataGrid.Visible)
            {
                SearchGrid();
                activityDataGrid.ReapplyGridFilter();
            }
            InitHybridView();
            if (UserConfig.Gantt.ShowActivityProperty == "System")
            {
                propertyViewBtn.Checked = SystemConfig.ShowActivityProperty;
            }
            else
            {
                propertyViewBtn.Checked = UserConfig.Gantt.ShowActivityProperty == "True";
            }
            ClearMultiDataGridCache();
            bool wasChecked = multiDataGridBtn.Checked;
            if (UserConfig.Gantt.ShowMultiDataGrid == "System")
            {
                multiDataGridBtn.Checked = SystemConfig.ShowMultiDataGrid;
            }
            else
            {
                multiDataGridBtn.Checked = UserConfig.Gantt.ShowMultiDataGrid == "True";
            }
            // When this call has just turned the multi-grid on, the custom UI panel is not
            // initialised here.
            bool justSwitchedOn = multiDataGridBtn.Checked && !wasChecked;
            if (multiDataGridBtn.Checked)
            {
                SearchMultiDataGrid(withClear: false);
            }
            if (!justSwitchedOn)
            {
                InitializeCustomUiGridPanel();
            }
        }
        catch (Exception ex)
        {
            _log.Error($"Error in OnSearchSuccess: {ex}");
        }
    }

    /// <summary>
    /// The panel is initialised only when the custom UI button or the multi-grid's first toggle
    /// switch is on.
    /// </summary>
    public virtual void InitializeCustomUiGridPanel()
    {
        if (customUIBtn.Checked || multiDataGrid.GetBarToggleSwitchItem1().Checked)
        {
            customUIGridPanel.Initialize(this);
        }
    }

    public virtual bool ShouldInitializeCustomUiGridPanelOnToggle()
    {
        return true;
    }

    public void InitHybridView()
    {
        if (ConnectHybridView())
        {
            hybridView.InitHybridView(this);
        }
    }

    protected void OnSearchFailure()
    {
        try
        {
            if (!Model.Loaded())
            {
                // When no plan is loaded, the ribbon falls back to the login state for the user's
                // permission.
                UpdateRibbon(Model.LoginUser?.RolePermission.SmartGantt ?? Permission.NONE, ControlUseType.Login);
            }
        }
        catch (Exception ex)
        {
            _log.Error($"Error in OnSearchFailure: {ex}");
        }
    }

    protected async Task LoadDetailChartData()
    {
        try
        {
            _loadingDetailChartData = true;
            // The calculation runs on the thread pool, so the form stays responsive; the flag
            // marks the time the calculation is running.
            await Task.Run(Model.CalcDetailChartData);
            _loadingDetailChartData = false;
        }
        catch (Exception ex)
        {
            _log.Error($"Error in LoadDetailChartData: {ex}");
        }
    }

    public virtual void ClearAllData(bool isLogout = false)
    {
        Model.Clear(isLogout);
        // The edits of a cleared plan can no longer be undone or redone.
        UndoHistory.Clear();
        // Both buttons are read back from the history so they match its emptied state.
        redoBtn.Enabled = UndoHistory.CanRedo;
        undoBtn.Enabled = UndoHistory.CanUndo;
        InitializeGantt(true);
        if (activityDataGrid.Visible)
        {
            // The grid table is cleared only while the grid is visible.
            activityDataGrid.DataSource.Clear();
        }
        ClearActivityProperty();
        ClearResourceProperty();
    }

    public void ClearActivityProperty(bool isLogout = false)
    {
        activityProperty.ClearEditBuffer();
        activityProperty.SetInitValue();
    }

    public void ClearResourceProperty(bool isLogout = false)
    {
        resourceProperty.Resource = null;
        resourceProperty.SetInitValue();
    }

    /// <summary>
    /// Does nothing for an empty code or when that resource is already shown. Unknown codes are
    /// ignored. The resource code stands in for a missing name.
    /// </summary>
    public virtual void SetResourcePropertyControl(string resourceCode)
    {
        if (string.IsNullOrEmpty(resourceCode) || resourceProperty.Resource?.ResourceCode == resourceCode)
        {
            return;
        }
        Resource resource = Model.GetResource(resourceCode);
        if (resource != null)
        {
            string name = resource.ResourceName ?? resource.ResourceCode;
            resourceProperty.SetValue(resource, name);
        }
    }
}
