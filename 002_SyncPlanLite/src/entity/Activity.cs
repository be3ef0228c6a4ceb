using System;
using System.Collections.Generic;
using System.Linq;
using System.Text; 
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;
using SyncPlanLite.ports;

namespace SyncPlanLite.entity
{
    [Serializable]
    public class Activity : PersistableObject, IEquatable<Activity>
    {
        public long Id { get; set; }
        public string DisplayLabel { get; set; } = string.Empty;
        public bool Cut { get; set; }
        public bool IsCopied { get; set; }
        public bool IsViolation { get; set; }
        public bool Visible { get; set; }
        public bool IsAccessible { get; set; }
        public bool TaskAdded { get; set; }
        public bool TaskRemoved { get; set; }
        public bool ReadOnly { get; set; }
        public long OriginId { get; set; }
        public long TaskId { get; set; }
        public string? OperationName { get; set; }
        public string? OperationType { get; set; }
        public bool Breakable { get; set; }
        public bool LastOp { get; set; }
        public string CampaignId { get; set; } = string.Empty;
        public CampaignDisplayType CampaignDisplayType { get; set; }
        public string? SchMode { get; set; }
        public string? ItemName { get; set; }
        public long ScheduleId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public decimal ProcessTime { get; set; }
        public decimal Quantity { get; protected set; }
        public string OperationStatusName { get; set; } = string.Empty;
        /// <summary>
        /// Quantity is always kept as OriginQuantity minus MakeQuantity. Both setters recompute it,
        /// so setting either one updates the remaining quantity straight away.
        /// </summary>
        decimal _originQuantity;
        public decimal OriginQuantity
        {
            get => _originQuantity;
            set { _originQuantity = value; CalcQuantity(); }
        }
        decimal _makeQuantity;
        public decimal MakeQuantity {
            get => _makeQuantity;
            set { _makeQuantity = value; CalcQuantity(); }
        }
        public bool IsFixed { get; set; }
        public DateTime? FixStartTime { get; set; }
        public DateTime? OperationDueDate { get; set; }
        bool _applyFixStartTime;
        public bool ApplyFixStartTime { get => _applyFixStartTime;
            // Turning this on keeps an existing fixed start, or else takes PrepareStartTime.
            // Turning it off clears FixStartTime. Constructors and loaders write the backing field
            // directly, so a loaded FixStartTime is not overwritten.
            set { _applyFixStartTime = value; FixStartTime = value ? FixStartTime ?? PrepareStartTime : null; } }

        public bool IsFixedStartAnchored()
        {
            // Values within one day of DateTime.MinValue are treated as empty, so a date that has
            // been converted by a time zone near MinValue does not count as an anchor.
            return FixStartTime.HasValue && FixStartTime.Value > DateTime.MinValue.AddDays(1);
        }

        /// <summary>
        /// This rejects a move only when both config switches are on, the activity actually moved,
        /// and it has a real fixed start. It sets IsRefresh so that the bar is redrawn at its old
        /// position.
        /// </summary>
        public bool RejectLockedFixedStartMove(bool respectFixedStartOnPush, bool lockFixedStartActivity, bool moved)
        {
            if (!respectFixedStartOnPush || !lockFixedStartActivity || !moved || !IsFixedStartAnchored())
            {
                return false;
            }

            IsRefresh = true;
            return true;
        }
        public decimal SetupTime { get; set; }
        public DateTime PrepareStartTime { get; set; }
        public DateTime PrepareEndTime { get; set; }
        public decimal PrepareTime { get; set; }
        public DateTime TeardownStartTime { get; set; }
        public DateTime TeardownEndTime { get; set; }
        public decimal TeardownTime { get; set; }
        public int OperationStatus { get; set; }
        public decimal PrepareManCnt { get; set; }
        public decimal ProcessManCnt { get; set; }
        public decimal TeardownManCnt { get; set; }
        public bool IsParallel { get; set; }
        public int ResourceCnt { get; protected set; }
        int _oldResourceCnt;
        public string ColorCode { get; set; } = string.Empty;
        public string MoCode { get; set; } = string.Empty;
        public string SplitGroupKey { get; set; } = string.Empty;
        public string SeqNo { get; set; } = string.Empty;
        public string PlantCode { get; set; } = string.Empty;
        public string ItemCode { get; set; } = string.Empty;
        public string ItemId { get; set; } = string.Empty;
        public string RoutingCode { get; set; } = string.Empty;
        public string OperationCode { get; set; } = string.Empty;
        public string RoutingVer { get; set; } = string.Empty;
        public string BomVer { get; set; } = string.Empty;
        public string SptModel { get; set; } = string.Empty;
        public string SkillCode { get; set; } = string.Empty;
        public string? SubResourceCode { get; set; }
        public string? SubResource2Code { get; set; }
        public string PlannerNote { get; set; } = string.Empty;

        public Item Item { get; set; } = new Item();
        public string DivisionCode { get; set; } = string.Empty;
        public string ResourceCode { get; set; } = string.Empty;

        public string FixMode { get; set; } = "S";
        public string Description { get; set; } = string.Empty;
        public string MoDescription
        {
            get => MfgOrderData.GetDescription();
            set => MfgOrderData.SetDescription(value);
        }
        public string MfgNo { get; set; } = string.Empty;
        public string SoCode { get; set; } = string.Empty;
        public string SoNum { get; set; } = string.Empty;

        public MfgOrder MfgOrderData { get; set; } = new MfgOrder();

        public long PrevActivityId { get; set; }
        public long NextActivityId { get; set; }
        public bool IsModifiedEndTime { get; set; }
        protected bool FixedEndTime { get; set; }
        public List<Bor> Bors { get; set; } = new List<Bor>();
        public List<Boh> Bohs { get; set; } = new List<Boh>();
        public List<Bom> Boms { get; set; } = new List<Bom>();
        public Dictionary<string, decimal> Consume { get; set; } = new Dictionary<string, decimal>();
        public Dictionary<string, decimal> Produce { get; set; } = new Dictionary<string, decimal>();
        public List<BomCoproduct> BomCoproducts { get; set; } = new List<BomCoproduct>();
        public List<long> ReplicationActivities { get; set; } = new List<long>();
        public List<long> FollowingActivities { get; set; } = new List<long>();
        public List<long> PrecedingActivities { get; set; } = new List<long>();
        public string ApprovalStatus { get; set; }
        public bool IsApprovalStatus { get; set; }
        public bool IsUserEdited { get; set; }
        public DateTime EditedAt { get; set; }
        public string EditedReason { get; set; } = string.Empty;
        public Dictionary<string, string> SetupValueMap { get; set; } = new Dictionary<string, string>();

        public Activity() { }

        public Activity(long id)
        {
            Id = id;
        }

        public Activity(long id, SPP_OPERATION_TASK task)
            : this(
            id: id,
            task.ID,
            task.MO_CODE,
            task.SEQ_NO,
            task.PLANT_CODE,
            task.ITEM_CODE,
            task.ITEM_NAME,
            task.ITEM_ID,
            task.ROUTING_CODE,
            task.OPERATION_CODE,
            task.OPERATION_NAME,
            task.OPERATION_TYPE,
            task.ROUTING_VER,
            task.BOM_VER,
            task.BREAKABLE,
            task.LAST_OP,
            task.CAMPAIGN_ID,
            task.QUANTITY,
            task.SPT_MODEL,
            task.SCH_MODE)
        {
        }

        public Activity(long id, long taskId, string moCode, string seqNo, string plantCode, string itemCode, string itemName,
                        string itemId, string routingCode, string operationCode, string operationName, string operationType,
                        string routingVer, string bomVer, bool breakable, bool lastOp, string campaignId,
                        decimal quantity, string sptModel, string schMode)
        {
            ReadOnly = false;
            Id = id;
            TaskId = taskId;
            MoCode = moCode;
            SeqNo = seqNo;
            PlantCode = plantCode;
            ItemCode = itemCode;
            ItemName = itemName;
            ItemId = itemId;
            RoutingCode = routingCode;
            OperationCode = operationCode;
            OperationName = operationName;
            OperationType = operationType;
            RoutingVer = routingVer;
            BomVer = bomVer;
            Breakable = breakable;
            LastOp = lastOp;
            CampaignId = campaignId ?? string.Empty;
            Quantity = quantity;
            OriginQuantity = quantity;
            SchMode = schMode;
            SptModel = string.IsNullOrWhiteSpace(sptModel) ? "P" : sptModel;
        }
        public Activity(long id, string moCode, string seqNo, string itemCode, string itemId,
                        long scheduleId, string divisionCode, string resourceCode, string operationCode,
                        string campaignId, DateTime prepareStartTime, DateTime? prepareEndTime, DateTime startTime,
                        DateTime endTime, DateTime? teardownStartTime, DateTime teardownEndTime,
                        decimal setupTime, decimal prepareTime, decimal processTime, decimal teardownTime,
                        decimal quantity, decimal makeQuantity, bool isFixed, DateTime? fixStartTime,
                        int operationStatus, string operationStatusName)
        {
            ReadOnly = true;
            Id = id; MoCode = moCode; SeqNo = seqNo; ItemCode = itemCode; ItemId = itemId;
            ScheduleId = scheduleId; DivisionCode = divisionCode; ResourceCode = resourceCode;
            OperationCode = operationCode; CampaignId = campaignId; OriginQuantity = quantity;
            MakeQuantity = makeQuantity; CalcQuantity(); IsFixed = isFixed;
            // A persisted MinValue means no fixed start. It is normalized to null so that
            // ApplyFixStartTime comes out false.
            fixStartTime = (fixStartTime == DateTime.MinValue ? null : fixStartTime);
            FixStartTime = fixStartTime; _applyFixStartTime = fixStartTime != null;
            this.OperationStatus = operationStatus; OperationStatusName = operationStatusName;
            SetupTime = setupTime; PrepareTime = prepareTime; PrepareStartTime = prepareStartTime;
            // When the prepare or teardown boundaries are missing, they collapse onto the process
            // start or end, which gives zero-length phases.
            PrepareEndTime = prepareEndTime ?? startTime;
            StartTime = startTime; EndTime = endTime;
            TeardownTime = teardownTime; TeardownStartTime = teardownStartTime ?? endTime;
            TeardownEndTime = teardownEndTime; ProcessTime = processTime;
        }

        protected void CalcQuantity()
        {
            Quantity = OriginQuantity - MakeQuantity;
        }

        public void SetQuantity(decimal quantity)
        {
            OriginQuantity = quantity; Quantity = quantity;
        }

        public void SetMoQuantity(decimal quantity)
        {
            MfgOrderData.OriginQuantity = quantity;
            MfgOrderData.Quantity = quantity;
        }

        public void ApplyFixed(bool isFixed)
        {
            if (IsFixed != isFixed)
            {
                MfgOrderData.MarkMoFixedUpdated();
            }

            IsFixed = isFixed;
        }

        /// <summary>
        /// Makes IsFixed follow ApplyFixStartTime. It returns true only when the state actually
        /// changed, and it does nothing when the feature is disabled.
        /// </summary>
        public bool SyncFixedWithFixStartTime(bool enabled)
        {
            if (!enabled || IsFixed == ApplyFixStartTime)
            {
                return false;
            }

            SetFixed(ApplyFixStartTime);
            return true;
        }

        public bool AutoFixOnFixStartTime(bool enabled)
        {
            // Only pins the activity, never unpins it: the sync runs only when a fixed start is
            // applied.
            return ApplyFixStartTime && SyncFixedWithFixStartTime(enabled);
        }

        /// <summary>
        /// Fixing moves status 0 to 1. Unfixing resets the status to 0 unless it is 9, so status 9
        /// survives unfixing.
        /// </summary>
        public void SetFixed(bool isFixed)
        {
            ApplyFixed(isFixed);

            if (isFixed)
            {
                if (OperationStatus == 0)
                {
                    OperationStatus = 1;
                }
            }
            else
            {
                if (OperationStatus != 9)
                {
                    OperationStatus = 0;
                }
            }
        }

        public virtual object Clone()
        {
            // MemberwiseClone would share the lists and the order object with the source. The
            // precedence lists and MfgOrderData are copied so that edits to the clone stay
            // separate. Bors, Bohs, Boms and the dictionaries are still shared.
            var cloneActivity = (Activity) MemberwiseClone();
            cloneActivity.ReplicationActivities = ReplicationActivities.ConvertAll(a => a);
            cloneActivity.FollowingActivities = FollowingActivities.ConvertAll(a => a);
            cloneActivity.PrecedingActivities = PrecedingActivities.ConvertAll(a => a);
            cloneActivity.MfgOrderData = (MfgOrder) MfgOrderData.Clone();
            return cloneActivity;
        }
        public void Copy(Activity copyActivity)
        {
            // Identity and link fields are skipped so that the target keeps its own place in the
            // schedule graph. Every other public property, including MfgOrderData, is overwritten
            // by reflection.
            string[] notCopyPropertyNames = { "Id", "ScheduleId", "TaskId", "NextActivityId", "PrevActivityId",
                                              "PrecedingActivities", "FollowingActivities" };
            var propertyNames = typeof(Activity).GetProperties().Select(p => p.Name);
            foreach (string propertyName in propertyNames)
            {
                if (!notCopyPropertyNames.Contains(propertyName))
                {
                    object? value = FieldUtil.GetPropValue(copyActivity, propertyName);
                    FieldUtil.SetPropValue(this, propertyName, value);
                }
            }
        }

        public virtual void AddSchedule(SPP_OPERATION_SCHEDULE schedule, TimeConvert? timeConvert, string operationStatusName)
        {
            ScheduleId = schedule.ID;
            DivisionCode = schedule.DIVISION_CODE;
            SubResourceCode = schedule.SUB_RESOURCE_CODE;
            SubResource2Code = schedule.SUB_RESOURCE2_CODE;
            string resourceCode = schedule.RESOURCE_CODE;
            // An empty resource is normalized to "unassigned". GetQuantity, GetProcessingDuration
            // and IsUnassigned all depend on this literal.
            if (string.IsNullOrEmpty(resourceCode)) resourceCode = "unassigned";
            ResourceCode = resourceCode;
            // A missing sub-resource is filled from the matching BOR. GetBor filters on
            // SubResourceCode, so it runs before SubResourceCode is set from the BOR.
            if (string.IsNullOrEmpty(SubResourceCode) || string.IsNullOrEmpty(SubResource2Code))
            {
                var bor = GetBor(resourceCode);
                if (string.IsNullOrEmpty(SubResourceCode)) { SubResourceCode = bor?.SubResourceCode; }
                if (string.IsNullOrEmpty(SubResource2Code)) { SubResource2Code = bor?.SubResource2Code; }
            }
            CampaignId = schedule.CAMPAIGN_ID ?? string.Empty;
            OriginQuantity = schedule.QUANTITY;
            MakeQuantity = schedule.MAKE_QUANTITY;
            CalcQuantity();
            IsFixed = schedule._FIXED;
            FixMode = schedule.FIX_MODE;
            Description = schedule.DESCRIPTION;
            PlannerNote = schedule.PLANNER_NOTE;
            // A MinValue fixed start is treated as none, as in the read-only constructor. Without
            // timeConvert the stored value is used as is.
            var fixStartTime = schedule.FIXED_START_TIME == DateTime.MinValue ? null : timeConvert?.ToLocalDateTime(schedule.FIXED_START_TIME) ?? schedule.FIXED_START_TIME;
            var localPrepareStartTime = timeConvert?.ToLocalDateTime(schedule.PREPARE_START_TIME) ?? schedule.PREPARE_START_TIME;
            FixStartTime = fixStartTime;
            _applyFixStartTime = fixStartTime != null;
            OperationDueDate = timeConvert?.ToLocalDateTime(schedule.OPERATION_DUE_DATE) ?? schedule.OPERATION_DUE_DATE;
            OperationStatus = schedule.OPERATION_STATUS;
            OperationStatusName = operationStatusName;
            InitResourceCnt(schedule.RESOURCE_CNT);
            IsParallel = schedule.IS_PARALLEL;
            SetupTime = schedule.SETUP_TIME;
            PrepareTime = schedule.PREPARE_TIME;
            PrepareStartTime = localPrepareStartTime;
            var localStartTime = timeConvert?.ToLocalDateTime(schedule.START_TIME) ?? schedule.START_TIME;
            PrepareEndTime = timeConvert?.ToLocalDateTime(schedule.PREPARE_END_TIME) ?? schedule.PREPARE_END_TIME;
            StartTime = localStartTime;
            var localEndTime = timeConvert?.ToLocalDateTime(schedule.END_TIME) ?? schedule.END_TIME;
            EndTime = localEndTime;
            TeardownTime = schedule.TEARDOWN_TIME;
            TeardownStartTime = timeConvert?.ToLocalDateTime(schedule.TEARDOWN_START_TIME) ?? schedule.TEARDOWN_START_TIME;
            TeardownEndTime = timeConvert?.ToLocalDateTime(schedule.TEARDOWN_END_TIME) ?? schedule.TEARDOWN_END_TIME;
            ProcessTime = schedule.PROCESS_TIME;
            SkillCode = schedule.SKILL_CODE;
            if (schedule.COLOR_CODE != null)
            {
                ColorCode = schedule.COLOR_CODE;
            }
            // Needs ResourceCode and OriginQuantity to be set first, because the man counts scale
            // from the BOH that matches them.
            SetSkillCode();
        }
        public virtual void AddMfgOrder(MfgOrder mfgOrder, TimeConvert? timeConvert)
        {
            OriginQuantity = mfgOrder.OriginQuantity;
            MfgOrderData.CopyFrom(mfgOrder, timeConvert);
        }

        public virtual void AddMfgOrder(DateTime? dueDate, DateTime? releaseDate, DateTime? startDate, decimal progress,
                                        bool inScope, int demandType, int priority, string demandCode, string customerCode,
                                        decimal originQuantity)
        {
            MfgOrderData.SetDueDate(dueDate);
            MfgOrderData.SetReleaseDate(releaseDate);
            MfgOrderData.SetStartDate(startDate);
            MfgOrderData.SetProgress(progress);
            MfgOrderData.SetInScope(inScope);
            MfgOrderData.SetDemandType(demandType);
            MfgOrderData.SetPriority(priority);
            MfgOrderData.SetDemandCode(demandCode);
            MfgOrderData.SetCustomerCode(customerCode);
            OriginQuantity = originQuantity;
        }

        public void AddUnSchedule(DateTime startTime, DateTime endTime, decimal processTime)
        {
            ScheduleId = -1;
            DivisionCode = "unassigned";
            ResourceCode = "unassigned";
            MakeQuantity = decimal.Zero;
            IsFixed = false;
            _applyFixStartTime = false;
            OperationStatus = 0;
            OperationStatusName = string.Empty;
            IsParallel = false;
            SetupTime = decimal.Zero;
            PrepareTime = decimal.Zero;
            PrepareStartTime = startTime;
            PrepareEndTime = startTime;
            StartTime = startTime;
            EndTime = endTime;
            TeardownTime = decimal.Zero;
            TeardownStartTime = endTime;
            TeardownEndTime = endTime;
            ProcessTime = processTime;
            Visible = true;
        }

        public void AddBor(Bor bor)
        {
            Bors ??= new List<Bor>();
            if (Bors.IndexOf(bor) < 0)
            {
                Bors.Add(bor);
            }
        }

        public void AddBor(List<Bor> bor)
        {
            Bors ??= new List<Bor>();
            if (bor == null || bor.Count <= 0)
            {
                return;
            }
            Bors.AddRange(bor);
        }

        public Bor? GetBor()
        {
            return GetBor(ResourceCode);
        }

        public Bor? GetBor(string resourceCode)
        {
            if (!string.IsNullOrEmpty(SubResourceCode))
            {
                return Bors.Find(b => b.ResourceCode == resourceCode && b.SubResourceCode == SubResourceCode);
            }
            return Bors.Find(b => b.ResourceCode == resourceCode);
        }

        public void AddBohs(List<Boh> bohs)
        {
            Bohs ??= new List<Boh>();
            Bohs.AddRange(bohs);
        }

        public Boh? GetBoh()
        {
            return Bohs.Find(b => b.ResourceCode == ResourceCode);
        }

        public void AddFollowingActivity(long id)
        {
            FollowingActivities.Add(id);
        }

        public void AddPrecedingActivity(long id)
        {
            PrecedingActivities.Add(id);
        }
        public void SetIsDelay(SmartGanttConfiguration.system.ActivityDelayConfiguration config)
        {
            if (MfgOrderData.GetDueDate() == null || !LastOp)
            {
                return;
            }

            double diff = GetDiff(config.TimeUnit);

            // An early-completion value of 2 takes precedence over delay. Values: 1 when the slack
            // exceeds Delay, 0 when it is between 0 and Delay inclusive, -1 when negative. Only
            // the last operation of an order with a due date is rated.
            if (config.EarlyCompletedVisible && (diff > config.EarlyDelay))
            {
                MfgOrderData.SetIsDelay(2);
            }
            else if (diff > config.Delay)
            {
                MfgOrderData.SetIsDelay(1);
            }
            else if (diff <= config.Delay && diff >= 0)
            {
                MfgOrderData.SetIsDelay(0);
            }
            else
            {
                MfgOrderData.SetIsDelay(-1);
            }
        }

        private double GetDiff(string timeUnit)
        {
            // diff is the due date minus the teardown end, so positive means finishing before the
            // due date. An unknown time unit falls back to days.
            var diff = (MfgOrderData.GetDueDate() ?? DateTime.Now) - TeardownEndTime;
            double num;
            switch (CoreConstants.GetTimeUnit(timeUnit))
            {
                case TimeUnitType.Days:
                    num = diff.TotalDays;
                    break;
                case TimeUnitType.Hours:
                    num = diff.TotalHours;
                    break;
                case TimeUnitType.Minutes:
                    num = diff.TotalMinutes;
                    break;
                default:
                    num = diff.TotalDays;
                    break;
            }

            return num;
        }
        public void SetColorCode(List<SPC_GANTT_ACTIVITY_COLOR> ganttActivityColors, string segment,
                                 Resource? resource, Demand? demand)
        {
            // A colour already loaded from the schedule is kept. Among matching rules, the one
            // with the highest APPLY_ORDER wins because of OrderBy and then LastOrDefault.
            if (ColorCode == string.Empty)
            {
                var color = ganttActivityColors.FindAll((document) =>
                {
                    if (IsColorTableColumnMatch(document.SEGMENT, segment ?? string.Empty)
                        && IsColorTableColumnMatch(document.PLANT_CODE, PlantCode)
                        && IsColorTableColumnMatch(document.ITEM_CODE, ItemCode)
                        && IsColorTableColumnMatch(document.OPERATION_CODE, OperationCode)
                        && IsColorTableColumnMatch(document.RESOURCE_CODE, ResourceCode)
                        && IsColorTableColumnMatch(document.DIVISION_CODE, DivisionCode))
                    {
                        if ((HasItemAttr(document.ITEM_ATTR) || document.ITEM_ATTR == "*")
                            && (HasDemandAttr(document.DEMAND_ATTR, demand ?? new Demand()) || document.DEMAND_ATTR == "*")
                            && (HasResAttr(document.RES_ATTR, resource ?? new Resource()) || document.RES_ATTR == "*"))
                        {
                            return true;
                        }
                    }
                    return false;
                }).OrderBy((res) => res.APPLY_ORDER).LastOrDefault<SPC_GANTT_ACTIVITY_COLOR>();
                if (color != null) ColorCode = color.COLOR_CODE ?? string.Empty;
            }
        }

        public void SetSetupTypeValue(string setupType, string value)
        {
            if (!SetupValueMap.ContainsKey(setupType))
            {
                SetupValueMap.Add(setupType, value);
            }
        }

        public void SetSetupTime(double setupTime)
        {
            SetupTime = Convert.ToDecimal(setupTime);
        }

        public void SetSkillCode()
        {
            if (Bohs.Count <= 0)
            {
                return;
            }
            Boh? boh = Bohs.Find(b => b.ResourceCode == ResourceCode);
            if (boh == null)
                return;
            // "!" is treated like a blank skill code and gets replaced by the BOH skill.
            if (string.IsNullOrWhiteSpace(SkillCode) || SkillCode == "!")
            {
                SkillCode = boh.SkillCode;
            }
            decimal itemQuantity = boh.ItemQuantity;
            if (itemQuantity > decimal.Zero)
            {
                // Man counts are per BOH ItemQuantity and scale linearly. Example: ProcessManCnt 2
                // per 50 units at OriginQuantity 150 gives 6. A zero ItemQuantity uses the counts
                // as is, and a negative one leaves them unchanged.
                PrepareManCnt = boh.PrepareManCnt * OriginQuantity / itemQuantity;
                ProcessManCnt = boh.ProcessManCnt * OriginQuantity / itemQuantity;
                TeardownManCnt = boh.TeardownManCnt * OriginQuantity / itemQuantity;
                return;
            }
            if (itemQuantity == decimal.Zero)
            {
                PrepareManCnt = boh.PrepareManCnt;
                ProcessManCnt = boh.ProcessManCnt;
                TeardownManCnt = boh.TeardownManCnt;
            }
        }

        public virtual void RefreshFixStartTime()
        {
            FixStartTime = ApplyFixStartTime ? FixStartTime ?? PrepareStartTime : null;
        }

        public void ClearPrecedences()
        {
            PrecedingActivities.Clear();
            FollowingActivities.Clear();
        }
        
        public void RemoveFollowingActivity(long id)
        {
            FollowingActivities.Remove(id);
        }

        public void RemovePrecedingActivity(long id)
        {
            PrecedingActivities.Remove(id);
        }

        public decimal GetDuration()
        {
            return PrepareTime + ProcessTime + TeardownTime;
        }

        public double GetConvertPrepareTime()
        {
            return Convert.ToDouble(SetupTime + PrepareTime);
        }

        public double GetConvertProcessTime()
        {
            return Convert.ToDouble(ProcessTime);
        }

        public double GetConvertTeardownTime()
        {
            return Convert.ToDouble(TeardownTime);
        }

        public string GetOperationKey()
        {
            return GetKey(PlantCode, RoutingCode, RoutingVer, OperationCode);
        }

        public string GetBorKey()
        {
            if (!string.IsNullOrEmpty(SubResourceCode))
            {
                return GetKey(PlantCode, RoutingCode, RoutingVer, OperationCode, SubResourceCode);
            }
            return GetOperationKey();
        }

        public string GetItemKey()
        {
            return GetKey(PlantCode, ItemCode);
        }

        public string GetProductVersionKey()
        {
            return GetKey(PlantCode, ItemCode, GetProductVer());
        }

        public string GetRelationKey()
        {
            return GetKey(MoCode, OperationCode);
        }

        protected string GetCampaignKey()
        {
            return GetKey(MoCode, OperationCode, SeqNo);
        }

        public bool GetIsFixed()
        {
            return MfgOrderData.GetProgress() > decimal.Zero || IsFixed;
        }

        public bool IsFixedDuration()
        {
            return IsFixed && FixMode.Contains('D');
        }

        public void ScaleProcessTimeForQuantityChange(decimal previousQuantity, decimal newQuantity)
        {
            if (IsFixedDuration() && previousQuantity > decimal.Zero)
            {
                // Only fixed-duration activities scale. A previous quantity of zero or less leaves
                // ProcessTime unchanged, which avoids dividing by zero.
                ProcessTime = ProcessTime * newQuantity / previousQuantity;
            }
        }

        public string GetDemandCode()
        {
            var demandCode = MfgOrderData.GetDemandCode();
            var customerCode = MfgOrderData.GetCustomerCode();
            if (customerCode != "*" && !string.IsNullOrWhiteSpace(customerCode))
            {
                demandCode += $"({customerCode})";
            }
            return demandCode;
        }

        public string? GetSetupTypeValue(string setupType)
        {
            if (setupType == null)
            {
                return null;
            }
            if (!SetupValueMap.ContainsKey(setupType))
            {
                return null;
            }
            SetupValueMap.TryGetValue(setupType, out var value);
            return value;
        }
        public decimal GetQuantity(decimal processTime,
                                   SmartGanttConfiguration.system.RoundingModeCriteria roundingMode = SmartGanttConfiguration.system.RoundingModeCriteria.WHOLE,
                                   int digit = 1)
        {
            if (ResourceCode == null)
            {
                return decimal.Zero;
            }
            if (ResourceCode == "unassigned")
            {
                return Quantity;
            }
            decimal num = decimal.Zero;
            var bor = GetBor();
            if (bor != null)
            {
                if (bor.ItemQuantity == decimal.Zero)
                {
                    // A zero BOR ItemQuantity means TactTime is per whole order. A zero TactTime
                    // makes either branch throw DivideByZeroException.
                    num = NumberUtil.GetQuantityByRoundingModeAndDigit(roundingMode, digit, OriginQuantity / bor.TactTime * processTime);
                }
                else
                {
                    num = NumberUtil.GetQuantityByRoundingModeAndDigit(roundingMode, digit, processTime * bor.ItemQuantity / bor.TactTime);
                }
            }
            return num;
        }

        public decimal GetItemQuantity()
        {
            if (ResourceCode == null || ResourceCode == "unassigned")
            {
                return decimal.Zero;
            }
            var bor = GetBor();
            if (bor != null)
            {
                return bor.ItemQuantity;
            }
            return decimal.Zero;
        }
        public object GetValue(string code)
        {
            return GetType().GetProperty(code)?.GetValue(this, null) ?? string.Empty;
        }

        public void SetCampaignId()
        {
            CampaignId = LengthCheckCampaignId();
        }

        private string LengthCheckCampaignId()
        {
            string stringCampaign = GetCampaignKey();
            StringLengthAttribute? stringLengthAttribute = typeof(SPP_OPERATION_SCHEDULE).GetProperty(nameof(SPP_OPERATION_SCHEDULE.CAMPAIGN_ID))?.GetCustomAttributes(typeof(StringLengthAttribute), false).Cast<StringLengthAttribute>().SingleOrDefault();
            if (stringLengthAttribute != null)
            {
                int maxLength = stringLengthAttribute.MaximumLength;
                if (stringCampaign.Length > maxLength)
                {
                    return stringCampaign.Substring(0, maxLength);
                }
            }
            return stringCampaign;
        }

        public string GetCampaignId()
        {
            if (string.IsNullOrWhiteSpace(CampaignId))
            {
                return GetCampaignKey();
            }
            return CampaignId;
        }

        public virtual void SetUnassigned(DateTime startTime)
        {
            DivisionCode = "unassigned";
            ResourceCode = "unassigned";
            PrepareStartTime = startTime;
            PrepareEndTime = startTime.AddMinutes(GetConvertPrepareTime());
            StartTime = PrepareEndTime;
            EndTime = StartTime.AddMinutes(GetConvertProcessTime());
            TeardownStartTime = EndTime;
            TeardownEndTime = TeardownStartTime.AddMinutes(GetConvertTeardownTime());
        }

        public bool IsCompatible(string resourceCode)
        {
            if (resourceCode == "unassigned")
            {
                return true;
            }
            var bor = GetBor(resourceCode);
            if (bor != null)
            {
                return true;
            }
            return false;
        }

        public bool IsElasticTime()
        {
            return Bohs.Find(b => b.DivisionCode == DivisionCode && b.ResourceCode == ResourceCode && b.SkillCode == SkillCode)?.IsElasticTime
                   ?? true;
        }

        public bool IsPrepareTime(DateTime dateTime)
        {
            if (PrepareStartTime.CompareTo(dateTime) > 0)
            {
                return false;
            }
            return PrepareEndTime.CompareTo(dateTime) >= 0;
        }

        public bool IsTeardownTime(DateTime dateTime)
        {
            if (TeardownStartTime.CompareTo(dateTime) > 0)
            {
                return false;
            }
            return TeardownEndTime.CompareTo(dateTime) >= 0;
        }

        public virtual void SetDisplayLabel(string? labelText,
                                            SmartGanttConfiguration.info.ActivityDataGridColumn[]? columnInfos,
                                            object? src = null)
        {
            if (labelText == null)
            {
                DisplayLabel = string.Empty;
                return;
            }
            src ??= this;
            DisplayLabel = ReplaceValue(labelText, src, columnInfos);
        }

        public virtual string GetMergeValue(string mergeCriteria)
        {
            return ReplaceValue(mergeCriteria, this);
        }

        public virtual string GetToolTipText(string template,
                                             SmartGanttConfiguration.info.ActivityDataGridColumn[]? columnInfos = null)
        {
            return ReplaceValue(template, this, columnInfos);
        }

        protected virtual string ReplaceValue(string text, object src, SmartGanttConfiguration.info.ActivityDataGridColumn[]? columnInfos = null)
        {
            string value = text;
            foreach (Match column in SmartGanttConfiguration.util.GeneralRegex.Columns(text).Cast<Match>())
            {
                // The first character of the placeholder is upper-cased so that it matches the
                // property name.
                var value1 = $"{char.ToUpper(column.Groups[1].ToString()[0])}{column.Groups[1].ToString().Substring(1)}";
                var format = columnInfos?.FirstOrDefault(c => c.Code == value1)?.Format;
                var value2 = FieldUtil.GetPropValue(src, value1) ?? string.Empty;
                string replace;
                if (!string.IsNullOrEmpty(format) && value2 is IFormattable formattable)
                {
                    replace = formattable.ToString(format, null);
                } 
                else if (value2 is DateTime)
                {
                    // Dates always use a fixed 24-hour format. An explicit column format takes
                    // precedence, and plain numbers get thousands separators with no decimals.
                    replace = ((DateTime?)value2)?.ToString("yyyy/MM/dd HH:mm:ss") ?? string.Empty;
                }
                else if (value2 is IFormattable formattable2 &&
                         (value2 is int || value2 is long || value2 is float || value2 is double || value2 is decimal))
                {
                    replace = formattable2.ToString("#,##0", null);
                }
                else
                {
                    replace = value2?.ToString() ?? string.Empty;
                }
                value = value.Replace(column.Groups[0].ToString(), replace);
            }
            return value;
        }

        public void SetSeqNo()
        {
            // The sequence is built from the time of day down to microseconds. Two calls within
            // the same tick produce the same value.
            SeqNo = DateTime.Now.ToString("HHmmffffff");
        }

        public void SetResourceCnt(int resourceCnt)
        {
            _oldResourceCnt = ResourceCnt;
            ResourceCnt = resourceCnt;
        }

        public void InitResourceCnt(int resourceCnt)
        {
            ResourceCnt = resourceCnt;
            _oldResourceCnt = resourceCnt;
        }

        protected void UpdateOldResourceCnt(int resourceCnt)
        {
            _oldResourceCnt = resourceCnt;
        }

        public bool IsModifiedResourceCnt()
        {
            return !_oldResourceCnt.Equals(ResourceCnt);
        }

        public bool IsModified(Activity oldActivity)
        {
            return !oldActivity.PrepareStartTime.Equals(PrepareStartTime)
                    || !oldActivity.PrepareEndTime.Equals(PrepareEndTime)
                    || !oldActivity.StartTime.Equals(StartTime)
                    || !oldActivity.EndTime.Equals(EndTime)
                    || !oldActivity.TeardownStartTime.Equals(TeardownStartTime)
                    || !oldActivity.TeardownEndTime.Equals(TeardownEndTime)
                    || !oldActivity.PrepareTime.Equals(PrepareTime)
                    || !oldActivity.ProcessTime.Equals(ProcessTime)
                    || !oldActivity.TeardownTime.Equals(TeardownTime);
        }

        public decimal GetProcessTime(SmartGanttConfiguration.system.RoundingModeCriteria mode, bool useQuantity)
        {
            return GetProcessingDuration(mode, useQuantity);
        }
        protected virtual decimal GetProcessingDuration(SmartGanttConfiguration.system.RoundingModeCriteria mode, bool useQuantity)
        {
            if (ResourceCode == null)
            {
                return decimal.Zero;
            }
            if (ResourceCode == "unassigned")
            {
                return ProcessTime;
            }
            decimal num = decimal.Zero;
            var bor = GetBor();
            if (bor != null)
            {
                if (bor.ItemQuantity == decimal.Zero)
                {
                    num = bor.TactTime;
                }
                else
                {
                    decimal quantity = OriginQuantity;
                    if (useQuantity)
                    {
                        quantity = Quantity;
                    }

                    if (mode == SmartGanttConfiguration.system.RoundingModeCriteria.ROUND)
                    {
                        // Process minutes are quantity divided by ItemQuantity, times TactTime.
                        // Example: 130 units, ItemQuantity 50, TactTime 60 gives 156. Any mode
                        // other than ROUND or DECREASE rounds up.
                        num = Math.Round(quantity / bor.ItemQuantity * bor.TactTime);
                    }
                    else
                    {
                        if (mode == SmartGanttConfiguration.system.RoundingModeCriteria.DECREASE)
                        {
                            num = Math.Floor(quantity / bor.ItemQuantity * bor.TactTime);
                        }
                        else
                        {
                            num = Math.Ceiling(quantity / bor.ItemQuantity * bor.TactTime);
                        }
                    }
                }
            }
            // Parallel resources shorten the duration. A ResourceCnt of 0 leaves it unchanged, as
            // GetDurationResourceCnt shows.
            num = GetDurationResourceCnt(num);
            DebugUtil.TraceActivity($"Processing Duration {num}");
            return num;
        }

        public decimal GetPrepareTime()
        {
            if (ResourceCode == null)
            {
                return decimal.Zero;
            }
            if (Quantity < decimal.Zero)
            {
                return decimal.Zero;
            }
            var bor = GetBor();
            if (bor != null)
            {
                return GetDurationResourceCnt(bor.PrepareTime);
            }
            return GetDurationResourceCnt(PrepareTime);
        }

        public decimal GetTeardownTime()
        {
            if (ResourceCode == null)
            {
                return decimal.Zero;
            }
            if (Quantity < decimal.Zero)
            {
                return decimal.Zero;
            }
            var bor = GetBor();
            if (bor != null)
            {
                return GetDurationResourceCnt(bor.TeardownTime);
            }
            return GetDurationResourceCnt(TeardownTime);
        }

        public virtual decimal GetDurationResourceCnt(decimal duration)
        {
            if (ResourceCnt != 0)
            {
                // Integer ResourceCnt divides decimal minutes. Example: 90 minutes on 4 resources
                // gives 22.5.
                return duration / ResourceCnt;
            }
            return duration;
        }

        public virtual void Update(Activity editActivity)
        {
            UpdateTime(editActivity);
            UpdateFixStartTime(editActivity);
            if (EndTime != editActivity.EndTime)
            {
                IsModifiedEndTime = true;
                EndTime = editActivity.EndTime;
            }
        }

        public virtual void UpdateTime(Activity editActivity)
        {
            PrepareManCnt = editActivity.PrepareManCnt;
            ProcessManCnt = editActivity.ProcessManCnt;
            TeardownManCnt = editActivity.TeardownManCnt;
            // SetFixed may also change OperationStatus. Quantity is assigned directly here and is
            // then recomputed by the OriginQuantity and MakeQuantity setters that follow.
            SetFixed(editActivity.IsFixed);
            PrepareTime = editActivity.PrepareTime;
            TeardownTime = editActivity.TeardownTime;
            Description = editActivity.Description;
            SetMoDescription(editActivity.GetMoDescription());
            PlannerNote = editActivity.PlannerNote;
            ResourceCode = editActivity.ResourceCode;
            SubResourceCode = editActivity.SubResourceCode;
            SubResource2Code = editActivity.SubResource2Code;
            Quantity = editActivity.Quantity;
            OriginQuantity = editActivity.OriginQuantity;
            MakeQuantity = editActivity.MakeQuantity;
            Updated = true;

            MfgOrderData.SetMoUpdated(editActivity.GetMoUpdated());
        }

        public bool GetMoUpdated()
        {
            return MfgOrderData.GetMoUpdated();
        }

        public virtual void UpdateFixStartTime(Activity editActivity)
        {
            ApplyFixStartTime = editActivity.ApplyFixStartTime;
            FixStartTime = editActivity.FixStartTime;
        }

        public virtual void UpdateStartTimeWithoutBreak(Activity editActivity)
        {
            UpdateStartTimeWithoutBreak(editActivity.StartTime);
        }

        public virtual void UpdateStartTimeWithoutBreak(DateTime startTime)
        {
            StartTime = startTime;
            // Rebuilds the phases around the new process start: prepare runs backward from
            // StartTime, and process and teardown run forward. Calendar gaps are not considered.
            EndTime = StartTime.AddMinutes(GetConvertProcessTime());
            TeardownStartTime = EndTime;
            TeardownEndTime = TeardownStartTime.AddMinutes(GetConvertTeardownTime());
            PrepareEndTime = StartTime;
            PrepareStartTime = PrepareEndTime.AddMinutes(-GetConvertPrepareTime());
        }

        public virtual void UpdateParallel(bool isParallel)
        {
            if (IsParallel && !isParallel)
            {
                // Leaving parallel mode drops back to one resource and records the old count, so
                // IsModifiedResourceCnt reports true.
                SetResourceCnt(1);
            }
            IsParallel = isParallel;
        }

        public virtual bool IsUnassigned()
        {
            return ResourceCode != null && ResourceCode.Equals("unassigned");
        }

        public void SetCut(bool cut)
        {
            Cut = cut;
        }

        public string GetDescription()
        {
            if (!string.IsNullOrWhiteSpace(Description))
            {
                return Description;
            }
            return " ";
        }

        public void SetDescription(string description)
        {
            Description = description;
        }

        public string GetMoDescription()
        {
            var moDescription = MfgOrderData.GetDescription();
            return moDescription ?? string.Empty;
        }

        public void SetMoDescription(string description)
        {
            MfgOrderData.SetDescription(description);
        }

        public virtual Activity DivisionActivity(long id, decimal quantity)
        {
            var copyActivity = (Activity)Clone();
            copyActivity.SetSeqNo()  ;
            copyActivity.SetQuantity(quantity)  ;
            // This must run before the copy's own Quantity is read again. It scales against this
            // activity's Quantity, because SetQuantity has already overwritten the copy's value.
            // Example: a 100-unit fixed-duration bar with ProcessTime 600, split to 40, gives a
            // copy with ProcessTime 240.
            copyActivity.ScaleProcessTimeForQuantityChange(Quantity, quantity)  ;
            copyActivity.Id = id  ;
            copyActivity.SetupTime = decimal.Zero  ;
            copyActivity.PrepareTime = decimal.Zero  ;
            copyActivity.Added = true  ;
            copyActivity.TaskAdded = true;
            copyActivity.MfgOrderData.SetMoAdded(true);
            copyActivity.SetCampaignId();

            // The original loses its teardown because only the last part of a split keeps it,
            // while the new part drops setup and prepare. The original's quantity is not reduced
            // here.
            Updated = true;
            TeardownTime = decimal.Zero;

            return copyActivity;
        }

        public bool IsReplicationActivity()
        {
            return OriginId != 0;
        }

        public void UpdateReadOnlyActivityByValues(IPlanSession session,
                                                   string newResourceCode, DateTime newStart, DateTime newEnd,
                                                   bool isFixed)
        {
            SetFixed(isFixed);
            Updated = true;
            var newResource = session.Model.GetResource(newResourceCode);
            if (newResource == null)
            {
                return;
            }
            var model = session.Model;
            model.AddChartRecalcTargetDatas(this);

            var planStartTime = GetPlanStartTime(session);
            // When the plan start is earlier than the requested end, the bar is pinned so that it
            // ends exactly at the plan start day's midnight and keeps its original length, instead
            // of using the requested start and end.
            var isUnloadedTime = planStartTime.CompareTo(newEnd) < 0;

            // Duration is StartTime minus EndTime, so it is negative for a normal bar; adding it
            // to the plan start places the new start that many seconds before midnight of the
            // scenario start day. Example: a 2-hour bar gives -7200 s, so the start becomes 22:00
            // of the previous day.
            var durationSeconds = (StartTime - EndTime).TotalSeconds;
            var startTime = isUnloadedTime ? planStartTime.AddSeconds(durationSeconds) : newStart;
            var endTime = isUnloadedTime ? planStartTime : newEnd;
            ResourceCode = newResource.ResourceCode;
            DivisionCode = newResource.DivisionCode;
            PrepareStartTime = startTime;
            PrepareEndTime = startTime;
            StartTime = startTime;
            EndTime = endTime;
            TeardownStartTime = endTime;
            TeardownEndTime = endTime;

            model.AddChartRecalcTargetDatas(this);
        }

        private static DateTime GetPlanStartTime(IPlanSession session)
        {
            var scenarioStartTime = session.Model.ActiveScenario.StartTime;
            return new DateTime(scenarioStartTime.Year,
                                scenarioStartTime.Month,
                                scenarioStartTime.Day,
                                0,
                                0,
                                0,
                                DateTimeKind.Local);
        }

        public decimal GetQuantityByDateTime(DateTime date)
        {
            // A zero-length bar gives seconds = 0; the ratio then becomes infinity or NaN, and the
            // cast to decimal throws OverflowException. This measures the share remaining from
            // date to EndTime, not the share elapsed.
            var seconds = (EndTime - StartTime).TotalSeconds;
            var percent = (EndTime - date).TotalSeconds / seconds;
            var processTimePerPercent = (decimal) percent;
            var quantity = Quantity * processTimePerPercent;
            return quantity;
        }

        public void UpdateReSizeRightXReadOnlyByValues(IPlanSession session,
                                                       string newResourceCode, DateTime newStart, DateTime newEnd,
                                                       DateTime teardownEnd, bool isFixed)
        {
            SetFixed(isFixed);
            Updated = true;
            var newResource = session.Model.GetResource(newResourceCode);
            if (newResource == null)
            {
                return;
            }
            var model = session.Model;
            model.AddChartRecalcTargetDatas(this);

            var planStartTime = GetPlanStartTime(session);
            
            // Same rule as the move case: if the plan start precedes the new end, the start is
            // derived from the plan start minus the current length. The end still comes from the
            // teardown end the caller passed in.
            var startTime = planStartTime.CompareTo(newEnd) < 0 ?
               planStartTime.AddSeconds((StartTime - EndTime).TotalSeconds) :
               newStart;
            ResourceCode = newResource.ResourceCode;
            DivisionCode = newResource.DivisionCode;
            PrepareStartTime = startTime;
            PrepareEndTime = startTime;
            StartTime = startTime;
            EndTime = teardownEnd;
            TeardownStartTime = teardownEnd;
            TeardownEndTime = teardownEnd;

            model.AddChartRecalcTargetDatas(this);
        }

        public Activity DivisionReadOnlyActivity(long id, decimal quantity, DateTime dateTime)
        {
            var divisionActivity = (Activity)Clone();
            divisionActivity.SetSeqNo();
            divisionActivity.Quantity = quantity;
            divisionActivity.OriginQuantity = quantity;
            divisionActivity.Id = id;
            divisionActivity.StartTime = dateTime;
            divisionActivity.PrepareStartTime = dateTime;
            divisionActivity.PrepareEndTime = dateTime;
            divisionActivity.SetupTime = decimal.Zero;
            divisionActivity.PrepareTime = decimal.Zero;
            divisionActivity.Added = true;
            divisionActivity.SetCampaignId();

            Updated = true;
            TeardownTime = decimal.Zero;

            Quantity -= quantity;
            // The original bar ends one second before the split point, so the two parts never
            // share an instant on the chart.
            var teardownEnd = dateTime.AddSeconds(-1);
            EndTime = teardownEnd;
            TeardownStartTime = teardownEnd;
            TeardownEndTime = teardownEnd;

            return divisionActivity;
        }

        public Activity DivisionReadOnlyActivity(long id, decimal quantity)
        {
            var divisionActivity = (Activity)Clone();
            var dateTime = GetDateTimeByQuantity(quantity);
            divisionActivity.SetSeqNo();
            // In this overload the quantity argument is what the original keeps; the new piece
            // takes the remainder, the reverse of the overload above.
            divisionActivity.Quantity = Quantity - quantity;
            divisionActivity.Id = id;
            divisionActivity.StartTime = dateTime;
            divisionActivity.PrepareStartTime = dateTime;
            divisionActivity.PrepareEndTime = dateTime;
            divisionActivity.SetupTime = decimal.Zero;
            divisionActivity.PrepareTime = decimal.Zero;
            divisionActivity.Added = true;
            divisionActivity.SetCampaignId();

            Updated = true;
            TeardownTime = decimal.Zero;

            Quantity = quantity;
            var teardownEnd = dateTime.AddSeconds(-1);
            EndTime = teardownEnd;
            TeardownStartTime = teardownEnd;
            TeardownEndTime = teardownEnd;

            return divisionActivity;
        }
        public DateTime GetDateTimeByQuantity(decimal quantity)
        {
            var seconds = (EndTime - StartTime).TotalSeconds;
            // Divides by Quantity, so a zero Quantity makes this throw DivideByZeroException.
            // Example: a 10-hour bar of 100 units split at 25 gives a point 2.5 hours after
            // StartTime.
            var percent = quantity / Quantity;
            var processTimePerPercent = (double) percent;
            var duration = seconds * processTimePerPercent;
            return StartTime.AddSeconds(duration);
        }

        public object? GetPropertyValue(SmartGanttConfiguration.info.ColumnInfo info)
        {
            object src = this;
            if (!string.IsNullOrEmpty(info.TableName))
            {
                // The table name resolves to a type. The first property of that type on this class
                // becomes the source for the column value.
                var propertyType = TypeResolver.CoreDefault.Resolve(info.TableName);
                var property = GetType().GetProperties()
                    .ToList().Find(p => p.PropertyType == propertyType);
                if (property != default)
                {
                    src = property.GetValue(this) ?? string.Empty;
                }
            }
            return FieldUtil.GetPropValue(src, info.Code);
        }

        public object? GetPropertyValue(SmartGanttConfiguration.info.DataTableColumn info)
        {
            return FieldUtil.GetPropValue(this, info.Code);
        }

        public string? GetSubResourceCode()
        {
            if (string.IsNullOrEmpty(SubResourceCode))
            {
                return GetBor(ResourceCode)?.SubResourceCode;
            }
            return SubResourceCode;
        }

        public string? GetSubResource2Code()
        {
            if (string.IsNullOrEmpty(SubResource2Code))
            {
                return GetBor(ResourceCode)?.SubResource2Code;
            }
            return SubResource2Code;
        }

        #region Compare method
        public bool Equals(Activity? other)
        {
            if (other == null) return false;
            if (other.Id == Id
                && other.DisplayLabel == DisplayLabel
                && other.Visible == Visible
                && other.TaskAdded == TaskAdded
                && other.TaskRemoved == TaskRemoved
                && other.ReadOnly == ReadOnly
                && other.OriginId == OriginId
                && other.CampaignId == CampaignId
                && other.DivisionCode == DivisionCode
                && other.ResourceCode == ResourceCode
                && other.StartTime == StartTime
                && other.EndTime == EndTime
                && other.ProcessTime == ProcessTime
                && other.Quantity == Quantity
                && other.MakeQuantity == MakeQuantity
                && other.IsFixed == IsFixed
                && other.FixStartTime == FixStartTime
                && other.ApplyFixStartTime == ApplyFixStartTime
                && other.SetupTime == SetupTime
                && other.PrepareStartTime == PrepareStartTime
                && other.PrepareEndTime == PrepareEndTime
                && other.PrepareTime == PrepareTime
                && other.TeardownStartTime == TeardownStartTime
                && other.TeardownEndTime == TeardownEndTime
                && other.TeardownTime == TeardownTime
                && other.PrepareManCnt == PrepareManCnt
                && other.ProcessManCnt == ProcessManCnt
                && other.TeardownManCnt == TeardownManCnt
                && other.IsParallel == IsParallel
                && other.ResourceCnt == ResourceCnt
                && other.MfgOrderData.GetProgress() == MfgOrderData.GetProgress()
                && other.MfgOrderData.GetDescription() == MfgOrderData.GetDescription()
                && other.Description == Description
                && other.MfgOrderData.GetIsDelay() == MfgOrderData.GetIsDelay()
                && other.GetMoUpdated() == GetMoUpdated()
                && other.PrevActivityId == PrevActivityId
                && other.NextActivityId == NextActivityId
                )
                return true;
            return false;
        }

        public override bool Equals(object? obj)
        {
            if (obj == null)
                return false;
            if (obj is not Activity new_obj)
            {
                return false;
            }
            return Equals(new_obj);
        }

        public override int GetHashCode()
        {
            return (Id, DisplayLabel, Visible, TaskAdded, TaskRemoved, ReadOnly, OriginId
                       , CampaignId, DivisionCode, ResourceCode, StartTime, EndTime, ProcessTime, Quantity
                       , MakeQuantity, IsFixed, FixStartTime, ApplyFixStartTime,
                   SetupTime, PrepareStartTime, PrepareEndTime, PrepareTime, TeardownStartTime, TeardownEndTime, TeardownTime,
                   PrepareManCnt, ProcessManCnt, TeardownManCnt, IsParallel, ResourceCnt, MfgOrderData.GetProgress(), GetDescription(),
                   GetMoDescription(), MfgOrderData.GetIsDelay(), GetMoUpdated(), PrevActivityId, NextActivityId
                       )
                .GetHashCode();
        }
        #endregion
        #region Compare color table string method
        public static bool IsColorTableColumnMatch(string dbStr, string actStr)
        {
            // "*" matches anything. A trailing % means prefix, a leading % means suffix, and both
            // mean contains. Example: "AB%" matches "ABC".
            if(dbStr == actStr || dbStr == "*")            {
                return true;
            } 
            if (HasPercentLast(dbStr) && IsStartWith(actStr, dbStr))            {
                return true;
            } 
            if (HasPercentFirst(dbStr) && IsEndWith(actStr, dbStr))            {
                return true;
            }
            // The match needs at least two characters. A single "%" passes the prefix check
            // earlier, because an empty prefix matches every string.
            return HasPercentFistLast(dbStr) && IsContains(actStr, dbStr);
        }

        public static bool HasPercentFirst(string str)
        {
            return str.FirstOrDefault() == '%';
        }

        public static bool HasPercentLast(string str)
        {
            return str.LastOrDefault() == '%';
        }

        public static bool HasPercentFistLast(string str)
        {
            return HasPercentFirst(str) && HasPercentLast(str);
        }

        public static bool IsStartWith(string targetStr, string str)
        {
            return targetStr.StartsWith(str.Substring(0, str.Length - 1));
        }

        public static bool IsEndWith(string targetStr, string str)
        {
            return targetStr.EndsWith(str.Substring(1, str.Length - 1));
        }

        public static bool IsContains(string targetStr, string str)
        {
            return targetStr.Contains(str.Substring(1, str.Length - 2));
        }
        #endregion
        #region Compare color table item attr method
        public bool HasItemAttr(string str)
        {
            // The rule must have the form Name=value. A string without "=" under a known name
            // throws IndexOutOfRangeException; an unknown name returns false.
            string[] strSplit = str.Split('=');
            switch (strSplit[0])
            {
                case "ItemAttr01":  if (Item.ItemAttr01 == strSplit[1]) return true; break;
                case "ItemAttr02":  if (Item.ItemAttr02 == strSplit[1]) return true; break;
                case "ItemAttr03":  if (Item.ItemAttr03 == strSplit[1]) return true; break;
                case "ItemAttr04":  if (Item.ItemAttr04 == strSplit[1]) return true; break;
                case "ItemAttr05":  if (Item.ItemAttr05 == strSplit[1]) return true; break;
                case "ItemAttr06":  if (Item.ItemAttr06 == strSplit[1]) return true; break;
                case "ItemAttr07":  if (Item.ItemAttr07 == strSplit[1]) return true; break;
                case "ItemAttr08":  if (Item.ItemAttr08 == strSplit[1]) return true; break;
                case "ItemAttr09":  if (Item.ItemAttr09 == strSplit[1]) return true; break;
                case "ItemAttr10":  if (Item.ItemAttr10 == strSplit[1]) return true; break;
                case "ItemAttr11":  if (Item.ItemAttr11 == strSplit[1]) return true; break;
                case "ItemAttr12":  if (Item.ItemAttr12 == strSplit[1]) return true; break;
                case "ItemAttr13":  if (Item.ItemAttr13 == strSplit[1]) return true; break;
                case "ItemAttr14":  if (Item.ItemAttr14 == strSplit[1]) return true; break;
                case "ItemAttr15":  if (Item.ItemAttr15 == strSplit[1]) return true; break;
            }
            return false;
        }

        public static bool HasDemandAttr(string str, Demand demand)
        {
            string[] strSplit = str.Split('=');
            switch (strSplit[0])
            {
                case "DemandAttr01": if (demand.DemandAttr01 == strSplit[1]) return true; break;
                case "DemandAttr02": if (demand.DemandAttr02 == strSplit[1]) return true; break;
                case "DemandAttr03": if (demand.DemandAttr03 == strSplit[1]) return true; break;
                case "DemandAttr04": if (demand.DemandAttr04 == strSplit[1]) return true; break;
                case "DemandAttr05": if (demand.DemandAttr05 == strSplit[1]) return true; break;
                case "DemandAttr06": if (demand.DemandAttr06 == strSplit[1]) return true; break;
                case "DemandAttr07": if (demand.DemandAttr07 == strSplit[1]) return true; break;
                case "DemandAttr08": if (demand.DemandAttr08 == strSplit[1]) return true; break;
                case "DemandAttr09": if (demand.DemandAttr09 == strSplit[1]) return true; break;
                case "DemandAttr10": if (demand.DemandAttr10 == strSplit[1]) return true; break;
            }
            return false;
        }

        public static bool HasResAttr(string str, Resource resource)
        {
            string[] strSplit = str.Split('=');
            switch (strSplit[0])
            {
                case "ResAttr01": if (resource.ResAttr01 == strSplit[1]) return true; break;
                case "ResAttr02": if (resource.ResAttr02 == strSplit[1]) return true; break;
                case "ResAttr03": if (resource.ResAttr03 == strSplit[1]) return true; break;
                case "ResAttr04": if (resource.ResAttr04 == strSplit[1]) return true; break;
                case "ResAttr05": if (resource.ResAttr05 == strSplit[1]) return true; break;
                case "ResAttr06": if (resource.ResAttr06 == strSplit[1]) return true; break;
                case "ResAttr07": if (resource.ResAttr07 == strSplit[1]) return true; break;
                case "ResAttr08": if (resource.ResAttr08 == strSplit[1]) return true; break;
                case "ResAttr09": if (resource.ResAttr09 == strSplit[1]) return true; break;
                case "ResAttr10": if (resource.ResAttr10 == strSplit[1]) return true; break;
            }
            return false;
        }
        #endregion
        
        public virtual void UpdateByValues(IPlanSession session, bool pressTheCtrl,
            Resource newResource, DateTime prepareStart, DateTime newStart, DateTime newEnd, DateTime teardownEnd,
            bool isFixed, string description, string oldResourceCode, DateTime oldStartTime)
        {
            // 手動調整時間防呆 - 出口檢查
            var respectFixedStartOnPush = session.Model.RespectFixedStartOnPush;
            var lockFixedStartActivity = session.Model.LockFixedStartActivity;
            // When fixed starts are both respected and locked, an anchored activity may not change
            // resource or start; the update is dropped and a notice is shown.
            if (respectFixedStartOnPush && lockFixedStartActivity && IsFixedStartAnchored())
            {
                // 攔截拖曳或編輯
                if (newResource.ResourceCode != oldResourceCode || newStart != oldStartTime)
                {
                    session.Notifications.Information("FixedStartLockedMsg");
                    return; // 不作任何更新
                }
            }

            var model = session.Model;
            model.AddChartRecalcTargetDatas(this);

            // Must run before EndTime is overwritten, because it compares newEnd with the current
            // EndTime and may recompute the quantity from it.
            ModifiedEndTime(session, newEnd);
            SetFixed(isFixed);
            if (Added == false) Updated = true;
            ResourceCode = newResource.ResourceCode;
            DivisionCode = newResource.DivisionCode;
            PrepareStartTime = prepareStart;
            StartTime = newStart;
            // An end time that was manually fixed on this edit is kept, not taken from the drag.
            if (!IsFixedEndTime())
            {
                EndTime = newEnd;
            }

            TeardownEndTime = teardownEnd;

            MfgOrderData.SetDescription(description);

            SetSkillCode();
            model.UpdateValidResourceCnt(this);
            // An activity moved off the unassigned lane with no resource count takes the
            // resource's quantity as its count.
            if (ResourceCode != "unassigned" && oldResourceCode == "unassigned" && ResourceCnt <= 0)
            {
                SetResourceCnt(newResource.Quantity);
            }
            if (ResourceCode != null && ResourceCode != "unassigned")
            {
                model.RefreshSequences(ResourceCode);
            }
            model.RecalcDuration(this, ResourceCode != oldResourceCode, false);
            
            if (oldResourceCode != null && ResourceCode != oldResourceCode)
            {
                model.RefreshSequences(oldResourceCode);
                model.AddHistogramRecalcTargetDatas(oldResourceCode);
            }
            var moveEarlier = oldStartTime.CompareTo(StartTime) > 0;
            // Precedences are kept when the Ctrl state matches the configured move-alone setting.
            var disableClearPrecedences = session.UserConfig.Gantt.IsMoveAloneByPressTheCtrl == pressTheCtrl;
            if (ResourceCode != null && ResourceCode != "unassigned")
            {
                if (oldResourceCode == "unassigned")
                {
                    if (respectFixedStartOnPush)
                    {
                        ApplyFixStartTime = session.UserConfig.Gantt.AssignActivityFixStartTime;
                        if (ApplyFixStartTime) FixStartTime = PrepareStartTime;
                        AutoFixOnFixStartTime(session.AutoFixedOnFixStartTime);
                    }
                }
                else
                {
                    // A move of an anchored activity re-anchors it at its new prepare start, so
                    // the next push respects where it was dropped.
                    if (respectFixedStartOnPush && IsFixedStartAnchored() && oldStartTime != StartTime)
                    {
                        FixStartTime = PrepareStartTime;
                    }
                }
                model.AdjustTimes(this, moveEarlier, disableClearPrecedences);
            }
            model.SetDelay(true, true);
            // Activities put back on the unassigned lane are always fixed with a fixed start.
            if (ResourceCode == "unassigned")
            {
                SetFixed(true);
                ApplyFixStartTime = true;
            }
            else if (!respectFixedStartOnPush && oldResourceCode == "unassigned")
            {
                ApplyFixStartTime = session.UserConfig.Gantt.AssignActivityFixStartTime;
                AutoFixOnFixStartTime(session.AutoFixedOnFixStartTime);
            }

            if (session.SystemConfig.UseReplicationActivity && (ResourceCnt > 1))
            {
                model.RefreshReplicationActivities(this);
            }

            // These one-shot flags are cleared at the end, so the preserved end time applies to
            // this edit only.
            if (IsModifiedEndTime)
            {
                IsModifiedEndTime = false;
            }

            if (FixedEndTime)
            {
                FixedEndTime = false;
            }
        }

        public bool IsFixedEndTime()
        {
            return IsModifiedEndTime && FixedEndTime;
        }

        private void ModifiedEndTime(IPlanSession session, DateTime newEnd)
        {
            if (newEnd != EndTime && IsModifiedEndTime)
            {
                var modifiedEndTimeConfig = session.SystemConfig.ActivityFixedEndTime;
                var model = session.Model;
                var resource = session.Model.GetResource(ResourceCode);
                if (resource != null)
                {
                    // The manually chosen end is aligned to the resource calendar before the
                    // quantity is derived from the span.
                    var calcEdnTime = resource.CalcEndTime(EndTime, SptType.Process);
                    if (calcEdnTime != EndTime)
                    {
                        EndTime = calcEdnTime;
                    }
                }
                var quantity = model.GetActivityQuantityByDateTime(this, StartTime, EndTime,
                                                                   modifiedEndTimeConfig.RoundingMode,
                                                                   modifiedEndTimeConfig.Digit);
                SetQuantity(quantity);
                FixedEndTime = session.ActivityFixedEndTime;
            }
        }

        public void CheckUnassignedActivitySize(SmartGanttConfiguration.user.UnassignedSizeConfiguration unassignedSize)
        {
            if (ResourceCode != "unassigned" || !unassignedSize.AdjustSize)
            {
                return;
            }
            double unassignedDuration = 0.0;
            switch (unassignedSize.TimeScale)
            {
                case "Days":
                    unassignedDuration = (EndTime - StartTime).TotalDays;
                    break;
                case "Hours":
                    unassignedDuration = (EndTime - StartTime).TotalHours;
                    break;
                case "Minutes":
                    unassignedDuration = (EndTime - StartTime).TotalMinutes;
                    break;
            }
            if (unassignedDuration > unassignedSize.Count)
            {
                // Long unassigned bars are clipped to the configured length for display. Example:
                // Count 2 in Hours gives StartTime plus 120 minutes. An unknown time scale makes
                // the duration 0, so nothing is clipped.
                var endTime = StartTime.Add(TimeSpan.FromMinutes(unassignedSize.Count * GetMinutesMultiplier(unassignedSize.TimeScale)));
                PrepareEndTime = endTime;
                EndTime = endTime;
                TeardownEndTime = endTime;
            }
        }

        private double GetMinutesMultiplier(string timeScale)
        {
            return timeScale switch
            {
                "Days" => 1440,
                "Hours" => 60,
                _ => 1
            };
        }

        public override string ToString()
        {
            var buff = new StringBuilder()
             .AppendFormat("Id: {0}, Cut: {1}, IsViolation: {2}, DisplayLabel: {3}, Visible: {4}, ",
                 Id, Cut, IsViolation, DisplayLabel, Visible)
             .AppendFormat("IsAccessible: {0}, TaskAdded: {1}, TaskRemoved: {2}, ReadOnly: {3}, ",
                 IsAccessible, TaskAdded, TaskRemoved, ReadOnly)
             .AppendFormat("OriginId: {0}, ColorCode: {1}, TaskId: {2}, MoCode: {3}, SeqNo: {4}, ",
                 OriginId, ColorCode, TaskId, MoCode, SeqNo)
             .AppendFormat("PlantCode: {0}, ItemCode: {1}, ItemId: {2}, RoutingCode: {3}, OperationCode: {4}, ",
                 PlantCode, ItemCode, ItemId, RoutingCode, OperationCode)
             .AppendFormat("OperationName: {0}, OperationType: {1}, RoutingVer: {2}, BomVer: {3}, Breakable: {4}, ",
                 OperationName, OperationType, RoutingVer, BomVer, Breakable)
             .AppendFormat("LastOp: {0}, CampaignId: {1}, SchMode: {2}, SptModel: {3}, SkillCode: {4}, ",
                 LastOp, CampaignId, SchMode, SptModel, SkillCode)
             .AppendFormat("ItemName: {0}, ScheduleId: {1}, DivisionCode: {2}, ResourceCode: {3}, StartTime: {4}, ",
                 ItemName, ScheduleId, DivisionCode, ResourceCode, StartTime)
             .AppendFormat("EndTime: {0}, ProcessTime: {1}, Quantity: {2}, IsFixed: {3}, FixStartTime: {4}, ",
                 EndTime, ProcessTime, Quantity, IsFixed, FixStartTime)
             .AppendFormat("ApplyFixStartTime: {0}, SetupTime: {1}, PrepareStartTime: {2}, PrepareEndTime: {3}, ",
                 ApplyFixStartTime, SetupTime, PrepareStartTime, PrepareEndTime)
             .AppendFormat("PrepareTime: {0}, TeardownStartTime: {1}, TeardownEndTime: {2}, TeardownTime: {3}, ",
                 PrepareTime, TeardownStartTime, TeardownEndTime, TeardownTime)
             .AppendFormat("MfgNo: {0}, SoCode: {1}, SoNum: {2}, OperationStatus: {3}, OperationStatusName: {4}, ",
                 MfgNo, SoCode, SoNum, OperationStatus, OperationStatusName)
             .AppendFormat("PrepareManCnt: {0}, ProcessManCnt: {1}, TeardownManCnt: {2}, IsParallel: {3}, ",
                 PrepareManCnt, ProcessManCnt, TeardownManCnt, IsParallel)
             .AppendFormat(
                 "ResourceCnt: {0}, Progress: {1}, Description: {2}, MoDescription: {3}, IsDelay: {4}, MoUpdated: {5}, ",
                 ResourceCnt, MfgOrderData.GetProgress(), GetDescription(), GetMoDescription(),
                 MfgOrderData.GetIsDelay(), GetMoUpdated())
             .AppendFormat("CustomerCode: {0}", MfgOrderData.GetCustomerCode());
            return buff.ToString();
        }

        public virtual bool UpdateReSizeRightXActivityByValues(IPlanSession session, DateTime teardownEndTime)
        {
            var rightResizeConfig = session.SystemConfig.ActivityRightXResize;
            var model = session.Model;
            if (!rightResizeConfig.ActivityEnabled)
            {
                return false;
            }
            if (string.IsNullOrEmpty(FixMode))
            {
                FixMode = "S";
            }

            IsModifiedEndTime = true;
            FixedEndTime = session.ActivityFixedEndTime;
            if (session.AutoFixedOnEdit && !IsFixed)
            {
                SetFixed(true);
            }
            EndTime = teardownEndTime;
            Resource? resource = null;
            var canResizeByDuration = false;
            if (rightResizeConfig.QuantityMode == SmartGanttConfiguration.system.RightResizeQuantityModeCriteria.Duration
                && GetIsFixed()
                && ResourceCode != "unassigned"
                && teardownEndTime > StartTime)
            {
                resource = model.GetResource(ResourceCode);
                canResizeByDuration = resource != null;
            }

            if (canResizeByDuration)
            {
                // Marking the activity fixed-duration with "D" stops later quantity changes from
                // losing the resized length.
                if (!FixMode.Contains('D'))
                {
                    FixMode += "D";
                }

                // Available process minutes are the calendar duration minus teardown, with a floor
                // of zero, divided across resources. A capacity factor in (0,1] stretches the
                // result. Example: factor 0.5 doubles it.
                var availableDuration = resource.GetDuration(StartTime, teardownEndTime)
                                        - GetConvertTeardownTime();
                if (availableDuration < 0)
                {
                    availableDuration = 0;
                }

                decimal newProcessTime = GetDurationResourceCnt(Convert.ToDecimal(availableDuration));
                if (resource.CapaFactor > decimal.Zero && resource.CapaFactor <= decimal.One)
                {
                    newProcessTime /= resource.CapaFactor;
                }

                ProcessTime = newProcessTime;
            } 
            else
            {
                // Without duration mode, the new end determines the quantity, and ProcessTime then
                // scales only when the activity is fixed-duration.
                var originQuantity = Quantity;
                var newQuantity = model.GetActivityQuantityByDateTime(this, StartTime, teardownEndTime,
                                                                  rightResizeConfig.RoundingMode,
                                                                  rightResizeConfig.Digit);
                SetQuantity(newQuantity);
                ScaleProcessTimeForQuantityChange(originQuantity, newQuantity);
            }

            Updated = true;
            model.RecalcDuration(this, false, false);
            model.AdjustTimes(this, false, true);
                IsModifiedEndTime = false;
                FixedEndTime = false;

            return true;
        }

        public void SetIsCopied(bool copied)
        {
            IsCopied = copied;
        }

        internal void SetIsFixed(SmartGanttConfiguration.system.ActivityCopyAndPasteConfiguration configuration)
        {
            if (configuration.KeepFixed == false && IsCopied )
            {
                ApplyFixed(false);
            }
        }

        internal void SetMoQuantityUpdated(bool moQuantityUpdated)
        {
            MfgOrderData.SetMoQuantityUpdated(moQuantityUpdated);
        }
        public static Activity Of(DateTime pasteDate, string pasteGroup)
        {
            return new Activity()
            {
                StartTime = pasteDate,
                EndTime = pasteDate,
                PrepareStartTime = pasteDate,
                PrepareEndTime = pasteDate,
                TeardownStartTime = pasteDate,
                TeardownEndTime = pasteDate,
                ResourceCode = pasteGroup,
            };
        }

        public void CalcEndTime(Resource resource)
        {
            if (!IsFixedEndTime())
            {
                EndTime = resource.CalcEndTime(StartTime, GetConvertProcessTime(), SptType.Process, SptModel);
            }
        }

        public void Reset()
        {
            Added = false;
            TaskAdded = false;
            Updated = false;
            MfgOrderData.SetMoUpdated(false);
            MfgOrderData.MoFixedUpdatedSeq = 0L;
        }

        public bool GetMoAdded()
        {
            return MfgOrderData.GetMoAdded();
        }

        public int GetDemandType()
        {
            return MfgOrderData.GetDemandType();
        }

        public DateTime? GetReleaseDate()
        {
            return MfgOrderData.GetReleaseDate();
        }

        public DateTime? GetDueDate()
        {
            return MfgOrderData.GetDueDate();
        }

        public DateTime? GetStartDate()
        {
            return MfgOrderData.GetStartDate();
        }

        public int GetPriority()
        {
            return MfgOrderData.GetPriority();
        }

        public bool GetInScope()
        {
            return MfgOrderData.GetInScope();
        }

        public bool GetMoQuantityUpdated()
        {
            return MfgOrderData.GetMoQuantityUpdated();
        }

        public long GetMoFixedUpdatedSeq()
        {
            return MfgOrderData.GetMoFixedUpdatedSeq();
        }

        public void SetMoUpdated(bool moUpdated)
        {
            MfgOrderData.SetMoUpdated(moUpdated);
        }

        public int GetIsDelay()
        {
            return MfgOrderData.GetIsDelay();
        }

        public void SetIsDelay(int isDelay)
        {
            MfgOrderData.SetIsDelay(isDelay);
        }

        public void SetMoAdded(bool moAdded)
        {
            MfgOrderData.SetMoAdded(moAdded);
        }

        public void SetDemandCode(string demandCode)
        {
            MfgOrderData.SetDemandCode(demandCode);
        }

        public void SetDueDate(DateTime dueDate)
        {
            MfgOrderData.SetDueDate(dueDate);
        }

        public void ShiftAfterEndTime(DateTime endTime)
        {
            StartTime = endTime.AddMinutes((double) PrepareTime);
            Updated = true;
        }

        public bool IsLockedDuration(bool? useParameterLockedDuration, DateTime? lockedDuration)
        {
            if (useParameterLockedDuration == null)
            {
                return false;
            }
            if (useParameterLockedDuration == false)
            {
                return false;
            }
            if (IsFixed == false)
            {
                return false;
            }
            // The duration is locked only for fixed activities that start before the lock time and
            // only when the parameter is explicitly true.
            if (lockedDuration == null || PrepareStartTime >= lockedDuration)
            {
                return false;
            }

            return true;
        }
        public virtual void SetNewMoCode()
        {
            if (string.IsNullOrEmpty(MoCode))
                return;
            string newMoCode = DateTime.Now.ToString("ddHHmmffff");
            if (MoCode.Length >= 10)
            {
                // A 10-digit timestamp suffix from an earlier copy is replaced rather than added
                // to, so repeated copies do not keep growing the code.
                string suffix = MoCode.Substring(MoCode.Length - 10);
                if (suffix.All(char.IsDigit) && TimestampUtil.IsValidTimestampFormat(suffix))
                {
                    MoCode = MoCode.Substring(0, MoCode.Length - 10) + newMoCode;
                    return;
                }
            }
            MoCode += newMoCode;
        }

        public virtual void ChangeItemCode(Item? item)
        {
            if (item == null)
                return;
            ItemCode = item.ItemCode;
            ItemName = item.ItemName;
            ItemId = item.ItemId;
            RoutingCode = item.RoutingCode;
            Item = item;
            Updated = true;
            MfgOrderData.MoUpdated = true;
        }

        public virtual void SetApprovalStatus(GanttModel model, string? scheduleApprovalStatus)
        {
            ApprovalStatus = scheduleApprovalStatus;
            IsApprovalStatus = model.IsApprovalStatus(ApprovalStatus);
        }

        public virtual void SetApprovalStatus(string scheduleApprovalStatus)
        {
            if (!IsApprovalStatus)
            {
                return;
            }
            ApprovalStatus = scheduleApprovalStatus;
            Updated = true;
        }
        public string GetProductVer()
        {
            return MfgOrderData.ProductVer;
        }

        public void UpdateProductVersions(Activity activity, IPlanSession session)
        {
            // 先更新目标工序自身的产品版本信息
            UpdateOwnProductVersion(activity, session);
            
            // 同时更新与目标工序相同工单的其他工序
            UpdateSiblingProductVersions(activity, session);
        }

        public void UpdateOwnProductVersion(Activity activity, IPlanSession session)
        {
            var model = session.Model;
            
            // 更新目标工序自身的产品版本信息
            MfgOrderData.UpdateProductVersion(activity);
            RoutingVer = model.GetRoutingVer(activity);
            UpdateBors(this, model);
            Updated = true;
        }

        public void UpdateSiblingProductVersions(Activity activity, IPlanSession session)
        {
            var model = session.Model;
            
            // 查找所有相同工单的其他工序
            var sameMoActivities = model.Activities.FindAll(a => a.MoCode == MoCode && a.Id != Id && a.OperationStatus != 9);
            
            // 获取当前工序的产品版本信息作为基础
            string newRoutingVer = RoutingVer;
            
            foreach (var sameMoActivity in sameMoActivities)
            {
                // 更新产品版本信息
                sameMoActivity.RoutingVer = newRoutingVer;
                sameMoActivity.MfgOrderData.UpdateProductVersion(activity);
                
                // 更新BOR信息
                UpdateBors(sameMoActivity, model);
                
                sameMoActivity.Updated = true;
                model.RecalcDuration(sameMoActivity, false, false);
                model.AdjustTimes(sameMoActivity, false, true);
            }
        }

        private void UpdateBors(Activity activity, GanttModel model)
        {
            string borKey = activity.GetBorKey();
            // When no BOR is found for the key, the activity keeps its current BOR list.
            model.GetBors().TryGetValue(borKey, out var bor);
            if (bor == null)
                return;
            activity.Bors = bor;
        }
        public virtual void SetEdited(string editedReason)
        {
            IsUserEdited = true;
            EditedReason = editedReason;
            // Stored in UTC, unlike the schedule times, which are converted to local time on load.
            EditedAt = DateTime.UtcNow;
        }
    }
}
