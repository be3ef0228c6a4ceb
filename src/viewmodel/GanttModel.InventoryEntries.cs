/*
 * Keeps per-item running inventory totals for the Gantt model and refreshes fixed human resources.
 * AddInventoryTrends turns an activity's item factors into dated, signed quantities, but only for
 * items that match a BOM line of that activity or a coproduct of any activity. AddInventoryTrend
 * merges one such entry into the stored list for its item, so each time point holds the cumulative
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using Activity = SyncPlanLite.entity.Activity;

namespace SyncPlanLite.viewmodel {
	public partial class GanttModel {
		public virtual List<InventoryTrend> AddInventoryTrends(Activity activity, Dictionary<string, decimal> items, DateTime date, bool isDisplayUncritical, Func<decimal, decimal> signQuantity)
		{
			List<InventoryTrend> result = new List<InventoryTrend>();
			foreach (var item in items)
			{
				var itemCode = item.Key;
				// Non-critical BOM or coproduct lines match only when isDisplayUncritical is set;
				// an item with no match yields no trend.
				var bom = activity.Boms.FirstOrDefault(b => b.ItemCode == itemCode && (isDisplayUncritical || b.IsCritical));
				var coBom = Activities.SelectMany(a => a.BomCoproducts).FirstOrDefault(bc => bc.ItemCode == itemCode && (isDisplayUncritical || bc.IsCritical));
				if (bom != null || coBom != null)
				{
					decimal quantity = activity.Quantity;
					if (CalculateInventoryTrendUseQuantity)
					{
						quantity = activity.OriginQuantity;
					}
					var itemName = bom != null ? bom.ItemName : coBom != null ? coBom.ItemName : string.Empty;
					int itemType = bom != null ? bom.ItemType : coBom != null ? coBom.ItemType : 1;
					// The quantity is the activity quantity times the item factor, and the
					// caller's signQuantity sets the direction, e.g. 10 × 2.5 = 25.
					InventoryTrend trend = new InventoryTrend(
						activity.PlantCode,
						itemCode,
						itemName,
						itemType,
						date,
						signQuantity(quantity * item.Value));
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
				// Every point at or after the new time absorbs the delta, e.g. points of 100 at t1
				// and 130 at t3 plus +20 at t2 leave t3 at 150.
				if (newTrend.StartTime >= addInventoryTrend.StartTime)
				{
					newTrend.Quantity += addInventoryTrend.Quantity;
				}
				newTrends.Add(newTrend);
			}
			var result = newTrends.Where(i => i.StartTime == addInventoryTrend.StartTime).Any();
			if (!result)
			{
				// A new time point starts from the latest earlier level, so the +20 at t2 is
				// stored as 120.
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
				// The existing entry is removed first because Dictionary.Add throws on a duplicate
				// key.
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
