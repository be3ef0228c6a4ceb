/*
 * Part of DatabaseProxy that turns human-resource, work-calendar and break-calendar entities into
 * EF Core rows, and runs scenario loads and raw SQL. The sync methods work on syncArgs.Context,
 * only tracking adds, updates and deletes without saving, and do nothing when Context is null.
 * Work calendars delete removed rows by Id first, then upsert the rest on a preset, plant,
 * division, resource, date and segment key. Break calendars update a row with the exact start
 * time, else merge overlapping rows into one, else add a new row. ExecuteSql and the load methods
 * open and dispose their own context and log failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using SyncPlanLite.entity;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using Microsoft.EntityFrameworkCore;
using Pomelo.EntityFrameworkCore.MySql;
using Microsoft.EntityFrameworkCore.Migrations;
using System.Threading.Tasks;
using System.Transactions;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// Builds one capacity-plan row per distinct plant, division, skill and start time, but
        /// adds nothing to the context, so the caller must add the returned list. An empty input
        /// gives an empty list. Duplicates keep the first occurrence in input order.
        /// </summary>
        private List<SPP_HUMAN_CAPA_PLAN> BuildSppHumanCapaPlanEntities(ProxySyncArgs syncArgs, List<entity.HumanResource> humanResources)
        {
            // 중복 인력 제거
            List<entity.HumanResource> list = humanResources
                .GroupBy(i => new { i.PlantCode, i.DivisionCode, i.SkillCode, i.StartTime })
                .Select(i => i.First())
                .ToList();

            // Each plant, division and skill group is sorted by start time so that the neighbour at
            // i + 1 is the next period. OrderBy is stable, so rows with equal times keep their input
            // order.
            Dictionary<(string PlantCode, string DivisionCode, string SkillCode), List<entity.HumanResource>> resourceMap = list
                .GroupBy(i => (i.PlantCode, i.DivisionCode, i.SkillCode))
                .ToDictionary(g => g.Key, g => g.OrderBy(i => i.StartTime).ToList());

            // Sized to the deduplicated count because each remaining row yields exactly one
            // entity.
            List<SPP_HUMAN_CAPA_PLAN> entities = new List<SPP_HUMAN_CAPA_PLAN>(list.Count);
            // One timestamp is taken for the whole batch, so every row built in a call shares the
            // same CREATED_AT.
            DateTime utcNow = DateTime.UtcNow;

            foreach (KeyValuePair<(string PlantCode, string DivisionCode, string SkillCode), List<entity.HumanResource>> kvp in resourceMap)
            {
                List<entity.HumanResource> casted = kvp.Value;
                // casted is already sorted by start time, so index order is period order within
                // the group.
                for (int i = 0; i < casted.Count; i++)
                {
                    entity.HumanResource element = casted[i];
                    // Each plan runs until the next start time in the same plant, division and
                    // skill group, and the last one runs to the scenario end. For example, starts at
                    // 08:00 and 14:00 with a scenario end of 23:59 give 08:00–14:00 and
                    // 14:00–23:59.
                    DateTime endTime = (i + 1 < casted.Count)
                        ? casted[i + 1].StartTime
                        : syncArgs.ScenarioEndTime;

                    // End times are picked from the unconverted neighbour start times and only
                    // then converted. With TimeConvert null, both times are stored as given.
                    entities.Add(new SPP_HUMAN_CAPA_PLAN
                    {
                        SCENARIO_NAME = syncArgs.ScenarioName,
                        SCENARIO_VERSION = syncArgs.ScenarioVersion,
                        PLANT_CODE = element.PlantCode,
                        DIVISION_CODE = element.DivisionCode,
                        SKILL_CODE = element.SkillCode,
                        START_TIME = TimeConvert?.ToUtcDateTime(element.StartTime) ?? element.StartTime,
                        END_TIME = TimeConvert?.ToUtcDateTime(endTime) ?? endTime,
                        CAPA_TIME = 1440m,
                        USE_TIME = 0m,
                        HUMAN_COUNT = element.Quantity,
                        USE_COUNT = element.ManCnt,
                        PLAN_QUANTITY = 0m,
                        OPP_QUANTITY = 0m,
                        CREATOR = syncArgs.UserId,
                        CREATED_AT = utcNow
                    });
                }
            }

            // Rows come out grouped by plant, division and skill, not in input order.
            return entities;
        }

        /// <summary>
        /// Yields the same rows as BuildSppHumanCapaPlanEntities but adds them straight to Context.
        /// Each end time comes from a scan of the full deduplicated list, not from a sorted group.
        /// Each row gets its own DateTime.UtcNow.
        /// </summary>
        [Obsolete("BuildSppHumanCapaPlanEntities로 대체됨")]
        public virtual void AddSppHumanCapaPlan(ProxySyncArgs syncArgs, List<entity.HumanResource> humanResources)
        {
            if (syncArgs.Context == null)
            {
                return;
            }
            // The anonymous-type key compares by value, so rows with equal plant, division, skill
            // and start time collapse to the first one.
            humanResources = humanResources.GroupBy(i => new
            {
                PlantCode = i.PlantCode,
                DivisionCode = i.DivisionCode,
                SkillCode = i.SkillCode,
                StartTime = i.StartTime
            }).Select(i => i.First()).ToList();

            foreach (var element in humanResources)
            {
                // The smallest strictly later start in the same group becomes the end. For
                // example, starts 08:00, 14:00 and 20:00 give 08:00–14:00, 14:00–20:00 and 20:00
                // to ScenarioEndTime.
                var endTime = humanResources
                    .Where(i => i.PlantCode == element.PlantCode &&
                                i.DivisionCode == element.DivisionCode &&
                                i.SkillCode == element.SkillCode &&
                                i.StartTime > element.StartTime)
                    .OrderBy(i => i.StartTime)
                    .FirstOrDefault()?.StartTime
                    ?? syncArgs.ScenarioEndTime;

                SPP_HUMAN_CAPA_PLAN entity = new SPP_HUMAN_CAPA_PLAN
                {
                    SCENARIO_NAME = syncArgs.ScenarioName,
                    SCENARIO_VERSION = syncArgs.ScenarioVersion,
                    PLANT_CODE = element.PlantCode,
                    DIVISION_CODE = element.DivisionCode,
                    SKILL_CODE = element.SkillCode,
                    START_TIME = TimeConvert?.ToUtcDateTime(element.StartTime) ?? element.StartTime,
                    END_TIME = TimeConvert?.ToUtcDateTime(endTime) ?? endTime,
                    CAPA_TIME = 1440,
                    USE_TIME = 0,
                    HUMAN_COUNT = element.Quantity,
                    USE_COUNT = element.ManCnt,
                    PLAN_QUANTITY = 0,
                    OPP_QUANTITY = 0,
                    CREATOR = syncArgs.UserId,
                    CREATED_AT = DateTime.UtcNow
                };

                // Only tracked here; the rows reach the database when the caller saves the
                // context.
                syncArgs.Context.spp_human_capa_plan.Add(entity);
            }
        }

        public virtual void SyncSpsWorkCalendar(ProxySyncArgs syncArgs, List<entity.WorkCalendar> workCalendars)
        {
            if (syncArgs.Context == null)
            {
                return;
            }
            // Every row this method creates or updates is stamped with this source id.
            string sourceId = "APS";
            // remove 타겟 레코드 먼저 삭제
            var removedWorkCalendars =
                workCalendars
                    .Where(c => c.Removed)
                    .ToList();
            // Removed rows are marked for deletion before the upsert loop, and the loop below only
            // handles rows that are not removed.
            RemoveSpsWorkCalendars(syncArgs, removedWorkCalendars);

            // 작업가능시간 수신
            foreach (entity.WorkCalendar data in workCalendars.Where(c => !c.Removed))
            {
                // A row with all five text fields empty is skipped. WorkDate and Segment are not
                // checked, so a row with only those set is also skipped.
                if (string.IsNullOrEmpty(data.PresetName) &&
                    string.IsNullOrEmpty(data.PlantCode) &&
                    string.IsNullOrEmpty(data.DivisionCode) &&
                    string.IsNullOrEmpty(data.ResourceCode) &&
                    string.IsNullOrEmpty(data.DailyWorkPattern))
                    continue;

                // The element is built before the lookup so that its date-only WORK_DATE is the
                // key. A WorkDate carrying 09:30 matches a stored row at midnight of that day.
                SPS_WORK_CALENDAR element = new SPS_WORK_CALENDAR
                {
                    SOURCE_ID = sourceId,
                    PRESET_NAME = data.PresetName,
                    PLANT_CODE = data.PlantCode,
                    DIVISION_CODE = data.DivisionCode,
                    RESOURCE_CODE = data.ResourceCode,
                    WORK_DATE = data.WorkDate?.Date, // 시간정보인경우 제외해서 날짜로만 처리되도록
                    SEGMENT = data.Segment,
                    DAILY_WORK_PATTERN = data.DailyWorkPattern,
                    RESOURCE_QUANTITY = data.ResourceQuantity,
                    CAPA_FACTOR = data.CapaFactor,
                };

                // This stays an IQueryable, so Any, Skip and First below each send their own query
                // to the database. A row added earlier in this same call is not in the database
                // yet, so it is not matched.
                IQueryable<SPS_WORK_CALENDAR> oldCalendars = syncArgs.Context.sps_work_calendar
                    .Where(c =>
                        c.PRESET_NAME == element.PRESET_NAME &&
                        c.PLANT_CODE == element.PLANT_CODE &&
                        c.DIVISION_CODE == element.DIVISION_CODE &&
                        c.RESOURCE_CODE == element.RESOURCE_CODE &&
                        c.WORK_DATE == element.WORK_DATE &&
                        c.SEGMENT == element.SEGMENT);
                // Rows found under the key are collapsed into one, and a new row is added only
                // when none exist.
                if (oldCalendars.Any())
                {
                    // No ordering is applied, so which stored row survives as "first" is whatever
                    // order the database returns.
                    List<SPS_WORK_CALENDAR> duplicatedRecords = oldCalendars.Skip(1).ToList();
                    foreach (SPS_WORK_CALENDAR record in duplicatedRecords)
                    {
                        syncArgs.Context.sps_work_calendar.Remove(record);
                    }
                    SPS_WORK_CALENDAR single = oldCalendars.First();
                    single.SOURCE_ID = sourceId; // 240816 - 원본 ID 갱신
                    // Only the work pattern and audit fields change on an existing row.
                    // RESOURCE_QUANTITY and CAPA_FACTOR from the input are not copied onto it.
                    single.DAILY_WORK_PATTERN = element.DAILY_WORK_PATTERN;
                    single.UPDATER = syncArgs.UserId;
                    single.UPDATED_AT = DateTime.UtcNow;
                }
                else
                {
                    // Creator fields are set only on new rows, while updated rows get the updater
                    // fields instead.
                    element.CREATOR = syncArgs.UserId;
                    element.CREATED_AT = DateTime.UtcNow;
                    syncArgs.Context.sps_work_calendar.Add(element);
                }
            }
        }

        /// <summary>
        /// 배제스케줄 삭제(Removed=true) 처리.
        /// </summary>
        protected virtual void RemoveSpsWorkCalendars(ProxySyncArgs syncArgs, List<entity.WorkCalendar> workCalendars)
        {
            // Uses the caller's shared context, so the deletes are saved along with the rest of
            // the sync.
            SyncPlanContext context = syncArgs.Context;
            if (context == null)
            {
                return;
            }
            foreach (entity.WorkCalendar calendar in workCalendars)
            {
                // Find looks up the entity by the primary-key value in calendar.Id, checking
                // tracked entities before the database. An Id with no row is skipped silently.
                SPS_WORK_CALENDAR element = context.sps_work_calendar.Find(calendar.Id);
                if (element != null)
                {
                    // Marking the entry Deleted removes the row on the next SaveChanges.
                    context.Entry(element).State = EntityState.Deleted;
                }
            }
        }

        /// <summary>
        /// Converts both ends with TimeConvert, and when TimeConvert is null the inputs come back
        /// unchanged. Both break-calendar syncs use it so their lookups compare against the stored
        /// UTC values.
        /// </summary>
        public (DateTime StartTime, DateTime EndTime) ToUtcRange(DateTime startTime, DateTime endTime)
        {
            return (TimeConvert?.ToUtcDateTime(startTime) ?? startTime, TimeConvert?.ToUtcDateTime(endTime) ?? endTime);
        }

        public virtual void SyncSpsBreakCalendar(ProxySyncArgs syncArgs, List<entity.BreakCalendar> breakCalendars)
        {
            SyncPlanContext context = syncArgs.Context;
            if (context == null)
            {
                return;
            }
            // Only rows carrying this source id are matched, so break rows from other sources are
            // never updated or removed here.
            string sourceId = "APS";
            foreach (entity.BreakCalendar breakCalendar in breakCalendars)
            {
                // A break missing either its start or its end time is skipped without any log.
                if (breakCalendar.StartTime.HasValue)
                {
                    if (breakCalendar.EndTime.HasValue)
                    {
                        var utc = ToUtcRange(breakCalendar.StartTime.Value, breakCalendar.EndTime.Value);
                        DateTime startTime = utc.StartTime;
                        DateTime endTime = utc.EndTime;
                        // The first lookup needs the exact converted start time together with
                        // source, plant, division, resource, segment and break type.
                        List<SPS_BREAK_CALENDAR> entity = context.sps_break_calendar
                            .Where(sbc => sbc.SOURCE_ID == sourceId &&
                                          sbc.PLANT_CODE == breakCalendar.PlantCode &&
                                          sbc.DIVISION_CODE == breakCalendar.DivisionCode &&
                                          sbc.RESOURCE_CODE == breakCalendar.ResourceCode &&
                                          sbc.SEGMENT == breakCalendar.Segment &&
                                          sbc.BREAK_TYPE == breakCalendar.BreakType &&
                                          sbc.START_TIME == startTime)
                            .ToList();
                        // Only END_TIME, DESCRIPTION and the updater fields change. Any further
                        // rows with the same start time are left in place.
                        if (entity.Any())
                        {
                            // 데이터가 존재하면 갱신
                            SPS_BREAK_CALENDAR single = entity.First();
                            single.END_TIME = endTime;
                            single.DESCRIPTION = breakCalendar.Description;
                            single.UPDATER = syncArgs.UserId;
                            single.UPDATED_AT = DateTime.UtcNow;
                        }
                        else
                        {
                            // The overlap test is inclusive at both ends, so a stored 10:00–11:00
                            // and an incoming 11:00–12:00 touch at 11:00 and count as overlapping.
                            List<SPS_BREAK_CALENDAR> breakCalendarList = context.sps_break_calendar
                            .Where(sbc => sbc.SOURCE_ID == sourceId &&
                                          sbc.PLANT_CODE == breakCalendar.PlantCode &&
                                          sbc.DIVISION_CODE == breakCalendar.DivisionCode &&
                                          sbc.RESOURCE_CODE == breakCalendar.ResourceCode &&
                                          sbc.SEGMENT == breakCalendar.Segment &&
                                          sbc.BREAK_TYPE == breakCalendar.BreakType &&
                                          (sbc.START_TIME <= endTime && sbc.END_TIME >= startTime))
                                    .ToList();

                            if (breakCalendarList.Any())
                            {
                                // 시작시간 종료시간 범위에 해당하는 데이터 갱신
                                SPS_BREAK_CALENDAR first = breakCalendarList.First();
                                // The surviving row takes the incoming range outright rather than
                                // a union. A stored 10:00–11:00 merged with an incoming
                                // 10:30–12:00 becomes 10:30–12:00.
                                first.START_TIME = startTime;
                                first.END_TIME = endTime;
                                first.DESCRIPTION = breakCalendar.Description;
                                first.UPDATER = syncArgs.UserId;
                                first.UPDATED_AT = DateTime.UtcNow;

                                // 나머지 레코드 제거
                                List<SPS_BREAK_CALENDAR> duplicatedRecords = breakCalendarList.Skip(1).ToList();
                                foreach (SPS_BREAK_CALENDAR record in duplicatedRecords)
                                {
                                    context.sps_break_calendar.Remove(record);
                                }
                            }
                            else
                            {
                                // 데이터가 없으면 신규 생성
                                context.sps_break_calendar.Add(SPS_BREAK_CALENDAR.Of(syncArgs, breakCalendar, TimeConvert, sourceId));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same three-step match as SyncSpsBreakCalendar, keyed by scenario name and
        /// version instead of source id. Segment is not part of either lookup here.
        /// </summary>
        public virtual void SyncSppBreakCalendar(ProxySyncArgs syncArgs, List<entity.BreakCalendar> breakCalendars)
        {
            SyncPlanContext context = syncArgs.Context;
            if (context == null)
            {
                return;
            }
            // Copied into locals so both query predicates compare against plain values.
            string scenarioName = syncArgs.ScenarioName;
            string scenarioVersion = syncArgs.ScenarioVersion;
            foreach (entity.BreakCalendar breakCalendar in breakCalendars)
            {
                if (breakCalendar.StartTime.HasValue)
                {
                    if (breakCalendar.EndTime.HasValue)
                    {
                        var utc = ToUtcRange(breakCalendar.StartTime.Value, breakCalendar.EndTime.Value);
                        DateTime startTime = utc.StartTime;
                        DateTime endTime = utc.EndTime;
                        List<SPP_BREAK_CALENDAR> entity = context.spp_break_calendar
                            .Where(sbc => sbc.SCENARIO_NAME == scenarioName &&
                                          sbc.SCENARIO_VERSION == scenarioVersion &&
                                          sbc.PLANT_CODE == breakCalendar.PlantCode &&
                                          sbc.DIVISION_CODE == breakCalendar.DivisionCode &&
                                          sbc.RESOURCE_CODE == breakCalendar.ResourceCode &&
                                          sbc.BREAK_TYPE == breakCalendar.BreakType &&
                                          sbc.START_TIME == startTime)
                            .ToList();
                        // If several rows share the start time, only the first is updated.
                        if (entity.Any())
                        {
                            // 데이터가 존재하면 갱신
                            SPP_BREAK_CALENDAR single = entity.First();
                            single.END_TIME = endTime;
                            single.DESCRIPTION = breakCalendar.Description;
                            single.UPDATER = syncArgs.UserId;
                            single.UPDATED_AT = DateTime.UtcNow;
                        }
                        else
                        {
                            List<SPP_BREAK_CALENDAR> breakCalendarList = context.spp_break_calendar
                                .Where(sbc => sbc.SCENARIO_NAME == scenarioName &&
                                              sbc.SCENARIO_VERSION == scenarioVersion &&
                                              sbc.PLANT_CODE == breakCalendar.PlantCode &&
                                              sbc.DIVISION_CODE == breakCalendar.DivisionCode &&
                                              sbc.RESOURCE_CODE == breakCalendar.ResourceCode &&
                                              sbc.BREAK_TYPE == breakCalendar.BreakType &&
                                              (sbc.START_TIME <= endTime && sbc.END_TIME >= startTime))
                                    .ToList();

                            // As in the SPS version, the first overlapping row takes the incoming
                            // range and the rest are removed.
                            if (breakCalendarList.Any())
                            {
                                // 시작시간 종료시간 범위에 해당하는 데이터 갱신
                                SPP_BREAK_CALENDAR first = breakCalendarList.First();
                                first.START_TIME = startTime;
                                first.END_TIME = endTime;
                                first.DESCRIPTION = breakCalendar.Description;
                                first.UPDATER = syncArgs.UserId;
                                first.UPDATED_AT = DateTime.UtcNow;

                                // 나머지 레코드 제거
                                List<SPP_BREAK_CALENDAR> duplicatedRecords = breakCalendarList.Skip(1).ToList();
                                foreach (SPP_BREAK_CALENDAR record in duplicatedRecords)
                                {
                                    context.spp_break_calendar.Remove(record);
                                }
                            }
                            else
                            {
                                // 데이터가 없으면 신규 생성
                                context.spp_break_calendar.Add(SPP_BREAK_CALENDAR.Of(syncArgs, breakCalendar, TimeConvert));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the SQL text on a fresh context that is disposed afterwards, so it does not join
        /// any sync context's pending changes. Returns false after logging on any failure inside
        /// the try.
        /// </summary>
        public virtual bool ExecuteSql(string sql)
        {
            // This context creation sits outside the try, so a failure here is thrown to the
            // caller instead of returning false.
            using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
            {
                try
                {
                    // The configured statement is the SQL text itself (its values already put in
                    // by the event action); passed as one parameter it ran as a string literal.
                    context.Database.ExecuteSqlRaw(sql);
                    return true;
                }
                catch (Exception e)
                {
                    // The SQL text itself is not logged, only the message and the exception.
                    _log.Error("Execute SQL 실행 실패");
                    _log.Error(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns true without loading anything.
        /// </summary>
        public bool Load()
        {
            return true;
        }

        /// <summary>
        /// Loads every operation task of one scenario name and version on its own short-lived
        /// context. On failure it logs and returns an empty list, so callers cannot tell an error
        /// from a scenario with no tasks.
        /// </summary>
        public virtual List<SPP_OPERATION_TASK> LoadOperationTasks(string scenarioName, string scenarioVersion)
        {
            List<SPP_OPERATION_TASK> results = new List<SPP_OPERATION_TASK>();

            // The scope never calls Complete; the block only reads, so disposing it discards
            // nothing.
            using (TransactionScope transactionScope = GetTransactionScope())
            {
                string query = string.Empty;
                using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                {
                    try
                    {
                        IQueryable<SPP_OPERATION_TASK> taskQuery = context.spp_operation_task
                            .Where(ot => ot.SCENARIO_NAME == scenarioName && ot.SCENARIO_VERSION == scenarioVersion );
                        // The SQL is rendered before the fetch so the log has the query text if
                        // ToList fails. If rendering itself throws, the log gets an empty query.
                        query = taskQuery.ToQueryString();
                        results = taskQuery.ToList();
                    }
                    catch (Exception e)
                    {
                        ErrorLoadLog(e, query);
                    }
                    // results is still the empty list created above when the fetch failed.
                    return results;
                }
            }
        }

        /// <summary>
        /// Async form of LoadOperationTasks that runs the whole scope and context on the thread
        /// pool through Task.Run, with the same empty-list result on failure.
        /// </summary>
        public virtual async Task<List<SPP_OPERATION_TASK>> LoadOperationTasksAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run(async () =>
            {
                using (TransactionScope transactionScope = GetTransactionScope())
                {
                    string query = string.Empty;
                    using (SyncPlanContext context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType))
                    {
                        try
                        {
                            IQueryable<SPP_OPERATION_TASK> taskQuery = context.spp_operation_task
                                .Where(ot => ot.SCENARIO_NAME == scenarioName && ot.SCENARIO_VERSION == scenarioVersion );
                            query = taskQuery.ToQueryString();
                            // Awaited inside the using blocks so the context is disposed only
                            // after the rows are read.
                            return await taskQuery.ToListAsync();
                        }
                        catch (Exception e)
                        {
                            // Logs the rendered SQL, or an empty string if the failure came before
                            // it was rendered.
                            ErrorLoadLog(e, query);
                            return new List<SPP_OPERATION_TASK>();
                        }
                    }
                }
            });
        }
    }
}
