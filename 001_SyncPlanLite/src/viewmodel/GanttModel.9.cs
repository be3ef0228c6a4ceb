using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using Activity = SyncPlanLite.entity.Activity;

namespace SyncPlanLite.viewmodel {
	public partial class GanttModel {
		//자원의 Worktimes에 있는 Worktime들 사이의 시간대를 break로 변환한다.
		private List<ResourceBreak> AddBreaksBetweenWorktimes(List<ResourceBreak> workBreakTimes, Resource resource, DateTime start, DateTime end)
		{
			List<ResourceBreak> result= new List<ResourceBreak>();

			// The first previousEndTime is the first work time's own end. This way the gap check
			// never fires on the first pass, and only real gaps between consecutive work times
			// become breaks.
			DateTime? previousEndTime = workBreakTimes.FirstOrDefault()?.EndTime;
			// The work times are expected to be sorted by start time and not to overlap. Unsorted
			// input would miss gaps or create breaks with reversed times. An empty list returns no
			// breaks at all, not even one break for the whole start to end range.
			foreach (var workBreakTime in workBreakTimes)
			{
				//첫번째 Break의 시작시간이 작업의 시작시간보다 뒤에 있는 경우 Break를 생성
				if (workBreakTime == workBreakTimes.First() && start.CompareTo(workBreakTime.StartTime) < 0)
				{
					result.Add(NewResourceBreak(resource, start, workBreakTime.StartTime));
				}
				//이전 break의 종료시간이 현재 break의 시작시간 보다 이전이 경우 사이에 break를 생성
				if (previousEndTime != null)
				{
					if (workBreakTime.StartTime.CompareTo(previousEndTime.Value) > 0)
					{
						result.Add(NewResourceBreak(resource, previousEndTime.Value, workBreakTime.StartTime));
					}
				}
				//마지막 Break의 종료시간이 작업의 종료시간보다 이전에 있는 경우 Break를 생성
				if (workBreakTime == workBreakTimes.Last() && end.CompareTo(workBreakTime.EndTime) > 0)
				{
					result.Add(NewResourceBreak(resource, workBreakTime.EndTime, end));
				}
				previousEndTime = workBreakTime.EndTime;
			}
			return result;
		}

		/// <summary>
		/// Generated breaks use plan_id -1 and are created as fixed.
		/// </summary>
		private static ResourceBreak NewResourceBreak(Resource resource, DateTime startTime, DateTime endTime, string breakType = "Rest")
		{
			return new ResourceBreak(plan_id: -1, plant_code: resource.PlantCode, resource_code: resource.ResourceCode, start_time: startTime, end_time: endTime, break_type: breakType, is_fixed: true);
		}
		public virtual Activity ChangeActivityBomCoItem(Activity oldActivity, string changeItemId)
		{
			Activity result = NewActivity(oldActivity, changeItemId, null);

			return result;
		}
		public virtual Activity NewActivity(Activity activity, string itemId, decimal? quantity, string operationCode=null) {
			// Returns null when the item id is empty or unknown, or when any step throws. Callers
			// must handle null.
			if (String.IsNullOrEmpty(itemId)) {
				return null;
			}
			try
			{
				var item = Items.FirstOrDefault(i => i.ItemId == itemId);
				if (item == null)
				{
					return null;
				}
				DateTime now = DateTime.Now;

				// The current tick count serves as the ID, schedule ID, MO suffix and sequence
				// number of the new task. Two calls within the same tick would produce the same
				// values.
				var idk = now.Ticks;
				string itemCode = item.ItemCode;
				var operationTask = new SPP_OPERATION_TASK()
				{
					ID = idk,
					SCENARIO_NAME = ActiveScenario.Name ?? "",
					SCENARIO_VERSION = ActiveScenario.Version ?? "",
					MO_CODE = "C" + idk,
					SEQ_NO = "" + idk,
					ITEM_ID = item.ItemId,
					PLANT_CODE = item.PlantCode,
					ITEM_CODE = itemCode,
					ITEM_NAME = item.ItemName,
					ROUTING_CODE = item.RoutingCode,
					OPERATION_CODE = operationCode ?? item.OperationCode,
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
					UPDATED_AT = activity == null ? null : now,
				};
				var newActivity = new Activity(GetMaxActivityId() + 1, operationTask);

				List<Bor> borList;
				Bors.TryGetValue(newActivity.GetBorKey(), out borList);
				if (borList != null)
				{
					newActivity.AddBor(borList);
				}
				// The tact time is looked up for the source activity's resource. A new operation
				// looks for a BOR on the "unassigned" resource.
				string resourceCode = activity?.ResourceCode ?? "unassigned";
				var matchBor = borList?.Find(bor => bor.ResourceCode == resourceCode);
				decimal tactTime = 1.0M;
				if (matchBor != null) {
					tactTime = matchBor.TactTime;
				}
				decimal quan;
				decimal processTime;
				DateTime startTime;
				DateTime endTime;
				
				if (activity != null) {
					startTime = activity.StartTime;
					endTime = activity.EndTime;
					// For an existing activity, the quantity comes from its current bar length.
					// For example, 09:00 to 10:30 is 90 minutes, and with a tact time of 2 that
					// gives a quantity of 45. Math.Truncate drops any remainder, so 91 minutes
					// still gives 45.
					processTime = (decimal)((TimeSpan)(endTime - startTime)).TotalMinutes;
					quan = Math.Truncate(processTime / tactTime);
				} else {
					quan = quantity.GetValueOrDefault(0);
					// For a new operation, the duration comes from the quantity. For example, 10
					// units at a tact time of 1.5 gives 15 minutes starting now. Without a
					// matching BOR the tact time stays 1.
					processTime = quan * tactTime;
					startTime = now;
					endTime = startTime.AddMinutes((double)processTime);
				}
				newActivity.AddMfgOrder(actualStartTime: null, actualEndTime: null, dueDate: now, actualQuantity: 0, lineBalancing: true, ganttViewOrder: 30, status: 1, item.ItemCode, "", quantity: quan);
				
				// Items are keyed by code, and the first item wins when codes repeat.
				var itemWithCode = Items.GroupBy(i => i.ItemCode).ToDictionary(d => d.Key, d => d.First());
				Item matchItem;
				itemWithCode.TryGetValue(newActivity.GetItemKey(), out matchItem);
				if (matchItem != null) {
					newActivity.Boms.Add(new Bom(matchItem.PlantCode, matchItem.ItemCode, matchItem.ItemId, matchItem.ItemName, matchItem.ItemType, isCritical: matchItem.IsCritical));
					newActivity.Item = matchItem;
				}

				List<Boh> bohList;
				Bohs.TryGetValue(newActivity.GetOperationKey(), out bohList);
				if (bohList != null)
				{
					newActivity.AddBohs(bohList);
				}

				// A null plant, item or operation on a setup-type row acts as a wildcard for that
				// field.
				foreach (var selectTypeValue in SppItemSetupType.FindAll(it => (it.PLANT_CODE == null || it.PLANT_CODE == newActivity.PlantCode) && (it.ITEM_CODE == null || it.ITEM_CODE == newActivity.ItemCode) && (it.OPERATION_CODE == null || it.OPERATION_CODE == newActivity.OperationCode)))
				{
					newActivity.SetSetupTypeValue(selectTypeValue.SETUP_TYPE, selectTypeValue.TYPE_VALUE);
				}
				
				newActivity.BomCoproducts = GetBomCoproductItems(newActivity.ItemId);
				newActivity.ScheduleId = idk;
				newActivity.DivisionCode = activity != null ? activity.DivisionCode : "";
				newActivity.ResourceCode = activity != null ? activity.ResourceCode : "unassigned";
				newActivity.StartTime = startTime;
				newActivity.EndTime = endTime;
				newActivity.ProcessTime = processTime;
				newActivity.SetQuantity(quan);
				newActivity.MakeQuantity = 0;
				newActivity.IsFixed = false;
				newActivity.FixStartTime = null;
				newActivity.ApplyFixStartTime = false;
				newActivity.SetupTime = 0.0M;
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
				newActivity.Added = true;
				newActivity.SetMoAdded(true);
				newActivity.TaskAdded = true;
				if (activity != null)
				{
					newActivity.SetResourceCnt(activity.ResourceCnt);
				}
				if (newActivity.ResourceCode != null)
				{
					// The colour uses the first demand for the item whose window contains the
					// activity start.
					newActivity.SetColorCode(SpcGanttActivityColors, ActiveScenario.Segment, GetResource(newActivity.ResourceCode), Demands.Find(d => d.ItemCode == newActivity.ItemCode && d.StartTime <= newActivity.StartTime && d.EndTime >= newActivity.StartTime));
				}
				if (ActivityDelayConfiguration != null)
				{
					newActivity.SetIsDelay(ActivityDelayConfiguration);
				}
                newActivity.SetSkillCode();
				
				return newActivity;
			}
			catch (Exception e)
			{
				_log.Error("NewActivity Exception", e);
			}
			return null;
		}

		public virtual void CalcDetailChartData()
		{
			_log.Debug("Calc Detail Chart Data start");
			ClearChartData();
			CalcInventoryTrends();
			CalcHumanResources();
			CalcHumanResourceCapacities();
			CalcHistogram();
			CalcSubResourceUsage();
			_log.Debug("Calc Detail Chart Data end");
		}

		public virtual void CalcInventoryTrends()
		{
			var inventoryTrends = GetInventoryTrends();
			// Trends already held in InventoryTrendsList are reused. A full recalculation runs
			// only when none of them match a known item.
			if (inventoryTrends.Count == 0)
            {
				CalculateInventoryTrend();
			}
            else
            {
				InventoryTrends = inventoryTrends;
			}
		}

		Dictionary<string, List<InventoryTrend>> GetInventoryTrends()
        {
			var itemList = GetItemsGroupby();
			var inventoryTrends = new List<InventoryTrend>();
			foreach (var trend in InventoryTrendsList)
            {
				// Each stored start time is converted to local time in place. Calling this twice
				// on the same list would convert the times twice.
				trend.StartTime = TimeConvert?.ToLocalDateTime(trend.StartTime) ?? trend.StartTime;
				Item item;
				itemList.TryGetValue(trend.GetItemKey(), out item);
				if (item != null)
                {
					trend.ItemName = item.ItemName;
					inventoryTrends.Add(trend);
				}
			}
            return inventoryTrends.GroupBy(i => i.ItemCode).ToDictionary(d => d.Key, d => d.ToList());
		}

		public virtual void CalculateInventoryTrend()
		{
			bool isDisplayUncritical = GetParameterDisplayUnCriticalItemInventory();
			ClearInventoryTrends();
			SppInventories = new List<InventoryTrend>();
			SppDemandInventories = new List<InventoryTrend>();
			SppInventories = LoadInventories(isDisplayUncritical);
			SppDemandInventories = Proxy.LoadDemandInventory(ActiveScenario.Name, ActiveScenario.Version, isDisplayUncritical);
			// Activities on the "unassigned" resource are left out of the inventory trends.
			var activities = GetActivitiesExceptReplication().Where(a => a.ResourceCode != "unassigned").ToList();
			InventoryTrends = CalculateInventoryTrend(SppInventories, SppDemandInventories, activities, isDisplayUncritical);
		}

		public virtual void RecalcInventoryTrends()
        {
			bool isDisplayUncritical = GetParameterDisplayUnCriticalItemInventory();
			// Only activities for items queued for recalculation are recomputed. Their entries
			// replace the matching item keys and other items stay as they are. The queue is
			// cleared afterwards.
			var activities = GetActivitiesExceptReplication().Where(a => a.ResourceCode != "unassigned" && InventoryChartRecalcTargetDatas.Any(i => i.ItemCode == a.ItemCode)).ToList();
			var updateInventoryTrends = CalculateInventoryTrend(SppInventories, SppDemandInventories, activities, isDisplayUncritical);

			if (InventoryTrends == null) { InventoryTrends = new Dictionary<string, List<InventoryTrend>>(); }
			foreach (var updateInventoryTrend in updateInventoryTrends)
			{
				if (InventoryTrends.ContainsKey(updateInventoryTrend.Key))
				{
					InventoryTrends[updateInventoryTrend.Key] = updateInventoryTrend.Value;
				}else
					InventoryTrends.Add(updateInventoryTrend.Key, updateInventoryTrend.Value);
			}
			ClearInventoryChartRecalcTargetDatas();
		}

		protected virtual List<InventoryTrend> LoadInventories(bool isDisplayUncritical)
		{
			return Proxy.LoadInventory(ActiveScenario.Name, ActiveScenario.Version, isDisplayUncritical);
		}

		internal virtual Dictionary<string, List<InventoryTrend>> CalculateInventoryTrend(List<InventoryTrend> initInventoryTrends, List<InventoryTrend> demands, List<Activity> activities, bool isDisplayUncritical)
		{
			_log.Debug("InventoryTrend 재계산");
			foreach (var activity in activities)
			{
				// Consumption is counted negative at the activity start. Production is counted
				// positive at its end.
				var consumeTrend = AddInventoryTrends(activity, activity.Consume, activity.StartTime, isDisplayUncritical, d => -d);
				var produceTrend = AddInventoryTrends(activity, activity.Produce, activity.EndTime, isDisplayUncritical, d => d);
				initInventoryTrends.AddRange(consumeTrend);
				initInventoryTrends.AddRange(produceTrend);
			}
			// Consumption and production at the same item and time are merged into one signed net
			// quantity. The result is sorted by item, then time, so the loop below can work
			// through each item's timeline in order.
			var result = initInventoryTrends.GroupBy(a => new { a.ItemCode, a.StartTime })
				.Select(a =>
					new InventoryTrend(a.First().PlantCode, a.Key.ItemCode, a.First().ItemName, a.First().ItemType, a.Key.StartTime, a.Sum(i => i.Quantity)))
				.OrderBy(a => a.ItemCode).ThenBy(a => a.StartTime).ToList();
			// From the second entry on, each quantity becomes a running balance by adding the
			// previous entry of the same item. When the item code changes, the first entry of the
			// new item keeps its own summed quantity as its starting balance.
			for (int i = 1; i < result.Count; ++i)
            {
				var itTrend = result[i];
				var prevTrend = result[i - 1];
				if (itTrend.ItemCode != prevTrend.ItemCode)
                {
					continue;
				}
				// Only demands due at or before this point are considered. Each one that is
				// handled is removed from both lists, so it is never applied twice.
				var demandList = demands.Where(d => d.ItemCode == itTrend.ItemCode && d.StartTime <= itTrend.StartTime).ToList();
                while (demandList.Count != 0)
                {
					var demand = demandList.First();
					// If the stock is short of a demand, the loop stops and the demand stays in
					// the shared list. The block after the loop then places it.
					if (demand.StartTime == itTrend.StartTime && itTrend.Quantity < demand.Quantity
						|| (demand.StartTime < itTrend.StartTime && itTrend.Quantity + prevTrend.Quantity < demand.Quantity))
                    {
						break;
                    }
					// A demand that falls strictly before this point and that the previous balance
					// can cover becomes its own trend point. Its quantity is the balance left
					// after the demand, e.g. 100 on hand and 30 due gives 70. The index and
					// prevTrend then move past it so the running sum continues from that point.
					if (demand.StartTime < itTrend.StartTime && prevTrend.Quantity >= demand.Quantity)
                    {
						demand.Quantity = prevTrend.Quantity - demand.Quantity;
						int index = result.FindIndex(a => a.ItemCode == demand.ItemCode && a.StartTime == demand.StartTime);
						if (index != -1)
                        {
							result[index] = demand;
						}
                        else
                        {
							result.Insert(i, demand);
						}
						++i;
						prevTrend = demand;
					}
                    else
                    {
						// A demand due at this same time is subtracted from this point's quantity
						// before the running balance is added.
						itTrend.Quantity -= demand.Quantity;
					}
					demandList.Remove(demand);
					demands.Remove(demand);
				}
				itTrend.Quantity += prevTrend.Quantity;
			}
            // Demands still left here are inserted right after the last point of the same item at
            // or before their time. Their quantity is that balance minus the demand. If any demand
            // has no earlier point, the loop stops there and the demands after it are not placed.
            if (demands.Count != 0)
            {
                foreach (var demand in demands)
                {
					int index = result.FindLastIndex(a => a.ItemCode == demand.ItemCode && a.StartTime <= demand.StartTime);
					if (index == -1)
                    {
						break;
                    }
					demand.Quantity = result[index].Quantity - demand.Quantity;
					result.Insert(index + 1, demand);
				}
			}
			return result.GroupBy(a => a.ItemCode).ToDictionary(a => a.Key, a => a.ToList());
        }

		public virtual List<InventoryTrend> AddInventoryTrends(Activity activity, Dictionary<string, decimal> items, DateTime date, bool isDisplayUncritical, Func<decimal, decimal> Fun)
		{
			List<InventoryTrend> result = new List<InventoryTrend>();
			foreach (var item in items)
			{
				var itemCode = item.Key;
				var bom = activity.Boms.FirstOrDefault(b => b.ItemCode == itemCode && (isDisplayUncritical || b.IsCritical));
				// Co-products of any activity also qualify an item, not just this activity's own
				// BOMs.
				var coBom = Activities.SelectMany(a => a.BomCoproducts).FirstOrDefault(bc => bc.ItemCode == itemCode && (isDisplayUncritical || bc.IsCritical));
				if (bom != null || coBom != null)
				{
					// When the flag is set, the original quantity is used instead of the current
					// one. Each item's per-unit value is multiplied by this quantity and the sign
					// is applied.
					decimal quantity = activity.Quantity;
					if (CalculateInventoryTrendUseQuantity)
					{
						quantity = activity.OriginQuantity;
					}
					var itemName = bom != null ? bom.ItemName : coBom != null ? coBom.ItemName : string.Empty;
					int itemType = bom != null ? bom.ItemType : coBom != null ? coBom.ItemType : 1;
					InventoryTrend trend = new InventoryTrend(
						activity.PlantCode,
						itemCode,
						itemName,
						itemType,
						date,
						Fun(quantity * item.Value));
					result.Add(trend);
				}
			}
			return result;
		}

		public virtual void AddInventoryTrend(InventoryTrend addInventoryTrend)
		{
			if (addInventoryTrend == null)
			{
				return;
			}
			var itemCode = addInventoryTrend.ItemCode;
			var getExistInventoryTrend = GetInventoryTrend(itemCode);
			var newTrends = new List<InventoryTrend>();
			foreach (var newTrend in getExistInventoryTrend)
			{
				// The added quantity shifts every existing balance at or after its time.
				if (newTrend.StartTime >= addInventoryTrend.StartTime)
				{
					newTrend.Quantity += addInventoryTrend.Quantity;
				}
				newTrends.Add(newTrend);
			}
			var result = newTrends.Where(i => i.StartTime == addInventoryTrend.StartTime).Any();
			// If there is no point at exactly that time, a new point is created. It carries the
			// latest earlier balance plus its own quantity, e.g. a balance of 50 before and 20
			// added gives 70.
			if (!result)
			{
				var existTrend = getExistInventoryTrend.Where(i => i.ItemCode == itemCode && i.StartTime <= addInventoryTrend.StartTime).OrderBy(i => i.StartTime).LastOrDefault();
				decimal beforeQuantity = existTrend == null ? 0 : existTrend.Quantity;
				addInventoryTrend.Quantity += beforeQuantity;
				newTrends.Add(addInventoryTrend);
			}
			
			if (InventoryTrends == null) { InventoryTrends = new Dictionary<string, List<InventoryTrend>>(); }
			InventoryTrends[itemCode] = newTrends.OrderBy(i => i.StartTime).ToList();
		}

		public virtual void CalcHumanResources()
		{
			_log.Debug("HumanResources 계산");
			
			var humanResources = SppHumanResources.ToList();
			foreach (var humanResource in humanResources)
			{
				// The key is removed first because Dictionary.Add throws on a duplicate key. This
				// makes a reload replace the fixed quantity rather than fail.
				if (FixedHumanResources.ContainsKey(humanResource.GetKey()))
				{
					FixedHumanResources.Remove(humanResource.GetKey());
				}
				FixedHumanResources.Add(humanResource.GetKey(), new FixedHumanResource(humanResource.PLANT_CODE, humanResource.DIVISION_CODE, humanResource.GetSkillCode(), humanResource.GetFixedQuantity()));
				CalcHumanResource(humanResource.PLANT_CODE, humanResource.DIVISION_CODE, humanResource.GetSkillCode());
			}
		}
	}
}
