/*
 * Reads planning data for the DatabaseProxy persistence layer: scenarios, scenario versions, the
 * schedule time span, users, bill-of-material rows and inventory trends. Each method opens a scope
 * from GetTransactionScope, creates a fresh SyncPlanContext through CreateInstance and DbType,
 * runs its query, and disposes both before returning. Query failures are caught and passed to
 * ErrorLoadLog or ReportLoadLog, so callers get a default value (empty list, empty dictionary, new
 * Scenario or null) instead of an exception. GetLatestScenario builds on LoadScenarios and
 * LoadScenarioVersions, and LoadInventoryTrendsDictionary calls LoadItemsDictionary while its own
 * scope and context are still open.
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
        /// Returns every scenario whose MODULE_NAME contains "PS", newest first: ordered by
        /// UPDATED_AT descending, with CREATED_AT descending breaking ties. GetLatestScenario
        /// relies on this order and takes the first element as the latest scenario.
        /// </summary>
        public virtual List<Scenario> LoadScenarios()
        {
            // Stays empty if the query throws, so callers always get a list.
            var scenarios = new List<Scenario>();
            using (GetTransactionScope())
            {
                // The context is built outside the try, so a failure in CreateInstance, ChangeType
                // or the SyncPlanContext cast is not logged here and reaches the caller.
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // AsEnumerable pulls all cm_scenario rows into memory first; the null
                        // check and the case-sensitive substring test on MODULE_NAME then run in
                        // C#, not in SQL.
                        scenarios = db.cm_scenario
                            .AsEnumerable()
                            .Where(s => s.MODULE_NAME != null && s.MODULE_NAME.Contains("PS"))
                            .OrderByDescending(s => s.UPDATED_AT)
                            .ThenByDescending(s => s.CREATED_AT)
                            .Select(s => Scenario.From(s))
                            .ToList();
                    }
                    catch (Exception ex)
                    {
                        ErrorLoadLog(ex, "", "cm_scenario");
                    }
                }
            }
            return scenarios;
        }

        /// <summary>
        /// Finds the newest "PS" scenario with exactly this NAME, using the same ordering as
        /// LoadScenarios.
        /// </summary>
        public virtual Scenario LoadScenario(string name)
        {
            using (GetTransactionScope())
            {
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var data = db.cm_scenario
                            .AsEnumerable()
                            .Where(s => s.MODULE_NAME != null && s.MODULE_NAME.Contains("PS") && s.NAME == name)
                            .OrderByDescending(s => s.UPDATED_AT)
                            .ThenByDescending(s => s.CREATED_AT)
                            .Select(s => Scenario.From(s))
                            .FirstOrDefault();

                        if (data != null)
                        {
                            return data;
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLoadLog(ex, "", "cm_scenario");
                    }
                }
            }
            // Reached both when no row matches and after a logged failure, so callers receive an
            // empty Scenario rather than null and cannot tell the two cases apart.
            return new Scenario();
        }

        /// <summary>
        /// Same as LoadScenario but matches on SEGMENT, so it returns the most recently updated
        /// "PS" scenario in that segment, or an empty Scenario.
        /// </summary>
        public virtual Scenario GetLatestScenarioBySegment(string segment)
        {
            using (GetTransactionScope())
            {
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var data = db.cm_scenario
                            .AsEnumerable()
                            .Where(s => s.MODULE_NAME != null && s.MODULE_NAME.Contains("PS") && s.SEGMENT == segment)
                            .OrderByDescending(s => s.UPDATED_AT)
                            .ThenByDescending(s => s.CREATED_AT)
                            .Select(s => Scenario.From(s))
                            .FirstOrDefault();

                        if (data != null)
                        {
                            return data;
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLoadLog(ex, "", "cm_scenario");
                    }
                }
            }
            return new Scenario();
        }


        /// <summary>
        /// Lists every version row for the scenario name, oldest CREATED_AT first. Only name
        /// filters the rows; segment is copied into each result and does not narrow the query.
        /// </summary>
        public virtual List<Scenario> LoadScenarioVersions(string name, string segment)
        {
            var versions = new List<Scenario>();
            using (GetTransactionScope())
            {
                var strQuery = string.Empty;
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // Unlike the scenario loads, this filter and the ordering are translated
                        // to SQL and run in the database.
                        var query = db.cm_scenario_version
                            .Where(s => s.SCENARIO_NAME == name)
                            .OrderBy(s => s.CREATED_AT)
                            .Select(s => new Scenario(
                                s.VERSION,
                                s.DESCRIPTION,
                                s.STATUS,
                                (s.CREATED_AT ?? DateTime.UtcNow).ToLocalTime(),
                                (s.UPDATED_AT ?? DateTime.UtcNow).ToLocalTime(),
                                name,
                                segment));

                        // The SQL text is captured before execution so that ErrorLoadLog can
                        // record the statement that failed.
                        strQuery = query.ToQueryString();
                        versions = query.ToList();
                    }
                    catch (Exception e)
                    {
                        ErrorLoadLog(e, query : strQuery);
                    }
                }
            }
            return versions;
        }

        /// <summary>
        /// Loads one version of a scenario by name and version string. Segment is filled with an
        /// empty string because it is not read here.
        /// </summary>
        public virtual Scenario LoadScenarioVersion(string name, string version)
        {
            using (GetTransactionScope())
            {
                var strQuery = string.Empty;
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = db.cm_scenario_version
                            .Where(s => s.SCENARIO_NAME == name && s.VERSION == version)
                            .OrderBy(s => s.CREATED_AT)
                            .Select(s => new Scenario(
                                s.VERSION,
                                s.DESCRIPTION,
                                s.STATUS,
                                (s.CREATED_AT ?? DateTime.UtcNow).ToLocalTime(),
                                (s.UPDATED_AT ?? DateTime.UtcNow).ToLocalTime(),
                                name,
                                ""));

                        strQuery = query.ToQueryString();
                        // If several rows share this name and version, the ascending CREATED_AT
                        // order makes this the earliest-created one.
                        var data = query.FirstOrDefault();

                        if (data != null)
                        {
                            return data;
                        }
                    }
                    catch (Exception e)
                    {
                        ErrorLoadLog(e, query: strQuery);
                    }
                }
            }
            return new Scenario();
        }

        /// <summary>
        /// Combines LoadScenarios and LoadScenarioVersions: takes the newest scenario, attaches its
        /// most recently updated version, and returns it.
        /// </summary>
        public virtual Scenario GetLatestScenario()
        {
            var scenarios = LoadScenarios();
            if (scenarios == null || scenarios.Count == 0)
            {
                return new Scenario();
            }
            var latestScenario = scenarios.FirstOrDefault();
            if (latestScenario != null)
            {
                // Versions come back oldest first, so they are re-sorted here by update time, then
                // by creation time, both descending.
                var latestVersion = LoadScenarioVersions(latestScenario.Name, latestScenario.Segment)
                    .OrderByDescending(v => v.VersionUpdatedAt).ThenByDescending(v => v.VersionCreatedAt)
                    .FirstOrDefault();
                if (latestVersion != null)
                {
                    latestScenario.AddScenarioVersion(latestVersion);
                    return latestScenario;
                }
            }
            // A scenario that exists but has no versions also ends here, so the result is an empty
            // Scenario rather than the scenario without a version.
            return new Scenario();
        }

        /// <summary>
        /// Returns a two-element array: the earliest PREPARE_START_TIME and the latest
        /// TEARDOWN_END_TIME plus one day across the version's operations, in local time where
        /// TimeConvert is available.
        /// </summary>
        public DateTime?[] LoadScheduleStartEndTime(string scenarioName, string scenarioVersion)
        {
            // Default when nothing matches or the query fails: the start is now and the end is
            // null.
            var result = new DateTime?[] { DateTime.Now, null };
            using (GetTransactionScope())
            {
                var strQuery = string.Empty;
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = db.spp_operation_schedule
                            .Where(o => o.SCENARIO_NAME == scenarioName && o.SCENARIO_VERSION == scenarioVersion);
                        strQuery = query.ToQueryString();
                        // Any, Min and Max each run as a separate database query over the same
                        // filter.
                        if (query != null && query.Any())
                        {
                            var start = query.Min(o => o.PREPARE_START_TIME);
                            var end = query.Max(o => o.TEARDOWN_END_TIME);
                            // If TimeConvert is null, or its conversion yields null, the raw
                            // database value is used unchanged.
                            result[0] = TimeConvert?.ToLocalDateTime(start) ?? start;
                            // One day is added to the latest teardown end, so an end at 18:00 on
                            // one day is reported as 18:00 on the next day.
                            result[1] = (TimeConvert?.ToLocalDateTime(end) ?? end).AddDays(1);
                        }
                    }
                    catch (Exception e)
                    {
                        ErrorLoadLog(e, query: strQuery);
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Looks up a user by exact LOGIN_ID. Returns null both when no user matches and when the
        /// query fails.
        /// </summary>
        public User LoadUser(string loginId)
        {
            User user = null;
            using (GetTransactionScope())
            {
                var strQuery = string.Empty;
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = db.cm_user.Where(u => u.LOGIN_ID == loginId);
                        strQuery = query.ToQueryString();
                        var u = query.FirstOrDefault();
                        if (u != null)
                        {
                            // Copies the stored credential fields (PWD, SALT, API_KEY) as they
                            // are, without processing them.
                            user = new User(
                                u.LOGIN_ID,
                                u.NAME,
                                u.PWD,
                                u.SALT,
                                u.API_KEY,
                                u.EMAIL,
                                u.STATUS);
                        }
                    }
                    catch (Exception e)
                    {
                        ErrorLoadLog(e, query: strQuery);
                    }
                }
            }
            return user;
        }

        /// <summary>
        /// Loads BOM rows of type "M" for a scenario version and maps them into Bom objects.
        /// </summary>
        public virtual List<Bom> LoadBoms(string scenarioName, string scenarioVersion)
        {
            var boms = new List<Bom>();
            using (GetTransactionScope())
            {
                var sql = string.Empty;
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // On success, the list returns straight from here, in the order the
                        // database produces, because this query has no ORDER BY.
                        return db.spp_bom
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
                                CompQuantity = b.COMP_QUANTITY,
                            }).ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, sql);
                    }
                }
            }
            // Reached only after a caught exception, when boms is still the empty list, so the
            // sort has no rows to act on and an empty list is returned.
            return boms?.OrderByDescending(b => b.ItemId)?.ThenByDescending(b => b.CompItemType)?.ToList() ?? new List<Bom>();
        }
        public virtual async Task<List<Bom>> LoadBomsAsync(string scenarioName, string scenarioVersion)
        {
            // Task.Run moves the synchronous load to a thread-pool thread; the database calls
            // themselves stay blocking.
            return await Task.Run(() => LoadBoms(scenarioName, scenarioVersion));
        }


        /// <summary>
        /// Returns inventory trend rows for a scenario version, sorted by ITEM_CODE and then
        /// START_TIME. StartTime is returned as stored, with no TimeConvert step.
        /// </summary>
        public virtual List<InventoryTrend> LoadInventoryTrends(string scenarioName, string scenarioVersion)
        {
            var trends = new List<InventoryTrend>();
            using (GetTransactionScope())
            {
                var sql = string.Empty;
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = db.spp_inventory_trend
                            .Where(i => i.SCENARIO_NAME == scenarioName && i.SCENARIO_VERSION == scenarioVersion)
                            .OrderBy(i => i.ITEM_CODE).ThenBy(i => i.START_TIME)
                            .Select(i => new InventoryTrend
                            {
                                PlantCode = i.PLANT_CODE,
                                ItemCode = i.ITEM_CODE,
                                StartTime = i.START_TIME,
                                Quantity = i.QUANTITY,
                            });
                        sql = query.ToQueryString();
                        return query.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, sql);
                    }
                }
            }
            // Reached only after a logged failure, so it yields an empty list.
            return trends;
        }
        public virtual async Task<List<InventoryTrend>> LoadInventoryTrendsAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(() => LoadInventoryTrends(scenarioName, scenarioVersion));
        }
        /// <summary>
        /// Builds a map from item code to that item's trend points. Each point's StartTime is
        /// converted to local time and given its item name. Points with no matching item are
        /// dropped.
        /// </summary>
        public virtual Dictionary<string, List<InventoryTrend>> LoadInventoryTrendsDictionary(string scenarioName, string scenarioVersion)
        {
            var keyvalue = new Dictionary<string, List<InventoryTrend>>();
            using (GetTransactionScope())
            {
                var sql = string.Empty;
                using (var db = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var query = db.spp_inventory_trend
                            .Where(i => i.SCENARIO_NAME == scenarioName && i.SCENARIO_VERSION == scenarioVersion)
                            .OrderBy(i => i.ITEM_CODE).ThenBy(i => i.START_TIME)
                            .Select(i => new InventoryTrend
                            {
                                PlantCode = i.PLANT_CODE,
                                ItemCode = i.ITEM_CODE,
                                StartTime = i.START_TIME,
                                Quantity = i.QUANTITY,
                            });
                        sql = query.ToQueryString();

                        var trends = query.ToList();
                        // Called while this method's transaction scope and context are still open,
                        // so the item lookup runs inside the same scope.
                        var items = LoadItemsDictionary(scenarioName, scenarioVersion);
                        var namedTrends = new List<InventoryTrend>();
                        foreach (var trend in trends)
                        {
                            trend.StartTime = TimeConvert?.ToLocalDateTime(trend.StartTime) ?? trend.StartTime;

                            // Trends whose item key is missing from the item dictionary leave item
                            // null and are skipped. For example, rows A@t1, A@t2 and B@t1, with
                            // only A known, give { A: [t1, t2] }.
                            items.TryGetValue(trend.GetItemKey(), out Item item);
                            if (item != null)
                            {
                                trend.ItemName = item.ItemName;
                                namedTrends.Add(trend);
                            }
                        }

                        // GroupBy keeps the source order within each group, so each item's list
                        // stays in StartTime order from the SQL ORDER BY. Grouping first also
                        // makes every ToDictionary key unique.
                        keyvalue = namedTrends
                            .GroupBy(i => i.ItemCode)
                            .ToDictionary(d => d.Key, d => d.ToList());
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, sql);
                    }
                }
            }
            // Empty when the scenario has no trends, when no trend matches a known item, or after
            // a logged failure.
            return keyvalue;
        }
    }
}
