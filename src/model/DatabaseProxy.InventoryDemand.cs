/*
 * Reads inventory, demand and code-master rows for a scenario, identified by name and version, as
 * part of the DatabaseProxy partial class. Each method opens a scope from GetTransactionScope and
 * builds a SyncPlanContext by converting the CreateInstance() result to DbType. It then runs a
 * LINQ query and keeps the query's SQL text in a local so that a failure can be logged together
 * with it. Failures are caught and logged rather than thrown, and the caller gets an empty list,
 * or null from LoadCodeMastersDictionary. Stock and demand times pass through TimeConvert when it
 * is set, and the async variants wrap the same steps in Task.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MySqlConnector;
using NLog;
using RestSharp;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using System.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using System.Runtime.CompilerServices;
using System.Transactions;
using Newtonsoft.Json;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// Inventory entries come first and demand entries after, with no merging or re-sorting
        /// between the two parts. An item at the same moment can therefore appear once from each
        /// source. Each loader catches its own failure and returns empty, so one failing read still
        /// leaves the other's entries in the result.
        /// </summary>
        public virtual List<InventoryTrend> LoadInitInventoryTrend(string scenarioName, string scenarioVersion, bool isDisplayUncritical)
        {
            var inventory = LoadInventory(scenarioName, scenarioVersion, isDisplayUncritical);
            var demandInventory = LoadDemandInventory(scenarioName, scenarioVersion, isDisplayUncritical);
            return inventory.Concat(demandInventory).ToList();
        }

        /// <summary>
        /// Gives the stock arriving for the scenario, one entry per item code and arrival moment,
        /// converted to local time. Only critical items are included unless isDisplayUncritical is
        /// true. Returns an empty list when the read fails.
        /// </summary>
        public List<InventoryTrend> LoadInventory(string scenarioName, string scenarioVersion, bool isDisplayUncritical)
        {
            List<InventoryTrend> result = new List<InventoryTrend>();
            using (var scope = GetTransactionScope())
            {
                // Stays empty if the failure comes before ToQueryString runs, and the log then
                // carries no SQL.
                string query = string.Empty;
                // The context is disposed at the end of this block, so all reads must finish
                // inside it; the lists returned are already materialised.
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var inventories = context.spp_inventory;
                        var items = context.spp_item;

                        // Inventory rows match items on scenario, version and item id. The member
                        // names of both anonymous keys must line up for the composite join to
                        // work. With isDisplayUncritical false, only rows whose item has
                        // IS_CRITICAL set are kept.
                        var groupQuery = (from i in inventories
                                          join item in items
                                                on new
                                                {
                                                    i.SCENARIO_NAME,
                                                    i.SCENARIO_VERSION,
                                                    i.ITEM_ID
                                                }
                                            equals new
                                            {
                                                item.SCENARIO_NAME,
                                                item.SCENARIO_VERSION,
                                                item.ITEM_ID
                                            }
                                          where i.SCENARIO_NAME == scenarioName && i.SCENARIO_VERSION == scenarioVersion && (isDisplayUncritical || item.IS_CRITICAL)
                                          orderby i.ITEM_ID, i.ARRIVAL_DATE
                                          select new
                                          {
                                              // The projection that follows sets StartTime to the
                                              // arrival date plus ARRIVAL_RANDOM_TIME seconds. For
                                              // example, a 08:00:00 arrival with 90 gives
                                              // 08:01:30.
                                              i.PLANT_CODE,
                                              item.ITEM_CODE,
                                              item.ITEM_NAME,
                                              item.ITEM_TYPE,
                                              i.ARRIVAL_DATE,
                                              i.ARRIVAL_RANDOM_TIME,
                                              i.QUANTITY
                                          }).Select(i => new InventoryTrend
                                          {
                                              PlantCode = i.PLANT_CODE,
                                              ItemCode = i.ITEM_CODE,
                                              ItemName = i.ITEM_NAME,
                                              ItemType = i.ITEM_TYPE,
                                              StartTime = i.ARRIVAL_DATE.AddSeconds(i.ARRIVAL_RANDOM_TIME),
                                              Quantity = i.QUANTITY
                                          });
                        // Executes the query against the database.
                        var list = groupQuery.ToList();
                        // The SQL text is taken after ToList, so if ToList throws, the logged
                        // query is the empty string.
                        query = groupQuery.ToQueryString();

                        // Grouping happens in memory on item code and the unconverted StartTime.
                        // Quantities are summed, and plant, name and type come from the first row
                        // of each group. For example, rows for item A at 08:01:30 with 5 and 3
                        // become one entry of 8. Rows from different plants with the same code and
                        // time merge and keep the first plant. The local-time conversion is
                        // applied after grouping; when TimeConvert is null the time passes through
                        // unchanged.
                        result = list.GroupBy(i => new { i.ItemCode, i.StartTime })
                            .Select(i => new InventoryTrend(i.First().PlantCode, i.First().ItemCode, i.First().ItemName, i.First().ItemType, TimeConvert?.ToLocalDateTime(i.First().StartTime) ?? i.First().StartTime, i.Sum(g => g.Quantity))).ToList();
                    }
                    catch (Exception e)
                    {
                        // Logs the exception with whatever SQL was captured; result keeps its
                        // initial empty list.
                        ReportLoadLog(e, query);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The stock the demands of the scenario take: one entry per demand, its quantity at the
        /// due date (local time), for the items shown (critical items only unless
        /// isDisplayUncritical). An empty list when the read fails, after logging it.
        /// </summary>
        public List<InventoryTrend> LoadDemandInventory(string scenarioName, string scenarioVersion, bool isDisplayUncritical)
        {
            List<InventoryTrend> result = new List<InventoryTrend>();
            using (var scope = GetTransactionScope())
            {
                string query = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Unlike LoadInventory, this join uses plant and item code rather than
                        // item id. A demand is kept only when an item row exists for the same
                        // plant, and the same critical filter applies. Demands are not grouped, so
                        // two demands for one item on one due date give two entries.
                        var demandQuery = from d in context.spp_demand
                                          join item in context.spp_item
                                                on new { d.SCENARIO_NAME, d.SCENARIO_VERSION, d.PLANT_CODE, d.ITEM_CODE }
                                            equals new { item.SCENARIO_NAME, item.SCENARIO_VERSION, item.PLANT_CODE, item.ITEM_CODE }
                                          where d.SCENARIO_NAME == scenarioName && d.SCENARIO_VERSION == scenarioVersion && (isDisplayUncritical || item.IS_CRITICAL)
                                          orderby d.ITEM_CODE, d.DUE_DATE
                                          select new { d.PLANT_CODE, d.ITEM_CODE, item.ITEM_NAME, item.ITEM_TYPE, d.DUE_DATE, d.QUANTITY };
                        // The SQL is captured before execution here, so a failure in ToList is
                        // logged with the full query.
                        query = demandQuery.ToQueryString();
                        // Rows are materialised first, and the TimeConvert conversion then runs in
                        // memory on each due date.
                        result = demandQuery.ToList()
                            .Select(d => new InventoryTrend(d.PLANT_CODE, d.ITEM_CODE, d.ITEM_NAME, d.ITEM_TYPE, TimeConvert?.ToLocalDateTime(d.DUE_DATE) ?? d.DUE_DATE, d.QUANTITY))
                            .ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Maps every demand row of the scenario to a Demand with its code, customer and the ten
        /// attribute columns. Returns an empty list after logging on failure. The list is returned
        /// from inside the using blocks, so the context and scope are disposed before the caller
        /// sees it.
        /// </summary>
        public List<SyncPlanLite.entity.Demand> LoadDemand(string scenarioName, string scenarioVersion)
        {
            using (var scope = GetTransactionScope())
            {
                string query = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var demand = from d in context.spp_demand
                                     where d.SCENARIO_NAME == scenarioName && d.SCENARIO_VERSION == scenarioVersion
                                     select new SyncPlanLite.entity.Demand
                                     {
                                         DemandCode = d.DEMAND_CODE,
                                         CustomerCode = d.CUSTOMER_CODE,
                                         DemandAttr01 = d.DEMAND_ATTR01,
                                         DemandAttr02 = d.DEMAND_ATTR02,
                                         DemandAttr03 = d.DEMAND_ATTR03,
                                         DemandAttr04 = d.DEMAND_ATTR04,
                                         DemandAttr05 = d.DEMAND_ATTR05,
                                         DemandAttr06 = d.DEMAND_ATTR06,
                                         DemandAttr07 = d.DEMAND_ATTR07,
                                         DemandAttr08 = d.DEMAND_ATTR08,
                                         DemandAttr09 = d.DEMAND_ATTR09,
                                         DemandAttr10 = d.DEMAND_ATTR10
                                     };
                        query = demand.ToQueryString();
                        return demand.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query);
                        return new List<SyncPlanLite.entity.Demand>();
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same read as LoadDemand inside Task.Run, executing it with ToListAsync. The
        /// scope and context are created and disposed within the task, and a failure is logged and
        /// yields an empty list from the task.
        /// </summary>
        public async Task<List<SyncPlanLite.entity.Demand>> LoadDemandAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (var scope = GetTransactionScope())
                {
                    string query = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var demand = from d in context.spp_demand
                                         where d.SCENARIO_NAME == scenarioName && d.SCENARIO_VERSION == scenarioVersion
                                         select new SyncPlanLite.entity.Demand
                                         {
                                             DemandCode = d.DEMAND_CODE,
                                             CustomerCode = d.CUSTOMER_CODE,
                                             DemandAttr01 = d.DEMAND_ATTR01,
                                             DemandAttr02 = d.DEMAND_ATTR02,
                                             DemandAttr03 = d.DEMAND_ATTR03,
                                             DemandAttr04 = d.DEMAND_ATTR04,
                                             DemandAttr05 = d.DEMAND_ATTR05,
                                             DemandAttr06 = d.DEMAND_ATTR06,
                                             DemandAttr07 = d.DEMAND_ATTR07,
                                             DemandAttr08 = d.DEMAND_ATTR08,
                                             DemandAttr09 = d.DEMAND_ATTR09,
                                             DemandAttr10 = d.DEMAND_ATTR10
                                         };
                            query = demand.ToQueryString();
                            return await demand.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, query);
                            return new List<SyncPlanLite.entity.Demand>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns all code-master rows whose GROUP_CODE equals groupCode, as full entities. A
        /// failure goes to ErrorLoadLog and leaves the empty list.
        /// </summary>
        public virtual List<model.codefirst.SPC_CODE_MASTER> LoadCodeMasters(
            string groupCode)
        {
            var result = new List<model.codefirst.SPC_CODE_MASTER>();
            using (var scope = GetTransactionScope())
            {
                var query = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var masterSet = from cm in context.spc_code_master
                                        where cm.GROUP_CODE == groupCode
                                        select cm;
                        query = masterSet.ToQueryString();
                        result = masterSet.ToList();
                    }
                    catch (Exception e)
                    {
                        ErrorLoadLog(e, query);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Performs the same read as LoadCodeMasters inside Task.Run. It differs in logging a
        /// failure through ReportLoadLog before returning an empty list.
        /// </summary>
        public virtual async Task<List<model.codefirst.SPC_CODE_MASTER>> LoadCodeMastersAsync(
            string groupCode)
        {
            return await Task.Run(async () =>
            {
                using (var scope = GetTransactionScope())
                {
                    var query = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var masterSet = from cm in context.spc_code_master
                                            where cm.GROUP_CODE == groupCode
                                            select cm;
                            query = masterSet.ToQueryString();
                            return await masterSet.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, query);
                            return new List<model.codefirst.SPC_CODE_MASTER>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Maps CODE to NAME for one group. The result starts as null and stays null when the read
        /// fails, so callers get null rather than an empty dictionary on error.
        /// </summary>
        public virtual Dictionary<string, string> LoadCodeMastersDictionary(string groupCode)
        {
            Dictionary<string, string> result = null;
            using (var scope = GetTransactionScope())
            {
                var query = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var masterSet = from cm in context.spc_code_master
                                        where cm.GROUP_CODE == groupCode
                                        select cm;
                        query = masterSet.ToQueryString();
                        // ToDictionary runs the query and throws on a repeated CODE within the
                        // group or a null CODE. That exception is caught below, so such data gives
                        // a null result after logging.
                        result = masterSet.ToDictionary(key => key.CODE, value => value.NAME);
                    }
                    catch (Exception e)
                    {
                        ErrorLoadLog(e, query);
                    }
                }
            }
            return result;
        }
    }
}
