/*
 * Handles edits to activity nodes in the gantt charts. It checks a drag or resize before it
 * happens and can cancel it, applies the accepted move through commands, and parks activities in
 * the unassigned gantt. It also builds the custom chart's step curve and the highlight color maps,
 * turns the mouse wheel into zooming or group-by-group scrolling, and shows precedence links on
 * hover. VcNodeModifying stores _pressCtrlKey, which the later Modified handlers of both gantts
 * reuse. _unassignedActivityPair is set by CreateUnassignedNode, read by the deleting handlers and
 * SetUnassigned, and reset to default once used. _ItemClickedFlag limits each "not editable"
 * notice to one per mouse press.
 */
namespace SyncPlanLite;

using DevExpress.XtraEditors;
using ModifyType = NETRONIC.XGantt.VcModificationTypes;
using NETRONIC.XGantt;
using SmartGanttConfiguration.info;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.eventArgs;
using SyncPlanLite.view.form;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

public partial class SmartGanttForm : XtraUserControl
{
    /// <summary>
    /// Builds a step curve of summed guide values over time. Each matching activity adds its value
    /// at its start and subtracts it at its end, and a running total then follows the keys in time
    /// order. Example: A 08:00–12:00 with value 5 and B 10:00–14:00 with value 3 give deltas 08:+5,
    /// 10:+3, 12:−5, 14:−3, so the levels are 5, 8, 3, 0. It returns an empty dictionary when no
    /// plan guide or no target activity is found.
    /// </summary>
    private Dictionary<DateTime, decimal> GenerateChartDataWithOverlaps(Activity activity, string name)
    {
        // A guide whose operation code matches exactly wins over the "*" fallback below, and
        // FirstOrDefault takes the first match in list order.
        var planGuide = Model.PlanGuides.FindAll(a => a.OperationCode == activity.OperationCode && a.ItemValue == name).FirstOrDefault();
        if (planGuide == null) // find default
        {
            planGuide = Model.PlanGuides.FindAll(a => a.OperationCode == "*" && a.ItemValue == name).FirstOrDefault();
            if (planGuide == null)
            {
                return new Dictionary<DateTime, decimal>();
            }
        }

        // Read-only activities are left out, and the item attribute that is compared comes from
        // the guide's ItemAttr.
        List <Activity> targetActivities = Model.Activities.FindAll(a => a.Item.GetAttr(planGuide.ItemAttr) == planGuide.ItemValue && !a.ReadOnly);

        if (targetActivities == null || targetActivities.Count == 0)
        {
            return new Dictionary<DateTime, decimal>();
        }
        // The sorted dictionary makes the loop below walk timestamps in ascending order, and the
        // running sum depends on that order.
        var customChartTempDict = new SortedDictionary<DateTime, decimal>();
        foreach (var act in targetActivities)
        {
            decimal usedValue = GetCustomChartValue(act, planGuide);
            // Both keys start at zero so that activities sharing a timestamp add up in one entry.
            // An activity whose start equals its end adds nothing overall.
            if (!customChartTempDict.ContainsKey(act.StartTime))
            {
                customChartTempDict[act.StartTime] = 0;
            }
            if (!customChartTempDict.ContainsKey(act.EndTime))
            {
                customChartTempDict[act.EndTime] = 0;
            }
            customChartTempDict[act.StartTime] += usedValue;
            customChartTempDict[act.EndTime] -= usedValue;
        }
        // Each key holds the level that applies from that time until the next key. Every value is
        // added once and subtracted once, so the last level is always 0.
        var customChartDict = new Dictionary<DateTime, decimal>();
        decimal sum = 0;
        foreach (KeyValuePair<DateTime, decimal> kvp in customChartTempDict)
        {
            sum += kvp.Value;
            customChartDict[kvp.Key] = sum;
        }
        return customChartDict;
    }

    /// <summary>
    /// Returns the activity's contribution to the curve. It is 0 when the guide has no
    /// GuideFactorAttr, when its prefix is neither "bor" nor "mo", or when no bor matches the
    /// activity's routing code.
    /// </summary>
    private static decimal GetCustomChartValue(Activity act, PlanGuide planGuide)
    {
        if (string.IsNullOrEmpty(planGuide.GuideFactorAttr))
        {
            return 0;
        }

        decimal usedValue;
        switch (planGuide.GetPrefix())
        {
            case "bor":
                {
                    // Only the first bor whose RoutingCode equals the activity's RoutingCode is
                    // used.
                    var bor = act.Bors.FindAll(a => a.RoutingCode == act.RoutingCode).FirstOrDefault();
                    usedValue = bor == null ? 0 : bor.GetBorFactor(planGuide.GuideFactorAttr);
                }
                break;
            case "mo":
                {
                    usedValue = act.MfgOrderData.GetMoAttr(planGuide.GuideFactorAttr);
                }
                break;
            default:
                usedValue = 0;
                break;
        }

        return usedValue;
    }

    /// <summary>
    /// Does nothing while the highlight toggle is off. A non-empty code overrides the color combo's
    /// selection, and "None" turns highlighting off. When the criterion's ColorInfo names the
    /// Resource table, the value is read from the activity's resource, not from the activity. An
    /// entry in ColorInfos must match the code, because First throws when none does.
    /// </summary>
    protected virtual void UpdateHighlightColor(Activity activity, string code = "")
    {
        if (!highlightToggleSwitchItem.Checked) { return; }

        var highlightCriteria = "";
        if(code != null && code != "")
        {
            highlightCriteria = code;
        }
        else
        {
            highlightCriteria = colorCombo.EditValue?.ToString();
        }

        if (SystemConfig.Ribbon.HighlightBarButtonGroupVisible
            && highlightCriteria != "None")
        {
            var activityPropertyValue = FieldUtil.GetPropValue(activity, highlightCriteria)?.ToString();
            
            var tableName = SystemConfig.Ribbon.ColorInfos.First(i => i.Code == highlightCriteria).TableName;
            if (tableName == "Resource")
            {
                activityPropertyValue = FieldUtil.GetPropValue(Model.GetResource(activity.ResourceCode), highlightCriteria)?.ToString();
            }
            // A null property value leaves the current color maps as they are.
            if (activityPropertyValue != null)
            {
                HighlightNodeColor(tableName, highlightCriteria??"", activityPropertyValue, true);
            }
        }
    }

    /// <summary>
    /// Fills the property panel for the activity. It can be edited only when the form is editable,
    /// the activity's resource is editable and its approval status allows it. When setUpdated is
    /// true, IsUpdate is false while SetValue runs and true afterwards. When setUpdated is false,
    /// the flag is not touched.
    /// </summary>
    public virtual void SetActivityPropertyControl(Activity activity, bool setUpdated = true)
    {
        var editable = Model.IsEditableResource(activity.ResourceCode);
        var editableApprovalStatus = Model.IsApprovalStatus(activity.ApprovalStatus);
        var bors = Model.GetBorDictionary(activity);

        if (setUpdated)
        {
            activityProperty.IsUpdate = false;
        }

        var itemName = activity.ItemName ?? "";

        activityProperty.SetValue(activity, itemName, bors, _isEditable && editable && editableApprovalStatus);

        if (setUpdated)
        {
            activityProperty.IsUpdate = true;
        }
    }

    /// <summary>
    /// Compares the selected curves with the activity's curve names, ignoring order but counting
    /// duplicates. It returns false if either list is null.
    /// </summary>
    protected bool IsSameHumanChart(Activity activity)
    {
        var curveNames = GetHumanChartCurveNames(activity);

        if (_selectedCurves == null || curveNames == null)
        {
            return false;
        }

        return _selectedCurves.OrderBy(a => a).SequenceEqual(curveNames.OrderBy(a => a));
    }

    /// <summary>
    /// Colors nodes whose column value equals columnValue. The map names come from the column, e.g.
    /// "Status" gives "StatusHighlightColors" and "StatusHighlightPrepareColors". Nothing happens
    /// unless isMarked is true and both maps exist. Clearing both maps first leaves only one
    /// highlighted value at a time.
    /// </summary>
    public virtual void HighlightNodeColor(string tableName, string columnName, string columnValue, bool isMarked)
    {
        if (!isMarked)
        {
            return;
        }

        var colorMap = $"{columnName}HighlightColors";
        var perpareColorMap = $"{columnName}HighlightPrepareColors";

        VcMap colorVcMap = mainGantt.GetMap(colorMap, false);
        VcMap prepareColorVcMap = mainGantt.GetMap(perpareColorMap, false);

        if(colorVcMap == null || prepareColorVcMap == null)
        {
            return;
        }

        mainGantt.ClearMap(colorVcMap);
        mainGantt.ClearMap(prepareColorVcMap);

        // The Started layer uses the main map, and the Prepare and Teardown layers share the
        // prepare map. LightGray is passed as the color argument of each layer.
        mainGantt.SetLayerColorMap("Started", tableName, colorMap, columnName, Color.LightGray);
        mainGantt.SetLayerColorMap("Prepare", tableName, perpareColorMap, columnName, Color.LightGray);
        mainGantt.SetLayerColorMap("Teardown", tableName, perpareColorMap, columnName, Color.LightGray);

        var targetColor = Constants.DefaultColors[0];

        // The prepare map gets a much lighter tint of the same default color, so the setup and
        // teardown parts of a bar stay distinct from its main part.
        mainGantt.CreateEntryColor(colorVcMap, columnValue, targetColor);
        mainGantt.CreateEntryColor(prepareColorVcMap, columnValue, ControlPaint.LightLight(targetColor));

        // Applies the map changes made above to the chart.
        mainGantt.UpdateMapCollection();
    }

    /// <summary>
    /// Runs before a node edit takes effect. Each check that fails sets the return status to cancel
    /// and returns, and the checks run in a fixed order. The Ctrl state is stored first so the
    /// Modified handlers can use it later.
    /// </summary>
    protected virtual void MainGantt_VcNodeModifying(object sender, NodeModifyingEventArgs e)
    {
        _pressCtrlKey = e.PressCtrlKey;
        VcNode node = e.Node;
        var nodeActivity = GetActivity(node);
        if (nodeActivity == null) return;
        if (nodeActivity.ReadOnly)
        {
            // When read-only activities may be edited, every later check is skipped. The move is
            // then handled by ReadOnlyActivityMoveCommand in MainGantt_VcNodeModified.
            if (SystemConfig.ReadOnlyActivityEditable) { return; }
            PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
            {
                e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
                return;
            }
        }

        if (nodeActivity.IsLockedDuration(SystemConfig.UseParameterLockedDuration, Model.GetLockedDuration()))
        {
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
            return;
        }

        if (!IsActivityRightXResizeable(e))
        {
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
            return;
        }

        // Once an activity has progress above 0, any modification type that BaseGantt counts as
        // modifying is refused and traced.
        double progress = mainGantt.GetProgress(node);
        if (progress > 0 && BaseGantt.IsModifyingNode(e.ModificationType))
        {
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
            DebugUtil.TraceLog($"Activity ID {nodeActivity.Id}, Progress {progress}, Editable false");
            DebugUtil.TraceActivity($"Activity ID {nodeActivity.Id}, Progress {progress}, Editable false");
            return;
        }

        DateTime startTime = mainGantt.GetStartTime(node);

        // Users with full access right skip the resource, approval status and accessibility
        // checks.
        if (!Model.FullAccessRight)
        {
            if (!Model.IsEditableResource(nodeActivity.ResourceCode))
            {
                PopupInformationNotification("AccessRightMsg");
                e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;

                return;
            }
            if (!Model.IsApprovalStatus(nodeActivity.ApprovalStatus))
            {
                PopupInformationNotification("AccessRightMsg");
                e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;

                return;
            }

            var accessResult = GetAccessible(nodeActivity, startTime);
            if (accessResult.Key == DialogResult.Cancel)
            {
                e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
                return;
            }
            else if (accessResult.Key == DialogResult.Yes)
            {
                mainGantt.EditStartTime = accessResult.Value ?? DateTime.Now;
            }
        }

        var resourceCode = mainGantt.GetResourceCode(node);
        if (resourceCode == null)
        {
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
            return;
        }

        // A non-blank message means the activity can't be placed on this resource at this start
        // time, and it is shown to the user.
        var notAssignMessage = IsAssignable(nodeActivity, resourceCode, startTime);
        if (!string.IsNullOrWhiteSpace(notAssignMessage))
        {
            TextExtender.ShowErrorMessageBox(string.Empty, notAssignMessage, "NotAssignable");
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;

            return;
        }

        var resource = Model.GetResource(resourceCode);
        if (resource == null)
        {
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
            return;
        }

        // The node ID is converted to a long for the compatibility lookup, so node IDs must be
        // numeric strings.
        if (!Model.IsCompatible(Convert.ToInt64(node.ID), resource.ResourceCode))
        {
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
            TextExtender.ShowMessageBox("NotAssignedResource", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, false);
            return;
        }

        // For a resource outside the planning scope the user must confirm. Only Cancel aborts, and
        // any other dialog result lets the move go on.
        if (!resource.InScope)
        {
            DialogResult result;
            using (var f = new MessageForm("계획대상이 아닌 설비이므로 할당이 불가능합니다. 그래도 할당하시겠습니까?", MessageForm.Question, "이동", "취소"))
            {
                result = f.ShowDialog();
            }
            if (result == DialogResult.Cancel)
            {
                e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
                return;
            }
        }

        // The edit dialog opens only when the config asks for it for this modification type and
        // the node touches neither neighbor. Touching means its prepare start equals the previous
        // activity's end, or its end equals the next activity's prepare start.
        if (BaseGantt.IsShowEditForm(UserConfig.Gantt, e.ModificationType))
        {
            var prevNodeActivity = Model.GetActivityById(nodeActivity.PrevActivityId);
            var nextNodeActivity = Model.GetActivityById(nodeActivity.NextActivityId);

            //draging
            if (!(prevNodeActivity != null && mainGantt.GetPrepareStartTime(node) == prevNodeActivity.EndTime) &&
                (!(nextNodeActivity != null && MainGantt.GetEndTime(node) == nextNodeActivity.PrepareStartTime)))
            {
                if (!ShowNodeEditDialog(node, _pressCtrlKey, false, false, true))
                {
                    e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
                }
            }
        }
        // Configured event actions run at this point even when the edit dialog has set the status
        // to cancel.
        ExecuteEventActions(SystemConfig.EventActions.NodeModifyActions, e, nodeActivity, resource);
    }

    /// <summary>
    /// Right-edge resizing is allowed only when the configuration permits it, and every other
    /// modification type passes.
    /// </summary>
    protected virtual bool IsActivityRightXResizeable(NodeModifyingEventArgs e)
    {
        return (e.ModificationType != ModifyType.vcModificationResizeRight)
                    || SystemConfig.ActivityRightXResize.IsResizeable;
    }

    /// <summary>
    /// Applies an accepted node edit. A Shift drag first merges the activities it lands inside into
    /// the campaign, or splits the campaign when the activity lands outside it. Read-only moves use
    /// their own command and skip the rest. Otherwise the node is clamped to the scenario start,
    /// the move command runs, and the grid and detail charts are refreshed.
    /// </summary>
    protected virtual void MainGantt_VcNodeModified(object sender, NodeModifiedEventArgs e)
    {
        SetModifyMode(true);

        VcNode node = e.Node;
        var nodeActivity = GetActivity(node);
        if (nodeActivity == null) return;

        if (e.PressShiftKey)
        {
            var curStartTime = mainGantt.GetStartTime(node);
            var insideAct = Model.GetCampaignInsideActivities(nodeActivity, curStartTime);
            if (insideAct != null && insideAct.Count > 0) //내부에 다른 활동이 있는지 체크 -> 긴급투입
            {
                CampaignMerge(insideAct, nodeActivity);
            }
            if (Model.IsCampaignOutside(nodeActivity, curStartTime))
            {
                CampaignDivision(nodeActivity);
            }
        }

        if (SystemConfig.ReadOnlyActivityEditable && nodeActivity.ReadOnly)
        {
            ExecuteCommand(new ReadOnlyActivityMoveCommand(this, nodeActivity, _pressCtrlKey));

            return;
        }

        DateTime planStartTime = Model.ActiveScenario.StartTime;
        // Clamps a node dragged before the scenario start. With a start of 08:00 and a converted
        // prepare time of 30 minutes, prepare start becomes 08:00 and start becomes 08:30.
        if (mainGantt.GetPrepareStartTime(node).CompareTo(planStartTime) < 0)
        {
            mainGantt.SetPrepareStartTime(node, planStartTime);
            mainGantt.SetStartTime(node, planStartTime.AddMinutes(nodeActivity.GetConvertPrepareTime()));
        }

        if (AutoFixedOnEdit)
        {
            mainGantt.SetIsFixed(node, true);
        }

        if (e.IsEditStartTime)
        {
            mainGantt.SetStartTime(node, mainGantt.EditStartTime ?? DateTime.Now);
        }

		// Uses the Ctrl state captured in MainGantt_VcNodeModifying, which can differ from the key
		// state at drop time.
		ExecuteCommand(new ActivityMoveCommand(this, GetActivity(node), _pressCtrlKey));
        
        if (SystemConfig.SaveUserEdits) { nodeActivity.SetEdited("Move"); }

        RefreshGrid(true);

        // The node is looked up again by ID after the grid refresh so that the order gantt and the
        // detail chart use the chart's current node.
        var currentNode = mainGantt.GetNodeByID(node.ID);
        ShowOrderGanttNode(currentNode);

        if (mainGantt.GetResourceCode(currentNode) == "unassigned") { return; }
        //드래그 후 상세차트 갱신
        RecalcDetailChartData(currentNode);
    }

    public bool IsVisibleChart()
    {
        return invChartBtn.Checked || humanChartBtn.Checked || histogramBtn.Checked || subResourceChartBtn.Checked || customChartBtn.Checked;
    }

    /// <summary>
    /// Only the first checked chart is recalculated, in this order: inventory, human, histogram,
    /// sub-resource, custom. _loadingDetailChartData stays true while the recalculation runs.
    /// </summary>
    protected virtual void RecalcDetailChartData(VcNode node)
    {
        if (!IsVisibleChart())
        {
            return;
        }
        _loadingDetailChartData = true;
        if (invChartBtn.Checked)
        {
            Model.RecalcInventoryTrends();
            DrawInventoryChartCurve();
        }
        else if (humanChartBtn.Checked)
        {
            RecalcHumanResource(node);
        }
        else if (histogramBtn.Checked)
        {
            RecalcHistogram(node);
        }
        else if (subResourceChartBtn.Checked)
        {
            RecalcSubResourceUsage(node);
        }
        else if (customChartBtn.Checked)
        {
            DrawCustomChart(GetActivity(node));                
        }

        _loadingDetailChartData = false;
    }

    /// <summary>
    /// Ctrl with the wheel cancels scrolling and zooms the time scale instead, wheel up zooming in.
    /// A plain vertical wheel moves one group at a time.
    /// </summary>
    protected virtual void Gantt_VcComponentScrolling(object sender, VcComponentScrollingEventArgs e)
    {
        if (ModifierKeys == Keys.Control)
        {
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;

            if (e.ScrollAction == VcScrollAction.vcScrollMouseWheelSlidingUp)
            {
                ZoomInTimeScale();
            }
            else if (e.ScrollAction == VcScrollAction.vcScrollMouseWheelSlidingDown)
            {
                ZoomOutTimeScale();
            }
        }
        else if (e.ScrollOrientation == VcScrollOrientation.vcScrollOrientationVertical)
        {
            if (e.ScrollAction == VcScrollAction.vcScrollMouseWheelSlidingUp
                || e.ScrollAction == VcScrollAction.vcScrollMouseWheelSlidingDown)
            {
                SetGroupScroll(e);
            }
        }
    }

    /// <summary>
    /// Replaces default wheel scrolling with a jump to the neighboring shown group. The group is
    /// found at x 0, just below the graphics height. Wheel up moves to the next index and wheel
    /// down to the previous one, with both ends held: with 5 groups at index 4, wheel up stays at
    /// 4. The cancel is set first, so no scrolling happens at all when no group is found there.
    /// </summary>
    protected void SetGroupScroll(VcComponentScrollingEventArgs e)
    {
        e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;

        object x = null;
        VcObjectType y = VcObjectType.vcObjectNode;

        var graphicsHeight = mainGantt.GetHeight(VcComponentType.vcComponentGraphics);
        var identifyHeight = graphicsHeight + 2; // 차트부분일 경우르 위해서

        mainGantt.IdentifyObjectAt(0, identifyHeight, ref x, ref y);

        var group = x as VcGroup;

        if (group != null)
        {
            var groupCollection = mainGantt.GroupCollection;

            groupCollection.SelectGroups(VcGroupSelectionType.vcGroupSelectionTypeShown);

            var groups = new List<VcGroup>();

            foreach (VcGroup g in groupCollection)
            {
                groups.Add(g);
            }
            var targetGroupIndex = groups.FindIndex(g => g.Name == group.Name);
            if (e.ScrollAction == VcScrollAction.vcScrollMouseWheelSlidingUp)
            {
                targetGroupIndex = (groups.Count - 1 > targetGroupIndex) ? targetGroupIndex + 1 : targetGroupIndex;
            }
            else if (e.ScrollAction == VcScrollAction.vcScrollMouseWheelSlidingDown)
            {
                targetGroupIndex = (targetGroupIndex > 0) ? targetGroupIndex - 1 : targetGroupIndex;
            }

            mainGantt.ScrollToGroupLine(groups.ElementAt(targetGroupIndex), VcVerticalAlignment.vcVerticalAlignmentCenter);
        }
    }

    protected virtual void MainGantt_MouseMove(object sender, MouseEventArgs e)
    {
        // A left-button drag shows at most one notice per press while the chart is in monitoring
        // mode or not editable. Releasing all buttons resets the flag.
        if (Model.Loaded() && e.Button == MouseButtons.Left && !_ItemClickedFlag)
        {
            if (MonitoringMode)
            {
                _ItemClickedFlag = true;
                PopupInformationNotification("MonitoringModeNotEditing");
            }
            else if (!_isEditable)
            {
                _ItemClickedFlag = true;
                PopupInformationNotification("NotEditableMsg");
            }
        }
        if (e.Button == MouseButtons.None)
        {
            _ItemClickedFlag = false;
        }

        // In "mouseover" precedence mode, hovering a node shows its links and hovering anything
        // else hides them. Updates are suspended around the change so it is drawn once.
        if(UserConfig.Gantt.PrecedenceShowMethod == "mouseover")
        {
            var screenPoint = new Point(e.X, e.Y);
            object item = null; VcObjectType type = VcObjectType.vcObjectBackground;

            mainGantt.IdentifyObjectAt(screenPoint.X, screenPoint.Y, ref item, ref type);

            mainGantt.SuspendUpdate(true);
            if (type == VcObjectType.vcObjectNode && item is VcNode node)
            {
                mainGantt.UpdatePrecedence(node);
            }
            else
            {
                mainGantt.HidePrecedences();
            }
            mainGantt.SuspendUpdate(false);
        }
    }

    /// <summary>
    /// Same one-notice-per-press rule as MainGantt_MouseMove, but only for a left drag while
    /// pointer mode is checked.
    /// </summary>
    protected void CheckMovePointerMode(MouseEventArgs e)
    {
        if (Model.Loaded() && e.Button == MouseButtons.Left && pointerModeBtn.Checked && !_ItemClickedFlag)
        {
            _ItemClickedFlag = true;
            PopupInformationNotification("NotEditableMsg");
        }
        if (e.Button == MouseButtons.None)
        {
            _ItemClickedFlag = false;
        }
    }

    protected virtual void UnassignedGantt_MouseMove(object sender, MouseEventArgs e)
    {
        CheckMovePointerMode(e);
    }
    /// <summary>
    /// Interaction modes not listed here fall through without a change.
    /// </summary>
    protected virtual void Gantt_VcInteractionModeChanging(object sender, VcInteractionModeChangingEventArgs e)
    {
        switch (e.NewInteractionMode)
        {
            case VcInteractionMode.vcInteractionModePointer:
                SetPointerMode();
                break;
            case VcInteractionMode.vcInteractionModePan:
                SetPanningMode();
                break;
            case VcInteractionMode.vcInteractionModeBox:
                SetBoxMode();
                break;
            case VcInteractionMode.vcInteractionModeLink:
                SetLinkMode();
                break;
            case VcInteractionMode.vcInteractionModeNode:
                SetNodeMode();
                break;
        }
    }

    /// <summary>
    /// With no pending unassigned activity, the node's incoming and outgoing precedence links are
    /// removed and the deletion proceeds. With a pending, flagged activity whose ID matches the
    /// node, the deletion is cancelled and the activity is moved to the unassigned gantt instead.
    /// </summary>
    protected virtual void MainGantt_VcNodeDeleting(object sender, VcNodeDeletingEventArgs e)
    {
        SetModifyMode(true);

        var node = e.Node;
        var activity = _unassignedActivityPair.Key;
        if (activity == null)
        {
            RemovePrecedenceList(e.Node.IncomingLinks);
            RemovePrecedenceList(e.Node.OutgoingLinks);
            return;
        }

        if (_unassignedActivityPair.Value)
        {
            if (node.ID == activity.Id.ToString())
            {
                SetActivityColorMap(mainGantt, colorCombo.EditValue.ToString());
                e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;

                SetUnassigned(node);
                RefreshGrid(true);
            }
        }
    }
    /// <summary>
    /// Moves the pending activity out of the main gantt and into the unassigned gantt as a fixed
    /// node, then clears the pending pair. It does nothing when there is no unassigned gantt or no
    /// pending activity.
    /// </summary>
    public virtual void SetUnassigned(VcNode node)
    {
        if(UnassignedGantt == null)
        {
            return;
        }
        var activity = _unassignedActivityPair.Key;
        if (activity == null) { return; }

        activity.ResourceCode = "unassigned";
        activity.DivisionCode = "unassigned";
        RefreshNode(mainGantt, activity, true);

        activity.ResourceCode = "unassigned";
        activity.SetFixed(true);
        RefreshNode(UnassignedGantt, activity, false);

        SetUnassignedGanttHeight();

        _unassignedActivityPair = default;
    }

    /// <summary>
    /// Marks the activity as pending with a true flag, which both deleting handlers need before
    /// they accept a deletion. An unknown node ID leaves the pending pair unchanged.
    /// </summary>
    public virtual void CreateUnassignedNode(VcNode node)
    {
        var activity = Model.GetActivityById(node.ID);
        if (activity == null)
        {
            return;
        }

        activity.ResourceCode = "unassigned";
        activity.CheckUnassignedActivitySize(UserConfig.UnassignedSize);

        // The pending pair is set even when there is no unassigned gantt to add the node to.
        UnassignedGantt?.AddNode(activity);
        UnassignedGantt?.EndLoading();

        _unassignedActivityPair = new KeyValuePair<Activity, bool>(activity, true);
    }

    /// <summary>
    /// Same as the node overload, but it takes the activity directly, so no ID lookup can fail.
    /// </summary>
    public virtual void CreateUnassignedNode(Activity activity)
    {
        activity.ResourceCode = "unassigned";
        activity.CheckUnassignedActivitySize(UserConfig.UnassignedSize);
        UnassignedGantt?.AddNode(activity);
        UnassignedGantt?.EndLoading();

        _unassignedActivityPair = new KeyValuePair<Activity, bool>(activity, true);
    }

    /// <summary>
    /// A false flag, including the default empty pair, cancels the deletion and asks the user to
    /// click-move again. When the pending activity differs from the node being deleted, that node's
    /// deletion is cancelled and the pending activity's node is deleted instead. In every branch
    /// the selection is cleared.
    /// </summary>
    protected virtual void UnassignedGantt_VcNodeDeleting(object sender, VcNodeDeletingEventArgs e)
    {
        DebugUtil.TraceMethod();

        SetModifyMode(true);

        if (!_unassignedActivityPair.Value)
        {
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;
            PopupInformationNotification("ClickMoveActivityTryAgain");
        }
        else if (_unassignedActivityPair.Key != null &&
            _unassignedActivityPair.Key.Id.ToString() != e.Node.ID)
        {
            e.ReturnStatus = VcReturnStatus.vcReturnStatusCancel;

            UnassignedGantt?.DeleteNode(_unassignedActivityPair.Key.Id.ToString());

            _unassignedActivityPair = default;
        }
        else
        {
            _unassignedActivityPair = default;
        }

        UnassignedGantt?.ClearSelectNodeIds(true);
    }

    /// <summary>
    /// Refreshes all nodes, the unassigned gantt height and the grid after any node deletion.
    /// </summary>
    protected virtual void Gantt_VcNodeDeleted(object sender, VcNodeDeletedEventArgs e)
    {
        DebugUtil.TraceMethod();

        RefreshNodes(true, true);

        SetUnassignedGanttHeight();
        RefreshGrid(true);
    }

    /// <summary>
    /// Updates the activity with the Ctrl state saved during the last Modifying event. It then
    /// reads the prepare end and teardown start from the main gantt's node before redrawing the
    /// node there.
    /// </summary>
    protected virtual void UnassignedGantt_VcNodeModified(object sender, VcNodeModifiedEventArgs e)
    {
        SetUnassignedGanttHeight();

        var node = e.Node;
        UpdateActivity(node, _pressCtrlKey);

        var activity = GetActivity(node);
        if (activity == null) return;

        activity.PrepareEndTime = mainGantt.GetPrepareEndTime(node);
        activity.TeardownStartTime = mainGantt.GetTeardownStartTime(node);
        RefreshNode(mainGantt, activity);
        RefreshGrid(activity);

        node = mainGantt.GetNodeByID(node.ID);
        ShowOrderGanttNode(node);
    }
}
