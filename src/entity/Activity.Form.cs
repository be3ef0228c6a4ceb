/*
 * Writes edits made on the chart back into an Activity. Each path reads times, resource and fixed
 * flag from a VcNode through form.MainGantt, writes them into the activity's fields, and then has
 * form.Model recompute durations, sequences and dependent times from the new values. UpdateByNode
 * handles a drag and hands a right-edge resize to UpdateReSizeRightXActivity. Read-only activities
 * take their own path, which clamps them at midnight of the active scenario's start date. Paste
 * chooses cut-and-paste or copy-and-paste from the Cut and IsCopied flags, and places the activity
 * relative to the selected activity or the selected resource group.
 */
using NETRONIC.XGantt;
using SmartGanttConfiguration.system;
using SyncPlanLite.viewmodel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyncPlanLite.entity
{
    // The members of Activity that work on a chart node (VcNode) and on SmartGanttForm: the
    // drag, resize and paste paths of the NETRONIC chart. The same edits through IPlanSession are
    // in 002_SyncPlanLite/src/entity/Activity.Edit.cs, the other part of this class.
    public partial class Activity
    {
        /// <summary>
        /// An unassigned activity is looked up on the unassigned chart when that chart exists.
        /// Otherwise, and for every assigned activity, the node is found on the main chart by the
        /// same Id.
        /// </summary>
        public VcNode GetNode(SmartGanttForm smartGanttForm)
        {
            if (IsUnassigned() && smartGanttForm.UnassignedGantt != null)
            {
                return smartGanttForm.UnassignedGantt.GetNodeByID(Id);
            }
            else
            {
                return smartGanttForm.MainGantt.GetNodeByID(Id);
            }
        }

        /// <summary>
        /// Gives prepare and teardown zero length: both prepare times equal the start and both
        /// teardown times equal the end. The times and resource change only when the node's
        /// resource code resolves to a model resource, but the fixed flag and Updated are set
        /// either way.
        /// </summary>
        public void UpdateReadOnlyActivity(VcNode node, SmartGanttForm form)
        {
            SetFixed(form.MainGantt.GetIsFixed(node));
            Updated = true;
            Resource resource = form.Model.GetResource(form.MainGantt.GetResourceCode(node));
            if (resource != null)
            {
                DateTime startTime = GetReadOnlyActivityStartTime(node, form);
                DateTime endTime = GetReadOnlyActivityEndTime(node, form);

                ResourceCode = resource.ResourceCode;
                DivisionCode = resource.DivisionCode;
                PrepareStartTime = startTime;
                PrepareEndTime = startTime;
                StartTime = startTime;
                EndTime = endTime;
                TeardownStartTime = endTime;
                TeardownEndTime = endTime;
            }
        }

        /// <summary>
        /// When the node ends after plan-start midnight, the start is moved so that the activity
        /// ends at that midnight and keeps its current length. StartTime - EndTime is negative, so
        /// a 2-hour activity with plan-start midnight M gets a start of M minus 2 hours. Otherwise
        /// the node's own start is used.
        /// </summary>
        private DateTime GetReadOnlyActivityStartTime(VcNode node, SmartGanttForm form)
        {
            if (IsAfterPlanStartTime(node, form))
            {
                DateTime planStartTime = GetPlanStartTime(form);
                return planStartTime.AddSeconds((StartTime - EndTime).TotalSeconds);
            }
            {
                return form.MainGantt.GetStartTime(node);
            }
        }

        /// <summary>
        /// Pairs with the start time above: the end is plan-start midnight when the node ends after
        /// it, and the node's end otherwise.
        /// </summary>
        private static DateTime GetReadOnlyActivityEndTime(VcNode node, SmartGanttForm form)
        {
            return IsAfterPlanStartTime(node, form)
                ? GetPlanStartTime(form)
                : form.MainGantt.GetEndTime(node);
        }

        /// <summary>
        /// The comparison is strict, so a node that ends exactly at midnight counts as not after
        /// the plan start.
        /// </summary>
        private static bool IsAfterPlanStartTime(VcNode node, SmartGanttForm form)
        {
            DateTime planStartTime = GetPlanStartTime(form);
            DateTime endTime = form.MainGantt.GetEndTime(node);

            return planStartTime.CompareTo(endTime) < 0;
        }

        /// <summary>
        /// Keeps only the date of the scenario start. A start at 08:30 becomes 00:00 on the same
        /// day, with Kind Local.
        /// </summary>
        private static DateTime GetPlanStartTime(SmartGanttForm form)
        {
            DateTime planTime = form.Model.ActiveScenario.StartTime;
            return new DateTime(planTime.Year, planTime.Month, planTime.Day, 0, 0, 0, DateTimeKind.Local);
        }

        /// <summary>
        /// Works like UpdateReadOnlyActivity, but the end comes from the node's teardown end, which
        /// is the resized right edge. EndTime and both teardown times take that value, so teardown
        /// has zero length.
        /// </summary>
        public void UpdateReSizeRightXReadOnlyActivity(VcNode node, SmartGanttForm form)
        {
            SetFixed(form.MainGantt.GetIsFixed(node));
            Updated = true;
            Resource resource = form.Model.GetResource(form.MainGantt.GetResourceCode(node));
            if (resource != null)
            {
                DateTime startTime = GetReadOnlyActivityStartTime(node, form);
                DateTime teardownEndTime = form.MainGantt.GetTeardownEndTime(node);

                ResourceCode = resource.ResourceCode;
                DivisionCode = resource.DivisionCode;
                PrepareStartTime = startTime;
                PrepareEndTime = startTime;
                StartTime = startTime;
                EndTime = teardownEndTime;
                TeardownStartTime = teardownEndTime;
                TeardownEndTime = teardownEndTime;
            }
        }

        /// <summary>
        /// oldResourceCode and oldStartTime hold the placement before the drag. They decide whether
        /// the move counts as a placement change, whether the old resource's sequences must be
        /// refreshed, and the direction that is passed to AdjustTimes.
        /// </summary>
        public virtual void UpdateByNode(SmartGanttForm form, VcNode node, bool pressTheCtrl, Resource newResource, string oldResourceCode, DateTime oldStartTime)
        {
            // A right-edge resize is its own flow and returns early, skipping the lock check and
            // placement logic below.
            if (form.MainGantt.IsResizeRightX)
            {
                UpdateReSizeRightXActivity(node, form);
                return;
            }
            bool isChangedPlacement = newResource.ResourceCode != oldResourceCode ||
                                     form.MainGantt.GetStartTime(node) != oldStartTime;
            // A change of resource or start can be refused for a locked fixed-start activity. In
            // that case the method returns after the notification, before any field is written.
            if (RejectLockedFixedStartMove(
                    form.Model.RespectFixedStartOnPush,
                    form.Model.LockFixedStartActivity,
                    isChangedPlacement))
            {
                form.PopupInformationNotification("FixedStartLockedMsg");
                return;
            }
            form.Model.AddChartRecalcTargetDatas(this);

            // This must run before EndTime is overwritten from the node below, because it compares
            // the node's end with the current EndTime.
            ModifiedEndTime(form, node);
            SetFixed(form.MainGantt.GetIsFixed(node));

            // Only activities that are not flagged Added are marked Updated.
            if (Added == false)
            {
                Updated = true;
            }
            ResourceCode = newResource.ResourceCode;
            DivisionCode = newResource.DivisionCode;
            PrepareStartTime = form.MainGantt.GetPrepareStartTime(node);
            StartTime = form.MainGantt.GetStartTime(node);
            // A fixed end time keeps the activity's own EndTime instead of the dragged one.
            if (!IsFixedEndTime())
            {
                EndTime = form.MainGantt.GetEndTime(node);
            }
            TeardownEndTime = form.MainGantt.GetTeardownEndTime(node);
            Description = form.MainGantt.GetDescription(node);
            SetSkillCode();

            form.Model.UpdateValidResourceCnt(this);

            // On first assignment from the unassigned pool, an activity with no resource count
            // takes the new resource's Quantity.
            if (ResourceCode != "unassigned" && oldResourceCode == "unassigned" && ResourceCnt <= 0)
            {
                SetResourceCnt(newResource.Quantity);
            }
            if (ResourceCode != null && ResourceCode != "unassigned")
            {
                form.Model.RefreshSequences(ResourceCode);
            }

            form.Model.RecalcDuration(this, ResourceCode != oldResourceCode);

            // The old resource has lost this activity, so its sequences and histogram are
            // recalculated too.
            if (oldResourceCode != null && ResourceCode != oldResourceCode)
            {
                form.Model.RefreshSequences(oldResourceCode);
                form.Model.AddHistogramRecalcTargetDatas(oldResourceCode);
            }

            // up is true when the activity moved earlier. actionFlag is true when the Ctrl state
            // matches the setting: with IsMoveAloneByPressTheCtrl true and Ctrl held it is true,
            // and with the setting false and Ctrl not held it is also true.
            bool up = oldStartTime.CompareTo(StartTime) > 0;
            bool actionFlag = form.UserConfig.Gantt.IsMoveAloneByPressTheCtrl == pressTheCtrl;
            if (ResourceCode != null && ResourceCode != "unassigned")
            {
                if (oldResourceCode == "unassigned")
                {
                    // With RespectFixedStartOnPush, a newly assigned activity takes the configured
                    // fix-start choice and anchors FixStartTime at its prepare start. An activity
                    // that was already assigned and anchored re-anchors there when its start
                    // moved.
                    if (form.Model.RespectFixedStartOnPush)
                    {
                        ApplyFixStartTime = form.UserConfig.Gantt.AssignActivityFixStartTime;
                        if (ApplyFixStartTime)
                        {
                            FixStartTime = PrepareStartTime;
                        }

                        AutoFixOnFixStartTime(form.AutoFixedOnFixStartTime);
                    }
                }
                else if (form.Model.RespectFixedStartOnPush && IsFixedStartAnchored() && oldStartTime != StartTime)
                {
                    FixStartTime = PrepareStartTime;
                }

                form.Model.AdjustTimes(this, up, actionFlag);
            }

            form.Model.SetDelay(true, true);

            // Moving back to unassigned fixes the activity and its start time. Assigning from
            // unassigned without RespectFixedStartOnPush applies the fix-start setting here,
            // because the branch above was skipped.
            if (ResourceCode == "unassigned")
            {
                SetFixed(true);
                ApplyFixStartTime = true;
            }
            else if (!form.Model.RespectFixedStartOnPush && oldResourceCode == "unassigned")
            {
                ApplyFixStartTime = form.UserConfig.Gantt.AssignActivityFixStartTime;
                AutoFixOnFixStartTime(form.AutoFixedOnFixStartTime);
            }

            if (form.SystemConfig.UseReplicationActivity && ResourceCnt > 1)
            {
                form.Model.RefreshReplicationActivities(this);
            }

            // The end-time flags that ModifiedEndTime may set last for this one edit and are
            // cleared before returning.
            if (IsModifiedEndTime)
            {
                IsModifiedEndTime = false;
            }

            if (FixedEndTime)
            {
                FixedEndTime = false;
            }
        }

        /// <summary>
        /// Modifieds the end time.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="node">The node.</param>
        private void ModifiedEndTime(SmartGanttForm form, VcNode node)
        {
            // Acts only when the drag changed the end and the end had already been modified. The
            // end is then passed through the resource's CalcEndTime, and the quantity is
            // recomputed over the start-to-end span with the fixed-end-time rounding mode and
            // digits.
            if (form.MainGantt.GetEndTime(node) != EndTime)
            {
                if (IsModifiedEndTime)
                {
                    ActivityFixedEndTimeConfiguration config = form.SystemConfig.ActivityFixedEndTime;
                    GanttModel model = form.Model;
                    Resource resource = form.Model.GetResource(ResourceCode);

                    if (resource != null)
                    {
                        DateTime calcEndTime = resource.CalcEndTime(EndTime, SptType.Process);
                        if (calcEndTime != EndTime)
                        {
                            EndTime = calcEndTime;
                        }
                    }

                    decimal quantity = model.GetActivityQuantityByDateTime(this, StartTime, EndTime, config.RoundingMode, config.Digit);

                    SetQuantity(quantity);

                    FixedEndTime = form.ActivityFixedEndTime;
                }
            }
        }

        /// <summary>
        /// A right-edge resize turns the new length into either ProcessTime or Quantity. When
        /// ActivityEnabled is off, the node is redrawn from the activity and nothing else changes.
        /// </summary>
        public virtual void UpdateReSizeRightXActivity(VcNode node, SmartGanttForm form)
        {
            ActivityRightXResizeConfiguration config = form.SystemConfig.ActivityRightXResize;
            GanttModel model = form.Model;

            // 작업물 길이에 따라 Activity.Quantity 계산을 비활성화
            if (config.ActivityEnabled == false)
            {
                form.MainGantt.UpdateNode(this);    // 원복
                return;
            }

            // An empty FixMode defaults to "S", so the "D" appended below gives "SD".
            if (string.IsNullOrEmpty(this.FixMode))
            {
                this.FixMode = "S";
            }
            IsModifiedEndTime = true;
            FixedEndTime = form.ActivityFixedEndTime;  // 사용자가 수정한 경우 FIX.
            DateTime endTime = form.MainGantt.GetTeardownEndTime(node);
            if (form.AutoFixedOnEdit && form.MainGantt.GetIsFixed(node) && !IsFixed)
            {
                SetFixed(true);
            }
            EndTime = endTime;

            Resource? resource = null;
            bool isFixedDuration = false;
            // Capacity mode applies only to a fixed, assigned activity whose new end is after its
            // start and whose resource exists. Every other case falls through to the quantity
            // branch.
            if (config.QuantityMode == RightResizeQuantityModeCriteria.ByScheduleResourceCapacity)
            {
                if (GetIsFixed() && ResourceCode != "unassigned" && endTime > StartTime)
                {
                    resource = model.GetResource(ResourceCode);
                    isFixedDuration = resource != null;
                }
            }

            if (isFixedDuration)
            {
                if (!FixMode.Contains('D'))
                {
                    FixMode += "D";
                }
                // The resource's duration over the new span, minus the teardown time, becomes the
                // processing length. It is clamped at zero when the teardown is longer than the
                // span.
                double duration = resource.GetDuration(StartTime, endTime) - GetConvertTeardownTime();
                if (duration < 0)
                {
                    duration = 0;
                }
                decimal eachResourceDuration = GetDurationResourceCnt(Convert.ToDecimal(duration));
                // Capacity factors outside (0, 1] leave the value undivided. If
                // GetDurationResourceCnt returns 8 and CapaFactor is 0.5, ProcessTime becomes 16.
                if (resource.CapaFactor > 0m && resource.CapaFactor <= 1m)
                {
                    eachResourceDuration /= resource.CapaFactor;
                }
                ProcessTime = eachResourceDuration;
            }
            else
            {
                // The old quantity is kept so that ProcessTime can be scaled from the old quantity
                // to the new one.
                decimal oldQuantity = Quantity;
                decimal quantity = model.GetActivityQuantityByDateTime(this, StartTime, endTime, config.RoundingMode, config.Digit);

                SetQuantity(quantity);
                ScaleProcessTimeForQuantityChange(oldQuantity, quantity);
            }

            // After the recalculation and redraw, the resize flag and the end-time flags are
            // reset, so the next drag takes the normal UpdateByNode path.
            Updated = true;
            model.RecalcDuration(this);
            model.AdjustTimes(this, false, true);
            form.RefreshNodes(true, true);
            form.MainGantt.SetIsResizeRightX(false);
            IsModifiedEndTime = false;
            FixedEndTime = false;  // 마지막 기간 수정본을 보존했으면 false로 초기화해줌.
        }

        /// <summary>
        /// Cut takes precedence over IsCopied. With neither flag set, nothing happens.
        /// </summary>
        public void Paste(SmartGanttForm form, Activity selectedActivity)
        {
            if (Cut)
            {
                CutAndPaste(form, selectedActivity);
                return;
            }

            if (IsCopied)
            {
                CopyAndPaste(form, selectedActivity);
            }
        }

        private void CopyAndPaste(SmartGanttForm form, Activity selectedActivity)
        {
            // The copy is a new activity made by DivisionActivity with the full Quantity. Its node
            // is created before it is placed.
            form.SetModifyMode(true);
            Activity division = form.DivisionActivity(this, Quantity);
            division.SetMoQuantityUpdated(true);
            division.SetIsFixed(form.SystemConfig.ActivityCopyAndPaste);
            if (form.SystemConfig.UseReplicationActivity && division.ResourceCnt > 1)
            {
                form.Model.AddNewReplicationActivities(division, division.ResourceCnt);
            }
            form.CreatedNode(division);

            VcGroupCollection? groupCollection = form.MainGantt.GetSelectedGroupCollection();
            // When a resource group is selected, or the target is a different activity, the copy
            // is placed through CutAndPaste. Only pasting onto this same activity continues below.
            if (groupCollection != null && groupCollection.Count > 0 || !selectedActivity.Equals(this))
            {
                division.CutAndPaste(form, selectedActivity);
                return;
            }

            bool resourceChanged = ResourceCode != selectedActivity.ResourceCode;
            ResourceCode = selectedActivity.ResourceCode;

            // When the copy is pasted onto its own source, it is placed before or after that
            // source as set by InsertBefore.
            division.SetPasteStartTime(form, selectedActivity);

            if (form.SystemConfig.SaveUserEdits)
            {
                division.SetEdited("Copy Paste");
            }

            // CopyAndPaste is a new activity on this resource - reset and recompute duration
            form.Model.RecalcDuration(division, resourceChanged);

            form.Model.RefreshSequences(ResourceCode, true);
            form.Model.AdjustTimes(division, false, true);
            form.RefreshNodes(true, true);
        }

        private void CutAndPaste(SmartGanttForm form, Activity selectedActivity)
        {
            // AutoFixedOnEdit fixes the pasted activity before the copy-and-paste fixed setting is
            // applied.
            if (form.AutoFixedOnEdit)
            {
                ApplyFixed(true);
            }
            SetIsFixed(form.SystemConfig.ActivityCopyAndPaste);
            if (IsUnassigned())
            {
                form.UnassignedGantt?.DeleteNode(Id.ToString());
            }

            // Clearing Cut and the clipboard makes the paste single-use, so a second paste does
            // nothing until something new is cut or copied.
            if (Cut)
            {
                Cut = false;
                form.ClipBoard.Clear();
            }

            Updated = true;

            bool resourceChanged = false;
            bool isNewAssignment = false;
            // A selected resource group takes priority: the activity moves to that resource at the
            // scenario start time. If the group name is not a resource, only isNewAssignment is
            // set.
            VcGroupCollection? groupCollection = form.MainGantt.GetSelectedGroupCollection();
            if (groupCollection != null && groupCollection.Count > 0)
            {
                VcGroup group = groupCollection.FirstGroup();
                Resource resource = form.Model.GetResource(group.Name);
                if (resource != null)
                {
                    string resourceCode = resource.ResourceCode;
                    resourceChanged = ResourceCode != resourceCode;
                    ResourceCode = resourceCode;
                    StartTime = form.Model.ActiveScenario.StartTime;
                }

                isNewAssignment = true;
            }
            else
            {
                // Pasting onto an unassigned activity first creates an unassigned node for this
                // one.
                if (selectedActivity.IsUnassigned())
                {
                    form.CreateUnassignedNode(this);
                }
                resourceChanged = ResourceCode != selectedActivity.ResourceCode;
                ResourceCode = selectedActivity.ResourceCode;
                SetPasteStartTime(form, selectedActivity);
            }

            if (form.SystemConfig.SaveUserEdits)
            {
                SetEdited("Cut Paste");
            }

            form.Model.RecalcDuration(this, resourceChanged, false);
            form.Model.RefreshSequences(ResourceCode, isNewAssignment);
            form.Model.AdjustTimes(this, false, true);
            form.RefreshNodes(true, true);
        }

        /// <summary>
        /// With InsertBefore, this activity takes the selected activity's prepare start, and the
        /// selected one is pushed a minute later so that it sorts after. Otherwise the start is the
        /// selected activity's teardown end, unless the next activity starts at or before that end.
        /// For example, with a teardown end of 10:00, a next start at 09:50 gives 09:49, and a next
        /// start at 10:30 gives 10:00.
        /// </summary>
        private void SetPasteStartTime(SmartGanttForm form, Activity selectedActivity)
        {
            if (form.SystemConfig.ActivityCopyAndPaste.InsertBefore)
            {
                StartTime = selectedActivity.PrepareStartTime;
                selectedActivity.PrepareStartTime = selectedActivity.PrepareStartTime.AddMinutes(1);
            }
            else
            {
                Activity nextActivity = form.Model.GetActivityById(selectedActivity.NextActivityId);
                if (nextActivity != null)
                {
                    if (nextActivity.StartTime.CompareTo(selectedActivity.TeardownEndTime) <= 0)
                    {
                        StartTime = nextActivity.StartTime.AddMinutes(-1);
                    }
                    else
                    {
                        StartTime = selectedActivity.TeardownEndTime;
                    }
                }
                else
                {
                    StartTime = selectedActivity.TeardownEndTime;
                }
            }
        }

        // The chart's paste path takes the same product-version rules as the session's edits.
        public void UpdateProductVersions(Activity activity, SmartGanttForm form) => UpdateProductVersions(activity, form.Session);

        /// <summary>
        /// Like the overload above, these pass form.Session to the session overloads.
        /// </summary>
        public void UpdateOwnProductVersion(Activity activity, SmartGanttForm form) => UpdateOwnProductVersion(activity, form.Session);

        public void UpdateSiblingProductVersions(Activity activity, SmartGanttForm form) => UpdateSiblingProductVersions(activity, form.Session);
    }
}
