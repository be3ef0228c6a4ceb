/*
 * Handles drag-and-drop between the main and unassigned Gantt charts, and keeps zoom, table split,
 * time scale, column width and horizontal scroll in step across the main, unassigned and order
 * charts. It also crops activities, selects activities in batches, edits resource quantity and the
 * no-auto-plan flag, switches colour maps and draws a chart legend over histograms. Menu and
 * ribbon handlers mostly wrap the work in command objects given to ExecuteCommand. Public methods
 * such as CropActivity, CropReadOnlyActivity and ResourceQuantityEdit show the dialogs, update the
 * model and the charts, and report success as a bool. MainGantt_VcNodeCreating sets the shared
 * _unassignedActivityPair field on every exit path, so readers of that field can tell whether the
 * last drop was applied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Diagnostics;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;

using NETRONIC.XGantt;

using NLog;

using SmartGantt.view.control;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.eventArgs;
using SyncPlanLite.view.form;
using DevExpress.LookAndFeel;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using System.Windows.Forms;

namespace SyncPlanLite {
    public partial class SmartGanttForm : XtraUserControl {

        /// <summary>
        /// Handles a node being created in the main chart by a drop from the unassigned chart. The
        /// control's own node creation is always refused. Instead, the existing main-chart node of
        /// the activity selected in the unassigned chart gets the dropped node's times and
        /// resource. The pair's bool is true only once every check has passed.
        /// </summary>
        protected virtual void MainGantt_VcNodeCreating(object? sender, VcNodeCreatingEventArgs e) {
            DebugUtil.TraceMethod("MainGantt_VcNodeCreating");
            SetModifyMode(true);
            VcNode moveNode = e.Node;
            // Refusing here stops the control from inserting e.Node as a new node; the drop is
            // applied to the existing main node further down.
            e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
            mainGantt.SetIsResizeRightX(false);
            // A missing UnassignedGantt counts as an empty selection through the ?? true fallback.
            if (UnassignedGantt?.IsEmptySelectNodeIds() ?? true) {
                _unassignedActivityPair = new KeyValuePair<Activity?, bool>(null, false);
                return;
            }

            VcNode? selectedNode = UnassignedGantt.GetFirstSelectNode();
            if (selectedNode == null) {
                _unassignedActivityPair = new KeyValuePair<Activity?, bool>(null, false);
                return;
            }

            Activity? activity = GetActivity(selectedNode);
            // The id may be null when activity is null; the combined check below rejects both
            // cases.
            VcNode? mainNode = mainGantt.GetNodeByID(activity?.Id);
            if (activity == null || mainNode == null) {
                _unassignedActivityPair = new KeyValuePair<Activity?, bool>(null, false);
                return;
            }

            if (activity.ReadOnly) {
                PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
                // A rejected read-only activity is still recorded, with false, so the rejected
                // activity stays known.
                _unassignedActivityPair = new KeyValuePair<Activity?, bool>(activity, false);
                return;
            }

            DateTime scenarioStartTime = Model.ActiveScenario.StartTime;

            if (!activity.ReadOnly) {
                // 일정계획전첫작업준비시간에설비배정되지않도록
                if (UnassignedGantt.GetPrepareStartTime(moveNode).CompareTo(scenarioStartTime) < 0) {
                    UnassignedGantt.SetPrepareStartTime(moveNode, scenarioStartTime);
                    UnassignedGantt.SetStartTime(moveNode, scenarioStartTime.AddMinutes(activity.GetConvertPrepareTime()));
                }
            }

            string toResourceCode = UnassignedGantt.GetResourceCode(moveNode);
            Resource toResource = Model.GetResource(toResourceCode);
            // The target resource must exist and be compatible with the activity; otherwise the
            // drop is reported and recorded as not applied.
            if (string.IsNullOrEmpty(toResourceCode) || toResource == null || !Model.IsCompatible(activity.Id, toResource.ResourceCode)) {
                TextExtender.ShowMessageBox("NotAssignedResource", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                _unassignedActivityPair = new KeyValuePair<Activity?, bool>(activity, false);
                return;
            }

            if (!toResource.InScope) {
                // For an out-of-scope resource the user must confirm. Cancel aborts the drop; any
                // other dialog result continues.
                using (MessageForm diagForm = new MessageForm(TextExtender.GetString("NotAssignedResource"), MessageForm.Question, "이동", "취소", null, null)) {
                    if (diagForm.ShowDialog() == DialogResult.Cancel) {
                        _unassignedActivityPair = new KeyValuePair<Activity?, bool>(activity, false);
                        return;
                    }
                }
            }

            DateTime startTime = UnassignedGantt.GetStartTime(moveNode);
            // A null or whitespace result means the activity may be placed on this resource at
            // this start; any other text is shown as the error.
            String? errorMessage = IsAssignable(activity, toResourceCode, startTime);
            if (!string.IsNullOrWhiteSpace(errorMessage)) {
                TextExtender.ShowErrorMessageBox("", errorMessage!, "NotAssignable");
                _unassignedActivityPair = new KeyValuePair<Activity?, bool>(activity, false);
                return;
            }

            // The pair is marked applied before the event actions run; a failed action flips it
            // back to false.
            _unassignedActivityPair = new KeyValuePair<Activity?, bool>(activity, true);
            mainGantt.SetStartTime(mainNode, startTime);
            mainGantt.SetEndTime(mainNode, UnassignedGantt.GetEndTime(moveNode));
            mainGantt.SetResourceCode(mainNode, toResourceCode);

            // Update redraws the node after its start, end and resource are set, before the event
            // actions read the activity from it.
            mainNode.Update();
            if (SystemConfig.EventActions.NodeModifyActions != null) {
                Activity? srcActivity = GetActivity(mainNode);
                // Configured node-modify actions can veto the move; when they report failure, no
                // move command is executed.
                var succ = ExecuteEventActions(SystemConfig.EventActions.NodeModifyActions, e, srcActivity, toResource);
                if (!succ) {
                    _unassignedActivityPair = new KeyValuePair<Activity?, bool>(activity, false);
                    return;
                }
            }
            // The activity is read again from the updated main node, so the command sees the new
            // times and resource.
            ExecuteCommand(new ActivityMoveCommand(this, GetActivity(mainNode), false));

            if (SystemConfig.SaveUserEdits) {
                activity.SetEdited("Move");
            }

            if (activity.ScheduleId == -1L) {
                activity.Added = true;
            }
            mainGantt.ClearSelectNodeIds();
        }

        /// <summary>
        /// Handles a drop onto the unassigned chart. The control's own creation is refused, and the
        /// first selected main-chart activity is unassigned with the time slot of the dropped node.
        /// Without a main-chart selection nothing happens.
        /// </summary>
        protected virtual void UnassignedGantt_VcNodeCreating(object? sender, VcNodeCreatingEventArgs e) {
            VcNode moveNode = e.Node;
            VcNode? selectedNode = mainGantt.GetFirstSelectNode();
            e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
            if (selectedNode == null) {
                return;
            }
            ExecuteCommand(new ActivityUnassignedCommand(this, GetActivity(selectedNode), true, GetActivityTimeSlot(moveNode)));
            UnassignedGantt?.ClearSelectNodeIds();
            MarkingNode(null, false);
        }

        protected virtual void Gantt_VcZoomFactorModified(object? sender, VcZoomFactorModifiedEventArgs e) {
            // The chart that raised the event supplies the zoom factor, which is pushed to all
            // three charts.
            short zoomFactor = ((VcGantt)sender!).ZoomFactor;
            mainGantt.SetZoomFactor(zoomFactor);
            UnassignedGantt?.SetZoomFactor(zoomFactor);
            OrderGantt?.SetZoomFactor(zoomFactor);

            // Heights are recalculated after the zoom change, and the main chart's zoom is saved
            // to the user settings.
            SetOrderGanttHeight();
            SetUnassignedGanttHeight();
            UserConfig.Gantt.ZoomFactor = mainGantt.ZoomFactor;
            InvalidateViewHistory();
        }

        protected virtual void Gantt_VcTableWidthChangingEx(object? sender, VcTableWidthChangingExEventArgs e) {
            // Mirrors the table/diagram split ratio of whichever chart was dragged onto all three
            // charts.
            mainGantt.SetLeftTableDiagramWidthRatioEx(e.TableDiagramWidthRatio);
            UnassignedGantt?.SetLeftTableDiagramWidthRatioEx(e.TableDiagramWidthRatio);
            OrderGantt?.SetLeftTableDiagramWidthRatioEx(e.TableDiagramWidthRatio);
        }

        protected virtual void Gantt_VcTimeScaleSectionRescaling(object? sender, VcTimeScaleSectionRescalingEventArgs e) {
            DateTime startDate, finishDate;
            (startDate, finishDate) = mainGantt.GetCurrentViewDates();
            int unitWidth = mainGantt.LimitMinuteTimeScaleUnitWidth(e.NewBasicUnitWidth);

            // A width below the minimum is not accepted. The section is set to the minimum, the
            // control's own rescale is refused, and the minimum is applied to every chart.
            if (e.NewBasicUnitWidth < BaseGantt.MinimumUnitWidth) {
                e.TimeScale.get_Section((short)e.SectionIndex).UnitWidth = BaseGantt.MinimumUnitWidth;
                e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
                unitWidth = BaseGantt.MinimumUnitWidth;
            }
            mainGantt.SetActiveTimeScaleUnitWidth((short)e.SectionIndex, unitWidth);
            OrderGantt?.SetActiveTimeScaleUnitWidth((short)e.SectionIndex, unitWidth);
            UnassignedGantt?.SetActiveTimeScaleUnitWidth((short)e.SectionIndex, unitWidth);

            OrderGantt?.SyncHorizontalScroll(startDate);
            UnassignedGantt?.SyncHorizontalScroll(startDate);

            // The user setting stores the width the user requested, not the limited or clamped
            // width.
            UserConfig.Gantt.TimeScaleUnitWidth = e.NewBasicUnitWidth;
        }

        protected virtual void MainGantt_VcDiagramHorizontalScrolled(object? sender, VcDiagramHorizontalScrolledEventArgs e) {
            // The main chart leads horizontal scrolling; the other charts follow its current start
            // date.
            UnassignedGantt?.SyncHorizontalScroll(e.CurStartDate);
            OrderGantt?.SyncHorizontalScroll(e.CurStartDate);
        }

        protected virtual void MainGantt_VcTableColumnWidthChanged(object? sender, VcTableColumnWidthChangedEventArgs e) {
            // Sums the widths of every main-table column (columns are numbered from 1) and gives
            // the total to the single first column of the other charts, so all diagrams start at
            // the same x. For example, columns of 80, 120 and 60 give 260.
            int cols = e.Table.NoOfColumns;
            int width = 0;
            for (short i = 1; i <= cols; i++) {
                width += e.Table.get_ColumnWidth(i);
            }
            OrderGantt?.SetLeftTableColumnWith(1, width);
            UnassignedGantt?.SetLeftTableColumnWith(1, width);
        }

        protected virtual void Gantt_VcDateLineModifying(object? sender, VcDateLineModifyingEventArgs e) {
            // Date-line drags are refused until the model has loaded.
            if (!Model.Loaded()) {
                e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
            }
        }

        protected virtual void Gantt_VcDateLineModified(object? sender, VcDateLineModifiedEventArgs e) {
            VcDateLine dateLine = e.DateLine;
            // Only the FixDuration date line is acted on, and only when the parameter is enabled.
            if (dateLine.Name != "FixDuration" || !SystemConfig.UseParameterFixDuration) {
                return;
            }
            SetModifyMode(true);
            Model.SetFixDuration(dateLine.Date);
            // The line is redrawn from the value the model returns, so the chart shows what the
            // model stored rather than the raw drag position.
            mainGantt.SetDateline("FixDuration", Model.GetFixDuration(), true);
        }

        protected virtual void MainGantt_ActivityCropMenuClick(object? sender, ActivityCropMenuEventArgs e) {
            Activity? activity = Model.GetActivityById(e.NodeId);
            // A replication activity is cropped through its origin activity.
            if (activity?.IsReplicationActivity() == true) {
                activity = Model.GetActivityById(activity.OriginId);
            }

            if (activity == null) {
                return;
            }
            // Init date 
            DateTime date = e.StartTime;
            // Read-only activities go through the read-only crop command only when the
            // configuration allows editing them; otherwise the normal crop command is used.
            if (SystemConfig.ReadOnlyActivityEditable && activity.ReadOnly) {
                ExecuteCommand(new ReadOnlyActivityCropCommand(this, activity, date));
            } else {
                ExecuteCommand(new ActivityCropCommand(this, activity, date));
            }
        }

        /// <summary>
        /// Splits an activity at a time the user confirms. Read-only state, resource edit rights,
        /// approval status and splittability are checked in that order, and each failure notifies
        /// the user and returns false. The cut time is checked against preparation and teardown
        /// both before the dialog and after the user edits it.
        /// </summary>
        public virtual bool CropActivity(Activity activity, DateTime date) {
            // 예약 소스 예외처리
            if (activity.ReadOnly) {
                PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
                return false;
            }

            // 자원의 편집 가능 여부 권한 체크
            if (!Model.IsEditableResource(activity.ResourceCode!)) {
                PopupInformationNotification("AccessRightMsg");
                return false;
            }

            // 작업 승인 상태 체크
            if (!Model.IsApprovalStatus(activity.ApprovalStatus)) {
                PopupInformationNotification("AccessRightMsg");
                return false;
            }

            // 분할 가능 여부 체크
            if (!Model.IsSplittable(activity)) {
                TextExtender.ShowMessageBox("UnableDivisionMessage", "UnableDivision", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }

            // Returns true, after warning the user, when the cut falls inside the preparation or
            // teardown part.
            bool InPrepareOrTeardown(DateTime cut) {
                if (!activity.IsPrepareTime(cut) && !activity.IsTeardownTime(cut))
                    return false;
                TextExtender.ShowMessageBox("작업 준비/정리시간을 자를 수 없습니다.", "자르기 불가능", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }

            if (InPrepareOrTeardown(date)) {
                return false;
            }

            // The dialog opens at the cursor with the clicked time preset; the user may change it.
            using (ModifyStartEndTimeForm form = GetModifyStartEndTimeForm(date)) {
                if (form.ShowDialog() == DialogResult.OK) {
                    date = form.StartTime;
                    if (InPrepareOrTeardown(date)) {
                        return false;
                    }
                    // leftQuantity is the quantity from the cut to the activity's end, and the
                    // rest goes to the first part. For example, a quantity of 100 with 40 computed
                    // after the cut is divided into 60 and 40.
                    decimal leftQuantity = Model.GetActivityQuantityByDateTime(activity, date, activity.EndTime, RoundingModeCriteria.UpperWhenEndDate, 1);
                    DivisionNode(activity, activity.Quantity - leftQuantity, leftQuantity);
                    RefreshGrid();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Splits a read-only activity without the permission or preparation checks. The part after
        /// the cut becomes a new activity whose id is one above the model's current maximum, for
        /// example 518 when the maximum is 517.
        /// </summary>
        public virtual bool CropReadOnlyActivity(Activity activity, DateTime date) {
            using (ModifyStartEndTimeForm form = GetModifyStartEndTimeForm(date)) {
                if (form.ShowDialog() == DialogResult.OK) {
                    date = form.StartTime;

                    decimal leftQuantity = activity.GetQuantityByDateTime(date);
                    long id = Model.GetMaxActivityId() + 1;
                    Activity rightActivity = activity.DivisionReadOnlyActivity(id, leftQuantity, date);

                    // The new node is added and loading ended before the original node is updated,
                    // and only then is the new activity appended to the model's list.
                    MainGantt.AddNode(rightActivity);
                    MainGantt.EndLoading();

                    MainGantt.UpdateNode(activity);
                    Model.Activities.Add(rightActivity);

                    //Refresh diagram
                    MainGantt.Update();
                    RefreshGrid();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns an undisposed dialog placed one pixel right of and below the cursor; callers
        /// dispose it with using.
        /// </summary>
        public ModifyStartEndTimeForm GetModifyStartEndTimeForm(DateTime date) {
            ModifyStartEndTimeForm modifyForm = new ModifyStartEndTimeForm(TextExtender, date) { StartPosition = System.Windows.Forms.FormStartPosition.Manual };
            modifyForm.Location = new Point(System.Windows.Forms.Cursor.Position.X + 1, System.Windows.Forms.Cursor.Position.Y + 1);
            return modifyForm;
        }

        protected void MainGantt_ActivityBatchSelectMenuClick(object? sender, ItemClickEventArgs e) {
            ActivityBatchSelectMenuClickEvent();
        }

        protected virtual void ActivityBatchSelectMenuClickEvent() {
            // The checked submenu names the activity property to match on; only the first selected
            // node's activity is used as the seed.
            string? menuName = mainGantt.GetCheckedActivityBatchSelectSubMenu();
            var selectIds = mainGantt.GetSelectNodeIds();
            if (selectIds == null || selectIds.Count == 0) {
                PopupInformationNotification("NoSelectActivity");
                return;
            }
            Activity? activity = Model.GetActivityById(selectIds.First());
            if (activity == null) {
                PopupInformationNotification("NoSelectActivity");
                return;
            }
            ActivityBatchSelect(activity, menuName!);
        }

        /// <summary>
        /// Selects every non-read-only activity whose named property equals the seed activity's
        /// value. The activities are ordered by their resource's display order and marked in the
        /// main chart, or in the unassigned chart for unassigned activities. If the seed's value is
        /// null, the method stops after clearing.
        /// </summary>
        public void ActivityBatchSelect(Activity activity, string name) {
            // Every earlier selection is cleared, so the batch result replaces it.
            ClearSelectedNodes(activity);
            mainGantt.ClearSelectNodeIds(true);
            UnassignedGantt?.ClearSelectNodeIds(true);
            ClearActivityDataGridSelection(activity);

            object? propValue = FieldUtil.GetPropValue(activity, name);
            if (propValue == null) {
                return;
            }

            List<Activity> findActivities = FindBatchSelectActivities(name, propValue);
            findActivities.Sort((Activity act, Activity act1) => {
                // A resource that is not found sorts with display order 0.
                int act1DisplayOrder = Model.GetResource(act.ResourceCode!)?.DisplayOrder ?? 0;
                int act2DisplayOrder = Model.GetResource(act1.ResourceCode!)?.DisplayOrder ?? 0;
                return act1DisplayOrder.CompareTo(act2DisplayOrder);
            });

            foreach (Activity boundActivity in findActivities) {
                BaseNodeMenuGantt gantt = mainGantt;
                // Check unassigned activity
                if (boundActivity.IsUnassigned() && UnassignedGantt != null) {
                    gantt = UnassignedGantt;
                }

                VcNode? node = gantt.GetNodeByID(boundActivity.Id);
                if (node != null) {
                    node.Marked = true;
                    gantt.AddSelectNode(node);
                    // Grid rows are selected alongside the chart nodes, but only when the grid
                    // view is on.
                    BatchSelectActivityDataGridRow(node);
                }
            }
            // The count shown is the number of matches found, including any that have no node in
            // either chart.
            string msg = string.Format(TextExtender.GetString("BatchSelectMsg"), findActivities.Count);
            PopupInformationNotification(msg);
        }

        /// <summary>
        /// Clears the grid selection when the grid view is on, then reselects the seed activity's
        /// row if the activity has a node.
        /// </summary>
        public void ClearActivityDataGridSelection(Activity activity) {
            if (!gridViewBtn!.Checked) return;

            VcNode? node = activity.GetNode(this);
            activityDataGrid!.ClearSelection();
            if (node != null)
                BatchSelectActivityDataGridRow(node);
        }

        protected void ClearSelectedNodes(Activity activity) {
            string id = activity.Id.ToString();
            mainGantt.UnselectNode(id);
            UnassignedGantt?.UnselectNode(id);
        }

        protected void BatchSelectActivityDataGridRow(VcNode node) {
            if (gridViewBtn!.Checked) {
                activityDataGrid!.SetRowSelectedById(node.ID!);
            }
        }

        public List<Activity> FindBatchSelectActivities(string name, object propValue) {
            // Matches with Equals, so the property's value must equal the seed's value; read-only
            // activities are never included.
            return Model.Activities.FindAll(act => act.GetValue(name) != null && act.GetValue(name)!.Equals(propValue) && !act.ReadOnly);
        }

        protected void MainGantt_ResourceQuantityEditMenuClick(object? sender, ContextMenuEventArgs e) {
            string? groupName = e.GroupName;
            if (groupName != null) {
                // Resource edit from the chart's context menu: the clicked group's name is used as
                // the resource code.
                ExecuteCommand(new ResourceEditCommand(this, Model.GetResource(groupName)));
            }
        }

        protected virtual void ResourceQuantityEditBtn_ItemClick(object? sender, ItemClickEventArgs e) {
            // Ribbon version of the same edit; it uses the first selected resource group and asks
            // the user to select one when none is selected.
            VcGroupCollection? selectedGroups = mainGantt.GetSelectedGroupCollection();
            if (selectedGroups == null || selectedGroups.Count <= 0) {
                PopupInformationNotification("SelectResourceMessage");
                return;
            }

            ExecuteCommand(new ResourceEditCommand(this, Model.GetResource(selectedGroups.FirstGroup().Name)));
        }

        /// <summary>
        /// Returns true only when the dialog is confirmed with a changed value. The quantity is
        /// cast to int and written to the model resource and the chart group label.
        /// </summary>
        public bool ResourceQuantityEdit(Resource? resource) {

            if (resource == null) {
                TextExtender.ShowMessageBox("TryAgainAfterReSearchingMessage", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            VcGroup? group = mainGantt.GetGroup(resource.ResourceCode);
            using (QuantityEditForm form = new QuantityEditForm(TextExtender, resource)) {
                if (form.ShowDialog() == DialogResult.OK && form.Dirty) {
                    // Model.Resources에 할당된 label값을 수량에 제대로 반영하지 않을 수 있다.
                    // Model의 Resources 값과 MainGantt의 label값이 일치하는 것을 보장해야 한다.
                    // 실제로 application의 resource 정보는 Model의 Resources의 정보만 사용함
                    int quantity = (int)form.GetQuantity();
                    resource.UpdateQuantity(quantity);
                    mainGantt.SetResourceQuantity(group, quantity);

                    // Replication activities and read-only activities are left out. The node of
                    // the earliest-starting remaining activity on the resource is passed to
                    // UpdateActivity, and then nodes and grid are refreshed. With no such
                    // activities, only the quantity is updated.
                    IEnumerable<Activity> activities = Model.GetActivitiesExceptReplication(a => !a.ReadOnly && a.ResourceCode == resource.ResourceCode);
                    if (activities != null && activities.Any()) {
                        Activity first = activities.OrderBy(a => a.StartTime).First();
                        UpdateActivity(mainGantt.GetNodeByID(first.Id), true);
                        RefreshNodes(true);
                        RefreshGrid();
                    }

                    return true;
                } else {
                    return false;
                }
            }
        }

        protected void MainGantt_ResourceNoAutoPlanEditMenuClick(object? sender, ContextMenuEventArgs e) {
            string? groupName = e.GroupName;
            if (groupName != null) {
                ExecuteCommand(new ResourceNoAutoPlanEditCommand(this, Model.GetResource(groupName)));
            }
        }

        /// <summary>
        /// Toggles the resource's no-auto-plan flag and copies the new value to its chart group. A
        /// null resource or any exception makes it return false; exceptions are logged.
        /// </summary>
        public bool ResourceNoAutoPlanEdit(Resource? resource) {
            try {
                if (resource == null) {
                    TextExtender.ShowMessageBox("TryAgainAfterReSearchingMessage", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                resource.UpdateNoAutoPlan();
                var group = mainGantt.GetGroup(resource.ResourceCode);
                mainGantt.SetResourceNoAutoPlan(group, resource.NoAutoPlan);
                return true;

            } catch (Exception ex) {
                _log.Error($"ResourceNoAutoPlan Exception : {ex}");
                return false;
            }
        }

        protected void MainGantt_ResourceFilterMenuClick(object? sender, ContextMenuEventArgs e) {
            // Opens the resource filter editor from the context menu.
            barEditItem1!.PerformClick();
            // Send keys to activate the combo box
            SendKeys.Send("{F4}");
        }

        /// <summary>
        /// A click on empty diagram space resets selection-related state: the colour map, markings,
        /// the unassigned selection, the resource chart, the multi-grid toggle and search, and the
        /// activity filter.
        /// </summary>
        protected virtual void Gantt_VcDiagramLeftClicking(object? sender, VcDiagramClickingEventArgs e) {
            SetActivityColorMap(mainGantt, colorCombo!.EditValue.ToString()!);
            ClearMarkingNode();
            UnassignedGantt?.ClearSelectNodeIds();
            CheckChartBtn();
            if (multiDataGridBtn!.Checked) {
                multiDataGrid!.GetBarToggleSwitchItem4()!.Checked = false;
                SearchMultiDataGrid(true);
            }
            customUIGridPanel!.ClearActivityFilter();
        }

        protected void CheckChartBtn() {
            // With the sub-resource chart on, its curves are removed. Otherwise, with the human
            // chart on, the chart is rebuilt only when it differs from the one already shown.
            if (subResourceChartBtn!.Checked) {
                mainGantt.RemoveAllHistogramCurve("SubResourceChart");
            } else if (humanChartBtn!.Checked) {
                if (!IsSameHumanChart(null)) {
                    InitHumanChart();
                }
            }
        }

        protected virtual void UpdateCampaignHighlight(Activity? selectAct) {
            // Set campaign highlight according to resource's gantt node selection.
            if (!SystemConfig.GanttNode.CampaignDisplayLayer.Visible) {
                return;
            }
            // The campaign id is null when there is no activity or its campaign display type is
            // None.
            string? campaignId = (selectAct != null && selectAct.CampaignDisplayType != CampaignDisplayType.None) ? selectAct.CampaignId : null;
            mainGantt.HighlightCampaign(campaignId);
        }

        protected virtual void ClearMarkingNode() {
            // Clears every per-selection visual: selection, node date lines, precedence links,
            // campaign and split-set highlights, the checked resource and the order-chart node.
            mainGantt.ClearSelectNodeIds();
            mainGantt.ClearNodeDateLine();
            mainGantt.HidePrecedences();
            mainGantt.ClearCampaignHighlight();
            mainGantt.ClearSplitSetHighlight();
            CheckedBorResource(null);
            ShowOrderGanttNode(null);

            // When the histogram is shown it is redrawn, since its curve can depend on the marked
            // node.
            if (histogramBtn!.Checked) {
                DrawHistogramCurve();
            }
        }

        protected virtual void Gantt_VcNodesMarked(object? sender, VcNodesMarkedEventArgs e) {
            // The activity ribbon page is shown only while the main chart has selected nodes.
            VisibleRibbonPage(mainGantt.GetSelectedNodeCollection().Count > 0);
        }

        protected virtual void Gantt_EscapeKeyClick(object? sender, EventArgs e) {
            // When the unassigned chart is missing, its part of the condition is false, so only
            // the main selection counts.
            if (mainGantt.GetSelectedNodeCollection().Count > 0
                || UnassignedGantt?.GetSelectedNodeCollection().Count > 0) {
                SetActivityColorMap(mainGantt, colorCombo!.EditValue.ToString()!);
                mainGantt.ClearCampaignHighlight();
                mainGantt.ClearSplitSetHighlight();
            }
        }

        /// <summary>
        /// Draws the legend over every histogram except the one named "Histogram". The legend panel
        /// is widened to the histogram rectangle, rendered to a bitmap of that size and drawn 15
        /// pixels right and 10 down from the rectangle's corner. Exceptions are logged so drawing
        /// continues.
        /// </summary>
        protected virtual void MainGantt_VcObjectDrawn(object? sender, VcObjectDrawnEventArgs e) {
            String mapName = mainGantt.GetActiveHistogram().Name;
            Graphics graph = e.Graphics!;
            if (e.ObjectType != VcObjectType.vcObjTypeHistogram || mapName == "Histogram") {
                return;
            }
            try {
                int axisXpos = e.CompleteRect!.Left + 15;
                int graphWidth = e.CompleteRect.Width;
                int graphHeight = e.CompleteRect.Height;

                chartLegendPanel!.Width = (int)graphWidth;
                using (Bitmap bitmap = new Bitmap(graphWidth, graphHeight)) {
                    DrawChartLegend(0);
                    chartLegendPanel!.DrawToBitmap(bitmap, new Rectangle(0, 0, chartLegendPanel.Width, chartLegendPanel.Height));
                    int axisYpos = e.CompleteRect.Top + 10;
                    graph.DrawImage(bitmap, axisXpos, axisYpos, graphWidth, graphHeight);
                }
            }
            catch (Exception ex) {
                _log.Error($"MainGantt_VcObjectDrawn Exception : {ex}");
            }
        }

        /// <summary>
        /// Rebuilds the colour map for a column. DivisionName and IsDelay reuse named maps on the
        /// Started, Prepare and Teardown layers, ApprovalStatus uses the fixed status list, and any
        /// other known column gets one entry per distinct activity value.
        /// </summary>
        protected virtual void ChangeActivityColorMap(BaseNodeGantt gantt, string columnName) {
            if (columnName == null) {
                return;
            }

            string tableName = SystemConfig.Ribbon.ColorInfos.FirstOrDefault(c => c.Code == columnName)?.TableName ?? "";
            switch (columnName) {
                case "DivisionName":
                case "IsDelay":
                    string mapName = gantt.GetMapName(VcMapType.vcColorMap, columnName, false);
                    string prepareMapName = gantt.GetMapName(VcMapType.vcColorMap, columnName, true);
                    gantt.SetLayerColorMap("Started", tableName, mapName, columnName);
                    gantt.SetLayerColorMap("Prepare", tableName, prepareMapName, columnName);
                    gantt.SetLayerColorMap("Teardown", tableName, prepareMapName, columnName);
                    break;
                case "ApprovalStatus":
                    gantt.UpdateColorMap(VcMapType.vcColorMap, tableName, columnName, GanttConstants.ApprovalStatusList);
                    break;
                default:
                    DataTableColumn? columnInfo = SmartGanttActivityColumns!.FirstOrDefault(c => c.Code == columnName);
                    if (columnInfo != null) {
                        // Groups on the property value so each distinct value appears once; a null
                        // value becomes an empty string.
                        var list = Model.Activities.GroupBy(a => a.GetPropertyValue(columnInfo)).Select(a => a.Key?.ToString() ?? "").ToList();
                        gantt.UpdateColorMap(VcMapType.vcColorMap, tableName, columnName, list);
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies colours only while the highlight switch is on. The main map goes on the Started
        /// layer and the preparation map goes on both Prepare and Teardown.
        /// </summary>
        protected virtual void SetActivityColorMap(BaseNodeGantt gantt, string columnName) {
            if (columnName == null || !highlightToggleSwitchItem!.Checked) {
                return;
            }
            string tableName = SystemConfig.Ribbon.ColorInfos.FirstOrDefault(c => c.Code == columnName)?.TableName ?? "";
            
            String mapName = gantt.GetMapName(VcMapType.vcColorMap, columnName, false);
            String prepareMapName = gantt.GetMapName(VcMapType.vcColorMap, columnName, true);
            gantt.GetMap(mapName);

            gantt.SetLayerColorMap("Started", tableName, mapName, columnName);
            gantt.SetLayerColorMap("Prepare", tableName, prepareMapName, columnName);
            gantt.SetLayerColorMap("Teardown", tableName, prepareMapName, columnName);
        }

        /// <summary>
        /// ColorCode values are HTML hex colours without the leading #. DivisionName uses the
        /// user's colour for the name, falling back to white. Any other code takes a category
        /// colour by position.
        /// </summary>
        protected virtual Color GetColor(String code, String value, int idx) {
            switch (code) {
                case "ColorCode":
                    return ColorTranslator.FromHtml("#" + value);
                case "DivisionName":
                    return UserConfig.Gantt.Colors?.GetColor(value) ?? Color.White;
                default:
                    return GanttColors.GetCategoryColor(idx);
            }
        }

        /// <summary>
        /// Copies all six time boundaries from the chart node into the activity; the resource code
        /// is overwritten only when the node has one.
        /// </summary>
        public virtual void UpdateActivityByNode(Activity activity, VcNode node) {
            activity.PrepareStartTime = mainGantt.GetPrepareStartTime(node);
            activity.PrepareEndTime = mainGantt.GetPrepareEndTime(node);
            activity.StartTime = mainGantt.GetStartTime(node);
            activity.EndTime = mainGantt.GetEndTime(node);
            activity.TeardownStartTime = mainGantt.GetTeardownStartTime(node);
            activity.TeardownEndTime = mainGantt.GetTeardownEndTime(node);

            String? code = mainGantt.GetResourceCode(node);
            if (code != null) {
                activity.ResourceCode = code;
            }
        }

        /// <summary>
        /// Returns false when the activity has no node; otherwise it returns the result of the node
        /// edit dialog.
        /// </summary>
        public virtual bool ShowActivityEditDialog(Activity activity, bool pressCtrlKey = false) {
            VcNode? node = GetNode(activity);
            if (node == null) {
                return false;
            }
            return ShowNodeEditDialog(node, pressCtrlKey, true, true, false);
        }
    }
}
