/*
 * GanttModel members for moving activities between resources, working out start times from
 * precedences, turning daily work times into resource breaks, creating new activities, and
 * building per-item inventory trend series. CalcDetailChartData clears the chart data and then
 * runs the inventory trend step before the other chart calculations. CalcInventoryTrends uses the
 * stored InventoryTrendsList when any of its entries match a known item, and otherwise runs the
 * full calculation. The full calculation reads loaded inventories, demand inventories and
 * activities that have a resource, and writes its result to InventoryTrends. RecalcInventoryTrends
 * replaces only the series of the items in InventoryChartRecalcTargetDatas and then clears those
 * targets.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        /// <summary>
        /// The checks run in order and the first failure returns false. An unknown resource code
        /// fails with no dialog. An activity that is not compatible with the resource shows an
        /// information dialog, and its result is discarded. A resource outside the scope fails only
        /// when the user declines the confirmation. Anything else returns true.
        /// </summary>
        public virtual bool IsResourceMovable(ports.IPlanSession session, entity.Activity activity, string resourceCode)
        {
            var newResource = GetResource(resourceCode);

            if (newResource == null)
            {
                return false;
            }

            if (!IsCompatible(Convert.ToInt64(activity.Id), newResource.ResourceCode))
            {
                _ = session.Dialogs.Show("NotAssignedResource", "Information", DialogButtons.OK, DialogIcon.Information);
                return false;
            }

            if (!newResource.InScope)
            {
                if (!session.Dialogs.ConfirmResourceAssignment())
                    return false;
            }

            return true;
        }

        public virtual DateTime GetAccessibleDate(entity.Activity activity, entity.Activity followActivity)
        {
            // Overwritten for each predecessor that has a precedence record; it is only an input
            // to CalcStartTime and is never returned itself.
            var accessibleDate = default(DateTime);
            foreach (var precAct in GetPrecedingActivities(followActivity))
            {
                // Only the first precedence for this follower and predecessor pair is used, so any
                // further records for the same pair are ignored.
                var precedence = GetPrecedences(p => p.FollowingActivityId == followActivity.Id && p.PrecedingActivityId == precAct.Id)
                .FirstOrDefault();
                if (precedence is not null)
                {
                    // Latest start the follower allows from this predecessor: the follower's start
                    // minus the precedence MoveTime in minutes.
                    accessibleDate = followActivity.StartTime.AddMinutes(-Convert.ToDouble(precedence.MoveTime));
                    // A predecessor whose resource code is not found is skipped. If that
                    // predecessor is the given activity, the method falls through and returns its
                    // current StartTime. For example, with a follower start of 10:00 and a
                    // MoveTime of 30, the accessible date is 09:30, and the resource places the
                    // predecessor's converted process time so that it fits before that point.
                    var resource = GetResource(precAct.ResourceCode);
                    if (resource is not null)
                    {
                        var startTime = resource.CalcStartTime(ActiveScenario.StartTime, accessibleDate, precAct.GetConvertProcessTime());
                        // Returns only when the given activity is among the follower's
                        // predecessors. Otherwise its current start is returned unchanged.
                        if (precAct.Id == activity.Id)
                        {
                            return startTime;
                        }
                    }
                }
            }
            return activity.StartTime;
        }

        /// <summary>
        /// Breaks are built from the daily work times for the window [start, end] and handed to the
        /// resource for that same window. The resource is then flagged as Updated.
        /// </summary>
        public virtual void UpdateResourceBreakByDailyWorktime(entity.Resource resource, List<entity.DailyWorktime> dailyWorktimes, DateTime start, DateTime end)
        {
            var list = CreateResourceBreak(resource, dailyWorktimes, start, end);
            resource.AddBreakTime(list, start, end);
            resource.Updated = true;
        }

        /// <summary>
        /// Each daily work time becomes one period dated on either the start day or the end day,
        /// and the periods are sorted. Gaps are filled with extra breaks, and only entries whose
        /// type maps to WorktimePeriodType.Break are returned, sorted by StartTime. Whether the
        /// default "Rest" type survives that filter depends on GetPeriodType.
        /// </summary>
        protected virtual List<entity.ResourceBreak> CreateResourceBreak(entity.Resource resource, List<entity.DailyWorktime> dailyWorktimes, DateTime start, DateTime end)
        {
            List<entity.ResourceBreak> list = [];
            var dayStartTime = GetDayStartTime();
            foreach (var wt in dailyWorktimes)
            {
                var startTime = wt.GetStartDateTime(start);

                var endTime = wt.GetEndDateTime(start);
                // When the work time on the start day lies wholly before start, the occurrence on
                // the end day is used instead; one that reaches past start keeps the day's part. An
                // end not after the start also moves to the end day, which covers periods crossing
                // midnight.
                if (start.CompareTo(startTime) > 0 && start.CompareTo(endTime) >= 0)
                {
                    // Example: with start at 08:00 and a work time of 06:00–07:00, both of its
                    // start-day times lie before start. The start therefore moves to 06:00 on the
                    // end day, and the next check then moves the end to 07:00 on the end day.
                    startTime = wt.GetStartDateTime(end);
                }
                if (startTime.CompareTo(endTime) >= 0)
                {
                    endTime = wt.GetEndDateTime(end);
                }
                // A work time without a PeriodType becomes a "Rest" entry.
                list.Add(NewResourceBreak(resource, startTime, endTime, wt.PeriodType ?? "Rest"));
            }
            list = [.. list.OrderBy(b => b.StartTime)];

            // Fills uncovered time with breaks: from start to the first period, between periods
            // that do not touch, and from the latest end to end. Input must already be sorted by
            // StartTime.
            var breaks = AddBreaksBetweenWorktimes(list, resource, start, end);
            list.AddRange(breaks);

            return [.. list.Where(b => entity.DailyWorktime.GetPeriodType(b.BreakType) == entity.WorktimePeriodType.Break).OrderBy(b => b.StartTime)];
        }

        /// <summary>
        /// Example: with periods 08:00–12:00 and 13:00–17:00, a start of 06:00 and an end of 20:00,
        /// the method returns breaks 06:00–08:00, 12:00–13:00 and 17:00–20:00. An empty input
        /// returns no breaks, not even one covering the whole window.
        /// </summary>
        private List<entity.ResourceBreak> AddBreaksBetweenWorktimes(List<entity.ResourceBreak> workBreakTimes, entity.Resource resource, DateTime start, DateTime end)
        {
            var result = new List<entity.ResourceBreak>();

            // Seeded with the first period's end, so the first period never counts as a gap after
            // itself.
            DateTime? before = workBreakTimes.FirstOrDefault()?.EndTime;
            foreach (var bw in workBreakTimes)
            {
                // Only the first period can produce the leading break from start.
                if (bw == workBreakTimes.First() && start.CompareTo(bw.StartTime) < 0)
                {
                    result.Add(NewResourceBreak(resource, start, bw.StartTime));
                }
                if (before.HasValue)
                {
                    if (bw.StartTime.CompareTo(before.Value) > 0)
                    {
                        result.Add(NewResourceBreak(resource, before.Value, bw.StartTime));
                    }
                }
                // The latest end so far: a period inside an earlier one (the lunch break inside the
                // day's work) does not end the work.
                if (bw.EndTime > before) before = bw.EndTime;
                // The trailing break runs from the latest end seen so far, not from the last
                // period's own end.
                if (bw == workBreakTimes.Last() && end.CompareTo(before.Value) > 0)
                {
                    result.Add(NewResourceBreak(resource, before.Value, end));
                }
            }
            return result;
        }

        /// <summary>
        /// Every break made here has id -1 and the trailing true flag, and takes its plant and
        /// resource codes from the resource. The type is "Rest" unless the caller gives one.
        /// </summary>
        private static entity.ResourceBreak NewResourceBreak(entity.Resource resource, DateTime startTime, DateTime endTime, string breakType = "Rest")
        {
            return new entity.ResourceBreak(-1, resource.PlantCode, resource.ResourceCode, startTime, endTime, breakType, true);
        }

        /// <summary>
        /// Bom CoItem Activity 생성
        /// </summary>
        public virtual entity.Activity ChangeActivityBomCoItem(entity.Activity oldActivity, string changeItemId)
        {
            // Passes a null quantity, so the new activity copies the old one's times and resource,
            // and its quantity comes from the old duration divided by the tact time. The old
            // operation code is kept.
            return NewActivity(oldActivity, changeItemId, null, oldActivity.OperationCode);
        }

        /// <summary>
        /// 새 Activity 생성
        /// </summary>
        public virtual entity.Activity NewActivity(entity.Activity activity, string itemId, decimal? quantity, string? operationCode = null)
        {
            // Returns null when the item id is empty, when no item has that id, or when any step
            // throws.
            if (string.IsNullOrEmpty(itemId))
                return null;

            try
            {
                var item = Items.FirstOrDefault(a => a.ItemId == itemId);
                if (item == null)
                    return null;

                // 변수

                DateTime now = DateTime.Now;
                // The current ticks serve as the schedule id, and the same value also builds
                // MO_CODE and SEQ_NO, which ties the three together.
                long scheduleId = now.Ticks;
                string itemCode = item.ItemCode;

                // When an existing activity is given, most task fields are copied from it and
                // QUANTITY is 0. Without one, fixed defaults are used and QUANTITY takes the given
                // quantity.
                SPP_OPERATION_TASK instance = new()
                {
                    ID = scheduleId,
                    SCENARIO_NAME = ActiveScenario.Name ?? "",
                    SCENARIO_VERSION = ActiveScenario.Version ?? "",
                    MO_CODE = "C" + scheduleId,
                    SEQ_NO = scheduleId.ToString(),
                    ITEM_ID = item.ItemId,
                    PLANT_CODE = item.PlantCode,
                    ITEM_CODE = itemCode,
                    ITEM_NAME = item.ItemName,
                    ROUTING_CODE = item.RoutingCode,
                    OPERATION_CODE = operationCode != null ? operationCode : item.OperationCode,
                    OPERATION_NAME = activity != null ? activity.OperationName : item.ItemAttr07,
                    OPERATION_TYPE = activity != null ? activity.OperationType : "",
                    QUANTITY = activity != null ? 0 : quantity.GetValueOrDefault(),
                    BREAKABLE = activity != null ? activity.Breakable : true,
                    LAST_OP = activity != null ? activity.LastOp : true,
                    SCH_MODE = activity != null ? activity.SchMode : "V",
                    CAMPAIGN_ID = itemCode,
                    STARTABLE_TIME = 0,
                    PREPARE_TIME = 0,
                    TEARDOWN_TIME = 0,
                    BOM_VER = activity != null ? activity.BomVer : "1",
                    ROUTING_VER = activity != null ? activity.RoutingVer : "1",
                    SPT_MODEL = activity != null ? activity.SptModel : "SPT",
                    CREATOR = LoginUser?.LoginId,
                    CREATED_AT = now,
                    UPDATER = activity != null ? LoginUser?.LoginId : null,
                    UPDATED_AT = activity != null ? now : null
                };

                // The id is one above the highest activity id, as returned by GetMaxActivityId.
                var newActivity = new entity.Activity(GetMaxActivityId() + 1, instance);
                Bors.TryGetValue(newActivity.GetBorKey(), out var bors);
                if (bors != null)
                {
                    newActivity.AddBor(bors);
                }

                // Without a source activity the tact time is looked up for "unassigned". If no
                // matching BOR row exists, the tact time stays at 1.0.
                var resourceCode = activity?.ResourceCode ?? "unassigned";
                var bor = bors?.Find(b => b.ResourceCode == resourceCode);
                var tact = 1.0M;
                if (bor != null)
                {
                    tact = bor.TactTime;
                }

                decimal processQuantity;
                decimal processTime;
                DateTime startTime;
                DateTime endTime;

                // Example with an activity: 90 minutes with a tact time of 0.7 gives 128.57, which
                // is truncated to a quantity of 128. Without an activity: a quantity of 50 at a
                // tact time of 1.5 gives 75 minutes, starting now.
                if (activity != null)
                {
                    startTime = activity.StartTime;
                    endTime = activity.EndTime;
                    processTime = (decimal)(endTime - startTime).TotalMinutes;
                    processQuantity = Math.Truncate(processTime / tact);

                }
                else
                {
                    processQuantity = quantity.GetValueOrDefault();
                    processTime = processQuantity * tact;
                    startTime = now;
                    endTime = startTime.AddMinutes((double)processTime);
                }

                // The manufacturing order is given the process quantity and the item code.
                newActivity.AddMfgOrder(null, null, now, 0, true, 30, 1, itemCode, "", processQuantity);

                // The dictionary is rebuilt on every call. When several items share an ItemCode,
                // the first one wins.
                Items.GroupBy(d => d.ItemCode).ToDictionary(g => g.Key, g => g.First()).TryGetValue(newActivity.GetItemKey(), out var inItem);
                if (inItem != null)
                {
                    newActivity.Boms.Add(new(inItem.PlantCode, inItem.ItemCode, inItem.ItemId, inItem.ItemName, inItem.ItemType, inItem.IsCritical));
                    newActivity.Item = inItem;
                }
                Bohs.TryGetValue(newActivity.GetOperationKey(), out var bohs);
                if (bohs != null)
                {
                    newActivity.AddBohs(bohs);
                }

                // Setup type values are copied from every row that matches both the item code and
                // the plant code.
                foreach (var sppItemSetupType in SppItemSetupType.FindAll(a => a.ITEM_CODE == newActivity.ItemCode && a.PLANT_CODE == newActivity.PlantCode))
                {
                    newActivity.SetSetupTypeValue(sppItemSetupType.SETUP_TYPE, sppItemSetupType.TYPE_VALUE);
                }

                newActivity.BomCoproducts = GetBomCoproductItems(newActivity.ItemId);

                newActivity.ScheduleId = scheduleId;
                newActivity.DivisionCode = activity != null ? activity.DivisionCode : "";
                newActivity.ResourceCode = activity != null ? activity.ResourceCode : "unassigned";
                newActivity.StartTime = startTime;
                newActivity.EndTime = endTime;
                newActivity.ProcessTime = processTime;
                newActivity.SetQuantity(processQuantity);
                newActivity.MakeQuantity = 0;

                newActivity.IsFixed = false;
                newActivity.FixStartTime = null;
                newActivity.ApplyFixStartTime = false;


                newActivity.SetupTime = 0.0M;

                // Preparation and teardown are zero-length, placed at the activity's start and
                // end, so the activity's span is pure processing time.
                newActivity.PrepareStartTime = startTime;
                newActivity.PrepareEndTime = startTime;
                newActivity.PrepareTime = 0.0M;

                newActivity.TeardownStartTime = endTime;
                newActivity.TeardownEndTime = endTime;
                newActivity.TeardownTime = 0.0M;

                newActivity.OperationStatus = activity != null ? activity.OperationStatus : 0;
                newActivity.OperationStatusName = activity != null ? activity.OperationStatusName : "대기";
                newActivity.IsParallel = false;

                newActivity.IsAccessible = true;

                // All three added flags are set, marking the activity, its manufacturing order and
                // its task as new.
                newActivity.Added = true;
                newActivity.SetMoAdded(true);
                newActivity.TaskAdded = true;

                if (activity != null)
                {
                    newActivity.SetResourceCnt(activity.ResourceCnt);
                }

                // The color depends on the scenario segment, the resource and the first demand for
                // the same item code.
                if (newActivity.ResourceCode is not null)
                    newActivity.SetColorCode(SpcGanttActivityColors, ActiveScenario.Segment, GetResource(newActivity.ResourceCode), Demands.Find(d => d.ItemCode == newActivity.ItemCode));

                if (ActivityDelayConfiguration is not null) // 서버로 오기 전에는 null인 현상이 나타나서 아래와 같이 코드 추가 
                    newActivity.SetIsDelay(ActivityDelayConfiguration); // 서버에서 로드하지 않을때 지연 여부를 표시할 수 있도록 추가

                newActivity.SetSkillCode();
                return newActivity;
            }
            catch (Exception ex)
            {
                // The error is logged and the method then returns null, the same result as an
                // unknown item.
                _log.Error("NewActivity Exception", ex);
            }
            return null;

        }

        public virtual void CalcDetailChartData()
        {
            _log.Debug("Calc Detail Chart Data start");

            // The chart data is cleared before any of the calculations run, so each one starts
            // empty.
            ClearChartData();

            CalcInventoryTrends();
            CalcHumanResources();
            CalcHumanResourceCapacities();
            CalcHistogram();
            CalcSubResourceUsage();
            _log.Debug("Calc Detail Chart Data end");
        }

        /// <summary>
        /// The full calculation runs only when the stored trends yield no entry that matches an
        /// item.
        /// </summary>
        public virtual void CalcInventoryTrends()
        {
            var temp = GetInventoryTrends();
            if (temp.Count != 0)
            {
                InventoryTrends = temp;
                return;
            }
            CalculateInventoryTrend();
        }

        /// <summary>
        /// 재고 추이 조회
        /// </summary>
        private Dictionary<string, List<entity.InventoryTrend>> GetInventoryTrends()
        {
            var itemsGroupby = GetItemsGroupby();

            var data = new List<entity.InventoryTrend>();
            foreach (var item in InventoryTrendsList)
            {
                item.StartTime = TimeConvert?.ToLocalDateTime(item.StartTime) ?? item.StartTime;

                itemsGroupby.TryGetValue(item.GetItemKey(), out var findItem);
                if (findItem != null)
                {
                    item.ItemName = findItem.ItemName;

                    data.Add(item);
                }
            }
            return data.GroupBy(i => i.ItemCode).ToDictionary(d => d.Key, d => d.ToList());
        }

        /// <summary>
        /// Both loaded lists are stored in SppInventories and SppDemandInventories and passed on as
        /// they are. The calculation therefore adds activity rows to the first list and removes
        /// matched demands from the second. Activities on "unassigned" are left out.
        /// </summary>
        public virtual void CalculateInventoryTrend()
        {

            var displayUnCriticalItemInventory = GetParameterDisplayUnCriticalItemInventory();

            ClearInventoryTrends();
            SppInventories = [];
            SppDemandInventories = [];

            SppInventories = LoadInventories(displayUnCriticalItemInventory);
            SppDemandInventories = Proxy.LoadDemandInventory(ActiveScenario.Name, ActiveScenario.Version, displayUnCriticalItemInventory);

            var activities = GetActivitiesExceptReplication().Where(a => a.ResourceCode != "unassigned").ToList();
            InventoryTrends = CalculateInventoryTrend(SppInventories, SppDemandInventories, activities, displayUnCriticalItemInventory);
        }

        public virtual void RecalcInventoryTrends()
        {
            var displayUnCriticalItemInventory = GetParameterDisplayUnCriticalItemInventory();

            // Only the target items' previous series are replaced, whole.
            // Other items keep the series they had.
            var targetItemCodes = new HashSet<string>(
                InventoryChartRecalcTargetDatas.Select(t => t.ItemCode),
                StringComparer.Ordinal);

            // A target's trend takes every activity that makes or consumes it, from the lists the full
            // calculation starts with: it loads them again, as CalculateInventoryTrend extends them with
            // activity rows and strips them of merged demands.
            var activities = GetActivitiesExceptReplication()
                .Where(a => a.ResourceCode != "unassigned")
                .ToList();

            var recalculated = CalculateInventoryTrend(
                LoadInventories(displayUnCriticalItemInventory),
                Proxy.LoadDemandInventory(ActiveScenario.Name, ActiveScenario.Version, displayUnCriticalItemInventory),
                activities,
                displayUnCriticalItemInventory);

            // Guards the first use, when no earlier calculation has set InventoryTrends.
            if (InventoryTrends == null)
                InventoryTrends = [];

            // Items that the recalculation returns but that are not targets are discarded.
            foreach (var item in recalculated.Where(i => targetItemCodes.Contains(i.Key)))
            {
                if (InventoryTrends.ContainsKey(item.Key))
                    InventoryTrends[item.Key] = item.Value;
                else
                    InventoryTrends.Add(item.Key, item.Value);
            }

            // Clearing the targets means the next recalculation starts from an empty target set.
            ClearInventoryChartRecalcTargetDatas();
        }

        /// <summary>
        /// Loads the starting inventory rows for the active scenario name and version.
        /// </summary>
        protected virtual List<entity.InventoryTrend> LoadInventories(bool isDisplayUncritical)
        {
            return Proxy.LoadInventory(ActiveScenario.Name, ActiveScenario.Version, isDisplayUncritical);
        }

        /// <param name="initInventoryTrends"> 초기 재고현황 </param>
        /// <param name="demands"> 수요 </param>
        /// <param name="activities"> 수요, 공급활동 </param>
        /// <param name="isDisplayUncritical"> 실집계 여부 </param>
        /// <returns> 재계산된 재고 현황 </returns>
        internal virtual Dictionary<string, List<entity.InventoryTrend>> CalculateInventoryTrend(List<entity.InventoryTrend> initInventoryTrends, List<entity.InventoryTrend> demands, List<entity.Activity> activities, bool isDisplayUncritical)
        {
            // Mutates both input lists: activity rows are appended to initInventoryTrends, and
            // matched demands are removed from demands, with their Quantity overwritten by the
            // balance left after them. Rows are summed by item and time and sorted, and each row
            // then holds the running balance after the demands due up to its time.
            _log.Debug("InventoryTrend 재계산");

            // The coproduct index is closed in the finally block even if an activity throws.
            var openCoproduct = OpenCoproductIndex(isDisplayUncritical);
            try
            {
                foreach (var activity in activities)
                {
                    // Consumption is booked negative at the activity's start, and production
                    // positive at its end.
                    var consumed = AddInventoryTrends(activity, activity.Consume, activity.StartTime, isDisplayUncritical, d => -d);
                    var produced = AddInventoryTrends(activity, activity.Produce, activity.EndTime, isDisplayUncritical, d => d);
                    initInventoryTrends.AddRange(consumed);
                    initInventoryTrends.AddRange(produced);
                }
            }
            finally
            {
                CloseCoproductIndex(openCoproduct);
            }

            // Example: for one item at 08:00, a stock row of +100 and a consumption of −30
            // collapse into a single row of 70.
            var inventoryTrends = initInventoryTrends.GroupBy(a => new { a.ItemCode, a.StartTime })
            .Select(a => new entity.InventoryTrend(a.First().PlantCode, a.Key.ItemCode, a.First().ItemName, a.First().ItemType, a.Key.StartTime, a.Sum(i => i.Quantity)))
            .OrderBy(a => a.ItemCode).ThenBy(a => a.StartTime).ToList();

            var demandsByItem = new Dictionary<string, List<entity.InventoryTrend>>(StringComparer.Ordinal);
            foreach (var demand in demands)
            {
                if (!demandsByItem.TryGetValue(demand.ItemCode, out var list))
                    demandsByItem[demand.ItemCode] = list = new List<entity.InventoryTrend>();
                list.Add(demand);
            }

            var removeIndex = new HashSet<entity.InventoryTrend>();
            // Starts at 1 and skips a row whose previous row belongs to another item, so the first
            // row of each item is never matched against demands here.
            for (int i = 1; i < inventoryTrends.Count; i++)
            {
                var inv = inventoryTrends[i];
                var previous = inventoryTrends[i - 1];

                if (inv.ItemCode != previous.ItemCode)
                    continue;

                if (demandsByItem.TryGetValue(inv.ItemCode, out var list))
                {
                    // j advances only when a demand is skipped, because RemoveAt shifts the next
                    // demand into slot j.
                    for (int j = 0; j < list.Count;)
                    {
                        var demand = list[j];
                        if (demand.StartTime > inv.StartTime)
                        {
                            j++;
                            continue;
                        }

                        // A demand that cannot be covered ends the matching for this row and stays
                        // in the list, so later rows of the same item can try it again.
                        if ((demand.StartTime == inv.StartTime && inv.Quantity < demand.Quantity)
                        || (demand.StartTime < inv.StartTime && inv.Quantity + previous.Quantity < demand.Quantity))
                            break;

                        else if (demand.StartTime < inv.StartTime && previous.Quantity >= demand.Quantity)
                        {
                            // Example: rows 08:00 = 70 and 10:00 = +20 with a demand of 50 at
                            // 09:00. The demand becomes a 09:00 row holding 20, and the 10:00 row
                            // then ends at 40.
                            demand.Quantity = previous.Quantity - demand.Quantity;
                            // An existing row at the demand's time is replaced. Otherwise the
                            // demand is inserted before the current row, and i is incremented so
                            // that it still points at the current row.
                            var existingIndex = inventoryTrends.FindIndex(a => a.ItemCode == demand.ItemCode && a.StartTime == demand.StartTime);
                            if (existingIndex != -1)
                            {
                                inventoryTrends[existingIndex] = demand;
                            }
                            else
                            {
                                inventoryTrends.Insert(i, demand);
                            }
                            i++;
                            previous = demand;
                        }
                        else
                        {
                            inv.Quantity -= demand.Quantity;
                        }
                        list.RemoveAt(j);
                        removeIndex.Add(demand);
                    }
                }

                // Makes the row cumulative by adding the balance of the row before it.
                inv.Quantity += previous.Quantity;
            }

            if (removeIndex.Count != 0)
            {
                demands.RemoveAll(removeIndex.Contains);
            }

            // Each leftover demand is inserted after the last row of its item at or before its
            // time, holding that row's balance minus the demand. Later rows are not adjusted. A
            // demand earlier than every row of its item ends the loop, so the demands after it are
            // not placed either.
            if (demands.Count != 0)
            {
                foreach (var demand in demands)
                {
                    var idx = inventoryTrends.FindLastIndex(a => a.ItemCode == demand.ItemCode && a.StartTime <= demand.StartTime);
                    if (idx == -1)
                        break;
                    demand.Quantity = inventoryTrends[idx].Quantity - demand.Quantity;
                    inventoryTrends.Insert(idx + 1, demand);
                }
            }

            // The result is keyed by item code, and each list stays in time order.
            return inventoryTrends.GroupBy(a => a.ItemCode).ToDictionary(a => a.Key, a => a.ToList());
        }
    }
}
