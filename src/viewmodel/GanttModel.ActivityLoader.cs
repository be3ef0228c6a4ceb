/*
 * Builds the Gantt model's in-memory plan from the loaded SPP tables: resource breaks, editable
 * and read-only activities, precedences and setup data. LoadActivities turns each operation task
 * into an Activity and joins it by string keys to the pre-built lookups for orders, items, BOR,
 * BOH, co-products and the operation schedule, then calls LoadReadOnlyActivities to append
 * read-only activities. Activity ids are numbered upward and continue across replication clones
 * and read-only activities. InitPrecedences and InitSetups look activities up in the Activities
 * list, so they only see activities added before they run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        /// <summary>
        /// Registers each break as a non-working interval on its resource, but only when the
        /// resource code resolves and its plant matches the break's plant. Breaks for unknown
        /// resources are skipped.
        /// </summary>
        public virtual void InitResourceBreaks()
        {
            _log.Debug("Load ResourceBreak");
            var rbStopWatch = new Stopwatch(); rbStopWatch.Start();
            
            foreach (var res in SppResourceBreaks)
            {
                var resource = GetResource(res.RESOURCE_CODE);
                if (resource?.PlantCode == res.PLANT_CODE && resource != null)
                {
                    // Times are converted to local time when a converter exists. A missing end
                    // time falls back to the scenario end, so an open-ended break runs to the end
                    // of the plan. A missing break type is stored as "Rest".
                    resource.AddNonWorkingInterval(res.ID, Proxy.TimeConvert?.ToLocalDateTime(res.START_TIME) ?? res.START_TIME, Proxy.TimeConvert?.ToLocalDateTime(res.END_TIME) ?? res.END_TIME ?? ActiveScenario.EndTime, res.BREAK_TYPE ?? "Rest", false);
                }
            }

            rbStopWatch.Stop(); _log.Debug("[로드 속도] LoadResourceBreaks 데이터 저장 {0}", rbStopWatch.Elapsed);
        }

        /// <summary>
        /// Creates one Activity per operation task, adds replication clones when enabled, and
        /// finishes by loading the read-only activities. The lookups built here are passed on so
        /// they are not rebuilt.
        /// </summary>
        public virtual void LoadActivities(string displayLabel, ActivityDataGridColumn[] displayColumnInfos)
        {
            _log.Debug("Load Activities");
            var activityStopWatch = new Stopwatch(); activityStopWatch.Start();

            // grouping for easy access and improved search speeds
            Dictionary<string, MfgOrder> mfgOrders = GetMfgOrders();

            // grouping for easy access and improved search speeds
            Dictionary<string, Item> items = GetItemsGroupby();

            List<Demand> demands = Demands;

            // ToDictionary throws on a duplicate CODE, so code-master codes must be unique.
            Dictionary<string, string> codeMasters = SpcCodeMasters.ToDictionary(key => key.CODE, value => value.NAME);

            List<SPC_GANTT_ACTIVITY_COLOR> colors = this.SpcGanttActivityColors;

            // The key concatenates MO code, sequence number, item id, operation code and plant
            // code, with nulls as empty text. Only the first schedule per key is kept. The lookup
            // at the TryGetValue below must build its key in this exact order or no match is
            // found.
            Dictionary<string, SPP_OPERATION_SCHEDULE> operationSchedulePreData = SppOperationSchedules.GroupBy(s => (s.MO_CODE ?? "") + (s.SEQ_NO) + (s.ITEM_ID ?? "") + (s.OPERATION_CODE ?? "") + (s.PLANT_CODE ?? ""))
                              .ToDictionary(key => key.Key, value => value.FirstOrDefault());

            // Ids start at 1 and are shared with replication clones through ++id, so clones take
            // the numbers directly after their source activity.
            long id = 0;
            foreach (var obj in SppOperationTasks)
            {
                id++;
                // When no schedule matches, TryGetValue leaves this null, and
                // SetActivityByOperationSchedule then takes its unscheduled branch.
                SPP_OPERATION_SCHEDULE preSchedule;
                Activity activity = this.NewActivity(id, obj);
                // setting preSchedule values (subResourceCode)

                if (operationSchedulePreData.TryGetValue($"{activity.MoCode}{activity.SeqNo}{activity.ItemId}{activity.OperationCode}{activity.PlantCode}", out preSchedule) && preSchedule != null)
                {
                    activity.SubResourceCode = preSchedule.SUB_RESOURCE_CODE;
                    activity.SubResource2Code = preSchedule.SUB_RESOURCE2_CODE;
                    // Sub-resources missing from the schedule are filled from the BOR row whose
                    // resource equals the scheduled resource. Each of the two codes is filled
                    // independently, so a value already set by the schedule is kept.
                    if (String.IsNullOrEmpty(activity.SubResourceCode) || String.IsNullOrEmpty(activity.SubResource2Code))
                    {
                        List<Bor> bor;

                        if (Bors.TryGetValue(activity.GetBorKey(), out bor))
                        {
                            var subResources = bor.Find(b => b.ResourceCode == preSchedule.RESOURCE_CODE);
                            if (subResources != null)
                            {
                                if (String.IsNullOrEmpty(activity.SubResourceCode))
                                {
                                    activity.SubResourceCode = subResources.SubResourceCode;
                                }
                                if (String.IsNullOrEmpty(activity.SubResource2Code))
                                {
                                    activity.SubResource2Code = subResources.SubResource2Code;
                                }
                            }
                        }
                    }
                }

                List<Bor> aa;

                Bors.TryGetValue(activity.GetBorKey(), out aa);
                // An activity without BOR rows still receives an empty list rather than null.
                activity.AddBor(aa ?? new List<Bor>());

                MfgOrder mfgOrder;

                mfgOrders.TryGetValue(activity.MoCode, out mfgOrder);

                if (mfgOrder != null)
                {
                    activity.AddMfgOrder(mfgOrder, Proxy.TimeConvert);
                }

                Item item;

                items.TryGetValue(activity.GetItemKey(), out item);

                if (item != null)
                {
                    activity.Boms.Add(new Bom(item.PlantCode, item.ItemCode, item.ItemId,
                        item.ItemName, item.ItemType, item.IsCritical));

                    activity.Item = item;
                }

                // Co-products are resolved per item id on every activity, scanning
                // SppBomCoproducts and Items each time.
                activity.BomCoproducts = GetBomCoproductItems(activity.ItemId);

                List<Boh> bohs;

                Bohs.TryGetValue(activity.GetOperationKey(), out bohs);
                if (bohs != null)
                {
                    activity.AddBohs(bohs);
                }

                // The schedule is applied after BOR, order, item and co-products are attached,
                // because the last-operation branch reads BomCoproducts to fill Produce.
                SetActivityByOperationSchedule(preSchedule, activity, codeMasters);
                SetAdditionalProperties(activity, displayLabel, displayColumnInfos);

                // A color is only assigned when the activity has a resource code. The demand is
                // found by a linear search of all demands.
                if (activity.ResourceCode != null)
                {
                    activity.SetColorCode(colors, ActiveScenario.Segment, GetResource(activity.ResourceCode), demands.Find(d => d.DemandCode == activity.GetDemandCode()));
                }

                activity.CheckUnassignedActivitySize(UnassignedSize);
                Activities.Add(activity);

                if (useReplicationActivity)
                {
                    // Adds one clone per whole unit of ResourceCnt beyond the first. For
                    // ResourceCnt 3, i takes 1 and 2, giving two clones. For ResourceCnt 2.5, i
                    // takes 1 and 2 as well (2.5−2=0.5>0), also giving two clones.
                    for (decimal i = 1; (activity.ResourceCnt - i) > 0; i++)
                    {
                        this.AddNewReplicationActivity(activity, ++id);
                    }
                }
            }
            activityStopWatch.Stop(); _log.Debug("[로드 속도] LoadActivities 데이터 저장 {0}", activityStopWatch.Elapsed);
            // Read-only activities are added after all editable ones, so their ids follow the
            // highest id assigned here.
            this.LoadReadOnlyActivities(mfgOrders, items, codeMasters, displayLabel, displayColumnInfos);

        }

        /// <summary>
        /// Duplicate item keys keep the first item only.
        /// </summary>
        protected Dictionary<string, Item> GetItemsGroupby()
        {
            return Items.GroupBy(item => item.GetKey())
                        .ToDictionary(group => group.Key,
                                      group => group.First());
        }
        /// <summary>
        /// Converts each order's due date to local time in place on the MfgOrder objects
        /// themselves. It also copies the customer code from the matching demand, using empty text
        /// when the demand has none. ToDictionary throws if two orders share a MoCode.
        /// </summary>
        protected Dictionary<string, MfgOrder> GetMfgOrders()
        {
            var moData = new List<MfgOrder>();
            var demands = Demands;
            foreach (MfgOrder mfgOrder in MfgOrders)
            {
                mfgOrder.DueDate = TimeConvert?.ToLocalDateTime(mfgOrder.DueDate) ?? mfgOrder.DueDate;
                Demand foundDemand = demands.Find(d => d.DemandCode == mfgOrder.DemandCode);
                if (foundDemand != null)
                {
                    mfgOrder.CustomerCode = foundDemand.CustomerCode ?? String.Empty;
                }
                moData.Add(mfgOrder);
            }
            return moData.ToDictionary(m => m.MoCode, m => m);
        }
        public List<Item> GetItems()
        {
            return Items;
        }
        /// <summary>
        /// Lists the co-products of an item with a quantity ratio per unit. First it treats itemId
        /// as the main item, with ratio CO_ITEM_QUANTITY/ITEM_QUANTITY. If there are none, it
        /// treats itemId as the co-item and inverts the ratio. For example, with main item A at
        /// quantity 2 and co-item B at quantity 1, A gets (B, 0.5) and B gets (A, 2). Entries whose
        /// item is not in Items are dropped.
        /// </summary>
        public virtual List<BomCoproduct> GetBomCoproductItems(string itemId)
        {
            IEnumerable<(string CoItem, decimal ItemQuantity)> bomCoproducts;
            bomCoproducts = SppBomCoproducts.FindAll(a => a.ITEM_ID == itemId).Select(b => (b.CO_ITEM_ID, b.CO_ITEM_QUANTITY / b.ITEM_QUANTITY)).Distinct();
            if (bomCoproducts == null || !bomCoproducts.Any())
            {
                bomCoproducts = SppBomCoproducts.FindAll(bc => bc.CO_ITEM_ID == itemId).Select(bc => (bc.ITEM_ID, bc.ITEM_QUANTITY / bc.CO_ITEM_QUANTITY)).Distinct();
            }
            List<BomCoproduct> result = new List<BomCoproduct>();
            foreach (var coItem in bomCoproducts)
            {
                var coExistItem = Items.FirstOrDefault(item => item.ItemId == coItem.CoItem);
                if (coExistItem != null)
                {
                    result.Add(new BomCoproduct(coExistItem, coItem.ItemQuantity));
                }
            }
            return result;
        }
        /// <summary>
        /// A missing schedule and a schedule with status 9 both take the same path: a one-hour,
        /// 60-unit unscheduled slot at the scenario start with empty approval status. Any exception
        /// is logged with the scenario window and swallowed, so the caller still adds the partly
        /// filled activity.
        /// </summary>
        protected void SetActivityByOperationSchedule(SPP_OPERATION_SCHEDULE schedule, Activity a, Dictionary<string, string> codeMasters)
        {

            try
            {
                if (schedule != null && schedule.OPERATION_STATUS != 9)
                {
                    string operationStatus = string.Empty;
                    // When the status code is not in the code master, TryGetValue sets the name to
                    // null and the numeric status text is used instead.
                    codeMasters?.TryGetValue(schedule.OPERATION_STATUS.ToString(), out operationStatus);
                    if (string.IsNullOrEmpty(operationStatus)) operationStatus = schedule.OPERATION_STATUS.ToString();
                    a.AddSchedule(schedule, Proxy.TimeConvert, operationStatus);
                    a.SetIsDelay(ActivityDelayConfiguration ?? new ActivityDelayConfiguration());
                    // An activity prepared to start after the scenario end is made unassigned at
                    // the scenario start.
                    if (a.PrepareStartTime.CompareTo(ActiveScenario.EndTime) > 0)
                    {
                        a.SetUnassigned(ActiveScenario.StartTime);
                    }
                    // Falls back to the "unassigned" resource, then to a new empty Resource, so
                    // the fields below always have a source.
                    var resource = GetResource(a.ResourceCode) ?? GetResource("unassigned") ?? new Resource();
                    a.ResourceCode = resource.ResourceCode;
                    a.DivisionCode = resource.DivisionCode;
                    a.Visible = resource.IsVisible;
                    a.IsAccessible = resource.IsAccessible;

                    // Only the last operation records output: one unit of its item plus each
                    // co-product at its per-unit ratio.
                    if (a.LastOp)
                    {
                        a.Produce.Add(a.ItemCode, 1);

                        foreach (var coproduct in a.BomCoproducts) a.Produce.Add(coproduct.ItemCode, coproduct.ItemQuantity);
                    }
                    a.SetApprovalStatus(this, schedule.APPROVAL_STATUS);
                }
                else
                {
                    a.AddUnSchedule(ActiveScenario.StartTime, ActiveScenario.StartTime.AddHours(1), 60);
                    a.SetIsDelay(ActivityDelayConfiguration ?? new ActivityDelayConfiguration());
                    a.SetApprovalStatus(this, String.Empty);
                }
            }
            catch (Exception e)
            {
                _log.Error($"ActiveScenario.EndTime : {ActiveScenario.EndTime}");
                _log.Error($"ActiveScenario.StartTime : {ActiveScenario.StartTime}");
                _log.Error($"SetActivityByOperationSchedule Exception : {e}");
            }
        }
        /// <summary>
        /// 신규 Activity 추가
        /// </summary>
        /// <param name="id"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public virtual Activity NewActivity(long id, SPP_OPERATION_TASK obj)
        {
            return new Activity(id, obj);
        }
        public virtual Activity NewActivity(long id, String operationStatus, SPP_OPERATION_SCHEDULE os)
        {
            return new Activity(id, os, operationStatus, Proxy.TimeConvert) { ScheduleId = os.ID, PlantCode = os.PLANT_CODE };
        }
        public virtual Activity NewActivity(long id)
        {
            return new Activity(id);
        }
        /// <summary>
        /// Starts numbering after the current highest activity id and replaces any earlier clone
        /// list, using the same clone count rule as LoadActivities.
        /// </summary>
        public virtual void AddNewReplicationActivities(Activity activity, decimal resourceCount)
        {
            long id = GetMaxActivityId();
            activity.ReplicationActivities = new List<long>();
            for (decimal i = 1; (activity.ResourceCnt - i) > 0; i++)
            {
                this.AddNewReplicationActivity(activity, ++id);
            }
        }
        /// <summary>
        /// The clone keeps its source id in OriginId and is registered in the source's
        /// ReplicationActivities, which must already exist.
        /// </summary>
        public virtual Activity AddNewReplicationActivity(Activity activity, long id)
        {
            var addActivity = this.CloneActivity<Activity>(activity);
            addActivity.Id = id;
            addActivity.OriginId = activity.Id;
            activity.ReplicationActivities.Add(addActivity.Id);
            Activities.Add(addActivity);
            return addActivity;
        }
        /// <summary>
        /// Copies the delay flag of every editable last operation to all activities sharing its MO
        /// code, item id and sequence number, including itself, and sets their refresh flag. Every
        /// last operation scans the full Activities list.
        /// </summary>
        public virtual void SetDelay(bool updated = false, bool refresh = false)
        {
            var stopwatch = new Stopwatch(); stopwatch.Start();
            foreach (var lastOperation in Activities.Where(a => a.LastOp && !a.ReadOnly))
            {
                foreach (var followOperation in Activities.Where(a => a.MoCode == lastOperation.MoCode && a.ItemId == lastOperation.ItemId && a.SeqNo == lastOperation.SeqNo))
                {
                    followOperation.SetIsDelay(lastOperation.GetIsDelay());
                    followOperation.IsRefresh = refresh;

                }
            }
            stopwatch.Stop(); _log.Debug("[로드 속도] SetDelay 데이터 저장 {0}", stopwatch.Elapsed);
        }

        /// <summary>
        /// 툴팁, label 등에 표시할 텍스트 설정
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="displayLabel"></param>
        /// <param name="displayColumnInfos"></param>
        public virtual void SetAdditionalProperties(Activity activity, string displayLabel, ActivityDataGridColumn[] displayColumnInfos)
        {
            activity.SetDisplayLabel(displayLabel, displayColumnInfos, null);
        }

        /// <summary>
        /// Builds activities from the read-only schedules. Each one is labeled with the code-master
        /// name for status 9, or "9" when no name exists. It also joins order, item, routing
        /// version, operation and demand through keyed lookups. It returns at once when there are
        /// no read-only schedules.
        /// </summary>
        protected void LoadReadOnlyActivities(Dictionary<string, MfgOrder> mfgOrders, Dictionary<string, Item> items, Dictionary<string, string> codeMasters, string displayLabel, ActivityDataGridColumn[] displayColumnInfos)
        {
            if (ReadOnlySppOperationSchedules.Count == 0)
            {
                return;
            }

            Stopwatch activityStopWatch = new Stopwatch();
            activityStopWatch.Start();

            string readOnlyStatus = 9.ToString();
            string statusName = codeMasters?.GetValueOrDefault(readOnlyStatus) ?? readOnlyStatus;

            // 단일 패스 인덱스 구축 — Activity 별 linear scan(SppOperationsList/SppProductVersionList/Demands)을 O(1) 룩업으로 대체
            var operationByKey = BuildOperationIndex();
            var routingVerByKey = BuildRoutingVerIndex();
            var demandByCode = BuildDemandIndex();

            activityStopWatch.Stop();
            _log.Debug("[로드 속도] LoadReadOnlyActivities 인덱스 생성 {0} (operations={1}, routingVers={2}, demands={3})",
                activityStopWatch.Elapsed, operationByKey.Count, routingVerByKey.Count, demandByCode.Count);

            activityStopWatch.Restart();

            // Ids continue after the highest existing id so they do not clash with editable
            // activities or clones.
            long id = Activities.Count > 0 ? GetMaxActivityId() : 0;
            foreach (var schedule in ReadOnlySppOperationSchedules)
            {
                id++;
                Activity activity = NewActivity(id, statusName, schedule);
                activity.OperationDueDate = Proxy.TimeConvert?.ToLocalDateTime(schedule.OPERATION_DUE_DATE) ?? schedule.OPERATION_DUE_DATE;
                activity.Description = schedule.DESCRIPTION;
                activity.PlannerNote = schedule.PLANNER_NOTE;
                activity.SkillCode = schedule.SKILL_CODE;
                activity.InitResourceCnt(schedule.RESOURCE_CNT);

                if (mfgOrders.TryGetValue(activity.MoCode, out var mfgOrder))
                {
                    activity.MfgOrderData.CopyFrom(mfgOrder, Proxy.TimeConvert);
                }

                if (items.TryGetValue(activity.GetItemKey(), out var item))
                {
                    activity.Item = item;
                    activity.ItemName = item.ItemName;
                    activity.RoutingCode = item.RoutingCode;
                }

                // Defaults the routing version to "1" when no product version matches.
                activity.RoutingVer = routingVerByKey.GetValueOrDefault(activity.GetProductVersionKey(), "1");

                if (operationByKey.TryGetValue(activity.GetOperationKey(), out var operation))
                {
                    activity.OperationName = operation.OPERATION_NAME;
                    activity.OperationType = operation.OPERATION_TYPE;
                }

                var resource = GetResource(activity.ResourceCode) ?? GetResource("unassigned") ?? new Resource();
                activity.ResourceCode = resource.ResourceCode;
                activity.DivisionCode = resource.DivisionCode;
                activity.Visible = resource.IsVisible;
                // Unlike editable activities, a color is always set here, using the resolved
                // resource, which may be the fallback.
                activity.SetColorCode(SpcGanttActivityColors, ActiveScenario.Segment, resource, demandByCode.GetValueOrDefault(activity.GetDemandCode()));

                SetAdditionalProperties(activity, displayLabel, displayColumnInfos);
                Activities.Add(activity);
            }

            activityStopWatch.Stop();
            _log.Debug("[로드 속도] LoadReadOnlyActivities 데이터 저장 {0}", activityStopWatch.Elapsed);
        }

        /// <summary>
        /// TryAdd keeps the first entry for a repeated key instead of throwing. The same holds for
        /// the two index builders below.
        /// </summary>
        protected Dictionary<string, SPP_OPERATION> BuildOperationIndex()
        {
            var index = new Dictionary<string, SPP_OPERATION>(SppOperationsList.Count);
            foreach (var operation in SppOperationsList)
            {
                index.TryAdd(operation.GetKey(), operation);
            }
            return index;
        }

        protected Dictionary<string, string> BuildRoutingVerIndex()
        {
            var index = new Dictionary<string, string>(SppProductVersionList.Count);
            foreach (var productVersion in SppProductVersionList)
            {
                index.TryAdd(productVersion.GetKey(), productVersion.ROUTING_VER);
            }
            return index;
        }

        protected Dictionary<string, Demand> BuildDemandIndex()
        {
            var index = new Dictionary<string, Demand>(Demands.Count);
            foreach (var demand in Demands)
            {
                index.TryAdd(demand.DemandCode, demand);
            }
            return index;
        }

        /// <summary>
        /// Links activities by MO code plus operation code, excluding replication clones and
        /// read-only activities. Every before/after pair gets a Precedence and mutual
        /// following/preceding links. For example, 2 before activities and 3 after activities give
        /// 6 precedences, with ids counting up from 0.
        /// </summary>
        private void InitPrecedences()
        {
            _log.Debug("Load Precedence");
            var edsStopWatch = new Stopwatch(); edsStopWatch.Start();
            int total = 0;
            var tasks = SppTaskRelations;
            var activityByRelation = GetActivitiesExceptReplication(a => !a.ReadOnly).ToList().GroupBy(a => a.GetRelationKey()).ToDictionary(a => a.Key, a => a.ToList());

            foreach (var task in tasks)
            {
                // A blank relation type and "EDS" are both stored as "EBS".
                var type = string.IsNullOrWhiteSpace(task.RELATION_TYPE) ? "EBS" : task.RELATION_TYPE;
                if (type == "EDS") type = "EBS";
                string keyOne = Constants.GetKey(task.MO_CODE, task.OPERATION_CODE);
                string keyTwo = Constants.GetKey(task.NEXT_MO_CODE, task.NEXT_OPERATION_CODE);

                activityByRelation.TryGetValue(keyOne, out var before);
                activityByRelation.TryGetValue(keyTwo, out var after);

                // Relations whose either side has no loaded activity are skipped.
                if (before != null && before.Count > 0 && after != null && after.Count > 0)
                {
                    foreach (var beforeActivity in before)
                    {
                        foreach (var afterActivity in after)
                        {
                            var precedence = new Precedence(total,
                            beforeActivity?.Id ?? 0, afterActivity?.Id ?? 0,
                            type,
                            task.MAX_WAIT_TIME ?? 0,
                            task.MOVE_TIME ?? 0, false);
                            beforeActivity?.AddFollowingActivity(afterActivity?.Id ?? 0);
                            afterActivity?.AddPrecedingActivity(beforeActivity?.Id ?? 0);
                            Precedences.Add(precedence);
                            total += 1;
                        }
                    }
                }
            }
            edsStopWatch.Stop(); _log.Debug("[로드 속도] LoadPrecedences 데이터 저장 {0}", edsStopWatch.Elapsed);
        }

        /// <summary>
        /// Each setup-time row becomes its own one-entry SetupTable on its resource, and rows for
        /// unknown resources are dropped. Item setup types are then set on every activity with that
        /// item id, so this must run after the activities are loaded.
        /// </summary>
        private void InitSetups()
        {
            var setupStopWatch = new Stopwatch(); setupStopWatch.Start();
            _log.Debug("Load setup");
            var setups = SppSetupTime;
            var itemSetupTypes = SppItemSetupType;
            foreach (var obj in setups)
            {
                var setupTable = new SetupTable(obj.SETUP_TYPE);
                setupTable.SetSetupTime(obj.FROM_VALUE, obj.TO_VALUE, obj.SETUP_TIME);
                GetResource(obj.RESOURCE_CODE)?.AddSetupTable(setupTable);
            }
            foreach (var type in itemSetupTypes)
            {
                var activities = GetActivities(a => a.ItemId == type.ITEM_ID);
                foreach (var activity in activities)
                {
                    activity.SetSetupTypeValue(type.SETUP_TYPE, type.TYPE_VALUE);
                }
            }
            setupStopWatch.Stop(); _log.Debug("[로드 속도] LoadSetups 데이터 저장 {0}", setupStopWatch.Elapsed);
        }
    }
}
