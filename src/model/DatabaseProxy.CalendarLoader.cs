/*
 * Reads routing, human-resource capacity, division-name, daily-worktime, work-calendar and
 * product-version rows, filtered by scenario name and version, by preset, or by segment. Most
 * loaders come in a blocking and an async pair with the same query; each call opens its own
 * transaction scope from GetTransactionScope and then a new context, disposing both when it
 * returns. The async variants build the scope inside Task.Run, and the scope's async-flow option
 * carries it across the awaited ToListAsync. Database errors are caught and passed to
 * ReportLoadLog, and the caller gets an empty collection, null or an empty tuple instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// Copies only the plant, routing, operation and next-operation codes of each matching row
        /// into a new SPP_ROUTING; other properties keep their defaults.
        /// </summary>
        public List<SPP_ROUTING> LoadSppRoutings(string scenarioName, string scenarioVersion)
        {
            // The scope is never completed, so disposing it rolls back the ambient transaction;
            // the queries here only read, so nothing is lost.
            using (GetTransactionScope())
            {
                string query = string.Empty;
                // A fresh context per call: CreateInstance's result is converted to DbType and
                // cast to SyncPlanContext, and the using disposes it before the scope ends.
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var routingQuery = from sr in context.spp_routing
                            where
                                sr.SCENARIO_NAME == scenarioName
                                && sr.SCENARIO_VERSION == scenarioVersion
                            select new SPP_ROUTING()
                            {
                                PLANT_CODE = sr.PLANT_CODE,
                                ROUTING_CODE = sr.ROUTING_CODE,
                                OPERATION_CODE = sr.OPERATION_CODE,
                                NEXT_OPERATION_CODE = sr.NEXT_OPERATION_CODE
                            };
                        routingQuery.ToQueryString();
                        // Returning inside the try means the final return below is reached only
                        // when the query throws.
                        return routingQuery.ToList();
                    }
                    catch (Exception e)
                    {
                        // The exception is logged and swallowed; execution falls through to the
                        // empty-list return.
                        ReportLoadLog(e, query, "LoadSppRoutings");
                    }
                }
            }

            return new List<SPP_ROUTING>();
        }

        /// <summary>
        /// Same query and projection as LoadSppRoutings, awaited on a thread-pool thread.
        /// </summary>
        public virtual async Task<List<SPP_ROUTING>> LoadSppRoutingsAsync(string scenarioName,
            string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                // The scope is opened inside the Task.Run lambda, so it is the ambient transaction
                // on the thread that runs the query and flows across the await below.
                using (GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var routingQuery = from sr in context.spp_routing
                                where
                                    sr.SCENARIO_NAME == scenarioName
                                    && sr.SCENARIO_VERSION == scenarioVersion
                                select new SPP_ROUTING()
                                {
                                    PLANT_CODE = sr.PLANT_CODE,
                                    ROUTING_CODE = sr.ROUTING_CODE,
                                    OPERATION_CODE = sr.OPERATION_CODE,
                                    NEXT_OPERATION_CODE = sr.NEXT_OPERATION_CODE
                                };
                            routingQuery.ToQueryString();
                            return await routingQuery.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e);
                        }
                    }
                }

                // Reached only after an exception, which is logged without query text or method
                // name.
                return new List<SPP_ROUTING>();
            });
        }
        
        /// <summary>
        /// TransactionScopeOption.Required joins a caller's ambient transaction if one exists and
        /// otherwise starts a new one. Every loader here wraps its context in this scope.
        /// </summary>
        public virtual TransactionScope GetTransactionScope()
        {
            try
            {
                // Oracle gets the default TransactionOptions, which for TransactionScope means
                // Serializable isolation; every other database reads at ReadUncommitted, so rows
                // written by uncommitted transactions can be returned.
                return DbName == SyncPlanLite.model.codefirst.DbName.oracle
                    ? new TransactionScope(TransactionScopeOption.Required,
                        TransactionScopeAsyncFlowOption.Enabled)
                    : new TransactionScope(TransactionScopeOption.Required,
                        new TransactionOptions() { IsolationLevel = IsolationLevel.ReadUncommitted },
                        TransactionScopeAsyncFlowOption.Enabled);
            }
            catch (NotImplementedException)
            {
                // Mono has no scopes that flow across awaits; the reads then run without an
                // ambient transaction, at the database's own isolation level (using accepts null).
                return null;
            }
        }

        /// <summary>
        /// Returns every capacity row of the scenario as stored entities, sorted so rows sharing
        /// plant, division and skill sit together in start-time order.
        /// </summary>
        public virtual List<SPP_HUMAN_RESOURCE_CAPA> LoadHumanResourceCapacities(string scenarioName,
            string scenarioVersion)
        {
            var query = string.Empty;
            // Initialised up front so the method returns an empty list if the query throws before
            // the assignment below.
            var humanResourceCapacities = new List<SPP_HUMAN_RESOURCE_CAPA>();
            using (GetTransactionScope())
            {
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var hrcQuery = from hrc in context.spp_human_resource_capa
                            where
                                hrc.SCENARIO_NAME == scenarioName
                                && hrc.SCENARIO_VERSION == scenarioVersion
                            orderby hrc.PLANT_CODE, hrc.DIVISION_CODE, hrc.SKILL_CODE, hrc.START_TIME
                            select hrc;
                        // The SQL text is captured before execution so a failure during ToList can
                        // be logged with it; if ToQueryString itself throws, the log gets the
                        // empty string.
                        query = hrcQuery.ToQueryString();
                        humanResourceCapacities = hrcQuery.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query);
                    }
                }
            }

            return humanResourceCapacities;
        }

        /// <summary>
        /// Unlike the blocking version, the fallback list is returned from inside the catch.
        /// </summary>
        public virtual async Task<List<SPP_HUMAN_RESOURCE_CAPA>> LoadHumanResourceCapacitiesAsync(
            string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (GetTransactionScope())
                {
                    var query = string.Empty;
                    using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var hrcQuery = from hrc in context.spp_human_resource_capa
                                where
                                    hrc.SCENARIO_NAME == scenarioName
                                    && hrc.SCENARIO_VERSION == scenarioVersion
                                orderby hrc.PLANT_CODE, hrc.DIVISION_CODE, hrc.SKILL_CODE, hrc.START_TIME
                                select hrc;
                            query = hrcQuery.ToQueryString();
                            return await hrcQuery.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, query);
                            // A new empty list per failure, so callers may modify it freely.
                            return new List<SPP_HUMAN_RESOURCE_CAPA>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Maps division code to division name for one scenario. No ordering is applied, so when a
        /// code appears more than once the name from whichever row the database returns last wins.
        /// </summary>
        public virtual Dictionary<string, string> LoadDivisionNameDictionary(string scenarioName,
            string scenarioVersion)
        {
            var divisionNameDictionary = new Dictionary<string, string>();
            using (GetTransactionScope())
            {

                var query = string.Empty;
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var divisionQuery = from d in context.spp_division
                            where
                                d.SCENARIO_NAME == scenarioName
                                && d.SCENARIO_VERSION == scenarioVersion
                            select new
                            {
                                d.DIVISION_CODE,
                                d.DIVISION_NAME
                            };
                        query = divisionQuery.ToQueryString();
                        // Enumerating the query runs it; rows stream into the dictionary one at a
                        // time.
                        foreach (var divisionCodeName in divisionQuery)
                        {
                            // The indexer overwrites rather than throwing on a duplicate code. A
                            // null code makes the indexer throw; the catch then logs it, and the
                            // entries already added are still returned.
                            divisionNameDictionary[divisionCodeName.DIVISION_CODE] = divisionCodeName.DIVISION_NAME;
                        }
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query);
                    }
                }
            }

            return divisionNameDictionary;
        }

        /// <summary>
        /// Same logic as LoadDivisionNameDictionary; the foreach inside Task.Run enumerates
        /// synchronously on the thread-pool thread.
        /// </summary>
        public virtual async Task<Dictionary<string, string>> LoadDivisionNameDictionaryAsync(string scenarioName,
            string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                // Created inside the lambda, so each call gets its own dictionary even when
                // several run at once.
                var divisionNameDictionary = new Dictionary<string, string>();
                using (GetTransactionScope())
                {

                    var query = string.Empty;
                    using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var divisionQuery = from d in context.spp_division
                                where
                                    d.SCENARIO_NAME == scenarioName
                                    && d.SCENARIO_VERSION == scenarioVersion
                                select new
                                {
                                    d.DIVISION_CODE,
                                    d.DIVISION_NAME
                                };
                            query = divisionQuery.ToQueryString();
                            foreach (var divisionCodeName in divisionQuery)
                            {
                                divisionNameDictionary[divisionCodeName.DIVISION_CODE] = divisionCodeName.DIVISION_NAME;
                            }
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, query);
                        }
                    }
                }

                return divisionNameDictionary;
            });
        }

        /// <summary>
        /// Returns the scenario's daily worktimes, each wrapped in a DailyWorktime built from its
        /// row, ordered by plant, pattern name, start time and end time.
        /// </summary>
        public virtual List<DailyWorktime> LoadDailyWorktimes(string scenarioName, string scenarioVersion)
        {
            var query = string.Empty;
            using (GetTransactionScope())
            {
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // The ordering keeps every pattern's rows contiguous and chronological, so
                        // for example two rows of one pattern starting at 08:00 and 13:00 come out
                        // in that order.
                        var dailyWorktimeQuery = from dw in context.spp_daily_worktime
                            where
                                dw.SCENARIO_NAME == scenarioName
                                && dw.SCENARIO_VERSION == scenarioVersion
                            orderby dw.PLANT_CODE, dw.PATTERN_NAME, dw.START_TIME, dw.END_TIME
                            select new DailyWorktime(dw);
                        query = dailyWorktimeQuery.ToQueryString();
                        return dailyWorktimeQuery.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query);
                    }
                }
            }

            // Reached only after an exception.
            return new List<DailyWorktime>();
        }

        /// <summary>
        /// The async counterpart of LoadDailyWorktimes, with the same filter, ordering and
        /// projection.
        /// </summary>
        public virtual async Task<List<DailyWorktime>> LoadDailyWorktimesAsync(string scenarioName,
            string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (GetTransactionScope())
                {
                    var query = string.Empty;
                    using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var dailyWorktimeQuery = from dw in context.spp_daily_worktime
                                where
                                    dw.SCENARIO_NAME == scenarioName
                                    && dw.SCENARIO_VERSION == scenarioVersion
                                orderby dw.PLANT_CODE, dw.PATTERN_NAME, dw.START_TIME, dw.END_TIME
                                select new DailyWorktime(dw);
                            query = dailyWorktimeQuery.ToQueryString();
                            return await dailyWorktimeQuery.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, query);
                            return new List<DailyWorktime>();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns the single work-calendar row for a preset, resource and day, or null when there
        /// is none or the query fails.
        /// </summary>
        public virtual SPS_WORK_CALENDAR LoadWorkCalendar(string presetName, string resourceCode, DateTime date)
        {
            var query = string.Empty;
            using (GetTransactionScope())
            {
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // The time of day is dropped before comparing: a date of 14:30 on some day
                        // matches only rows whose WORK_DATE equals midnight of that day. When
                        // several rows match, the lowest SOURCE_ID wins.
                        var workCalendarQuery = from wc in context.sps_work_calendar
                            where
                                wc.PRESET_NAME == presetName
                                && wc.RESOURCE_CODE == resourceCode
                                && wc.WORK_DATE == date.Date
                            orderby wc.SOURCE_ID
                            select wc;
                        query = workCalendarQuery.ToQueryString();
                        // With no matching row First throws; the catch logs that like any database
                        // error, and the method returns null.
                        return workCalendarQuery.First();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the daily work pattern that applies to a resource's parents on a given day, trying
        /// the division level before the plant level. The first item of the tuple names the level
        /// that matched, and the second holds its pattern.
        /// </summary>
        public virtual (string, string) LoadParentDailyWorkPattern(string presetName,
            SyncPlanLite.entity.Resource resource, DateTime date)
        {
            var query = string.Empty;
            using (GetTransactionScope())
            {
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        // The division lookup filters on plant code as well. Division-level rows
                        // are therefore matched by plant and division code together.
                        var divisionDailyWorkPattern = from wc in context.sps_work_calendar
                            where
                                wc.PRESET_NAME == presetName
                                && wc.WORK_DATE == date.Date
                                && wc.PLANT_CODE == resource.PlantCode
                                && wc.DIVISION_CODE == resource.DivisionCode
                                && wc.RESOURCE_CODE == "*"
                            orderby wc.SOURCE_ID
                            select wc.DAILY_WORK_PATTERN;
                        // Any and First each send their own query to the database; both use the
                        // SOURCE_ID ordering, so the lowest SOURCE_ID supplies the pattern.
                        query = divisionDailyWorkPattern.ToQueryString();
                        // A division-level row takes precedence, and the plant-level query below
                        // runs only when none exists.
                        if (divisionDailyWorkPattern.Any())
                        {
                            return ("Division", divisionDailyWorkPattern.First());
                        }

                        // Plant-level rows use "*" for both division and resource code.
                        var plantDailyWorkPattern = from wc in context.sps_work_calendar
                            where
                                wc.PRESET_NAME == presetName
                                && wc.WORK_DATE == date.Date
                                && wc.PLANT_CODE == resource.PlantCode
                                && wc.DIVISION_CODE == "*"
                                && wc.RESOURCE_CODE == "*"
                            orderby wc.SOURCE_ID
                            select wc.DAILY_WORK_PATTERN;
                        // Overwrites the captured SQL so a failure in this second lookup is logged
                        // with its own query text.
                        query = plantDailyWorkPattern.ToQueryString();
                        if (plantDailyWorkPattern.Any())
                        {
                            // The level labels differ in case ("Division" vs "plant"), so callers
                            // comparing them must match exactly.
                            return ("plant", plantDailyWorkPattern.First());
                        }
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query);
                    }
                }
            }

            // Returned both when neither level has a row and after a logged error, so callers
            // cannot tell the two apart from the result.
            return (string.Empty, string.Empty);
        }
        
        /// <summary>
        /// Loads every product-version row of one segment as stored entities; unlike the SPP
        /// loaders, there is no scenario filter.
        /// </summary>
        public virtual List<SPS_PRODUCT_VERSION> LoadSpsProductVersions(string segment)
        {
            using (GetTransactionScope())
            {
                var query = string.Empty;
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var productVersionQuery = from sr in context.sps_product_version
                            where
                                sr.SEGMENT == segment
                            select sr;
                        // The generated SQL is not stored, so the log call below receives the
                        // empty query string.
                        productVersionQuery.ToQueryString();
                        return productVersionQuery.ToList();
                    }
                    catch (Exception e)
                    {
                        // The method name is passed along so the log identifies which loader
                        // failed.
                        ReportLoadLog(e, query, "LoadSpsProductVersions");
                    }
                }
            }

            return new List<SPS_PRODUCT_VERSION>();
        }

        /// <summary>
        /// The async counterpart of LoadSpsProductVersions, with the same query and empty-list
        /// fallback.
        /// </summary>
        public virtual async Task<List<SPS_PRODUCT_VERSION>> LoadSpsProductVersionsAsync(string segment)
        {
            return await Task.Run(async () =>
            {
                using (GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var productVersionQuery = from sr in context.sps_product_version
                                where
                                    sr.SEGMENT == segment
                                select sr;
                            productVersionQuery.ToQueryString();
                            return await productVersionQuery.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, query, "LoadSpsProductVersionsAsync");
                        }
                    }
                }

                return new List<SPS_PRODUCT_VERSION>();
            });
        }

        /// <summary>
        /// Loads all SPP_PRODUCT_VERSION rows of one scenario name and version as stored entities,
        /// with no ordering applied.
        /// </summary>
        public virtual List<SPP_PRODUCT_VERSION> LoadSppProductVersions(string scenarioName, string scenarioVersion)
        {
            using (GetTransactionScope())
            {
                var query = string.Empty;
                using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        var productVersionQuery = from sr in context.spp_product_version
                            where
                                sr.SCENARIO_NAME == scenarioName
                                && sr.SCENARIO_VERSION == scenarioVersion
                            select sr;
                        productVersionQuery.ToQueryString();
                        return productVersionQuery.ToList();
                    }
                    catch (Exception e)
                    {
                        ReportLoadLog(e, query, "LoadSppProductVersions");
                    }
                }
            }

            // Reached only when the query throws.
            return new List<SPP_PRODUCT_VERSION>();
        }

        /// <summary>
        /// The async counterpart of LoadSppProductVersions; its log call passes its own method
        /// name.
        /// </summary>
        public virtual async Task<List<SPP_PRODUCT_VERSION>> LoadSppProductVersionsAsync(string scenarioName,
            string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            var productVersionQuery = from sr in context.spp_product_version
                                where
                                    sr.SCENARIO_NAME == scenarioName
                                    && sr.SCENARIO_VERSION == scenarioVersion
                                select sr;
                            productVersionQuery.ToQueryString();
                            return await productVersionQuery.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            ReportLoadLog(e, query, "LoadSppProductVersionsAsync");
                        }
                    }
                }

                return new List<SPP_PRODUCT_VERSION>();
            });
        }
    }
}
