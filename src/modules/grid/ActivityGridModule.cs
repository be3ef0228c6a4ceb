/*
 * Keeps the activity grid's table in step with the planning model and the Gantt view, and carries
 * grid edits back into the model. SearchGrid builds one object array per activity (activity, item,
 * matching resource or null), and SetActivityDataGridDataSource turns each array into a table row
 * through the configured columns. The RefreshGrid overloads, RemoveGridRow and
 * SetGridRowByActivity then add, remove or rewrite single rows, found by activity Id. Edits flow
 * back through UpdateNodeByGrid and UpdateGridActivity, which change the activity, publish a
 * message and refresh the other views. All form controls, the model and settings are reached
 * through the host given to the constructor.
 */
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using NLog;
using SmartGanttConfiguration.info;
using SyncPlanLite.command;
using SyncPlanLite.application;
using SyncPlanLite.entity;
using SyncPlanLite.util;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

#nullable enable

namespace SyncPlanLite.modules.grid;

/// <summary>
/// Activity Grid 관련 로직 모듈.
/// SmartGanttForm의 ActivityGrid.cs 에 있던 grid 도메인 로직을 모아둔다.
///
/// 의존: <see cref="IActivityGridHost"/> — Form의 grid 컨트롤/Model/설정에 접근하기 위한 계약.
/// SmartGanttForm.ActivityGrid.cs 는 본 모듈의 Forward(thin) 형태로만 남는다.
/// </summary>
internal sealed class ActivityGridModule
{
    /// <summary>
    /// Only source of form controls, model and configuration; the module keeps no other instance
    /// state.
    /// </summary>
    private readonly IActivityGridHost _host;

    public ActivityGridModule(IActivityGridHost host)
    {
        _host = host;
    }

    public void SearchGrid()
    {
        // Replicated, hidden and removed activities are dropped. While the filter is on, an
        // activity stays only if its filter-column value, as a string, equals the stored filter
        // value, or if its resource code is "unassigned".
        var activities = _host.Model.GetActivitiesExceptReplication(
                a => a.Visible && !a.Removed).Where(a => !_host.ActivityGrid.IsFilterOn || a.GetValue(_host.SystemConfig.GanttNode.ActivityFilterColumn).ToString()
            == _host.ActivityFilterValue || a.ResourceCode == "unassigned");
        if (activities == null) return;

        var resources = _host.Model.GetResources();
        if (resources == null) return;

        // Left outer join: an activity without a matching resource still yields one row, with a
        // null resource. Rows sort by operation code, then resource display order (null orders
        // first), then start time.
        var sort = activities
            .GroupJoin(resources, a => a.ResourceCode, r => r.ResourceCode, (a, rr) => new { a, rr })
            .SelectMany(a => a.rr.DefaultIfEmpty(), (a, res) => new { a, res }) // Left Outer Join
            .OrderBy(a => a.a.a.OperationCode)
            .ThenBy(a => a.res?.DisplayOrder)
            .ThenBy(a => a.a.a.StartTime)
            .Select(a => new object[] { a.a.a, a.a.a.Item, a.res });

        // Rows are appended to the existing table, so a caller that wants a fresh result must
        // clear it first, as ActivityFilter and HideGridPanel do.
        SetActivityDataGridDataSource(sort);
    }

    public void SetActivityDataGridDataSource(IEnumerable<object> list)
    {
        // The table is reused and not cleared here; the same instance is assigned back at the end.
        var dt = _host.ActivityDataGrid.DataSource;
        try
        {
            // BeginLoadData suspends notifications, index upkeep and constraint checks until
            // EndLoadData in the finally block. EndLoadData runs even on the early returns.
            dt.BeginLoadData();

            // Each element must be an object array; any other element throws InvalidCastException,
            // which the catch below logs.
            foreach (object[] obj in list)
            {
                var values = new List<object?>();
                foreach (var column in _host.ActivityDataGridColumns)
                {
                    // The column's class name is resolved to a runtime type. Elements of the array
                    // whose exact type equals it supply the cell value.
                    var type = column.ClassName == null ? null : _host.GetType(column.ClassName);
                    if (type == null)
                    {
                        _log.Error($"Invalid ActivityDataGrid column: Code={column.Code}, TableName={column.ClassName ?? "(null)"} - type not found");
                        _host.TextExtender.ShowErrorMessageBox("세부정보 컬럼 정보 설정이 잘못되었습니다.");
                        // Stops the whole load at the first bad column. Rows already added stay,
                        // and the reassignment and BestFitColumns at the end are skipped.
                        return;
                    }

                    object? val;
                    // Exact type equality, so null elements (such as a missing resource) and
                    // subclasses never match.
                    var matches = obj.Where(o => o?.GetType() == type).ToList();
                    if (type == typeof(KeyValuePair<string, object>))
                    {
                        // KeyValuePair<string, object>리스트의 해당 컬럼의 key 에 해당하는 값을 가져온다.
                        val = ((KeyValuePair<string, object>?)matches.Find(t => ((KeyValuePair<string, object>)t!).Key == column.Code))?.Value ?? "";
                    }
                    else
                    {
                        // KeyValuePair<string, object> 가 아닌 객체는 리스트에서 단 하나의 아이템이 있는 것으로 가정한다. 
                        // Activity, Item
                        val = FieldUtil.GetPropValue(matches.FirstOrDefault(), column.Code);
                    }
                    // Values are collected in column order, so they line up with the table's
                    // columns by position.
                    values.Add(val);
                }
                dt.Rows.Add(values.ToArray());
            }
        }
        catch (Exception e)
        {
            _log.Error($"Error in SetActivityDataGridDataSource: {e}");
            return;
        }
        finally
        {
            dt.EndLoadData();
        }

        // Reached only when every row loaded without error.
        _host.ActivityDataGrid.DataSource = dt;
        _host.ActivityDataGrid.BestFitColumns();
    }

    /// <summary>
    /// 변경된 activity만 갱신
    /// </summary>
    public void RefreshGrid(bool updatedOnly = true)
    {
        try
        {
            //차트 & 그리드 뷰에 대해서 각각 refresh, 둘중 ActivityDataGrid만 보여도, 전부 listener
            if (!_host.ActivityDataGrid.Visible)
            {
                return;
            }

            // Replicated activities are excluded here too, matching SearchGrid.
            var activities = _host.Model.GetActivitiesExceptReplication().ToList();
            if (updatedOnly)
            {
                // With updatedOnly, only activities flagged Updated, Added or Removed are
                // refreshed.
                activities = activities.Where(a => a.Updated || a.Added || a.Removed).ToList();
            }

            for (int i = 0; i < activities.Count; i++)
            {
                var activity = activities[i];
                // Each activity is passed to the host's per-activity refresh.
                _host.RefreshGrid(activity);
            }
        }
        catch (Exception e)
        {
            _log.Error($"RefreshGrid Exception {e}");
            _host.TextExtender.ShowErrorMessageBox("ErrorMsg", e.Message);
        }
    }

    public void RefreshGrid(Activity activity)
    {
        if (!_host.ActivityDataGrid.Visible)
        {
            return;
        }

        if (activity == null)
        {
            return;
        }

        var dt = _host.ActivityDataGrid.DataSource;
        // Rows.Find looks the Id up by the table's primary key; a table without a primary key
        // makes it throw.
        var row = dt.Rows.Find(activity.Id);
        // Three cases. A live activity without a row gets a new row. A row whose activity is
        // removed is deleted. A removed activity without a row is ignored.
        if (row == null && !activity.Removed && !activity.TaskRemoved)
        {
            // Only the Id is written, into the first column; SetGridRowByActivity then fills the
            // other columns.
            row = dt.Rows.Add(activity.Id);
        }
        else if (row != null && (activity.Removed || activity.TaskRemoved))
        {
            dt.Rows.Remove(row);
            return;
        }
        else if (row == null)
        {
            return;
        }

        try
        {
            SetGridRowByActivity(activity, row);
        }
        catch (Exception e)
        {
            _log.Error($"RefreshGrid Error {e}");
        }
    }

    public void RemoveGridRow(Activity activity)
    {
        if (!_host.ActivityDataGrid.Visible)
        {
            return;
        }

        if (activity == null)
        {
            return;
        }

        var dt = _host.ActivityDataGrid.DataSource;
        // Same key lookup as RefreshGrid; an activity without a row is ignored.
        var row = dt.Rows.Find(activity.Id);
        if (row != null)
        {
            dt.Rows.Remove(row);
        }
    }


    public void SetGridRowByActivity(Activity activity, DataRow row)
    {
        // Resource may be null when the code matches no resource; GetCodeValue then gives empty
        // strings for the resource columns.
        var resource = _host.Model.GetResource(activity.ResourceCode);

        foreach (var column in _host.ActivityDataGridColumns)
        {
            // Id is the key column and was set when the row was added.
            if (column.Code == "Id")
            {
                continue;
            }

            var value = GetCodeValue(column.Code, activity, resource);
            // A value whose text is "ContinueCode" leaves that cell unchanged.
            if (value?.ToString() == "ContinueCode")
            {
                continue;
            }
            // The cell is written by the column's position in the configured column list, not by
            // its name.
            var index = BaseColumn.FindIndex(_host.ActivityDataGridColumns, column.Code);
            _host.SetFieldValue(row, index, value);
        }
    }

    /// <summary>
    /// Code를 사용해서 Activity또는 Item의 값 또는 조합된 값을 리턴
    /// </summary>
    /// <param name="code"></param>
    /// <param name="activity"></param>
    /// <returns></returns>
    public object GetCodeValue(string code, Activity? activity, Resource? resource)
    {
        // Special codes first, then any other code read as a property of the activity. Example:
        // for FixStartTime with ApplyFixStartTime true and FixStartTime null, the result is
        // StartTime. With ApplyFixStartTime false it is DBNull.Value, which leaves the cell empty.
        return code switch
        {
            "IsFixed" => (activity as Activity)?.GetIsFixed() ?? false,
            "FixStartTime" => activity is { ApplyFixStartTime: true }
                ? activity.FixStartTime ?? activity.StartTime
                : DBNull.Value,
            "DivisionCode" or "DivisionName" or "ResourceCode" or "ResourceName" => resource != null ? FieldUtil.GetPropValue(resource, code) ?? string.Empty : string.Empty,
            "StartDate" => activity?.GetStartDate() is { } sd && activity != null ? sd : DBNull.Value,
            _ => activity != null ? FieldUtil.GetPropValue(activity, code) ?? string.Empty : string.Empty
        };
    }

    public void ShowGridPanel()
    {
        // Layout saving is off while panels change and comes back on only after the deferred
        // ForceInitialize is queued.
        _host.SaveDockLayoutFlag = false;
        _host.UpdateDockLayoutBegin();
        try
        {
            // The four other panels' visibilities are captured before LoadDockLayout and restored
            // after it. Loading the saved layout therefore brings back only the grid panel and
            // leaves the other panels as they were.
            var visibilityPropertyDockPanel = _host.PropertyDockPanel.Visibility;
            var visibilitySubGridDockPanel = _host.SubGridDockPanel.Visibility;
            var visibilityHybridDockPanel = _host.HybridDockPanel.Visibility;
            var visibilityResourcePropertyDockPanel = _host.ResourcePropertyDockPanel.Visibility;
            _host.LoadDockLayout();
            _host.GridDockPanel.Visibility = DockVisibility.Visible;
            _host.PropertyDockPanel.Visibility = visibilityPropertyDockPanel;
            _host.SubGridDockPanel.Visibility = visibilitySubGridDockPanel;
            _host.HybridDockPanel.Visibility = visibilityHybridDockPanel;
            _host.ResourcePropertyDockPanel.Visibility = visibilityResourcePropertyDockPanel;
        }
        finally
        {
            _host.UpdateDockLayoutEnd();
        }

        // BeginInvoke defers ForceInitialize to the form's message loop, so it runs after the
        // current layout update has ended.
        _host.Form.BeginInvoke((Action)(() =>
        {
            _host.DockManager1.ForceInitialize();
        }));

        _host.SaveDockLayoutFlag = true;
        _host.GridPanel.Show();
        _host.ActivityGrid.IsVisible = true;

        // Refills the grid; the table was cleared when the panel was last hidden.
        _host.SearchGrid();
        _host.SetGridEditable(_host.IsEditable);
    }

    public void HideGridPanel()
    {
        _host.SaveDockLayoutFlag = false;
        _host.UpdateDockLayoutBegin();
        try
        {
            // The layout is saved before the grid panel is hidden, so the next ShowGridPanel can
            // load it back.
            _host.SaveDockLayout();
            _host.GridDockPanel.Visibility = DockVisibility.Hidden;
        }
        finally
        {
            _host.UpdateDockLayoutEnd();
        }

        _host.Form.BeginInvoke((Action)(() =>
        {
            _host.DockManager1.ForceInitialize();
        }));

        _host.SaveDockLayoutFlag = true;
        // Clearing here keeps the next SearchGrid from appending duplicate rows.
        _host.ActivityDataGrid.DataSource.Clear();
        _host.GridPanel.Hide();
        _host.SetStatusMsg(string.Empty);
    }

    public void ApplyGridVisible(bool visible)
    {
        if (visible)
        {
            // Showing the grid first unchecks the custom UI, multi-grid, inventory grid and hybrid
            // view toggles.
            _host.CustomUIBtn.Checked = false;
            _host.MultiDataGridBtn.Checked = false;
            _host.MultiDataGrid.GetBarToggleSwitchItem1().Checked = false;
            _host.MultiDataGrid.GetBarToggleSwitchItem2().Checked = false;
            _host.InvGridToggleSwitch.Checked = false;
            _host.HybridView.HybridViewBtnChecked(false);

            ShowGridPanel();
            _host.ApplyDetailGridSelection();
        }
        else
        {
            // Hiding goes through the host, while showing calls this module's ShowGridPanel
            // directly.
            _host.HideGridPanel();
        }
    }

    public void SelectActivityDataGridRow(string? nodeId)
    {
        // Selection is cleared first, so a null or empty id leaves nothing selected.
        _host.ActivityDataGrid.ClearSelection();

        if (string.IsNullOrEmpty(nodeId))
        {
            return;
        }
        _host.ActivityDataGrid.SetRowSelectedById(nodeId);
    }

    public void ActivityDataGrid_ActivityQtyMoveMenuClick(object sender, EventArgs e)
    {
        // Ids with no activity in the model are dropped by OfType.
        var activities = _host.ActivityDataGrid.GetSelectedIds().Select(a => _host.Model.GetActivityById(a)).OfType<Activity>().ToList();
        if (activities == null)
        {
            return;
        }

        _host.ExecuteCommand(new QuantityMoveCommand(_host.Form, activities));
    }

    public void ActivityDataGrid_ActivityUnassignedMenuClick(object sender, EventArgs e)
    {
        var activities = _host.ActivityDataGrid.GetSelectedIds().Select(a => _host.Model.GetActivityById(a)).OfType<Activity>().ToList();
        _host.ExecuteCommand(new ActivityUnassignedCommand(_host.Form, activities));
    }

    public void ActivityDataGrid_ActivityDeleteMenuClick(object sender, EventArgs e)
    {
        var activities = _host.ActivityDataGrid.GetSelectedIds().Select(a => _host.Model.GetActivityById(a)).OfType<Activity>().ToList();
        _host.ExecuteCommand(new ActivityDeleteCommand(_host.Form, activities));
    }

    public void ActivityDataGrid_ActivityBatchSelectMenuClick(object sender, EventArgs e)
    {
        // Only the first selected row is used.
        var activity = _host.Model.GetActivityById(_host.ActivityDataGrid.GetSelectedIds().FirstOrDefault());
        if (activity == null)
        {
            return;
        }

        var menuName = _host.ActivityDataGrid.GetSelectedSubMenuName();
        // Removing "BatchSelectSubMenu" from the clicked sub-menu's name leaves the key passed on;
        // a name with nothing else left gives an empty key.
        _host.ActivityBatchSelect(activity, menuName.Replace("BatchSelectSubMenu", string.Empty));
    }

    public void ActivityDataGrid_Load(object sender, EventArgs e)
    {
        // Initialized with an empty list of extra menu items.
        _host.ActivityDataGrid.Initialize(_host.Form, _host.SystemConfig, _host.ActivityDataGridColumns, _host.TextExtender, new List<ToolStripItem>());
        // The Ctrl option is shown only when the user setting to move alone by pressing Ctrl is
        // off.
        _host.ActivityDataGrid.SetPressCtrlVisible(!_host.UserConfig.Gantt.IsMoveAloneByPressTheCtrl);
        _host.ActivityDataGridViewLoad?.Invoke(_host.Form, e);
    }

    public void UpdateNodeByGrid(GridView gridView, int rowhandle, object? value, string columnName)
    {
        _host.SetModifyMode(true);
        // The Id is read from the focused row, while the revert calls below write to the rowhandle
        // argument.
        var id = gridView.GetRowCellValue(gridView.FocusedRowHandle, "Id").ToString();
        var activity = _host.Model.GetActivityById(id);
        if (activity == null)
        {
            _host.TextExtender.ShowErrorMessageBox("변경이 정상적으로 반영되지 않았습니다. 재 조회 후 다시 시도해보시기 바랍니다.");
            // On failure the cell is put back to the host's stored old value, so the grid never
            // shows an unapplied edit.
            gridView.SetRowCellValue(rowhandle, columnName, _host.GridOldValue);
            return;
        }

        if (columnName == "StartTime")
        {
            // StartTime edits must carry a DateTime; any other value fails this cast.
            var newStartTime = (DateTime)value!;
            var message = _host.IsAssignable(activity, activity.ResourceCode, newStartTime);
            if (!string.IsNullOrWhiteSpace(message))
            {
                _host.TextExtender.ShowErrorMessageBox(message!, "", "NotAssignable");
                gridView.SetRowCellValue(rowhandle, columnName, _host.GridOldValue);
                return;
            }
            if (!_host.Model.FullAccessRight)
            {
                var accessRight = _host.GetAccessible(activity, newStartTime);
                // Cancel reverts the edit. Yes replaces the time with the one returned, or the
                // current time when none is returned. Any other result keeps the edited time.
                if (accessRight.Key == DialogResult.Cancel)
                {
                    gridView.SetRowCellValue(rowhandle, columnName, _host.GridOldValue);
                    return;
                }
                else if (accessRight.Key == DialogResult.Yes)
                {
                    value = accessRight.Value ?? DateTime.Now;
                }
            }
        }
        UpdateGridActivity(activity!, columnName, value);
        // Published after the activity has changed, so receivers see the new value.
        _host.Messenger.Send(new ActivityGridEdited(activity, columnName, value));

        // Only columns marked Recalculate in the editable column configuration start a reschedule.
        var recalculate = RecalculationColumn.Find(_host.EditableColumns, columnName!)?.Recalculate;
        if (recalculate != null && recalculate.Value)
        {
            var updatedActivity = activity;
            if (columnName == "ResourceName")
            {
                var resourceCode = _host.Model.GetResourceByName(value.ToString() ?? "")?.ResourceCode;
                if (resourceCode != null)
                {
                    // A ResourceName edit is applied to a clone carrying the resolved resource
                    // code, so the host gets both the old and the new state. An unknown name
                    // leaves both the same object.
                    updatedActivity = (Activity)activity.Clone();
                    updatedActivity.ResourceCode = resourceCode;
                }
            }

            _host.UpdateActivityByValues(activity, updatedActivity, _host.ActivityDataGrid.PressCtrlKey, "");
            // Refreshes every flagged row, since a recalculation can move other activities.
            _host.RefreshGrid(true);
        }
        _host.RefreshSyncGanttTasks();
        _host.RefreshSelectionViews(activity);
        _host.RefreshGrid(activity);
        _host.RefreshNodes();
    }

    /// <summary>
    /// ngantt 에서 node 클릭
    /// </summary>
    /// <param name="id"></param>
    public void GridRowClicked(string? id)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            _log.Info("GridRowClicked: id is null or whitespace");
            return;
        }

        // The id must be numeric text; Convert.ToInt64 throws on anything else.
        var activity = _host.Model.GetActivityById(Convert.ToInt64(id));
        if (activity == null)
        {
            _log.Info("ActivityDataGrid_CellClick Error ActivityId : {0}", id);
            return;
        }
        // Nothing happens when the node is not in the Gantt view or is already selected, so
        // clicking a selected row does not re-mark or scroll it.
        if (!_host.SyncGanttView.ExistNode(id) || _host.SyncGanttView.ExistSelectNodeIds(id))
        {
            return;
        }
        _host.MarkingSyncGanttNode(id);
        _host.SyncGanttView.SetHorizontalCenterAlign();
    }

    /// <summary>
    /// ngantt 에서 mouse_up
    /// </summary>
    /// <param name="id"></param>
    public void GridMouseUpClicked(string? id)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            return;
        }

        // Unlike GridRowClicked, there is no model lookup and no already-selected check, so the
        // node is re-marked and centred each time.
        if (!_host.SyncGanttView.ExistNode(id))
        {
            return;
        }
        _host.MarkingSyncGanttNode(id);
        _host.SyncGanttView.SetHorizontalCenterAlign();
    }

    /// <summary>
    /// 현작업예정 활동 그리드에서 선택한 오퍼레이션을 보여준다.
    /// </summary>
    /// <param name="activity"></param>
    public void ClearActivityDataGridSelection(Activity activity)
    {
        if (!_host.ActivityGrid.IsVisible)
        {
            return;
        }

        // Clears the selection and then selects the activity's row through the host, unlike
        // BatchSelectActivityDataGridRow, which does not clear first.
        _host.ActivityDataGrid.ClearSelection();
        _host.BatchSelectActivityDataGridRow(activity.Id);
    }

    /// <summary>
    /// 현작업예정 활동 그리드에서 선택한 오퍼레이션을 보여준다.
    /// </summary>
    /// <param name="activityId"></param>
    public void BatchSelectActivityDataGridRow(long activityId)
    {
        if (!_host.ActivityGrid.IsVisible)
        {
            return;
        }

        _host.ActivityDataGrid.SetRowSelectedById(activityId.ToString());
    }

    public void ActivityFilter(Activity? activity, bool isChecked)
    {
        if (activity == null)
        {
            return;
        }

        var filterColumn = _host.SystemConfig.GanttNode.ActivityFilterColumn;
        var filterValue = activity.GetValue(filterColumn)?.ToString();
        // The value is stored even when the filter is turned off; SearchGrid reads it only while
        // IsFilterOn is set.
        _host.ActivityFilterValue = filterValue;

        if (isChecked)
        {
            // Gathers the distinct, non-null resource codes of all activities sharing the filter
            // value. A null filter value matches activities whose value is also null.
            var resourceCodes = _host.Model.GetActivities(a => a.GetValue(filterColumn)?.ToString() == filterValue)
                .Select(a => a.ResourceCode)
                .OfType<string>()
                .Distinct()
                .ToList();

            _host.SyncGanttView.ApplyResourceFilter(resourceCodes);
            _host.MarkingSyncGanttNode(activity.Id.ToString());
        }
        else
        {
            // Null lifts the resource filter.
            _host.SyncGanttView.ApplyResourceFilter(null);
        }

        if (_host.ActivityGrid.IsVisible)
        {
            // Clearing before SearchGrid matters because SearchGrid appends rows.
            _host.ActivityDataGrid.DataSource.Clear();
            _host.SearchGrid();
        }
    }

    public void ApplyActivityFilter(bool on)
    {
        // The menu check mark changes even when there is no selected activity and the call returns
        // below without changing the filter.
        _host.SyncGanttView?.SetMenuItemChecked("ActivityFilterMenu", on);

        var firstActivity = _host.GetSyncGanttFirstSelectedActivity();
        if (firstActivity == null)
        {
            _host.PopupInformationNotification("NoSelectActivity");
            return;
        }
        // SearchGrid keeps only the filtered activities while the filter runs.
        _host.ActivityGrid.IsFilterOn = on;
        ActivityFilter(firstActivity, on);
    }

    public void ClearFilters()
    {
        _host.ClearMoveWork();

        // The stored filter value is kept; with the flag off, SearchGrid ignores it.
        _host.ActivityGrid.IsFilterOn = false;

        if (_host.ChartRibbonPage.Visible)
        {
            // The text boxes are reset only while the chart ribbon page is visible.
            _host.CurveText.EditValue = string.Empty;
            _host.HumanResourceTextBox.EditValue = string.Empty;
        }
    }

    public void UpdateGridActivity(Activity activity, string columnName, object? value)
    {
        // 값이 DBNull.Value 인 경우 기본값(string.empty 또는 0)으로 강제 변환
        if (value is DBNull)
        {
            // Unsigned integers and Single stay DBNull. Signed integers, Double and Decimal become
            // the int 0, and String becomes an empty string. Unknown columns and other type codes
            // stay DBNull. Example: clearing a Double column passes the int 0 to SetPropValue.
            switch (ActivityDataGridColumn.Find(_host.ActivityDataGridColumns, columnName)?.GetColumnTypeCode())
            {
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Single:
                    break;

                case TypeCode.Int16 or TypeCode.Int32 or TypeCode.Int64:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    value = 0;
                    break;

                case TypeCode.String:
                    value = string.Empty;
                    break;
            }
        }
        if (columnName is "IsFixed")
        {
            activity.ApplyFixed(SmartGanttForm.ToIsFixedValue(value)); //항상 Value 대입
        }
        else if (columnName is not ("ResourceName" or "DivisionName"))
        {
            FieldUtil.SetPropValue(activity, columnName, value);
        }

        // With auto-fix on, an edit to any other column fixes the activity. Edits to IsFixed and
        // ApplyFixStartTime are exempt, so an explicit fix choice is not overridden.
        if(_host.AutoFixedOnEdit && columnName is not ("IsFixed" or "ApplyFixStartTime"))
        {
            activity.SetFixed(true);
        }

        if (columnName is "FixStartTime")
        {
            activity.ApplyFixStartTime = true; // FixStartTime 수정 시 ApplyFixStartTime도 true로 설정
        }

        if (columnName is "ApplyFixStartTime" or "FixStartTime")
        {
            // Runs after ApplyFixStartTime may have been forced on above, so the fixed state is
            // synced with the final flag.
            activity.SyncFixedWithFixStartTime(_host.AutoFixedOnFixStartTime);
        }

        // Flags the activity for RefreshGrid with updatedOnly.
        activity.Updated = true;
    }

    /// <summary>
    /// Named after SmartGanttForm's full type name, so this module's entries appear under the
    /// form's logger.
    /// </summary>
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
}
