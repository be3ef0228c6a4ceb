/*
 * Part of the Gantt view model that answers editing questions and applies edits to the plan held
 * in memory. It checks whether the logged-in user may edit resources or approval states, and
 * whether any activity, precedence, resource or break carries an unsaved change flag. It converts
 * between a time window and an activity quantity through the resource's calendar. It relinks each
 * resource's activities into a Prev/Next chain with campaign display marks, and recomputes setup
 * times against that order. It also maintains work and break calendars, merges resource breaks,
 * and keeps the precedence list and each activity's preceding/following ids in step.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using NLog;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        /// <summary>
        /// Scans Resources.Values in order and returns the first resource whose ResourceName equals
        /// the argument, or null when none does. If several share a name, the dictionary's
        /// enumeration order decides which one is returned.
        /// </summary>
        public Resource? GetResourceByName(string resourceName)
        {
            return Resources.Values.FirstOrDefault(r => r.ResourceName == resourceName);
        }

        /// <summary>
        /// Builds a resource code to resource name map of the resources an activity may be placed
        /// on. A null activity or a null Bors list gives an empty dictionary rather than null.
        /// </summary>
        public virtual Dictionary<string, string> GetBorDictionary(Activity activity)
        {
            var dic = new Dictionary<string, string>();
            if (activity == null || activity.Bors == null)
            {
                return dic;
            }

            // Only the resource codes of the Bors entries are kept; matching to resource records
            // happens below through GetResources().
            var bors = activity.Bors
                .Select(b => b.ResourceCode)
                .ToArray();

            if (activity.ReadOnly)
            {
                // A read-only activity ignores its own Bors and is offered every resource that
                // GetResources() returns.
                bors = GetResources()
                    .Select(r => r.ResourceCode)
                    .ToArray();
            }
            
            // Results are ordered by division code. Resource codes must be unique, or Add throws
            // on a duplicate key.
            var borNames = GetResources()
                .FindAll(b => bors.Contains(b.ResourceCode))
                .OrderBy(b => b.DivisionCode)
                .ToList();
            
            foreach (var bor in borNames)
            {
                // A null ResourceName is stored as an empty string, so the map never holds a null
                // value.
                dic.Add(bor.ResourceCode, bor.ResourceName ?? "");
            }
            
            return dic;
        }
        
        /// <summary>
        /// Returns the parallel activities that share the given activity's ResourceCode and
        /// CampaignId. The predicate does not exclude the given activity itself. A null or
        /// non-parallel activity yields an empty sequence.
        /// </summary>
        public IEnumerable<Activity> GetParallelActivities(Activity activity)
        {
            if (activity == null || !activity.IsParallel)
            {
                return Enumerable.Empty<Activity>();
            }

            return GetActivities(
                a => a.IsParallel
                     && activity.ResourceCode == a.ResourceCode
                     && a.CampaignId == activity.CampaignId
            );
        }
        
        public IEnumerable<Activity> GetInsideParallelActivities(Activity activity)
        {
            if (activity == null || !activity.IsParallel)
            {
                return Enumerable.Empty<Activity>();
            }

            // Keeps the parallel siblings whose span from PrepareStartTime to TeardownEndTime
            // holds this activity's StartTime, as TimePeriodUtil.HasInside decides.
            return GetParallelActivities(activity)
                .Where(a => TimePeriodUtil.HasInside(a.PrepareStartTime, a.TeardownEndTime, activity.StartTime));
        }

        /// <summary>
        /// Returns activities on the same ResourceCode whose StartTime–EndTime span overlaps the
        /// given one's, as TimePeriodUtil.Overlap decides. Neither the activity itself nor Removed
        /// activities are filtered out. A null argument gives a new empty list.
        /// </summary>
        public virtual List<Activity> GetOverlapActivities(Activity activity)
        {
            if (activity == null)
            {
                return Enumerable.Empty<Activity>().ToList();
            }
            
            return Activities
                .Where(a => 
                    activity.ResourceCode == a.ResourceCode
                    && TimePeriodUtil.Overlap(activity.StartTime, activity.EndTime, a.StartTime, a.EndTime)
                )
                .ToList();
        }
        
        /// <summary>
        /// Checks run in this order: no logged-in user or a null code gives false. The "unassigned"
        /// code or full access gives true. A read-only scenario gives false, and an unknown
        /// resource code gives false. Otherwise the user's right for the active scenario's Segment
        /// and the resource's DivisionCode must be exactly "write"; a right of "read" on division
        /// D1 makes a D1 resource not editable.
        /// </summary>
        public virtual bool IsEditableResource(string resourceCode)
        {
            if (LoginUser == null || resourceCode == null) 
                return false;
            
            if (resourceCode == "unassigned" || FullAccessRight)
                return true;

            if (PermissionUtil.IsReadAccess(GetScenarioAccess())) 
                return false; // 'read' 권한일 경우 에디팅 불가능 
            
            var resource = GetResource(resourceCode);
            if (resource == null)
            {
                return false;
            }
            
            return LoginUser.AccessData.GetDivisionAccessRight(ActiveScenario.Segment, resource.DivisionCode) == "write";
        }

        /// <summary>
        /// Same checks as the string overload, but on a resource object, so no lookup is made and
        /// the resource's own DivisionCode is used directly.
        /// </summary>
        public virtual bool IsEditableResource(Resource resource)
        {
            if (LoginUser == null || resource == null) 
                return false;
            
            if (resource.ResourceCode == "unassigned" || FullAccessRight) 
                return true;
            
            if (PermissionUtil.IsReadAccess(GetScenarioAccess())) 
                return false; // 'read' 권한일 경우 에디팅 불가능 
            
            return LoginUser.AccessData.GetDivisionAccessRight(ActiveScenario.Segment, resource.DivisionCode) == "write";
        }
        
        /// <summary>
        /// resourceCode 목록 중 수정 권한 아이디 유무 
        /// </summary>
        /// <param name="resourceCodes"></param>
        /// <returns></returns>
        public virtual bool IsEditableResources(string[] resourceCodes)
        {
            // Full access returns true before resourceCodes is read at all.
            if (FullAccessRight) 
                return true; // admin 권한은 수정 가능 
            
            if (PermissionUtil.IsReadAccess(GetScenarioAccess())) 
                return false; // 'read' 권한일 경우 에디팅 불가능
            
            // Stops at the first code that is not editable. An empty array yields true. Each code
            // goes through the string overload, so a missing LoginUser or an unknown code also
            // makes the whole set non-editable.
            foreach (var resourceCode in resourceCodes)
            {
                var b = IsEditableResource(resourceCode);
                if (!b)
                    return b;
            }

            return true;
        }

        /// <summary>
        /// Checks run in this order: no user gives false, full access gives true, and a read-only
        /// scenario gives false. Otherwise the user's approval right for the code must be exactly
        /// "write".
        /// </summary>
        public virtual bool IsApprovalStatus(string code)
        {
            if (LoginUser == null) 
                return false;
            
            if (FullAccessRight) 
                return true;
            
            if (PermissionUtil.IsReadAccess(GetScenarioAccess())) 
                return false; // 'read' 권한일 경우 에디팅 불가능
            
            return LoginUser.AccessData.GetApprovalStatus(code) == "write";
        }

        /// <summary>
        /// 저장하지 않은 변경 데이터 유무 체크 
        /// </summary>
        /// <returns></returns>
        public virtual bool IsDirty()
        {
            // Any added, removed or updated activity, precedence or resource, or any flagged
            // non-working interval of any resource, counts as an unsaved change. The checks are
            // joined with ||, so they stop at the first one that finds something.
            if (GetActivities(a => a.Added || a.Removed || a.Updated).Any()
                || GetPrecedences(p => p.Added || p.Updated || p.Removed).Any()
                || GetResources(r => r.Added || r.Removed || r.Updated).Count != 0
                || GetResources(r => r.NonWorkingIntervals.Any(rb => rb.Added || rb.Removed || rb.Updated)).Count != 0
            ) 
                return true;
            
            return false;
        }
        
        /// <summary>
        /// Turns a time window into a quantity. The resource's duration between startTime and
        /// endTime is scaled by the activity's resource count and then converted with the given
        /// rounding mode and digit count. A null activity or an activity whose ResourceCode has no
        /// resource yields zero.
        /// </summary>
        public virtual decimal GetActivityQuantityByDateTime(Activity? activity, DateTime startTime, DateTime endTime, RoundingModeCriteria roundingMode = RoundingModeCriteria.Round, int digit = 1)
        {
            if (activity == null) 
                return decimal.Zero;
            var resource = GetResource(activity.ResourceCode);
            if (resource == null)
            {
                return decimal.Zero;
            }
            
            //가동 기간 계산
            var duration = Convert.ToDecimal(resource.GetDuration(startTime, endTime));
            //resource count를 고려한 가동 기간 계산
            duration = activity.GetDurationResourceCnt(duration);
            return activity.GetQuantity(duration, roundingMode, digit);
        }

        public virtual DateTime GetActivityEndTimeByQuantity(Activity activity, decimal quantity, DateTime startTime)
        {
            // The process time is that of the asked quantity, taken on a copy so the activity keeps its own.
            var sized = (Activity)activity.Clone();
            sized.SetQuantity(quantity);
            // The process time comes from the sized copy, so it reflects the requested quantity
            // and the model's tact-time rounding and quantity settings.
            var processTime = Convert.ToDouble(sized.GetProcessTime(TactTimeRoundingMode, CalculateProcessTimeUseQuantity));
            var resource = GetResource(activity.ResourceCode);
            if (resource == null)
            {
                // Without a resource, no calendar is applied: the process time is added to
                // startTime as plain minutes.
                return startTime.AddMinutes(processTime);
            }
            
            // With a resource, the end time is computed from startTime and the process time by the
            // resource's CalcEndTime, using the activity's SptModel.
            return resource.CalcEndTime(startTime, processTime, SptType.Process, activity.SptModel);
        }

        public virtual List<HistogramData>? GetAllHistogramData()
        {
            // Reads the list stored under the empty-string key; gives null when that key has no
            // entry.
            HistogramData.TryGetValue(string.Empty, out var list);
            return list;
        }

        public virtual List<HistogramData>? GetHistogramData(string divisionCode)
        {
            // Gives null when the division code has no entry.
            HistogramData.TryGetValue(divisionCode, out var list);
            return list;
        }

        public List<Bom> GetBomsList()
        {
            return Boms;
        }
        
        public List<Resource> GetResourcesList()
        {
            return ResourcesList;
        }
        
        public List<SPP_BOM_COPRODUCT> GetSppBomCoproductsList()
        {
            return SppBomCoproducts;
        }

        public List<SPP_CUSTOMER> GetSppCustomersList()
        {
            return SppCustomersList;
        }

        public List<SPP_DEMAND_ITEM_PEGGING> GetSppDemandItemPeggingsList()
        {
            return SppDemandItemPeggingsList;
        }

        public List<SPP_DEMAND> GetSppDemandsList()
        {
            return SppDemandsList;
        }

        public List<SPP_GANTT_DEMAND_COLOR_SET> GetSppGanttDemandColorsSetsList()
        {
            return SppGanttDemandColorsSetsList;
        }

        public List<SPP_GANTT_ITEM_COLOR_SET> GetSppGanttItemColorsSetsList()
        {
            return SppGanttItemColorsSetsList;
        }

        public List<SPP_GANTT_ITEM_GROUP> GetSppGanttItemGroupsList()
        {
            return SppGanttItemGroupsList;
        }

        public List<SPP_GANTT_TASK_COLOR_SET> GetSppGanttTaskColorSetsList()
        {
            return SppGanttTaskColorSetsList;
        }

        public List<SPP_INVENTORY> GetSppInventoriesList()
        {
            return SppInventoriesList;
        }

        public List<SPP_ITEM> GetSppItemsList()
        {
            return SppItemsList;
        }

        public List<SPP_OPERATION> GetSppOperationsList()
        {
            return SppOperationsList;
        }

        public List<SPP_ROUTING> GetSppRoutingsList()
        {
            return SppRoutingsList;
        }

        public List<SPT_OPERATION_SCHEDULE> GetSptOperationSchedulesList()
        {
            return SptOperationSchedulesList;
        }
        
        /// <summary>
        /// 병렬 작업인 Activity를 ResourceCnt에 맞게 갱신함.
        /// </summary>
        /// <param name="activity">원본 Activity</param>
        public virtual void RefreshReplicationActivities(Activity activity)
        {
            if (activity == null)
                return;
            
            // 원본 -> 병렬
            List<long> replications = activity.ReplicationActivities;
            // The original activity fills one of ResourceCnt slots, so ResourceCnt - 1 replicas
            // are kept. For example, ResourceCnt 3 with four replication ids: all four receive a
            // copy of the original, indexes 2 and 3 are flagged Removed, and the list is cut to
            // its first two ids.
            int resourceCnt = activity.ResourceCnt - 1;
            for (int i = 0; i < replications.Count; i++)
            {
                // An id with no activity is skipped, but it still takes up its position i in the
                // count.
                Activity? act = GetActivityById(replications.ElementAt(i));
                if (act != null)
                {
                    act.Copy(activity); // 원본 -> 병렬
                    // OriginId is set after Copy, so whatever Copy writes, the replica ends up
                    // pointing back at the original's Id.
                    act.OriginId = activity.Id;
                    
                    if (i >= resourceCnt)
                    {
                        // Surplus replicas are still refreshed from the original, but they are
                        // only flagged Removed, not taken out of the activity store.
                        act.Removed = true;
                    }
                }
            }

            // Only shrinking is done here: when fewer replicas exist than ResourceCnt - 1
            // requires, none are created.
            if (resourceCnt < replications.Count)
            {
                activity.ReplicationActivities = activity.ReplicationActivities.GetRange(0, resourceCnt);
            }
        }
        
        /// <summary>
        /// 작업의 Seqeunce를 재설정함 순서대로 다음 작입 정보를 설정한다.
        /// </summary>
        /// <param name="resourceCode">resourceCode가 있으면 해당 resourceCode에 해당하는 작업만 설정함.</param>
        /// <param name="firstCopy"></param>
        public virtual void RefreshSequences(string? resourceCode = null, bool firstCopy = false)
        {
            var sw = new Stopwatch();
            // The stopwatch only times the relinking for the debug log at the end.
            sw.Start();
            
            // Replications and removed activities (a saved one deleted or merged away is only flagged)
            // are left out so that only originals on the plan are chained into Prev/Next links.
            var activities = GetActivitiesExceptReplication(a => !a.Removed)
                .ToList();
            
            // Collects the campaigns whose activities sit on more than one distinct resource. Only
            // activities of these campaigns get Start/End display types. A campaign on R1 and R2
            // is included; one found only on R1 is not.
            var multiActivityCampaigns = activities
                .Where(a => !string.IsNullOrWhiteSpace(a.CampaignId))
                .GroupBy(a => a.CampaignId)
                .Where(a => 1 < a.Select(a => a.ResourceCode).Distinct().Count())
                .Select(a => a.Key)
                .ToHashSet();
            
            // A null result means every resource is relinked. Otherwise it is the given resource
            // plus every resource that holds an activity of a campaign found on it.
            var refreshResources = GetCampaignRefreshResources(activities, resourceCode);

            // Only the affected resources are relinked; the chains of the other resources stay as they are.
            var sortedActivities = activities
                .Where(a => refreshResources == null || refreshResources.Contains(a.ResourceCode))
                .GroupBy(a => a.ResourceCode)
                .Select(g => new AU<string, List<Activity>>(g.Key,
                    g.OrderBy(a => a.StartTime).ThenBy(a => a.Id).ToList()))
                .Select(g => g.Activities);

            // Each group is ordered by StartTime with ties broken by Id, so activities that start
            // at the same time always chain in the same order.
            foreach (var group in sortedActivities)
            {
                Activity? prevAct = null;
                foreach (var act in group)
                {
                    // The first and last of the resource drop links left from an older order.
                    act.PrevActivityId = prevAct?.Id ?? 0;
                    act.NextActivityId = 0;
                    if (prevAct != null)
                    {
                        // The predecessor's next link, cleared on its own pass, is filled in here
                        // once the following activity is reached. Only the last activity of a
                        // resource keeps 0.
                        prevAct.NextActivityId = act.Id;
                    }

                    var prevCampaignDisplayType = act.CampaignDisplayType;
                    // On R1 with activities of cross-resource campaign C, C, then another campaign
                    // X that is not cross-resource, the marks become Start, End, None.
                    act.CampaignDisplayType = GetCampaignDisplayType(act, prevAct, multiActivityCampaigns);
                    // The Updated flag is set only on a targeted refresh (resourceCode given) and
                    // only when the mark changed; a full refresh changes marks without flagging
                    // them.
                    if (resourceCode != null && prevCampaignDisplayType != act.CampaignDisplayType)
                    {
                        act.Updated = true;
                    }

                    prevAct = act;
                }
            }
            
            sw.Stop();
            _log.Debug("[로드 속도] RefreshSequences 데이터 저장 {0}", sw.Elapsed);
        }
        
        public static CampaignDisplayType GetCampaignDisplayType(Activity act, Activity? prevAct, HashSet<string> multiActivityCampaigns)
        {
            // campaign id가 없거나 경계를 넘는 캠페인의 작업이 아닌 경우는 x
            if (string.IsNullOrWhiteSpace(act.CampaignId) || !multiActivityCampaigns.Contains(act.CampaignId))
            {
                return CampaignDisplayType.None;
            }

            // The result is Start when there is no previous activity or the previous one on the
            // resource belongs to another campaign, and End otherwise. A run of three
            // same-campaign activities is therefore marked Start, End, End.
            return prevAct?.CampaignId != act.CampaignId
                ? CampaignDisplayType.Start
                : CampaignDisplayType.End;
        }
        
        /// <summary>
        /// Returns null when no resource is given. Otherwise it returns a set holding resourceCode
        /// plus the resources of all activities that share a campaign with it. Only one hop is
        /// followed: if R1 has campaign C1, C1 is also on R2, and R2's campaign C2 is on R3, the
        /// result is {R1, R2} without R3.
        /// </summary>
        private static HashSet<string>? GetCampaignRefreshResources(List<Activity> activities, string? resourceCode)
        {
            if (resourceCode == null)
            {
                return null;
            }

            var campaignIds = activities
                .Where(a => a.ResourceCode == resourceCode && !string.IsNullOrWhiteSpace(a.CampaignId))
                .Select(a => a.CampaignId!)
                .ToHashSet();

            var resources = new HashSet<string> { resourceCode };
            if (campaignIds.Count > 0)
            {
                foreach (var activity in activities)
                {
                    if (!string.IsNullOrWhiteSpace(activity.CampaignId) && campaignIds.Contains(activity.CampaignId))
                    {
                        resources.Add(activity.ResourceCode);
                    }
                }
            }

            return resources;
        }
        
        /// <summary>
        /// 작업 간 Precedence 정보를 갱신함
        /// </summary>
        public virtual void RefreshPrecedences()
        {
            // All links are cleared before any are rebuilt. Otherwise links of precedences no
            // longer in the list would survive, and rebuilt ones would be added on top of old
            // ones.
            foreach (var activity in Activities)
            {
                activity.ClearPrecedences();
            }

            foreach (var precedence in Precedences)
            {
                ConnectActivityBy(precedence);
            }
        }

        /// <summary>
        /// 작업의 StartTime/EndTime 재설정함 
        /// </summary>
        public virtual void RefreshActivityTimes()
        {
        }
        
        /// <summary>
        /// 리소스별 첫 작업을 제외한 PrepareStartTime/StartTime 사이의 셋업 정보를 설정함
        /// </summary>
        public virtual void RefreshSetupStartTimes()
        {
            // Groups all of Activities, without filtering, by resource and sorts each group by
            // StartTime only. The per-resource overload depends on this order.
            var groups = Activities.GroupBy(act => act.ResourceCode)
                .Select(g => new AU<string, List<Activity>>(g.Key,
                    g.OrderBy(a => a.StartTime).ToList()));
            
            foreach (var group in groups)
            {
                var resourceCode = group.ResourceCode;
                RefreshSetupStartTimes(resourceCode, group.Activities);
            }
        }
        
        /// <summary>
        /// For every activity after the first in the given order, the setup time after its
        /// predecessor is computed. When it is positive, the activity's setup time is set and
        /// PrepareStartTime is moved back from StartTime by the prepare time on the resource's
        /// calendar. A zero setup leaves the activity's earlier setup and PrepareStartTime
        /// untouched. The first activity is never changed, and a null resourceCode does nothing.
        /// </summary>
        public virtual void RefreshSetupStartTimes(string resourceCode, List<Activity> activities)
        {
            if (resourceCode == null)
            {
                return;
            }

            Activity? prevAct = null;
            foreach (var curAct in activities)
            {
                if (prevAct != null)
                {
                    var setupTime = GetSetupTime(prevAct, curAct);
                    if (setupTime > 0)
                    {
                        curAct.SetSetupTime(setupTime);
                        curAct.PrepareStartTime = 
                            SubtractMinutes(resourceCode, curAct.StartTime, curAct.GetConvertPrepareTime());
                    }
                }

                prevAct = curAct;
            }
        }

        /// <summary>
        /// 해당 작업의 PrepareStartTime/StartTime 사이의 셋업 정보를 설정하고 후행 작업 일정(PrepareStartTime)을 다시 갱신함
        /// </summary>
        /// <param name="activity"></param>
        public virtual void RefreshSetupStartTime(Activity activity)
        {
            if (activity == null)
            {
                return;
            }
            
            // The predecessor comes from the PrevActivityId link, so it is only as current as the
            // last RefreshSequences run for this resource.
            var prevAct = GetActivityById(activity.PrevActivityId);
            if (prevAct == null)
            {
                // With no predecessor, the setup values are left as they are and only the Updated
                // flag is set.
                activity.Updated = true;
                return;
            }

            var resource = GetResource(activity.ResourceCode);
            if (resource == null)
            {
                // An unknown resource returns without setting the Updated flag.
                return;
            }
            
            var setupTime = GetSetupTime(prevAct, activity);
            // Unlike the batch version, the setup time is applied even when it is zero, which also
            // resets PrepareStartTime.
            activity.SetSetupTime(setupTime);
            // This measures back from StartTime, as the batch version does.
            activity.PrepareStartTime = SubtractMinutes(resource, activity.StartTime, activity.GetConvertPrepareTime());
            activity.Updated = true;
        }

        /// <summary>
        /// 작업 Label을 갱신함.
        /// </summary>
        /// <param name="labelText"></param>
        /// <param name="columnInfos"></param>
        public virtual void SetActivityDisplayLabel(string labelText, ActivityDataGridColumn[] columnInfos)
        {
            foreach (var activity in Activities)
            {
                // Every activity in Activities is relabelled with the same label text and columns,
                // passing null as the third argument.
                activity.SetDisplayLabel(labelText, columnInfos, null);
            }
        }
        
        /// <summary>
        /// Work 달력을 생성/갱신함 
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="patternName"></param>
        /// <param name="startTime"></param>
        public virtual void UpdateWorkCalendars(List<Resource> resources, string? patternName, DateTime startTime)
        {
            // The preset comes from the CALENDAR_PRESET parameter, with an empty string when it is
            // absent; the segment falls back to an empty string the same way.
            string preset = GetParameter("CALENDAR_PRESET")?.ParamValue ?? "";
            string segment = ActiveScenario.Segment ?? "";
            foreach (var res in resources)
            {
                // The new id is one below the lowest in the list and below zero, so it is shared
                // neither with another entry nor with a day read from the database (its own id) for
                // a delete. A matching Key replaces the entry and marks it Updated.
                long newId = Math.Min(0, WorkCalendars.Select(w => w.Id).DefaultIfEmpty().Min()) - 1;
                // Worked ids: with existing ids {5, -2}, Min(0, -2) - 1 gives -3. An empty list
                // gives DefaultIfEmpty 0, so the id is -1. A replacing entry carries this new id,
                // not the id of the entry it replaces.
                WorkCalendar workCalendar = new WorkCalendar(newId, res, preset, patternName, startTime, segment);

                // Entries are matched by Key(), so at most one entry per key is replaced for each
                // resource. Resources whose key is new are appended.
                int idx = WorkCalendars.FindIndex(w => w.Key() == workCalendar.Key());
                if (idx >= 0)
                {
                    workCalendar.Updated = true;
                    WorkCalendars[idx] = workCalendar;
                }
                else
                {
                    WorkCalendars.Add(workCalendar);
                }
            }
        }
        
        /// <summary>
        /// Break 달력를 생성함 
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="breakType"></param>
        public virtual void AddBreakCalendar(Resource resource, DateTime startTime, DateTime endTime, string breakType)
        {
            string segment = ActiveScenario.Segment ?? "";
            // The id is the current count plus one; with four break calendars, the new one gets id
            // 5.
            int maxId = BreakCalendars.Count + 1;
            BreakCalendars.Add(BreakCalendar.Of(maxId, resource, startTime, endTime, segment, breakType));
        }
        
        /// <summary>
        /// Break Panel에서 사용되는 Break 달력들을 생성함
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="breakType"></param>
        /// <returns></returns>
        public virtual ResourceBreakAddResult AddResourceBreak(Resource resource, DateTime startTime, DateTime endTime, string breakType = "Rest")
        {
            // Only non-removed ResourceBreak entries among the non-working intervals are
            // considered. The outcomes are tried in order: Duplicated, then Contained, then Merged
            // with every overlapping or adjacent break, then Added as a new break. The first two
            // return before any change, so they neither add a break calendar nor set
            // resource.Updated.
            var nonWorkingIntervals = resource.NonWorkingIntervals;
            // --------------------------------------------
            // 동일한 기간의 nonworking interval이 존재할 경우:
            // --------------------------------------------
            // 예)
            // 기존 nonworking interval (0:00 ~ 8:00)
            var duplicatedInterval = nonWorkingIntervals
                .OfType<ResourceBreak>()
                .FirstOrDefault(interval =>
                {
                    // Start and end must each differ by less than one minute; a break from 0:00:30
                    // to 8:00 counts as a duplicate of 0:00 to 8:00.
                    if (Math.Abs((interval.StartTime - startTime).TotalMinutes) < 1)
                        if (Math.Abs((interval.EndTime - endTime).TotalMinutes) < 1)
                            return !interval.Removed;
                    return false;
                });
            //       새로운 nonworking interval (0:00 ~ 8:00)
            if (duplicatedInterval != null)
                return new ResourceBreakAddResult(ResourceBreakAddStatus.Duplicated, startTime, endTime);
            
            // 기존 nonworking interval (0:00 ~ 8:00)
            var containedInterval = nonWorkingIntervals
                .OfType<ResourceBreak>()
                .FirstOrDefault(interval =>
                {
                    // Both bounds are inclusive. An exact match was already caught as Duplicated,
                    // so this case covers breaks strictly inside an existing one.
                    return (interval.StartTime <= startTime && interval.EndTime >= endTime) && !interval.Removed;
                });
            //               새로운 nonworking interval (2:00 ~ 6:00)
            if (containedInterval != null)
                return new ResourceBreakAddResult(ResourceBreakAddStatus.Contained, startTime, endTime);
            
            // --------------------------------------------
            // 병합 가능한 기존에 nonworking intervals가 존재할 경우:
            // --------------------------------------------
            var intervals = nonWorkingIntervals.OfType<ResourceBreak>()
                .Where(interval =>
                {
                    if (interval.Removed) return false;
                    // This is a closed-interval overlap, so an existing break ending at 8:00 and a
                    // new one starting at 8:00 are already merged. The one-minute checks below
                    // also merge gaps of under a minute, such as an end at 7:59:30 and a start at
                    // 8:00.
                    if (interval.StartTime <= endTime && interval.EndTime >= startTime) 
                        return true;
                    if (Math.Abs((interval.EndTime - startTime).TotalMinutes) < 1) 
                        return true;
                    return Math.Abs((interval.StartTime - endTime).TotalMinutes) < 1;
                })
                .ToList();
            
            // 기존 nonworking interval (0:00 ~ 8:00)
            //                새로운 nonworking interval (6:00 ~ 10:00)
            ResourceBreakAddStatus status = ResourceBreakAddStatus.Added;
            DateTime minStartTime = startTime;
            DateTime maxEndTime = endTime;
            if (intervals.Count > 0)
            {
                // 추가되는 작업과 병합되는 기존 작업들의 최대의 범위를 찾음 
                minStartTime = intervals.Select(i => i.StartTime).Min();
                // The merged range spans all matching breaks plus the new one. With existing
                // breaks 0:00–8:00 and 9:00–12:00 and a new break 7:00–10:00, the range becomes
                // 0:00–12:00.
                if (startTime < minStartTime) 
                    minStartTime = startTime;
                maxEndTime = intervals.Select(i => i.EndTime).Max();
                if (endTime > maxEndTime) 
                    maxEndTime = endTime;

                // intervals 에서 첫 번째 인터벌의 시간을 조정한 후 나머지 인터벌을 resource에서 제거함.
                ResourceBreak first = intervals.First();
                // The kept interval is whichever match comes first in NonWorkingIntervals, not the
                // earliest in time. It is stretched to the full range while the other matches are
                // removed from the resource.
                first.StartTime = minStartTime;
                first.EndTime = maxEndTime;

                // 나머지 인터벌을 resource에서 제거하고 첫 번째 인터벌을 업데이트/저장함.
                foreach (var interval in intervals.Skip(1))
                {
                    resource.RemoveNonWorkingInterval(interval);
                }

                resource.UpdateNonWorkingInterval(first); // 전체 범위의 인터벌 하나만 저장함.
                status = ResourceBreakAddStatus.Merged;
            }
            else
            {
                // 병합할 기존 기간이 없는 경우
                resource.AddNonWorkingInterval(-1, startTime, endTime, breakType, true);
            }

            // A break calendar entry is added for both the Added and Merged outcomes, always
            // covering the final merged range.
            AddBreakCalendar(resource, minStartTime, maxEndTime, breakType);
            resource.Updated = true;
            return new ResourceBreakAddResult(status, minStartTime, maxEndTime);
        }
        
        /// <summary>
        /// Precedence 정보와 연관 관계에 있는 작업의 Precedence 정보를 추가함 
        /// </summary>
        /// <param name="precedence"></param>
        public virtual void ConnectActivityBy(Precedence precedence)
        {
            Activity? precActivity = GetActivityById(precedence.PrecedingActivityId);
            Activity? folActivity = GetActivityById(precedence.FollowingActivityId);
            // Both ends must resolve to activities. If either id is unknown, neither side gets a
            // link.
            if (precActivity != null && folActivity != null)
            {
                precActivity.AddFollowingActivity(folActivity.Id);
                folActivity.AddPrecedingActivity(precActivity.Id);
            }
        }

        public virtual void DisconnectActivityBy(Precedence precedence)
        {
            // Each side is unlinked on its own, so a link is still removed when the activity at
            // the other end no longer exists.
            GetActivityById(precedence.PrecedingActivityId)?.RemoveFollowingActivity(precedence.FollowingActivityId);
            GetActivityById(precedence.FollowingActivityId)?.RemovePrecedingActivity(precedence.PrecedingActivityId);
        }

        /// <summary>
        /// Precedence 정보를 추가했을 때 후행 작업인 FollowingTask 로 다른 후행 작업의 Id를 가지고 있는지 확인
        /// </summary>
        /// <param name="precedence"></param>
        /// <returns></returns>
        public virtual bool MakesNoLoop(Precedence precedence)
        {
            // Adding preceding P before following F closes a loop when P can already be reached
            // from F through following links. With A→B and B→C, a new C→A searches from A, reaches
            // C through B, and is rejected. An unknown following activity is accepted.
            var activity = GetActivityById(precedence.FollowingActivityId);
            if (activity == null)
                return true;
            return !HasFollowingActivity(activity, precedence.PrecedingActivityId);
        }
        
        /// <summary>
        /// 작업의 FollowingTask로 다른 후행 작업을 가지고 있는지 확인함 
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="activityId"></param>
        /// <returns></returns>
        private bool HasFollowingActivity(Activity activity, long activityId)
        {
            // Walks the following links depth-first with no visited set, so an activity reachable
            // by several paths is searched once per path.
            foreach (long id in activity.FollowingActivities)
            {
                if (id == activityId)
                {
                    return true;
                }
                
                var act = GetActivityById(id);
                if (act != null && HasFollowingActivity(act, activityId))
                {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// 작업에 precedence 정보를 추가
        /// </summary>
        /// <param name="precedence"></param>
        public virtual void AddPrecedence(Precedence precedence)
        {
            // The incoming ids are looked up as TaskIds and replaced by the Id of the first
            // activity with that TaskId. An id with no match is kept as given.
            long? precedingActivityId = GetActivities(a => a.TaskId == precedence.PrecedingActivityId)
                .FirstOrDefault()
                ?.Id;
            long? followingActivityId = GetActivities(a => a.TaskId == precedence.FollowingActivityId)
                .FirstOrDefault()
                ?.Id;
            if (precedingActivityId != null)
                precedence.PrecedingActivityId = precedingActivityId.Value;
            
            if (followingActivityId != null)
                precedence.FollowingActivityId = followingActivityId.Value;

            if (string.IsNullOrWhiteSpace(precedence.RelationType))
            {
                precedence.RelationType = "EBS";
            }

            // The precedence is flagged Added before it is stored, so IsDirty reports it and
            // RemovePrecedence later drops it from the list instead of flagging it.
            precedence.Added = true;
            Precedences.Add(precedence);
            ConnectActivityBy(precedence);
        }

        /// <summary>
        /// 작업에 precedence 정보를 삭제
        /// </summary>
        /// <param name="precedence"></param>
        public virtual void RemovePrecedence(Precedence precedence)
        {
            if (precedence == null)
            {
                return;
            }

            // A precedence added in this session is dropped from the list outright. A loaded one
            // stays in Precedences flagged Removed. In both cases the activity links are removed.
            if (precedence.Added)
            {
                Precedences.Remove(precedence);
            }
            else
            {
                precedence.Removed = true;
            }

            DisconnectActivityBy(precedence);
        }
    }
}
