using SmartGanttConfiguration.system;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        #region Method

        #region Procedure

        /// <summary>
        /// Returns the earliest time from which this activity fits within the resource quantity,
        /// given the earlier activities already running on the same resource. If it does not fit,
        /// it retries from the first teardown end among those activities.
        /// </summary>
        private DateTime GetInsideMaxTime(Activity activity, int resourceQuantity, DateTime prevEndTime)
        {
            IEnumerable<Activity> insideActList = GetInsideActivitiesExceptActivity(activity, prevEndTime);

            int actCnt = insideActList.Count();
            int usedQuantity = insideActList.Select(a => a.ResourceCnt).Sum();

            // Fits when the sum of parallel resource counts plus this activity's own count stays
            // within the resource quantity; otherwise it keeps searching.
            if (usedQuantity + activity.ResourceCnt <= resourceQuantity)
            {
                return prevEndTime;
            }

            int remainQuantity = resourceQuantity - usedQuantity - activity.ResourceCnt;
            bool existActivityInFollowingTimePeriod = insideActList.FirstOrDefault(a => a.PrepareStartTime > activity.PrepareStartTime && a.NextActivityId != activity.Id) != null;

            // Recursion moves forward only to the earliest teardown end, which is strictly after
            // prevEndTime because the filter excludes activities ending exactly at that time. Each
            // step therefore drops at least one overlapping activity.
            if (actCnt < 0 || !existActivityInFollowingTimePeriod && remainQuantity < 0)
            {
                return GetInsideMaxTime(activity, resourceQuantity, insideActList.Min(a => a.TeardownEndTime));
            }

            return prevEndTime;
        }

        /// <summary>
        /// Earlier activities on the same resource that are running at the given time, excluding
        /// ones that end exactly then. For replicated activities only the origin is counted, so a
        /// quantity is not counted twice.
        /// </summary>
        private IEnumerable<Activity> GetInsideActivitiesExceptActivity(Activity activity, DateTime date)
        {
            return GetPrevActivities(activity).Where(a =>
                 TimePeriodUtil.HasInside(a.PrepareStartTime, a.TeardownEndTime, date)
                && a.TeardownEndTime != date
                && a.ResourceCode == activity.ResourceCode
                && a.Id != activity.Id
                && (!a.IsReplicationActivity() || a.OriginId == a.Id)
            );
        }

        /// <summary>
        /// Pushes each accessible follower so it starts no earlier than both this activity's end
        /// and its own predecessor's teardown end, whichever is later.
        /// </summary>
        private void AdjustFollowingActivityTime(Activity activity, Activity selectedActivity, bool moveEarlier = false, bool isMoveAlone = false)
        {
            List<Activity> followingActivities = GetFollowingActivities(activity).Where(a => a.IsAccessible || FullAccessRight).ToList();
            DateTime currentTime = activity.EndTime;

            for (int i = 0, cnt = followingActivities.Count; i < cnt; i++)
            {
                Activity act = followingActivities.ElementAt(i);
                if (!IsEditableResource(act.ResourceCode)) {
                	continue;
                }

                Activity prevActivity = GetPrevActivity(act);
                if (prevActivity != null)
                {
                    currentTime = prevActivity.TeardownEndTime.CompareTo(activity.EndTime) >= 0 ? prevActivity.TeardownEndTime : activity.EndTime;
                }

                CheckTimeAdjusted(selectedActivity, moveEarlier, isMoveAlone, act, currentTime);
            }
        }

        /// <summary>
        /// Follow-up cascade: it stops when it reaches the activity the user moved, which prevents
        /// looping back through it. Sequences are refreshed only when other activities on the
        /// resource may have shifted too.
        /// </summary>
        private void CheckTimeAdjusted(Activity selectedActivity, bool moveEarlier, bool isMoveAlone, Activity act, DateTime currentTime)
        {
            if (AdjustActivityTime(act, currentTime, moveEarlier, true))
            {
                DebugUtil.TraceActivity("AdjustFollowingActivityTime activity ID = {activity.Id}, nextActivity ID = {act.Id}");
                DebugUtil.TraceLog("AdjustFollowingActivityTime activity ID = {activity.Id}, nextActivity ID = {act.Id}");
                if (act.Id == selectedActivity.Id)
                {
                    return;
                }
                if (!isMoveAlone)
                {
                    RefreshSequences(act.ResourceCode, false);
                }
                AdjustNextActivityTime(act, selectedActivity, true, true);
                if (act.FollowingActivities.Count > 0)
                {
                    AdjustFollowingActivityTime(act, selectedActivity, moveEarlier, isMoveAlone);
                }
            }
        }

        #endregion

        #region Function

        /// <summary>
        /// Re-times one activity and reports whether anything changed; true also means the caller
        /// should cascade. Unassigned activities always return true without being changed.
        /// </summary>
        private bool AdjustActivityTime(Activity activity, DateTime est, bool moveEarlier = false, bool isFollowing = false)
        {
            if (activity.ResourceCode == "unassigned") {
                return true;
            }

            // Snapshot taken before any change, used later to tell whether anything was modified.
            Activity oldActivity = (Activity)activity.Clone();
            bool anchored = RespectFixedStartOnPush && activity.IsFixedStartAnchored();
            DateTime oldPrepareStart = activity.PrepareStartTime;
            double oldSetupTime = GetSetupTime(activity);

            if (activity.IsModifiedResourceCnt()) {
                activity.PrepareTime = activity.GetPrepareTime();
                activity.TeardownTime = activity.GetTeardownTime();
            }

            Resource resource = GetResource(activity.ResourceCode);

            if (!activity.IsFixedDuration())
            {
                decimal processTime = activity.GetProcessTime(TactTimeRoundingMode, CalculateProcessTimeUseQuantity);
                if (resource != null && (resource.CapaFactor > 0M && resource.CapaFactor <= 1M)) {
                    processTime = processTime / resource.CapaFactor;
                }
                activity.ProcessTime = processTime;
            }

            activity.SetSetupTime(oldSetupTime);
            // An anchored activity keeps its start even when it is pushed.
            activity.PrepareStartTime = anchored
                ? oldPrepareStart
                : GetStartTime(activity, activity.PrepareStartTime, moveEarlier);

            // Only the directly edited activity (not a follower) is re-placed behind its
            // predecessor and past fixed-start obstacles; followers keep the est passed in by the
            // caller.
            if (!isFollowing && resource != null)
            {
                est = anchored ? oldPrepareStart : GetPrevEndTime(activity);

                activity.StartTime = est;
                DateTime prepareStartTime;
                if (anchored) {
                    prepareStartTime = est;
                } else {
                    DateTime minAllowedStart = MinAllowedStart(GetPrevActivity(activity));

                    prepareStartTime = SkipFixedStartObstacles(
                        activity,
                        GetPrepareStartTime(activity, est, moveEarlier),
                        minAllowedStart
                    );
                }
                activity.PrepareStartTime = prepareStartTime;
                DateTime prepareEndTime = resource.CalcEndTime(prepareStartTime, activity.GetConvertPrepareTime(), SptType.Prepare, activity.SptModel);

                activity.PrepareEndTime = prepareEndTime;
                activity.StartTime = prepareEndTime;
            }

            // A period that spans a break is recalculated even when nothing else changed, so break
            // time gets skipped.
            bool isSetUpPeriodIncludingBreakTime = false;
            if (resource != null)
            {
                isSetUpPeriodIncludingBreakTime = resource.GetActiveNonWorkingIntervals()
                                                          .Exists(b => TimePeriodUtil.HasInside(activity.PrepareStartTime, activity.TeardownEndTime, b.StartTime));
            }
            if (!isSetUpPeriodIncludingBreakTime && !activity.IsModified(oldActivity)) {
                return false;
            }

            DebugUtil.TraceActivity($"AdjustActivityTime ID = {activity.Id}, ResourceCode = {activity.ResourceCode}, ItemCode = {activity.ItemCode}, est = {est.ToString("yyyy-MM-dd HH:mm")}, isFollowing = {isFollowing}, prepareStart = {activity.PrepareStartTime.ToString("yyyy-MM-dd HH:mm")}, Start = {activity.StartTime.ToString("yyyy-MM-dd HH:mm")}");
            DebugUtil.TraceLog($"AdjustActivityTime ID = {activity.Id}, ResourceCode = {activity.ResourceCode}, ItemCode = {activity.ItemCode}");
            RecalcDuration(activity, false, anchored);

            bool isModified = activity.IsModified(oldActivity) || activity.Updated;
            if (isModified) {
                activity.Updated = true;
            }
            // Replica activities carry the same schedule when more than one unit of the resource
            // is used.
            if (useReplicationActivity && activity.ResourceCnt > 1)
            {
                RefreshReplicationActivities(activity);
            }

            return isModified;
        }

        public virtual void UpdateValidResourceCnt(Activity activity)
        {
            if (activity == null) {
                return;
            }

            Resource resource = GetResource(activity.ResourceCode);
            if (resource == null) {
                return;
            }

            // Clamps the resource count down to the resource's quantity; it is never raised.
            if (resource.Quantity < activity.ResourceCnt) {
                activity.SetResourceCnt(resource.Quantity);
            }
            DebugUtil.TraceActivity($"valid resourceCnt {activity.ResourceCnt}");
            DebugUtil.TraceLog($"valid resourceCnt {activity.ResourceCnt}");
        }

        public virtual void CheckViolation(Activity activity)
        {
            if (activity == null || IgnoreTaskRelation)
            {
                return;
            }
            if (useReplicationActivity && activity.IsReplicationActivity())
            {
                return;
            }

            if (activity.ResourceCode == "unassigned")
            {
                activity.IsViolation = false;
                return;
            }

            // Only the first precedence where this activity comes first is checked.
            Precedence precedence = GetPrecedences(p => p.PrecedingActivityId == activity.Id).FirstOrDefault();
            if (precedence == null)
            {
                return;
            }

            Activity followingActivity = GetActivityById(precedence.FollowingActivityId);
            if (followingActivity == null)
            {
                return;
            }

            double leadTime = GetLeadTime(followingActivity, false);

            bool isViolation = false;
            // Any nonzero lead time on the follower marks both the activity and the precedence as
            // violated; replicas take the same flag.
            if (leadTime != 0)
            {
                isViolation = true;
            }

            activity.IsViolation = isViolation;
            precedence.IsViolation = isViolation;
            if (useReplicationActivity && activity.ReplicationActivities.Count > 0)
            {
                foreach (var act in GetActivitiesByIds(activity.ReplicationActivities))
                {
                    act.IsViolation = isViolation;
                }
            }
        }

        public virtual void RecalcDuration(Activity activity, bool resourceChange, bool keepStartTime = false)
        {
            if (activity == null)
            {
                return;
            }

            DebugUtil.TraceActivity($"RecalcDuration {activity.Id})");
            DebugUtil.TraceActivity($"RecalcDuration Before   Prepare - StartTime = {activity.PrepareStartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.PrepareEndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.PrepareTime}");
            DebugUtil.TraceActivity($"RecalcDuration Before Operation - StartTime = {activity.StartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.EndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.ProcessTime}");
            DebugUtil.TraceActivity($"RecalcDuration Before  Teardown - StartTime = {activity.TeardownStartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.TeardownEndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.TeardownTime}");
            DebugUtil.TraceLog($"RecalcDuration {activity.Id})");
            DebugUtil.TraceLog($"RecalcDuration Before   Prepare - StartTime = {activity.PrepareStartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.PrepareEndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.PrepareTime}");
            DebugUtil.TraceLog($"RecalcDuration Before Operation - StartTime = {activity.StartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.EndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.ProcessTime}");
            DebugUtil.TraceLog($"RecalcDuration Before  Teardown - StartTime = {activity.TeardownStartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.TeardownEndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.TeardownTime}");

            // keepStartTime keeps an anchored start in place instead of snapping it to the
            // calendar.
            if (!keepStartTime) {
                activity.StartTime = GetStartTime(activity, activity.StartTime, false);
            }
            activity.PrepareEndTime = activity.StartTime;

            Resource resource = GetResource(activity.ResourceCode);

            // 시간 계산 할 때 공정모형에 따라서 Prepare, Process, Teardown 시간 합산을 고려해야 함
            // 공정모형이 'SPT'이고, 공정시작 전에 설정시간이 있는 경우 종료시간을 설정시간이 포함된 만큼 더해줘야 함
            double extraConvertTime = 0;
            if (resource != null)
            {
                // 공정모형
                string sptModel = activity.SptModel;

                // Setup, prepare and teardown times are recomputed only when the resource or the
                // resource count changed; otherwise the stored values are kept.
                if (resourceChange || activity.IsModifiedResourceCnt())
                {
                    activity.SetSetupTime(GetSetupTime(activity));
                    activity.PrepareTime = activity.GetPrepareTime();
                    activity.TeardownTime = activity.GetTeardownTime();
                }

                if (!activity.IsFixedDuration())
                {
                    decimal processTime = activity.GetProcessTime(TactTimeRoundingMode, CalculateProcessTimeUseQuantity);
                    // A capacity factor in (0, 1] stretches the process time; example: 60 minutes
                    // at 0.5 becomes 120. Values outside that range are ignored.
                    if (resource.CapaFactor > 0M && resource.CapaFactor <= 1M)
                    {
                        processTime = processTime / resource.CapaFactor;
                    }
                    activity.ProcessTime = processTime;
                }

                // 공정시작 전에 설정시간이 있는 경우
                // 설정시간 있음
                extraConvertTime = activity.GetConvertPrepareTime();
                if (sptModel == "SPT")
                {
                    // 공정시간 + 해체시간이 있음
                    extraConvertTime += activity.GetConvertProcessTime() + activity.GetConvertTeardownTime();
                }
                else if (sptModel == "SP")
                {
                    // 공정시간이 있음
                    extraConvertTime += activity.GetConvertProcessTime();
                }

                // 설정시간이 포함된 공정의 완료시간 계산
                DateTime startTimeTemp = resource.CalcStartTime(ActiveScenario.StartTime, activity.PrepareEndTime, activity.GetConvertPrepareTime());
                DateTime endTimeTemp = resource.CalcEndTime(startTimeTemp, extraConvertTime, SptType.Prepare, activity.SptModel);

                // 역산된 설정시간 구하기
                activity.PrepareStartTime = resource.CalcStartTime(ActiveScenario.StartTime, endTimeTemp, extraConvertTime);
                activity.PrepareEndTime = resource.CalcEndTime(activity.PrepareStartTime, activity.GetConvertPrepareTime(), SptType.Prepare, activity.SptModel);

                // 공정시간이 포함된 해체의 완료시간 계산
                extraConvertTime = activity.GetConvertProcessTime();
                if (sptModel == "PT")
                {
                    // 해체시간이 있음
                    extraConvertTime += activity.GetConvertTeardownTime();
                }
                endTimeTemp = resource.CalcEndTime(activity.PrepareEndTime, extraConvertTime, SptType.Process, activity.SptModel);

                // 역산된 공정시간 구하기
                activity.StartTime = resource.CalcStartTime(ActiveScenario.StartTime, endTimeTemp, extraConvertTime);
                activity.CalcEndTime(resource);

                // 해체시간 구하기
                extraConvertTime = activity.GetConvertTeardownTime();
                endTimeTemp = resource.CalcEndTime(activity.EndTime, extraConvertTime, SptType.Teardown, activity.SptModel);
                activity.TeardownStartTime = resource.CalcStartTime(ActiveScenario.StartTime, endTimeTemp, extraConvertTime);
                activity.TeardownEndTime = resource.CalcEndTime(activity.TeardownStartTime, activity.GetConvertTeardownTime(), SptType.Teardown, activity.SptModel);
            }

            // Delay is evaluated only for the last operation, using default settings when none are
            // configured.
            if (activity.LastOp)
            {
                activity.SetIsDelay(ActivityDelayConfiguration ?? new ActivityDelayConfiguration());
            }

            activity.RefreshFixStartTime();

            DebugUtil.TraceActivity($"RecalcDuration After   Prepare - StartTime = {activity.PrepareStartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.PrepareEndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.PrepareTime}");
            DebugUtil.TraceActivity($"RecalcDuration After Operation - StartTime = {activity.StartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.EndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.ProcessTime}");
            DebugUtil.TraceActivity($"RecalcDuration After  Teardown - StartTime = {activity.TeardownStartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.TeardownEndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.TeardownTime}");
            DebugUtil.TraceLog($"RecalcDuration After   Prepare - StartTime = {activity.PrepareStartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.PrepareEndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.PrepareTime}");
            DebugUtil.TraceLog($"RecalcDuration After Operation - StartTime = {activity.StartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.EndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.ProcessTime}");
            DebugUtil.TraceLog($"RecalcDuration After  Teardown - StartTime = {activity.TeardownStartTime.ToString("yyyy-MM-dd HH:mm")}, EndTime = {activity.TeardownEndTime.ToString("yyyy-MM-dd HH:mm")}, Time = {activity.TeardownTime}");
        }

        private DateTime AddMinutes(string resourceCode, DateTime time, double minutes)
        {
            // Zero and negative minutes are handled before the resource lookup; a missing or blank
            // resource falls back to plain clock arithmetic.
            if (minutes == 0)
            {
                return time;
            }
            if (minutes < 0)
            {
                return SubtractMinutes(resourceCode, time, -minutes);
            }
            if (resourceCode == null || resourceCode.Length == 0)
            {
                return time.AddMinutes(minutes);
            }
            Resource resource = GetResource(resourceCode);
            if (resource == null)
            {
                return time.AddMinutes(minutes);
            }
            return AddMinutes(resource, time, minutes);
        }

        private DateTime AddMinutes(Resource resource, DateTime time, double minutes)
        {
            if (minutes == 0)
            {
                return time;
            }
            if (minutes < 0)
            {
                return SubtractMinutes(resource, time, -minutes);
            }
            if (resource == null || resource.NonWorkingIntervals.Count == 0)
            {
                return time.AddMinutes(minutes);
            }

            // Walks the non-working intervals in list order, which assumes they are sorted by
            // start time and do not overlap; the result is the end of the working time that uses
            // up the requested minutes.
            double remainEnd = minutes;
            DateTime prevEnd = time;
            foreach (ResourceBreak model in resource.NonWorkingIntervals)
            {
                DateTime targetTime = model.EndTime;
                if (targetTime.CompareTo(prevEnd) <= 0)
                {
                    continue;
                }

                // Candidate end if no further break intervenes; if the next break starts at or
                // after it, the minutes fit in the working gap before that break.
                DateTime currEnd = prevEnd.AddMinutes(remainEnd);

                targetTime = model.StartTime;
                if (targetTime.CompareTo(currEnd) >= 0)
                {
                    return currEnd;
                }

                // Only the working time before this break counts against the remainder, and a
                // break that started before prevEnd consumes nothing. Example: prevEnd 08:00, 120
                // minutes, break 09:00–10:00 gives 60 left from 10:00, so the end is 11:00.
                System.TimeSpan interval = model.StartTime.Subtract(prevEnd);
                remainEnd -= interval.TotalMinutes > 0 ? interval.TotalMinutes : 0;

                prevEnd = model.EndTime;
            }

            return prevEnd.AddMinutes(remainEnd);
        }

        internal DateTime SubtractMinutes(string resourceCode, DateTime time, double minutes)
        {
            if (minutes == 0)
            {
                return time;
            }
            if (minutes < 0)
            {
                return AddMinutes(resourceCode, time, -minutes);
            }
            if (resourceCode == null || resourceCode.Length == 0)
            {
                return time.AddMinutes(-minutes);
            }
            Resource resource = GetResource(resourceCode);
            if (resource == null)
            {
                return time.AddMinutes(-minutes);
            }
            return SubtractMinutes(resource, time, minutes);
        }

        private DateTime SubtractMinutes(Resource resource, DateTime time, double minutes)
        {
            if (minutes == 0)
            {
                return time;
            }
            if (minutes < 0)
            {
                return AddMinutes(resource, time, -minutes);
            }
            if (resource == null || resource.NonWorkingIntervals.Count == 0)
            {
                return time.AddMinutes(-minutes);
            }

            var remainEnd = minutes;
            var prevEnd = time;

            // Reversed order assumes the intervals are sorted ascending, so the latest break
            // before the time is checked first.
            foreach (var model in resource.NonWorkingIntervals.AsEnumerable().Reverse())
            {
                if (model.StartTime.CompareTo(prevEnd) >= 0)
                {
                    continue;
                }

                var currEnd = prevEnd.AddMinutes(-remainEnd);

                if (model.EndTime.CompareTo(currEnd) <= 0)
                {
                    return currEnd;
                }

                // Example: time 11:00, 120 minutes, break 09:00–10:00 uses 60 minutes back to
                // 10:00, resumes from 09:00 and ends at 08:00.
                var interval = prevEnd.Subtract(model.EndTime);

                remainEnd -= interval.TotalMinutes > 0 ? interval.TotalMinutes : 0;

                prevEnd = model.StartTime;
            }

            return prevEnd.AddMinutes(-remainEnd);
        }

        /// <summary>
        /// Returns a corrected start time when the proposed start breaks precedence on the target
        /// resource, or null when it is acceptable. Followers are checked before predecessors.
        /// </summary>
        public virtual DateTime? IsAssignable(Activity activity, string resourceCode, DateTime startTime)
        {
            if (IgnoreTaskRelation || activity == null || resourceCode == null || resourceCode == "unassigned")
            {
                return null;
            }

            Activity act = GetFollowingActivities(activity)?.Where(a => a.ResourceCode == resourceCode).OrderBy(a => a.StartTime).FirstOrDefault();
            Activity act2 = GetPrecedingActivities(activity)?.Where(a => a.ResourceCode == resourceCode).OrderBy(a => a.StartTime).FirstOrDefault();
            if(act == null && act2 == null) {
                return null;
            }
            if (act != null)
            {
                if (startTime.CompareTo(act.PrepareStartTime) >= 0)
                {
                    return act.PrepareStartTime;
                }
                return null;
            }
            else if (act2 != null)
            {
                if (startTime.CompareTo(act2.TeardownEndTime) <= 0)
                {
                    return act2.TeardownEndTime;
                }
                return null;
            }
            return null;
        }

        public virtual bool IsMergeable(string mergeCriteriaColumn, bool makeQuantity, Activity criterionActivity, List<Activity> targetActivities)
        {
            // Merging is refused when the quantity must be kept and the criterion activity already
            // has a make quantity.
            if (criterionActivity == null || targetActivities == null || targetActivities.Count == 0 || (makeQuantity && criterionActivity.MakeQuantity > 0))
            {
                return false;
            }

            return targetActivities.Find(a => a.GetMergeValue(mergeCriteriaColumn) != criterionActivity.GetMergeValue(mergeCriteriaColumn) || (makeQuantity && a.MakeQuantity > 0)) == null;
        }

        public virtual bool IsSplittable(Activity activity)
        {
            return activity != null && activity.MakeQuantity <= 0 && activity.GetItemQuantity() > 0;
        }

        public virtual bool IsQuantityMovable(IEnumerable<Activity> activities)
        {
            // At least two activities with the same item and operation are needed.
            if (activities.Count() <= 1)
            {
                return false;
            }

            Activity activity1 = activities.First();
            return !activities.Any(a => activity1.ItemCode != a.ItemCode || activity1.OperationCode != a.OperationCode);
        }

        public virtual bool IsCompatible(long activityID, string resourceCode)
        {
            if (resourceCode == null)
            {
                return false;
            }

            Activity activity = GetActivityById(activityID);
            if (activity == null)
            {
                return false;
            }

            return activity.IsCompatible(resourceCode);
        }

        public virtual bool IsResourceMovable(SmartGanttForm form, Activity activity)
        {
            var resource = GetResource(activity.ResourceCode);
            if (resource == null)
            {
                return false;
            }

            if (!IsCompatible(Convert.ToInt64(activity.Id), resource.ResourceCode))
            {
                form.TextExtender.ShowMessageBox("NotAssignedResource", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, false, null);
                return false;
            }
            if (!resource.InScope && !form.ShowResourceAssignmentConfirmation())
            {
                return false;
            }

            return true;
        }

        public virtual bool IsResourceMovable(SmartGanttForm form, Activity activity, string resourceCode)
        {
            var resource = GetResource(resourceCode);
            if (resource == null)
            {
                return false;
            }

            if (!IsCompatible(Convert.ToInt64(activity.Id), resource.ResourceCode))
            {
                form.TextExtender.ShowMessageBox("NotAssignedResource", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, false, null);
                return false;
            }
            if (!resource.InScope && !form.ShowResourceAssignmentConfirmation())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the precedence chain backwards from followActivity. At each step it subtracts the
        /// move time and then the predecessor's process time on that resource's calendar, until the
        /// given activity is reached. If the chain never reaches it, the activity's own start is
        /// returned.
        /// </summary>
        public virtual DateTime GetAccessibleDate(Activity activity, Activity followActivity)
        {
            DateTime moveTime;

            foreach (Activity precAct in GetPrecedingActivities(followActivity))
            {
                Precedence precedence = GetPrecedences(p => p.FollowingActivityId == followActivity.Id && p.PrecedingActivityId == precAct.Id).FirstOrDefault();

                if (precedence != null)
                {
                    moveTime = followActivity.StartTime.AddMinutes(-Convert.ToDouble(precedence.MoveTime));

                    var resource = GetResource(precAct.ResourceCode);
                    if (resource != null)
                    {
                        DateTime date = resource.CalcStartTime(ActiveScenario.StartTime, moveTime, precAct.GetConvertProcessTime());

                        if (precAct.Id == activity.Id)
                        {
                            return date;
                        }

                        // The next lookup continues from this predecessor.
                        followActivity = precAct;
                    }
                }
            }

            return activity.StartTime;
        }

        public virtual void UpdateResourceBreakByDailyWorktime(Resource resource, List<DailyWorktime> dailyWorktimes, DateTime start, DateTime end)
        {
            List<ResourceBreak> breaks = CreateResourceBreak(resource, dailyWorktimes, start, end);

            resource.AddBreakTime(breaks, start, end);
            resource.Updated = true;
        }

        /// <summary>
        /// Builds periods from each daily worktime and moves them to the end date when they fall
        /// before the start. It adds the gaps between worktimes and keeps only those of break type,
        /// sorted by start.
        /// </summary>
        protected virtual List<ResourceBreak> CreateResourceBreak(Resource resource, List<DailyWorktime> dailyWorktimes, DateTime start, DateTime end)
        {
            List<ResourceBreak> breaks = new List<ResourceBreak>();
            DateTime dayStartTime = GetDayStartTime();

            foreach (var dailyWorktime in dailyWorktimes)
            {
                DateTime fromDate = dailyWorktime.GetStartDateTime(start);
                DateTime toDate = dailyWorktime.GetEndDateTime(start);

                // When the start-day period has already begun before the start, the end day's
                // period is used instead.
                if (start.CompareTo(fromDate) > 0)
                {
                    fromDate = dailyWorktime.GetStartDateTime(end);
                }
                // A period that would end at or before its start is taken to wrap past midnight,
                // so its end comes from the end date.
                if (fromDate.CompareTo(toDate) >= 0)
                {
                    toDate = dailyWorktime.GetEndDateTime(end);
                }

                breaks.Add(NewResourceBreak(resource, fromDate, toDate, dailyWorktime.PeriodType ?? "Rest"));
            }

            breaks = breaks.OrderBy(b => b.StartTime).ToList();

            var breakList = AddBreaksBetweenWorktimes(breaks, resource, start, end);
            breaks.AddRange(breakList);
            return breaks.Where(b => DailyWorktime.GetPeriodType(b.BreakType) == WorktimePeriodType.Break).OrderBy(b => b.StartTime).ToList();
        }

        #endregion

        #endregion
    }
}
