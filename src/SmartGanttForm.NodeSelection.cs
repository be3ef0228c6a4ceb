/*
 * Drives node selection, view history and activity commands for the gantt form. Clicks and arrow
 * keys on the main, unassigned and order gantts decide which nodes are marked. On the main gantt,
 * replicated copies of an activity are pulled in, and shift-click selects a range. Each view
 * position is a left date plus the main gantt's vertical scroll; positions go into _viewHistory
 * and are replayed across the charts, with _restoringView stopping new captures during a replay.
 * Command handlers turn selected nodes into Activity lists and pass them to ExecuteCommand, and
 * the public division methods show a quantity form and then split an activity.
 */
namespace SyncPlanLite
{
    using DevExpress.Utils.Menu;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using NETRONIC.XGantt;
    using Newtonsoft.Json;
    using RestSharp;
    using SyncPlanLite.command;
    using SyncPlanLite.entity;
    using SyncPlanLite.util;
    using SyncPlanLite.view.control;
    using SyncPlanLite.view.control.gantt;
    using SyncPlanLite.view.form;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Net.Mail;
    using System.Net.NetworkInformation;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Image = System.Drawing.Image;


    public partial class SmartGanttForm : XtraUserControl
    {
        #region Control Event Handler

        /// <summary>
        /// Builds a map from each (division, skill) pair to whether its curve name is in
        /// _selectedCurves. With no selection it covers every human resource in the model;
        /// otherwise only the first selected node's activity's Bohs on that activity's own
        /// resource. On OK the HumanChart curves are rebuilt from form.GridData and then redrawn.
        /// </summary>
        protected virtual void HumanResourceSearchBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            var curveList = new Dictionary<KeyValuePair<string, string>, bool>();
            if (mainGantt.IsEmptySelectNodeIds())
            {
                curveList = Model.HumanResources.ToDictionary(x => x.Key, x => _selectedCurves.Contains(Boh.GetCurveName(x.Key)));
            }
            else
            {
                Activity? activity = GetActivity(mainGantt.GetFirstSelectNode());
                if (activity != null)
                {
                    // Dictionary.Add throws on a repeated key, so the matching Bohs must each
                    // carry a distinct division/skill pair.
                    var bohs = activity.Bohs.Where(b => b.ResourceCode == activity.ResourceCode).ToArray();
                    for (var i = 0; i < bohs.Length; i++)
                    {
                        var item = new KeyValuePair<string, string>(bohs[i].DivisionCode, bohs[i].SkillCode);
                        var value = false;
                        if (_selectedCurves.Contains(Boh.GetCurveName(item)))
                        {
                            value = true;
                        }
                        curveList.Add(item, value);
                    }

                }
            }

            var form = new ChartSelectListForm(TextExtender, curveList, true);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Every existing curve is removed first, so a curve the user dropped in the form
                // does not stay on the chart.
                mainGantt.RemoveAllHistogramCurve("HumanChart");
                _selectedCurves = form.GridData.Select(a => Boh.GetCurveName(a.Key)).ToList();
                foreach (var item in _selectedCurves)
                {
                    mainGantt.AddHistogramCurve("HumanChart", item);
                }
                DrawHumanCurveData();
            }
            form.Dispose();
        }

        /// <summary>
        /// Opens the edit command only when the double-clicked node's ID also exists in the main
        /// gantt.
        /// </summary>
        protected virtual void Gantt_VcNodeLeftDoubleClicking(object sender, VcNodeClickingEventArgs e)
        {
            var currNode = mainGantt.GetNodeByID(e.Node.ID);
            if (currNode == null)
                return;

            ExecuteCommand(new ActivityEditCommand(this, GetActivity(currNode)));
        }

        /// <summary>
        /// Uses the same replica-aware marking as a main gantt click, but the replica lookup still
        /// searches the main gantt by ID.
        /// </summary>
        protected virtual void UnassignedGantt_VcNodeRightClicking(object sender, VcNodeClickingEventArgs e) 
        {
            VcNode node = e.Node;
            node = MarkingReplicationActivities(node);

            MarkingNode(node);
        }

		/// <summary>
		/// When the activity has ResourceCnt above 1 and replication is enabled, marks the origin
		/// and all its copies found in the main gantt, adding them to the selection. It returns the
		/// node the caller should mark itself: the origin if a copy was clicked and the origin is
		/// in the gantt, otherwise the given node. Example: origin 10 with copies 11 and 12, click
		/// 12; node becomes 10, ids are [10,11,12], 11 and 12 are marked here and 10 is returned.
		/// </summary>
		protected virtual VcNode MarkingReplicationActivities(VcNode node)
		{
			var act = GetActivity(node);
			if (act != null && act.ResourceCnt > 1 && SystemConfig.UseReplicationActivity)
			{
				var replicationIds = act.ReplicationActivities.ToList();

				if (act.IsReplicationActivity())
				{
					var originId = act.OriginId;
					if (mainGantt.GetNodeByID(originId) is VcNode originNode)
					{
						node = originNode;
					}
                    //여러개의 복제된 작업 중 하나를 선택했을 때 나머지 작업을 선택하기 위해 
                    //replicationIds원본 ID를 찾아옴 
					replicationIds = Model.GetActivityById(originId)?.ReplicationActivities.ToList();
					// The origin goes first in the list; the null-conditional covers an origin ID
					// the model does not know.
					replicationIds?.Insert(0, originId);
				}
				else
				{
					// The node ID must parse as a long, or Convert.ToInt64 throws.
					replicationIds.Insert(0, Convert.ToInt64(node.ID));
				}

				// Null only when the origin is missing from the model; the copies are then left
				// unmarked.
				if (replicationIds == null)
				{
					return node;
				}

				foreach (var replicationId in replicationIds)
				{
					if (mainGantt.GetNodeByID(replicationId) is VcNode replicationNode)
					{
                        // Skips the returned node because the caller marks it through MarkingNode.
                        if (node.ID == replicationNode.ID)
                        {
                            continue; 
                        }
						replicationNode.Marked = true;
						mainGantt.AddSelectNode(replicationNode);
					}
				}
			}
			return node;
		}

		/// <summary>
		/// Always clears the unassigned gantt's selection first. The main gantt's selection is not
		/// cleared here, so replaced or kept marks depend on MarkingNode. The handler then shows
		/// the ribbon page and raises NodeLeftClicking for every click.
		/// </summary>
		protected virtual void MainGantt_VcNodeLeftClicking(object sender, VcNodeClickingEventArgs e)
        {
            UnassignedGantt?.ClearSelectNodeIds();
            if (IsShiftKeyPressed())
            {
                HandleShiftClickSelection(e.Node);
            }
            else
            {
                VcNode node = e.Node;
                node = MarkingReplicationActivities(node);

                MarkingNode(node);
            }
            VisibleRibbonPage(true);

            NodeLeftClicking?.Invoke(sender, e);
        }

        private static bool IsShiftKeyPressed()
        {
            return (ModifierKeys & Keys.Shift) == Keys.Shift;
        }

        /// <summary>
        /// The last selected node is the anchor. The range covers the visible resources whose
        /// DisplayOrder lies between the anchor's and the clicked node's resources, inclusive.
        /// Activities on those resources are sorted by StartTime and then Id, and the index span
        /// between the two endpoints is marked. So a range follows time order across rows, not row
        /// order.
        /// </summary>
        private void HandleShiftClickSelection(VcNode node)
        {

            var list = mainGantt.GetSelectNodes();
            // With nothing selected there is no anchor, and a shift-click marks nothing, not even
            // the clicked node.
            if (list.Count == 0) return;
            
            var startNode = list[list.Count - 1];
            Activity? startAct = GetActivity(startNode);
            Activity? endAct = GetActivity(node);

            if (startAct == null || endAct == null) return;

            var resources = Model.GetResourcesList();
            var startRes = Model.GetResource(startAct.ResourceCode);
            var endRes = Model.GetResource(endAct.ResourceCode);

            if (startRes == null || endRes == null) return;

            int minOrder = Math.Min(startRes.DisplayOrder, endRes.DisplayOrder);
            int maxOrder = Math.Max(startRes.DisplayOrder, endRes.DisplayOrder);

            var filteredResourceCodes = resources
                .Where(r => r.IsVisible && r.DisplayOrder >= minOrder && r.DisplayOrder <= maxOrder)
                .Select(r => r.ResourceCode)
                .ToHashSet();

            // Sorting by Id after StartTime gives activities with equal start times a fixed order,
            // so the span is repeatable.
            var allActivities = Model.Activities
                .Where(a => filteredResourceCodes.Contains(a.ResourceCode)) 
                .OrderBy(a => a.StartTime)
                .ThenBy(a => a.Id)
                .ToList();

            // 필터링된 활동들 중에서 시작/끝 인덱스 찾기
            int startIndex = allActivities.FindIndex(a => a.Id == startAct.Id);
            // Either index can be -1 when an endpoint's resource is hidden; no range is selected
            // then.
            int endIndex = allActivities.FindIndex(a => a.Id == endAct.Id);
            if (startIndex < 0 || endIndex < 0) return;

            // Example: anchor at index 5, click at index 2; after the swap indices 2 to 5 are
            // marked, whichever way the user clicked.
            if (startIndex > endIndex)
            {
                (startIndex, endIndex) = (endIndex, startIndex);
            }


            // The range replaces the old selection; the anchor is marked again because it is an
            // endpoint.
            mainGantt.ClearSelectNodeIds();
            for (int i = startIndex; i <= endIndex; i++)
            {
                var act = allActivities[i];

                var vcNode = mainGantt.GetNodeByID(act.Id);
                // Activities with no node in the main gantt are skipped without ending the loop.
                if (vcNode == null)
                {
                    continue;
                }
                MarkingNode(vcNode);
            }
        }

        /// <summary>
        /// Clears the main gantt's selection, marks the node, then shows its order gantt node and
        /// calls CheckedBorResource for it; unassigned nodes skip replica marking.
        /// </summary>
        protected virtual void UnassignedGantt_VcNodeLeftClicking(object sender, VcNodeClickingEventArgs e)
        {
            mainGantt.ClearSelectNodeIds();
            VcNode node = e.Node;

            MarkingNode(node);

            ShowOrderGanttNode(node);

            CheckedBorResource(node);

            VisibleRibbonPage(true);

            NodeLeftClicking?.Invoke(sender, e);
        }

        /// <summary>
        /// The order gantt node is matched by ID to the main gantt, and the mark and scroll happen
        /// there, so the selection lives in the main gantt.
        /// </summary>
        protected virtual void OrderGantt_VcNodeLeftClicking(object sender, VcNodeClickingEventArgs e)
        {
            mainGantt.ClearSelectNodeIds();
            var node = mainGantt.GetNodeByID(e.Node.ID);

            if (node == null) return;

            mainGantt.MarkingNode(node);

            if (!node.NodeRowInView())
                mainGantt.ScrollToNode(node, VcVerticalAlignment.vcVerticalAlignNotSpecified);
        }

        /// <summary>
        /// Moves from the last selected node. If there is no adjacent node, both selections stay as
        /// they are. The clear runs before the replica marking so that copies are added to an empty
        /// selection.
        /// </summary>
        protected virtual void MainGantt_ArrowKeyClick(object sender, GanttArrowDirection direction)
        {
            var tNode = mainGantt.GetLastSelectNode(); 
            var nNode = mainGantt.GetAdjacentNode(tNode, direction);
            if (nNode == null)
                return;

            UnassignedGantt?.ClearSelectNodeIds();
            mainGantt.ClearSelectNodeIds();

            nNode = MarkingReplicationActivities(nNode);

            MarkingNode(nNode);
            VisibleRibbonPage(true);
            NotifyCustomUISelectedNode(nNode);
        }

        /// <summary>
        /// Unlike the main gantt handler, this one starts from the first selected node and does no
        /// replica marking.
        /// </summary>
        protected virtual void UnassignedGantt_ArrowKeyClick(object sender, GanttArrowDirection direction)
        {
            if (UnassignedGantt == null)
                return;

            var node = UnassignedGantt.GetFirstSelectNode();
            var vcNode = UnassignedGantt.GetAdjacentNode(node, direction);
            if (vcNode == null)
                return;

            UnassignedGantt.ClearSelectNodeIds();
            mainGantt.ClearSelectNodeIds();

            MarkingNode(vcNode);
            ShowOrderGanttNode(vcNode);
            CheckedBorResource(vcNode);
            VisibleRibbonPage(true);
            NotifyCustomUISelectedNode(vcNode);
        }

        /// <summary>
        /// The anchor is the main gantt's last selected node. The step is taken in the order
        /// gantt's layout, and the result is matched by ID back to the main gantt for marking and
        /// scrolling.
        /// </summary>
        protected virtual void OrderGantt_ArrowKeyClick(object sender, GanttArrowDirection direction)
        {
            if (OrderGantt == null)
                return;

            var tNode = mainGantt.GetLastSelectNode();
            if (tNode == null)
                return;

            var oNode = OrderGantt.GetNodeByID(tNode.ID);
            var nNode = OrderGantt.GetAdjacentNode(oNode, direction);

            if (nNode == null)
                return;

            tNode = mainGantt.GetNodeByID(nNode.ID);
            if (tNode == null)
                return;

            mainGantt.ClearSelectNodeIds();
            mainGantt.MarkingNode(tNode);
            if (!tNode.NodeRowInView())
                mainGantt.ScrollToNode(tNode, VcVerticalAlignment.vcVerticalAlignNotSpecified);
        }

        protected virtual void NotifyCustomUISelectedNode(VcNode node)
        {
            // The activity can be null when the node has no matching activity; it is passed to the
            // panel unchanged.
            customUIGridPanel.ApplySelectedActivity(GetActivity(node));
        }
        #endregion Control Event Handler

        #region View Method
        /// <summary>
        /// Every view jump records the current position in the history unless a restore is in
        /// progress.
        /// </summary>
        protected virtual void MainGantt_ViewJumping(object sender, EventArgs e)
        {
            CaptureViewPosition();
        }

        protected GanttViewPosition GetCurrentViewPosition()
        {
            // The position is the shown chart's (the SyncGantt view), where the day buttons move.
            var (viewLeft, _) = SyncGanttView.GetCurrentViewDates();
            // Pairs that left date with the main gantt's vertical scroll, which the restore later
            // sets again.
            return new GanttViewPosition(viewLeft, mainGantt.GetVerticalScrollPosition());
        }

        protected void CaptureViewPosition()
        {
            // Replaying history moves the charts and may raise view jumps; without this guard each
            // step back would push a new entry.
            if (_restoringView) return;
            _viewHistory.Capture(GetCurrentViewPosition());
        }

        /// <summary>
        /// Clears both the back and forward entries.
        /// </summary>
        public void InvalidateViewHistory()
        {
            _viewHistory.Clear();
        }

        protected virtual bool MoveToPreviousViewPosition()
        {
            // Returns false without calling the history when there is nothing to go back to.
            if (_viewHistory.BackCount == 0)
                return false;

            return MoveToViewPosition(_viewHistory.TryGoBack);
        }

        protected virtual bool MoveToNextViewPosition()
        {
            if (_viewHistory.ForwardCount == 0)
                return false;

            return MoveToViewPosition(_viewHistory.TryGoForward);
        }

        // 현재 뷰 위치를 전달해 다음 위치를 가져온다. 순방향/역방향 본인이 선택
        private bool MoveToViewPosition(TryTakeViewPosition tryTakePosition)
        {
            // Without a position from the history nothing moves and the method returns false.
            if (!tryTakePosition(GetCurrentViewPosition(), out var position))
                return false;

            // The flag covers the whole move and is reset in finally, even if a move throws, so
            // later jumps are captured again.
            _restoringView = true;
            try
            {
                // All three charts move to the same left date, but the result counts only the
                // synced view's date change and the main gantt's scroll.
                var changed = SyncGanttView.MoveDate(position.LeftDate);
                OrderGantt?.MoveDate(position.LeftDate);
                UnassignedGantt?.MoveDate(position.LeftDate);
                var scrolled = mainGantt.ScrollToVerticalPosition(position.VerticalStart);
                return changed || scrolled;
            }
            finally
            {
                _restoringView = false;
            }
        }
        #endregion
        #region CommandCall
        protected virtual void MainGantt_ActivityEditMenuClick(object sender, ItemClickEventArgs e)
        {
            // Edits only the first selected node's activity, even when more nodes are selected.
            if (mainGantt.IsEmptySelectNodeIds())
                return;

            var node = mainGantt.GetFirstSelectNode();
            if (node == null) return;

            ExecuteCommand(new ActivityEditCommand(this, GetActivity(node)));
        }

        protected virtual void UnassignedGantt_ActivityEditMenuClick(object sender, ItemClickEventArgs e)
        {
            // `?? true` treats a missing unassigned gantt like an empty selection. The node is
            // then matched by ID to the main gantt, whose node supplies the activity.
            if (UnassignedGantt?.IsEmptySelectNodeIds() ?? true)
                return;

            var node = UnassignedGantt.GetFirstSelectNode();
            var vcNode = mainGantt.GetNodeByID(node?.ID);

            if (vcNode == null) return;

            ExecuteCommand(new ActivityEditCommand(this, GetActivity(vcNode)));
        }

        protected virtual void ActivityEditBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (mainGantt.IsEmptySelectNodeIds())
                return;

            var node = mainGantt.GetFirstSelectNode();
            if (node == null) return;

            ExecuteCommand(new ActivityEditCommand(this, GetActivity(node)));

        }

        protected virtual void MainGantt_ActivityUnassignedMenuClick(object sender, ItemClickEventArgs e)
        {
            ActivityUnassignedMenuClickEvent();
        }

        protected virtual void ActivityUnassignedBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ActivityUnassignedMenuClickEvent();
        }

        /// <summary>
        /// Nodes without an activity are dropped by OfType, so the command receives only resolvable
        /// activities.
        /// </summary>
        protected virtual void ActivityUnassignedMenuClickEvent()
        {
            if (mainGantt.IsEmptySelectNodeIds())
                return;

            ExecuteCommand(new ActivityUnassignedCommand(this, mainGantt.GetSelectNodes().Select(GetActivity).OfType<Activity>().ToList()));
        }

        protected virtual void MainGantt_ActivityDivisionMenuClick(object sender, ItemClickEventArgs e)
        {
            ActivityDivisionMenuClickEvent();
        }

        protected virtual void ActivityDivisionBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ActivityDivisionMenuClickEvent();
        }

        protected virtual void ActivityDivisionMenuClickEvent()
        {
            // Modify mode is switched on before the empty-selection check, so it turns on even
            // when nothing is selected.
            SetModifyMode(true);
            if (mainGantt.IsEmptySelectNodeIds())
                return;

            // The first selected activity alone picks the command. When read-only editing is
            // enabled and that activity is read-only, every selected activity goes to the
            // read-only division command.
            var nodes = mainGantt.GetSelectNodes();
            var act = GetActivity(nodes.First());
            if (SystemConfig.ReadOnlyActivityEditable && act != null && act.ReadOnly)
            {
                ExecuteCommand(new ReadOnlyActivityDivisionCommand(this, nodes.Select(GetActivity).OfType<Activity>().ToList()));
            }
            else
            {
                ExecuteCommand(new ActivityDivisionCommand(this, nodes.Select(GetActivity).OfType<Activity>().ToList()));
            }
        }

        /// <summary>
        /// Only the first activity is split. The suggested quantity is half the quantity when above
        /// 1, otherwise 1; for example, 10 gives 5. On OK a new activity with ID one above the
        /// model's maximum takes form.Quantities[0]. The code adds the new activity to the gantt
        /// and the model, updates the original and highlights their split group. The grid refreshes
        /// on cancel as well.
        /// </summary>
        public virtual bool ReadOnlyActivityDivision(List<Activity> activities)
        {
            var selectedActivity = activities.FirstOrDefault();
            if (selectedActivity == null)
            {
                TextExtender.ShowMessageBox("TryAgainAfterReSearchingMessage", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            var isSuccess = false;
            var quantity = selectedActivity.Quantity;
            var refQuantity = (decimal)1;
            if (quantity > 1)
            {
                refQuantity = quantity / 2;
            }
            using var form = NewQuantityDivisionForm(selectedActivity.ItemCode, new List<Activity>() { selectedActivity }, refQuantity);

            if (form.ShowDialog() == DialogResult.OK)
            {
                var activityId = Model.GetMaxActivityId() + 1;
                var divisionActivity = selectedActivity.DivisionReadOnlyActivity(activityId, form.Quantities[0]);
                string divisionGroupKey = AssignSplitGroupKey(selectedActivity, divisionActivity);

                MainGantt.AddNode(divisionActivity);
                MainGantt.EndLoading();

                MainGantt.UpdateNode(selectedActivity);

                Model.Activities.Add(divisionActivity);

                MainGantt.HighlightSplitSet(divisionGroupKey);
                MainGantt.Update();
                isSuccess = true;

            }
            RefreshGrid();
            return isSuccess;
        }

        /// <summary>
        /// Checks, in order, a non-empty list, a first activity that is not read-only, editable
        /// resources for all activities and a splittable first activity; any failure shows a
        /// message and returns false. Only the first activity is split; the second serves only to
        /// size the suggested quantity.
        /// </summary>
        public virtual bool ActivityDivision(List<Activity> activities)
        {
            if (activities == null || activities.Count == 0)
            {
                TextExtender.ShowMessageBox("SelectTwoActivityMessage", "Information", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            var activity = activities.First();
            if (activity.ReadOnly)
            {
                PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
                return false;
            }


            // OfType<string> drops null resource codes before the rights check, so an activity
            // without a resource does not block it.
            var resourceCodes = activities.Select(a => a.ResourceCode).OfType<string>().Distinct().ToArray();

            if (!Model.IsEditableResources(resourceCodes))
            {
                PopupInformationNotification("AccessRightMsg");
                return false;
            }


            if (!Model.IsSplittable(activity))
            {
                TextExtender.ShowMessageBox("UnableDivisionMessage", "UnableDivision", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            var isSuccess = false;
            var quantity = activity.Quantity;
            var refQuantity = (decimal)1;
            if (activities.Count > 1)
            {
                var secondProcessTime = activities[1].ProcessTime;
                var firstProcessTime = activity.ProcessTime;
                // Scales the suggestion by the second activity's share of the first's process
                // time. Example: quantity 100, process times 10 and 4, suggestion 40. If the
                // second is not shorter, or a value is not positive, the suggestion stays 1.
                if (decimal.Zero < firstProcessTime && decimal.Zero < quantity && secondProcessTime < firstProcessTime)
                {
                    refQuantity = quantity * (secondProcessTime / firstProcessTime);
                }
            }
            else if(quantity > 1)
            {
                refQuantity = quantity / 2;
            }

            using var form = NewQuantityDivisionForm(activity.ItemCode, new List<Activity>() { activity }, refQuantity);

            if (form.ShowDialog() == DialogResult.OK)
            {
                // The form's two quantities become the two parts of the split activity.
                DivisionNode(activity, form.Quantities[0], form.Quantities[1]);
                isSuccess = true;

            }
            RefreshGrid();
            return isSuccess;
        }

        /// <summary>
        /// Virtual, so a derived form can supply a different division dialog for both division
        /// paths.
        /// </summary>
        public virtual QuantityDivisionForm NewQuantityDivisionForm(string itemCode, List<Activity> activities, decimal refQuantity = 1)
        {
            return new QuantityDivisionForm(TextExtender, itemCode, activities, refQuantity);
        }

        protected virtual void MainGantt_ActivityQuantityMoveMenuClick(object sender, ItemClickEventArgs e)
        {
            ActivityQuantityMoveMenuClickEvent();
        }

        protected virtual void ActivityQuantityMoveBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ActivityQuantityMoveMenuClickEvent();
        }

        /// <summary>
        /// Needs at least two selected IDs: none shows NoSelectActivity, one shows
        /// SelectTwoActivityMessage. IDs the model cannot resolve are dropped afterwards, so the
        /// command can still get fewer than two activities.
        /// </summary>
        protected virtual void ActivityQuantityMoveMenuClickEvent()
        {

            List<string>? selectIds = mainGantt.GetSelectNodeIds();
            if (selectIds == null || selectIds.Count <= 0)
            {
                PopupInformationNotification("NoSelectActivity");
                return;
            }
            else if (selectIds.Count <= 1)
            {
                PopupInformationNotification("SelectTwoActivityMessage");
                return;
            }

            var selectedActivities = selectIds.Select(id => Model.GetActivityById(id)).OfType<Activity>().ToList();
            // A single read-only activity blocks the whole quantity move.
            if (selectedActivities.Any(a => a?.ReadOnly == true))
            {
                PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
            }
            else
            {
                ExecuteCommand(new QuantityMoveCommand(this, selectedActivities));
            }
        }
        #endregion
    }




}
