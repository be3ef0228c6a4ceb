/*
 * Reads scheduling data for one scenario, identified by name and version, and writes database ids
 * back onto in-memory activities. Each method opens the scope returned by GetTransactionScope and
 * builds a fresh SyncPlanContext from CreateInstance. It then composes a LINQ query and, in most
 * methods, captures its SQL with ToQueryString before running it. Exceptions are caught and passed
 * to ErrorLoadLog or ReportLoadLog, so callers get an empty list, false or a failed RequestArgs
 * rather than an exception. Each Load method has an async twin that repeats the same steps inside
 * Task.Run and awaits ToListAsync.
 */
using Microsoft.EntityFrameworkCore;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// Copies the id of each matching operation task onto activity.TaskId, matching on scenario
        /// plus MO code, sequence number, item, routing and operation code. One query is sent per
        /// activity, so 500 activities cost 500 round trips inside the same scope. If any query
        /// throws, the method returns false, and activities handled before the failure keep the ids
        /// they were given.
        /// </summary>
        public virtual bool RefreshOperationTaskIds(string scenarioName, string scenarioVersion, IEnumerable<Activity> activities)
        {
            // The scope encloses the whole life of the context, so every query in the loop runs
            // inside it.
            using (GetTransactionScope())
            {
                // The context is CreateInstance's result converted to the runtime type held in
                // DbType and cast to SyncPlanContext; it is disposed when this block ends.
                using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                {
                    // Declared outside the try so the catch can log the most recent SQL; it stays
                    // empty if the failure comes before any query is composed.
                    string query = string.Empty;
                    try
                    {
                        foreach (var activity in activities)
                        {
                            var tasks = context.spp_operation_task
                                .Where(ot => ot.SCENARIO_NAME == scenarioName
                                             && ot.SCENARIO_VERSION == scenarioVersion
                                             && ot.MO_CODE == activity.MoCode
                                             && ot.SEQ_NO == activity.SeqNo
                                             && ot.ITEM_ID == activity.ItemId
                                             && ot.ROUTING_CODE == activity.RoutingCode
                                             && ot.OPERATION_CODE == activity.OperationCode)
                                .Select(ot => ot.ID);
                            // Overwritten on every pass, so a logged failure normally shows the
                            // SQL of the activity that was being processed.
                            query = tasks.ToQueryString();
                            // Only the first matching ID is read; the query has no OrderBy, so if
                            // several tasks share the key, the database's row order decides which
                            // one is used.
                            var id = tasks.FirstOrDefault();
                            // With no match, FirstOrDefault yields the default of the ID type,
                            // which fails this test, so the activity's existing TaskId is left as
                            // it was rather than reset.
                            if (id > 0)
                            {
                                activity.TaskId = id;
                            }
                        }

                        // True means every activity was queried, not that every activity found a
                        // task.
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged with the SQL captured so far and then swallowed;
                        // control leaves both using blocks and reaches the return false below.
                        ErrorLoadLog(ex, query);
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Returns every operation schedule row of the scenario. When completeSchedule is true, it
        /// returns only rows whose OPERATION_STATUS equals the integer value of BatchStep.Complete.
        /// After a logged failure it returns the empty list created up front.
        /// </summary>
        public virtual List<SPP_OPERATION_SCHEDULE> LoadOperationSchedules(string scenarioName, string scenarioVersion, bool completeSchedule = false)
        {
            List<SPP_OPERATION_SCHEDULE> result = new List<SPP_OPERATION_SCHEDULE>();
            using (GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                {
                    try
                    {
                        // When completeSchedule is false, !completeSchedule makes the status
                        // clause true for every row, so only the scenario filter applies. When it
                        // is true, the clause reduces to the status comparison.
                        var operationSchedules = context.spp_operation_schedule
                            .Where(os => os.SCENARIO_NAME == scenarioName
                                         && os.SCENARIO_VERSION == scenarioVersion
                                         &&
                                         (
                                             !completeSchedule || os.OPERATION_STATUS == (int)BatchStep.Complete
                                         )
                            );
                        // Captured before execution so that, if ToList throws, the catch can log
                        // the SQL that failed.
                        query = operationSchedules.ToQueryString();
                        result = operationSchedules.ToList();
                    }
                    catch (Exception ex)
                    {
                        ErrorLoadLog(ex, query);
                    }

                    // Reached on both paths: with the loaded rows on success, or with the initial
                    // empty list after a logged failure.
                    return result;
                }
            }
        }

        /// <summary>
        /// Applies the same filter as LoadOperationSchedules, but the scope, context and query are
        /// all created on a thread-pool thread by Task.Run, and the rows are read with ToListAsync.
        /// A failure is logged and yields a new empty list.
        /// </summary>
        public virtual async Task<List<SPP_OPERATION_SCHEDULE>> LoadOperationSchedulesAsync(string scenarioName, string scenarioVersion, bool completeSchedule = false)
        {
            return await Task.Run(async () => {
                using (GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                    {
                        try
                        {
                            var operationSchedules = context.spp_operation_schedule
                                .Where(os => os.SCENARIO_NAME == scenarioName
                                            && os.SCENARIO_VERSION == scenarioVersion
                                            &&
                                            (
                                                !completeSchedule || os.OPERATION_STATUS == (int)BatchStep.Complete
                                            )
                                );
                            query = operationSchedules.ToQueryString();
                            // The await sits inside both using blocks, so the context stays alive
                            // until every row has been materialized.
                            var result = await operationSchedules.ToListAsync();

                            return result;
                        }
                        catch (Exception ex)
                        {
                            ErrorLoadLog(ex, query);
                        }

                        // Only reached after the catch has logged a failure.
                        return new List<SPP_OPERATION_SCHEDULE>();
                    }
                }
            });
        }

        /// <summary>
        /// Reports whether any operation schedule exists for the scenario, with the bool placed in
        /// ResultObject. IsSuccess true with ResultObject false means the query ran and found
        /// nothing. On failure the exception is logged against the table name with no SQL text, and
        /// its message is returned through the two-argument RequestArgs constructor.
        /// </summary>
        public virtual RequestArgs ExistOperationSchedule(string scenarioName, string scenarioVersion)
        {
            using (GetTransactionScope())
            {
                using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                {
                    try
                    {
                        // Any is answered by the database with a single bool, so no schedule rows
                        // are loaded.
                        var exists = context.spp_operation_schedule
                            .Any(s => s.SCENARIO_NAME == scenarioName && s.SCENARIO_VERSION == scenarioVersion);
                        return new RequestArgs() { IsSuccess = true, ResultObject = exists };
                    }
                    catch (Exception ex)
                    {
                        ErrorLoadLog(ex, string.Empty, "spp_operation_schedule");

                        return new RequestArgs(string.Empty, ex.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Copies the id of each matching operation schedule onto activity.ScheduleId. The match is
        /// stricter than for tasks: besides MO code, sequence, item and operation, it needs the
        /// same resource, division, skill and exact start time. An activity whose start differs
        /// from the stored value therefore finds no row and keeps its current id. It sends one
        /// query per activity and returns false only when a query throws.
        /// </summary>
        public virtual bool RefreshOperationScheduleIds(string scenarioName, string scenarioVersion, IEnumerable<Activity> activities)
        {
            using (GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                {
                    try
                    {
                        foreach (var activity in activities)
                        {
                            // A null skill is replaced by an empty string on the activity itself,
                            // so the caller sees the change and the comparison below uses an empty
                            // value instead of null.
                            activity.SkillCode ??= string.Empty;
                            // When TimeConvert is set, the start time is converted to UTC before
                            // it is compared with START_TIME; without it, the activity's own value
                            // is used unchanged. The comparison is an exact equality.
                            var startTime = TimeConvert?.ToUtcDateTime(activity.StartTime) ?? activity.StartTime;
                            var schedules = context.spp_operation_schedule
                                .Where(os => os.SCENARIO_NAME == scenarioName
                                             && os.SCENARIO_VERSION == scenarioVersion
                                             && os.MO_CODE == activity.MoCode
                                             && os.SEQ_NO == activity.SeqNo
                                             && os.ITEM_ID == activity.ItemId
                                             && os.OPERATION_CODE == activity.OperationCode
                                             && os.RESOURCE_CODE == activity.ResourceCode
                                             && os.DIVISION_CODE == activity.DivisionCode
                                             && os.SKILL_CODE == activity.SkillCode
                                             && os.START_TIME == startTime)
                                .Select(os => os.ID);
                            // Only the first activity's SQL is kept; later queries have the same
                            // shape with other values, so the logged text still shows the
                            // statement that was run.
                            if (string.IsNullOrEmpty(query)) query = schedules.ToQueryString();

                            var id = schedules.FirstOrDefault();
                            // A missing row gives the default ID, which fails this test and leaves
                            // ScheduleId untouched.
                            if (id > 0)
                            {
                                activity.ScheduleId = id;
                            }
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        ErrorLoadLog(ex, query);
                    }
                }
            }

            return false;
        }


        #region Resources

        /// <summary>
        /// Loads the scenario's resources as Resource view objects and stamps each with the given
        /// segment, using an empty string when it is null. DivisionCode falls back to the resource
        /// code, so a null DIVISION_CODE with RESOURCE_CODE "R1" gives "R1". A DISPLAY_ORDER of -1
        /// makes IsVisible false, yet the row is still returned. NoAutoPlan is the negation of
        /// NO_AUTO_PLAN: a false column gives true and "O", a true column gives false and "X".
        /// </summary>
        public virtual List<Resource> LoadResources(string scenarioName, string scenarioVersion, string segment)
        {
            List<Resource> result = new List<Resource>();
            using (GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                {
                    try
                    {
                        // Sorting by DISPLAY_ORDER, then DIVISION_CODE, then RESOURCE_CODE uses
                        // the raw columns before projection. A null DIVISION_CODE therefore sorts
                        // as null, not as the resource code it receives as DivisionCode. Negative
                        // display orders come ahead of all visible resources.
                        var rs = context.spp_resource
             .Where(r => r.SCENARIO_NAME == scenarioName && r.SCENARIO_VERSION == scenarioVersion)
             .OrderBy(r => r.DISPLAY_ORDER)
             .ThenBy(r => r.DIVISION_CODE)
             .ThenBy(r => r.RESOURCE_CODE)
             .Select(r => new Resource()
             {
                 Id = r.ID,
                 PlantCode = r.PLANT_CODE,
                 ResourceCode = r.RESOURCE_CODE,
                 ResourceName = r.RESOURCE_NAME,
                 DivisionCode = r.DIVISION_CODE ?? r.RESOURCE_CODE,
                 ResourceType = r.RESOURCE_TYPE,
                 InScope = r.IN_SCOPE,
                 Quantity = r.QUANTITY,
                 CapaFactor = r.CAPA_FACTOR,
                 IsBreakable = r.IS_BREAKABLE,
                 WorkBreakType = r.WORK_BREAK_TYPE ?? string.Empty,
                 ForbidBreakType = r.FORBID_BREAK_TYPE ?? string.Empty,
                 IsVisible = r.DISPLAY_ORDER >= 0,
                 IsAccessible = true,
                 DisplayOrder = r.DISPLAY_ORDER,
                 ResourceModel = r.RESOURCE_MODEL,
                 Status = r.STATUS,
                 Display = r.DISPLAY,
                 EffectiveDate = r.EFFECTIVE_DATE,
                 Segment = segment ?? "",
                 NoAutoPlan = !r.NO_AUTO_PLAN,
                 NoAutoPlanDisplay = !r.NO_AUTO_PLAN ? "O" : "X",
                 ResAttr01 = r.RES_ATTR01,
                 ResAttr02 = r.RES_ATTR02,
                 ResAttr03 = r.RES_ATTR03,
                 ResAttr04 = r.RES_ATTR04,
                 ResAttr05 = r.RES_ATTR05,
                 ResAttr06 = r.RES_ATTR06,
                 ResAttr07 = r.RES_ATTR07,
                 ResAttr08 = r.RES_ATTR08,
                 ResAttr09 = r.RES_ATTR09,
                 ResAttr10 = r.RES_ATTR10
             });

                        // Captured before ToList so a failure during execution can be logged with
                        // its SQL.
                        query = rs.ToQueryString();
                        result = rs.ToList();

                        return result;
                    }
                    catch (Exception ex)
                    {
                        ErrorLoadLog(ex, query);
                    }
                }

                // Reached only after a logged failure, returning the empty list created up front.
                return result;
            }
        }

        /// <summary>
        /// Async twin of LoadResources with the same filter, order and projection. The scope and
        /// context are created inside Task.Run and the rows are read with ToListAsync. A failure is
        /// logged and the empty list is returned.
        /// </summary>
        public virtual async Task<List<Resource>> LoadResourcesAsync(string scenarioName, string scenarioVersion, string segment)
        {
            return await Task.Run(async () => {
                List<Resource> result = new List<Resource>();
                using (GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                    {
                        try
                        {
                            var rs = context.spp_resource
                 .Where(r => r.SCENARIO_NAME == scenarioName && r.SCENARIO_VERSION == scenarioVersion)
                 .OrderBy(r => r.DISPLAY_ORDER)
                 .ThenBy(r => r.DIVISION_CODE)
                 .ThenBy(r => r.RESOURCE_CODE)
                 .Select(r => new Resource()
                 {
                     Id = r.ID,
                     PlantCode = r.PLANT_CODE,
                     ResourceCode = r.RESOURCE_CODE,
                     ResourceName = r.RESOURCE_NAME,
                     DivisionCode = r.DIVISION_CODE ?? r.RESOURCE_CODE,
                     ResourceType = r.RESOURCE_TYPE,
                     InScope = r.IN_SCOPE,
                     Quantity = r.QUANTITY,
                     CapaFactor = r.CAPA_FACTOR,
                     IsBreakable = r.IS_BREAKABLE,
                     WorkBreakType = r.WORK_BREAK_TYPE ?? string.Empty,
                     ForbidBreakType = r.FORBID_BREAK_TYPE ?? string.Empty,
                     IsVisible = r.DISPLAY_ORDER >= 0,
                     IsAccessible = true,
                     DisplayOrder = r.DISPLAY_ORDER,
                     ResourceModel = r.RESOURCE_MODEL,
                     Status = r.STATUS,
                     Display = r.DISPLAY,
                     EffectiveDate = r.EFFECTIVE_DATE,
                     Segment = segment ?? "",
                     NoAutoPlan = !r.NO_AUTO_PLAN,
                     NoAutoPlanDisplay = !r.NO_AUTO_PLAN ? "O" : "X",
                     ResAttr01 = r.RES_ATTR01,
                     ResAttr02 = r.RES_ATTR02,
                     ResAttr03 = r.RES_ATTR03,
                     ResAttr04 = r.RES_ATTR04,
                     ResAttr05 = r.RES_ATTR05,
                     ResAttr06 = r.RES_ATTR06,
                     ResAttr07 = r.RES_ATTR07,
                     ResAttr08 = r.RES_ATTR08,
                     ResAttr09 = r.RES_ATTR09,
                     ResAttr10 = r.RES_ATTR10
                 });

                            query = rs.ToQueryString();
                            result = await rs.ToListAsync();

                            return result;
                        }
                        catch (Exception ex)
                        {
                            ErrorLoadLog(ex, query);
                        }
                    }

                    return result;
                }
            });
        }

        /// <summary>
        /// Loads the resource rows of one segment, with no scenario filter. On failure the
        /// exception goes to ReportLoadLog under the method name, with an empty string in place of
        /// SQL, and an empty list is returned.
        /// </summary>
        public virtual List<SPS_RESOURCE> LoadSpsResources(string segment)
        {
            using (GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                {
                    try
                    {
                        var rs = context.sps_resource.Where(sr => sr.SEGMENT == segment);
                        query = rs.ToQueryString();
                        return rs.ToList();
                    }
                    catch (Exception ex)
                    {
                        ReportLoadLog(ex, string.Empty, "LoadSpsResources");
                    }
                }
            }

            return new List<SPS_RESOURCE>();
        }

        /// <summary>
        /// Async twin of LoadSpsResources, run inside Task.Run and logging failures under its own
        /// method name.
        /// </summary>
        public virtual async Task<List<SPS_RESOURCE>> LoadSpsResourcesAsync(string segment)
        {
            return await Task.Run(async () => {
                using (GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                    {
                        try
                        {
                            var rs = context.sps_resource.Where(sr => sr.SEGMENT == segment);
                            query = rs.ToQueryString();
                            return await rs.ToListAsync();
                        }
                        catch (Exception ex)
                        {
                            ReportLoadLog(ex, string.Empty, "LoadSpsResourcesAsync");
                        }
                    }
                }

                return new List<SPS_RESOURCE>();
            });
        }

        #endregion

        #region TaskRelations
        /// <summary>
        /// Loads every task relation row of the scenario with no ordering, so row order follows the
        /// database. On failure it logs and returns an empty list.
        /// </summary>
        public virtual List<SPP_TASK_RELATION> LoadTaskRelations(string scenarioName, string scenarioVersion)
        {
            List<SPP_TASK_RELATION> result = new List<SPP_TASK_RELATION>();
            using (GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                {
                    try
                    {
                        var relations = context.spp_task_relation
                                .Where(tr => tr.SCENARIO_NAME == scenarioName && tr.SCENARIO_VERSION == scenarioVersion);
                        query = relations.ToQueryString();
                        result = relations.ToList();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        ErrorLoadLog(ex, query);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Async twin of LoadTaskRelations, with scope, context and query created inside Task.Run.
        /// </summary>
        public virtual async Task<List<SPP_TASK_RELATION>> LoadTaskRelationsAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () => {
                List<SPP_TASK_RELATION> result = new List<SPP_TASK_RELATION>();
                using (GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                    {
                        try
                        {
                            var relations = context.spp_task_relation
                                .Where(tr => tr.SCENARIO_NAME == scenarioName && tr.SCENARIO_VERSION == scenarioVersion);
                            query = relations.ToQueryString();
                            result = await relations.ToListAsync();
                            return result;
                        }
                        catch (Exception ex)
                        {
                            ErrorLoadLog(ex, query);
                        }
                    }
                }

                return result;
            });
        }
        #endregion

        /// <summary>
        /// Loads the scenario's resource break rows, passing failures to ReportLoadLog with the
        /// captured SQL and returning an empty list.
        /// </summary>
        public virtual List<SPP_RESOURCE_BREAK> LoadResourceBreaks(string scenarioName, string scenarioVersion)
        {
            List<SPP_RESOURCE_BREAK> result = new List<SPP_RESOURCE_BREAK>();
            using (GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                {
                    try
                    {
                        var breaks = context.spp_resource_break
                                .Where(rb => rb.SCENARIO_NAME == scenarioName && rb.SCENARIO_VERSION == scenarioVersion);
                        query = breaks.ToQueryString();
                        result = breaks.ToList();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        ReportLoadLog(ex, query);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Async twin of LoadResourceBreaks, awaiting ToListAsync inside Task.Run.
        /// </summary>
        public virtual async Task<List<SPP_RESOURCE_BREAK>> LoadResourceBreaksAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () => {
                List<SPP_RESOURCE_BREAK> result = new List<SPP_RESOURCE_BREAK>();
                using (GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                    {
                        try
                        {
                            var breaks = context.spp_resource_break
                                .Where(rb => rb.SCENARIO_NAME == scenarioName && rb.SCENARIO_VERSION == scenarioVersion);
                            query = breaks.ToQueryString();
                            result = await breaks.ToListAsync();
                            return result;
                        }
                        catch (Exception ex)
                        {
                            ReportLoadLog(ex, query);
                        }
                    }
                }

                return result;
            });
        }

        /// <summary>
        /// Loads the scenario's setup time rows the same way, reporting failures through
        /// ReportLoadLog with the captured SQL and returning an empty list.
        /// </summary>
        public virtual List<SPP_SETUP_TIME> LoadSetupTimes(string scenarioName, string scenarioVersion)
        {
            List<SPP_SETUP_TIME> result = new List<SPP_SETUP_TIME>();
            using (GetTransactionScope())
            {
                string query = string.Empty;
                using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                {
                    try
                    {
                        var breaks = context.spp_setup_time
                                .Where(t => t.SCENARIO_NAME == scenarioName && t.SCENARIO_VERSION == scenarioVersion);
                        query = breaks.ToQueryString();
                        result = breaks.ToList();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        ReportLoadLog(ex, query);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Async twin of LoadSetupTimes; it creates its own scope and context inside Task.Run.
        /// </summary>
        public virtual async Task<List<SPP_SETUP_TIME>> LoadSetupTimesAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () => {
                List<SPP_SETUP_TIME> result = new List<SPP_SETUP_TIME>();
                using (GetTransactionScope())
                {
                    string query = string.Empty;
                    using (var context = Convert.ChangeType(CreateInstance(), DbType) as SyncPlanContext)
                    {
                        try
                        {
                            var breaks = context.spp_setup_time
                                .Where(t => t.SCENARIO_NAME == scenarioName && t.SCENARIO_VERSION == scenarioVersion);
                            query = breaks.ToQueryString();
                            result = await breaks.ToListAsync();
                            return result;
                        }
                        catch (Exception ex)
                        {
                            ReportLoadLog(ex, query);
                        }
                    }
                }

                // Reached only after a logged failure, returning the empty list.
                return result;
            });
        }
    }
}
