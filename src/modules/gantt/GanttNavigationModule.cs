/*
 * Drives the Gantt toolbar's navigation controls: it bounds the move-to-date picker to the active
 * scenario, toggles the inventory log scale, and runs the move-to-work search that jumps to an
 * activity. A search builds a SearchWork holding the matching activities, ordered by resource
 * display order and then start time, and stores it on the host. Repeating a search with the same
 * table, code and text reuses that stored result and moves on to the next match shown in the Gantt
 * view. ClearMoveWork empties the text box and resets the stored search.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using NLog;
using SmartGanttConfiguration.info;
using SyncGantt;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.modules.gantt;

internal sealed class GanttNavigationModule
{
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
    
    private readonly IGanttNavigationHost _host;
    
    public GanttNavigationModule(IGanttNavigationHost host)
    {
        _host = host;
    }
    
    /// <summary>
    /// Limits the picker to the scenario's start and end and moves its value to the scenario start.
    /// The two bounds are assigned in opposite orders depending on whether the current value is at
    /// or past the end.
    /// </summary>
    public void SetMoveDatePickerDate()
    {
        _log.Debug("SetMoveDatePickerDate");
        var startTime = _host.Model.ActiveScenario.StartTime;
        var endTime = _host.Model.ActiveScenario.EndTime;
        if (_host.MoveDatePickerValue >= endTime)
        {
            _host.MoveDatePickerEditor.MinValue = startTime;
            _host.MoveDatePickerEditor.MaxValue = endTime;
        }
        else
        {
            _host.MoveDatePickerEditor.MaxValue = endTime;
            _host.MoveDatePickerEditor.MinValue = startTime;
        }

        _host.MoveDatePickerValue = startTime;
    }
  
    public void InvLogScaleToggleSwitchItem_CheckedChangedBody(object sender, ItemClickEventArgs e)
    {
        _host.SyncGanttView?.SetInventoryValueScale(_host.InvLogScaleToggleSwitchItem.Checked);
    }
    
    /// <summary>
    /// Only Enter starts a search, and it uses the sending editor's own EditValue rather than the
    /// ribbon text box.
    /// </summary>
    public void MoveWorkTextBox_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            if (sender is not BaseEdit baseEdit)
            {
                return;
            }
            
            var text = baseEdit.EditValue?.ToString() ?? "";
            MoveWork(text);
        }
    }
    
    public void MoveWorkBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        MoveWork();
    }
    
    /// <summary>
    /// The text is upper-cased before matching. The search stops silently when the combo is empty
    /// or when no MoveWorkInfos entry has the selected code.
    /// </summary>
    public void MoveWork(string? editValue = null)
    {
        try
        {
            var workCode = _host.MoveWorkCombo.EditValue?.ToString();
            var tableName = _host.SystemConfig.Ribbon.MoveWorkInfos
                .FirstOrDefault(c => c.Code == workCode)?.TableName;
            var text = (editValue ?? _host.MoveWorkTextBox.EditValue?.ToString() ?? "").ToUpper();

            if (workCode is null || tableName is null)
                return;

            // When the stored search has the same table, code and text, it continues from its
            // current position instead of searching again.
            Activity? findActivity = _host.SearchWorkObj.IsEqual(tableName, workCode, text)
                ? FindMoveWorkActivity(_host.SearchWorkObj)
                : null;

            // When the search is new or the stored one has no match left in the view, the activity
            // list is rebuilt and scanned again.
            if (findActivity is null)
            {
                _host.SearchWorkObj = SearchMoveWorkActivities(tableName, workCode, text);
                findActivity = FindMoveWorkActivity(_host.SearchWorkObj);
            }

            if (findActivity is null)
            {
                _host.TextExtender.ShowMessageBox("존재하지 않습니다.", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string uniqueId = findActivity.Id.ToString();
            _host.MarkingSyncGanttNode(uniqueId);
            _host.SyncGanttView.SetHorizontalCenterAlign();

            if (_host.ActivityDataGrid.Visible)
            {
                _host.SelectActivityDataGridRow(uniqueId);
            }

            // Steps past the found activity, so the next identical search moves on to the
            // following match.
            _host.SearchWorkObj.AddIndex();
        }
        catch (Exception ex)
        {
            // Any failure is logged and shown in an error box rather than thrown to the ribbon
            // event.
            _log.Error($"MoveWorkBtn_ItemClick Exception : {ex}");
            _host.TextExtender.ShowErrorMessageBox("ErrorMsg", ex.Message, "Error");
        }
    }
    
    /// <summary>
    /// A Resource search matches the resource's property and then takes every activity on a matched
    /// resource; an Activity search matches the activity's own property; any other table name
    /// matches nothing.
    /// </summary>
    public SearchWork SearchMoveWorkActivities(string tableName, string workCode, string text)
    {
        var searchWork = new SearchWork(tableName, workCode, text);
        var resources = _host.Model.GetResources();
        var isTextMatch = WildcardPattern.CreateMatcher(text);

        Func<Activity, bool> isMatch;
        if (tableName == "Resource")
        {
            var matchedResourceCodes = resources
                .Where(r => isTextMatch(FieldUtil.GetPropValue(r, workCode)?.ToString() ?? ""))
                .Select(r => r.ResourceCode)
                .ToHashSet();
            isMatch = a => matchedResourceCodes.Contains(a.ResourceCode);
        }
        else if (tableName == "Activity")
        {
            isMatch = a =>
            {
                var val = FieldUtil.GetPropValue(a, workCode);
                return val is not null && isTextMatch(val.ToString() ?? "");
            };
        }
        else
        {
            isMatch = _ => false;
        }

        // The join attaches each activity's resource so that results sort by resource DisplayOrder
        // and then by StartTime.
        searchWork.Activities = _host.Model.Activities
            .Where(a => isMatch(a))
            // 실제 DB에는 있지만 메모리에 없는 설비 코드 방어.
            .Join(resources, a => a.ResourceCode, r => r.ResourceCode, 
                (a, r) => new { a, r })
            .OrderBy(a => a.r.DisplayOrder)
            .ThenBy(a => a.a.StartTime)
            .Select(a => a.a)
            .ToList();
            
        return searchWork;
    }

    /// <summary>
    /// Scans at most Activities.Count positions from the current index and skips activities that
    /// have no node in the Gantt view. The index stays on the returned activity, or has moved Count
    /// times when nothing is found.
    /// </summary>
    public Activity? FindMoveWorkActivity(SearchWork searchWork)
    {
        for (var i = 0; i < searchWork.Activities.Count; i++)
        {
            var currentActivity = searchWork.Current;
            if (currentActivity is not null)
            {
                if (_host.SyncGanttView.ExistNode(currentActivity.Id.ToString()))
                {
                    return currentActivity;
                }
            }

            searchWork.AddIndex();
        }

        return null;
    }
    
    public void ClearMoveWork()
    {
        _host.MoveWorkTextBox.EditValue = string.Empty;
        _host.SearchWorkObj = new SearchWork();
    }
}
