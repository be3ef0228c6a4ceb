/*
 * Runs the Gantt screen's commands through a host interface. It builds the batch-select drop-down
 * from configuration, selects every editable activity that shares a property value with the
 * selected one, splits and merges campaigns, handles cut, copy and paste through the host
 * clipboard, and creates new activities. The model, the SyncGantt view, the clipboard and the grid
 * all live on the host. Each command reads the current Gantt selection, changes activities in the
 * model and then asks the host to refresh nodes, grid or view. The button handlers call back
 * through the host (for example _host.Copy) rather than calling this module's methods directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using NLog;
using SmartGanttConfiguration.info;
using SyncGantt;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.form;

namespace SyncPlanLite.modules.gantt;

/// <summary>
/// Holds no state besides the host reference, so every operation reads and writes through _host.
/// </summary>
internal sealed class GanttCommandModule
{
    /// <summary>
    /// Logs under the SmartGanttForm type name, so entries share that form's logger.
    /// </summary>
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
    
    private readonly IGanttCommandHost _host;
    
    public GanttCommandModule(IGanttCommandHost host)
    {
        _host = host;
    }
    
    /// <summary>
    /// Rebuilds the drop-down from scratch by disposing and detaching the previous popup first, so
    /// repeated calls leave no stale menu attached to the button.
    /// </summary>
    public void InitializeActivityBatchSelectButton()
    {
        _host.ActivityBatchSelectPopupMenu?.Dispose();
        _host.ActivityBatchSelectPopupMenu = null;
        _host.ActivityBatchSelectBtn.DropDownControl = null;

        // The pattern fails when Menus is null, when there is no ActivityBatchSelectMenu entry, or
        // when its SubMenus is null or empty; the button then keeps no drop-down.
        if (_host.SystemConfig.GanttContextMenu.NodeContextMenu.Menus?.FirstOrDefault(m =>
                m.MenuName == "ActivityBatchSelectMenu")?.SubMenus is not { Length: > 0 } subMenus)
        {
            return;
        }
        
        PopupMenu popupMenu = new(_host.Components) {Ribbon = _host.Ribbon};
        foreach (var subMenu in subMenus)
        {
            var selectItem = subMenu.MenuName;
            // Each sub-menu name later becomes the property name passed to ActivityBatchSelect,
            // and its text key is that name plus a fixed suffix: a sub-menu named X uses
            // XActivityBatchSelectMenuSubMenu.
            var formKey = selectItem + "ActivityBatchSelectMenuSubMenu"; 
            BarButtonItem barButtonItem = new(_host.Ribbon.Manager,
                _host.TextExtender.GetString(formKey)) {Name = formKey};
            _host.TextExtender.UpdateControl(barButtonItem, formKey);
            // selectItem is a per-iteration local, so each item's handler captures its own
            // sub-menu name.
            barButtonItem.ItemClick +=
                (_, _) => { _host.ActivityBatchSelectMenuClickEvent(selectItem); };
            popupMenu.ItemLinks.Add(barButtonItem);
        }
        _host.ActivityBatchSelectPopupMenu = popupMenu;
        _host.ActivityBatchSelectBtn.DropDownControl = popupMenu;
    }
    
    /// <summary>
    /// Only the first selected id is used as the reference activity; an empty selection or an id
    /// with no matching activity shows the NoSelectActivity notification instead.
    /// </summary>
    public void ActivityBatchSelectMenuClickEvent(string selectItem)
    {
        var selectedNodeIds = _host.SyncGanttView.GetSelectNodeIds();
        
        if (selectedNodeIds is null || selectedNodeIds.Count == 0)
        {
            _host.PopupInformationNotification("NoSelectActivity");
            return;
        }
        
        if (_host.Model.GetActivityById(selectedNodeIds.First()) is not { } activity)
        {
            _host.PopupInformationNotification("NoSelectActivity");
            return;
        }
        
        ActivityBatchSelect(activity, selectItem);
    }

    /// <summary>
    /// Replaces the current selection with the host's matches for the reference activity's value of
    /// the property called name. The Gantt and grid selections are cleared first, so a null
    /// property value returns with nothing selected and no message.
    /// </summary>
    public void ActivityBatchSelect(Activity activity, string name)
    {
        ClearSelectedNodes(activity);
        _host.SyncGanttView.ClearSelectNodeIds(true);
        _host.ClearActivityDataGridSelection(activity);

        var targetValue = FieldUtil.GetPropValue(activity, name);
        if (targetValue is null)
            return;
        
        var batchSelectActivities = _host.FindBatchSelectActivities(name, targetValue);
        // Nodes and grid rows are added in resource DisplayOrder; an activity whose resource isn't
        // found sorts as order 0.
        batchSelectActivities.Sort((act, act1) =>
        {
            int order = _host.Model.GetResource(act.ResourceCode)?.DisplayOrder ?? 0;
            int order1 = _host.Model.GetResource(act1.ResourceCode)?.DisplayOrder ?? 0;
            return order.CompareTo(order1);
        });
        
        foreach (var batchSelectActivity in batchSelectActivities)
        {
            _host.SyncGanttView.AddSelectNode(batchSelectActivity.Id.ToString());
            _host.BatchSelectActivityDataGridRow(batchSelectActivity.Id);
        }

        // BatchSelectMsg is a format string whose {0} receives the number of activities selected.
        var message = string.Format(_host.TextExtender.GetString("BatchSelectMsg"), batchSelectActivities.Count);
        _host.PopupInformationNotification(message);
    }
    
    public void ClearSelectedNodes(Activity activity)
    {
        _host.SyncGanttView.UnselectNode(activity.Id.ToString());
    }
    
    /// <summary>
    /// Values are compared with Equals on boxed objects, so the types must match as well, e.g. a
    /// boxed int 5 does not equal a boxed long 5; read-only activities are never included.
    /// </summary>
    public List<Activity> FindBatchSelectActivities(string name, object propValue) => 
        _host.Model.Activities.FindAll(act => act.GetValue(name) is not null && act.GetValue(name).Equals(propValue) && !act.ReadOnly);
    
    /// <summary>
    /// Refuses when the screen isn't editable and asks for confirmation before splitting.
    /// </summary>
    public void ActivityCampaignDivisionMenuClickEvent()
    {
        if (!_host.IsEditable)
        {
            _host.TextExtender.ShowMessageBox("NotEditableMsg");
            return;
        }
        
        if (_host.TextExtender.ShowMessageBox("캠페인을 분할 하시겠습니까?", "캠페인 분할 확인",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
        {
            return;
        }
        
        ActivityCampaignDivision();
    }
    
    /// <summary>
    /// Clears CampaignId on every editable selected activity and marks it Updated. campaignId ends
    /// up holding the CampaignId of the last editable activity processed, and that value is used to
    /// find the members left in the campaign.
    /// </summary>
    public void ActivityCampaignDivision()
    {
        _host.SetModifyMode(true);
        
        List<Activity> selectedActivities = [];
        var selectNodeIds = _host.SyncGanttView.GetSelectNodeIds();
        var campaignId = string.Empty;
        foreach (var id in selectNodeIds)
        {
            if (_host.Model.GetActivityById(id) is not { } activity)
                continue;
            
            if (activity.ReadOnly)
            {
                continue;
            }
            
            campaignId = activity.CampaignId;
            activity.CampaignId = string.Empty;
            activity.Updated = true;
            selectedActivities.Add(activity);
        }
        
        selectedActivities.Sort((act, act1) => act.StartTime.CompareTo(act1.StartTime));
        // When that campaign id is empty, nothing is unmerged and only the view is refreshed.
        if (campaignId != string.Empty)
        {
            List<Activity> campaignActivities = _host.Model.GetActivities(a => a.CampaignId == campaignId)
                .Except(selectedActivities).ToList();
            campaignActivities.Sort((act, act1) => act.StartTime.CompareTo(act1.StartTime));
            // Union keeps the remaining members first, sorted by start, so activities[0] is the
            // earliest remaining member, and its resource's sequences and times are recomputed
            // from it.
            if (campaignActivities.Count > 0)
            {
                var activities = campaignActivities.Union(selectedActivities).ToList();
                _host.CampaignUnMerge(activities, campaignActivities);
                Activity activity = activities[0];
                _host.Model.RefreshSequences(activity.ResourceCode);
                _host.Model.AdjustTimes(activity);
                _host.RefreshNodes(activities);
            }
        }
        _host.RefreshSyncGanttView();
    }

    /// <summary>
    /// Modify mode is switched on before the empty-selection check, so confirming with nothing
    /// selected still enters modify mode.
    /// </summary>
    public void ActivityCampaignMergeMenuClickEvent()
    {
        if (!_host.IsEditable)
        {
            _host.TextExtender.ShowMessageBox("NotEditableMsg");
            return;
        }
        
        if (_host.TextExtender.ShowMessageBox("캠페인을 병합 하시겠습니까?", "캠페인 병합 확인",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
        {
            return;
        }
        
        _host.SetModifyMode(true);
        
        if (_host.SyncGanttView.IsEmptySelectNodeIds())
            return;
        
        List<Activity> activities = [];
        var selectNodeIds = _host.SyncGanttView.GetSelectNodeIds();
        var campaignId = string.Empty;
        foreach (var id in selectNodeIds)
        {
            if (_host.Model.GetActivityById(id) is not { } activity)
                continue;

            if (activity.ReadOnly)
            {
                continue;
            }
            
            activities.Add(activity);
        }
        
        // After sorting by start, the earliest activity's CampaignId is given to the rest. Each
        // later activity is moved to start at the previous one's TeardownEndTime, so they chain
        // back to back: if A's teardown ends at 10:00, B starts at 10:00, and C starts at B's
        // teardown end as it stands after B's update.
        activities.Sort((act, act1) => act.StartTime.CompareTo(act1.StartTime));
        foreach (Activity activity in activities)
        {
            var index = activities.IndexOf(activity);
            if (index == 0)
            {
                campaignId = activity.CampaignId;
            }

            if (index > 0)
            {
                var prevActivity = activities[index - 1];
                activity.CampaignId = campaignId;
                activity.Updated = true;
                activity.StartTime = prevActivity.TeardownEndTime;
                _host.SetDisplayLabel(activity);
                _host.Model.RecalcDuration(activity);
                _host.Model.AdjustTimes(activity);
            }
        }
        _host.RefreshSyncGanttView();
    }

    /// <summary>
    /// Returns false only when the dialog result is Cancel; the form is disposed on both paths.
    /// </summary>
    public bool ShowResourceAssignmentConfirmation()
    {
        MessageForm form =
            new MessageForm("계획대상이 아닌 설비이므로 할당이 불가능합니다. 그래도 할당하시겠습니까?",
                MessageForm.Question,"이동","취소");
        if (form.ShowDialog() == DialogResult.Cancel)
        {
            form.Dispose();
            return false;
        }
        
        form.Dispose();
        return true;
    }
    
    /// <summary>
    /// Marks only the allowed clipboard targets as cut, redraws their tasks so the mark shows, and
    /// clears the Gantt selection at the end.
    /// </summary>
    public void Cut()
    {
        List<Activity> targets = GetSyncGanttClipBoardTargets();
        if (targets.Count == 0)
        {
            return;
        }

        // Cut marks from an earlier cut are cleared (ClipBoard.CutClear) before new ones are set, so only one
        // clipboard set is marked at a time.
        _host.ClipBoard.CutClear(_host.Form);
        
        List<long> ids = new();
        foreach (var activity in targets)
        {
            activity.SetCut(true);
            _host.RefreshSyncGanttTask(activity);
            ids.Add(activity.Id);
        }

        _host.ClipBoard.Add(ids);
        _host.SyncClipBoardMovableHighlight();
        _host.SyncGanttView.ClearSelectNodeIds(true);
    }
    
    public void Copy()
    {
        List<Activity> activities = GetSyncGanttClipBoardTargets();
        if (activities.Count == 0)
        {
            return;
        }

        // A copy also clears earlier cut marks before registering its own ids; unlike Cut, it
        // leaves the Gantt selection and the task drawing untouched.
        _host.ClipBoard.CutClear(_host.Form);
        
        List<long> ids = [];
        foreach (var activity in activities)
        {
            activity.SetIsCopied(true);
            ids.Add(activity.Id);
        }

        _host.ClipBoard.Add(ids);
        _host.SyncClipBoardMovableHighlight();
    }

    public void Paste()
    {
        // An empty clipboard shows the PasteMenuMessage warning and sends nothing.
        if (_host.ClipBoard.Count() == 0)
        {
            _host.TextExtender.ShowMessageBox("PasteMenuMessage", "Warning",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        
        // Paste goes through the dispatcher (PasteActivities) so it can be undone and redone and the
        // SyncGantt view is refreshed.
        _host.Form.Dispatcher.Send(new application.PasteActivities(_host.ClipBoard));
        // The highlight is recomputed from whatever the clipboard holds after the paste command
        // has run.
        _host.SyncClipBoardMovableHighlight();
    }
    
    /// <summary>
    /// The pinned highlight follows only the clipboard's first id list; a null or empty list
    /// removes it.
    /// </summary>
    public void SyncClipBoardMovableHighlight()
    {
        List<long> ids = _host.ClipBoard.First();
        if (ids is null || ids.Count == 0)
        {
            _host.SyncGanttView.ClearPinnedMovableResourceHighlight();
            return;
        }

        _host.SyncGanttView.PinMovableResourceHighlight(ids);
    }
    
    /// <summary>
    /// These ribbon handlers forward to the host so the host's versions of Copy, Cut and Paste run.
    /// </summary>
    public void ActivityCopyBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        _host.Copy();
    }
    
    public void ActivityCutBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        _host.Cut();
    }
    
    public void ActivityPasteBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        _host.Paste();
    }
    
    /// <summary>
    /// The activity is added to the model, given a node, and shown in the view and the grid only
    /// when the dialog returns OK and NewActivity gives a non-null activity; the using block
    /// disposes the dialog either way.
    /// </summary>
    public void newActivityBarButtonItem_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        using (var form = new NewActivityForm(_host.Model, _host.TextExtender, _host.SystemConfig.NewActivityUseItemId))
        {
            if (form.ShowDialog() == DialogResult.OK)
            {
                var itemId = form.SelectedItemId;
                var quantity = form.SelectedQuantity;
                var operationCode = form.SelectedOperationCode;

                Activity? activity = _host.Model.NewActivity(null, itemId, quantity, operationCode);
                if (activity is not null)
                {
                    _host.SetModifyMode(true);
                    _host.Model.Activities.Add(activity);
                    _host.CreatedNode(activity);
                    _host.RefreshNodes();
                    _host.RefreshGrid(activity);
                }
            }
        }
    }
    
    public void ActivityHelpBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        // The settings form receives a clone of the user config rather than the live instance, and
        // opens on the activity label tab.
        _host.ShowSettingForm(_host.NewSettingForm(_host.UserConfig.Clone(), SettingForm.TabPages.ActivityLabelTabPage));
    }

    /// <summary>
    /// An activity can go on the clipboard only when its order shows no progress (GetProgress()
    /// &lt;= 0) and it is not read-only.
    /// </summary>
    public List<Activity> GetSyncGanttClipBoardTargets()
    {
        return _host.GetSyncGanttSelectedActivities()
            .Where(activity => activity.MfgOrderData.GetProgress() <= 0 && !activity.ReadOnly).ToList();
    }
}
