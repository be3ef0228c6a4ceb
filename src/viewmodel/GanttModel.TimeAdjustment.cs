using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using SyncPlanLite.util;
using SyncPlanLite.entity;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.Json;
using static SyncPlanLite.util.DebugUtil;
using Resource = SyncPlanLite.entity.Resource;
using Task = System.Threading.Tasks.Task;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        /// <summary>
        /// 작업순서 테이블에서 PrecedenceId로 선행을 제거한다
        /// </summary>
        public virtual void RemovePrecedence(long id)
        {
            var remove = Precedences.First(p => p.Id == id);
            RemovePrecedence(remove);
        }

        public virtual void ShiftActivitiesEarlier(Activity anchor, bool anchorToFixedOnly, bool autoFixed)
        {
            var targets = GetShiftTargets(anchor);
            if (targets.Count == 0)
                return;

            var plan = new ShiftPlan(
                anchor.ResourceCode,
                GetShiftReferenceTime(anchor, anchorToFixedOnly),
                targets
            );

            ShiftEarlier(new List<ShiftPlan> { plan }, anchor.ResourceCode, autoFixed, $"앞당기기 [{anchor.ResourceCode}]");
        }

        private List<Activity> GetShiftTargets(Activity anchor)
        {
            return GetActivities(a =>
                    a.StartTime >= anchor.StartTime &&
                    a.ResourceCode == anchor.ResourceCode &&
                    !a.ReadOnly && !a.Removed)
                .OrderBy(a => a.StartTime)
                .ToList();
        }

        public virtual void ShiftAllActivitiesEarlier(bool autoFixed)
        {
            var plans = GetActivities(a =>
                    !a.ReadOnly && !a.Removed && a.ResourceCode != "unassigned")
                .GroupBy(a => a.ResourceCode)
                .Where(g => IsEditableResource(g.Key))
                .Select(g => new ShiftPlan(
                    g.Key,
                    ActiveScenario.StartTime,
                    g.OrderBy(a => a.StartTime).ToList()))
                .ToList();

            if (plans.Count == 0)
                return;

            ShiftEarlier(plans, null, autoFixed, "전체 앞당기기");
        }

        private void ShiftEarlier(List<ShiftPlan> plans, string refreshScope, bool autoFixed, string logLabel)
        {
            var sw = Stopwatch.StartNew();
            // 여기서 열린 캐시만 이 호출에서 닫는다.
            bool ownsFixedStartCaches = OpenFixedStartCaches();

            try
            {
                // The sequences are refreshed before placing so that the previous and next links
                // match the current times, and again afterwards because placement reorders jobs.
                RefreshSequences(refreshScope, false);
                var options = BuildShiftEarlierOptions();
                // GetShiftFloor reads this field only during this batch. The finally block resets
                // it so that ordinary time adjustments ignore the start-date floor.
                _shiftEarlierOptions = options;                  // 배치 시야(시작일 하한 + 고정 작업)

                int placed = 0;
                int staleReorders = 0; // 작업 순서 변경으로 후행 시각이 미리 배치됐던 작업 수(배치 후 재정렬 횟수)
                foreach (var plan in plans)
                {
                    placed += plan.Targets.Count;
                    staleReorders += PlaceEarlier(plan, autoFixed, options);
                }

                var placeSpan = sw.Elapsed;
                RefreshSequences(refreshScope, false);
                _log.Debug("[로드 속도] {0} {1:F3}초 (설비 {2}개, 작업 {3}개, 순서변경 재정렬 {4}회) 배치 {5:F3}",
                    logLabel,
                    sw.Elapsed.TotalSeconds, plans.Count, placed, staleReorders, placeSpan.TotalSeconds);
            }
            finally
            {
                _shiftEarlierOptions = null;
                CloseFixedStartCaches(ownsFixedStartCaches);
            }
        }

        /// <summary>
        /// 앞당기기 배치 옵션을 모델 설정에서 만든다. 고정 작업 영역은 고정 배치 규칙이 켜진 경우에만 의미가 있다.
        /// </summary>
        private ShiftEarlierOptions BuildShiftEarlierOptions()
        {
            return new ShiftEarlierOptions(
                ShiftEarlierRespectStartDate,
                ShiftEarlierFillStartDateGap,
                RespectFixedStartOnPush && ShiftEarlierRespectFixedStart,
                ShiftEarlierFillFixedStartGap,
                GetDayStartTimeSpan());
        }

        private TimeSpan GetDayStartTimeSpan()
        {
            // A value that fails to parse, or falls outside 0:00 up to but not including 24:00,
            // falls back to midnight. This keeps the floor on the start date's own day.
            return TimeSpan.TryParse(GetDayStartTime(), out var span) && span >= TimeSpan.Zero && span < TimeSpan.FromDays(1)
                ? span
                : TimeSpan.Zero;
        }

        /// <summary>
        /// 시작일 기준 하한. 시작일 날짜 + 하루 시작 시각과 시작일 값 중 늦은 시각이며,
        /// 현재 준비시작보다 늦으면 현재 준비시작으로 낮춘다.
        /// </summary>
        private static DateTime? GetClampedShiftFloor(Activity activity, ShiftEarlierOptions options)
        {
            if (!options.RespectStartDate)
                return null;

            var startDate = activity.GetStartDate();
            if (startDate == null)
                return null;

            // Example: start date 03-05 14:00 with a 08:00 day start gives 03-05 14:00. A start
            // date of 03-05 00:00 gives 03-05 08:00, because the later of the two is used.
            var dayStart = startDate.Value.Date + options.DayStart;
            var ceiling = startDate.Value > dayStart ? startDate.Value : dayStart;
            // The floor is never later than the current prepare start. This means the floor only
            // stops the job moving earlier than it; it never pushes a job later than where it
            // already sits.
            return ceiling > activity.PrepareStartTime ? activity.PrepareStartTime : ceiling;
        }

        private DateTime? GetShiftFloor(Activity activity)
        {
            return _shiftEarlierOptions == null ? null : GetClampedShiftFloor(activity, _shiftEarlierOptions.Value);
        }

        private static IEnumerable<Activity> Overlapping(Activity activity, List<Activity> others)
        {
            return others.Where(a =>
                a.Id != activity.Id &&
                TimePeriodUtil.Overlap(activity.PrepareStartTime, activity.TeardownEndTime, a.PrepareStartTime, a.TeardownEndTime));
        }

        private static bool OverlapsAny(Activity activity, List<Activity> others) =>
            Overlapping(activity, others).Any();

        /// <summary>
        /// 준비시작이 하한보다 이르거나 고정 작업과 겹치면 하한 및 고정 작업 기준으로 다시 배치한다.
        /// 보정하지 못하면 원래 배치로 되돌리고 경고를 남긴다.
        /// </summary>
        private void HoldEarliestStart(Activity activity, DateTime earliest, List<Activity> fixedActs)
        {
            if (activity.PrepareStartTime >= earliest && !OverlapsAny(activity, fixedActs))
                return;

            var resource = GetResource(activity.ResourceCode);

            // 준비시작이 주어진 시각이 되도록 StartTime을 계산해 배치한다.
            void PlacePrepareStartAt(DateTime prepareStart)
            {
                activity.StartTime = resource.CalcEndTime(prepareStart, activity.GetConvertPrepareTime(), SptType.Prepare, activity.SptModel);
                RecalcDuration(activity, resourceChange: false, keepStartTime: true);
            }

            if (resource == null)
            {
                _log.Warn("[앞당기기] 설비를 찾지 못해 하한선을 적용하지 못함. 작업 {0} 설비 {1}", activity.Id, activity.ResourceCode);
                return;
            }

            var before = PlacedTimes.Of(activity);

            // Snap uses the floor as both the candidate and the minimum, so the job is never
            // placed in front of a fixed job if that would put it below the floor.
            PlacePrepareStartAt(SnapAroundFixedStart(activity, earliest, earliest, fixedActs));

            // 아직 고정 작업과 겹치면 겹치는 고정 작업들의 끝으로 옮긴다.
            var opposite = Overlapping(activity, fixedActs).ToList();
            // Placing after the latest end among all overlapping fixed jobs clears every one of
            // them in a single move, rather than stepping past them one by one.
            if (opposite.Count > 0)
                PlacePrepareStartAt(opposite.Max(a => a.TeardownEndTime));

            bool overlapped = OverlapsAny(activity, fixedActs);
            // Success needs all three: at or after the floor, clear of fixed jobs, and not earlier
            // than before the correction. Anything else is logged as a warning below.
            if (activity.PrepareStartTime >= earliest && !overlapped && activity.PrepareStartTime >= before.PrepareStart)
                return;

            // 보정이 작업을 더 앞당겼거나 고정 작업과 겹치면 원래 배치로 되돌린다.
            if (activity.PrepareStartTime < before.PrepareStart || overlapped)
                before.ApplyTo(activity);

            bool stillOverlapped = OverlapsAny(activity, fixedActs);
            var why = activity.PrepareStartTime < earliest
                ? (stillOverlapped ? "하한선 미달 + 고정 작업과 겹침" : "하한선 미달")
                : "고정 작업과 겹침";
            _log.Warn("[앞당기기] 하한선 보정을 끝내지 못함({0}). 작업 {1} 설비 {2} 하한 {3:MM-dd HH:mm} 결과 {4:MM-dd HH:mm}",
                why, activity.Id, activity.ResourceCode, earliest, activity.PrepareStartTime);
        }

        /// <summary>
        /// 대상 설비의 작업을 참조 시각부터 차례로 앞당겨 배치한다.
        /// 각 작업은 앞서 배치한 작업의 끝을 참조 시각으로 삼는다.
        /// 반환값은 배치 중 순서를 다시 정렬한 횟수이다.
        /// </summary>
        private int PlaceEarlier(ShiftPlan plan, bool autoFixed, ShiftEarlierOptions options)
        {
            int staleReorders = 0;
            var reference = plan.ReferenceTime;
            var pending = plan.Targets;
            // Fixed jobs are honoured only when the option is on and this resource actually has a
            // fixed job. This saves the snap and gap work on all other resources.
            bool respectFixed = options.RespectFixedStart && HasFixedStartActivity(plan.ResourceCode);

            // 고정 작업 회피는 수량이 1 이하인 설비에서만 적용한다.
            var resource = GetResource(plan.ResourceCode);            
            // A resource that cannot be found counts as single quantity here, so fixed-job
            // avoidance still applies to it.
            bool useShiftFixed = respectFixed
                && (resource == null || !(resource.Quantity > 1));
            var fixedActs = useShiftFixed
                ? GetFixedStartActivities(plan.ResourceCode)
                : new List<Activity>();
            // Reordering to fill gaps runs only when one of the gap options is active. Otherwise
            // jobs are placed strictly in start-time order, taking index 0 every time.
            bool fillGap = options.FillStartDateGap || (useShiftFixed && options.FillFixedStartGap);

            while (pending.Count > 0)
            {
                // A pick other than 0 means a later job jumped ahead to fill a gap. That counts as
                // an order change and triggers a sequence refresh below.
                int pick = fillGap ? PickNextToPlace(pending, reference, fixedActs, options) : 0;
                var activity = pending[pick];
                pending.RemoveAt(pick);
                bool orderChanged = pick != 0;

                // 고정 배치 정책: 고정 작업은 옮기지 않고 그 끝을 다음 참조 시각으로 삼는다.
                if (respectFixed && activity.IsFixedStartAnchored())
                {
                    // A fixed job is left where it is, but the reference only moves forward. A
                    // fixed job ending before the current reference does not pull later jobs back.
                    if (activity.TeardownEndTime > reference)
                        reference = activity.TeardownEndTime;
                    continue;
                }

                if (autoFixed)
                    activity.ApplyFixed(true);  // 앞당기기 대상 작업을 고정 변경

                // 시작일 하한이 참조 시각보다 늦으면 하한부터 배치한다.
                var floor = GetClampedShiftFloor(activity, options);
                var desiredPrepareStart = floor != null && floor.Value > reference ? floor.Value : reference;

                var startPlacement = desiredPrepareStart;

                if (useShiftFixed)
                    startPlacement = SnapAroundFixedStart(activity, startPlacement, startPlacement, fixedActs);

                var prepareMinutes = activity.GetConvertPrepareTime();
                // The start is derived through the resource calendar so that the prepare phase
                // begins at the placement. When the start date is not respected, or no prepare
                // time is needed, the placement itself becomes the start.
                activity.StartTime = options.RespectStartDate && resource != null && prepareMinutes > 0
                    ? resource.CalcEndTime(startPlacement, prepareMinutes, SptType.Prepare, activity.SptModel)
                    : startPlacement;
                activity.Updated = true;

                var prevAct = GetPrevActivity(activity);
                // If the job now starts before its previous job, the stored sequence is stale and
                // must be refreshed before the durations are recalculated.
                bool staleChanged = prevAct != null && activity.StartTime < prevAct.StartTime;
                if (orderChanged || staleChanged)
                {
                    RefreshSequences(activity.ResourceCode, false);
                    staleReorders++;
                }

                RecalcDuration(activity, false, false);

                AdjustTimesForShift(activity);

                // The floor is checked again after AdjustTimesForShift, since that adjustment can
                // move the prepare start back below the floor.
                if (floor != null)
                    HoldEarliestStart(activity, floor.Value, fixedActs);

                reference = activity.TeardownEndTime; // 배치된 작업의 끝을 다음 참조 시각으로
            }

            return staleReorders;
        }

        /// <summary>
        /// 미배치 목록에서 다음에 배치할 작업의 위치를 고른다.
        /// 시작일 하한이나 고정 작업에 막히지 않는 첫 작업을 고르며, 해당 빈 시간 채우기가 꺼져 있으면 막혀도 그 작업을 고른다.
        /// 모두 막히면 고정되지 않은 첫 작업(없으면 첫 작업)을 고른다.
        /// </summary>
        private int PickNextToPlace(List<Activity> pending, DateTime referenceTime, List<Activity> fixedActs, ShiftEarlierOptions options)
        {
            for (int i = 0; i < pending.Count; i++)
            {
                var activity = pending[i];

                if (options.RespectFixedStart && activity.IsFixedStartAnchored())
                {
                    if (!options.FillFixedStartGap)
                        return i;
                }
                else
                {
                    var floor = GetClampedShiftFloor(activity, options);
                    // A job is blocked when its floor lies after the reference, meaning placing it
                    // now would leave a gap.
                    bool floorBlocks = floor != null && floor.Value > referenceTime;

                    bool overlapsFixed = fixedActs.Count > 0
                        && SnapAroundFixedStart(activity, referenceTime, referenceTime, fixedActs) != referenceTime;

                    // A blocked job is still taken in order when the gap option for its kind of
                    // block is off. Only with filling on is it skipped in favour of a later job.
                    if (!floorBlocks && !overlapsFixed)
                        return i;

                    if (floorBlocks && !options.FillStartDateGap)
                        return i;

                    if (overlapsFixed && !options.FillFixedStartGap)
                        return i;
                }
            }

            if (!options.RespectFixedStart)
                return 0;

            // When every job is blocked, the first movable job is returned so the loop keeps
            // making progress. A fixed job is taken only when nothing else is left.
            var movable = pending.FindIndex(a => !a.IsFixedStartAnchored());
            return movable >= 0 ? movable : 0;
        }

        /// <summary>
        /// anchor보다 먼저 시작하는 같은 설비 작업 중 마지막 작업의 끝(없으면 시나리오 시작)을 참조 시각으로 한다.
        /// anchorToFixedOnly이면 고정 작업만 본다.
        /// </summary>
        private DateTime GetShiftReferenceTime(Activity anchor, bool anchorToFixedOnly)
        {
            return GetActivities(a =>
                    a.StartTime < anchor.StartTime
                    && a.ResourceCode == anchor.ResourceCode
                    && (!anchorToFixedOnly || a.IsFixed)
                    && !a.ReadOnly && !a.Removed)
                .OrderByDescending(a => a.StartTime).FirstOrDefault()?.TeardownEndTime ?? ActiveScenario.StartTime;
        }

        /// <summary> 작업 시간 변경 후 다음 작업들을 조정
        /// moveEarlier: 시간을 앞당기려고 하는지 여부(true) or 뒤로가기(false)
        /// </summary>
        public virtual void AdjustTimes(Activity activity, bool moveEarlier = false, bool isMoveAlone = true)
        {
            AdjustTimesCore(activity, moveEarlier, isMoveAlone, adjustDownstream: true);
        }

        /// <summary>
        /// "앞당기기" 배치용 조정. 후행 작업을 연쇄 조정하지 않는다.
        /// </summary>
        protected virtual void AdjustTimesForShift(Activity activity)
        {
            AdjustTimesCore(activity, false, true, adjustDownstream: false);
        }

        private void AdjustTimesCore(Activity activity, bool moveEarlier, bool isMoveAlone, bool adjustDownstream)
        {
            bool ownsFixedStartCaches = OpenFixedStartCaches();
            try
            {
                var selectedActivity = activity;
                AdjustNextActivityTime(activity, selectedActivity, isMoveAlone, adjustDownstream);

                if (!isMoveAlone)
                {
                    AdjustFollowingActivityTime(activity, selectedActivity, moveEarlier, isMoveAlone);
                }
            }
            finally
            {
                CloseFixedStartCaches(ownsFixedStartCaches);
            }
        }

        /// <summary>
        /// 설비별 고정 작업 목록 캐시를 연다. 이미 열려 있거나 고정 배치 규칙이 꺼져 있으면 false.
        /// </summary>
        private bool OpenFixedStartCaches()
        {
            if (!RespectFixedStartOnPush || _fixedStartResourcesCache != null)
                return false;

            var anchored = ScanFixedStartActivities();
            // Both caches are filled together and cleared together. HasFixedStartActivity tests
            // only the resource set, so the set must never be non-null while the groups are stale.
            _fixedStartActivitiesCache = GroupByResource(anchored);
            // The resource set also includes read-only fixed jobs, which GroupByResource drops. A
            // resource can therefore have a fixed job and still get an empty list.
            _fixedStartResourcesCache = anchored.Select(a => a.ResourceCode).ToHashSet();

            return true;
        }

        /// <summary>
        /// 삭제되지 않은 고정 작업을 모두 찾는다.
        /// </summary>
        protected virtual List<Activity> ScanFixedStartActivities() =>
            GetActivities(a => !a.Removed && a.IsFixedStartAnchored()).ToList();

        private static Dictionary<string, List<Activity>> GroupByResource(List<Activity> anchoredActivities)
        {
            return anchoredActivities
                .Where(a => !a.ReadOnly)
                .GroupBy(a => a.ResourceCode)
                .ToDictionary(g => g.Key, g => g.OrderBy(a => a.PrepareStartTime).ToList());
        }

        private void CloseFixedStartCaches(bool owned)
        {
            // Only the call that opened the caches clears them. Nested calls, such as
            // AdjustTimesCore inside ShiftEarlier, reuse the outer scan.
            if (!owned)
                return;

            _fixedStartResourcesCache = null;
            _fixedStartActivitiesCache = null;
        }

        /// <summary>
        /// 이 작업 이후 작업 시간 조정
        /// 이전 작업이 없으면 이 작업부터 시작
        /// </summary>
        /// <param name="activity">조정완료된 작업 (Chart는 현 객체와 같음)</param>
        /// <param name="selectedActivity">사용자 편집 작업 (Chart에서는 Move한 SubItem)</param>
        private void AdjustNextActivityTime(Activity activity, Activity selectedActivity, bool isMoveAlone = true, bool adjustDownstream = true)
        {
            var actOrg = activity;

            // 시작 작업 검색 -> 해당 작업 처음부터 조정
            var prevAct = GetPrevActivity(actOrg);

            if (prevAct != null)
            {
                actOrg = prevAct;
            }

            // 고정 배치 정책: 이 설비에 고정 작업이 있으면 시간이 더 바뀌지 않을 때까지 여러 번 조정한다.
            bool respectFixed = RespectFixedStartOnPush && HasFixedStartActivity(actOrg.ResourceCode);
            // The 50-pass cap ends the repeated adjustment even if times keep changing, because
            // moving jobs around fixed jobs can reorder the sequence between passes.
            int passes = respectFixed ? 50 : 1;

            for (int pass = 0; pass < passes; pass++)
            {
            if (pass > 0)
                RefreshSequences(actOrg.ResourceCode, false); // 앞 회차 조정으로 바뀐 순서를 반영

            var resource = GetResource(actOrg.ResourceCode);
            // 앞당기기 배치에서 고정 작업이 없는 단일 수량 설비는 이 작업만 조정한다.
            List<Activity> list;
            // In shift mode with no fixed jobs on a single-quantity resource, only this job is
            // adjusted. The next job in the plan is placed from this job's end anyway.
            if (adjustDownstream || respectFixed || resource == null || resource.Quantity > 1)
                list = GetNextActivitiesSorted(actOrg).Where(a => a.IsAccessible || FullAccessRight).ToList();
            else if (prevAct != null && (activity.IsAccessible || FullAccessRight))
                list = new List<Activity> { activity };
            else
                list = new List<Activity>();

            var activities = list;

            if (respectFixed && prevAct == null && !actOrg.IsFixedStartAnchored() && (actOrg.IsAccessible || FullAccessRight))
                activities.Insert(0, actOrg); // 첫 작업이면 맨 앞에 포함

            // 고정 작업 앞의 이전 작업이 고정 작업과 겹치면 이전 작업도 조정 대상에 포함
            if (respectFixed && prevAct != null && activity.IsFixedStartAnchored()
                && !prevAct.IsFixedStartAnchored() && !prevAct.ReadOnly
                && (prevAct.IsAccessible || FullAccessRight)
                && prevAct.TeardownEndTime > activity.PrepareStartTime)
            {
                activities.Insert(0, prevAct);
            }

            // A snapshot of the times is kept only under the fixed-start policy, because it is
            // used only to detect whether a pass changed anything.
            var before = respectFixed
                ? activities.ToDictionary(a => a.Id, a => (a.PrepareStartTime, a.TeardownEndTime))
                : null;

            int count = activities.Count;
            for (int i = 0; i < count; i++)
            {
                var actTarget = activities[i];

                if (actTarget == null || !IsEditableResource(actTarget.ResourceCode))
                    continue;

                AddChartRecalcTargetDatas(actTarget);

                TraceActivity($"AdjustNextActivityTime act ID = {actTarget.Id}");
                TraceLog($"AdjustNextActivityTime act ID = {actTarget.Id}");

                UpdateValidResourceCnt(actTarget);
                var prevEndTime = GetPrevEndTime(actTarget);

                if (AdjustActivityTime(actTarget, prevEndTime, false, false))
                {
                    // 고정 배치 정책: 조정 후 다음 작업보다 늦게 시작하면 순서를 다시 정렬한다.
                    if (respectFixed && actTarget.NextActivityId != EntityConstants.InvalidActivityId)
                    {
                        var nextActTarget = GetActivityById(actTarget.NextActivityId);
                        if (nextActTarget != null && actTarget.PrepareStartTime > nextActTarget.PrepareStartTime)
                        {
                            RefreshSequences(actOrg.ResourceCode, false);
                        }
                    }

                    // 다음 작업 조정
                    if (actTarget.Id != selectedActivity.Id && actTarget.FollowingActivities.Count > 0
                        && !isMoveAlone)
                    {
                        AdjustFollowingActivityTime(actTarget, selectedActivity, false, isMoveAlone);
                    }
                }
            }

            // 이번 회차에 바뀐 작업이 없으면 종료
            if (!respectFixed || !activities.Any(a =>
                    !before.TryGetValue(a.Id, out var b) || b.PrepareStartTime != a.PrepareStartTime || b.TeardownEndTime != a.TeardownEndTime))
                break;

            } // for
        }

        /// <summary>
        /// 이 작업이 시작할 수 있는 시각
        /// - 이전 작업이 없거나 읽기 전용이면 현재 준비시작
        /// - 설비 수량이 부족하면 이전 작업의 끝
        /// - 그 외에는 설비 수량 안에서 가능한 시각
        /// 고정 배치 정책이 켜져 있으면 고정 작업 구간을 피한다.
        /// </summary>
        public virtual DateTime GetPrevEndTime(Activity activity)
        {
            var prepareStart = activity.PrepareStartTime;
            var prevAct = GetPrevActivity(activity);

            DateTime candidate;

            if (prevAct == null || prevAct.ReadOnly)
            {
                candidate = prepareStart;
            }
            else
            {
                var prepEnd = prevAct.TeardownEndTime;
                var resource = GetResource(activity.ResourceCode);

                if (resource == null)
                    candidate = prepEnd;
                else
                {
                    var qty = resource.Quantity;

                    // The previous job's end is used when a single-quantity resource cannot host
                    // both jobs' counts at once, or when the previous job already uses the full
                    // quantity.
                    if ((qty == 1 && qty < prevAct.ResourceCnt + activity.ResourceCnt) || prevAct.ResourceCnt == qty)
                    {
                        candidate = prepEnd;
                    }
                    else
                    {
                        candidate = GetInsideMaxTime(activity, qty, prepareStart);
                    }
                }
            }

            return SkipFixedStartObstacles(activity, candidate, MinAllowedStart(prevAct));
        }

        /// <summary>
        /// 고정 작업 앞으로 옮길 때 허용되는 가장 이른 시각. 이전 작업이 있으면 그 끝, 없으면 시나리오 시작.
        /// </summary>
        private DateTime MinAllowedStart(Activity prevAct)
        {
            if (prevAct == null || prevAct.ReadOnly)
                return ActiveScenario.StartTime;

            return prevAct.TeardownEndTime;
        }

        /// <summary>
        /// 후보 시작 시각이 같은 설비의 고정 작업 구간과 겹치면 고정 작업 앞이나 뒤로 옮긴다.
        /// 고정 작업 자신, 고정 작업이 없는 설비, 수량이 1보다 큰 설비는 그대로 둔다.
        /// </summary>
        private DateTime SkipFixedStartObstacles(Activity moving, DateTime candidateStart, DateTime minStart)
        {
            if (!RespectFixedStartOnPush || moving == null)
                return candidateStart;

            if (moving.IsFixedStartAnchored())
                return candidateStart;

            if (!HasFixedStartActivity(moving.ResourceCode))
                return candidateStart;

            var resource = GetResource(moving.ResourceCode);
            if (resource != null && resource.Quantity > 1)
                return candidateStart;

            // 앞당기기 중에는 시작일 하한보다 앞으로 옮기지 않는다.
            var shiftFloor = GetShiftFloor(moving);
            // During shift placement the minimum is raised to the start-date floor, so moving a
            // job in front of a fixed job never breaks its floor.
            if (shiftFloor != null && shiftFloor.Value > minStart)
                minStart = shiftFloor.Value;

            return SnapAroundFixedStart(moving, candidateStart, minStart, GetFixedStartActivities(moving.ResourceCode));
        }

        /// <summary>
        /// 설비의 고정 작업 목록. 캐시가 열려 있으면 캐시를 쓴다.
        /// </summary>
        private List<Activity> GetFixedStartActivities(string resourceCode)
        {
            var groups = _fixedStartActivitiesCache ?? GroupByResource(ScanFixedStartActivities());
            return groups.TryGetValue(resourceCode, out var fixedActs) ? fixedActs : new List<Activity>();
        }

        /// <summary>
        /// 후보 시작 시각이 고정 작업 구간과 겹치면 고정 작업 앞(가능할 때) 또는 뒤로 옮긴다.
        /// fixedActs는 같은 설비의 고정 작업.
        /// </summary>
        private static DateTime SnapAroundFixedStart(Activity moving, DateTime candidateStart, DateTime minStart, List<Activity> fixedActs)
        {
            // The moving job's own span, prepare start to teardown end, is the width tested
            // against fixed jobs. A zero or negative span is widened to one minute so an instant
            // still detects overlap with a fixed block.
            var span = moving.TeardownEndTime - moving.PrepareStartTime;
            if (span <= TimeSpan.Zero)
                span = TimeSpan.FromMinutes(1);

            // 처음으로 겹치는 고정 작업을 찾는다.
            var first = fixedActs.FirstOrDefault(a =>
                TimePeriodUtil.Overlap(candidateStart, candidateStart.Add(span), a.PrepareStartTime, a.TeardownEndTime));
            if (first == null)
                return candidateStart;

            // 고정 작업의 중간보다 앞이면 고정 작업 바로 앞에 둘 수 있는지 본다.
            var midPoint = first.PrepareStartTime + TimeSpan.FromTicks((first.TeardownEndTime - first.PrepareStartTime).Ticks / 2);
            if (candidateStart < midPoint)
            {
                var frontStart = first.PrepareStartTime - span;
                // The front slot is used only if it does not go below minStart and clears every
                // fixed job, not just the first one. Otherwise the job is pushed past the fixed
                // jobs instead.
                if (frontStart >= minStart && !fixedActs.Any(a =>
                        TimePeriodUtil.Overlap(frontStart, frontStart.Add(span), a.PrepareStartTime, a.TeardownEndTime)))
                    return frontStart;
            }

            // 그 외에는 겹치지 않을 때까지 고정 작업 뒤로 민다.
            var cursor = candidateStart;
            // Each pass jumps the cursor to the end of the first fixed job it still overlaps.
            // Adjacent fixed jobs are crossed one per pass, and the loop stops after 100 jumps
            // even if an overlap remains.
            for (int guard = 0; guard < 100; guard++)
            {
                bool shifted = false;
                var overlap = fixedActs.FirstOrDefault(a =>
                    TimePeriodUtil.Overlap(cursor, cursor.Add(span), a.PrepareStartTime, a.TeardownEndTime));
                // The TeardownEndTime > cursor check ensures each jump moves the cursor forward,
                // so the loop cannot spin on the same fixed job.
                if (overlap != null && overlap.TeardownEndTime > cursor)
                {
                    cursor = overlap.TeardownEndTime;
                    shifted = true;
                }

                if (!shifted)
                    break;
            }

            return cursor;
        }

        /// <summary>
        /// 설비에 고정 작업이 있는지 여부. 캐시가 열려 있으면 캐시를 쓴다.
        /// </summary>
        private bool HasFixedStartActivity(string resourceCode)
        {
            if (!RespectFixedStartOnPush || string.IsNullOrEmpty(resourceCode))
                return false;

            if (_fixedStartResourcesCache != null)
                return _fixedStartResourcesCache.Contains(resourceCode);

            return GetActivities(a => a.ResourceCode == resourceCode && !a.Removed
                && a.IsFixedStartAnchored()).Any();
        }
    }
}
