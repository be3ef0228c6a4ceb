/*
 * Reads planning data from the database: holidays for one segment, the newest scenario in the
 * operation schedule, activity display colors, sub-resources, and the BOM coproduct, customer,
 * demand and demand-item pegging rows of one scenario name and version. Each method opens the
 * scope from GetTransactionScope, builds a SyncPlanContext through CreateInstance and DbType, runs
 * one EF Core query and disposes the context before the scope. Failures inside the try go to
 * ReportLoadLog and become an empty list, or a RequestArgs marked unsuccessful, so an empty list
 * can mean no rows or a failed load. The Async variants run the same work through Task.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        ///     SPS_HOLIDAYの取得
        /// </summary>
        public virtual async Task<List<SPS_HOLIDAY>> LoadHolidaysAsync(string segment)
        {
            // Task.Run unwraps the async lambda, so the returned task completes with the list
            // itself while the query runs on a thread-pool thread.
            return await Task.Run(async () =>
            {
                // The context's using block is nested inside this one, so the context is disposed
                // first and the scope last.
                using (GetTransactionScope())
                {
                    var query = string.Empty;

                    // Context creation sits outside the try block, as in every method of this
                    // file, so an exception from CreateInstance, the conversion to DbType or the
                    // cast to SyncPlanContext reaches the caller without being logged.
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            // Nothing is fetched yet; the SEGMENT filter becomes part of the SQL,
                            // and rows are read only when ToListAsync runs.
                            var result = context.sps_holiday
                                .Where(h => h.SEGMENT == segment);

                            // ToQueryString renders the SQL without executing it; capturing it
                            // first means a failure in ToListAsync is logged with the statement
                            // that failed, while a failure in ToQueryString itself leaves query
                            // empty.
                            query = result.ToQueryString();
                            return await result.ToListAsync();
                        }
                        catch (Exception ex)
                        {
                            //ロード失敗
                            ReportLoadLog(ex, query, "");
                            // The caller gets an empty list instead of an exception; the log entry
                            // is the only trace of the failure.
                            return new List<SPS_HOLIDAY>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 運用維持スケジュールの生成時間が最近のシナリオ
        /// </summary>
        public virtual RequestArgs GetLatestScenarioInOperationSchedule()
        {
            // Default result kept when the schedule table has no rows, so no scenario is attached;
            // on an exception this same object is marked unsuccessful.
            var ret = new RequestArgs();

            using (GetTransactionScope())
            {
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Newest by UPDATED_AT with ties broken by CREATED_AT: of two rows with
                        // equal UPDATED_AT, the one created later comes first.
                        var query = context.spp_operation_schedule.OrderByDescending(os => os.UPDATED_AT).ThenByDescending(os => os.CREATED_AT);
                        // Only the top row of the ordered query is read; the result is null when
                        // the table is empty.
                        var operationSchedule = query.FirstOrDefault();
                        if (operationSchedule != null)
                        {
                            // Only the scenario name and version are copied from the schedule row.
                            ret = new RequestArgs(new Scenario
                            {
                                Name = operationSchedule.SCENARIO_NAME,
                                Version = operationSchedule.SCENARIO_VERSION
                            });
                        }

                    }
                    catch (Exception ex)
                    {
                        //ロード失敗
                        ReportLoadLog(ex, "", "spp_operation_schedule");
                        // The failure is reported through the result rather than thrown, and
                        // DetailErrorMessage carries the caught exception's message.
                        ret.IsSuccess = false;
                        ret.DetailErrorMessage = ex.Message;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        ///     Activity表示色の取得
        /// </summary>
        /// <returns></returns>
        public List<SPC_GANTT_ACTIVITY_COLOR> LoadActivityColors()
        {
            using (GetTransactionScope())
            {
                var query = string.Empty;

                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // The identity Select adds no filter, so every color row is read.
                        var result = context.spc_gantt_activity_color
                            .Select(s => s);

                        // Captured before ToList so the SQL reaches ReportLoadLog if execution
                        // fails.
                        query = result.ToQueryString();
                        return result.ToList();
                    }
                    catch (Exception ex)
                    {
                        //ロード失敗
                        ReportLoadLog(ex, query, "");
                    }
                }
            }
            // Reached only after the catch block, since a successful load returns from inside the
            // try.
            return new List<SPC_GANTT_ACTIVITY_COLOR>();
        }

        /// <summary>
        ///     Activity表示色の取得
        /// </summary>
        public async Task<List<SPC_GANTT_ACTIVITY_COLOR>> LoadActivityColorsAsync()
        {
            // Same load as LoadActivityColors, run on the thread pool with ToListAsync; its
            // failure path returns the empty list from inside the catch instead of falling
            // through.
            return await Task.Run(async () =>
            {
                using (GetTransactionScope())
                {
                    string query = string.Empty;

                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var result = context.spc_gantt_activity_color
                                .Select(s => s);

                            query = result.ToQueryString();
                            return await result.ToListAsync();
                        }
                        catch (Exception ex)
                        {
                            //ロード失敗
                            ReportLoadLog(ex, query, "");
                            return new List<SPC_GANTT_ACTIVITY_COLOR>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// SubResouceの取得
        /// </summary>
        public virtual List<Resource> LoadSubResources(string scenarioName, string scenarioVersion)
        {
            // Filled inside the try and returned after the catch, so an exception partway through
            // the loop returns the resources added so far rather than an empty list.
            var subResources = new List<Resource>();

            using (GetTransactionScope())
            {
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Left as an unexecuted query: each FirstOrDefault in the loop below sends
                        // its own database query, one per sub-resource code, and only rows with
                        // RESOURCE_TYPE S can match.
                        var sppResourceQuery = context.spp_resource.Where(res => res.SCENARIO_NAME == scenarioName && res.SCENARIO_VERSION == scenarioVersion && res.RESOURCE_TYPE == "S");
                        // Codes come from both sub-resource columns of spp_bor for this scenario;
                        // null and empty codes are dropped, and each column is de-duplicated by
                        // the database before loading.
                        var subResourceCode = context.spp_bor.Where(bor => bor.SCENARIO_NAME == scenarioName && bor.SCENARIO_VERSION == scenarioVersion && bor.SUB_RESOURCE_CODE != null && bor.SUB_RESOURCE_CODE != "")
                            .Select(bor => bor.SUB_RESOURCE_CODE).Distinct().ToList();
                        var subResource2Code = context.spp_bor.Where(bor => bor.SCENARIO_NAME == scenarioName && bor.SCENARIO_VERSION == scenarioVersion && bor.SUB_RESOURCE2_CODE != null && bor.SUB_RESOURCE2_CODE != "")
                            .Select(bor => bor.SUB_RESOURCE2_CODE).Distinct().ToList();
                        // Union removes duplicates across the two columns and keeps first-seen
                        // order: SUB_RESOURCE_CODE values R1, R2 and SUB_RESOURCE2_CODE values R2,
                        // R3 give R1, R2, R3.
                        var subResourceList = subResourceCode.Union(subResource2Code).ToList();
                        foreach (var subResource in subResourceList)
                        {
                            // A code without a matching resource row still yields a Resource named
                            // by its code with Quantity 0; a matching row supplies name and
                            // quantity, and a null name also falls back to the code.
                            var sppResource = sppResourceQuery.FirstOrDefault(res => res.RESOURCE_CODE == subResource);
                            subResources.Add(
                                new Resource
                                {
                                    ResourceCode = subResource,
                                    ResourceName = sppResource?.RESOURCE_NAME ?? subResource,
                                    Quantity = sppResource?.QUANTITY ?? 0
                                });
                        }
                    }
                    catch (Exception ex)
                    {
                        //ロード失敗
                        ReportLoadLog(ex, "", "SubResource");
                    }
                }
            }

            return subResources;
        }

        /// <summary>
        /// SubResouceの取得
        /// </summary>
        public virtual async Task<List<Resource>> LoadSubResourcesAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (GetTransactionScope())
                {
                    using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            // Here the type-S resources are loaded once and searched in memory, so
                            // the lookup below costs no further database round trips and compares
                            // codes with C# string equality.
                            var sppResources = await context.spp_resource.Where(res => res.SCENARIO_NAME == scenarioName && res.SCENARIO_VERSION == scenarioVersion && res.RESOURCE_TYPE == "S").ToListAsync();
                            var subResourceCode = await context.spp_bor.Where(bor => bor.SCENARIO_NAME == scenarioName && bor.SCENARIO_VERSION == scenarioVersion && bor.SUB_RESOURCE_CODE != null && bor.SUB_RESOURCE_CODE != "")
                                .Select(bor => bor.SUB_RESOURCE_CODE).Distinct().ToListAsync();
                            var subResource2Code = await context.spp_bor.Where(bor => bor.SCENARIO_NAME == scenarioName && bor.SCENARIO_VERSION == scenarioVersion && bor.SUB_RESOURCE2_CODE != null && bor.SUB_RESOURCE2_CODE != "")
                                .Select(bor => bor.SUB_RESOURCE2_CODE).Distinct().ToListAsync();
                            // Same union of both code columns as in LoadSubResources, with the
                            // same order and de-duplication.
                            var subResourceList = subResourceCode.Union(subResource2Code).ToList();

                            // Declared inside the try, so any failure returns a new empty list
                            // from the catch, never a partial one.
                            var subResources = new List<Resource>();
                            foreach (var subResource in subResourceList)
                            {
                                var sppResource = sppResources.FirstOrDefault(res => res.RESOURCE_CODE == subResource);
                                subResources.Add(
                                    new Resource
                                    {
                                        ResourceCode = subResource,
                                        ResourceName = sppResource?.RESOURCE_NAME ?? subResource,
                                        Quantity = sppResource?.QUANTITY ?? 0
                                    });
                            }
                            return subResources;
                        }
                        catch (Exception ex)
                        {
                            //ロード失敗
                            ReportLoadLog(ex, "", "SubResource");
                            return new List<Resource>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// SPP_BOM_COPRODUCTの取得
        /// </summary>
        public virtual List<SPP_BOM_COPRODUCT> LoadSppBomCoproducts(string scenarioName, string scenarioVersion)
        {
            using (GetTransactionScope())
            {
                var query = string.Empty;

                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Both scenario name and version must match; rows from other versions of
                        // the same scenario are excluded.
                        var result = context.spp_bom_coproduct
                            .Where(sbc => sbc.SCENARIO_NAME == scenarioName && sbc.SCENARIO_VERSION == scenarioVersion);

                        // The captured SQL is not passed to ReportLoadLog below; the log receives
                        // the method name as its last argument instead.
                        query = result.ToQueryString();
                        return result.ToList();
                    }
                    catch (Exception ex)
                    {
                        ReportLoadLog(ex, "", "LoadSppBomCoproducts");
                    }
                }
            }
            // Returned only when the query threw, after the failure has been logged.
            return new List<SPP_BOM_COPRODUCT>();
        }

        /// <summary>
        /// SPP_BOM_COPRODUCTの非同期取得
        /// </summary>
        public virtual async Task<List<SPP_BOM_COPRODUCT>> LoadSppBomCoproductsAsync(string scenarioName, string scenarioVersion)
        {
            // Same filter as LoadSppBomCoproducts, run on the thread pool; on failure the empty
            // list is returned from inside the catch.
            return await Task.Run(async () =>
            {
                using (GetTransactionScope())
                {
                    var query = string.Empty;

                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var result = context.spp_bom_coproduct
                                .Where(sbc => sbc.SCENARIO_NAME == scenarioName && sbc.SCENARIO_VERSION == scenarioVersion);

                            query = result.ToQueryString();
                            return await result.ToListAsync();
                        }
                        catch (Exception ex)
                        {
                            //ロード失敗
                            ReportLoadLog(ex, "", "LoadSppBomCoproductsAsync");
                            return new List<SPP_BOM_COPRODUCT>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// SPP_CUSTOMERの取得
        /// </summary>
        public virtual List<SPP_CUSTOMER> LoadSppCustomers(string scenarioName, string scenarioVersion)
        {
            using (GetTransactionScope())
            {
                var query = string.Empty;

                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Customers belonging to exactly one scenario name and version pair.
                        var result = context.spp_customer
                            .Where(sc => sc.SCENARIO_NAME == scenarioName && sc.SCENARIO_VERSION == scenarioVersion);

                        query = result.ToQueryString();
                        return result.ToList();
                    }
                    catch (Exception ex)
                    {
                        ReportLoadLog(ex, "", "LoadSppCustomers");
                    }
                }
            }
            // Reached only through the catch block, after the failure is logged.
            return new List<SPP_CUSTOMER>();
        }

        /// <summary>
        /// 顧客の取得
        /// </summary>
        public virtual async Task<List<SPP_CUSTOMER>> LoadSppCustomersAsync(string scenarioName, string scenarioVersion)
        {
            // Asynchronous form of LoadSppCustomers with the same filter and the same empty-list
            // result on failure.
            return await Task.Run(async () =>
            {
                using (GetTransactionScope())
                {
                    var query = string.Empty;

                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var result = context.spp_customer
                                .Where(sc => sc.SCENARIO_NAME == scenarioName && sc.SCENARIO_VERSION == scenarioVersion);

                            query = result.ToQueryString();
                            return await result.ToListAsync();
                        }
                        catch (Exception ex)
                        {
                            ReportLoadLog(ex, "", "LoadSppCustomersAsync");
                            return new List<SPP_CUSTOMER>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// SPP_DEMANDの取得
        /// </summary>
        public List<SPP_DEMAND> LoadSppDemands(string scenarioName, string scenarioVersion)
        {
            using (GetTransactionScope())
            {
                var query = string.Empty;

                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Demand rows for one scenario name and version; the filter runs in the
                        // database, so other scenarios' demands are never transferred.
                        var result = context.spp_demand
                            .Where(sd => sd.SCENARIO_NAME == scenarioName && sd.SCENARIO_VERSION == scenarioVersion);

                        query = result.ToQueryString();
                        return result.ToList();
                    }
                    catch (Exception ex)
                    {
                        ReportLoadLog(ex, "", "LoadSppDemands");
                    }
                }
            }
            // Reached only through the catch block, after the failure is logged.
            return new List<SPP_DEMAND>();
        }

        /// <summary>
        /// SPP_DEMANDの非同期取得
        /// </summary>
        public async Task<List<SPP_DEMAND>> LoadSppDemandsAsync(string scenarioName, string scenarioVersion)
        {
            // Same query as LoadSppDemands on the thread pool; the catch returns the empty list
            // directly.
            return await Task.Run(async () =>
            {
                using (GetTransactionScope())
                {
                    var query = string.Empty;

                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var result = context.spp_demand
                                .Where(sd => sd.SCENARIO_NAME == scenarioName && sd.SCENARIO_VERSION == scenarioVersion);

                            query = result.ToQueryString();
                            return await result.ToListAsync();
                        }
                        catch (Exception ex)
                        {
                            ReportLoadLog(ex, "", "LoadSppDemandsAsync");
                            return new List<SPP_DEMAND>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// SPP_DEMAND_ITEM_PEGGINGの取得
        /// </summary>
        public virtual List<SPP_DEMAND_ITEM_PEGGING> LoadSppDemandItemPeggings(string scenarioName, string scenarioVersion)
        {
            using (GetTransactionScope())
            {
                var query = string.Empty;

                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Pegging rows of one scenario name and version; both values must match
                        // for a row to be read.
                        var result = context.spp_demand_item_pegging
                            .Where(sdip => sdip.SCENARIO_NAME == scenarioName && sdip.SCENARIO_VERSION == scenarioVersion);

                        query = result.ToQueryString();
                        return result.ToList();
                    }
                    catch (Exception ex)
                    {
                        ReportLoadLog(ex, "", "LoadSppDemandItemPeggings");
                    }
                }
            }
            // Reached only when the query threw; a successful load returns from inside the try.
            return new List<SPP_DEMAND_ITEM_PEGGING>();
        }
    }
}
