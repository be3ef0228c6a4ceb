/*
 * Builds the step series behind the resource charts: worker capacity, worker demand, activity
 * histograms per division and sub-resource usage. Most calculations turn each interval into a
 * signed event at its start and its end, group the events by time, sort them and keep a running
 * sum, so each entry holds the level that applies from its time until the next entry. Each result
 * replaces the earlier entry in its dictionary. The Recalc methods recompute only the queued
 * targets and then clear the queue. Loaders try ApiProxy first and fall back to Proxy with the
 * active scenario's name and version.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading.Tasks;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        /*--------------------------------------------------------------------*/
        /*---------------------------- 2.인적자원 계획 ---------------------------*/
        /*--------------------------------------------------------------------*/

        /// <summary>
        /// 작업자 데이터 계산
        /// </summary>
        public virtual void CalcHumanResourceCapacities()
        {
            _log.Debug("HumanResourceCapacities 계산");

            // Capacity is rebuilt only when the HumanResources dictionary has at least one entry;
            // when it is empty, nothing here runs.
            if (HumanResources.Count == 0)
                return;

            // Grouping by GetKey and keeping the first record of each group means duplicate
            // records produce a single capacity series.
            SppHumanResources
                .GroupBy(hr => hr.GetKey())
                .Select(hr => hr.First())
                .ToList()
                .ForEach(hr =>
                {
                    // The matching capacity rows are passed on in the order SppHumanResourceCapa
                    // yields them; no sorting is done here, and the step builder relies on that
                    // order.
                    var thresHoldValues =
                        SppHumanResourceCapa
                        .Where(hrc => hrc.PLANT_CODE == hr.PLANT_CODE
                                   && hrc.DIVISION_CODE == hr.DIVISION_CODE
                                   && hrc.SKILL_CODE == hr.SKILL_CODE)
                        .ToList();

                    CalcHumanResourceCapacities(hr, thresHoldValues);
                });
        }

        /// <summary>
        /// 작자자 정보 로딩
        /// </summary>
        protected virtual List<SPP_HUMAN_RESOURCE> LoadHumanResources()
        {
            if (ApiProxy.IsConnected)
            {
                var ret = ApiProxy.LoadHumanResources();

                // When the API is connected but the call does not succeed, control falls through
                // to Proxy. A successful call with a null result yields an empty list.
                if(ret.IsSuccess )
                    return ret.ResultObject != null ? (List<SPP_HUMAN_RESOURCE>)ret.ResultObject : new List<SPP_HUMAN_RESOURCE>();
            }

            return Proxy.LoadHumanResources(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// 작업자 정보 로딩(비동기)
        /// </summary>
        protected virtual async Task<List<SPP_HUMAN_RESOURCE>> LoadHumanResourcesAsync()
        {
            if (ApiProxy.IsConnected)
            {
                var ret = await ApiProxy.LoadHumanResourcesAsync();

                if (ret.IsSuccess)
                    return ret.ResultObject != null ? (List<SPP_HUMAN_RESOURCE>)ret.ResultObject : new List<SPP_HUMAN_RESOURCE>();
            }

            return await Proxy.LoadHumanResourcesAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// 작업자 일정 및 실적 데이터 로딩
        /// </summary>
        protected virtual List<SPP_HUMAN_RESOURCE_CAPA> LoadHumanResourceCapacities()
        {
            return Proxy.LoadHumanResourceCapacities(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// 작업자 일정 및 실적 데이터 로딩(비동기)
        /// </summary>
        protected virtual async Task<List<SPP_HUMAN_RESOURCE_CAPA>> LoadHumanResourceCapacitiesAsync()
        {
            return await Proxy.LoadHumanResourceCapacitiesAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// 작업자 데이터 계산
        /// </summary>
        public virtual void CalcHumanResourceCapacities(SPP_HUMAN_RESOURCE humanResource, List<SPP_HUMAN_RESOURCE_CAPA> humanResourceCapacities)
        {
            // Builds a step series that starts at the scenario start. Base quantity 5, start
            // 08:00, and one row 10:00–12:00 with quantity 3 give (08:00,5), (10:00,3), (12:00,5).
            var list = new List<HumanResource>();

            var nowDate = ActiveScenario.StartTime;

            foreach (var hrc in humanResourceCapacities)
            {
                // Without a TimeConvert, the stored time is used unchanged.
                var starttime = TimeConvert?.ToLocalDateTime(hrc.START_TIME) ?? hrc.START_TIME;

                /* 시간 정렬 */
                if (starttime > nowDate)
                {
                    list.Add(new HumanResource()
                    { PlantCode = humanResource.PLANT_CODE, DivisionCode = humanResource.DIVISION_CODE, SkillCode = humanResource.GetSkillCode(), StartTime = nowDate, Quantity = humanResource.QUANTITY });

                    nowDate = starttime;
                }

                /* 동일 대상값은 추가해줄 필요가 없다. */
                if (list.Count == 0 || list.Last().Quantity != hrc.QUANTITY)
                {
                    list.Add(new HumanResource()
                    { PlantCode = humanResource.PLANT_CODE, DivisionCode = humanResource.DIVISION_CODE, SkillCode = humanResource.GetSkillCode(),   StartTime = starttime, Quantity = hrc.QUANTITY });
                }

                // The row's end becomes the cursor, so the next gap or the trailing step starts
                // there.
                nowDate = TimeConvert?.ToLocalDateTime(hrc.END_TIME) ?? hrc.END_TIME;
            }

            // The trailing step returns to the base quantity from the last end time onward, with
            // no end.
            list.Add(new HumanResource() { PlantCode = humanResource.PLANT_CODE, DivisionCode = humanResource.DIVISION_CODE, SkillCode = humanResource.GetSkillCode(),  StartTime = nowDate, Quantity = humanResource.QUANTITY });

            // The key holds only the division and the skill code. A later call for the same pair,
            // even from another plant, replaces this series.
            var key = new KeyValuePair<string, string>(humanResource.DIVISION_CODE, humanResource.GetSkillCode() );

            // Remove on a missing key does nothing, so Remove followed by Add acts as an insert or
            // a replace.
            HumanResourceCapacities.Remove(key);
            HumanResourceCapacities.Add(key, list);
        }

        /// <summary>
        /// 인력 재계산
        /// </summary>
        /// <param name="divisionCode"></param>
        /// <param name="skillCode"></param>
        public virtual void CalcHumanResource(string plantCode, string divisionCode, string skillCode)
        {
            var list = new List<HumanResource>();

            var key = new KeyValuePair<string, string>(divisionCode, skillCode);

            // A fixed quantity, if one is defined for this plant, division and skill, becomes the
            // baseline step at the scenario start.
            FixedHumanResources.TryGetValue(PersistableObject.GetKey(plantCode, divisionCode, skillCode), out var fixHr);

            if (fixHr != null)
            {
                list.Add(new HumanResource(fixHr.PlantCode,
                                           fixHr.DivisionCode,
                                           fixHr.SkillCode,
                                           ActiveScenario.StartTime,
                                           fixHr.FixedQuantity,
                                           0));
            }

            var acts = GetActivitiesExceptReplication().ToArray();

            foreach (var act in acts)
            {
                AddHumanResource(plantCode, divisionCode, skillCode, act, list);
            }

            // Sorting the events by time is what allows the running sum below.
            list = list.OrderBy(h => h.StartTime).ToList();

            var temps = new List<HumanResource>();

            // The first event seeds the running series as it is; each later event is either merged
            // into it or added to it.
            if (list.Count != 0)
                temps.Add(list.First());

            for (int i = 1; i < list.Count; i++)
            {
                var hr = list[i];
                // Because the list is sorted, nw is the latest step at or before this event, which
                // holds the running total so far.
                var nw = temps.Where(ss => ss.StartTime <= hr.StartTime).OrderBy(ss => ss.StartTime).LastOrDefault();

                // Events at the same time fold their delta into that step. With a baseline of 2 at
                // 08:00 and phases 09:00–10:00 (+1/−1) and 09:00–11:00 (+1/−1), the result is
                // 08:00:2, 09:00:4, 10:00:3, 11:00:2.
                if (nw != null && nw.StartTime == hr.StartTime)
                {
                    var sameTimeStep = temps.Find(ss => ss.StartTime == hr.StartTime);
                    if (sameTimeStep != null)
                        sameTimeStep.ManCnt += hr.ManCnt;
                }
                else
                {
                    // A new time turns the event into a step that carries the running total. This
                    // changes the event object in place.
                    if(nw != null)
                        hr.ManCnt += nw.ManCnt;

                    temps.Add(hr);
                }
            }

            HumanResources.Remove(key);
            HumanResources.Add(key, temps);
        }

        /// <summary>
        /// 인력 차트 재계산
        /// </summary>
        public void RecalcHumanResources()
        {
            // Only the queued targets are recomputed, and the queue is emptied after all of them
            // are done.
            foreach (var t in HumanChartRecalcTargetDatas)
            {
                CalcHumanResource(t.PlantCode, t.DivisionCode, t.SkillCode);
            }

            ClearHumanChartRecalcTargetDatas();
        }

        /// <summary>
        /// 공정별 인원수 첨가
        /// </summary>
        /// <param name="plantCode"></param>
        /// <param name="divisionCode"></param>
        /// <param name="skillCode"></param>
        /// <param name="act"></param>
        /// <param name="list"></param>
        private static void AddHumanResource(string plantCode, string divisionCode, string skillCode, Activity act, List<HumanResource> list)
        {
            // Only BOH rows whose division and skill match are counted. plantCode is not compared
            // against the row and is only stamped on the entries it creates.
            foreach (var boh in act.Bohs.Where(x => divisionCode == x.DivisionCode && skillCode == x.SkillCode).ToArray())
            {
                // Each phase with a positive count adds +count at its start and −count at its end,
                // so the running sum counts people while the phase lasts. Phases with a zero count
                // are skipped.
                if (boh.PrepareManCnt > 0)
                {
                    list.Add(new HumanResource(plantCode, boh.DivisionCode, boh.SkillCode, act.PrepareStartTime, boh.PrepareManCnt, 0));
                    list.Add(new HumanResource(plantCode, boh.DivisionCode, boh.SkillCode, act.PrepareEndTime, -boh.PrepareManCnt, 0));
                }

                if (boh.ProcessManCnt > 0)
                {
                    list.Add(new HumanResource(plantCode, boh.DivisionCode, boh.SkillCode, act.StartTime, boh.ProcessManCnt, 0));
                    list.Add(new HumanResource(plantCode, boh.DivisionCode, boh.SkillCode, act.EndTime, -boh.ProcessManCnt, 0));
                }

                if (boh.TeardownManCnt > 0)
                {
                    list.Add(new HumanResource(plantCode, boh.DivisionCode, boh.SkillCode, act.TeardownStartTime, boh.TeardownManCnt, 0));
                    list.Add(new HumanResource(plantCode, boh.DivisionCode, boh.SkillCode, act.TeardownEndTime, -boh.TeardownManCnt, 0));
                }
            }
        }

        /// <summary>
        /// 인력 가져오기
        /// </summary>
        public List<HumanResource> GetHumanResources(KeyValuePair<string, string> key)
        {
            // A missing key returns a new empty list, which is not stored.
            HumanResources.TryGetValue(key, out var list);
            return list ?? new List<HumanResource>();
        }

        /// <summary>
        /// 인력 추가
        /// </summary>
        /// <param name="hr">인력</param>
        public virtual void AddHumanResource(KeyValuePair<string, string> key, HumanResource hr)
        {
            // The indexer throws when the key is absent. hr is inserted as given into a newly
            // sorted list, and the totals held by the other entries are not recomputed.
            var temps = HumanResources[key];

            temps.Add(hr);
            HumanResources[key] = temps.OrderBy(h => h.StartTime).ToList();
        }

        /*--------------------------------------------------------------------*/
        /*------------------------- 5.인적자원소요량 계획 -------------------------*/
        /*--------------------------------------------------------------------*/

        /// <summary>
        /// 히스토그램 계산
        /// </summary>
        public void CalcHistogram()
        {
            // Each resource's division is computed, so a division shared by several resources is
            // recomputed once per resource. The "" pass then covers all activities.
            GetResources().Select(r => r.DivisionCode).ToList().ForEach(r => CalcHistogram(r));
            CalcHistogram("");
        }

        /// <summary>
        /// 히스토그램 계산
        /// </summary>
        public void CalcHistogram(string divisionCode)
        {
            var acts = GetActivitiesExceptReplication();

            // An empty division code means no filter, which builds a histogram over every
            // activity.
            if (!string.IsNullOrEmpty(divisionCode))
                acts = acts.Where(a => a.DivisionCode == divisionCode);

            // Each activity counts +1 at its PrepareStartTime and −1 at its TeardownEndTime, so it
            // is counted from the start of preparation to the end of teardown.
            var prepareDatas = acts.GroupBy(a => new { a.PrepareStartTime }).Select(a => new HistogramData(divisionCode, a.Key.PrepareStartTime, a.Count()));
            var teardownDatas = acts.GroupBy(a => new { a.TeardownEndTime }).Select(a => new HistogramData(divisionCode, a.Key.TeardownEndTime, a.Count() * -1));

            // Prepare and teardown events at the same instant are summed into one point. Every
            // point carries the same divisionCode, so the ordering is by time.
            var list = prepareDatas.Concat(teardownDatas).GroupBy(a => a.StartTime).Select(a => new HistogramData(divisionCode, a.Key, a.Sum(s => s.Quantity))).OrderBy(a => a.DivisionCode).ThenBy(a => a.StartTime).ToList();

            // A running sum turns the deltas into counts. With A 08:00–11:00 and B 09:00–10:00,
            // the deltas +1, +1, −1, −1 become 1, 2, 1, 0.
            for (int i = 1; i < list.Count; i++)
            {
                if (list[i].DivisionCode == list[i - 1].DivisionCode)
                    list[i].Quantity += list[i - 1].Quantity;
            }

            HistogramData.Remove(divisionCode);
            HistogramData.Add(divisionCode, list);
        }

        /// <summary>
        /// 2.히스토그램 재계산
        /// </summary>
        public void RecalcHistogram()
        {
            // Target resource codes are mapped to divisions, and grouping removes duplicate
            // divisions. An unknown resource gives a null division, which the check below skips.
            foreach (var div in HistogramRecalcTargetDatas.Select(d => GetResource(d.ResourceCode)).GroupBy(r => r?.DivisionCode).Select(a => a.Key).ToList())
            {
                if (!string.IsNullOrEmpty(div))
                    CalcHistogram(div);
            }

            // The all-activities histogram is rebuilt on every recalc, whichever divisions
            // changed.
            CalcHistogram("");

            ClearHistogramRecalcTargetDatas();
        }

        /*--------------------------------------------------------------------*/
        /*------------------------ 6.설비치공구 소요량 계획 ------------------------*/
        /*--------------------------------------------------------------------*/

        /// <summary>
        /// 설비 사용량 계산
        /// </summary>
        public virtual void CalcSubResourceUsage()
        {
            // An activity counts for a sub-resource when either of its two sub-resource slots
            // matches it. acts is lazy and is evaluated again for each sub-resource.
            var acts = GetActivitiesExceptReplication().Where(a => a.GetSubResourceCode() != null || a.GetSubResource2Code() != null);

            foreach (KeyValuePair<string, Resource> subResource in SubResources)
            {
                var subActs = acts.Where(a => a.GetSubResourceCode() == subResource.Key || a.GetSubResource2Code() == subResource.Key);

                CalcSubResourceUsage(subActs, subResource.Value);
            }
        }

        /// <summary>
        /// 설비 사용량 재계산
        /// </summary>
        public virtual void RecalcSubResourceUsages()
        {
            // Each queued sub-resource is recomputed by code, and the queue is cleared afterward.
            foreach (var d in SubResourceChartRecalcTargetDatas)
            {
                CalcSubResourceUsage(d.SubResourceCode);
            }

            ClearSubResourceChartRecalcTargetDatas();
        }

        /// <summary>
        /// 설비 가져오기
        /// </summary>
        public virtual Resource? GetSubResource(string subResourceCode)
        {
            // Returns null when the code is not registered.
            SubResources.TryGetValue(subResourceCode, out var subResource);
            return subResource;
        }

        /// <summary>
        /// 설비 사용량 계산
        /// </summary>
        public virtual void CalcSubResourceUsage(string subResourceCode)
        {
            var acts = GetActivitiesExceptReplication()
                        .Where(a => a.GetSubResourceCode() != null || a.GetSubResource2Code() != null)
                        .Where(a => a.GetSubResourceCode() == subResourceCode || a.GetSubResource2Code() == subResourceCode);

            var subResource = GetSubResource(subResourceCode);

            // An unregistered code leaves any stored usage for it unchanged.
            if (subResource == null)
                return;

            CalcSubResourceUsage(acts, subResource);
        }

        /// <summary>
        /// 치공구 사용량 계산
        /// </summary>
        protected virtual void CalcSubResourceUsage(IEnumerable<Activity> activities, Resource subResource)
        {
            // The result is stored under the resource's own ResourceCode, not under the dictionary
            // key used to find it.
            var subResourceCode = subResource.ResourceCode;

            if (string.IsNullOrEmpty(subResourceCode))
                return;

            // With no activities, the earlier usage list is removed.
            if (!activities.Any())
            {
                SubResourceUsageData.Remove(subResourceCode);
                return;
            }

            // As in the histogram, each activity adds +1 at its prepare start and −1 at its
            // teardown end. An activity that uses the sub-resource in both slots is still counted
            // once.
            var prepareDatas = activities.GroupBy(a => new { a.PrepareStartTime }).Select(a => new SubResourceUsageData(subResourceCode, a.Key.PrepareStartTime, a.Count()));
            var teardownDatas = activities.GroupBy(a => new { a.TeardownEndTime }).Select(a => new SubResourceUsageData(subResourceCode, a.Key.TeardownEndTime, a.Count() * -1));

            // Deltas at the same time are summed and then sorted. Every point carries the same
            // code, so the ordering is by time.
            var subList = prepareDatas.Concat(teardownDatas).GroupBy(a => new { a.SubResourceCode, a.StartTime }).Select(a => new SubResourceUsageData(a.Key.SubResourceCode, a.Key.StartTime, a.Sum(s => s.Quantity))).OrderBy(a => a.SubResourceCode).ThenBy(a => a.StartTime).ToList();

            // A running sum turns the deltas into the number of activities holding the
            // sub-resource from each time on.
            for (int i = 1; i < subList.Count; i++)
            {
                if (subList[i].SubResourceCode == subList[i - 1].SubResourceCode)
                {
                    subList[i].Quantity += subList[i - 1].Quantity;
                }
            }

            SubResourceUsageData.Remove(subResourceCode);
            SubResourceUsageData.Add(subResourceCode, subList);
        }

        /// <summary>
        /// 설비사용량 가져오기
        /// </summary>
        public virtual List<SubResourceUsageData> GetSubResourceUsage(string subResource)
        {
            // A sub-resource with no computed usage returns a new empty list, which is not stored.
            if (!SubResourceUsageData.TryGetValue(subResource, out var datas))
            {
                return new List<SubResourceUsageData>();
            }

            return datas;
        }
    }
}
