/*
 * Computes where activities sit on a resource's calendar and pushes timing changes along
 * dependency chains, plus the checks used before assigning, merging, splitting or moving
 * activities. AdjustFollowingActivityTime walks an activity's followers and hands each one to
 * CheckTimeAdjusted. That calls AdjustActivityTime and, only when it reports a change, cascades
 * through RefreshSequences, AdjustNextActivityTime and a recursive AdjustFollowingActivityTime.
 * AdjustActivityTime picks a prepare start and then calls RecalcDuration, which gets all six
 * boundary times from ComputePlacement. Changed activities are marked through Activity.Updated,
 * and the AddMinutes/SubtractMinutes pairs move a time across a resource's non-working intervals,
 * each handing negative amounts to the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.ports;
using SyncPlanLite.util;
using static SyncPlanLite.util.TimePeriodUtil;

namespace SyncPlanLite.viewmodel;

public partial class GanttModel
{
    /// <summary>
    /// Returns earlier activities on the same resource whose prepare-to-teardown span contains date
    /// by HasInside, leaving out the activity itself. An activity whose teardown ends exactly at
    /// date is left out, so one that only touches date does not count. Replication copies are kept
    /// only when OriginId equals their own Id.
    /// </summary>
    private IEnumerable<Activity> GetInsideActivitiesExceptActivity(
        Activity activity,
        DateTime date)
    {
        return GetPrevActivities(activity).Where(a =>
            HasInside(a.PrepareStartTime,
                a.TeardownEndTime, date)
            && a.TeardownEndTime != date &&
            a.ResourceCode == activity.ResourceCode &&
            a.Id != activity.Id &&
            (!a.IsReplicationActivity() || a.OriginId == a.Id));
    }

    /// <summary>
    /// 依存関係にある作業をの再計算を行う
    /// </summary>
    private void AdjustFollowingActivityTime(Activity activity, Activity selectedActivity, bool moveEarlier = false, bool isMoveAlone = false)
    {
        // ToList fixes the set of followers before any adjustment below changes activity times.
        // Followers that are not accessible are dropped unless FullAccessRight is set.
        var followingActivities = GetFollowingActivities(activity).Where(a => a.IsAccessible || FullAccessRight).ToList();
        // currentTime carries over between iterations: a follower with no previous activity reuses
        // the value left by the last follower that had one, or activity.EndTime if none did.
        DateTime currentTime = activity.EndTime;
        int totalCount = followingActivities.Count;

        for (int index = 0; index < totalCount; index++)
        {
            var act = followingActivities.ElementAt(index);
            // Followers on non-editable resources are skipped, so this call does not cascade
            // through them.
            if (!IsEditableResource(act.ResourceCode))
            {
                continue;
            }
            var precActivity = GetPrevActivity(act);
            if (precActivity != null)
            {
                // Takes the later of the predecessor's teardown end and this activity's end. For
                // example, a teardown end of 10:30 and an end of 10:00 give 10:30.
                currentTime = precActivity.TeardownEndTime.CompareTo(activity.EndTime) >= 0
                 ? precActivity.TeardownEndTime
                 : activity.EndTime;
            }
            CheckTimeAdjusted(selectedActivity, moveEarlier, isMoveAlone, act, currentTime);
        }
    }

    private void CheckTimeAdjusted(Activity selectedActivity, bool moveEarlier, bool isMoveAlone, Activity act, DateTime currentTime)
    {
        // isFollowing is passed as true, so AdjustActivityTime does not recompute the start from
        // GetPrevEndTime and keeps the start that GetStartTime chose.
        if (AdjustActivityTime(act, currentTime, moveEarlier, true))
        {
            DebugUtil.TraceActivity("AdjustFollowingActivityTime activity ID = {activity.Id}, nextActivity ID = {act.Id}");
            DebugUtil.TraceLog("AdjustFollowingActivityTime activity ID = {activity.Id}, nextActivity ID = {act.Id}");

            // Once the cascade reaches the selected activity it stops there: that activity's
            // sequences, next activity and followers are not adjusted again.
            if (act.Id == selectedActivity.Id)
            {
                return;
            }

            // With isMoveAlone, the resource's sequences are not refreshed before the next
            // activity is adjusted.
            if (!isMoveAlone)
            {
                RefreshSequences(act.ResourceCode, false);
            }
            AdjustNextActivityTime(act,selectedActivity, true, true);

            // Recursion follows the dependency chain, and each level goes through
            // CheckTimeAdjusted again. The chain ends when an activity has no followers or no
            // longer changes.
            if (act.FollowingActivities.Count > 0)
            {
                AdjustFollowingActivityTime(act, selectedActivity, moveEarlier, isMoveAlone);
            }
        }
    }


    /// <summary>
    /// Pull-up/Push-downを行う Pull-up：priorNextがtrueの場合、活性p_est以降のスキマから最初の区間に発生順でスケジュールする。 Push-up：priorNextがfalseの場合、活性p_est以前のスキマから最初の区間に発生炎でスケジュールする。
    /// </summary>
    private bool AdjustActivityTime(Activity activity, DateTime est, bool moveEarlier = false, bool isFollowing = false)
    {
        // An unassigned activity keeps its times but reports true, so CheckTimeAdjusted still
        // cascades from it.
        if (activity.ResourceCode == "unassigned")
        {
            return true;
        }

        // Record numbers before change
        var clone = (Activity)activity.Clone();
        // When fixed starts are respected on push and the activity is anchored to one, its prepare
        // start stays at prevPrepareStart instead of being recomputed.
        var fixStartPhantom = RespectFixedStartOnPush && activity.IsFixedStartAnchored();
        DateTime prevPrepareStart = activity.PrepareStartTime;
        double setupTime = GetSetupTime(activity);

        // Prepare and teardown times depend on the resource count, so they are recomputed when
        // that count has changed.
        if (activity.IsModifiedResourceCnt())
        {
            activity.PrepareTime = activity.GetPrepareTime();
            activity.TeardownTime = activity.GetTeardownTime();
        }


        Resource resource = GetResource(activity.ResourceCode);
        if (!activity.IsFixedDuration())
        {
            decimal processTime = activity.GetProcessTime(TactTimeRoundingMode, CalculateProcessTimeUseQuantity);
            // CapaFactor is applied only when it is in (0, 1]. For example, 60 minutes with a
            // factor of 0.5 becomes 120, while a factor of 0 or above 1 leaves the time unchanged.
            if (resource != null && resource.CapaFactor > 0 && resource.CapaFactor <= 1)
            {
                processTime /= resource.CapaFactor;
            }
            activity.ProcessTime = processTime;
        }
        activity.SetSetupTime(setupTime);
        // Calculate StartTime

        activity.PrepareStartTime = fixStartPhantom
            ? prevPrepareStart
            : GetStartTime(activity, activity.PrepareStartTime, moveEarlier);


        // Only a direct adjustment recomputes the start from the previous activity's end. For a
        // following activity this block is skipped, and the prepare start set just above stands.
        if (!isFollowing)
        {
            if (resource != null)
            {
                est = fixStartPhantom ? prevPrepareStart : GetPrevEndTime(activity);
                activity.StartTime = est;

                if (fixStartPhantom)
                {
                    activity.PrepareStartTime = est;
                }
                else
                {
                    // The candidate prepare start from GetPrepareStartTime goes to
                    // SkipFixedStartObstacles together with a lower bound taken from the previous
                    // activity.
                    DateTime minAllowedStart = MinAllowedStart(GetPrevActivity(activity));
                    activity.PrepareStartTime = SkipFixedStartObstacles(
                        activity,
                        GetPrepareStartTime(activity, est, moveEarlier),
                        minAllowedStart);
                }
                
                // The prepare end comes from the resource calendar, and processing is set to start
                // exactly when preparation ends.
                DateTime endTime = resource.CalcEndTime(
                    activity.PrepareStartTime,
                    activity.GetConvertPrepareTime(),
                    SptType.Prepare,
                    activity.SptModel);
                activity.PrepareEndTime = endTime;
                activity.StartTime = endTime;
            }
        }

        bool hitNonWork = false;
        if (resource != null)
        {
            var nonWorkingIntervals = resource.GetActiveNonWorkingIntervals();
            // Any active non-working interval whose start falls inside the activity span forces
            // RecalcDuration below, even if no field differs from the snapshot.
            hitNonWork = nonWorkingIntervals.Exists(b => (HasInside(activity.PrepareStartTime, activity.TeardownEndTime, b.StartTime)));
        }
        // With no field differing from the clone and no non-working interval inside the span,
        // nothing is recalculated and false tells the caller not to cascade.
        if (!hitNonWork && !activity.IsModified(clone))
        {
            // 変更なしは再処理不要
            return false;
        }



        DebugUtil.TraceActivity($"AdjustActivityTime ID = {activity.Id}, ResourceCode = {activity.ResourceCode}, ItemCode = {activity.ItemCode}, est = {est.ToString("yyyy-MM-dd HH:mm")}, isFollowing = {isFollowing}, prepareStart = {activity.PrepareStartTime.ToString("yyyy-MM-dd HH:mm")}, Start = {activity.StartTime.ToString("yyyy-MM-dd HH:mm")}");
        DebugUtil.TraceLog($"AdjustActivityTime ID = {activity.Id}, ResourceCode = {activity.ResourceCode}, ItemCode = {activity.ItemCode}");

        // Duration calculation
        RecalcDuration(activity, false, fixStartPhantom);

        // An activity already marked Updated counts as changed here, so the flag stays set over
        // several passes until it is handled later.
        bool isChanged = activity.IsModified(clone) || activity.Updated;
        if (isChanged)
        {
            // mark flag to update later
            activity.Updated = true;
        }

        // Replication copies exist only for activities using more than one resource unit, so they
        // are refreshed only in that case.
        if (useReplicationActivity && activity.ResourceCnt > 1)
        {
            RefreshReplicationActivities(activity);
        }
        return isChanged;
    }

    /// <summary>
    /// Caps ResourceCnt at the resource's Quantity. For example, a count of 3 on a resource with
    /// quantity 2 becomes 2, and a smaller count is left as it is. A null activity or unknown
    /// resource does nothing.
    /// </summary>
    public virtual void UpdateValidResourceCnt(Activity activity)
    {
        if (activity == null)
        {
            return;
        }
        Resource resource = GetResource(activity.ResourceCode);
        if (resource == null)
        {
            return;
        }

        if (resource.Quantity < activity.ResourceCnt)
        {
            activity.SetResourceCnt(resource.Quantity);
        }
        DebugUtil.TraceActivity($"valid resourceCnt {activity.ResourceCnt}");
        DebugUtil.TraceLog($"valid resourceCnt {activity.ResourceCnt}");
    }

    /// <summary>
    /// Sets the violation flag on the activity and its precedence. Only the first precedence in
    /// which the activity is the preceding one is examined.
    /// </summary>
    public virtual void CheckViolation(Activity activity)
    {
        if (activity == null)
        {
            return;
        }
        if (IgnoreTaskRelation)
        {
            return;
        }
        if (useReplicationActivity && activity.IsReplicationActivity())
        {
            return;
        }

        // An unassigned activity has its flag cleared, and its precedences are not touched.
        if (activity.ResourceCode == "unassigned")
        {
            activity.IsViolation = false;
            return;
        }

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

        var leadTime = GetLeadTime(followingActivity, false);
        bool isViolation = false;
        // (揃え）バリデーション条件を不等式から等式に変更
        if (leadTime != 0)
        {
            isViolation = true;
        }
        // A violation means the lead time to the follower is not exactly zero, so both a gap and
        // an overlap count. The same flag goes on the activity and on that precedence.
        activity.IsViolation = isViolation;
        precedence.IsViolation = isViolation;

        // Replication copies are skipped at the top of this method, so they get the flag from
        // their origin here.
        if (useReplicationActivity && activity.ReplicationActivities.Count > 0)
        {
            foreach (var subActivity in GetActivitiesByIds(activity.ReplicationActivities))
            {
                subActivity.IsViolation = isViolation;
            }
        }
    }

    /// <summary>
    /// Rebuilds all six boundary times from StartTime, taken as the end of preparation, and the
    /// current durations. With keepStartTime, StartTime is not moved first by GetStartTime.
    /// </summary>
    public virtual void RecalcDuration(Activity activity, bool resourceChange = false, bool keepStartTime = false)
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

        if (!keepStartTime)
        {
            activity.StartTime = GetStartTime(activity, activity.StartTime, false);
        }
        // PrepareEndTime is seeded with StartTime because it is the point passed to
        // ComputePlacement. If the resource is unknown, only these two fields change.
        activity.PrepareEndTime = activity.StartTime;

        Resource resource = GetResource(activity.ResourceCode);
        if (resource != null)
        {
            string sptModel = activity.SptModel;
            // Setup, prepare and teardown times are refreshed only after a resource change or a
            // change in resource count. The process time below is refreshed whenever the duration
            // is not fixed.
            if (resourceChange || activity.IsModifiedResourceCnt())
            {
                activity.SetSetupTime(GetSetupTime(activity));
                activity.PrepareTime = activity.GetPrepareTime();
                activity.TeardownTime = activity.GetTeardownTime();
            }
            if (!activity.IsFixedDuration())
            {
                decimal processTime = activity.GetProcessTime(TactTimeRoundingMode, CalculateProcessTimeUseQuantity);
                if (resource.CapaFactor > 0 && resource.CapaFactor <= 1)
                {
                    processTime /= resource.CapaFactor;
                }
                activity.ProcessTime = processTime;
            }
            // Every boundary time is taken from the placement, so any earlier value of these
            // fields is overwritten.
            ActivityPlacement placement = ComputePlacement(resource,
                activity.PrepareEndTime,
                sptModel,
                activity.GetConvertPrepareTime(),
                activity.GetConvertProcessTime(),
                activity.GetConvertTeardownTime());
            activity.PrepareStartTime = placement.PrepareStartTime;
            activity.PrepareEndTime = placement.PrepareEndTime;
            activity.StartTime = placement.StartTime;
            activity.EndTime = placement.EndTime;
            activity.TeardownStartTime = placement.TeardownStartTime;
            activity.TeardownEndTime = placement.TeardownEndTime;
        }

        // Delay is evaluated only for the last operation, with default settings when none are
        // configured.
        if (activity.LastOp)
        {
            // 遅れ警告計算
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

    /// <summary>
    /// Works out the six boundaries by stepping backward with CalcStartTime and forward with
    /// CalcEndTime on the resource, measured from the scenario start. sptModel decides which
    /// durations count as one span in each pass. "SPT" counts all three durations, "SP" counts
    /// prepare and process, and any other value counts prepare alone.
    /// </summary>
    public ActivityPlacement ComputePlacement(
        Resource resource,
        DateTime processStart,
        string sptModel,
        double prepareMinutes,
        double processMinutes,
        double teardownMinutes)
    {
        DateTime origin = ActiveScenario.StartTime;

        double processDurMinutes = prepareMinutes;
        if (sptModel == "SPT")
        {
            processDurMinutes += processMinutes + teardownMinutes;
        }
        else if (sptModel == "SP")
        {
            processDurMinutes += processMinutes;
        }
        // Steps back prepareMinutes from the given process start, then forward by the combined
        // span. For example, "SP" with 30, 60 and 15 minutes goes forward 90 minutes.
        DateTime processStartTime = resource.CalcStartTime(origin, processStart, prepareMinutes);
        DateTime processEndTime = resource.CalcEndTime(processStartTime, processDurMinutes, SptType.Prepare, sptModel);

        // Stepping back the same combined span from its end gives the prepare start, and
        // preparation alone then runs forward from it.
        DateTime prepareStartTime = resource.CalcStartTime(origin, processEndTime, processDurMinutes);
        DateTime prepareEndTime = resource.CalcEndTime(prepareStartTime, prepareMinutes, SptType.Prepare, sptModel);

        // The process pass starts from process minutes alone, and only "PT" adds teardown to it.
        // With 60 and 15 minutes that is 75 minutes for "PT" and 60 minutes otherwise.
        processDurMinutes = processMinutes;
        if (sptModel == "PT")
        {
            processDurMinutes += teardownMinutes;
        }
        DateTime prodEndTime = resource.CalcEndTime(prepareEndTime, processDurMinutes, SptType.Process, sptModel);

        DateTime prodStartTime = resource.CalcStartTime(origin, prodEndTime, processDurMinutes);
        DateTime prodEnd = resource.CalcEndTime(prodStartTime, processMinutes, SptType.Process, sptModel);

        // The teardown start returned is upstEnd, found by stepping forward teardownMinutes from
        // the process end and then back again. The local named teardownStartTime is only the
        // forward point used for that step.
        DateTime teardownStartTime = resource.CalcEndTime(prodEnd, teardownMinutes, SptType.Teardown, sptModel);
        DateTime upstEnd = resource.CalcStartTime(origin, teardownStartTime, teardownMinutes);
        DateTime teardownEndTime = resource.CalcEndTime(upstEnd, teardownMinutes, SptType.Teardown, sptModel);

        return new ActivityPlacement(
            prepareStartTime,
            prepareEndTime,
            prodStartTime,
            prodEnd,
            upstEnd,
            teardownEndTime);
    }

    /// <summary>
    /// Turns the start of a dragged bar into a process start. A bar start inside a non-working span
    /// snaps to the nearer edge, and a tie goes to the span start. For example, with a span of
    /// 12:00 to 13:00 and a bar at 12:20, 20 minutes is at most 40 minutes, so the start edge is
    /// used, stepped back by prepareMinutes. Preparation is then added forward.
    /// </summary>
    public DateTime ResolveProcessStartFromBarStart(Activity activity, Resource resource, DateTime barStart)
    {
        double prepareMinutes = activity.GetConvertPrepareTime();
        DateTime processStart = barStart;
        var nonWorking = resource.FindNonWorkingSpanAt(barStart);
        if (nonWorking != null)
        {
            (DateTime start, DateTime end) = nonWorking.Value;
            processStart = barStart - start <= end - barStart
                ? resource.CalcStartTime(ActiveScenario.StartTime, start, prepareMinutes)
                : end;
        }
        return resource.CalcEndTime(processStart, prepareMinutes, SptType.Prepare, activity.SptModel);
    }

    /// <summary>
    /// Computes the placement an activity would get on a resource without changing the activity.
    /// Process time is worked out as in RecalcDuration, with the same CapaFactor rule, unless the
    /// duration is fixed.
    /// </summary>
    public virtual ActivityPlacement? PreviewPlacement(
        Activity activity,
        Resource resource,
        DateTime processStart)
    {
        if (activity == null || resource == null)
        {
            return null;
        }

        double processMinutes = activity.GetConvertProcessTime();
        if (!activity.IsFixedDuration())
        {
            decimal processTime = activity.GetProcessTime(TactTimeRoundingMode, CalculateProcessTimeUseQuantity);
            if (resource.CapaFactor > 0 && resource.CapaFactor <= 1)
            {
                processTime /= resource.CapaFactor;
            }
            processMinutes = (double)processTime;
        }

        // The lead time is added in minutes and the resource's GetStartTime adjusts the result
        // before it is used as the point passed to ComputePlacement.
        DateTime adjustedProcessStart = processStart.AddMinutes(GetLeadTime(activity, processStart, false));
        DateTime prepStart = resource.GetStartTime(adjustedProcessStart);
        return ComputePlacement(resource,
            prepStart,
            activity.SptModel,
            activity.GetConvertPrepareTime(),
            processMinutes,
            activity.GetConvertTeardownTime());
    }

    /// <summary>
    /// A missing or empty resource code, or one with no resource, falls back to plain clock
    /// minutes. Negative amounts go to SubtractMinutes.
    /// </summary>
    private DateTime AddMinutes(string resourceCode, DateTime time, double minutes)
    {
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

        var resource = GetResource(resourceCode);
        if (resource == null)
        {
            return time.AddMinutes(minutes);
        }

        return AddMinutes(resource, time, minutes);
    }

    /// <summary>
    /// Add minutes. If time is non-work time, It is moved to the end of Worktime
    /// </summary>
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
        if (resource == null)
        {
            return time.AddMinutes(minutes);
        }
        var nonWorkingIntervals = resource.NonWorkingIntervals;
        if(nonWorkingIntervals.Count == 0) {
           return time.AddMinutes(minutes);
        }

        double leftAvailMinutes = minutes;
        DateTime start = time;
        DateTime end;
        foreach (var b in nonWorkingIntervals)
        {
            // Intervals that end at or before the current point are behind it and are ignored.
            if (b.EndTime.CompareTo(start) <= 0)
            {
                continue;
            }
            end = start.AddMinutes(leftAvailMinutes);
            // If the remaining minutes finish at or before the next interval's start, that end is
            // the result, so finishing exactly when a break begins is allowed.
            if (b.StartTime.CompareTo(end) >= 0)
            {
                return end;
            }
            TimeSpan availSpan = b.StartTime.Subtract(start);
            // When the current point lies inside an interval, the gap is negative and counts as
            // zero, so the time moves to the interval's end without spending minutes.
            leftAvailMinutes -= availSpan.TotalMinutes > 0 ? availSpan.TotalMinutes : 0;
            start = b.EndTime;
        }
        return start.AddMinutes(leftAvailMinutes);
    }

    /// <summary>
    /// Subtract the specified minutes. Cut off the value according to the working time
    /// </summary>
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

        var resource = GetResource(resourceCode);
        if (resource == null)
        {
            return time.AddMinutes(-minutes);
        }

        return SubtractMinutes(resource, time, minutes);
    }

    /// <summary>
    /// Mirrors AddMinutes(Resource, ...) backward by walking the intervals in reverse list order.
    /// For example, 11:00 minus 120 minutes with a break from 9:00 to 10:00 spends 60 minutes down
    /// to 10:00, skips the break and ends at 8:00.
    /// </summary>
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
        if (resource == null)
        {
            return time.AddMinutes(-minutes);
        }
        var nonWorkingIntervals = resource.NonWorkingIntervals;
        if (nonWorkingIntervals.Count == 0)
        {
            return time.AddMinutes(-minutes);
        }

        double leftAvailMinutes = minutes;
        DateTime start = time;
        DateTime end;
        foreach (var b in nonWorkingIntervals.AsEnumerable().Reverse())
        {
            // Intervals that start at or after the current point lie ahead of it when going
            // backward and are skipped.
            if (b.StartTime.CompareTo(start) >= 0)
            {
                continue;
            }
            end = start.AddMinutes(-leftAvailMinutes);
            if (b.EndTime.CompareTo(end) <= 0)
            {
                return end;
            }
            TimeSpan availSpan = start.Subtract(b.EndTime);
            // A point inside an interval gives a negative gap that counts as zero, and the time
            // then jumps to the interval's start.
            leftAvailMinutes -= availSpan.TotalMinutes > 0 ? availSpan.TotalMinutes : 0;
            start = b.StartTime;
        }
        return start.AddMinutes(-leftAvailMinutes);
    }

    /// <summary>
    /// Checks if the activity can be assigned to a target resource
    /// </summary>
    /// <returns>the start time of the acceptable activity, null if assignable</returns>
    public virtual Nullable<DateTime> IsAssignable(Activity activity, string resourceCode, DateTime startTime)
    {
        // No check is made when task relations are ignored, when any input is null, or when the
        // target is unassigned.
        if (IgnoreTaskRelation || activity == null || resourceCode == null || resourceCode == "unassigned")
        {
            return null;
        }

        // Only the earliest-starting follower and predecessor already on the target resource are
        // considered.
        var followingActivity = GetFollowingActivities(activity)?.Where(a => a.ResourceCode == resourceCode).OrderBy(a => a.StartTime).FirstOrDefault();
        Activity precedingActivity = GetPrecedingActivities(activity)?.Where(a => a.ResourceCode == resourceCode).OrderBy(a => a.StartTime).FirstOrDefault();

        if (followingActivity == null && precedingActivity == null)
        {
            return null;
        }

        // A follower on the resource takes priority: when one exists, the predecessor is never
        // checked. A start at or after the follower's prepare start yields that prepare start.
        if (followingActivity != null)
        {
            if (startTime.CompareTo(followingActivity.PrepareStartTime) >= 0)
            {
                return followingActivity.PrepareStartTime;
            }

            return null;
        }

        if (precedingActivity != null)
        {
            // A start at or before the predecessor's teardown end yields that teardown end.
            if (startTime.CompareTo(precedingActivity.TeardownEndTime) <= 0)
            {
                return precedingActivity.TeardownEndTime;
            }

            return null;
        }

        return null;
    }

    /// <summary>
    /// Returns false for a null or empty input, and also when makeQuantity is set and the criterion
    /// activity already has a MakeQuantity above 0.
    /// </summary>
    public virtual bool IsMergeable(string mergeCriteriaColumn, bool makeQuantity, Activity criterionActivity, List<Activity> targetActivities)
    {
        if (criterionActivity == null ||
            targetActivities == null ||
            targetActivities.Count == 0 ||
            (makeQuantity && criterionActivity.MakeQuantity > 0))
        {
            return false;
        }
        // Mergeable only if no target differs from the criterion in the merge column value and,
        // when makeQuantity is set, no target has a MakeQuantity above 0.
        return null == targetActivities.Find(a => (a.GetMergeValue(mergeCriteriaColumn) != criterionActivity.GetMergeValue(mergeCriteriaColumn)) || (makeQuantity && a.MakeQuantity > 0));
    }

    public virtual bool IsSplittable(Activity activity)
    {
        // Only activities with no positive MakeQuantity and a positive item quantity can be split.
        return activity != null && activity.MakeQuantity <= 0 && activity.GetItemQuantity() > 0;
    }

    /// <summary>
    /// Needs at least two activities, all with the same ItemCode and OperationCode as the first.
    /// The sequence is enumerated more than once.
    /// </summary>
    public virtual bool IsQuantityMovable(IEnumerable<Activity> activities)
    {
        if (activities.Count() <= 1)
        {
            return false;
        }

        Activity activity1 = activities.First();
        return !activities.Any(a => (activity1.ItemCode != a.ItemCode) || (activity1.OperationCode != a.OperationCode));
    }

    /// <summary>
    /// A null resource code or unknown activity id gives false. Otherwise the activity itself
    /// decides compatibility.
    /// </summary>
    public virtual bool IsCompatible(long activityID, string resourceCode)
    {
        if (resourceCode == null)
        {
            return false;
        }
        
        var activity = GetActivityById(activityID);
        if(activity == null)
        {
            return false;
        }

        return activity.IsCompatible(resourceCode);
    }

    /// <summary>
    /// activity.ResourceCode is read as the destination. An unknown resource rejects the move
    /// without a dialog, and an incompatible one shows an information dialog and rejects it.
    /// </summary>
    public virtual bool IsResourceMovable(IPlanSession session, Activity activity)
    {
        var destResource = GetResource(activity.ResourceCode);

        if(destResource == null)
        {
            return false;
        }

        if(!IsCompatible(Convert.ToInt64(activity.Id), destResource.ResourceCode))
        {
            session.Dialogs.Show("NotAssignedResource", "Information", DialogButtons.OK, DialogIcon.Information, false, null);
            return false;
        }

        // 候補外のリソースへの移動の場合は確認
        if (!destResource.InScope)
        {
            // A resource outside the candidate scope is accepted only if the user confirms the
            // assignment.
            if (!session.Dialogs.ConfirmResourceAssignment())
            {
                return false;
            }
        }

        return true;
    }
}
