/*
 * Loads the rows of several scenario-scoped tables through Entity Framework Core, filtered to one
 * scenario name and version. Each table except demand item pegging has a blocking loader and an
 * async twin, while pegging has only the async form. Every method opens a scope from
 * GetTransactionScope, builds a fresh SyncPlanContext by converting CreateInstance() to DbType,
 * runs one filtered LINQ query, then disposes the context and the scope in that order. Failures
 * inside the query are passed to ReportLoadLog under the method's name and become an empty list,
 * so callers cannot tell a failed load from a scenario with no rows.
 */
using Microsoft.EntityFrameworkCore;
using SyncPlanLite.model.codefirst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy:IPersistenceProxy
    {
        /// <summary>
        /// Returns every pegging row whose SCENARIO_NAME and SCENARIO_VERSION both equal the
        /// arguments exactly. No OrderBy is applied, so list order is whatever the database
        /// returns.
        /// </summary>
        public virtual async Task<List<SPP_DEMAND_ITEM_PEGGING>> LoadSppDemandItemPeggingsAsync(string scenarioName, string scenarioVersion)
        {
            // Task.Run with an async lambda yields a Task of the inner list, so awaiting it gives
            // the list directly. Scope and context creation then run on a thread-pool thread
            // rather than the caller's.
            return await Task.Run(async () =>
            {
                // The scope is opened before the context and outlives it, because the inner using
                // disposes the context first.
                using (var scope = GetTransactionScope())
                {
                    string sql = string.Empty;
                    // Convert.ChangeType returns the instance unchanged when it already is of
                    // DbType, and otherwise needs IConvertible or throws. This line sits outside
                    // the try, so a failure here or in GetTransactionScope is not logged and
                    // reaches the caller through the awaited task.
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        // Only errors in translating or executing the query are caught here; each
                        // one becomes an empty list after logging.
                        try
                        {
                            // Both conditions must hold, so rows with a matching name but another
                            // version are excluded. The query stays deferred until it is rendered
                            // or enumerated.
                            var query = (from sdip in context.spp_demand_item_pegging
                                         where ((sdip.SCENARIO_NAME == scenarioName) && (sdip.SCENARIO_VERSION == scenarioVersion))
                                         select sdip);
                            // ToQueryString renders the SQL that EF Core would send without
                            // running it, so an expression the provider cannot translate throws
                            // here, inside the try.
                            var results = query.ToQueryString();
                            // The query runs only here, and it must finish before the using blocks
                            // dispose the context.
                            var list = await query.ToListAsync();
                            return list;

                        }
                        catch (Exception e)
                        {
                            // The empty second argument and the method name are what ReportLoadLog
                            // receives for this load; the exception itself is not rethrown.
                            ReportLoadLog(e, "", "LoadSppDemandItemPeggingsAsync");
                            return new List<SPP_DEMAND_ITEM_PEGGING>();
                        }
                    }
                }
            });
        }


        /// <summary>
        /// Blocking loader for Gantt demand color sets of one scenario name and version. It creates
        /// its own scope and context per call, so nothing is cached between calls.
        /// </summary>
        public virtual List<SPP_GANTT_DEMAND_COLOR_SET> LoadSppGanttDemandColorSets(string scenarioName, string scenarioVersion)
        {
            using (var scope = GetTransactionScope())
            {
                string sql = string.Empty;
                // As in the async loaders, context creation sits outside the try, so its
                // exceptions propagate to the caller unlogged.
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = (from sgdcs in context.spp_gantt_demand_color_set
                                     where ((sgdcs.SCENARIO_NAME == scenarioName) && (sgdcs.SCENARIO_VERSION == scenarioVersion))
                                     select sgdcs);
                        // Rendering the SQL first makes translation errors fail before any
                        // database round trip, and they land in the catch below.
                        query.ToQueryString();
                        // ToList runs the query synchronously while the context is still open;
                        // returning from inside the using blocks still disposes the context and
                        // then the scope.
                        return query.ToList();
                    }
                    catch (Exception e)
                    {
                        // After logging, control falls out of both using blocks, so the context
                        // and the scope are already disposed when the fallback return below runs.
                        ReportLoadLog(e, "", "LoadSppGanttDemandColorSets");
                    }
                }
            }
            // Reached only when the query threw; a scenario with no matching rows returns an empty
            // list from the try instead.
            return new List<SPP_GANTT_DEMAND_COLOR_SET>();
        }
        /// <summary>
        /// Async twin of LoadSppGanttDemandColorSets with the same filter. Here the catch returns
        /// the empty list itself, because the lambda must return a list on every path.
        /// </summary>
        public virtual async Task<List<SPP_GANTT_DEMAND_COLOR_SET>> LoadSppGanttDemandColorSetsAsync(string scenarioName, string scenarioVersion)
        {
            // The outer await only unwraps the task Task.Run returns; the database call happens in
            // ToListAsync inside the lambda.
            return await Task.Run(async () =>
            {
                using (var scope = GetTransactionScope())
                {
                    string sql = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var query = (from sgdcs in context.spp_gantt_demand_color_set
                                         where ((sgdcs.SCENARIO_NAME == scenarioName) && (sgdcs.SCENARIO_VERSION == scenarioVersion))
                                         select sgdcs);
                            query.ToQueryString();
                            // Awaiting inside the using blocks keeps the context alive until the
                            // rows are fully read.
                            return await query.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            // An exception from ToListAsync is caught here as well, since the
                            // await sits inside the try.
                            ReportLoadLog(e, "", "LoadSppGanttDemandColorSetsAsync");
                            return new List<SPP_GANTT_DEMAND_COLOR_SET>();
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Blocking loader for Gantt item color sets, following the same steps as
        /// LoadSppGanttDemandColorSets against spp_gantt_item_color_set.
        /// </summary>
        public virtual List<SPP_GANTT_ITEM_COLOR_SET> LoadSppGanttItemColorSets(string scenarioName, string scenarioVersion)
        {
            using (var scope = GetTransactionScope())
            {
                string sql = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = (from sgics in context.spp_gantt_item_color_set
                                     where ((sgics.SCENARIO_NAME == scenarioName) && (sgics.SCENARIO_VERSION == scenarioVersion))
                                     select sgics);
                        query.ToQueryString();
                        return query.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, "", "LoadSppGanttItemColorSets");
                    }
                }
            }
            return new List<SPP_GANTT_ITEM_COLOR_SET>();
        }
        /// <summary>
        /// Async loader for Gantt item color sets. It returns an empty list after logging when the
        /// query fails, and the same empty list when no rows match.
        /// </summary>
        public virtual async Task<List<SPP_GANTT_ITEM_COLOR_SET>> LoadSppGanttItemColorSetsAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (var scope = GetTransactionScope())
                {
                    string sql = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var query = (from sgics in context.spp_gantt_item_color_set
                                         where ((sgics.SCENARIO_NAME == scenarioName) && (sgics.SCENARIO_VERSION == scenarioVersion))
                                         select sgics);
                            query.ToQueryString();
                            return await query.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, "", "LoadSppGanttItemColorSetsAsync");
                            return new List<SPP_GANTT_ITEM_COLOR_SET>();
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Blocking loader for Gantt item groups of one scenario name and version; query failures
        /// are logged and yield an empty list from the fallback return.
        /// </summary>
        public virtual List<SPP_GANTT_ITEM_GROUP> LoadSppGanttItemGroups(string scenarioName, string scenarioVersion)
        {
            using (var scope = GetTransactionScope())
            {
                string sql = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = (from sgig in context.spp_gantt_item_group
                                     where ((sgig.SCENARIO_NAME == scenarioName) && (sgig.SCENARIO_VERSION == scenarioVersion))
                                     select sgig);
                        query.ToQueryString();
                        return query.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, "", "LoadSppGanttItemGroups");
                    }
                }
            }
            return new List<SPP_GANTT_ITEM_GROUP>();
        }
        /// <summary>
        /// Async loader for Gantt item groups. The filter compares both scenario columns by
        /// equality, so a partial or different version matches nothing.
        /// </summary>
        public virtual async Task<List<SPP_GANTT_ITEM_GROUP>> LoadSppGanttItemGroupsAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (var scope = GetTransactionScope())
                {
                    string sql = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var query = (from sgig in context.spp_gantt_item_group
                                         where ((sgig.SCENARIO_NAME == scenarioName) && (sgig.SCENARIO_VERSION == scenarioVersion))
                                         select sgig);
                            query.ToQueryString();
                            return await query.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, "", "LoadSppGanttItemGroupsAsync");
                            return new List<SPP_GANTT_ITEM_GROUP>();
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Blocking loader for Gantt task color sets, with the same scope, context and error
        /// handling as the other blocking loaders.
        /// </summary>
        public virtual List<SPP_GANTT_TASK_COLOR_SET> LoadSppGanttTaskColorSets(string scenarioName, string scenarioVersion)
        {
            using (var scope = GetTransactionScope())
            {
                string sql = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = (from sgtcs in context.spp_gantt_task_color_set
                                     where ((sgtcs.SCENARIO_NAME == scenarioName) && (sgtcs.SCENARIO_VERSION == scenarioVersion))
                                     select sgtcs);
                        query.ToQueryString();
                        return query.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, "", "LoadSppGanttTaskColorSets");
                    }
                }
            }
            return new List<SPP_GANTT_TASK_COLOR_SET>();
        }
        /// <summary>
        /// Async loader for Gantt task color sets. The work runs through Task.Run, so the caller's
        /// thread is free while the scope and context are created and the rows are read.
        /// </summary>
        public virtual async Task<List<SPP_GANTT_TASK_COLOR_SET>> LoadSppGanttTaskColorSetsAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (var scope = GetTransactionScope())
                {
                    string sql = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var query = (from sgtcs in context.spp_gantt_task_color_set
                                         where ((sgtcs.SCENARIO_NAME == scenarioName) && (sgtcs.SCENARIO_VERSION == scenarioVersion))
                                         select sgtcs);
                            query.ToQueryString();
                            return await query.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, "", "LoadSppGanttTaskColorSetsAsync");
                            return new List<SPP_GANTT_TASK_COLOR_SET>();
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Blocking loader for inventory rows of one scenario. A name of "A" and version "1"
        /// returns only rows holding exactly those two values.
        /// </summary>
        public virtual List<SPP_INVENTORY> LoadSppInventories(string scenarioName, string scenarioVersion)
        {
            using (var scope = GetTransactionScope())
            {
                string sql = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = (from si in context.spp_inventory
                                     where ((si.SCENARIO_NAME == scenarioName) && (si.SCENARIO_VERSION == scenarioVersion))
                                     select si);
                        query.ToQueryString();
                        return query.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, "", "LoadSppInventories");
                    }
                }
            }
            return new List<SPP_INVENTORY>();
        }
        /// <summary>
        /// Async loader for inventory rows; the catch logs under "LoadSppInventoriesAsync" so the
        /// log shows which variant failed.
        /// </summary>
        public virtual async Task<List<SPP_INVENTORY>> LoadSppInventoriesAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (var scope = GetTransactionScope())
                {
                    string sql = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var query = (from si in context.spp_inventory
                                         where ((si.SCENARIO_NAME == scenarioName) && (si.SCENARIO_VERSION == scenarioVersion))
                                         select si);
                            query.ToQueryString();
                            return await query.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, "", "LoadSppInventoriesAsync");
                            return new List<SPP_INVENTORY>();
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Blocking loader for item rows of one scenario name and version.
        /// </summary>
        public virtual List<SPP_ITEM> LoadSppItems(string scenarioName, string scenarioVersion)
        {
            using (var scope = GetTransactionScope())
            {
                string sql = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = (from si in context.spp_item
                                     where ((si.SCENARIO_NAME == scenarioName) && (si.SCENARIO_VERSION == scenarioVersion))
                                     select si);
                        query.ToQueryString();
                        return query.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, "", "LoadSppItems");
                    }
                }
            }
            return new List<SPP_ITEM>();
        }
        /// <summary>
        /// Async loader for item rows; it takes a new context per call, so it does not share
        /// tracked entities with any other loader.
        /// </summary>
        public virtual async Task<List<SPP_ITEM>> LoadSppItemsAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (var scope = GetTransactionScope())
                {
                    string sql = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var query = (from si in context.spp_item
                                         where ((si.SCENARIO_NAME == scenarioName) && (si.SCENARIO_VERSION == scenarioVersion))
                                         select si);
                            query.ToQueryString();
                            return await query.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, "", "LoadSppItemsAsync");
                            return new List<SPP_ITEM>();
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Blocking loader for operation rows of one scenario name and version, with the same
        /// fallback of an empty list when the query throws.
        /// </summary>
        public virtual List<SPP_OPERATION> LoadSppOperations(string scenarioName, string scenarioVersion)
        {
            using (var scope = GetTransactionScope())
            {
                string sql = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = (from so in context.spp_operation
                                     where ((so.SCENARIO_NAME == scenarioName) && (so.SCENARIO_VERSION == scenarioVersion))
                                     select so);
                        query.ToQueryString();
                        return query.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, "", "LoadSppOperations");
                    }
                }
            }
            return new List<SPP_OPERATION>();
        }
        /// <summary>
        /// Async loader for operation rows, following the same steps as the other async loaders
        /// against spp_operation.
        /// </summary>
        public virtual async Task<List<SPP_OPERATION>> LoadSppOperationsAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (var scope = GetTransactionScope())
                {
                    string sql = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var query = (from so in context.spp_operation
                                         where ((so.SCENARIO_NAME == scenarioName) && (so.SCENARIO_VERSION == scenarioVersion))
                                         select so);
                            query.ToQueryString();
                            // The awaited result is the lambda's return value, and Task.Run passes
                            // it on to the caller.
                            return await query.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, "", "LoadSppOperationsAsync");
                            // The caller receives an empty list rather than an exception, so the
                            // log written by ReportLoadLog is the only record of the failure.
                            return new List<SPP_OPERATION>();
                        }
                    }
                }
            });
        }
    }
}
