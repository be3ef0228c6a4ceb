/*
 * Holds the model's lookup, scheduling-time and backend-sync logic over the shared Activities,
 * Precedences, Resources, Parameters and WorkCalendars collections. Sync methods gather in-memory
 * state and hand it to Proxy with scenario name, version and login from GetProxySyncArgs, while
 * the Api methods go through ApiProxy and check its connection first. Activity lookups resolve ids
 * against Activities and walk Next/Prev id chains. A start time is computed by GetStartTime adding
 * the lead time from GetLeadTime (first precedence plus the preceding activity's times) and then
 * letting the resource move it into working time. Parameter getters turn the CALENDAR_PRESET,
 * PLAN_START_TIME, FIX_DURATION and LOCKED_DURATION values into dates and offsets.
 */
using Newtonsoft.Json;
using NLog.Targets;
using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using WebSocketSharp;
using Task = System.Threading.Tasks.Task;
using System.Runtime;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        // Work Calendar
        public virtual WorkCalendar LoadWorkCalendar(string resourceCode, DateTime date)
        {
            var preset = GetParameter("CALENDAR_PRESET")?.ParamValue ?? "";
            // A calendar of the day that was added locally and is not yet synced wins over the backend copy.
            // Otherwise the resource's calendar for the date is fetched using the CALENDAR_PRESET
            // parameter, or an empty preset if it is absent.
            var wc = WorkCalendars.Find(c => c.ResourceCode == resourceCode && c.Added && c.WorkDate?.Date == date.Date);
            if (wc != null) return wc;

            var cal = Proxy.LoadWorkCalendar(preset, resourceCode, date);
            var res = GetResource(resourceCode);
            // Null when the backend has no calendar for the day or the resource code is not loaded
            // in Resources, so callers must handle a missing calendar.
            if (cal == null || res == null) return null;
            // Read from the backend: not an added calendar (the constructor marks new ones added),
            // so RemoveWorkCalendar flags it removed for the next Sync.
            return new WorkCalendar(cal.ID, res, cal.PRESET_NAME, cal.DAILY_WORK_PATTERN
                , cal.WORK_DATE ?? date, cal.SEGMENT) { Added = false };
        }

        /// <summary>
        /// 상위 리소스 기준 Daily Pattern 를 로드한다.
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public virtual (string, string) LoadParentDailyWorkPattern(Resource resource, DateTime date)
        {
            // Uses the same CALENDAR_PRESET lookup as LoadWorkCalendar, so both read calendars
            // from one preset.
            var preset = GetParameter("CALENDAR_PRESET")?.ParamValue ?? "";
            return Proxy.LoadParentDailyWorkPattern(preset, resource, date);
        }

        // CRUD(WC)
        public virtual void RemoveWorkCalendar(WorkCalendar workCalendar)
        {
            // Calendars that were only added locally are dropped outright, since the backend never
            // had them. Persisted ones are kept, flagged Removed, and re-added so the next Sync
            // deletes them, in place of the copy of the same day an earlier save left (which each
            // Sync would write back).
            if (workCalendar.Added)
            {
                WorkCalendars.Remove(workCalendar);
            }
            else
            {
                workCalendar.Removed = true;
                WorkCalendars.RemoveAll(c => c.Key() == workCalendar.Key());
                WorkCalendars.Add(workCalendar);
            }
        }

        // CRUD(Sync)
        public virtual bool ExecuteSql(string sql)
        {
            return Proxy.ExecuteSql(sql);
        }

        // Sync
        public virtual async Task<bool> Sync(HashSet<string> auditTables, SystemConfiguration systemConfig)
        {
            // Without a logged-in user nothing is sent and Dirty stays set.
            if(LoginUser == null) return false;
            // Parameters
            var paramList = Parameters.Select(p => p.Value).ToList();

            // _18 timeline sync
            // InventoryTrend
            var invenTrendList = InventoryTrends?.SelectMany(i => i.Value).ToList();

            // Activities
            var activityList = GetActivitiesExceptReplication().ToList();
            var resourceList = Resources.Select(r => r.Value).ToList();

            var syncArgs = GetProxySyncArgs(auditTables);
            bool res = await Proxy.Sync(syncArgs, activityList, invenTrendList, paramList, resourceList, WorkCalendars, BreakCalendars
                ,systemConfig);
            // Dirty is cleared only when the proxy reports success, so a failed sync keeps the
            // model marked as changed for a later retry.
            if (res) Dirty = false;

            return res;
        }

        /// <summary>
        /// Requires ActiveScenario to be set, because its name, version and end time are read
        /// directly; a missing login becomes an empty login id.
        /// </summary>
        protected ProxySyncArgs GetProxySyncArgs(HashSet<string> auditTables)
        {
            // _18 timeline sync
            return new ProxySyncArgs(
                auditTables,
                ActiveScenario.Name,
                ActiveScenario.Version,
                ActiveScenario.EndTime,
                LoginUser?.LoginId ?? "");
        }

        #region HumanResource Sync
        public virtual async Task<bool> SyncHumanResources(HashSet<string> auditTables)
        {
            // Flattens the per-key lists of HumanResources into one list before sending.
            var syncArgs = GetProxySyncArgs(auditTables);
            var humanResourceList = this.HumanResources.SelectMany(a => a.Value).ToList();
            if (HumanResources.Count > 0)
            {
                humanResourceList.Add(humanResourceList.First());
                var duplicateGroup = humanResourceList
                .GroupBy(h => new { h.PlantCode, h.DivisionCode, h.SkillCode, h.StartTime })
                .Where(g => g.Count() > 1)
                .Select(g => g.Key)
                .ToList();
                if (duplicateGroup != null && duplicateGroup.Count > 0)
                {
                    ClearHumanResources();
                    ClearHumanResourceCapacities();
                    CalcHumanResources();
                    humanResourceList = this.HumanResources.SelectMany(a => a.Value).ToList();
                }
            }
            // The proxy is called only when there is at least one entry, and the method returns
            // true whatever the proxy call does.
            if (humanResourceList?.Count() > 0)
            {
                await Proxy.SyncSppHumanCapaPlan(syncArgs, humanResourceList);
            }
            return true;
        }
        #endregion

        #region ResourceBreakSync
        /// <summary>
        /// Sends only the resources GetResources returns, meaning visible (or all with full access)
        /// resources of type "M".
        /// </summary>
        public virtual void SyncResourceBreak()
        {
            // _18 timeline sync
            Proxy.SyncResourceBreak(
                ActiveScenario.Name,
                ActiveScenario.Version,
                LoginUser?.LoginId ?? string.Empty,
                this.GetResources());
        }
        #endregion

        #region Parameter
        public virtual void SyncParameters(List<Parameter> parameters)
        {
            // _18 timeline sync
            Proxy.SyncParameters(parameters,
                ActiveScenario.Name,
                ActiveScenario.Version,
                LoginUser?.LoginId ?? string.Empty);
        }
        #endregion

        #region UserConfigs
        /// <summary>
        /// Nothing is stored when no user is logged in.
        /// </summary>
        public virtual void SyncLocaleConfig(string locale)
        {
            if (LoginUser != null)
            {
                Proxy.SyncUserConfig(LoginUser.LoginId, "LOCALE", locale);
            }
        }
        #endregion

        #region Api
        public virtual RequestArgs ScenarioPublish()
        {
            // An offline ApiProxy yields a NoWebConnection result instead of a call, so the caller
            // always gets a RequestArgs to inspect.
            if (!ApiProxy.IsConnected)
            {
                return new RequestArgs(nameof(SyncPlanResource.NoWebConnection));
            }

            var res = ApiProxy.ScenarioPublish();
            if (res.IsSuccess)
            {
                // The local scenario flag is set only after the server confirms, keeping it in
                // step with the backend.
                ActiveScenario.UpdateIsPublished(true);
            }
            return res;
        }

        public virtual RequestArgs ScenarioFinal()
        {
            if (!ApiProxy.IsConnected)
            {
                return new RequestArgs(nameof(SyncPlanResource.NoWebConnection));
            }

            var res = ApiProxy.ScenarioFinal();
            if (res.IsSuccess)
            {
                // Same pattern as publishing: the final flag follows a successful response only.
                ActiveScenario.UpdateIsFinal(true);
            }
            return res;
        }

        public virtual RequestArgs CreatePsi()
        {
            if (!ApiProxy.IsConnected)
            {
                return new RequestArgs(nameof(SyncPlanResource.NoWebConnection));
            }

            // Checks run in order: connection, then login, then a loaded scenario, and the first
            // failing one decides the returned message.
            if (!LoggedIn())
            {
                return new RequestArgs(nameof(SyncPlanResource.NotLogin));
            }

            if (!Loaded())
            {
                return new RequestArgs(nameof(SyncPlanResource.NoScenarioSelect));
            }

            return ApiProxy.CreatePsi();
        }

        public virtual RequestArgs CopyScenario(string srcScenarioName, string srcScenarioVersion, string scenarioVersion, string description)
        {
            return ApiProxy.CopyScenario(srcScenarioName, srcScenarioVersion, scenarioVersion, description);
        }

        public virtual RequestArgs RunBatchJob(string batchJobName)
        {
            if (!ApiProxy.IsConnected)
            {
                return new RequestArgs(nameof(SyncPlanResource.NoWebConnection));
            }

            return ApiProxy.RunBatchJob(batchJobName);
        }

        public virtual RequestArgs LoadLatestBatchHistory(string batchJobName)
        {
            if (!ApiProxy.IsConnected)
            {
                return new RequestArgs(nameof(SyncPlanResource.NoWebConnection));
            }

            return ApiProxy.LoadLatestBatchHistory(batchJobName);
        }

        public virtual bool IsApiConnected()
        {
            return ApiProxy.IsConnected;
        }
        #endregion

        // Activity

        public long GetMaxActivityId()
        {
            // Enumerable.Max on an empty Activities list throws InvalidOperationException, so this
            // needs at least one activity.
            return Activities.Max(a => a.Id);
        }

        public IEnumerable<Activity> GetActivities(Func<Activity, bool> predicate)
        {
            return Activities.Where(predicate);
        }

        public IEnumerable<Activity> GetActivitiesExceptReplication(Func<Activity, bool> predicate)
        {
            // Replication activities are removed before the caller's predicate runs, so the
            // predicate never sees them.
            return Activities.Where(a => !a.IsReplicationActivity()).Where(predicate);
        }

        public IEnumerable<Activity> GetActivitiesExceptReplication()
        {
            return Activities.Where(a => !a.IsReplicationActivity());
        }

        public IEnumerable<Activity> GetFollowingActivities(Activity activity)
        {
            if (activity == null)
            {
                return [];
            }
            // Resolves the stored following ids against Activities; ids with no loaded activity
            // are skipped.
            return GetActivitiesByIds(activity.FollowingActivities);
        }

        public IEnumerable<Activity> GetPrecedingActivities(Activity activity)
        {
            if (activity == null)
            {
                return [];
            }
            return GetActivitiesByIds(activity.PrecedingActivities);
        }

        private IEnumerable<Activity> GetActivitiesByIds(IEnumerable<long> ids)
        {
            if (ids == null)
            {
                return [];
            }
            // Result is lazy and scans Activities for each id match, so it reflects the list at
            // enumeration time.
            return Activities.Where(a => ids.Contains(a.Id));
        }

        public IEnumerable<Activity> GetActivitiesByIdsExceptReplication(IEnumerable<long> ids)
        {
            // Unlike GetActivitiesByIds, a null ids argument is not turned into an empty result
            // here.
            return Activities.Where(a => ids.Contains(a.Id) && !a.IsReplicationActivity());
        }

        public Activity GetActivityById(long id)
        {
            // Returns the first activity with the id, or null when none matches.
            return Activities.Find(a => a.Id == id);
        }

        /// <summary>
        /// ID로 operation 을 조회한다.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Activity GetActivityById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            // Convert.ToInt64 throws FormatException for a non-numeric string; only null or empty
            // returns null.
            return GetActivityById(Convert.ToInt64(id));
        }

        /// <summary>
        /// 후행 오퍼레이션(리소스가 같은 follows 가 아닌 오퍼레이션)을 read 시점 순으로 정렬한다.
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public List<Activity> GetNextActivitiesSorted(Activity activity)
        {
            var list = new List<Activity>();
            // Follows NextActivityId links from the given activity, so the list holds the chain
            // after it in link order, excluding the activity itself.
            if (activity == null || activity.NextActivityId == EntityConstants.InvalidActivityId) return list;

            var nextActivity = GetActivityById(activity.NextActivityId);
            // The walk stops at the first id that resolves to no activity or to an activity
            // carrying the invalid id.
            while (nextActivity != null && nextActivity.Id != EntityConstants.InvalidActivityId)
            {
                list.Add(nextActivity);
                nextActivity = GetActivityById(nextActivity.NextActivityId);
            }
            
            return list;
        }

        /// <summary>
        /// 전행 오퍼레이션(리소스가 같은 follows 가 아닌 오퍼레이션)을 read 시점 순으로 정렬한다.
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public List<Activity> GetPrevActivities(Activity activity)
        {
            var list = new List<Activity>();
            // Mirrors GetNextActivitiesSorted along PrevActivityId, so the list runs from the
            // nearest predecessor backwards.
            if (activity == null || activity.PrevActivityId == EntityConstants.InvalidActivityId) return list;

            var prevActivity = GetActivityById(activity.PrevActivityId);
            while (prevActivity != null && prevActivity.Id != EntityConstants.InvalidActivityId)
            {
                list.Add(prevActivity);
                prevActivity = GetActivityById(prevActivity.PrevActivityId);
            }
            return list;
        }

        // 동일 리소스의 전행 오퍼레이션
        private Activity GetPrevActivity(Activity activity)
        {
            // An activity without a resource code has no predecessor on a resource, so no setup
            // lookup follows from it.
            if (activity == null || activity.ResourceCode == null || activity.ResourceCode.Length == 0) return null;
            return GetActivityById(activity.PrevActivityId);
        }

        // Precedence
        public IEnumerable<Precedence> GetPrecedences(Func<Precedence, bool> predicate)
        {
            return Precedences.Where(predicate);
        }

        // 셋업 타임 조회
        private double GetSetupTime(Activity activity)
        {
            // 전행 오퍼레이션이 없으면 셋업 조회를 하지 않는다.
            if (activity == null || activity.ItemCode == null || activity.ItemCode.Length == 0) return 0;
            // The predecessor is the activity linked by PrevActivityId, i.e. the one before it in
            // the same resource's sequence.
            Activity prevActivity = GetPrevActivity(activity);
            if (prevActivity == null) return 0;
            return GetSetupTime(prevActivity, activity);
        }

        // 셋업 타임 조회
        private double GetSetupTime(Activity prevActivity, Activity nextActivity)
        {
            // 후행 오퍼레이션이 없으면 셋업 조회를 하지 않는다.
            if (nextActivity == null || nextActivity.ItemCode == null || nextActivity.ItemCode.Length == 0) return 0;
            if (prevActivity == null) return 0;

            // 공정 상태가 생산완료인경우 셋업 조회를 하지 않는다
            if (!ReadOnlyActivityGetSetupTime && prevActivity.OperationStatus == (int)ActivityStatusCode.Closed)
            {
                return 0;
            }
            // 전행 오퍼레이션의 리소스로 셋업 타임을 조회한다.
            Resource res = GetResource(prevActivity.ResourceCode);
            // Setup is taken from the predecessor's resource for the pair of items; an unknown
            // resource gives 0.
            return res?.GetSetupTime(prevActivity, nextActivity) ?? 0;
        }

        private static DateTime GetPrepareStartTime(Activity activity, DateTime est, bool moveEarlier = false)
        {
            // Returns the later of est and the activity's PrepareStartTime, or est outright when
            // moveEarlier is set; for example PrepareStartTime 08:00 and est 09:00 gives 09:00,
            // while est 07:00 keeps 08:00 unless moveEarlier.
            if (activity == null) return est;
            var pst = activity.PrepareStartTime;
            if (moveEarlier || est.CompareTo(pst) > 0)
                pst = est;
            return pst;
        }

        /// <summary>
        /// 주어진 시작 시간(<c>start</c>)에 리드 타임을 적용하고 주어진 작업 (<c>activity</c>) 이 배치된 자원 (<c>resource</c>) 의 근무시간을 반영하여 오퍼레이션 스케쥴 시작 시간을 계산한다.
        /// 
        /// ### 계산 규칙:
        /// - <c>activity</c> 가 <c>null</c> 일 경우, <c>DateTime.MinValue</c> 를 반환합니다.
        /// - <c>GetLeadTime</c> 메서드를 통해 계산된 리드 타임(분)을 <c>start</c> 에 더합니다.
        /// - 만약 <c>resource</c> 가 존재하는 경우, 자원의 근무 시간에 맞게 시작 시간을 조정합니다.
        ///   
        /// ### 반환값:
        /// -리드 타임 및 근무시간 조정이 반영된 스케줄 시작 시간.
        /// </summary>
        public DateTime GetStartTime(Activity activity, DateTime start, bool moveEarlier = false)
        {
            if (activity == null)
                return DateTime.MinValue;
            // The lead time is measured from the activity's own StartTime, not from the start
            // argument, and may be negative, which pulls the start earlier.
            var lt = GetLeadTime(activity, moveEarlier);
            start = start.AddMinutes(lt);
            var res = GetResource(activity.ResourceCode);
            // Without a loaded resource the lead-adjusted time is returned unchanged; with one,
            // the resource moves it into its working time.
            if (res != null)
                start = res.GetStartTime(start);

            return start;
        }

        /// <summary>
        /// 대상 operation 의 선행 관계(Precedence)의 관계 유형과 이동 시간(MoveTime)을 활용하여
        /// operation 의 시작 시간에 더할 리드 타임을 계산한다.
        /// </summary>
        /// <param name="activity">대상 operation</param>
        /// <returns>시작 시간에 더할 리드 타임(분)</returns>
        private double GetLeadTime(Activity activity, bool moveEarlier = false)
            => GetLeadTime(activity, activity?.StartTime ?? default, moveEarlier);

        /// <summary>
        /// The lead time for the activity starting at the given time instead of its own start.
        /// </summary>
        private double GetLeadTime(Activity activity, DateTime start, bool moveEarlier)
        {
            // With IgnoreTaskRelation set, precedences add no lead time at all.
            if (activity == null || IgnoreTaskRelation)
                return 0.0;

            // Only the first precedence whose following activity is this one counts; further
            // incoming precedences are not considered.
            Precedence prec = GetPrecedences(p => p.FollowingActivityId == activity.Id).FirstOrDefault();
            if (prec == null) return 0;
            Activity prevAct = GetActivityById(prec.PrecedingActivityId);
            if (prevAct == null) return 0;

            DateTime prevTime;
            // RelationType must have at least one character, since Substring throws on an empty
            // string; the first letter picks which time of the preceding activity is the
            // reference.
            var codes = prec.RelationType.Substring(0, 1);
            prevTime = default;

            switch (codes)
            {
                case "S":
                    prevTime = prevAct.StartTime;
                    break;
                case "E":
                    prevTime = prevAct.EndTime;
                    break;
            }

            // Gap in minutes between the given start and the reference time; for example the
            // predecessor ends at 10:00 and start is 10:30, giving 30.
            var timeSpan = Convert.ToDecimal((start - prevTime).TotalMinutes);
            // With 'B' in the relation and MoveTime within the gap, no lead is added unless
            // moveEarlier: MoveTime 20 against a gap of 30 gives 0, so the start stays 10:30.
            if (prec.RelationType.Contains('B') && prec.MoveTime <= timeSpan && !moveEarlier)
            {
                timeSpan = 0;
            }
            else
            {
                // Otherwise the lead is MoveTime minus the gap: MoveTime 60 and gap 30 gives 30,
                // moving the start to 11:00; MoveTime 20 without 'B' gives -10, moving it back to
                // 10:20.
                timeSpan = prec.MoveTime - timeSpan;
            }
            // Only a non-zero adjustment is traced, with the gap, the added minutes and the
            // precedence that produced them.
            if (timeSpan != 0)
            {
                DebugUtil.TraceLog($"GetLeadTime Start = {start.ToString("yyyy-MM-dd HH:mm")}, Prev Date Duration = {(start - prevTime).TotalMinutes}, add duration = {timeSpan} ( Precedence RelationType = {prec.RelationType}, MoveTime = {prec.MoveTime} )");
                DebugUtil.TraceActivity($"GetLeadTime Start = {start.ToString("yyyy-MM-dd HH:mm")}, Prev Date Duration = {(start - prevTime).TotalMinutes}, add duration = {timeSpan} ( Precedence RelationType = {prec.RelationType}, MoveTime = {prec.MoveTime} )");
            }
            return Convert.ToDouble(timeSpan);
        }

        /// <summary>
        /// 작업 스케쥴에 따른 소요 시간을 구한다. 준비 시간 및 리드 타임은 포함되지 않는다.
        /// </summary>
        public double GetProcessingDuration(Activity activity)
        {
            if (activity == null || activity.ResourceCode == null)
                return 0.0;
            Resource resource = GetResource(activity.ResourceCode);
            if (resource == null)
                return 0.0;
            // Delegates to the resource so the duration between start and end follows that
            // resource's own rules; no resource code or unknown resource gives 0.
            return resource.GetDuration(activity.StartTime, activity.EndTime);
        }

        public List<InventoryTrend> GetInventoryTrend(string itemCode)
        {
            // A null item code or missing trend map gives a fresh empty list rather than null.
            if (itemCode == null || InventoryTrends == null) return new List<InventoryTrend>();
            InventoryTrends.TryGetValue(itemCode, out List<InventoryTrend> ivList);
            // For a known item the stored list itself is returned, so changes to it change the
            // model's trend data.
            return ivList ?? new List<InventoryTrend>();
        }

        /// <summary>
        /// 재고 이동 경로 정보를 SPP_INVENTORY에서 조회함
        /// </summary>
        /// <param name="itemCode">품목 코드</param>
        /// <returns>재고 이동 경로 목록</returns>
        public List<InventoryTrend> GetIncomingInventory(string itemCode)
        {
            // Builds new trend entries by joining inventory rows to item rows on ITEM_ID and
            // keeping the requested item code; an item code with no rows gives an empty list.
            return (from inv in SppInventoriesList
                    // SPP_INVENTORY의 ITEM_ID와 SPP_ITEM의 ITEM_ID로 INNER JOIN 수행
                    join item in SppItemsList on inv.ITEM_ID equals item.ITEM_ID
                    where item.ITEM_CODE == itemCode // 품목 코드 필터링
                    select new InventoryTrend(                       // 필요한 필드만 선택
                        inv.PLANT_CODE,
                        item.ITEM_CODE,
                        item.ITEM_NAME,
                        item.ITEM_TYPE,
                        TimeConvert?.ToLocalDateTime(inv.ARRIVAL_DATE) ?? inv.ARRIVAL_DATE,
                        inv.QUANTITY
                    )).ToList();
        }

        // Param

        public Parameter GetParameter(string paramCode)
        {
            // Returns null for a code that is not loaded, which the getters below turn into
            // defaults.
            Parameters.TryGetValue(paramCode, out Parameter param);
            return param;
        }
        public string GetDayStartTime()
        {
            return GetParameter("DAY_START_TIME")?.ParamValue ?? "00:00";
        }

        public bool GetParameterDisplayUnCriticalItemInventory()
        {
            Parameter param = GetParameter("SG_DISPLAY_UNCRITICAL_INV");
            // Only the exact value "Y" turns the display on; any other value or a missing
            // parameter means off.
            return param != null && param.ParamValue == "Y";
        }

        public DateTime? GetPlanStartTime()
        {
            string paramValue = GetParameter("PLAN_START_TIME")?.ParamValue;
            DateTime? result = null;

            if (!string.IsNullOrWhiteSpace(paramValue))
            {
                // DateTime.Parse uses the current culture and throws on text it cannot read; blank
                // or missing values give null.
                result = DateTime.Parse(paramValue);
            }

            return result;
        }

        public DateTime GetFixDuration()
        {
            Parameter param = GetParameter("FIX_DURATION");
            DateTime? planStartTime = GetPlanStartTime();

            // Without PLAN_START_TIME the scenario start is returned and FIX_DURATION is not
            // applied.
            DateTime result = ActiveScenario.StartTime;
            if (planStartTime.HasValue)
            {
                result = planStartTime.Value;

                if (param != null)
                {
                    result = result.AddDays(Convert.ToDouble(param.ParamValue));
                }
            }
            return result;
        }

        public virtual void SetFixDuration(DateTime fixDate)
        {
            // Falls back to the scenario start when no plan start is set.
            DateTime planStart = GetPlanStartTime() ?? ActiveScenario.StartTime;
            var ts = fixDate - planStart;
            // TimeSpan.Days drops the partial day, so a gap of 2 days 20 hours stores 2, and a
            // date before the plan start stores a negative count.
            var diffDays = ts.Days;
            var param = GetParameter("FIX_DURATION");
            // Only an existing FIX_DURATION parameter is changed; when it is absent the call does
            // nothing.
            if (param == null) return;
            param.ParamValue = diffDays.ToString();
            // Updated marks the parameter so it is sent with the next parameter sync.
            param.Updated = true;
            Parameters["FIX_DURATION"] = param;
        }

        public DateTime GetLockedDuration()
        {
            Parameter param = GetParameter("LOCKED_DURATION");
            DateTime? planStartTime = GetPlanStartTime();

            DateTime result = ActiveScenario.StartTime;
            if (planStartTime.HasValue)
            {
                result = planStartTime.Value;

                if (param != null)
                {
                    // LOCKED_DURATION is read in minutes, unlike FIX_DURATION in days: a value of
                    // 90 gives plan start plus an hour and a half.
                    result = result.AddMinutes(Convert.ToDouble(param.ParamValue));
                }
            }

            return result;
        }

        /// <summary>
        /// 간트 뷰에서 출력할 자원들을 구한다.
        /// </summary>
        public List<Resource> GetResources()
        {
            // Only resources of type "M" are returned, and hidden ones only with FullAccessRight.
            return Resources.Values.Where(r => ( r.IsVisible || FullAccessRight ) && r.ResourceType == "M").ToList();
        }

        /// <summary>
        /// 간트 뷰에서 출력할 자원들을 구한다.
        /// </summary>
        public List<Resource> GetResources(Func<Resource, bool> predicate)
        {

            // Unlike the parameterless overload, the type is not restricted here; the predicate
            // alone narrows the visible set.
            return Resources.Values.Where(r => r.IsVisible || FullAccessRight).Where(predicate).ToList();
        }

        /// <summary>
        /// 담당부서로 필터링된 간트뷰에서 출력할 자원들을 구한다.
        /// </summary>
        public List<Resource> GetResourcesByDivisionCode(string divisionCode)
        {
            // Visibility is required here even with FullAccessRight, and the division code must
            // match exactly.
            return Resources.Values.Where(r => r.IsVisible && r.DivisionCode == divisionCode).ToList();
        }

        /// <summary>
        /// 자원 코드(<c>resourceCode</c>)로 모델(<c>GanttModel</c>)에 로딩된 
        /// 자원 (<c>Resource</c>) 인스턴스를 찾아서 제공한다.
        /// </summary>
        public Resource GetResource(string resourceCode)
        {
            // Null or empty codes return null before the lookup, and unknown codes also give null.
            if (string.IsNullOrEmpty(resourceCode))
            {
                return null;
            }
            Resources.TryGetValue(resourceCode, out Resource resource);
            return resource;
        }
    }
}
