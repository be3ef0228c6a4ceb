/*
 * Applies edits to an activity's resource, times, fixed flags, quantity and product version, then
 * asks the session's model to recalculate durations, sequences and placement. Every update method
 * reads the model and configuration through IPlanSession, sets Updated, and passes the activity to
 * model methods such as AddChartRecalcTargetDatas, RecalcDuration and AdjustTimes. UpdateByValues
 * and UpdateReSizeRightXActivityByValues share the IsModifiedEndTime and FixedEndTime flags.
 * ModifiedEndTime reads them before the new values are written, and both methods clear them at the
 * end, so they last for one update only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text; 
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;
using SyncPlanLite.ports;

namespace SyncPlanLite.entity
{
    public partial class Activity : PersistableObject, IEquatable<Activity>
    {
        /// <summary>
        /// Moves a read-only activity to another resource and window, collapsing prepare and
        /// teardown to zero length at the start and end. SetFixed and Updated run before the
        /// resource lookup, so they stick even when the code is unknown and the method returns
        /// early.
        /// </summary>
        public void UpdateReadOnlyActivityByValues(IPlanSession session,
                                                   string newResourceCode, DateTime newStart, DateTime newEnd,
                                                   bool isFixed)
        {
            SetFixed(isFixed);
            Updated = true;
            var newResource = session.Model.GetResource(newResourceCode);
            if (newResource == null)
            {
                return;
            }
            var model = session.Model;
            // Called here with the old placement and again at the end with the new one.
            model.AddChartRecalcTargetDatas(this);

            var planStartTime = GetPlanStartTime(session);
            // True when newEnd lies after the plan's start day; the window is then anchored to end
            // at that midnight instead of using newStart and newEnd.
            var isUnloadedTime = planStartTime.CompareTo(newEnd) < 0;

            // StartTime minus EndTime is negative for a normal activity. For a 2-hour activity
            // this gives -7200, so the start becomes planStart minus 2 hours and the end becomes
            // planStart.
            var durationSeconds = (StartTime - EndTime).TotalSeconds;
            var startTime = isUnloadedTime ? planStartTime.AddSeconds(durationSeconds) : newStart;
            var endTime = isUnloadedTime ? planStartTime : newEnd;
            ResourceCode = newResource.ResourceCode;
            DivisionCode = newResource.DivisionCode;
            PrepareStartTime = startTime;
            PrepareEndTime = startTime;
            StartTime = startTime;
            EndTime = endTime;
            TeardownStartTime = endTime;
            TeardownEndTime = endTime;

            model.AddChartRecalcTargetDatas(this);
        }

        /// <summary>
        /// Truncates the active scenario's start to local midnight of the same day, e.g. a scenario
        /// starting at 08:30 yields 00:00 of that day.
        /// </summary>
        private static DateTime GetPlanStartTime(IPlanSession session)
        {
            var scenarioStartTime = session.Model.ActiveScenario.StartTime;
            return new DateTime(scenarioStartTime.Year,
                                scenarioStartTime.Month,
                                scenarioStartTime.Day,
                                0,
                                0,
                                0,
                                DateTimeKind.Local);
        }

        /// <summary>
        /// Same as UpdateReadOnlyActivityByValues, but the end and teardown always take
        /// teardownEnd. Only the start follows the plan-start rule, using the duration from the
        /// current fields before they are overwritten.
        /// </summary>
        public void UpdateReSizeRightXReadOnlyByValues(IPlanSession session,
                                                       string newResourceCode, DateTime newStart, DateTime newEnd,
                                                       DateTime teardownEnd, bool isFixed)
        {
            SetFixed(isFixed);
            Updated = true;
            var newResource = session.Model.GetResource(newResourceCode);
            if (newResource == null)
            {
                return;
            }
            var model = session.Model;
            model.AddChartRecalcTargetDatas(this);

            var planStartTime = GetPlanStartTime(session);
            
            var startTime = planStartTime.CompareTo(newEnd) < 0 ?
               planStartTime.AddSeconds((StartTime - EndTime).TotalSeconds) :
               newStart;
            ResourceCode = newResource.ResourceCode;
            DivisionCode = newResource.DivisionCode;
            PrepareStartTime = startTime;
            PrepareEndTime = startTime;
            StartTime = startTime;
            EndTime = teardownEnd;
            TeardownStartTime = teardownEnd;
            TeardownEndTime = teardownEnd;

            model.AddChartRecalcTargetDatas(this);
        }

        
        public virtual void UpdateByValues(IPlanSession session, bool pressTheCtrl,
            Resource newResource, DateTime prepareStart, DateTime newStart, DateTime newEnd, DateTime teardownEnd,
            bool isFixed, string description, string oldResourceCode, DateTime oldStartTime)
        {
            // 手動調整時間防呆 - 出口檢查
            var respectFixedStartOnPush = session.Model.RespectFixedStartOnPush;
            var lockFixedStartActivity = session.Model.LockFixedStartActivity;
            // When both settings are on and the activity is anchored at a fixed start, a change of
            // resource or start time only shows a notice and leaves everything unchanged. A change
            // limited to the end or other values still goes through.
            if (respectFixedStartOnPush && lockFixedStartActivity && IsFixedStartAnchored())
            {
                // 攔截拖曳或編輯
                if (newResource.ResourceCode != oldResourceCode || newStart != oldStartTime)
                {
                    session.Notifications.Information("FixedStartLockedMsg");
                    return; // 不作任何更新
                }
            }

            var model = session.Model;
            model.AddChartRecalcTargetDatas(this);

            // Must run before EndTime is overwritten, because it compares newEnd against the
            // current EndTime.
            ModifiedEndTime(session, newEnd);
            SetFixed(isFixed);
            // Activities still marked Added keep that state instead of being flagged as updated.
            if (Added == false) Updated = true;
            ResourceCode = newResource.ResourceCode;
            DivisionCode = newResource.DivisionCode;
            PrepareStartTime = prepareStart;
            StartTime = newStart;
            if (!IsFixedEndTime())
            {
                EndTime = newEnd;
            }

            TeardownEndTime = teardownEnd;

            MfgOrderData.SetDescription(description);

            SetSkillCode();
            model.UpdateValidResourceCnt(this);
            // An activity assigned from "unassigned" with no resource count takes the target
            // resource's Quantity as its count.
            if (ResourceCode != "unassigned" && oldResourceCode == "unassigned" && ResourceCnt <= 0)
            {
                SetResourceCnt(newResource.Quantity);
            }
            if (ResourceCode != null && ResourceCode != "unassigned")
            {
                model.RefreshSequences(ResourceCode);
            }
            // The second argument tells RecalcDuration whether the resource changed.
            model.RecalcDuration(this, ResourceCode != oldResourceCode, false);
            
            // The old resource also needs its sequences and histogram refreshed once the activity
            // has left it.
            if (oldResourceCode != null && ResourceCode != oldResourceCode)
            {
                model.RefreshSequences(oldResourceCode);
                model.AddHistogramRecalcTargetDatas(oldResourceCode);
            }
            var moveEarlier = oldStartTime.CompareTo(StartTime) > 0;
            // True when the Ctrl state matches the user's "move alone" setting. AdjustTimes then
            // receives it as its flag for not clearing precedences.
            var disableClearPrecedences = session.UserConfig.Gantt.IsMoveAloneByPressTheCtrl == pressTheCtrl;
            if (ResourceCode != null && ResourceCode != "unassigned")
            {
                // On first assignment, fixing the start follows the user's setting. An already
                // anchored activity moved in time has its FixStartTime moved to the new prepare
                // start.
                if (oldResourceCode == "unassigned")
                {
                    if (respectFixedStartOnPush)
                    {
                        ApplyFixStartTime = session.UserConfig.Gantt.AssignActivityFixStartTime;
                        if (ApplyFixStartTime) FixStartTime = PrepareStartTime;
                        AutoFixOnFixStartTime(session.AutoFixedOnFixStartTime);
                    }
                }
                else
                {
                    if (respectFixedStartOnPush && IsFixedStartAnchored() && oldStartTime != StartTime)
                    {
                        FixStartTime = PrepareStartTime;
                    }
                }
                model.AdjustTimes(this, moveEarlier, disableClearPrecedences);
            }
            model.SetDelay(true, true);
            // Unassigned activities are always fixed with ApplyFixStartTime on.
            if (ResourceCode == "unassigned")
            {
                SetFixed(true);
                ApplyFixStartTime = true;
            }
            else if (!respectFixedStartOnPush && oldResourceCode == "unassigned")
            {
                ApplyFixStartTime = session.UserConfig.Gantt.AssignActivityFixStartTime;
                AutoFixOnFixStartTime(session.AutoFixedOnFixStartTime);
            }

            if (session.SystemConfig.UseReplicationActivity && (ResourceCnt > 1))
            {
                model.RefreshReplicationActivities(this);
            }

            // Clears the flags that ModifiedEndTime and the right-resize path set, so the next
            // update starts without them.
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
        /// Runs only when the end really moves and a right-resize marked the end as modified. It
        /// snaps the current EndTime to the resource's working calendar, then derives the quantity
        /// from the StartTime–EndTime window using the configured rounding.
        /// </summary>
        private void ModifiedEndTime(IPlanSession session, DateTime newEnd)
        {
            if (newEnd != EndTime && IsModifiedEndTime)
            {
                var modifiedEndTimeConfig = session.SystemConfig.ActivityFixedEndTime;
                var model = session.Model;
                var resource = session.Model.GetResource(ResourceCode);
                if (resource != null)
                {
                    var calcEdnTime = resource.CalcEndTime(EndTime, SptType.Process);
                    if (calcEdnTime != EndTime)
                    {
                        EndTime = calcEdnTime;
                    }
                }
                var quantity = model.GetActivityQuantityByDateTime(this, StartTime, EndTime,
                                                                   modifiedEndTimeConfig.RoundingMode,
                                                                   modifiedEndTimeConfig.Digit);
                SetQuantity(quantity);
                FixedEndTime = session.ActivityFixedEndTime;
            }
        }

        /// <summary>
        /// Resizes the activity by dragging its right edge to teardownEndTime. It returns false
        /// without any change when the feature is disabled, otherwise true.
        /// </summary>
        public virtual bool UpdateReSizeRightXActivityByValues(IPlanSession session, DateTime teardownEndTime)
        {
            var rightResizeConfig = session.SystemConfig.ActivityRightXResize;
            var model = session.Model;
            if (!rightResizeConfig.ActivityEnabled)
            {
                return false;
            }
            // An empty FixMode defaults to "S" before the duration path can append "D".
            if (string.IsNullOrEmpty(FixMode))
            {
                FixMode = "S";
            }

            IsModifiedEndTime = true;
            FixedEndTime = session.ActivityFixedEndTime;
            if (session.AutoFixedOnEdit && !IsFixed)
            {
                SetFixed(true);
            }
            EndTime = teardownEndTime;
            Resource? resource = null;
            var canResizeByDuration = false;
            // Duration mode applies only to a fixed, assigned activity whose new end lies after
            // its start and whose resource exists. Otherwise the quantity is recomputed from the
            // window instead.
            if (rightResizeConfig.QuantityMode == SmartGanttConfiguration.system.RightResizeQuantityModeCriteria.Duration
                && GetIsFixed()
                && ResourceCode != "unassigned"
                && teardownEndTime > StartTime)
            {
                resource = model.GetResource(ResourceCode);
                canResizeByDuration = resource != null;
            }

            if (canResizeByDuration)
            {
                if (!FixMode.Contains('D'))
                {
                    FixMode += "D";
                }

                // Working time on the resource between start and the new end, minus teardown,
                // floored at zero.
                var availableDuration = resource.GetDuration(StartTime, teardownEndTime)
                                        - GetConvertTeardownTime();
                if (availableDuration < 0)
                {
                    availableDuration = 0;
                }

                decimal newProcessTime = GetDurationResourceCnt(Convert.ToDecimal(availableDuration));
                // Capacity factors in (0, 1] stretch the process time, e.g. 120 with a factor of
                // 0.5 becomes 240. Factors outside that range are ignored.
                if (resource.CapaFactor > decimal.Zero && resource.CapaFactor <= decimal.One)
                {
                    newProcessTime /= resource.CapaFactor;
                }

                ProcessTime = newProcessTime;
            } 
            else
            {
                var originQuantity = Quantity;
                var newQuantity = model.GetActivityQuantityByDateTime(this, StartTime, teardownEndTime,
                                                                  rightResizeConfig.RoundingMode,
                                                                  rightResizeConfig.Digit);
                SetQuantity(newQuantity);
                // Keeps the process time in step with the ratio of the old quantity to the new
                // one.
                ScaleProcessTimeForQuantityChange(originQuantity, newQuantity);
            }

            Updated = true;
            model.RecalcDuration(this, false, false);
            // Passes true so AdjustTimes does not clear precedences, unlike UpdateByValues where
            // this depends on Ctrl.
            model.AdjustTimes(this, false, true);
                IsModifiedEndTime = false;
                FixedEndTime = false;

            return true;
        }

        /// <summary>
        /// The order matters: siblings copy this activity's RoutingVer, which
        /// UpdateOwnProductVersion sets first.
        /// </summary>
        public void UpdateProductVersions(Activity activity, IPlanSession session)
        {
            // 先更新目标工序自身的产品版本信息
            UpdateOwnProductVersion(activity, session);
            
            // 同时更新与目标工序相同工单的其他工序
            UpdateSiblingProductVersions(activity, session);
        }

        public void UpdateOwnProductVersion(Activity activity, IPlanSession session)
        {
            var model = session.Model;
            
            // 更新目标工序自身的产品版本信息
            MfgOrderData.UpdateProductVersion(activity);
            // Takes the routing version from the source activity passed in, and applies it to this
            // activity together with its BORs.
            RoutingVer = model.GetRoutingVer(activity);
            UpdateBors(this, model);
            Updated = true;
        }

        /// <summary>
        /// Siblings are activities with the same MoCode, excluding this one and any with
        /// OperationStatus 9. Each one is also recalculated and re-placed, which
        /// UpdateOwnProductVersion does not do for this activity.
        /// </summary>
        public void UpdateSiblingProductVersions(Activity activity, IPlanSession session)
        {
            var model = session.Model;
            
            // 查找所有相同工单的其他工序
            var sameMoActivities = model.Activities.FindAll(a => a.MoCode == MoCode && a.Id != Id && a.OperationStatus != 9);
            
            // 获取当前工序的产品版本信息作为基础
            string newRoutingVer = RoutingVer;
            
            foreach (var sameMoActivity in sameMoActivities)
            {
                // 更新产品版本信息
                sameMoActivity.RoutingVer = newRoutingVer;
                sameMoActivity.MfgOrderData.UpdateProductVersion(activity);
                
                // 更新BOR信息
                UpdateBors(sameMoActivity, model);
                
                sameMoActivity.Updated = true;
                model.RecalcDuration(sameMoActivity, false, false);
                model.AdjustTimes(sameMoActivity, false, true);
            }
        }

    }
}
