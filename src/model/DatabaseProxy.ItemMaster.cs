/*
 * Loads item master data for one scenario, selected by name plus version: setup types, BOR rows,
 * BOH rows and items, each as a synchronous and an asynchronous pair, with items also available as
 * a dictionary. Every method follows the same sequence. It opens a scope from GetTransactionScope,
 * then builds a SyncPlanContext from CreateInstance converted to DbType. It composes a filtered
 * LINQ query and records its SQL text with ToQueryString before running it, so ReportLoadLog can
 * receive that text if execution fails. Failures inside the try are logged and swallowed, so
 * callers get an empty collection rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using System.Transactions;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// 加载物料换型类型数据
        /// </summary>
        public virtual List<SPP_ITEM_SETUP_TYPE> LoadItemSetupType(string scenarioName, string scenarioVersion)
        {
            // Starts empty so a swallowed failure hands the caller an empty list instead of null;
            // an empty result therefore cannot be told apart from a failed load.
            var list = new List<SPP_ITEM_SETUP_TYPE>();
            // Declared before the context, so the using declarations dispose the context first and
            // this scope second when the method returns.
            using var transactionScope = GetTransactionScope();
            // Holds the generated SQL for the log; it stays empty if the failure happens while the
            // query text is being built.
            var query = string.Empty;
            // Runs outside the try, so a failure in CreateInstance, in Convert.ChangeType or in
            // the cast to SyncPlanContext propagates to the caller instead of being logged by
            // ReportLoadLog.
            using var context =
                (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);

            try
            {
                // Only composes the query; nothing reaches the database until ToList. Both
                // scenario name and version must match exactly, so rows of another version of the
                // same scenario are excluded.
                IQueryable<SPP_ITEM_SETUP_TYPE> query0 =
                    from t in (context.spp_item_setup_type)
                    where t.SCENARIO_NAME == scenarioName && t.SCENARIO_VERSION == scenarioVersion
                    select t;
                // Captured before execution so the log still has the statement when the round trip
                // itself throws.
                query = query0.ToQueryString();
                list = query0.ToList();
            }
            catch (Exception e)
            {
                // The exception is logged together with the captured SQL and not rethrown; the
                // third argument is always an empty string in this class.
                ReportLoadLog(e, query, "");
            }

            // Either the loaded rows or the empty list from the start of the method.
            return list;
        }

        public virtual async Task<List<SPP_ITEM_SETUP_TYPE>> LoadItemSetupTypeAsync(string scenarioName, string scenarioVersion)
        {
            // The whole body, including scope and context creation, runs on a thread-pool thread;
            // both are disposed when the lambda finishes, not when the caller awaits.
            return await Task.Run(async () =>
            {
                var list = new List<SPP_ITEM_SETUP_TYPE>();
                using var transactionScope = GetTransactionScope();
                var query = string.Empty;
                using var context =
                    (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);

                try
                {
                    IQueryable<SPP_ITEM_SETUP_TYPE> query0 =
                        from t in (context.spp_item_setup_type)
                        where t.SCENARIO_NAME == scenarioName && t.SCENARIO_VERSION == scenarioVersion
                        select t;
                    query = query0.ToQueryString();
                    // Materialized asynchronously inside the Task.Run lambda, so the outer await
                    // completes only after rows are read.
                    list = await query0.ToListAsync();
                }
                catch (Exception e)
                {
                    // As in the synchronous version, errors are logged and the empty list is
                    // returned through the task instead of faulting it.
                    ReportLoadLog(e, query, "");
                }

                return list;
            });
        }

        /// <summary>
        /// 加载物料BOR数据
        /// </summary>
        public virtual List<Bor> LoadBors(string scenarioName, string scenarioVersion)
        {
            var list = new List<Bor>();
            using var transactionScope = GetTransactionScope();
            var query = string.Empty;
            using var context =
                (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            try
            {
                // Projects straight into Bor objects inside the query, so only the listed columns
                // are selected and no tracked entities are created.
                IQueryable<Bor> query0 =
                    from b in (context.spp_bor)
                    where b.SCENARIO_NAME == scenarioName && b.SCENARIO_VERSION == scenarioVersion
                    select new Bor()
                    {
                        PlantCode = b.PLANT_CODE, RoutingCode = b.ROUTING_CODE,
                        OperationCode = b.OPERATION_CODE, RoutingVer = b.ROUTING_VER,
                        ResourceCode = b.RESOURCE_CODE, PrepareTime = b.PREPARE_TIME,
                        TactTime = b.TACT_TIME <= 0m ? 1m : b.TACT_TIME,
                        Priority = b.PRIORITY, ItemQuantity = b.ITEM_QUANTITY,
                        TeardownTime = b.TEARDOWN_TIME, OccupyMode = b.OCCUPY_MODE,
                        RequireCnt = b.REQUIRE_CNT, BatchSize = b.BATCH_SIZE,
                        SubResourceCode = b.SUB_RESOURCE_CODE,
                        SubResource2Code = b.SUB_RESOURCE2_CODE, NoAutoPlan = b.NO_AUTO_PLAN,
                        BorFactor01 = b.BOR_FACTOR01, BorFactor02 = b.BOR_FACTOR02,
                        BorFactor03 = b.BOR_FACTOR03, BorFactor04 = b.BOR_FACTOR04,
                        BorFactor05 = b.BOR_FACTOR05, BorFactor06 = b.BOR_FACTOR06,
                        BorFactor07 = b.BOR_FACTOR07, BorFactor08 = b.BOR_FACTOR08,
                        BorFactor09 = b.BOR_FACTOR09,
                        BorFactor10 = b.BOR_FACTOR10
                    };
                // Captures the projected SELECT, including the tact-time conditional, for logging.
                query = query0.ToQueryString();
                list = query0.ToList();
            }
            catch (Exception e)
            {
                // On failure the partially built state is discarded and the empty list is
                // returned.
                ReportLoadLog(e, query, "");
            }

            return list;
        }

        public virtual async Task<List<Bor>> LoadBorsAsync(string scenarioName, string scenarioVersion)
        {
            // Same work as LoadBors, moved onto the thread pool by Task.Run.
            return await Task.Run(async () =>
            {
                var list = new List<Bor>();
                using var transactionScope = GetTransactionScope();
                var query = string.Empty;
                using var context =
                    (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                try
                {
                    IQueryable<Bor> query0 =
                        from b in (context.spp_bor)
                        where b.SCENARIO_NAME == scenarioName && b.SCENARIO_VERSION == scenarioVersion
                        select new Bor()
                        {
                            // The projection must stay identical to LoadBors so both loaders yield
                            // the same objects for the same rows.
                            PlantCode = b.PLANT_CODE, RoutingCode = b.ROUTING_CODE,
                            OperationCode = b.OPERATION_CODE, RoutingVer = b.ROUTING_VER,
                            ResourceCode = b.RESOURCE_CODE,
                            PrepareTime = b.PREPARE_TIME,
                            TactTime =
                                b.TACT_TIME <= 0m
                                    ? 1m
                                    : b.TACT_TIME,
                            Priority = b.PRIORITY, ItemQuantity = b.ITEM_QUANTITY,
                            TeardownTime = b.TEARDOWN_TIME, OccupyMode = b.OCCUPY_MODE,
                            RequireCnt = b.REQUIRE_CNT, BatchSize = b.BATCH_SIZE,
                            SubResourceCode = b.SUB_RESOURCE_CODE,
                            SubResource2Code = b.SUB_RESOURCE2_CODE,
                            NoAutoPlan = b.NO_AUTO_PLAN,
                            BorFactor01 = b.BOR_FACTOR01,
                            BorFactor02 = b.BOR_FACTOR02,
                            BorFactor03 = b.BOR_FACTOR03,
                            BorFactor04 = b.BOR_FACTOR04,
                            BorFactor05 = b.BOR_FACTOR05,
                            BorFactor06 = b.BOR_FACTOR06,
                            BorFactor07 = b.BOR_FACTOR07,
                            BorFactor08 = b.BOR_FACTOR08,
                            BorFactor09 = b.BOR_FACTOR09,
                            BorFactor10 = b.BOR_FACTOR10
                        };
                    query = query0.ToQueryString();
                    // Rows are read asynchronously within the pool task.
                    list = await query0.ToListAsync();
                }
                catch (Exception e)
                {
                    // Errors are logged with the SQL text and the empty list is returned.
                    ReportLoadLog(e, query, "");
                }

                return list;
            });
        }

        /// <summary>
        /// 加载物料BOH数据
        /// </summary>
        public virtual List<Boh> LoadBohs(string scenarioName, string scenarioVersion)
        {
            var list = new List<Boh>();
            using var transactionScope = GetTransactionScope();
            var query = string.Empty;
            using var context =
                (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            try
            {
                // Projects BOH rows into Boh objects; unlike BOR, no column is adjusted, so stored
                // values, including zero or null counts, pass through unchanged.
                IQueryable<Boh> query0 =
                    from b in (context.spp_boh)
                    where b.SCENARIO_NAME == scenarioName && b.SCENARIO_VERSION == scenarioVersion
                    select new Boh()
                    {
                        RoutingCode = b.ROUTING_CODE,
                        RoutingVer = b.ROUTING_VER,
                        OperationCode = b.OPERATION_CODE,
                        DivisionCode = b.DIVISION_CODE,
                        ResourceCode = b.RESOURCE_CODE,
                        SkillCode = b.SKILL_CODE,
                        PlantCode = b.PLANT_CODE,
                        IsElasticTime = b.IS_ELASTIC_TIME,
                        PrepareManCnt = b.PREPARE_MAN_CNT,
                        ProcessManCnt = b.PROCESS_MAN_CNT,
                        TeardownManCnt = b.TEARDOWN_MAN_CNT,
                        ItemQuantity = b.ITEM_QUANTITY
                    };
                // SQL text is taken before execution for the error log.
                query = query0.ToQueryString();
                list = query0.ToList();
            }
            catch (Exception e)
            {
                // Swallowed after logging; the caller sees an empty list.
                ReportLoadLog(e, query, "");
            }

            return list;
        }

        public virtual async Task<List<Boh>> LoadBohsAsync(string scenarioName, string scenarioVersion)
        {
            // Runs the BOH load on the thread pool and mirrors LoadBohs field for field.
            return await Task.Run(async () =>
            {
                var list = new List<Boh>();
                using var transactionScope = GetTransactionScope();
                var query = string.Empty;
                using var context =
                    (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                try
                {
                    IQueryable<Boh> query0 =
                        from b in (context.spp_boh)
                        where b.SCENARIO_NAME == scenarioName && b.SCENARIO_VERSION == scenarioVersion
                        select new Boh()
                        {
                            RoutingCode = b.ROUTING_CODE,
                            RoutingVer = b.ROUTING_VER,
                            OperationCode = b.OPERATION_CODE,
                            DivisionCode = b.DIVISION_CODE,
                            ResourceCode = b.RESOURCE_CODE,
                            SkillCode = b.SKILL_CODE,
                            PlantCode = b.PLANT_CODE,
                            IsElasticTime = b.IS_ELASTIC_TIME,
                            PrepareManCnt = b.PREPARE_MAN_CNT,
                            ProcessManCnt = b.PROCESS_MAN_CNT,
                            TeardownManCnt = b.TEARDOWN_MAN_CNT,
                            ItemQuantity = b.ITEM_QUANTITY
                        };
                    query = query0.ToQueryString();
                    // Unlike the other asynchronous loaders, this one materializes with ToList, so
                    // the query runs synchronously on the pool thread supplied by Task.Run.
                    list =  query0.ToList();
                }
                catch (Exception e)
                {
                    // Logged and swallowed like the other loaders.
                    ReportLoadLog(e, query, "");
                }

                return list;
            });
        }

        /// <summary>
        /// 获取所有Item
        /// </summary>
        public virtual List<Item> LoadItems(string scenarioName, string scenarioVersion)
        {
            var list = new List<Item>();
            using var transactionScope = GetTransactionScope();
            var query = string.Empty;
            using var context =
                (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            try
            {
                // Projects item rows into Item objects within the query.
                IQueryable<Item> query0 =
                    from i in (context.spp_item)
                    where i.SCENARIO_NAME == scenarioName && i.SCENARIO_VERSION == scenarioVersion
                    select new Item()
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
                        ItemAttr15 = i.ITEM_ATTR15,
                    };
                // Captured for logging before the query runs.
                query = query0.ToQueryString();
                list = query0.ToList();
            }
            catch (Exception e)
            {
                // On failure the caller receives an empty list.
                ReportLoadLog(e, query, "");
            }

            return list;
        }

        public virtual async Task<List<Item>> LoadItemsAsync(string scenarioName, string scenarioVersion)
        {
            // Pool-thread counterpart of LoadItems with the same projection, including the
            // null-to-empty routing code.
            return await Task.Run(async () =>
            {
                var list = new List<Item>();
                using var transactionScope = GetTransactionScope();
                var query = string.Empty;
                using var context =
                    (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);

                try
                {
                    IQueryable<Item> query0 =
                        from i in (context.spp_item)
                        where i.SCENARIO_NAME == scenarioName && i.SCENARIO_VERSION == scenarioVersion
                        select new Item()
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
                            ItemAttr15 = i.ITEM_ATTR15,
                        };
                    query = query0.ToQueryString();
                    // Executes asynchronously and fills the list returned through the task.
                    list = await query0.ToListAsync();
                }
                catch (Exception e)
                {
                    // Errors are logged and the empty list comes back through the task.
                    ReportLoadLog(e, query, "");
                }

                return list;
            });
        }


        /// <summary>
        /// 获取所有Item，按Item的key去重后返回字典
        /// </summary>
        public virtual Dictionary<string, Item> LoadItemsDictionary(string scenarioName, string scenarioVersion)
        {
            // Starts empty; if the load or the grouping fails, this empty dictionary is returned.
            var dic = new Dictionary<string, Item>();
            using var transactionScope = GetTransactionScope();
            var query = string.Empty;
            using var context =
                (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            try
            {
                // Uses the same projection as LoadItems, so keys are computed from objects that
                // already have the null routing code replaced by an empty string.
                IQueryable<Item> query0 =
                    from i in (context.spp_item)
                    where i.SCENARIO_NAME == scenarioName && i.SCENARIO_VERSION == scenarioVersion
                    select new Item()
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
                        ItemAttr15 = i.ITEM_ATTR15,
                    };
                query = query0.ToQueryString();
                // Rows are materialized first and grouped in memory by Item.GetKey; for each key
                // the first row in list order is kept. For example, rows A then B sharing a key
                // leave only A. With no ordering, which duplicate comes first depends on the
                // database. If GetKey returns null, ToDictionary throws and the catch returns the
                // empty dictionary.
                dic = query0
                        .ToList()
                        .GroupBy(item => item.GetKey())
                        .ToDictionary(group => group.Key, group => group.First())
                    ;
            }
            catch (Exception e)
            {
                // Covers both database errors and errors raised by GetKey during grouping.
                ReportLoadLog(e, query, "");
            }

            // Holds at most one item per key, or is empty on failure.
            return dic;
        }
    }
}
