/*
 * Creates database contexts of a configured type, checks login credentials against stored user
 * records, and writes an edited plan back to the database. Sync creates one context, puts it in
 * syncArgs.Context for every Sync, Add, Remove and Update helper to use, and runs them inside a
 * single transaction. When an audit table is involved, Sync also sets rev first, and all audit
 * rows written during that run share it. After the commit, the Refresh methods open their own
 * contexts to read back the IDs of the new schedule and task rows. UseConnection must run before
 * CreateInstance, because the connection values it sets are passed to the context constructor.
 */
using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Internal;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace SyncPlanLite.model
{
    [Serializable]
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// Holds the revision ID from AddRevinfo. Sync replaces it only when syncArgs reports an
        /// audit table, so otherwise it keeps the value from an earlier run.
        /// </summary>
        [JsonProperty]
        protected long rev;

        [JsonProperty]
        protected DbName DbName;

        /// <summary>
        /// When this is null, times are stored exactly as the activities hold them, with no
        /// conversion to UTC.
        /// </summary>
        [JsonProperty]
        public TimeConvert TimeConvert
        {
            get;
            protected set;
        }
        /// <summary>
        /// Builds a DbType instance by passing DbName, the connection string and the schema to its
        /// constructor. Callers convert the result to SyncPlanContext and use it as the database
        /// context.
        /// </summary>
        public object CreateInstance()
        {
            object instance = Activator.CreateInstance(DbType, DbName, ConnectionStrings, OracleSchema);
            return instance ?? new DatabaseProxy();
        }
        /// <summary>
        /// A null schema is stored as an empty string, so CreateInstance never passes null for it.
        /// </summary>
        public void UseConnection(DbName dbName, string connectionString, string oracleSchema)
        {
            DbName = dbName;
            ConnectionStrings = connectionString;
            OracleSchema = oracleSchema;
            if (OracleSchema == null)
            {
                OracleSchema = string.Empty;
            }
        }

        /// <summary>
        /// Resets _log to NLog's logger for the current class. Every logging call in this class
        /// goes through _log.
        /// </summary>
        public virtual void RecoverLogger()
        {
            _log = LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Checks run in a fixed order: unknown ID, then account state, then password. The first
        /// failing check decides the message code.
        /// </summary>
        public RequestArgs Login(string loginId, string password)
        {
            User user = LoadUser(loginId);
            if (user == null)
            {
                return new RequestArgs("UnregisteredId");
            }

            if (user.IsEnabled() == false)
            {
                // A status other than these three is not matched by any case, so that user goes on
                // to the password check.
                switch (user.Status)
                {
                    case "blocked": return new RequestArgs("BlockedUser");
                    case "disabled": return new RequestArgs("DisabledUser");
                    case "pending": return new RequestArgs("EmailNotConfirmed");
                }
            }

            if (MatchPassword(user, password) == false)
            {
                return new RequestArgs("PasswordNotMatch");
            }

            return new RequestArgs(user);
        }

        /// <summary>
        /// With no salt, the stored Password is compared directly with the supplied text. With a
        /// salt, the supplied text is hashed first and compared with the stored hash.
        /// </summary>
        protected static bool MatchPassword(User user, string password)
        {
            if (string.IsNullOrEmpty(user.Salt))
            {
                return FixedTimeEquals(user.Password, password);
            }

            string hashedPassword = HashPBKDF2(password, user.Salt);
            return FixedTimeEquals(user.Password, hashedPassword);
        }

        /// <summary>
        /// If either value is null, the result is true only when both are null. Otherwise the UTF-8
        /// bytes are compared, and strings of different lengths give false.
        /// </summary>
        private static bool FixedTimeEquals(string? expected, string? actual)
        {
            if (expected == null || actual == null)
            {
                return expected == actual;
            }

            return CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(expected), Encoding.UTF8.GetBytes(actual));
        }

        /// <summary>
        /// Derives 32 bytes using 10000 iterations of PBKDF2 with SHA1. BitConverter writes them as
        /// 32 hex pairs joined by dashes (95 characters), and removing the dashes leaves 64
        /// uppercase hex characters, which is the form a stored Password must have to match.
        /// </summary>
        protected static string HashPBKDF2(string password, string salt)
        {
            using var pbkdf2 = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt), 10000, HashAlgorithmName.SHA1);
            return BitConverter.ToString(pbkdf2.GetBytes(32)).Replace("-", string.Empty);
        }

        public bool Sync()
        {
            return true;
        }

        /// <summary>
        /// If any step throws before CommitAsync, the transaction is disposed without a commit and
        /// none of the run's changes are kept. The Refresh calls run only after a successful
        /// commit.
        /// </summary>
        public async Task<bool> Sync(ProxySyncArgs syncArgs,
            List<Activity> activities,
            List<InventoryTrend> inventoryTrends,
            List<Parameter> parameters,
            List<Resource> resources,
            List<WorkCalendar> workCalendars,
            List<BreakCalendar> breakCalendars,
            SystemConfiguration systemConfig)
        {
            // Column checking is tracked per connection string, so CheckOptionalColumns runs only
            // when this connection string has not been checked yet.
            if (SyncPlanContext.IsOptionalColumnsChecked(ConnectionStrings) == false)
            {
                CheckOptionalColumns();
            }

            using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            // Every helper below reads the context from syncArgs, and each one returns early if it
            // is null. This assignment must come before any of them run.
            syncArgs.Context = context;
            await using var transaction = await context.Database.BeginTransactionAsync().ConfigureAwait(continueOnCapturedContext: true);
            if (syncArgs.AnyAuditTable())
            {
                // The revision row is added first so that its value is already in rev when the
                // audit rows are built.
                rev = AddRevinfo(context, DateTimeOffset.Now.ToUnixTimeMilliseconds());
            }
            // Activities are synced first. AddActivities may call SaveChanges inside the open
            // transaction, which also writes any changes tracked up to that point, such as the
            // removals.
            SyncActivities(syncArgs, activities);
            SyncResources(syncArgs, resources, systemConfig.NoAutoPlan);
            if (inventoryTrends != null && inventoryTrends.Count > 0)
            {
                SyncInventoryTrend(syncArgs, inventoryTrends);
            }
            SyncMfgOrders(syncArgs, activities);
            SyncParameters(syncArgs, parameters);
            SyncResourceBreak(syncArgs, resources);
            SyncSpsWorkCalendar(syncArgs, workCalendars);
            SyncSpsBreakCalendar(syncArgs, breakCalendars);
            SyncSppBreakCalendar(syncArgs, breakCalendars);
            // SaveChanges sends the remaining tracked changes. The commit then makes all of them
            // permanent together.
            await context.SaveChangesAsync().ConfigureAwait(continueOnCapturedContext: true);
            await transaction.CommitAsync().ConfigureAwait(continueOnCapturedContext: true);

            // Only new rows need their IDs read back. An activity that was added and then removed
            // never got a row, so it is filtered out here.
            var addedTasks = activities
                .Where(act => act.TaskAdded && !act.Removed);
            var addedOperationSchedules = activities
                .Where(act => act.Added && !act.Removed);
            RefreshOperationTaskIds(syncArgs.ScenarioName, syncArgs.ScenarioVersion, addedTasks);
            RefreshOperationScheduleIds(syncArgs.ScenarioName, syncArgs.ScenarioVersion, addedOperationSchedules);
            return true;
        }

        /// <summary>
        /// Activities are split into three sets, applied in order as removals, then additions, then
        /// updates. For example, an activity with Added and Removed both set belongs to none of the
        /// sets and writes nothing. An activity with TaskAdded and Updated, but not Added, is in
        /// both the add and update sets.
        /// </summary>
        public virtual void SyncActivities(ProxySyncArgs syncArgs, List<Activity> activities)
        {
            _log.Debug("SyncActivities start");
            var removeActivities = activities.Where(act => !act.Added && !act.TaskAdded && (act.Removed || act.TaskRemoved));
            RemoveActivities(syncArgs, removeActivities);

            var addActivities = activities.Where(act => (act.Added || act.TaskAdded) && !act.Removed);
            AddActivities(syncArgs, addActivities);

            var updateActivities = activities.Where(act => act.Updated && !act.Added && !act.Removed);
            UpdateActivities(syncArgs, updateActivities);

            _log.Debug("SyncActivities end");
        }

        protected void RemoveActivities(ProxySyncArgs syncArgs, IEnumerable<Activity> removeActivities)
        {
            var context = syncArgs.Context;
            if (context == null) return;
            var removeList = removeActivities.ToList();
            if (removeList.Count == 0) return;
            // Schedules are deleted only for Removed activities, and tasks only for TaskRemoved
            // ones. Each set is loaded in one query instead of one lookup per activity.
            var scheduleIds = removeList.Where(a => a.Removed).Select(a => a.ScheduleId).ToHashSet();
            var taskIds = removeList.Where(a => a.TaskRemoved).Select(a => a.TaskId).ToHashSet();

            // OperationSchedule 일괄 로드
            var schedulesDict = context.spp_operation_schedule
                .Where(os => scheduleIds.Contains(os.ID))
                .ToDictionary(os => os.ID);

            // OperationTask 일괄 로드
            var tasksDict = context.spp_operation_task
                .Where(ot => taskIds.Contains(ot.ID))
                .ToDictionary(ot => ot.ID);

            foreach (var activity in removeList)
            {
                // An ID that is not found in the database is skipped without logging.
                if (activity.Removed && schedulesDict.TryGetValue(activity.ScheduleId, out var existing))
                {
                    _log.Debug("RemoveActivity Start ID = {0}, MoCode = {1}, SeqNo = {2}, ItemId = {3}," + " OperationCode = {4}, ResourceCode = {5}, StartTime = {6}",
                        activity.Id, activity.MoCode, activity.SeqNo, activity.ItemId,
                        activity.OperationCode, activity.ResourceCode, activity.StartTime);

                    context.Entry(existing).State = EntityState.Deleted;
                    if (syncArgs.ContainsAuditTable(nameof(SPP_OPERATION_SCHEDULE)))
                    {
                        // The audit row is built from the stored entity before SaveChanges deletes
                        // the row.
                        var audit = SPP_OPERATION_SCHEDULE_AUD.Del(rev, existing, syncArgs);
                        context.spp_operation_schedule_aud.Add(audit);
                    }

                    AddSptOperationSchedule(syncArgs, activity, "D", "USER", "UI");
                }

                if (activity.TaskRemoved && tasksDict.TryGetValue(activity.TaskId, out var existingTask))
                {
                    context.Entry(existingTask).State = EntityState.Deleted;
                    _log.Debug("RemoveOperationTask finish for TaskId = {0}", activity.TaskId);
                }
            }
        }

        /// <summary>
        /// Marked obsolete. It performs the same per-activity steps as RemoveActivities but uses a
        /// separate Find for each activity.
        /// </summary>
        [Obsolete("RemoveActivities에서 일괄 처리로 대체됨")]
        protected void RemoveOperationSchedule(ProxySyncArgs syncArgs, Activity activity)
        {
            var context = syncArgs.Context;
            if (context == null) return;
            var existing = context.spp_operation_schedule.Find(activity.ScheduleId);
            if (existing == null) return;

            _log.Debug("RemoveActivity Start ID = {0}, MoCode = {1}, SeqNo = {2}, ItemId = {3}," + " OperationCode = {4}, ResourceCode = {5}, StartTime = {6}",
                activity.Id,
                activity.MoCode,
                activity.SeqNo,
                activity.ItemId,
                activity.OperationCode,
                activity.ResourceCode,
                activity.StartTime);
            context.Entry(existing).State = EntityState.Deleted;
            if (syncArgs.ContainsAuditTable(nameof(SPP_OPERATION_SCHEDULE)))
            {
                var audit = SPP_OPERATION_SCHEDULE_AUD.Del(rev, existing, syncArgs);
                context.spp_operation_schedule_aud.Add(audit);
            }

            AddSptOperationSchedule(syncArgs, activity, "D", "USER", "UI");
            _log.Debug("RemoveOperationSchedule finish");
        }

        [Obsolete("RemoveActivities에서 일괄 처리로 대체됨")]
        protected void RemoveOperationTask(ProxySyncArgs syncArgs, Activity activity)
        {
            var context = syncArgs.Context;
            if (context == null) return;
            var existing = context.spp_operation_task.Find(activity.TaskId);
            if (existing == null) return;
            context.Entry(existing).State = EntityState.Deleted;
            _log.Debug("RemoveOperationTask finish");
        }

        /// <summary>
        /// An activity can add a schedule, a task, or both, depending on its Added and TaskAdded
        /// flags.
        /// </summary>
        protected void AddActivities(ProxySyncArgs syncArgs, IEnumerable<Activity> addActivities)
        {
            var context = syncArgs.Context;
            if (context == null) return;

            var scheduleAuditDataList = new List<(SPP_OPERATION_SCHEDULE Schedule, Activity Activity)>();

            foreach (var activity in addActivities)
            {
                if (activity.Added)
                {
                    var scheduled = SPP_OPERATION_SCHEDULE.Of(syncArgs, activity, TimeConvert);
                    context.spp_operation_schedule.Add(scheduled);
                    scheduleAuditDataList.Add((scheduled, activity));
                    AddSptOperationSchedule(syncArgs, activity, "C", "USER", "UI");
                }
                if (activity.TaskAdded)
                {
                    AddOperationTask(syncArgs, activity);
                }
            }

            // OperationSchedule audit만 처리 (OperationTask는 audit 테이블 없음)
            if (syncArgs.ContainsAuditTable(nameof(SPP_OPERATION_SCHEDULE)) && scheduleAuditDataList.Count > 0)
            {
                // The audit rows need schedule.ID, so the pending inserts are saved first. This
                // save happens inside Sync's transaction and becomes permanent only at its commit.
                context.SaveChanges();
                foreach (var (schedule, activity) in scheduleAuditDataList)
                {
                    var audit = SPP_OPERATION_SCHEDULE_AUD.Add(syncArgs, rev, schedule.ID, activity, TimeConvert);
                    context.spp_operation_schedule_aud.Add(audit);
                }
            }

            _log.Debug("AddActivities finish");
        }

        [Obsolete("AddActivities에서 일괄 처리로 대체됨")]
        protected void AddOperationSchedule(ProxySyncArgs syncArgs, Activity activity)
        {
            var context = syncArgs.Context;
            if (context == null) return;

            var scheduled = SPP_OPERATION_SCHEDULE.Of(syncArgs, activity, TimeConvert);
            context.spp_operation_schedule.Add(scheduled);
            if (syncArgs.ContainsAuditTable(nameof(SPP_OPERATION_SCHEDULE)))
            {
                context.SaveChanges();
                var audit = SPP_OPERATION_SCHEDULE_AUD.Add(syncArgs, rev, scheduled.ID, activity, TimeConvert);
                context.spp_operation_schedule_aud.Add(audit);
            }

            AddSptOperationSchedule(syncArgs, activity, "C", "USER", "UI");
            _log.Debug("AddActivities finish");
        }

        /// <summary>
        /// The task entity is built before the null-context check, so SPP_OPERATION_TASK.Of runs
        /// even when the method then returns without adding it.
        /// </summary>
        protected void AddOperationTask(ProxySyncArgs syncArgs, Activity activity)
        {
            SPP_OPERATION_TASK task = SPP_OPERATION_TASK.Of(syncArgs, activity);
            if (syncArgs.Context == null) return;
            syncArgs.Context.spp_operation_task.Add(task);
            _log.Debug("taskAddActivities finish");
        }

        /// <summary>
        /// All schedules and tasks are loaded in two queries and looked up by ID. An activity is
        /// applied only if its schedule exists.
        /// </summary>
        protected virtual void UpdateActivities(ProxySyncArgs syncArgs, IEnumerable<Activity> updateActivities)
        {
            var context = syncArgs.Context;
            if (context == null) return;
            var updateList = updateActivities.ToList();
            if (updateList.Count == 0) return;

            // ScheduleId와 TaskId를 Dictionary로 일괄 로드
            var scheduleIds = updateList.Select(a => a.ScheduleId).ToHashSet();
            var taskIds = updateList.Select(a => a.TaskId).ToHashSet();

            var schedulesDict = context.spp_operation_schedule
                .Where(os => scheduleIds.Contains(os.ID))
                .ToDictionary(os => os.ID);

            var tasksDict = context.spp_operation_task
                .Where(ot => taskIds.Contains(ot.ID))
                .ToDictionary(ot => ot.ID);

            foreach (var activity in updateList)
            {
                // When the schedule is missing, the activity's task update and history row are
                // skipped too.
                if (schedulesDict.TryGetValue(activity.ScheduleId, out var found) == false) continue;

                if (syncArgs.ContainsAuditTable(nameof(SPP_OPERATION_SCHEDULE)))
                {
                    // Mod is called before UpdateFromActivity changes found, so it still receives
                    // the stored values.
                    var audit = SPP_OPERATION_SCHEDULE_AUD.Mod(syncArgs, rev, found, activity, TimeConvert);
                    context.spp_operation_schedule_aud.Add(audit);
                }

                _log.Debug("UpdateActivity Start ID = {0}, MoCode = {1}, SeqNo = {2}, ItemId = {3}," + " OperationCode = {4}, ResourceCode = {5}, StartTime = {6}",
                    activity.Id,
                    activity.MoCode,
                    activity.SeqNo,
                    activity.ItemId,
                    activity.OperationCode,
                    activity.ResourceCode,
                    activity.StartTime);
                found.UpdateFromActivity(activity, this.TimeConvert, syncArgs.UserId);

                // OperationTask 업데이트
                if (tasksDict.TryGetValue(activity.TaskId, out var taskFound))
                {
                    taskFound.UpdateFromActivity(activity, syncArgs.UserId);
                }
                AddSptOperationSchedule(syncArgs, activity, "U", "USER", "UI");
            }

            _log.Debug("update finish");
        }

        /// <summary>
        /// Writes a change-history row only for user-edited activities. A null changedBy,
        /// changedFrom or changeType is stored as an empty string.
        /// </summary>
        public virtual void AddSptOperationSchedule(ProxySyncArgs syncArgs, Activity activity,
            string changeType,
            string? changedBy = "USER",
            string? changedFrom = "UI")
        {
            var context = syncArgs.Context;
            if(context == null) return;  
            if(!activity.IsUserEdited) return;
            long operationScheduleId = activity.ScheduleId;
            // A newly added schedule has no stored ID at this point, so 0 is written in its place.
            if (activity.Added) operationScheduleId = 0;
            SPT_OPERATION_SCHEDULE spt_operation_schedule = new SPT_OPERATION_SCHEDULE
            {
                OPERATION_SCHEDULE_ID = operationScheduleId,
                CHANGED_BY = changedBy ?? string.Empty,
                CHANGED_FROM = changedFrom ?? string.Empty,
                CHANGE_TYPE = changeType ?? string.Empty,
                CHANGE_REASON = activity.EditedReason,
                USER_ID = syncArgs.UserId,
                CREATED_AT = activity.EditedAt,
            };
            context.spt_operation_schedule.Add(spt_operation_schedule);
            _log.Debug("AddSptOperationSchedule finish");
        }

        /// <summary>
        /// Only resources marked Updated are written. A resource ID with no matching row is
        /// skipped, but the sps_resource update below still runs for it.
        /// </summary>
        protected virtual void SyncResources(ProxySyncArgs syncArgs, List<Resource> resources, bool noAutoPlan)
        {
            var context = syncArgs.Context;
            if (context == null) return;
            foreach (Resource res in resources.Where(r => r.Updated))
            {
                SPP_RESOURCE? resource = context.spp_resource.Find(res.Id);
                if (resource != null)
                {
                    resource.QUANTITY = res.Quantity;
                    // The loaders set NoAutoPlan to the negation of NO_AUTO_PLAN, so negating it
                    // again restores the column value. For example, a column value of false loads
                    // as NoAutoPlan true, shown as "O", and is written back as false.
                    resource.NO_AUTO_PLAN = !res.NoAutoPlan;
                    resource.UPDATER = syncArgs.UserId;
                    resource.UPDATED_AT = DateTime.UtcNow;
                }

                // When this is on, the same flag also goes to every sps_resource row that matches
                // the resource on plant, code, effective date and segment.
                if (noAutoPlan)
                {
                    foreach (var r in context.sps_resource.Where(a =>
                        a.PLANT_CODE == res.PlantCode &&
                        a.RESOURCE_CODE == res.ResourceCode &&
                        a.EFFECTIVE_DATE == res.EffectiveDate &&
                        a.SEGMENT == res.Segment)) 
                    {
                        if (r != null)
                        {
                            r.NO_AUTO_PLAN = !res.NoAutoPlan;
                            r.UPDATER = syncArgs.UserId;
                            r.UPDATED_AT = DateTime.UtcNow;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If any trend is Updated, every row for the scenario and version is deleted and rewritten
        /// from the full list, including the unchanged trends.
        /// </summary>
        public virtual void SyncInventoryTrend(ProxySyncArgs syncArgs, IEnumerable<InventoryTrend> inventoryTrends)
        {
            if (inventoryTrends.Any(i => i.Updated) == false) return;
            var context = syncArgs.Context;
            if (context == null) return;
            string scenarioName = syncArgs.ScenarioName;
            string scenarioVersion = syncArgs.ScenarioVersion;
            context.spp_inventory_trend.RemoveRange(context.spp_inventory_trend.Where(i => i.SCENARIO_NAME == scenarioName && i.SCENARIO_VERSION == scenarioVersion));
            foreach (InventoryTrend it in inventoryTrends)
            {
                // Each row ends where the next later row of the same item starts. Rows with equal
                // start times both point to the same next row. For example, rows for one item at
                // 08:00 and 12:00 get end times of 12:00 and the scenario end, respectively.
                InventoryTrend? nextIt = inventoryTrends
                    .Where(i => i.ItemCode == it.ItemCode && i.StartTime > it.StartTime)
                    .OrderBy(i => i.StartTime)
                    .FirstOrDefault();
                // The last row runs to the scenario end; one that starts after it (a demand due later) ends where it starts.
                DateTime endTime = nextIt?.StartTime ?? (syncArgs.ScenarioEndTime > it.StartTime ? syncArgs.ScenarioEndTime : it.StartTime);
                // Start and end times are converted to UTC when TimeConvert is set, in the same
                // way as the schedule start times compared in RefreshOperationScheduleIds.
                SPP_INVENTORY_TREND inventoryTrend = new SPP_INVENTORY_TREND
                {
                    SCENARIO_NAME = scenarioName,
                    SCENARIO_VERSION = scenarioVersion,
                    PLANT_CODE = it.PlantCode,
                    ITEM_CODE = it.ItemCode,
                    QUANTITY = it.Quantity,
                    START_TIME = TimeConvert?.ToUtcDateTime(it.StartTime) ?? it.StartTime,
                    END_TIME = TimeConvert?.ToUtcDateTime(endTime) ?? endTime,
                    CREATOR = syncArgs.UserId,
                    CREATED_AT= DateTime.UtcNow
                };
                
                
                context.spp_inventory_trend.Add(inventoryTrend);
            }
        }
    }
}
