/*
 * Handles the gantt-side edits of SmartGanttForm: fixing and unfixing activities, property edits,
 * swapping two activities, pasting, colour-map changes, BOM co-item replacement and shifting
 * starts earlier, along with monitoring mode. Menu and ribbon handlers mostly read the selection
 * from mainGantt, map nodes to activities through GetNode and GetActivity, reject empty or invalid
 * cases, and then pass a command object to ExecuteCommand. Public methods such as
 * SetActivityFixed, SwitchActivity, ChangeActivityBomCoItem and the Shift methods change the node
 * attributes and Model activities directly, then refresh nodes and grids. Monitoring mode keeps
 * MonitoringMode and UserConfig.MonitoringMode in step and runs MonitorRefreshTimer, whose tick
 * re-resolves the active scenario and reruns a search. During a switch, _pressCtrlKey carries the
 * Ctrl key state into UpdateActivity and is cleared afterwards.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using NETRONIC.XGantt;
using NLog;
using SmartGantt.view.control;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.eventArgs;
using SyncPlanLite.view.form;

namespace SyncPlanLite
{
    public partial class SmartGanttForm : XtraUserControl
    {
        /// <summary>
        /// Fixes or unfixes the selected activities through an ActivityFixedCommand, but only when
        /// at least one selected node would actually change state.
        /// </summary>
        public virtual void SetFixedSelectActivities(bool isFixed)
        {
            var nodeIds = MainGantt.GetSelectNodes();
            if (nodeIds == null || nodeIds.Count == 0)
            {
                return;
            }
            // Goes on only if some node has the opposite flag. Example: isFixed=true and every
            // selected node is already fixed, so no node has GetIsFixed == false and no command is
            // issued.
            if (!nodeIds.Exists(n => n != null && MainGantt.GetIsFixed(n) == !isFixed))
            {
                return;
            }
            // OfType<Activity> drops nodes for which GetActivity returns null, so the command may
            // receive fewer activities than were selected.
            ExecuteCommand(new ActivityFixedCommand(this, nodeIds.Select(GetActivity).OfType<Activity>().ToList(), isFixed));
        }
        /// <summary>
        /// Sets the fixed flag on each activity's node and updates it, then refreshes nodes and
        /// grid once at the end. A null or empty list returns true without any refresh. Any
        /// exception is logged and returns false.
        /// </summary>
        public bool SetActivityFixed(List<Activity> activities, bool isFixed)
        {
            try
            {
                if (activities != null && activities.Count > 0)
                {
                    activities.ForEach(delegate (Activity activity)
                    {
                        var nd = GetNode(activity);
                        if (nd == null)
                        {
                            // Returning here only skips this activity; activities that have no
                            // node are silently ignored.
                            return;
                        }
                        mainGantt.SetIsFixed(nd, isFixed);
                        UpdateActivity(nd, false, "");
                    });
                    // The refresh runs once after the loop rather than once per activity.
                    RefreshNodes(true, true);
                    RefreshGrid(true);
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("SetActivityFixed Error");
                _log.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// 전공정 선행설비 분배
        /// </summary>
        public void FixPreviousActivitiesButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            FixPreviousActivities(true);
        }
        /// <summary>
        /// 전공정 선행설비 분배 취소
        /// </summary>
        public void UnfixPreviousActivitiesButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            FixPreviousActivities(false);
        }
        /// <summary>
        /// 전공정 선행설비 분배 컨텍스트 메뉴
        /// </summary>
        public virtual void MainGantt_ActivityPreviousFixedMenuClick(object sender, EventArgs e)
        {
            FixPreviousActivities(true);
        }
        /// <summary>
        /// 전공정 선행설비 분배차단 컨텍스트 메뉴
        /// </summary>
        public virtual void MainGantt_ActivityPreviousUnfixedMenuClick(object sender, EventArgs e)
        {
            FixPreviousActivities(false);
        }
        /// <summary>
        /// Uses the first selected node as an anchor and fixes or unfixes every non-read-only
        /// activity on the same resource that starts at or before the anchor's start, the anchor
        /// itself included.
        /// </summary>
        public virtual void FixPreviousActivities(bool isFixed)
        {
            var node = MainGantt.GetFirstSelectNode();
            if (node == null)
            {
                return;
            }
            // Example: the anchor is on resource R at 10:00. Activities on R at 08:00, 09:30 and
            // 10:00 qualify, while one on R at 11:00 or on another resource does not. Activities
            // that have no node are filtered out after the lookup.
            var nodes = Model.GetActivities(a => (a.StartTime <= MainGantt.GetStartTime(node)) && (a.ResourceCode == MainGantt.GetResourceCode(node)) && !a.ReadOnly)
                             .Select(GetNode)
                             .Where(r => r != null)
                             .Cast<VcNode>()
                             .ToList();
            if (nodes.Count == 0)
            {
                return;
            }
            // As with the selection variant, no command is issued when every collected node
            // already has the requested fixed state.
            if (!nodes.Exists(n => n != null && (MainGantt.GetIsFixed(n) == !isFixed)))
            {
                return;
            }
            ExecuteCommand(new ActivityFixedCommand(this, nodes.Select(GetActivity).OfType<Activity>().ToList(), isFixed));
        }
        /// <summary>
        /// 추적정보
        /// </summary>
        protected void ActivityHelpBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowSettingForm(NewSettingForm(UserConfig.Clone(), SettingForm.TabPages.ActivityLabelTabPage));
        }
        #region ActivityPropertyDataRow
        /// <summary>
        /// 활동속성 타이틀바 버튼 속성변경 수행
        /// 유효하지 않으면 속성값을 복구
        /// </summary>
        public bool ActivityPropertyEdit(Activity activity, bool isRefresh)
        {
            // Success is read from the command afterwards: the method returns true only when the
            // command recorded at least one previous state.
            ActivityPropertyEditCommand editCommand = new ActivityPropertyEditCommand(this, activity, isRefresh);
            ExecuteCommand(editCommand);
            return editCommand.PrevState.Count > 0;
        }
        /// <summary>
        /// 간트차트 줌인+ 눌러서 Update 될때만 UpdateActivityProperty()가 실행됨
        /// </summary>
        public bool UpdateActivityProperty(Activity activity, bool isRefresh)
        {
            // Validation order: assignability first, then access rights, then node lookup; each
            // failure returns false before anything on the gantt is changed.
            string message = IsAssignable(activity, activity.ResourceCode, activity.StartTime);
            // A non-blank message from IsAssignable means the activity cannot be placed on that
            // resource at that time.
            if (!string.IsNullOrWhiteSpace(message))
            {
                TextExtender.ShowMessageBox(message, "NotAssignable", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!Model.FullAccessRight)
            {
                // Without full access rights the user is asked. Cancel aborts, Yes replaces the
                // start time with the suggested value (or the current time when none is given),
                // and any other answer keeps the entered start time.
                var keyValue = GetAccessible(activity, activity.StartTime);
                if (keyValue.Key == DialogResult.Cancel)
                {
                    return false;
                }
                if (keyValue.Key == DialogResult.Yes)
                {
                    activity.StartTime = keyValue.Value ?? DateTime.Now;
                }
            }

            var node = mainGantt.GetNodeByID(activity.Id!);
            if (node == null)
            {
                // A missing node means there is nothing to apply the edit to, so the pending
                // property edit is discarded.
                DiscardActivityPropertyPendingEdit();
                return false;
            }

            SetModifyMode(true);

            var res = Model.GetResource(activity.ResourceCode);
            // The resource code is written to the node only when the model knows that resource;
            // otherwise the node keeps its current resource.
            if (res != null)
            {
                mainGantt.SetResourceCode(node, res.ResourceCode);
            }
            mainGantt.SetStartTime(node, activity.StartTime);
            mainGantt.SetApplyFixStartTime(node, activity.ApplyFixStartTime);
            mainGantt.SetIsFixed(node, activity.IsFixed);
            mainGantt.SetDescription(node, activity.GetDescription());

            // All node attributes are set first and the node is updated once, so the gantt
            // recalculates with the complete set of new values.
            node.Update();

            // Update PUR Activity
            var olda = GetActivity(node);
            // The node has already been updated at this point, so a false return here still leaves
            // the node attributes changed.
            if (olda == null)
            {
                return false;
            }
            // The resource count is reconciled only for non-parallel activities, and it is done
            // before olda is overwritten so the old values are still available.
            if (!activity.IsParallel)
            {
                UpdateResourceCount(olda, activity);
            }
            // The edited instance is applied onto the node's activity, then its own product
            // version is updated; sibling product versions follow only after the optional node
            // refresh.
            olda.Update(activity);
            olda.UpdateOwnProductVersion(activity, this);

            if (isRefresh)
            {
                UpdateActivity(node, false, "");
            }

            olda.UpdateSiblingProductVersions(activity, this);
            if (SystemConfig.SaveUserEdits)
            {
                // The edit marker goes on the passed-in activity, not on olda.
                activity.SetEdited("Modify");
            }

            RefreshGrid(true);
            RefreshNodes(true, true);
            // The property panel is re-bound to the node's activity, and focus returns to the
            // edited node afterwards.
            SetActivityPropertyControl(olda, true);

            mainGantt.SetFocusNodeId(activity.Id!);
            return true;
        }
        /// <summary>
        /// 간트차트 선택 시 Property -> Activity별로 수정 (the shown SyncGantt view's selection)
        /// </summary>
        public void RefreshActivityProperty() => ActivityPropertyModule.RefreshActivityProperty();
        /// <summary>
        /// Shows the activity with the given id in the property panel, or clears the panel when the
        /// model has no such activity.
        /// </summary>
        public void RefreshActivityProperty(long activityId)
        {
            Activity activity = Model.GetActivityById(activityId);
            if (activity == null)
            {
                ClearActivityProperty(false);
                return;
            }
            SetActivityPropertyControl(activity, false);
        }
        #endregion
        /// <summary>
        /// Monitoring Mode
        /// </summary>
        public void MonitoringModeBtn_CheckedChanged(object sender, EventArgs e)
        {
            SetMonitoringMode(monitoringModeBtn.Checked);
        }
        /// <summary>
        /// Set Monitoring Mode
        /// </summary>
        public void SetMonitoringMode(bool monitoringMode)
        {
            // The value is stored in both the user configuration and the form, and the gantts are
            // re-laid out for either state before the branch below.
            UserConfig.MonitoringMode = monitoringMode;
            MonitoringMode = monitoringMode;
            UpdateMonitoringGantt();

            if (!monitoringMode)
            {
                // Turning monitoring off only stops the timer; loaded data and the active scenario
                // are left as they are.
                MonitorRefreshTimer.Stop();
                return;
            }
            SetPointerMode();
            // Switching on clears all loaded data first, so the timer's search starts from an
            // empty view.
            ClearAllData(false);
            // A Designated scenario is resolved only once here, whereas the Segment criterion is
            // re-resolved on every tick.
            if (SystemConfig.MonitoringMode.MonitorScenarioCriteria == MonitorScenarioCriteria.Designated)
            {
                var scenario = Model.GetScenario(SystemConfig.MonitoringMode.ScenarioName, SystemConfig.MonitoringMode.ScenarioVersion);
                Model.SetActiveScenario(scenario);
            }
            MonitorRefreshTimer.Start();
            // The tick is also run directly so that data shows up at once instead of after the
            // first timer interval.
            MonitorRefreshTimer_Tick(this, EventArgs.Empty);
        }
        /// <summary>
        /// Applies the monitoring state to the main gantt and to the order and unassigned gantts
        /// when they exist; both height adjustments run even when those gantts are null.
        /// </summary>
        public void UpdateMonitoringGantt()
        {
            mainGantt.UpdateMonitoringMode(MonitoringMode, SystemConfig);
            if (OrderGantt != null)
            {
                OrderGantt.UpdateMonitoringMode(MonitoringMode, SystemConfig);
            }
            SetOrderGanttHeight();
            if (UnassignedGantt != null)
            {
                UnassignedGantt.UpdateMonitoringMode(MonitoringMode, SystemConfig);
            }
            SetUnassignedGanttHeight();
        }
        /// <summary>
        /// Each tick does nothing while the user is not logged in. Otherwise it picks the scenario,
        /// stops with a warning when none is usable, runs a SearchCommand, and awaits the hybrid
        /// view's callback when that view is visible.
        /// </summary>
        public async void MonitorRefreshTimer_Tick(object? sender, EventArgs e)
        {
            if (!Model.LoggedIn())
            {
                return;
            } // 새로운 쓰레드에서 실행중일 수 있으므로...
            if (SystemConfig.MonitoringMode.MonitorScenarioCriteria == MonitorScenarioCriteria.Segment)
            {
                // With the Segment criterion the latest scenario of the configured segment becomes
                // active on each tick, so newer scenarios are picked up while monitoring.
                var scenario = Model.GetLatestScenarioBySegment(SystemConfig.MonitoringMode.Segment);
                Model.SetActiveScenario(scenario);
            }
            // A null active scenario counts as empty through the ?? true fallback.
            if (Model.ActiveScenario?.IsEmpty() ?? true)
            {
                // Unchecking the button reflects that monitoring cannot continue; the warning
                // lists the configured criteria.
                monitoringModeBtn.Checked = false;
                string msg = TextExtender.GetString("NoScenarioMeetsCriteriaMonitoringMessage");
                msg += MonitoringScenarioMessage();
                TextExtender.ShowMessageBox(msg, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ExecuteCommand(new SearchCommand(this, false));

            if (hybridView.Visible)
            {
                await hybridView.TimerCallbackAsync();
            }
        }
        /// <summary>
        /// Builds the criteria lines appended to the warning. Example: Designated with name "A" and
        /// version 2 gives "\n* " plus the localized criterion text plus " : A (2)". Segment adds a
        /// second line with the segment, and any other criterion adds only the first line.
        /// </summary>
        protected string MonitoringScenarioMessage()
        {
            MonitoringModeConfiguration monitoringMode = SystemConfig.MonitoringMode;
            MonitorScenarioCriteria monitorScenarioCriteria = monitoringMode.MonitorScenarioCriteria;
            string msg = "\n* " + TextExtender.GetString(monitorScenarioCriteria.ToString());
            switch (monitorScenarioCriteria)
            {
                case MonitorScenarioCriteria.Designated:
                    msg += $" : {monitoringMode.ScenarioName} ({monitoringMode.ScenarioVersion})";
                    break;
                case MonitorScenarioCriteria.Segment:
                    msg += "\n* " + TextExtender.GetString("Segment") + " : " + monitoringMode.Segment;
                    break;
            }
            return msg;
        }
        protected virtual void IgnoreTaskRelationToggleSwitchItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            //간트차트 우하단 버튼
            UserConfig.IgnoreTaskRelation = ignoreTaskRelationToggleSwitchItem.Checked + "";
            // The toggle is saved as the string "True" or "False". Relations are ignored when
            // either the user setting is "True" or SystemConfig forces it, so the user cannot
            // switch it off while the system setting is on.
            Model.SetIgnoreTaskRelation(UserConfig.IgnoreTaskRelation == "True" || SystemConfig.IgnoreTaskRelation);
        }
        private void MainGantt_VcNodeResizeStarting(object sender, VcNodeResizeStartingEventArgs e)
        {
            // The step size is chosen again at the start of each resize, so holding the snap
            // modifier decides how the right edge moves for that drag only.
            mainGantt.TimeUnitsPerStep = (short)GetTimeUnitsPerStep();
        }
        /// <summary>
        /// Returns the configured step when the configured snap modifier keys are currently held,
        /// and 1 otherwise.
        /// </summary>
        private int GetTimeUnitsPerStep()
        {
            ActivityRightXResizeConfiguration section = SystemConfig.ActivityRightXResize;
            if (section.IsTimeSnap(Control.ModifierKeys))
            {
                return section.TimeUnitsPerStep;
            }
            return 1;
        }
        /// <summary>
        /// 맞교체
        /// </summary>
        protected void ActivitySwitchButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ActivitySwitchMenu();
        }
        protected void MainGantt_ActivitySwitchMenuClick(object sender, ItemClickEventArgs e)
        {
            ActivitySwitchMenu();
        }
        protected virtual void ActivitySwitchMenu()
        {
            // Swapping needs exactly two selected activities; any other count shows a warning that
            // includes the actual count.
            if (mainGantt.IsEmptySelectNodeIds())
            {
                return;
            }
            var selectActivityIds = mainGantt.GetSelectNodeIds();
            if (selectActivityIds.Count != 2)
            {
                TextExtender.ShowMessageBox("ActivitySwitchMessage", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, false, selectActivityIds.Count);
                return;
            }
            ExecuteCommand(new ActivitySwitchCommand(this, selectActivityIds));
        }
        public virtual bool SwitchActivity(List<string> selectActivityIds)
        {
            // The Ctrl state is captured once and reused for both UpdateActivity calls below, then
            // reset at the end.
            _pressCtrlKey = ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control);

            // Sorting by start time descending makes node1 the later activity and node2 the
            // earlier one.
            var nodes = selectActivityIds.Select(id => mainGantt.GetNodeByID(id))
                                         .OfType<VcNode>()
                                         .OrderByDescending(n => mainGantt.GetStartTime(n));
            if (nodes == null || nodes.Count() != 2)
            {
                return false;
            }

            // Example: A at 08:00 on R1 and B at 10:00 on R2. Then node1=B and node2=A, B's
            // activity gets 08:00 on R1 and A's activity gets 10:00 on R2.
            var node1 = nodes.ElementAt(0);
            var node2 = nodes.ElementAt(1);

            var res2 = mainGantt.GetResourceCode(node2) ?? "";
            var res1 = mainGantt.GetResourceCode(node1) ?? "";
            var time = mainGantt.GetStartTime(node1);
            var act1 = GetActivity(node1);
            var act2 = GetActivity(node2);
            if (act1 == null || act2 == null)
            {
                return false;
            }

            act1.StartTime = act2.StartTime;
            act1.ResourceCode = res2;

            act2.StartTime = time;
            act2.ResourceCode = res1;

            // Sequences are rebuilt from the swapped model values before the gantt nodes are
            // moved.
            Model.RefreshSequences(null, false); //순서관리

            mainGantt.SetResourceCode(node1, res2);
            // node2 has not been changed yet, so its start time is still the earlier slot that
            // node1 moves into.
            mainGantt.SetPrepareStartTime(node1, mainGantt.GetStartTime(node2));
            mainGantt.SetStartTime(node1, mainGantt.GetStartTime(node2));
            UpdateActivity(node1, _pressCtrlKey, "");

            // node2 is moved only when the resources differ or when node1's activity, now updated,
            // ends its teardown before node1's old start. Example on one resource: A 08:00–09:00,
            // B 10:00; B now at 08:00 ends teardown at 09:30, before 10:00, so A moves to 10:00. A
            // null activity makes the comparison false.
            if (res1 != res2 || (GetActivity(node1)?.TeardownEndTime.CompareTo(time) < 0))
            {
                mainGantt.SetResourceCode(node2, res1);
                mainGantt.SetStartTime(node2, time);
                mainGantt.SetPrepareStartTime(node2, time);
                UpdateActivity(node2, _pressCtrlKey, "");
            }

            RefreshNodes(true, true);
            _pressCtrlKey = false;
            return true;
        }
        private void MainGanttPasteMenuClick(object sender, PasteMenuEventArgs e)
        {
            // A paste needs either a target group or a target node.
            if (e.GroupName == null && e.NodeId == null)
            {
                return;
            }

            if (ClipBoard.Count() == 0)
            {
                TextExtender.ShowMessageBox("PasteMenuMessage", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Clicking on an empty area of a group sets the paste location to the clicked time and
            // group; clicking on a node leaves the clipboard's location unchanged.
            if ((e != null) && (e.GroupName != null) && (e.NodeId == null))
            {
                ClipBoard.SetPasteLocation(e.StartTime, e.GroupName);
            }

            ExecuteCommand(new PasteCommand(this, ClipBoard));
        }
        private void HighlightToggleSwitchItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // When switched on, the first selected activity is highlighted; when switched off, the
            // colour map of the current colour combo value is applied again.
            if (sender is BarToggleSwitchItem btn && btn.Checked) //설비별하일라이트 버튼
            {
                var selectActivityIds = mainGantt.GetSelectNodeIds();
                if (selectActivityIds == null || selectActivityIds.Count == 0)
                {
                    return;
                }

                var node = mainGantt.GetNodeByID(selectActivityIds.First());
                var activity = GetActivity(node!);
                if (activity == null)
                {
                    return;
                }
                UpdateHighlightColor(activity, "");
                return;
            }

            //체크해제
            var code = colorCombo.EditValue.ToString();
            ChangeActivityColor(code, "");
        }
        /// <summary>
        /// Replaces the activity colour map on every existing gantt with the map for code. A null
        /// code does nothing.
        /// </summary>
        protected virtual void ChangeActivityColor(string code, string oldCode = "")
        {
            if (code == null)
            {
                return;
            }

            // When the warning is enabled and there are more activities than the threshold, the
            // user must confirm; declining restores the combo to oldCode when one is given.
            if (SystemConfig.Ribbon.ChangeActivityColorWarningVisible &&
                Model.Activities.Count > ChangeActivityColorWarningCount &&
                TextExtender.ShowMessageBox("ChangeActivityColorQuestion", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, true) != DialogResult.Yes)
            {
                if (!string.IsNullOrEmpty(oldCode))
                {
                    colorCombo.EditValue = oldCode;
                }
                return;
            }

            // The overlay handle is kept in SplashScreenHandler so the same overlay is closed at
            // the end of this method.
            SplashScreenHandler = SplashScreenManager.ShowOverlayForm(this);

            ChangeActivityColorMap(mainGantt, code);
            if (OrderGantt != null)
            {
                ChangeActivityColorMap(OrderGantt, code);
            }

            if (UnassignedGantt != null)
            {
                ChangeActivityColorMap(UnassignedGantt, code);
            }

            if (!string.IsNullOrEmpty(oldCode))
            {
                // The old maps named IsDelay and DivisionName are kept on the main gantt but still
                // removed from the unassigned gantt; the order gantt's old map is not removed
                // here.
                if (oldCode != "IsDelay" && oldCode != "DivisionName")
                {
                    mainGantt.RemoveMapsAndLayers(VcMapType.vcColorMap, oldCode);
                }
                if (UnassignedGantt != null)
                {
                    UnassignedGantt.RemoveMapsAndLayers(VcMapType.vcColorMap, oldCode);
                }
            }
            SplashScreenManager.CloseOverlayForm(SplashScreenHandler);
        }
        private void MainGantt_ActivityChangeBomCoItemMenuClick(object? sender, ItemClickEventArgs e)
        {
            if (mainGantt.IsEmptySelectNodeIds())
            {
                return;
            }
            // Only the first selected activity is used, even when several are selected.
            var node = mainGantt.GetFirstSelectNode();
            if (node == null)
            {
                return;
            }
            var activity = GetActivity(node);
            if (activity == null)
            {
                return;
            }
            ExecuteCommand(new ActivityChangeBomCoItemCommand(this, activity));
        }
        /// <summary>
        /// Lets the user pick a BOM co-product and replaces the activity with the one the model
        /// returns. It returns false when there are no co-products, the dialog is not confirmed
        /// with OK, or the model returns no activity.
        /// </summary>
        public virtual bool ChangeActivityBomCoItem(Activity activity)
        {
            if (activity == null)
            {
                return false;
            }

            var bomCoItemList = activity.BomCoproducts;
            if (bomCoItemList == null || bomCoItemList.Count == 0)
            {
                TextExtender.ShowMessageBox("NoBomCoItemMsg", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            using ChangeActivityBomCoItemForm form = new(this.TextExtender, activity, bomCoItemList);
            if (form.ShowDialog() == DialogResult.OK)
            {
                string itemId = form.ItemId!;
                Activity? newActivity = Model.ChangeActivityBomCoItem(activity, itemId);
                if (newActivity != null)
                {

                    // The old activity's node is deleted and the activity is flagged Removed and
                    // TaskRemoved; it is not taken out of Model.Activities here.
                    GetGantt(activity).DeleteNode("" + activity.Id);
                    activity.Removed = true;
                    activity.TaskRemoved = true;
                    if (SystemConfig.SaveUserEdits)
                    {
                        activity.SetEdited("BomCoItem Change");
                        newActivity.SetEdited("BomCoItem Change");
                    }
                    RemoveGridRow(activity);
                    MarkingNode(null, false);

                    // The new activity is added to the model before its node is created, and a
                    // precedence from the old id to the new id links the two.
                    Model.Activities.Add(newActivity);
                    CreatedNode(newActivity);
                    AddNewPrecedence((long)activity.Id!, (long)newActivity.Id!);

                    RefreshNodes(true, true);
                    // A forced redraw follows the node refresh, and then the grid is refreshed for
                    // the new activity.
                    MainGantt.Update(); //강제 그리기
                    RefreshGrid(newActivity);


                    mainGantt.ClearSelectNodeIds(true);
                    return true;
                }
            }
            return false;
        }

        private void MainGantt_ActivityStartShiftMenuClick(object? sender, ItemClickEventArgs e)
        {
            if (mainGantt.IsEmptySelectNodeIds())
            {
                return;
            }
            // As in the other menu handlers, only the first selected node is used.
            var node = mainGantt.GetFirstSelectNode();
            if (node == null)
            {
                return;
            }
            var activity = GetActivity(node);
            if (activity == null)
            {
                return;
            }
            ExecuteCommand(new ActivityStartShiftCommand(this, activity));
        }
        /// <summary>
        /// Shifts earlier without restricting the anchor to fixed activities.
        /// </summary>
        public virtual bool ShiftActivityStart(Activity activity)
        {
            return ShiftActivityStartTo(activity, false);
        }
        protected virtual void AllActivityStartShiftBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExecuteCommand(new AllActivityStartShiftCommand(this));
        }
        public virtual bool ShiftAllActivityStart()
        {
            // The overlay is closed in finally so it disappears even if the model shift throws;
            // the method returns true whenever no exception escapes.
            var handle = SplashScreenManager.ShowOverlayForm(this);
            try
            {
                Model.ShiftAllActivitiesEarlier(AutoFixedOnEdit);
                RefreshNodes(false, true);
            }
            finally
            {
                SplashScreenManager.CloseOverlayForm(handle);
            }
            return true;
        }

        private void MainGantt_ActivityFixedStartShiftMenuClick(object? sender, ItemClickEventArgs e)
        {
            if (mainGantt.IsEmptySelectNodeIds())
            {
                return;
            }
            var node = mainGantt.GetFirstSelectNode();
            if (node == null)
            {
                return;
            }
            var activity = GetActivity(node);
            if (activity == null)
            {
                return;
            }
            ExecuteCommand(new ActivityFixedStartShiftCommand(this, activity));
        }
        /// <summary>
        /// Same as ShiftActivityStart, but with anchorToFixedOnly set to true.
        /// </summary>
        public virtual bool ShiftActivityStartToFixedActivity(Activity activity)
        {
            return ShiftActivityStartTo(activity, true);
        }

        /// <summary>
        /// Both single-activity shift commands go through this method; AutoFixedOnEdit is passed to
        /// the model unchanged. A null activity returns false without refreshing.
        /// </summary>
        private bool ShiftActivityStartTo(Activity activity, bool anchorToFixedOnly)
        {
            if (activity == null)
            {
                return false;
            }
            Model.ShiftActivitiesEarlier(activity, anchorToFixedOnly, AutoFixedOnEdit);
            RefreshNodes(true, true);
            return true;
        }


        public virtual void customUIBtn_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Checking shows the custom UI panel and unchecks the other grid, chart and hybrid
            // toggles; unchecking hides the panel, shows the activity grid again and hides the
            // grid panel.
            var item = (PermissionBarCheckItem)sender;
            if (item.Checked)
            {
                activityDataGrid.Visible = false;
                gridViewBtn.Checked = !item.Checked;
                multiDataGridBtn.Checked = !item.Checked;
                multiDataGrid.GetBarToggleSwitchItem1().Checked = !item.Checked;
                multiDataGrid.GetBarToggleSwitchItem2().Checked = !item.Checked;
                invGridToggleSwitch.Checked = !item.Checked;
                hybridView.HybridViewBtnChecked(false);
                customUIGridPanel.Visible = true;
                SaveDockLayoutFlag = false;
                UpdateDockLayoutBegin();
                try
                {
                    // The visibility of these four panels is saved so that LoadDockLayout cannot
                    // change it; only the grid dock is forced visible afterwards.
                    var propertyVis = propertyDockPanel.Visibility;
                    var subGridVis = subGridDockPanel.Visibility;
                    var hybridVis = hybridDockPanel.Visibility;
                    var resourceVis = resourcePropertyDockPanel.Visibility;

                    LoadDockLayout();

                    gridDockPanel.Visibility = DockVisibility.Visible;
                    propertyDockPanel.Visibility = propertyVis;
                    subGridDockPanel.Visibility = subGridVis;
                    hybridDockPanel.Visibility = hybridVis;
                    resourcePropertyDockPanel.Visibility = resourceVis;
                }
                finally
                {
                    // UpdateDockLayoutEnd is in finally so the layout update is closed even if
                    // loading throws.
                    UpdateDockLayoutEnd();
                }

                // ForceInitialize is posted through BeginInvoke and therefore runs after this
                // handler returns; SaveDockLayoutFlag is cleared before the reload and set again
                // here.
                BeginInvoke(new Action(() => { dockManager1.ForceInitialize(); }));
                SaveDockLayoutFlag = true;

                gridPanel.Show();

                if (ShouldInitializeCustomUiGridPanelOnToggle())
                {
                    customUIGridPanel.Initialize(this);
                }

                histogramBtn.Checked = !item.Checked;
                humanChartBtn.Checked = !item.Checked;
                return;
            }
            customUIGridPanel.Visible = false;
            activityDataGrid.Visible = true;

            HideGridPanel();
        }
        private void customChartBtn_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            var item = (PermissionBarCheckItem)sender;
            bool chk = item.Checked;
            // Unchecking disables the custom chart and forgets the last charted activity.
            if (!chk)
            {
                SetEnableHistogram("CustomChart", chk);
                LastCustomChartActivity = null;
                return;
            }

            else if (LoadingHistogram())
            {
                item.Checked = false;
                return;
            }

            recalcRibbonPageGroup.Visible = false;
            curveSearchGroup.Visible = false;
            humanResourceGroup.Visible = false;

            // The curve is added only when a node is selected and maps to an activity; the other
            // detail chart buttons are unchecked in either case.
            SetEnableHistogram("CustomChart", chk);
            var node = mainGantt.GetFirstSelectNode();
            var activity = GetActivity(node);
            if (activity != null)
            {
                AddCustomChartCurve(activity);
            }
            UncheckDetailChartButtons(item);
        }
        public virtual void MultiDataGrid_Load(object sender, EventArgs e)
        {
            var gridConfig = SystemConfig.GanttMultiDataGridConfig;
            // The lambda reads activityDeleteBtn.Enabled at call time, so deleting rows in grid 2
            // follows the button's current state.
            multiDataGrid.CanDeleteDataGrid2Row = () => activityDeleteBtn.Enabled;
            multiDataGrid.Initialize(this.TextExtender,
                gridConfig.DataGrid1Columns,
                gridConfig.DataGrid2Columns,
                gridConfig.DataGrid3Columns,
                gridConfig.DataGrid4Columns);
            // Visibilities, captions and highlight colours are set only after Initialize has built
            // the four grids.
            ApplyMultiDataGridVisibilities();

            multiDataGrid.SetGridview1ViewCaption(gridConfig.DataGrid1Caption);
            multiDataGrid.SetGridview2ViewCaption(gridConfig.DataGrid2Caption);
            multiDataGrid.SetGridview3ViewCaption(gridConfig.DataGrid3Caption);
            multiDataGrid.SetGridview4ViewCaption(gridConfig.DataGrid4Caption);
            // Each grid receives two highlight settings, each a pair of colours taken from its own
            // configuration getters.
            multiDataGrid.SetGridview1HighlightColors(new HighlightColors(gridConfig.GetDataGrid1Highlight1Color(), gridConfig.GetDataGrid1Highlight1Color2()), new HighlightColors(gridConfig.GetDataGrid1Highlight2Color(), gridConfig.GetDataGrid1Highlight2Color2()));
            multiDataGrid.SetGridview2HighlightColors(new HighlightColors(gridConfig.GetDataGrid2Highlight1Color(), gridConfig.GetDataGrid2Highlight1Color2()), new HighlightColors(gridConfig.GetDataGrid2Highlight2Color(), gridConfig.GetDataGrid2Highlight2Color2()));
            multiDataGrid.SetGridview3HighlightColors(new HighlightColors(gridConfig.GetDataGrid3Highlight1Color(), gridConfig.GetDataGrid3Highlight1Color2()), new HighlightColors(gridConfig.GetDataGrid3Highlight2Color(), gridConfig.GetDataGrid3Highlight2Color2()));
            multiDataGrid.SetGridview4HighlightColors(new HighlightColors(gridConfig.GetDataGrid4Highlight1Color(), gridConfig.GetDataGrid4Highlight1Color2()), new HighlightColors(gridConfig.GetDataGrid4Highlight2Color(), gridConfig.GetDataGrid4Highlight2Color2()));
        }
    }
}
