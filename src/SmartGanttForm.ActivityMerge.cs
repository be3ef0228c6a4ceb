/*
 * Covers several form actions on the main gantt: splitting quantity across activities, merging
 * activities, deleting them, filtering them, and showing group and node tooltips, node marking and
 * the detail charts. Merging relies on two shared fields, _mergeCriterionActivity and
 * _mergeTargetActivities. The criterion and target handlers fill them separately and in either
 * order, and each handler runs ActivityMergeCommand once IsMergeable accepts the current pair.
 * Marking a node first commits pending property edits, then updates the gantt, grids and charts.
 * UpdateDetailView redraws at most one chart, chosen by which chart button is checked. The custom
 * chart is built in two steps: AddCustomChartCurve creates the curves, then DrawCustomChart fills
 * them with values and sets the scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraSplashScreen;
using NETRONIC.XGantt;
using Newtonsoft.Json;
using NLog;
using RestSharp;
using SmartGantt.view.control;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.eventArgs;
using SyncPlanLite.view.form;
using static SmartGantt.view.control.MultiDataGrid;
using static SyncPlanLite.view.control.ActivityDataGrid;
using static System.Net.Mime.MediaTypeNames;
using Activity = SyncPlanLite.entity.Activity;
using Resource = SyncPlanLite.entity.Resource;
using Microsoft.VisualBasic;

namespace SyncPlanLite
{
    public partial class SmartGanttForm : XtraUserControl
    {
        /// <summary>
        /// Splits quantity across the given activities through a dialog. It first checks edit
        /// rights on every distinct resource code, then checks that the set is movable. On OK,
        /// form.Quantities[i] is applied to activities[i] by position, so the dialog must return at
        /// least as many quantities as there are activities. A zero quantity marks the activity
        /// removed and deletes its node; any other value flags it as updated. Returns true only
        /// when the dialog is confirmed.
        /// </summary>
        public virtual bool ActivityQuantityMove(List<Activity> activities)
        {
            // Distinct resource codes, in first-seen order; for example, activities on R1, R1 and
            // R2 give ["R1", "R2"].
            string[] resourceCodes = activities.GroupBy(a => a.ResourceCode).Select(a => a.Key).ToArray();
            if (!Model.IsEditableResources(resourceCodes))
            {
                PopupInformationNotification("AccessRightMsg");
                return false;
            }

            if (!Model.IsQuantityMovable(activities))
            {
                TextExtender.ShowMessageBox("물량 이동 가능한 작업이 아닙니다. (같은 아이템, 공정인 작업만 물량 이동이 가능합니다.)", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                return false;
            }

            // First throws on an empty list, so callers must pass at least one activity; the null
            // check only catches a null first element.
            Activity firstActivity = activities.First();
            if (firstActivity == null)
            {
                TextExtender.ShowMessageBox(
                    "TryAgainAfterReSearchingMessage", "Warning", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            // The using block disposes the dialog on both the confirmed and the cancelled path.
            using (QuantityDivisionForm form = NewQuantityDivisionForm(firstActivity.ItemCode, activities, 1.00M))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Modify mode is switched on before any quantity changes, and only when the
                    // user confirms.
                    SetModifyMode(true);

                    int cnt = activities.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        Activity activity = activities[i];
                        activity.SetQuantity(form.Quantities[i]);

                        // Exact zero comparison; for example, 100 split as 100 and 0 keeps the
                        // first activity and removes the second along with its gantt node.
                        if (form.Quantities[i] == 0.00M)
                        {
                            activity.Removed = true;
                            activity.TaskRemoved = true;
                            mainGantt.DeleteNode(activity.Id.ToString());
                        }
                        else
                        {
                            activity.Updated = true;
                        }
                    }

                    // For each resource, only the surviving activity with the earliest
                    // PrepareStartTime is passed to UpdateActivity. For example, R1 activities
                    // starting at 08:00 and 10:00 plus one on R2 give two calls. Removed
                    // activities are filtered out first because their nodes were deleted in the
                    // loop above.
                    activities
                        .Where(a => !a.Removed)
                        .OrderBy(a => a.PrepareStartTime)
                        .GroupBy(a => a.ResourceCode)
                        .Select(a => a.First())
                        .ToList()
                        .ForEach(a =>
                        {
                            VcNode node = mainGantt.GetNodeByID(a.Id);
                            UpdateActivity(node, false);
                        });

                    // Nodes and grid are refreshed once, after all activities have been updated.
                    RefreshNodes(true, true);
                    RefreshGrid(true);
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Context-menu merge: the first selected node becomes the criterion and the remaining
        /// nodes become the targets. When a setter rejects its input, the field keeps its earlier
        /// value, so an older criterion or target set can still take part.
        /// </summary>
        protected virtual void MainGantt_ActivityMergeMenuClick(object sender, ItemClickEventArgs e)
        {
            if (mainGantt.IsEmptySelectNodeIds())
            {
                TextExtender.ShowMessageBox(
                    "PleaseMultiActivitySelectMerge", "Information", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            List<string> selectNodeIds = mainGantt.GetSelectNodeIds();
            if (selectNodeIds == null || selectNodeIds.Count == 0)
            {
                PopupInformationNotification("NoSelectActivity");
                return;
            }

            SetMergeCriterionActivity(selectNodeIds.First());
            // ActivityMergeCommand runs only after the IsMergeable check, as in the criterion and
            // target handlers.
            SetMergeTargetActivities(selectNodeIds.Skip(1).ToList());

            // With a single node selected, Skip(1) yields an empty list. SetMergeTargetActivities
            // then keeps any earlier targets, or shows a message if there are none, and
            // IsMergeable makes the final decision.
            if (IsMergeable())
            {
                ExecuteCommand(new ActivityMergeCommand(this));
            }
        }

        /// <summary>
        /// Ribbon-button version of the context-menu merge, with the same checks and the same
        /// criterion/target split.
        /// </summary>
        protected virtual void ActivityMergeBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (mainGantt.IsEmptySelectNodeIds())
            {
                TextExtender.ShowMessageBox(
                    "PleaseMultiActivitySelectMerge", "Information", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            List<string> selectNodeIds = mainGantt.GetSelectNodeIds();
            if (selectNodeIds == null || selectNodeIds.Count == 0)
            {
                PopupInformationNotification("NoSelectActivity");
                return;
            }

            SetMergeCriterionActivity(selectNodeIds.First());
            SetMergeTargetActivities(selectNodeIds.Skip(1).ToList());

            if (IsMergeable())
            {
                ExecuteCommand(new ActivityMergeCommand(this));
            }
        }

        /// <summary>
        /// Sets only the criterion from the first selected node. The merge runs only if targets
        /// were stored earlier by a target handler.
        /// </summary>
        protected virtual void MainGantt_ActivityMergeCriterionMenuClick(object sender, ItemClickEventArgs e)
        {
            // GetSelectNodeIds is read only after this emptiness check; this handler has no
            // further null or count check before First.
            if (mainGantt.IsEmptySelectNodeIds()) { return; }

            List<string> selectNodeIds = mainGantt.GetSelectNodeIds();
            SetMergeCriterionActivity(selectNodeIds.First());

            if (IsMergeable())
            {
                ExecuteCommand(new ActivityMergeCommand(this));
            }
        }

        /// <summary>
        /// Ribbon criterion button. It guards with a null/empty check on the id list instead of
        /// IsEmptySelectNodeIds.
        /// </summary>
        protected virtual void ActivityMergeCriterionBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<string> selectNodeIds = mainGantt.GetSelectNodeIds();
            if (selectNodeIds == null || selectNodeIds.Count == 0)
            {
                PopupInformationNotification("NoSelectActivity");
                return;
            }

            SetMergeCriterionActivity(selectNodeIds.First());

            if (IsMergeable())
            {
                ExecuteCommand(new ActivityMergeCommand(this));
            }
        }

        /// <summary>
        /// Turns an id into the merge criterion. For an unknown id or a read-only activity it shows
        /// a message and leaves the previous criterion in place, so a later IsMergeable can still
        /// see the older one.
        /// </summary>
        protected virtual void SetMergeCriterionActivity(string activityId)
        {
            Activity activity = Model.GetActivityById(activityId);
            if (activity == null)
            {
                TextExtender.ShowMessageBox(
                    "TryAgainAfterReSearchingMessage", "Warning", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            if (activity.ReadOnly)
            {
                PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
                return;
            }
            _mergeCriterionActivity = activity;
        }

        /// <summary>
        /// Unlike the combined merge handlers, every selected node, including the first, becomes a
        /// target here.
        /// </summary>
        protected virtual void MainGantt_ActivityMergeTargetMenuClick(object sender, ItemClickEventArgs e)
        {
            List<string> selectNodeIds = mainGantt.GetSelectNodeIds();
            if (selectNodeIds == null || selectNodeIds.Count == 0)
            {
                PopupInformationNotification("NoSelectActivity");
                return;
            }

            SetMergeTargetActivities(selectNodeIds);

            if (IsMergeable())
            {
                ExecuteCommand(new ActivityMergeCommand(this));
            }
        }

        protected virtual void ActivityMergeTargetBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<string> selectNodeIds = mainGantt.GetSelectNodeIds();
            if (selectNodeIds == null || selectNodeIds.Count == 0)
            {
                PopupInformationNotification("NoSelectActivity");
                return;
            }

            SetMergeTargetActivities(selectNodeIds);

            if (IsMergeable())
            {
                ExecuteCommand(new ActivityMergeCommand(this));
            }
        }

        /// <summary>
        /// True only when targets exist, a criterion is set, and the criterion is not among the
        /// targets by List.Contains equality. For example, criterion A with targets A and B returns
        /// false, so no command runs.
        /// </summary>
        protected virtual bool IsMergeable()
        {
            return _mergeTargetActivities != null && _mergeTargetActivities.Count != 0 &&
                   _mergeCriterionActivity != null && !_mergeTargetActivities.Contains(_mergeCriterionActivity);
        }
        /// <summary>
        /// Builds the target list from node ids and silently skips ids with no activity. The stored
        /// list is replaced only when at least one activity is found and none of them is read-only;
        /// otherwise the earlier targets stay.
        /// </summary>
        protected virtual void SetMergeTargetActivities(List<string> selectNodeIds)
        {
            // A null list changes nothing. An empty list while targets already exist also keeps
            // them, which lets a criterion-only selection reuse earlier targets; an empty list
            // with no targets falls through to the message below.
            if (selectNodeIds == null ||
                (selectNodeIds.Count == 0 && _mergeTargetActivities != null && _mergeTargetActivities.Count != 0))
            {
                return;
            }

            List<Activity> activities = new List<Activity>();

            foreach (string nodeId in selectNodeIds)
            {
                Activity activityById = Model.GetActivityById(nodeId);
                if (activityById != null)
                {
                    activities.Add(activityById);
                }
            }

            if (activities.Count == 0)
            {
                TextExtender.ShowMessageBox(
                    "PleaseMultiActivitySelectMerge", "Information", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // One read-only activity rejects the whole set; for example, editable A with read-only
            // B stores nothing.
            Activity readOnlyActivity = activities.Find(a => a.ReadOnly);
            if (readOnlyActivity != null)
            {
                PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
                return;
            }

            _mergeTargetActivities = activities;
        }
        /// <summary>
        /// Casting the sender lets one handler serve any BaseNodeMenuGantt. OfType drops nodes
        /// whose GetActivity result is null, so only resolved activities reach the delete command.
        /// </summary>
        protected virtual void Gantt_ActivityDeleteMenuClick(object sender, ItemClickEventArgs e)
        {
            BaseNodeMenuGantt gantt = (BaseNodeMenuGantt)sender;
            if (gantt.IsEmptySelectNodeIds()) { return; }

            List<Activity> selectedActivities = gantt.GetSelectNodes()
                .Select(GetActivity)
                .OfType<Activity>()
                .ToList();

            ExecuteCommand(new ActivityDeleteCommand(this, selectedActivities));
        }
        protected virtual void MainGantt_ActivityFilterMenuClick(object sender, ActivityFilterEventArgs e)
        {
            activityFilterBtn.Checked = e.Checked;
        }

        /// <summary>
        /// The button state is copied to mainGantt.ActivityFilterChecked before filtering, and only
        /// the first selected node drives the filter.
        /// </summary>
        protected virtual void ActivityFilterBtn_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            List<VcNode> list = mainGantt.GetSelectNodes();
            if (list == null || list.Count == 0)
            {
                PopupInformationNotification("NoSelectActivity");
                return;
            }

            mainGantt.ActivityFilterChecked = activityFilterBtn.Checked;
            ActivityFilter(list.First(), activityFilterBtn.Checked);
        }

        /// <summary>
        /// Filters groups by the marked activity's value in mainGantt.ActivityFilterColumn. When
        /// checked, a group stays visible only if some activity on that resource has the same value
        /// string. When unchecked, every group is shown except "unassigned". The value is kept in
        /// _activityFilterValue.
        /// </summary>
        protected virtual void ActivityFilter(VcNode node, bool isChecked)
        {
            if (node == null) { return; }

            Activity activity = GetActivity(node);
            if (activity == null) { return; }

            // Values are compared as strings, so a number 10 matches "10"; a null value on another
            // activity never matches.
            string filterValue = activity.GetValue(mainGantt.ActivityFilterColumn).ToString();
            IEnumerable<Activity> filteredActivities = Model.GetActivities(a =>
                !isChecked || a.GetValue(mainGantt.ActivityFilterColumn)?.ToString() == filterValue);
            _activityFilterValue = filterValue;

            foreach (VcGroup group in mainGantt.GroupCollection)
            {
                bool visible = filteredActivities.Any(a => a.ResourceCode == group.Name);
                // "unassigned" is hidden in both modes. For example, when checked, R1 with a
                // matching activity stays visible and R2 without one is hidden.
                group.Visible = group.Name != "unassigned" && (!isChecked || visible);
            }

            InvalidateViewHistory();

            // The node is fetched again by id before marking; if it cannot be found, the method
            // returns before the grid refresh.
            if (isChecked)
            {
                VcNode nodeByID = mainGantt.GetNodeByID(activity.Id);
                if (nodeByID == null) { return; }
                node = nodeByID;
                mainGantt.MarkingNode(node);
            }

            // The grid is cleared and searched again so its rows follow the new filter.
            if (gridViewBtn.Checked)
            {
                activityDataGrid.DataSource.Clear();
                SearchGrid();
            }
        }
        /// <summary>
        /// The resource panel follows the clicked group, and the histogram is redrawn for that
        /// group's division only while histogramBtn is checked.
        /// </summary>
        protected virtual void MainGantt_VcGroupLeftClicking(object sender, VcGroupClickingEventArgs e)
        {
            if (resourcePropertyViewBtn.Checked)
            {
                SetResourcePropertyControl(e.Group.Name);
            }

            if (!histogramBtn.Checked) { return; }

            string divisionCode = mainGantt.GetDivisionCode(e.Group);

            DrawHistogramCurve(divisionCode);
        }
        /// <summary>
        /// Restricts the activity grid to the first selected group's resource and sorts by
        /// StartTime ascending. MarkingNode clears both when an activity of another resource is
        /// marked.
        /// </summary>
        protected virtual void MainGantt_VcGroupMarked(object sender, VcGroupsMarkedEventArgs e)
        {
            if (gridViewBtn.Checked || multiDataGrid.GetBarToggleSwitchItem2().Checked)
            {
                VcGroupCollection selectedGroupCollection = mainGantt.GetSelectedGroupCollection();
                if (selectedGroupCollection != null && selectedGroupCollection.Count > 0)
                {
                    // The filter string is built from the first selected group's name without
                    // escaping, and MarkingNode later reads the quoted value back with a pattern.
                    activityDataGrid.GetGridView().Columns["ResourceCode"].FilterInfo = new ColumnFilterInfo($"[ResourceCode] == '{selectedGroupCollection.FirstGroup().Name}'");
                    activityDataGrid.GetGridView().Columns["StartTime"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
            }
        }
        /// <summary>
        /// Group tooltips depend only on ShowResourceTooltipAtMouseOver; node, curve and date-line
        /// tooltips need ShowTooltipAtMouseOver.
        /// </summary>
        protected virtual void MainGantt_VcToolTipTextSupplying(object sender, VcToolTipTextSupplyingEventArgs e)
        {
            if (e.HitObjectType == VcObjectType.vcoGroup)
            {
                if (UserConfig.Gantt.ShowResourceTooltipAtMouseOver)
                {
                    SetResourceToolTipText(e);
                }
                return;
            }

            if (!UserConfig.Gantt.ShowTooltipAtMouseOver) { return; }

            switch (e.HitObjectType)
            {
                case VcObjectType.vcoNode:
                    SetNodeToolTipText(e);
                    break;
                case VcObjectType.vcoHistogramBorCurve:
                    // The mouse X position becomes a date; GetValuesEx fills in the curve points
                    // to the left and right of that date.
                    DateTime date = mainGantt.GetDate(e.X);

                    DateTime leftDate = default(DateTime);
                    DateTime rightDate = default(DateTime);
                    double leftValue = 0.00;
                    double rightValue = 0.00;

                    VcCurve curve = (VcCurve)e.HitObject;
                    curve.GetValuesEx(date, ref leftDate, ref leftValue, ref rightDate, ref rightValue);

                    // default(DateTime) has year 1, so outputs left unset by GetValuesEx fall into
                    // this branch.
                    if (leftDate.Year < 1900 || rightDate.Year < 1900)
                    {
                        e.Text = "유효하지 않은 날짜 데이터";
                        return;
                    }

                    // Inventory chart: if a trend point starts exactly at leftDate, its quantity
                    // and item code are shown; otherwise the curve's left value and the curve name
                    // are used.
                    if (mainGantt.HistogramCollection.Active.Name == "InventoryChart")
                    {
                        List<InventoryTrend> itemTrends = Model.GetInventoryTrend(curve.Name);
                        InventoryTrend trendAtLeftDate =
                            itemTrends?.Find(i => i.StartTime == leftDate);
                        string name;
                        decimal quantity = default(decimal);

                        if (trendAtLeftDate == null)
                        {
                            quantity = Convert.ToDecimal(leftValue);
                            name = curve.Name;
                        }
                        else
                        {
                            quantity = trendAtLeftDate.Quantity;
                            name = trendAtLeftDate.ItemCode;
                        }

                        // The date goes through a string and back, then is formatted to the
                        // minute; the quantity shows up to three decimals, so 1234.5 becomes
                        // "1,234.5".
                        e.Text =
                            $@"제품코드 : {name}
날짜 : {DateTime.Parse(leftDate.ToString()).ToString("yyyy-MM-dd HH:mm")}
수량 : {quantity.ToString("#,##0.###")}";
                        break;
                    }

                    if (mainGantt.HistogramCollection.Active.Name == "HumanChart")
                    {
                        e.Text =
                            $@"날짜 : {DateTime.Parse(leftDate.ToString()).ToString("yyyy-MM-dd HH:mm")}
정상인수 : {Convert.ToDouble(leftValue).ToString("#,##0.###")}";
                        break;
                    }

                    // Custom chart tooltip is "curve name : value", using the same number format.
                    if (mainGantt.HistogramCollection.Active.Name == "CustomChart")
                    {
                        e.Text = string.Concat(curve.Name + " : ",
                            Convert.ToDouble(leftValue).ToString("#,##0.###"));
                    }

                    break;
                // The localized label is looked up under the date line's name followed by
                // "DateLine".
                case VcObjectType.vcoDateLine:
                    VcDateLine dateLine = (VcDateLine)e.HitObject;
                    string repName = TextExtender.GetString(dateLine.Name + "DateLine");

                    e.Text = $"{repName} : {dateLine.Date.ToString("yyyy-MM-dd HH:mm")}";
                    break;
            }
        }

        /// <summary>
        /// Order-gantt tooltips cover nodes only and ignore the resource tooltip setting.
        /// </summary>
        protected virtual void OrderGantt_VcToolTipTextSupplying(object sender, VcToolTipTextSupplyingEventArgs e)
        {
            if (!UserConfig.Gantt.ShowTooltipAtMouseOver) { return; }
            if (e.HitObjectType == VcObjectType.vcoNode)
            {
                SetNodeToolTipText(e);
            }
        }

        /// <summary>
        /// The group name is used as the resource code for the lookup.
        /// </summary>
        protected virtual void SetResourceToolTipText(VcToolTipTextSupplyingEventArgs e)
        {
            VcGroup group = e.HitObject as VcGroup;
            if (group == null) { return; }

            Resource resource = Model.GetResource(group.Name);
            if (resource == null) { return; }

            e.Text = GetResourceToolTipText(resource);
        }

        protected virtual string GetResourceToolTipText(Resource resource)
        {
            return
                $@"{TextExtender.GetString("ResourceCode")}: {resource.ResourceCode}
{TextExtender.GetString("ResourceName")}: {resource.ResourceName}
{TextExtender.GetString("DivisionCode")}: {resource.DivisionCode}
{TextExtender.GetString("DivisionName")}: {resource.DivisionName}";
        }

        /// <summary>
        /// Picks the tooltip template from system or user config and resolves it against the
        /// activity using the grid column definitions. Any exception is logged, and the tooltip is
        /// left unset.
        /// </summary>
        protected virtual void SetNodeToolTipText(VcToolTipTextSupplyingEventArgs e)
        {
            try
            {
                Activity activity = GetActivity(e.HitObject as VcNode);
                if (activity == null) { return; }

                string toolTipText = UserConfig.Gantt.UseSystemToolTipText
                    ? SystemConfig.GanttNode.ToolTipText
                    : UserConfig.Gantt.ToolTipText;

                if (string.IsNullOrWhiteSpace(toolTipText)) { return; }

                // Converting CRLF to LF and then LF to CRLF makes all line endings uniform; for
                // example, "a\nb\r\nc" becomes "a\r\nb\r\nc".
                string resolved = activity.GetToolTipText(toolTipText, SystemConfig.ActivityDataGrid.Columns)
                    .Replace("\r\n", "\n")
                    .Replace("\n", "\r\n");

                if (string.IsNullOrWhiteSpace(resolved)) { return; }

                // After cutting to MaxToolTipTextLength, a trailing '\r' is trimmed so the text
                // does not end in half of a line break.
                if (resolved.Length > MaxToolTipTextLength)
                {
                    resolved = resolved.Substring(0, MaxToolTipTextLength).TrimEnd('\r');
                }

                e.Text = resolved;
            }
            catch (Exception ex)
            {
                _log.Error($"SetNodeToolTipText Exception {ex}");
            }
        }
        /// <summary>
        /// When SaveActivityPropertyOnDataSave is set, the focused editor is committed first,
        /// before the policy decides whether a pending edit must be saved on this selection change.
        /// </summary>
        protected virtual void CommitActivityPropertyOnSelectionChange(VcNode node)
        {
            if (node == null) { return; }

            if (SystemConfig.SaveActivityPropertyOnDataSave)
            {
                activityProperty.CommitFocusedEditor();
            }

            // Uses 0 as the selected id when the node has no activity.
            long selectedActivityId = GetActivity(node)?.Id ?? 0L;
            if (!ActivityPropertyAutoSavePolicy.ShouldCommitOnSelectionChange(
                    SystemConfig.SaveActivityPropertyOnDataSave,
                    activityProperty.HasPendingEdit,
                    IsEditable,
                    MonitoringMode,
                    activityProperty.EditingActivityId,
                    selectedActivityId))
            {
                return;
            }

            activityProperty.TryCommitPendingEdit();
        }

        /// <summary>
        /// Commits pending property edits before the new node is marked, so those edits still
        /// belong to the previously shown activity. Gantt marking, precedence, resource check and
        /// order gantt run even for a null node; everything after needs both a node and an
        /// activity.
        /// </summary>
        protected virtual void MarkingNode(VcNode node, bool isGridClicked = false)
        {
            CommitActivityPropertyOnSelectionChange(node);
            mainGantt.MarkingNode(node);
            mainGantt.ShowPrecedence(node);
            CheckedBorResource(node);
            ShowOrderGanttNode(node);

            if (node == null) { return; }

            node.Marked = true;

            Activity activity = GetActivity(node);
            if (activity == null) { return; }
            UpdateHighlightColor(activity);
            UpdateCampaignHighlight(activity);
            mainGantt.ClearSplitSetHighlight();

            // Stores the marked node's id in _oldMarkedNodeID.
            _oldMarkedNodeID = node.ID;

            UpdateDetailView(activity, isGridClicked);
            SetActivityPropertyControl(activity, true);

            if (gridViewBtn.Checked)
            {
                string filterString = activityDataGrid.GetGridView().Columns["ResourceCode"].FilterInfo.FilterString;
                if (!string.IsNullOrEmpty(filterString))
                {
                    // The pattern reads the ResourceCode filter value, quoted or not, as
                    // written by MainGantt_VcGroupMarked; for any other filter, or a matching
                    // code, the filter and StartTime sort stay as they are.
                    Match match = Regex.Match(filterString, @"= '?([^']+)'?");
                    if (match.Success)
                    {
                        // For "[ResourceCode] == 'R1'" the captured value is R1: marking an R2
                        // activity clears the filter, marking an R1 activity keeps it.
                        string value = match.Groups[1].Value;
                        if (activity.ResourceCode != value)
                        {
                            activityDataGrid.GetGridView().Columns["ResourceCode"].ClearFilter();
                            activityDataGrid.GetGridView().Columns["StartTime"].SortOrder =
                                DevExpress.Data.ColumnSortOrder.None;
                        }
                    }
                }
            }

            if (multiDataGridBtn.Checked)
            {
                // The grid row is selected only when marking did not start from a grid click, so
                // the clicked row is not selected a second time.
                if (multiDataGrid.GetBarToggleSwitchItem2().Checked && !isGridClicked)
                {
                    string filterString = activityDataGrid.GetGridView().Columns["ResourceCode"].FilterInfo.FilterString;
                    if (!string.IsNullOrEmpty(filterString))
                    {
                        // Same rule as the single-grid branch: the resource filter and sort are
                        // cleared only when the filter names a resource other than the
                        // marked activity's.
                        Match match = Regex.Match(filterString, @"= '?([^']+)'?");
                        if (match.Success)
                        {
                            string value = match.Groups[1].Value;
                            if (activity.ResourceCode != value)
                            {
                                activityDataGrid.GetGridView().Columns["ResourceCode"].ClearFilter();
                                activityDataGrid.GetGridView().Columns["StartTime"].SortOrder =
                                    DevExpress.Data.ColumnSortOrder.None;
                            }
                        }
                    }

                    SelectActivityDataGridRow(activity.Id.ToString());
                }

                // Unless marking came from MarkingFromMultiDataGrid2, toggle 4 is switched off and
                // the multi grid is searched again.
                if (!MarkingFromMultiDataGrid2)
                {
                    multiDataGrid.GetBarToggleSwitchItem4().Checked = false;

                    SearchMultiDataGrid(false);
                }
            }

            if (subGridBtn.Checked)
            {
                SetSubGridData(activity);
            }
        }

        /// <summary>
        /// Selects the grid row when the mark did not come from the grid. It then updates at most
        /// one chart, checked in this order: inventory, human, histogram, sub-resource, custom.
        /// While the histogram is loading, histogramBtn is unchecked and nothing is drawn.
        /// </summary>
        protected virtual void UpdateDetailView(Activity activity, bool isGridClicked)
        {
            if (gridViewBtn.Checked && !isGridClicked)
            {
                SelectActivityDataGridRow(activity.Id.ToString());
            }

            if (!IsVisibleChart()) { return; }

            if (LoadingHistogram())
            {
                histogramBtn.Checked = false;
                return;
            }

            if (invChartBtn.Checked)
            {
                if (invGridToggleSwitch.Checked)
                {
                    SearchInvGrid();
                }

                AddInventoryChartCurve(activity);
            }
            else if (humanChartBtn.Checked)
            {
                // Nothing is redrawn when the human chart already matches this activity.
                if (IsSameHumanChart(activity))
                {
                    return;
                }

                AddHumanChart(activity);
                DrawHumanCurveData();
            }
            else if (histogramBtn.Checked)
            {
                DrawHistogramCurve(Model.GetResource(activity.ResourceCode));
            }
            else if (subResourceChartBtn.Checked)
            {
                string subResourceCode = activity.GetSubResourceCode();
                string subResource2Code = activity.GetSubResource2Code();

                // When the activity has neither sub-resource code, all sub-resource curves are
                // removed.
                if (string.IsNullOrEmpty(subResourceCode) && string.IsNullOrEmpty(subResource2Code))
                {
                    mainGantt.RemoveAllHistogramCurve("SubResourceChart");
                    return;
                }

                // Redraws only if a non-empty code has no curve yet. With codes "S1" and "" and an
                // S1 curve present, it returns; without that curve, it adds and draws.
                bool subResourceCurveMissing = !string.IsNullOrEmpty(subResourceCode) && !IsSameCurve("SubResourceChart", subResourceCode);
                bool subResource2CurveMissing = !string.IsNullOrEmpty(subResource2Code) &&
                             !IsSameCurve("SubResourceChart", subResource2Code);
                if (!subResourceCurveMissing && !subResource2CurveMissing)
                {
                    return;
                }

                AddSubResourceChartCurve(subResourceCode, subResource2Code);
                DrawSubResourceChart(subResourceCode, subResource2Code);
            }
            else if (customChartBtn.Checked)
            {
                if (IsSameCustomChart(activity))
                {
                    return;
                }

                AddCustomChartCurve(activity);
            }
        }

        /// <summary>
        /// Matches when the last charted activity has a non-empty item code and the same item and
        /// operation codes.
        /// </summary>
        private bool IsSameCustomChart(Activity activity)
        {
            return this.LastCustomChartActivity != null &&
                   !string.IsNullOrEmpty(this.LastCustomChartActivity.ItemCode) &&
                   this.LastCustomChartActivity.ItemCode == activity.ItemCode &&
                   this.LastCustomChartActivity.OperationCode == activity.OperationCode;
        }

        /// <summary>
        /// Collects the item's distinct attribute values. If there are none, or there are no plan
        /// guides, it returns without touching LastCustomChartActivity. Otherwise it clears the
        /// curves, adds one red guide curve per plan guide named "ItemValue (GuideType)", adds one
        /// curve per attribute value that has a guide, and then draws. Errors are logged and shown.
        /// </summary>
        private void AddCustomChartCurve(Activity activity)
        {
            HashSet<string> itemValues = activity.Item.GetAttrDictionary().Values.ToHashSet();

            var planGuides = Model.PlanGuides;
            if (itemValues.Count == 0 || planGuides.Count == 0) return;

            // The activity is recorded before the try block, so IsSameCustomChart skips this
            // activity next time even if drawing fails.
            LastCustomChartActivity = activity;
            try
            {
                mainGantt.RemoveAllHistogramCurve("CustomChart");

                foreach (var planGuide in planGuides)
                {
                    var name = planGuide.ItemValue + " (" + planGuide.GuideType + ")";
                    mainGantt.AddHistogramCurve("CustomChart", name, Color.Red,
                        Model.ActiveScenario.StartTime, planGuide.GuideValue.ToString(), 2);
                }

                foreach (string value in itemValues)
                {
                    if (string.IsNullOrEmpty(value)) continue;
                    // Attribute values {"A", "B", ""} with guides only for A add a single data
                    // curve, A.
                    if (planGuides.FindAll(a => a.ItemValue == value).Count == 0) continue;

                    mainGantt.AddHistogramCurve("CustomChart", value, 2);
                }

                DrawCustomChart(activity);
            }
            catch (Exception ex)
            {
                _log.Error($"AddCustomChartCurve Exception {ex}");
                TextExtender.ShowErrorMessageBox("ErrorMsg", ex.Message, "Error");
            }
        }

        /// <summary>
        /// Fills the custom chart for the activity. Each curve is matched by the first
        /// space-separated word of its name, so guide curve "A (Min)" and data curve "A" both stay
        /// visible when A is an attribute value; other curves are hidden. The numeric scale ends
        /// one above the largest guide or data value.
        /// </summary>
        private void DrawCustomChart(Activity activity)
        {
            try
            {
                if (activity == null)
                {
                    return;
                }
                VcCurveCollection curveCollection =
                    mainGantt.GetHistogramByName("CustomChart")
                        .CurveCollection;

                HashSet<string> itemValues = activity.Item.GetAttrDictionary().Values.ToHashSet();

                // A nullable Max gives null when there are no guide values, which falls back to
                // 10; guides of 5 and 8 give 8.
                decimal axisMax = Model.PlanGuides.Max(guide => guide.GuideValue) ?? new decimal(10);
                foreach (VcCurve curve in curveCollection)
                {
                    var curveName = curve.Name.Split(' ')[0];

                    if (!itemValues.Contains(curveName))
                    {
                        curve.Visible = false;
                        continue;
                    }

                    foreach (var temp in GenerateChartDataWithOverlaps(activity, curve.Name))
                    {
                        if (axisMax < temp.Value) axisMax = temp.Value;
                        curve.SetValues(temp.Key, temp.Value.ToString());
                    }
                }

                // For example, guide maximum 8 with data up to 12 sets the scale to 13.
                mainGantt.SetActiveHistogramNumericScale(axisMax + decimal.One);
            }
            catch (Exception ex)
            {
                _log.Error($"DrawHumanCurveData Exception {ex}");
                TextExtender.ShowErrorMessageBox("ErrorMsg", ex.Message, "Error");
            }
        }
    }
}
