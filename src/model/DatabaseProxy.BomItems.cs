/*
 * Reads bill-of-material rows and item rows for one scenario name and version into lists of Bom
 * and Item objects. Both methods follow the same pattern: open a transaction scope, create a
 * context, build a projected query, keep its SQL text, then run it asynchronously. Any exception
 * inside the try is passed to ReportLoadLog along with that SQL, and an empty list is returned, so
 * callers cannot tell a failed load from a scenario with no rows.
 */
using Microsoft.EntityFrameworkCore;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        
        /// <summary>
        /// Only rows whose BOM_TYPE equals "M" are returned; other BOM types in the same scenario
        /// are excluded by the query's filter.
        /// </summary>
        public async Task<List<Bom>> LoadMBomFromDatabaseAsync(string scenarioName, string scenarioVersion) {
            using (TransactionScope trans = GetTransactionScope())
            {
                string sql = string.Empty;
                // The cast sits outside the try block, so an InvalidCastException here propagates
                // to the caller instead of being logged and turned into an empty list.
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(),
                    DbType);
                try
                {
                    // Until ToListAsync runs, this is only a query, so the projection into Bom is
                    // translated to SQL rather than applied in memory.
                    var boms = context.spp_bom
                        .Where(b => b.SCENARIO_NAME == scenarioName && b.SCENARIO_VERSION == scenarioVersion && b.BOM_TYPE == "M")
                        .Select(b => new Bom
                        {
                            Id = b.ID,
                            PlantCode = b.PLANT_CODE,
                            OperationCode = b.OPERATION_CODE,
                            BomVer = b.BOM_VER,
                            ItemId = b.ITEM_ID,
                            CompItemId = b.COMP_ITEM_ID,
                            ItemQuantity = b.ITEM_QUANTITY,
                            CompQuantity = b.COMP_QUANTITY
                        });
                    
                    // The SQL text is captured before execution so that, if ToListAsync throws,
                    // the log shows the statement that failed; if translation itself throws, sql
                    // is still empty.
                    sql = boms.ToQueryString();
                    return await boms.ToListAsync();
                    
                }
                catch (Exception e)
                {
                    ReportLoadLog(e, sql, "");
                    return new List<Bom>();
                }
            }
        }
        
        public async Task<List<Item>> LoadItemFromDatabaseAsync(string scenarioName, string scenarioVersion)
        {
            using (TransactionScope trans = GetTransactionScope())
            {
                string sql = string.Empty;
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(),
                    DbType);
                try
                {
                    // Only RoutingCode is null-coalesced, to an empty string; every other column,
                    // including all the attribute columns, is copied as stored, nulls included.
                    var items = context.spp_item
                        .Where(i => i.SCENARIO_NAME == scenarioName && i.SCENARIO_VERSION == scenarioVersion)
                        .Select(i => new Item()
                        {
                            PlantCode = i.PLANT_CODE,
                            RoutingCode = i.ROUTING_CODE ?? "",
                            ItemCode = i.ITEM_CODE,
                            ItemId = i.ITEM_ID,
                            ItemName = i.ITEM_NAME,
                            ItemType = i.ITEM_TYPE,
                            ItemGroup = i.ITEM_GROUP,
                            IsCritical = i.IS_CRITICAL,
                            ItemAttr01 = i.ITEM_ATTR01,
                            ItemAttr02 = i.ITEM_ATTR02,
                            ItemAttr03 = i.ITEM_ATTR03,
                            ItemAttr04 = i.ITEM_ATTR04,
                            ItemAttr05 = i.ITEM_ATTR05,
                            ItemAttr06 = i.ITEM_ATTR06,
                            ItemAttr07 = i.ITEM_ATTR07,
                            ItemAttr08 = i.ITEM_ATTR08,
                            ItemAttr09 = i.ITEM_ATTR09,
                            ItemAttr10 = i.ITEM_ATTR10,
                            ItemAttr11 = i.ITEM_ATTR11,
                            ItemAttr12 = i.ITEM_ATTR12,
                            ItemAttr13 = i.ITEM_ATTR13,
                            ItemAttr14 = i.ITEM_ATTR14,
                            ItemAttr15 = i.ITEM_ATTR15
                        });
                    
                    sql = items.ToQueryString();
                    return await items.ToListAsync();
                    
                }
                catch (Exception e)
                {
                    // The empty third argument matches the BOM loader; the returned list is new
                    // and empty, never null.
                    ReportLoadLog(e, sql, "");
                    return new List<Item>();
                }
            }
        }
        
    }
}
