/*
 * Copies changed in-memory planning objects into Entity Framework Core entity sets. Those objects
 * are activities grouped into manufacturing orders, parameters, resource non-working intervals,
 * user settings and the human capacity chart. The overloads that take a ProxySyncArgs only stage
 * inserts, edits and deletes on the context it carries and leave saving to the caller. The
 * overloads that take a scenario name, version and user create their own context, run the staging
 * overload and call SaveChanges. User settings and the capacity chart open and save their own
 * contexts directly. Failures are passed to ErrorSaveLog and not rethrown.
 */
using System.Collections;
using System.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using MySqlConnector;
using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using System.Linq.Expressions;
using EFCore.BulkExtensions;

namespace SyncPlanLite.model
{
    /// <summary>
    /// DB 저장/조회 클래스
    /// </summary>
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// 생산오더 동기화
        /// </summary>
        /// <param name="syncArgs"></param>
        /// <param name="activities"></param>
        public virtual void SyncMfgOrders(ProxySyncArgs syncArgs, List<Activity> activities)
        {
            _log.Debug("SyncMfgOrders start");
            // Without a context nothing is staged and the caller gets no signal.
            if (syncArgs.Context == null)
                return;

            // Only activities flagged for a description, quantity or fixed change reach the update
            // loop. Distinct relies on Activity's own equality, so one order may be visited once
            // per listed activity.
            var updatedMos = GetDistinctActivities(activities).ToList();
            // Keyed by MO_CODE, so activities whose order has no row in this scenario fall through
            // the loop below untouched.
            var existingMos = GetMfgOrders(syncArgs, updatedMos);
            // Winners are chosen once over the whole list, not only the filtered one, so every
            // visit of an order applies the same _FIXED value.
            var moFixedWinners = GetMoFixedWinners(activities);

            foreach (var activity in updatedMos)
            {
                // An order that exists only as a new activity is handled by the insert path
                // further down, not here.
                if (existingMos.TryGetValue(activity.MoCode, out var mo))
                {
                    UpdateMfgOrderDescription(activity, mo);
                    UpdateMfgOrderQuantity(activities, activity, mo);
                    UpdateMfgOrderItemCode(activity, mo);
                    UpdateMfgOrderProductVersion(activity, mo);
                    UpdateMfgOrderFixed(moFixedWinners, activity, mo);
                    // The updater and timestamp are set on every match, even when none of the
                    // helpers changed a column.
                    mo.UPDATER = syncArgs.UserId;
                    mo.UPDATED_AT = DateTime.UtcNow;
                }
            }

            // New orders come from a separate filter, so an activity can be both updated above and
            // considered for insert here.
            IEnumerable<Activity> mos = activities
                .Where(m => m.GetMoAdded())
                .Distinct();

            var addedMoCodes = new List<string>();
            foreach (var mo in mos)
            {
                // The query goes to the database and does not see rows only added to the context,
                // so addedMoCodes stops a second insert. For example, two added activities of
                // order "A" with no row in the database give one insert, built from the first
                // activity.
                if (syncArgs.Context.spp_mfg_order.Where(m => m.SCENARIO_NAME == syncArgs.ScenarioName
                    && m.SCENARIO_VERSION == syncArgs.ScenarioVersion
                    && m.MO_CODE == mo.MoCode).Count() == 0 && !addedMoCodes.Contains(mo.MoCode))
                {
                    // DUE_DATE falls back to the current UTC time when there is no due date or
                    // TimeConvert is null. The other dates stay null in that case.
                    var saveItem = new SPP_MFG_ORDER()
                    {
                        SCENARIO_NAME = syncArgs.ScenarioName,
                        SCENARIO_VERSION = syncArgs.ScenarioVersion,
                        PLANT_CODE = mo.PlantCode,
                        MO_CODE = mo.MoCode,
                        ITEM_ID = mo.ItemId,
                        ITEM_CODE = mo.ItemCode,
                        PRODUCT_VER = mo.MfgOrderData.ProductVer,
                        DEMAND_CODE = mo.MfgOrderData.GetDemandCode(),
                        DEMAND_TYPE = mo.GetDemandType(),
                        OPERATION_CODE = mo.OperationCode,
                        OPERATION_STATUS = mo.OperationStatus,
                        RESOURCE_CODE = mo.MfgOrderData.ResourceCode,
                        RELEASE_DATE = TimeConvert?.ToUtcDateTime(mo.GetReleaseDate()),
                        DUE_DATE = mo.GetDueDate() == null ? DateTime.UtcNow : TimeConvert?.ToUtcDateTime(mo.GetDueDate()) ?? DateTime.UtcNow,
                        START_DATE = TimeConvert?.ToUtcDateTime(mo.GetStartDate()),
                        END_DATE = TimeConvert?.ToUtcDateTime(mo.MfgOrderData.EndDate),
                        ORIGIN_QUANTITY = mo.OriginQuantity,
                        QUANTITY = mo.Quantity,
                        MAKE_QUANTITY = mo.MakeQuantity,
                        PRIORITY = mo.GetPriority(),
                        _FIXED = mo.IsFixed,
                        IN_SCOPE = mo.GetInScope(),
                        DESCRIPTION = mo.GetMoDescription(),
                        ORDER_SEQ = mo.MfgOrderData.OrderSeq,
                        MO_ATTR01 = mo.MfgOrderData.MoAttr01,
                        MO_ATTR02 = mo.MfgOrderData.MoAttr02,
                        MO_ATTR03 = mo.MfgOrderData.MoAttr03,
                        MO_ATTR04 = mo.MfgOrderData.MoAttr04,
                        MO_ATTR05 = mo.MfgOrderData.MoAttr05,
                        MO_ATTR06 = mo.MfgOrderData.MoAttr06,
                        MO_ATTR07 = mo.MfgOrderData.MoAttr07,
                        MO_ATTR08 = mo.MfgOrderData.MoAttr08,
                        MO_ATTR09 = mo.MfgOrderData.MoAttr09,
                        MO_ATTR10 = mo.MfgOrderData.MoAttr10,
                        CREATOR = syncArgs.UserId,
                        CREATED_AT = DateTime.UtcNow,
                    };
                    // Recorded before the Add so later activities of the same order in this call
                    // are skipped.
                    addedMoCodes.Add(mo.MoCode);
                    syncArgs.Context.spp_mfg_order.Add(saveItem);
                }
            }
        }

        private IEnumerable<Activity> GetDistinctActivities(List<Activity> activities)
        {
            var moListLinqQuery = activities
                .Where(m => m.GetMoUpdated() || m.GetMoQuantityUpdated() || m.GetMoFixedUpdatedSeq() > 0)
                .Distinct();
            return moListLinqQuery;
        }

        /// <summary>
        /// Loads every existing order of the scenario for the given codes in one query instead of
        /// one query per activity.
        /// </summary>
        private Dictionary<string, SPP_MFG_ORDER> GetMfgOrders(ProxySyncArgs syncArgs, List<Activity> activities)
        {
            var context = syncArgs.Context;
            // Returns early without querying when there is nothing to look up.
            if (context == null || activities.Count == 0)
            {
                return [];
            }

            // The set is translated into an IN condition on MO_CODE.
            var moCodes = activities.Select(a => a.MoCode).ToHashSet();
            var mfgOrderList = context.spp_mfg_order.Where(m =>
                    m.SCENARIO_NAME == syncArgs.ScenarioName &&
                    m.SCENARIO_VERSION == syncArgs.ScenarioVersion &&
                    moCodes.Contains(m.MO_CODE))
                .ToList();

            Dictionary<string, SPP_MFG_ORDER> moCodeMap = new Dictionary<string, SPP_MFG_ORDER>();
            foreach (var mfgOrder in mfgOrderList)
            {
                // TryAdd keeps the first row if the query returns several with the same code.
                moCodeMap.TryAdd(mfgOrder.MO_CODE, mfgOrder);
            }
            return moCodeMap;
        }

        private void UpdateMfgOrderDescription(Activity activity, SPP_MFG_ORDER mfgOrder)
        {
            // Only a general order update carries a new description; quantity-only or fixed-only
            // changes leave it as stored.
            if (activity.GetMoUpdated())
            {
                mfgOrder.DESCRIPTION = activity.GetMoDescription();
            }
        }

        /// <summary>
        /// Applies a quantity change in one of two ways. An added activity increments the stored
        /// QUANTITY. An updated activity replaces QUANTITY and ORIGIN_QUANTITY with totals over the
        /// list. A quantity change flagged with neither added nor updated changes nothing.
        /// </summary>
        private void UpdateMfgOrderQuantity(List<Activity> activities, Activity activity, SPP_MFG_ORDER mfgOrder)
        {
            if (activity.GetMoQuantityUpdated())
            {
                if (activity.GetMoAdded())
                {
                    // Runs once per distinct activity of the order, so each added activity adds
                    // its own quantity.
                    if (activity.Added && !activity.Removed)
                        mfgOrder.QUANTITY += activity.Quantity;

                }
                else if (activity.GetMoUpdated())
                {
                    // The total covers every non-removed, updated, quantity-changed activity of
                    // the same order. For example, quantities 30 and 20 give 50. Recomputing on
                    // each visit gives the same value, so repeats are harmless.
                    mfgOrder.QUANTITY = activities.Where(a => a != null && a.Updated && !a.Removed
                        && a.GetMoQuantityUpdated() && a.MoCode == activity.MoCode).Sum(a => a.Quantity);
                    // ORIGIN_QUANTITY is summed with the same filter, so both columns describe the
                    // same set of activities.
                    mfgOrder.ORIGIN_QUANTITY = activities.Where(a => a != null && a.Updated && !a.Removed
                        && a.GetMoQuantityUpdated() && a.MoCode == activity.MoCode).Sum(a => a.OriginQuantity);
                }
            }
        }

        private void UpdateMfgOrderItemCode(Activity activity, SPP_MFG_ORDER mfgOrder)
        {
            // Code and id are replaced together, and only when the code differs, so the two stay
            // consistent.
            if (activity.GetMoUpdated() && activity.ItemCode != mfgOrder.ITEM_CODE)
            {
                mfgOrder.ITEM_CODE = activity.ItemCode;
                mfgOrder.ITEM_ID = activity.ItemId;
            }
        }

        private void UpdateMfgOrderProductVersion(Activity activity, SPP_MFG_ORDER mfgOrder)
        {
            // Writes the version only on a real difference, avoiding a needless modified column.
            if (activity.GetMoUpdated() && activity.GetProductVer() != mfgOrder.PRODUCT_VER)
            {
                mfgOrder.PRODUCT_VER = activity.GetProductVer();
            }
        }

        /// <summary>
        /// 각 생산오더별 _FIXED 값 업데이트를 담당할 활동(Activity)을 선정합니다.
        /// 생산오더에 연결된 활동이 여러 개이고 이들에 대한 병렬 업데이트가 진행될 경우,
        /// _FIXED 값 업데이트를 담당할 최종 활동(Activity)을 선정하는 역할을 합니다.
        /// </summary>
        /// <param name="activities">동기화 대상 활동 목록</param>
        /// <returns>생산오더 코드를 키로, _FIXED 값 업데이트를 담당할 활동을 값으로 가지는 딕셔너리</returns>
        internal static Dictionary<string, Activity> GetMoFixedWinners(List<Activity> activities)
        {
            // Removed activities and those without a fixed change are skipped. The highest
            // GetMoFixedUpdatedSeq per order wins, and a strict comparison keeps the earlier
            // activity on a tie. For example, sequences 2 and 5 on order "A" pick the activity
            // with 5.
            Dictionary<string, Activity> moFixedWinners = new Dictionary<string, Activity>();
            foreach (var a in activities)
            {
                if (a.Removed || a.GetMoFixedUpdatedSeq() == 0) continue;
                if (!moFixedWinners.TryGetValue(a.MoCode, out var winner) || winner.GetMoFixedUpdatedSeq() < a.GetMoFixedUpdatedSeq())
                {
                    moFixedWinners[a.MoCode] = a;
                }
            }
            return moFixedWinners;
        }

        /// <summary>
        /// Rebuilds the winner table from the list on each call; the sync loop passes a prebuilt
        /// table instead.
        /// </summary>
        internal void UpdateMfgOrderFixed(List<Activity> activities, Activity activity, SPP_MFG_ORDER mfgOrder)
        {
            UpdateMfgOrderFixed(GetMoFixedWinners(activities), activity, mfgOrder);
        }

        internal void UpdateMfgOrderFixed(Dictionary<string, Activity> moFixedWinners, Activity activity, SPP_MFG_ORDER mfgOrder)
        {
            // An activity that did not change fixed state does nothing, even if its order has a
            // winner.
            if (activity.GetMoFixedUpdatedSeq() == 0)
                return;

            bool processed = moFixedWinners.TryGetValue(activity.MoCode, out var winner);
            // No winner exists when every fixed-changed activity of the order was removed, so
            // _FIXED stays as stored.
            if (!processed)
                return;
            // The winner's value is applied whichever of the order's activities is being visited.
            mfgOrder._FIXED = winner.IsFixed;
            // Unfixing also clears the stored resource assignment; fixing keeps it as it is.
            if (!winner.IsFixed)
                mfgOrder.RESOURCE_CODE = null;
        }

        /// <summary>
        /// 파라미터 동기화
        /// </summary>
        /// <param name="syncArgs"></param>
        /// <param name="parameters"></param>
        public virtual void SyncParameters(ProxySyncArgs syncArgs, List<Parameter> parameters)
        {
            _log.Debug("SyncParameters start");
            // The count is read before the context check, so a null list throws here even when
            // there is no context.
            int parameterCount = parameters.Count;

            var context = syncArgs.Context;
            if (context == null) return;

            var userId = syncArgs.UserId;
            for (int i = 0; i < parameterCount; i++)
            {
                var parameter = parameters[i];

                // Added wins over Updated, so a parameter flagged both is inserted with all its
                // fields.
                if (parameter.Added == true)
                {
                    var saveItem = new SPP_PARAMETER()
                    {
                        SCENARIO_NAME = syncArgs.ScenarioName,
                        SCENARIO_VERSION = syncArgs.ScenarioVersion,
                        PARAM_CODE = parameter.ParamCode,
                        PARAM_NAME = parameter.ParamName,
                        PARAM_VALUE = parameter.ParamValue,
                        PARAM_TYPE = parameter.ParamType,
                        PARAM_DESC = parameter.ParamDesc,
                        DISPLAY = parameter.Display,
                        APPLY = parameter.Apply,
                        CREATOR = userId,
                        CREATED_AT = DateTime.UtcNow
                    };
                    context.spp_parameter.Add(saveItem);
                }
                else if (parameter.Updated == true)
                {
                    // Find looks up the row by key; a parameter whose row is missing is skipped
                    // silently.
                    var saveItem = context.spp_parameter.Find(parameter.Id);
                    if (saveItem is not null)
                    {
                        // Only value and apply flag are copied on update; code, name, type,
                        // description and display stay as stored.
                        saveItem.PARAM_VALUE = parameter.ParamValue;
                        saveItem.APPLY = parameter.Apply;
                        saveItem.UPDATER = userId;
                        saveItem.UPDATED_AT = DateTime.UtcNow;
                    }
                }
            }
            _log.Debug("SyncParameters finish");
        }

        /// <summary>
        /// 파라미터 동기화
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="scenarioName"></param>
        /// <param name="scenarioVersion"></param>
        /// <param name="userId"></param>
        public virtual void SyncParameters(List<Parameter> parameters, string scenarioName, string scenarioVersion, string userId)
        {
            _log.Debug("SyncParameters start");
            try
            {
                // The context is disposed when this block ends, after SaveChanges below.
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                var syncArgs = new ProxySyncArgs(scenarioName, scenarioVersion, userId) { Context = context };
                // Stages the changes on the new context; nothing reaches the database until the
                // next line.
                SyncParameters(syncArgs, parameters);
                context.SaveChanges();
            }
            catch (Exception e)
            {
                // Errors are logged with a message box and not rethrown, so callers cannot tell a
                // failed save.
                ErrorSaveLog(e, "파라미터", includeMsgBox: true);
            }
            _log.Debug("SyncParameters finish");
        }

        /// <summary>
        /// 자원 비가동 달력을 저장합니다.
        /// </summary>
        /// <param name="scenarioName">시나리오 이름</param>
        /// <param name="scenarioVersion">시나리오 버전</param>
        /// <param name="userId">사용자 Id</param>
        /// <param name="resources">자원 목록</param>
        public virtual void SyncResourceBreak(string scenarioName, string scenarioVersion, string userId,
            List<Resource> resources)
        {
            _log.Debug("SyncResourceBreak start");
            try
            {
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                var syncArgs = new ProxySyncArgs(scenarioName, scenarioVersion, userId) { Context = context };
                // The inner overload catches its own errors, so SaveChanges still runs with
                // whatever was staged before a failure.
                SyncResourceBreak(syncArgs, resources);

                context.SaveChanges();
            }
            catch (Exception e)
            {
                ErrorSaveLog(e, "비가동 달력", includeMsgBox: true);
            }
            _log.Debug("SyncResourceBreak finish");
        }

        /// <summary>
        /// 자원 비가동 달력을 저장합니다.
        /// </summary>
        /// <param name="syncArgs">동기화대상 공통 인자(시나리오 이름 등)</param>
        /// <param name="resources">자원 목록</param>
        public virtual void SyncResourceBreak(ProxySyncArgs syncArgs, List<Resource> resources)
        {
            _log.Debug("SyncResourceBreak start");
            try
            {
                // The query is deferred, so each of the three filters walks all resources'
                // intervals again when enumerated.
                var query = resources.SelectMany(r => r.NonWorkingIntervals);
                // A removed interval goes only to deletion, even if it is also flagged added or
                // updated.
                var removeList = query.Where(b => b.Removed == true);
                var addList = query.Where(b => b.Added == true && b.Removed == false);
                var updateList = query.Where(b => b.Updated == true && b.Removed == false);

                // Deletes, inserts and edits are staged in this order on the same context.
                RemoveResourceBreak(syncArgs, removeList);
                AddResourceBreak(syncArgs, addList);
                UPDATEResourceBreak(syncArgs, updateList);
            }
            catch (Exception e)
            {
                ErrorSaveLog(e, "비가동 달력", includeMsgBox: true);
            }
            _log.Debug("SyncResourceBreak finish");
        }

        /// <summary>
        /// 삭제 요청을 큐에 추가합니다.
        /// </summary>
        /// <param name="removeList">삭제 리스트</param>
        protected virtual void RemoveResourceBreak(ProxySyncArgs syncArgs, IEnumerable<ResourceBreak> removeList)
        {
            // This overload has no null check of its own; each helper checks the context instead.
            var context = syncArgs.Context;
            if (context == null) return;
            
            foreach (var patch in removeList)
            {
                var target = context.spp_resource_break.Find(patch.Id);
                if (target != null)
                {
                    // Marking the entity Deleted only stages the removal; the row goes on the next
                    // save.
                    context.Entry(target).State = EntityState.Deleted;
                }
            }
        }

        /// <summary>
        /// 추가 요청을 큐에 추가합니다.
        /// </summary>
        /// <param name="addList">추가 리스트</param>
        protected virtual void AddResourceBreak(ProxySyncArgs syncArgs, IEnumerable<ResourceBreak> addList)
        {
            if (syncArgs.Context == null) return;

            foreach (var patch in addList)
            {
                // Times are converted to UTC when a converter exists and stored unchanged
                // otherwise.
                var saveItem = new SPP_RESOURCE_BREAK
                {
                    SCENARIO_NAME = syncArgs.ScenarioName,
                    SCENARIO_VERSION = syncArgs.ScenarioVersion,
                    PLANT_CODE = patch.PlantCode,
                    RESOURCE_CODE = patch.ResourceCode,
                    START_TIME = TimeConvert?.ToUtcDateTime(patch.StartTime) ?? patch.StartTime,
                    END_TIME = TimeConvert?.ToUtcDateTime(patch.EndTime) ?? patch.EndTime,
                    BREAK_TYPE = patch.BreakType,
                    DESCRIPTION = string.Empty,
                    CREATOR = syncArgs.UserId,
                    CREATED_AT = DateTime.UtcNow,
                };
                syncArgs.Context.spp_resource_break.Add(saveItem);
                // After the save the break carries the id the database gave its row, so a later
                // edit or delete finds the row.
                syncArgs.Context.SavedChanges += (_, _) => patch.Id = saveItem.ID;
            }
        }

        /// <summary>
        /// 업데이트 요청을 큐에 추가합니다.
        /// </summary>
        /// <param name="updateList">업데이트 리스트</param>
        protected virtual void UPDATEResourceBreak(ProxySyncArgs syncArgs, IEnumerable<ResourceBreak> updateList)
        {
            // Only the times and audit columns are updated; plant, resource and break type keep
            // their stored values.
            if (syncArgs.Context == null) return;

            foreach (var patch in updateList)
            {
                var target = syncArgs.Context.spp_resource_break.Find(patch.Id);
                if (target != null)
                {
                    target.START_TIME = TimeConvert?.ToUtcDateTime(patch.StartTime) ?? patch.StartTime;
                    target.END_TIME = TimeConvert?.ToUtcDateTime(patch.EndTime) ?? patch.EndTime;
                    target.UPDATER = syncArgs.UserId;
                    target.UPDATED_AT = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// 유저 설정정보를 동기화합니다.
        /// </summary>
        /// <param name="userId">로그인 아이디</param>
        /// <param name="name">설정 이름</param>
        /// <param name="value">설정 값</param>
        public virtual void SyncUserConfig(string userId, string name, string value)
        {
            // The context is created outside the try, so a failure to create it reaches the
            // caller.
            using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            try
            {
                // Only an existing setting is changed; a missing name and user pair creates no
                // row.
                var found = context.cm_user_config.Where(uc => uc.LOGIN_ID == userId && uc.NAME == name).FirstOrDefault();
                if (found != null)
                {
                    // A matching value causes no write and no save.
                    if (found?.VALUE != value)
                    {
                        // Find returns the entity already tracked from the query above, so no
                        // second round trip is needed.
                        var update = context.cm_user_config.Find(found?.ID);
                        if (update == null) return;
                        update.VALUE = value;
                        update.UPDATED_AT = DateTime.UtcNow;
                        // Saved at once, since this method owns its context.
                        context.SaveChanges();
                    }
                }
            }
            catch (Exception e)
            {
                ErrorSaveLog(e, "User Config", includeMsgBox: true);
            }
        }

        /// <summary>
        /// 인력차트 정보 동기화
        /// </summary>
        /// <param name="syncArgs">동기화대상 공통 인자(시나리오 이름 등)</param>
        /// <param name="humanResources">인력 차트를 동기화합니다.</param>
        public async virtual Task SyncSppHumanCapaPlan(ProxySyncArgs syncArgs, List<HumanResource> humanResources)
        {
            _log.Debug("SyncSppHumanCapaPlan start");
            // This method creates and disposes its own context rather than using one passed in.
            var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            try
            {
                // syncArgs keeps this reference after the finally block disposes the context.
                syncArgs.Context = context;

                try
                {
                    // The delete is saved at once, before the bulk insert, so the chart of this
                    // scenario is gone even if the bulk insert below fails.
                    context.spp_human_capa_plan.RemoveRange(context.spp_human_capa_plan
                        .Where(i => i.SCENARIO_NAME == syncArgs.ScenarioName &&
                            i.SCENARIO_VERSION == syncArgs.ScenarioVersion));
                    // Deletes every stored row of the scenario, so the chart is fully replaced
                    // rather than merged.
                    await context.SaveChangesAsync();

                    var entities = BuildSppHumanCapaPlanEntities(syncArgs, humanResources);
                    // The bulk insert bypasses change tracking and writes the built entities
                    // directly.
                    await context.BulkInsertAsync(entities);
                }
                catch (Exception e)
                {
                    _log.Error(e, "SyncSppHumanCapaPlan BulkInsert 실패");
                    // Unlike the other sync methods, no message box is shown, and the task still
                    // completes normally.
                    ErrorSaveLog(e, "인력차트", includeMsgBox: false);
                }

                _log.Debug("SyncSppHumanCapaPlan finish");
            }
            finally
            {
                if (context != null) context.Dispose();
            }
        }
    }
}
