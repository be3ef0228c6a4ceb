using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.user;
using SmartGanttConfiguration.util;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using SPP_OPERATION_SCHEDULE = SyncPlanLite.model.codefirst.SPP_OPERATION_SCHEDULE;
using SPP_OPERATION_TASK = SyncPlanLite.model.codefirst.SPP_OPERATION_TASK;
using SPC_GANTT_ACTIVITY_COLOR = SyncPlanLite.model.codefirst.SPC_GANTT_ACTIVITY_COLOR;

namespace SyncPlanLite.entity
{
    /// <summary>
    /// Entity class representing an activity data.
    /// </summary>
    [Serializable]
    public partial class Activity : PersistableObject, IEquatable<Activity>
    {
        #region Properties
        private decimal _originQuantity;

        decimal _makeQuantity;

        bool _applyFixStartTime;
        int _oldResourceCnt;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public long Id { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the cut operation is applied.
        /// </summary>
        /// <value>
        /// <c>true</c> if the cut operation is applied; otherwise, <c>false</c>.
        /// </value>
        public bool Cut { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is copied.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is copied; otherwise, <c>false</c>.
        /// </value>
        public bool IsCopied { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is violation.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is violation; otherwise, <c>false</c>.
        /// </value>
        public bool IsViolation { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [visible]; otherwise, <c>false</c>.
        /// </value>
        public bool Visible { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is accessible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is accessible; otherwise, <c>false</c>.
        /// </value>
        public bool IsAccessible { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [task added].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [task added]; otherwise, <c>false</c>.
        /// </value>
        public bool TaskAdded { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [task removed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [task removed]; otherwise, <c>false</c>.
        /// </value>
        public bool TaskRemoved { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Gets or sets the copy of the original.
        /// </summary>
        /// <value>
        /// The copy of the original.
        /// </value>
        public long OriginId { get; set; }
        /// <summary>
        /// Gets or sets the task identifier.
        /// </summary>
        /// <value>
        /// The task identifier.
        /// </value>
        public long TaskId { get; set; }
        /// <summary>
        /// Gets or sets the name of the operation.
        /// </summary>
        /// <value>
        /// The name of the operation.
        /// </value>
        public string OperationName { get; set; }
        /// <summary>
        /// Gets or sets the type of the operation.
        /// </summary>
        /// <value>
        /// The type of the operation.
        /// </value>
        public string OperationType { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is breakable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is breakable; otherwise, <c>false</c>.
        /// </value>
        public bool Breakable { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is last op.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is last op; otherwise, <c>false</c>.
        /// </value>
        public bool LastOp { get; set; }
        /// <summary>
        /// Gets or sets the campaign identifier.
        /// </summary>
        /// <value>
        /// The campaign identifier.
        /// </value>
        public string CampaignId { get; set; }
        /// <summary>
        /// Gets or sets the type of the campaign display.
        /// </summary>
        /// <value>
        /// The type of the campaign display.
        /// </value>
        public CampaignDisplayType CampaignDisplayType { get; set; }
        /// <summary>
        /// Gets or sets the operation schedule mode.
        /// </summary>
        /// <value>
        /// The schedule mode.
        /// </value>
        public string SchMode { get; set; }
        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        /// <value>
        /// The name of the item.
        /// </value>
        public string ItemName { get; set; }
        /// <summary>
        /// Gets or sets the schedule identifier.
        /// </summary>
        /// <value>
        /// The schedule identifier.
        /// </value>
        public long ScheduleId { get; set; }
        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>
        /// The end time.
        /// </value>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Gets or sets the process time.
        /// </summary>
        /// <value>
        /// The process time.
        /// </value>
        public decimal ProcessTime { get; set; }
        /// <summary>
        /// Gets the quantity.
        /// </summary>
        /// <value>
        /// The quantity.
        /// </value>
        public decimal Quantity { get; protected set; }
        /// <summary>
        /// Gets or sets the origin quantity.
        /// </summary>
        /// <value>
        /// The origin quantity.
        /// </value>
        public decimal OriginQuantity
        {
            get => _originQuantity;
            set
            {
                _originQuantity = value;
                CalcQuantity();
            }
        }
        /// <summary>
        /// Gets or sets the make quantity.
        /// </summary>
        /// <value>
        /// The make quantity.
        /// </value>
        public decimal MakeQuantity
        {
            get => _makeQuantity;
            set
            {
                _makeQuantity = value;
                CalcQuantity();
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is fixed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is fixed; otherwise, <c>false</c>.
        /// </value>
        public bool IsFixed { get; set; }
        /// <summary>
        /// Gets or sets the fix start time.
        /// </summary>
        /// <value>
        /// The fix start time.
        /// </value>
        public DateTime? FixStartTime { get; set; }
        /// <summary>
        /// Gets or sets the operation due date.
        /// </summary>
        /// <value>
        /// The operation due date.
        /// </value>
        public DateTime? OperationDueDate { get; set; }
        /// <summary>
        /// Gets or sets the apply fix start time.
        /// </summary>
        /// <value>
        /// The apply fix start time.
        /// </value>
        public bool ApplyFixStartTime
        {
            get => _applyFixStartTime;
            set
            {
                _applyFixStartTime = value;
                if (value)
                {
                    // Turning the anchor on keeps an existing FixStartTime and falls back to
                    // PrepareStartTime only when there is none. Turning it off clears it.
                    DateTime fixStartTime = FixStartTime ?? PrepareStartTime;
                    FixStartTime = fixStartTime;
                }
                else
                {
                    FixStartTime = null;
                }
            }
        }

        /// <summary>
        /// Determines whether this activity has an enabled anchored fixed start time.
        /// </summary>
        /// <returns>true when FixStartTime is populated with a usable anchor value.</returns>
        public bool IsFixedStartAnchored()
        {
            // DateTime.MinValue and the day after it count as not anchored, so stored placeholder
            // minima never anchor an activity.
            return FixStartTime != null &&
                   FixStartTime.Value > DateTime.MinValue.AddDays(1);
        }

        /// <summary>
        /// Rejects a gantt-driven move of a fixed-start-anchored activity when lock mode is on.
        /// </summary>
        /// <param name="respectFixedStartOnPush">User prefer_fixed_start_on_push setting.</param>
        /// <param name="lockFixedStartActivity">User lock_fixedstart_activity setting.</param>
        /// <param name="moved">The activity start time or resource assignment changed.</param>
        /// <returns>true if the move should be rejected by the caller.</returns>
        public bool RejectLockedFixedStartMove(
            bool respectFixedStartOnPush,
            bool lockFixedStartActivity,
            bool moved)
        {
            // A move is rejected only when all four hold: the push setting, the lock setting, a
            // real move, and a usable anchor.
            if (!respectFixedStartOnPush || !lockFixedStartActivity || !moved || !IsFixedStartAnchored())
            {
                return false;
            }

            IsRefresh = true;
            return true;
        }
        /// <summary>
        /// Gets or sets the setup time.
        /// </summary>
        /// <value>
        /// The setup time.
        /// </value>
        public decimal SetupTime { get; set; }
        /// <summary>
        /// Gets or sets the prepare start time.
        /// </summary>
        /// <value>
        /// The prepare start time.
        /// </value>
        public DateTime PrepareStartTime { get; set; }
        /// <summary>
        /// Gets or sets the prepare end time.
        /// </summary>
        /// <value>
        /// The prepare end time.
        /// </value>
        public DateTime PrepareEndTime { get; set; }
        /// <summary>
        /// Gets or sets the prepare time.
        /// </summary>
        /// <value>
        /// The prepare time.
        /// </value>
        public decimal PrepareTime { get; set; }
        /// <summary>
        /// Gets or sets the teardown start time.
        /// </summary>
        /// <value>
        /// The teardown start time.
        /// </value>
        public DateTime TeardownStartTime { get; set; }
        /// <summary>
        /// Gets or sets the teardown end time.
        /// </summary>
        /// <value>
        /// The teardown end time.
        /// </value>
        public DateTime TeardownEndTime { get; set; }
        /// <summary>
        /// Gets or sets the teardown time.
        /// </summary>
        /// <value>
        /// The teardown time.
        /// </value>
        public decimal TeardownTime { get; set; }
        /// <summary>
        /// Gets or sets the operation schedule status.
        /// </summary>
        /// <value>
        /// The operation status.
        /// </value>
        public int OperationStatus { get; set; }
        /// <summary>
        /// Gets or sets the prepare man count.
        /// </summary>
        /// <value>
        /// The prepare man count.
        /// </value>
        public decimal PrepareManCnt { get; set; }
        /// <summary>
        /// Gets or sets the process man count.
        /// </summary>
        /// <value>
        /// The process man count.
        /// </value>
        public decimal ProcessManCnt { get; set; }
        /// <summary>
        /// Gets or sets the teardown man count.
        /// </summary>
        /// <value>
        /// The teardown man count.
        /// </value>
        public decimal TeardownManCnt { get; set; }
        /// <summary>
        /// Gets or sets the is parallel.
        /// </summary>
        /// <value>
        /// The is parallel.
        /// </value>
        public bool IsParallel { get; set; }
        /// <summary>
        /// Number of resources used per activity.
        /// </summary>
        public int ResourceCnt { get; protected set; }
        public string SubResourceCode { get; set; }
        public string SubResource2Code { get; set; }
        /// <summary>
        /// Gets or sets the planner note.
        /// </summary>
        /// <value>
        /// The planner note.
        /// </value>
        public string PlannerNote { get; set; }
        /// <summary>
        /// Gets or sets the mo description.
        /// </summary>
        /// <value>
        /// The mo description.
        /// </value>
        public string MoDescription { get => MfgOrderData.GetDescription(); set => SetMoDescription(value); }
        /// <summary>
        /// Gets or sets the identifier of the activity.
        /// </summary>
        /// <value>
        /// The previous activity identifier.
        /// </value>
        public long PrevActivityId { get; set; }
        /// <summary>
        /// Gets or sets the identifier of the activity.
        /// </summary>
        /// <value>
        /// The next activity identifier.
        /// </value>
        public long NextActivityId { get; set; }
        protected bool FixedEndTime { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is modified end time.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is modified end time; otherwise, <c>false</c>.
        /// </value>
        public bool IsModifiedEndTime { get; set; }
        /// <summary>
        /// schedule 승인 상태값을 저장한다.
        /// </summary>
        /// <value>
        /// schedule 승인 상태값을 저장한다.
        /// </value>
        public string ApprovalStatus { get; set; }
        /// <summary>
        /// 결재 대상 activity인지의 여부를 알려린다.
        /// </summary>
        /// <value>
        /// 결재 대상 activity인지의 여부를 알려린다.
        /// </value>
        public bool IsApprovalStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the activity has user edits that should affect horizon expansion.
        /// </summary>
        public bool IsUserEdited { get; set; }

        /// <summary>
        /// Gets or sets the timestamp when the user edited the activity.
        /// </summary>
        public DateTime EditedAt { get; set; }

        public string DisplayLabel { get; set; } = string.Empty;
        public List<long> ReplicationActivities { get; set; } = [];
        #endregion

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
        public Item Item { get; set; } = new Item();
        public string DivisionCode { get; set; } = string.Empty;
        public string ResourceCode { get; set; } = string.Empty;
        public string FixMode { get; set; } = "S";
        public string MfgNo { get; set; } = string.Empty;
        public string SoCode { get; set; } = string.Empty;
        public string SoNum { get; set; } = string.Empty;
        public string OperationStatusName { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public MfgOrder MfgOrderData { get; set; } = new MfgOrder();

        public List<Bor> Bors { get; set; } = [];

        public List<Boh> Bohs { get; set; } = [];

        public List<Bom> Boms { get; set; } = [];

        public Dictionary<string, decimal> Consume { get; set; } = new();

        public Dictionary<string, decimal> Produce { get; set; } = new();

        public List<BomCoproduct> BomCoproducts { get; set; } = [];

        public List<long> FollowingActivities { get; set; } = [];

        public List<long> PrecedingActivities { get; set; } = [];
        public Dictionary<string, string> SetupValueMap { get; set; } = [];

        /// <summary>
        /// 에너티 기본 속성 입니다.
        /// </summary>
        public string EditedReason { get; set; } = string.Empty;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Activity"/> class.
        /// </summary>
        public Activity() { }

        public Activity(long id)
        {
            Id = id;
        }

        public Activity(long id, SPP_OPERATION_TASK task)
            : this(id, task.ID, task.MO_CODE, task.SEQ_NO, task.PLANT_CODE, task.ITEM_CODE, task.ITEM_NAME, task.ITEM_ID, task.ROUTING_CODE, task.OPERATION_CODE, task.OPERATION_NAME, task.OPERATION_TYPE, task.ROUTING_VER, task.BOM_VER, task.BREAKABLE, task.LAST_OP, task.CAMPAIGN_ID, task.QUANTITY, task.SPT_MODEL, task.SCH_MODE) { }

        public Activity(long id, long taskId, string moCode, string seqNo, string plantCode, string itemCode, string itemName, string itemId, string routingCode, string operationCode, string operationName, string operationType, string routingVer, string bomVer, bool breakable, bool lastOp, string campaignId, decimal quantity, string sptModel, string schMode)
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
            // OriginQuantity's setter overwrites Quantity with quantity - MakeQuantity.
            // MakeQuantity is 0 here, so both end up equal.
            OriginQuantity = quantity;
            SchMode = schMode;
            // sptModel 초기값 설정.
            SptModel = string.IsNullOrWhiteSpace(sptModel) ? "P" : sptModel;
        }

        /// <summary>
        /// A read-only activity from a stored schedule, its times converted to local time.
        /// </summary>
        public Activity(long id, SPP_OPERATION_SCHEDULE os, string operationStatusName, TimeConvert timeConvert)
            : this(id, os.MO_CODE, os.SEQ_NO, os.ITEM_CODE, os.ITEM_ID, os.ID, os.DIVISION_CODE, os.RESOURCE_CODE, os.OPERATION_CODE, os.CAMPAIGN_ID ?? string.Empty,
                  timeConvert?.ToLocalDateTime(os.PREPARE_START_TIME) ?? os.PREPARE_START_TIME, timeConvert?.ToLocalDateTime(os.PREPARE_END_TIME) ?? os.PREPARE_END_TIME,
                  timeConvert?.ToLocalDateTime(os.START_TIME) ?? os.START_TIME, timeConvert?.ToLocalDateTime(os.END_TIME) ?? os.END_TIME,
                  timeConvert?.ToLocalDateTime(os.TEARDOWN_START_TIME) ?? os.TEARDOWN_START_TIME, timeConvert?.ToLocalDateTime(os.TEARDOWN_END_TIME) ?? os.TEARDOWN_END_TIME,
                  os.SETUP_TIME, os.PREPARE_TIME, os.PROCESS_TIME, os.TEARDOWN_TIME, os.QUANTITY, os.MAKE_QUANTITY, os._FIXED,
                  os.FIXED_START_TIME == null || os.FIXED_START_TIME == DateTime.MinValue ? os.FIXED_START_TIME : timeConvert?.ToLocalDateTime(os.FIXED_START_TIME) ?? os.FIXED_START_TIME,
                  os.OPERATION_STATUS, operationStatusName) { }

        public Activity(long id, string moCode, string seqNo, string itemCode, string itemId, long scheduleId, string divisionCode, string resourceCode, string operationCode, string campaignId, DateTime prepareStartTime, DateTime? prepareEndTime, DateTime startTime, DateTime endTime, DateTime? teardownStartTime, DateTime teardownEndTime, decimal setupTime, decimal prepareTime, decimal processTime, decimal teardownTime, decimal quantity, decimal makeQuantity, bool isFixed, DateTime? fixStartTime, int operationStatus, string operationStatusName)
        {
            ReadOnly = true;
            Id = id;
            MoCode = moCode;
            SeqNo = seqNo;
            ItemCode = itemCode;
            ItemId = itemId;
            ScheduleId = scheduleId;
            DivisionCode = divisionCode;
            ResourceCode = resourceCode;
            OperationCode = operationCode;
            CampaignId = campaignId;
            OriginQuantity = quantity;
            MakeQuantity = makeQuantity;
            CalcQuantity();
            IsFixed = isFixed;
            // A MinValue fixed start from storage means no anchor. _applyFixStartTime is set
            // through the field so the setter cannot fill FixStartTime from PrepareStartTime.
            fixStartTime = fixStartTime == DateTime.MinValue ? null : fixStartTime;
            FixStartTime = fixStartTime;
            _applyFixStartTime = fixStartTime != null;
            OperationStatus = operationStatus;
            OperationStatusName = operationStatusName;
            SetupTime = setupTime;
            PrepareTime = prepareTime;
            PrepareStartTime = prepareStartTime;
            // A missing prepare end falls back to the process start, which makes the prepare phase
            // empty.
            PrepareEndTime = prepareEndTime ?? startTime;
            StartTime = startTime;
            EndTime = endTime;
            TeardownTime = teardownTime;
            TeardownStartTime = teardownStartTime ?? endTime;
            TeardownEndTime = teardownEndTime;
            ProcessTime = processTime;
        }
        #endregion

        #region Methods
        protected void CalcQuantity()
        {
            // Quantity is the remaining amount: ordered minus made. Example: origin 100, made 30,
            // quantity 70. The OriginQuantity and MakeQuantity setters keep it current.
            Quantity = OriginQuantity - MakeQuantity;
        }

        /// <summary>
        /// Sets the quantity.
        /// </summary>
        /// <param name="quantity">The quantity.</param>
        public void SetQuantity(decimal quantity)
        {
            OriginQuantity = quantity;
            // Quantity is set to the full amount, while OriginQuantity's setter had just set it to
            // quantity - MakeQuantity. So here MakeQuantity is not subtracted.
            Quantity = quantity;
        }

        /// <summary>
        /// Sets the MO quantity.
        /// </summary>
        /// <param name="quantity">The quantity.</param>
        public void SetMoQuantity(decimal quantity)
        {
            MfgOrderData.OriginQuantity = quantity;
            MfgOrderData.Quantity = quantity;
        }

        /// <summary>
        /// Sets a value indicating whether this instance is fixed.
        /// </summary>
        /// <param name="isFixed">if set to <c>true</c> [is fixed].</param>
        public void ApplyFixed(bool isFixed)
        {
            //FIX MO propagation : Activity objects can pass through the ApplyFixed step several times before the MO gets saved, equality comparison is required
            if (IsFixed != isFixed)
            {
                // Fixed setting information is not the initial state
                MfgOrderData.MarkMoFixedUpdated();
            }
            IsFixed = isFixed;
        }

        public bool SyncFixedWithFixStartTime(bool enabled)
        {
            // This does nothing when disabled or when already in sync. It returns true only when
            // the fixed state was changed.
            if (!enabled || IsFixed == ApplyFixStartTime)
            {
                return false;
            }

            SetFixed(ApplyFixStartTime);
            return true;
        }

        public bool AutoFixOnFixStartTime(bool enabled)
        {
            // Only turns fixing on from an applied fixed start. A cleared anchor never unfixes
            // here.
            return ApplyFixStartTime && SyncFixedWithFixStartTime(enabled);
        }

        public void SetFixed(bool isFixed)
        {
            ApplyFixed(isFixed);
            //소일전진행인 BOP의 Operation은 언체크해도 소일진행으로 변경하지 않음.
            if (isFixed)
            {
                if (OperationStatus == 0) // "소일전"
                {
                    OperationStatus = 1; // "소일진행"
                }
            }
            else if (OperationStatus != 9) // "작업완료" 
            {
                OperationStatus = 0; // "소일전"
            }
        }

        /// <summary>
        /// Returns a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public virtual object Clone()
        {
            // MemberwiseClone shares references. The id lists and MfgOrderData are copied so the
            // clone can change them on its own. Bors, Bohs, Item and the dictionaries stay shared.
            var clone = (Activity)MemberwiseClone();
            clone.ReplicationActivities = ReplicationActivities.ConvertAll(a => a);
            clone.FollowingActivities = FollowingActivities.ConvertAll(a => a);
            clone.PrecedingActivities = PrecedingActivities.ConvertAll(a => a);
            clone.MfgOrderData = (MfgOrder)MfgOrderData.Clone();
            return clone;
        }

        public void Copy(Activity copyActivity)
        {
            // Identity, schedule and precedence links are left out, so the target keeps its own
            // place in the chain. Every other public property is copied through reflection.
            string[] excludeNames = { "Id", "ScheduleId", "TaskId", "NextActivityId", "PrevActivityId", "PrecedingActivities", "FollowingActivities" };
            var propertyNames = typeof(Activity).GetProperties().Select(p => p.Name);
            foreach (var name in propertyNames)
            {
                if (!excludeNames.Contains(name))
                {
                    object propValue = FieldUtil.GetPropValue(copyActivity, name);
                    FieldUtil.SetPropValue(this, name, propValue);
                }
            }
        }

        /// <summary>
        /// Adds the schedule.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        public virtual void AddSchedule(SPP_OPERATION_SCHEDULE schedule, TimeConvert timeConvert, string operationStatusName)
        {
            ScheduleId = schedule.ID;
            DivisionCode = schedule.DIVISION_CODE;
            SubResourceCode = schedule.SUB_RESOURCE_CODE;
            SubResource2Code = schedule.SUB_RESOURCE2_CODE;
            string resourceCode = schedule.RESOURCE_CODE;
            if (string.IsNullOrEmpty(resourceCode))
            {
                // An empty resource means the activity goes to the unassigned lane.
                resourceCode = "unassigned";
            }

            ResourceCode = resourceCode;

            // SUB_RESOURCE_CODE, SUB_RESOURCE2_CODE가 NULL인 경우
            if (string.IsNullOrEmpty(SubResourceCode) || string.IsNullOrEmpty(SubResource2Code))
            {
                var bor = GetBor(resourceCode);
                if (string.IsNullOrEmpty(SubResourceCode))
                {
                    SubResourceCode = bor?.SubResourceCode;
                }
                if (string.IsNullOrEmpty(SubResource2Code))
                {
                    SubResource2Code = bor?.SubResource2Code;
                }
            }

            if (schedule.CAMPAIGN_ID == null)
            {
                CampaignId = string.Empty;
            }
            else
            {
                CampaignId = schedule.CAMPAIGN_ID;
            }
            OriginQuantity = schedule.QUANTITY;
            MakeQuantity = schedule.MAKE_QUANTITY;
            CalcQuantity();
            IsFixed = schedule._FIXED;
            FixMode = schedule.FIX_MODE;
            Description = schedule.DESCRIPTION;
            PlannerNote = schedule.PLANNER_NOTE;
            DateTime? fixedStartTime = schedule.FIXED_START_TIME;
            if (fixedStartTime == DateTime.MinValue)
            {
                fixedStartTime = null;
            }
            else
            {
                // A null timeConvert keeps stored times unchanged.
                fixedStartTime = timeConvert?.ToLocalDateTime(fixedStartTime) ?? fixedStartTime;
            }

            DateTime prepareStartTime = timeConvert?.ToLocalDateTime(schedule.PREPARE_START_TIME) ?? schedule.PREPARE_START_TIME;
            FixStartTime = fixedStartTime;
            // The backing field is set directly, for the same reason as in the constructor: to
            // take the stored anchor as it is.
            _applyFixStartTime = fixedStartTime != null;
            OperationDueDate = timeConvert?.ToLocalDateTime(schedule.OPERATION_DUE_DATE) ?? schedule.OPERATION_DUE_DATE;
            OperationStatus = schedule.OPERATION_STATUS;
            OperationStatusName = operationStatusName;
            InitResourceCnt(schedule.RESOURCE_CNT);
            IsParallel = schedule.IS_PARALLEL;
            SetupTime = schedule.SETUP_TIME;
            PrepareTime = schedule.PREPARE_TIME;
            PrepareStartTime = prepareStartTime;
            DateTime startTime = timeConvert?.ToLocalDateTime(schedule.START_TIME) ?? schedule.START_TIME;
            PrepareEndTime = timeConvert?.ToLocalDateTime(schedule.PREPARE_END_TIME) ?? schedule.PREPARE_END_TIME;
            StartTime = startTime;
            DateTime endTime = timeConvert?.ToLocalDateTime(schedule.END_TIME) ?? schedule.END_TIME;
            EndTime = endTime;
            TeardownTime = schedule.TEARDOWN_TIME;
            TeardownStartTime = timeConvert?.ToLocalDateTime(schedule.TEARDOWN_START_TIME) ?? schedule.TEARDOWN_START_TIME;
            TeardownEndTime = timeConvert?.ToLocalDateTime(schedule.TEARDOWN_END_TIME) ?? schedule.TEARDOWN_END_TIME;
            ProcessTime = schedule.PROCESS_TIME;
            SkillCode = schedule.SKILL_CODE;
            if (schedule.COLOR_CODE != null)
            {
                ColorCode = schedule.COLOR_CODE;
            }
            SetSkillCode();
        }

        /// <summary>
        /// Adds the MO.
        /// </summary>
        /// <param name="mfgOrder">The MO.</param>
        public virtual void AddMfgOrder(MfgOrder mfgOrder, TimeConvert timeConvert)
        {
            OriginQuantity = mfgOrder.OriginQuantity;
            MfgOrderData.CopyFrom(mfgOrder, timeConvert);
        }

        /// <summary>
        /// Adds the MO.
        /// </summary>
        /// <param name="dueDate">The due date.</param>
        /// <param name="releaseDate">The release date.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="inScope">if set to <c>true</c> [in scope].</param>
        /// <param name="demandType">Type of the demand.</param>
        /// <param name="priority">The priority of Mo</param>
        /// <param name="demandCode">Get Demand Code.</param>
        /// <param name="customerCode">Get Customer Code.</param>
        public virtual void AddMfgOrder(DateTime? dueDate, DateTime? releaseDate, DateTime? startDate, decimal progress, bool inScope, int demandType, int priority, string demandCode, string customerCode, decimal originQuantity)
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

            MakeQuantity = 0;
            IsFixed = false;
            _applyFixStartTime = false;
            OperationStatus = 0;
            OperationStatusName = string.Empty;
            IsParallel = false;
            SetupTime = 0;
            PrepareTime = 0;
            PrepareStartTime = startTime;
            PrepareEndTime = startTime;
            StartTime = startTime;
            EndTime = endTime;
            TeardownTime = 0;
            TeardownStartTime = endTime;
            TeardownEndTime = endTime;
            ProcessTime = processTime;
            Visible = true;
        }

        /// <summary>
        /// Adds the BOR.
        /// </summary>
        /// <param name="bor">The bor.</param>
        public void AddBor(Bor bor)
        {
 			if (Bors == null)
			{
				Bors = [];
			}
            // A list argument is added without a duplicate check, unlike a single BOR.
            if (Bors.IndexOf(bor) < 0)
            {
                Bors.Add(bor);
            }
        }
        public void AddBor(List<Bor> bor)
        {
			if (Bors == null)
			{
				Bors = [];
			}
			if (bor == null) return;

			if (bor.Count > 0)
            {
                Bors.AddRange(bor);
            }
        }

        /// <summary>
        /// Gets the BOR.
        /// </summary>
        public Bor GetBor()
        {
            return GetBor(ResourceCode);
        }

        public Bor GetBor(string resourceCode)
        {
            // With a sub-resource set, the BOR must match both codes. Otherwise the first BOR for
            // the resource is used.
            if (!string.IsNullOrEmpty(SubResourceCode))
            {
                return Bors.Find(b =>
                    (b.ResourceCode == resourceCode) &&
                    (b.SubResourceCode == SubResourceCode));
            }
            else
            {
                return Bors.Find(b =>
                    (b.ResourceCode == resourceCode));
            }
        }

		/// <summary>
		/// Adds the BOHs.
		/// </summary>
		/// <param name="bohs">The bohs.</param>
		public void AddBohs(List<Boh> bohs)
        {
			if (Bohs == null)
			{
				Bohs = [];
			}

			Bohs.AddRange(bohs);
        }

        /// <summary>
        /// Gets the boh.
        /// </summary>
        public Boh GetBoh()
        {
            return Bohs.Find(b =>
                (b.ResourceCode == ResourceCode));
        }

        /// <summary>
        /// Adds the following activity.
        /// </summary>
        /// <param name="id">Following schedule identifier.</param>
        public void AddFollowingActivity(long id)
        {
            FollowingActivities.Add(id);
        }

        /// <summary>
        /// Adds the preceding activity.
        /// </summary>
        /// <param name="id">Preceding schedule identifier.</param>
        public void AddPrecedingActivity(long id)
        {
            PrecedingActivities.Add(id);
        }

        /// <summary>
        /// Sets the is delay.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public void SetIsDelay(ActivityDelayConfiguration config)
        {
            // Delay is rated only for the last operation of an MO that has a due date. Otherwise
            // the earlier state stays.
            if (MfgOrderData.GetDueDate() == null || !LastOp)
            {
                return;
            }

            // A positive diff means the teardown end is before the due date.
            double diff = GetDiff(config.TimeUnit);

            //Early Completed
            if (config.EarlyCompletedVisible && diff > config.EarlyDelay)
            {
                MfgOrderData.SetIsDelay(2);
            }
            //Delayed
            else if (diff > config.Delay)
            {
                MfgOrderData.SetIsDelay(1);
            }
            //OnSchedule
            else if ((diff <= config.Delay) && (diff >= 0))
            {
                MfgOrderData.SetIsDelay(0);
            }
            //NoDueDate
            else
            {
                MfgOrderData.SetIsDelay(-1);
            }
        }

        private double GetDiff(string timeUnit)
        {
            // The due date is checked before this call, so DateTime.Now is only a fallback.
            TimeSpan diff = (MfgOrderData.GetDueDate() ?? DateTime.Now) - TeardownEndTime;

            switch (Constants.GetTimeUnit(timeUnit))
            {
                case TimeUnitType.Days:
                    return diff.TotalDays;
                case TimeUnitType.Hours:
                    return diff.TotalHours;
                case TimeUnitType.Minutes:
                    return diff.TotalMinutes;
                default:
                    return diff.TotalDays;
            }
        }

        /// <summary>
        /// Sets the color code.
        /// </summary>
        /// <param name="ganttActivityColors">The gantt activity colors.</param>
        public void SetColorCode(List<SPC_GANTT_ACTIVITY_COLOR> ganttActivityColors, string segment, Resource resource, Demand demand)
        {
            if (ColorCode == string.Empty)
            {
                // The rule with the highest APPLY_ORDER among all matching rules wins. An existing
                // ColorCode is never overwritten.
                SPC_GANTT_ACTIVITY_COLOR? gantt = ganttActivityColors
                    .FindAll(g => IsColorTableColumnMatch(g.SEGMENT, segment ?? string.Empty) &&
                        IsColorTableColumnMatch(g.PLANT_CODE, PlantCode) &&
                        IsColorTableColumnMatch(g.ITEM_CODE, ItemCode) &&
                        IsColorTableColumnMatch(g.OPERATION_CODE, OperationCode) &&
                        IsColorTableColumnMatch(g.RESOURCE_CODE, ResourceCode) &&
                        IsColorTableColumnMatch(g.DIVISION_CODE, DivisionCode) &&
                        (HasItemAttr(g.ITEM_ATTR) || g.ITEM_ATTR == "*") &&
                        (HasDemandAttr(g.DEMAND_ATTR, demand ?? new Demand()) || g.DEMAND_ATTR == "*") &&
                        (HasResAttr(g.RES_ATTR, resource ?? new Resource()) || g.RES_ATTR == "*"))
                    .OrderBy(g => g.APPLY_ORDER)
                    .LastOrDefault();

                if (gantt != null)
                {
                    ColorCode = gantt.COLOR_CODE ?? string.Empty;
                }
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
            if (Bohs.Count > 0)
            {
                // Boh는 Resource단위 임
                // Operation공수정보는 Bor에서 참조함
                Boh? boh = Bohs.Find(b => b.ResourceCode == ResourceCode);
                if (boh != null)
                {
                    // Resource's skill
                    if (string.IsNullOrWhiteSpace(SkillCode) || SkillCode == "!")
                    {
                        SkillCode = boh.SkillCode;
                    }

                    // 공수 계산의 기준이 되는 수량 : BOR의 수량과 같아야 함 
                    decimal itemQuantity = boh.ItemQuantity;
                    // Man counts scale with quantity against the BOH base quantity. Example: 2 men
                    // per 10 units with 50 units gives 10. A base of 0 uses the BOH counts as they
                    // are, and a negative base leaves them unchanged.
                    if (itemQuantity > 0)
                    {
                        PrepareManCnt = boh.PrepareManCnt * OriginQuantity / itemQuantity;
                        ProcessManCnt = boh.ProcessManCnt * OriginQuantity / itemQuantity;
                        TeardownManCnt = boh.TeardownManCnt * OriginQuantity / itemQuantity;
                    }
                    else if (itemQuantity == 0)
                    {
                        PrepareManCnt = boh.PrepareManCnt;
                        ProcessManCnt = boh.ProcessManCnt;
                        TeardownManCnt = boh.TeardownManCnt;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the fix start time.
        /// </summary>
        public virtual void RefreshFixStartTime()
        {
            if (ApplyFixStartTime)
            {
                FixStartTime = FixStartTime ?? PrepareStartTime;
            }
            else
            {
                FixStartTime = null;
            }
        }

        /// <summary>
        /// Clears the precedences.
        /// </summary>
        public void ClearPrecedences()
        {
            PrecedingActivities.Clear();
            FollowingActivities.Clear();
        }

        /// <summary>
        /// Removes the following activity.
        /// </summary>
        /// <param name="id">Schedule identifier.</param>
        public void RemoveFollowingActivity(long id)
        {
            FollowingActivities.Remove(id);
        }

        /// <summary>
        /// Removes the preceding activity.
        /// </summary>
        /// <param name="id">Schedule identifier.</param>
        public void RemovePrecedingActivity(long id)
        {
            PrecedingActivities.Remove(id);
        }
    
        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <returns>The duration.</returns>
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
            else
            {
                return GetOperationKey();
            }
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
            // For both rendering and propagating FIX information, include activities with progress (work in progress) in the scope
            return MfgOrderData.GetProgress() > 0 || IsFixed;
        }

        public bool IsFixedDuration()
        {
            return IsFixed && FixMode.Contains('D');
        }

        public void ScaleProcessTimeForQuantityChange(decimal previousQuantity, decimal newQuantity)
        {
            if (IsFixedDuration() && previousQuantity > 0)
            {
                ProcessTime = ProcessTime * newQuantity / previousQuantity;
            }
        }

        /// <summary>
        /// 데마드 코드 + 고객사
        /// </summary>
        public string GetDemandCode()
        {
            string demandCode = MfgOrderData.GetDemandCode();
            string customer = MfgOrderData.GetCustomerCode();
            if (customer != "*" && !string.IsNullOrWhiteSpace(customer))
            {
                demandCode = demandCode + "(" + customer + ")";
            }

            return demandCode;
        }

        public string GetSetupTypeValue(string setupType)
        {
            if (setupType == null)
            {
                return null;
            }
            else if (!SetupValueMap.ContainsKey(setupType))
            {
                return null;
            }
            else
            {
                SetupValueMap.TryGetValue(setupType, out string value);
                return value;
            }
        }

        /// <summary>
        /// Gets the quantity.
        /// </summary>
        /// <param name="processTime">The process time.</param>
        /// <param name="roundingMode">The rounding mode.</param>
        /// <param name="digit">The digit.</param>
        /// <returns>The quantity.</returns>
        public decimal GetQuantity(decimal processTime, RoundingModeCriteria roundingMode = RoundingModeCriteria.Round, int digit = 1)
        {
            if (ResourceCode == null)
            {
                return 0;
            }
            else if (ResourceCode == "unassigned")
            {
                // Unassigned bars have no BOR, so the held quantity is returned as it is.
                return Quantity;
            }
            decimal quantity = 0;
            Bor? bor = GetBor();

            if (bor != null)
            {
                if (bor.ItemQuantity == 0)
                {
                    // With an item quantity of 0, TactTime is time per origin quantity. Otherwise
                    // it is the time for ItemQuantity units. Example: tact 60, item qty 10,
                    // process 30 gives 5.
                    quantity = NumberUtil.GetQuantityByRoundingModeAndDigit(roundingMode, digit, OriginQuantity / bor.TactTime * processTime);
                }
                else
                {
                    quantity = NumberUtil.GetQuantityByRoundingModeAndDigit(roundingMode, digit, processTime * bor.ItemQuantity / bor.TactTime);
                }
            }

            return quantity;
        }

        public decimal GetItemQuantity()
        {
            if (ResourceCode == null || ResourceCode == "unassigned")
            {
                return 0;
            }

            var bor = GetBor();
            if (bor != null)
            {
                return bor.ItemQuantity;
            }

            return 0;
        }

        /// <summary>
        /// Gets the value by corresponding to the code.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <returns>The value.</returns>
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
            string campaignKey = GetCampaignKey();

            PropertyInfo propertyInfo = typeof(SPP_OPERATION_SCHEDULE)
                .GetProperty("CAMPAIGN_ID");
            // The campaign key is cut to the database column's StringLength. With no attribute it
            // stays whole.
            var attributes = propertyInfo?.GetCustomAttributes(typeof(StringLengthAttribute), false)
                .Cast<StringLengthAttribute>();
            var strLen = attributes?.SingleOrDefault();

            if (strLen != null)
            {
                int maxLength = strLen.MaximumLength;

                if (campaignKey.Length > maxLength)
                {
                    return campaignKey.Substring(0, maxLength);
                }
            }

            return campaignKey;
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
            // The bar is rebuilt in order: prepare (setup+prepare), then process, then teardown.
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

            if (GetBor(resourceCode) != null)
            {
                return true;
            }

            return false;
        }

        public bool IsElasticTime()
        {
            var boh = Bohs.Find(b => b.DivisionCode == DivisionCode && b.ResourceCode == ResourceCode && b.SkillCode == SkillCode);
            return boh == null || boh.IsElasticTime;
        }

        public bool IsPrepareTime(DateTime dateTime)
        {
            return (PrepareStartTime.CompareTo(dateTime) <= 0 && PrepareEndTime.CompareTo(dateTime) >= 0);
        }

        public bool IsTeardownTime(DateTime dateTime)
        {
            return (TeardownStartTime.CompareTo(dateTime) <= 0 && TeardownEndTime.CompareTo(dateTime) >= 0);
        }

        /// <summary>
        /// 간트 차트에 표현되는 이름을 설정한다.
        /// </summary>
        public virtual void SetDisplayLabel(string? labelText, ActivityDataGridColumn[]? columnInfos, object? src = null)
        {
            if (labelText == null)
            {
                DisplayLabel = string.Empty;
                return;
            }

            if (src == null)
            {
                src = this;
            }

            DisplayLabel = ReplaceValue(labelText, src, columnInfos);
        }

        /// <summary>
        /// GROUP MERGE 시 병합 기준 칼럼 반환
        /// </summary>
        public virtual string GetMergeValue(string mergeCriteria)
        {
            return ReplaceValue(mergeCriteria, this);
        }

        public virtual string GetToolTipText(string template, ActivityDataGridColumn[]? columnInfos = null)
        {
            return ReplaceValue(template, this, columnInfos);
        }

        /// <summary>
        /// 설정된 텍스트의 내부를 Property 값으로 변경하여 반환한다.
        /// </summary>
        protected virtual string ReplaceValue(string text, object src, ActivityDataGridColumn[]? columnInfos = null)
        {
            string rep = text;

            foreach (Match match in GeneralRegex.Columns(text))
            {
                char[] charArr = match.Groups[1].ToString().ToCharArray();
                // A placeholder is mapped to a property by upper-casing its first letter. A column
                // format is used first, then the date pattern, then whole numbers with grouping.
                // Each match is replaced everywhere in the text.
                charArr[0] = char.ToUpper(charArr[0]);
                string property = new string(charArr);
                string? format = columnInfos?.FirstOrDefault(c => c.Code == property)?.Format;

                object value = FieldUtil.GetPropValue(src, property) ?? string.Empty;

                string repVal;
                if (!string.IsNullOrEmpty(format) && value is IFormattable spec)
                {
                    repVal = spec.ToString(format, null);
                }
                else if (value is DateTime)
                {
                    repVal = ((DateTime)value).ToString("yyyy/MM/dd HH:mm:ss");
                }
                else if (value is IFormattable formattable && (value is int || value is long || value is float || value is double || value is decimal))
                {
                    repVal = formattable.ToString("#,##0", null);
                }
                else
                {
                    repVal = value.ToString() ?? string.Empty;
                }


                rep = rep.Replace(match.Groups[0].ToString(), repVal);
            }

            return rep;
        }

        public void SetSeqNo()
        {
            // A time-based sequence number can repeat for splits made at the same time.
            SeqNo = DateTime.Now.ToString("HHmmffffff");
        }

        public void SetResourceCnt(int resourceCnt)
        {
            // The previous count is kept so IsModifiedResourceCnt can find the change.
            // InitResourceCnt sets both, which means not modified.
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
            return _oldResourceCnt != ResourceCnt;
        }

        public bool IsModified(Activity oldActivity)
        {
            if (oldActivity.PrepareStartTime != PrepareStartTime)
            {
                return true;
            }

            if (oldActivity.PrepareEndTime != PrepareEndTime)
            {
                return true;
            }

            if (oldActivity.StartTime != StartTime)
            {
                return true;
            }

            if (oldActivity.EndTime != EndTime)
            {
                return true;
            }

            if (oldActivity.TeardownStartTime != TeardownStartTime)
            {
                return true;
            }

            if (oldActivity.TeardownEndTime != TeardownEndTime)
            {
                return true;
            }

            if (oldActivity.PrepareTime != PrepareTime ||
                oldActivity.ProcessTime != ProcessTime ||
                oldActivity.TeardownTime != TeardownTime)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the process time.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="useQuantity">if set to <c>true</c> [use quantity].</param>
        /// <returns>The process time.</returns>
        public decimal GetProcessTime(RoundingModeCriteria mode, bool useQuantity)
        {
            return GetProcessingDuration(mode, useQuantity);
        }

        protected virtual decimal GetProcessingDuration(RoundingModeCriteria mode, bool useQuantity)
        {
            if (ResourceCode == null)
            {
                return 0;
            }
            else if (ResourceCode == "unassigned")
            {
                return ProcessTime;
            }
            decimal duration = 0;
            Bor? bor = GetBor();

            if (bor != null)
            {
                if (bor.ItemQuantity == 0)
                {
                    // An item quantity of 0 means a fixed tact per run, whatever the quantity.
                    duration = bor.TactTime;
                }
                else
                {
                    decimal quantity = OriginQuantity;

                    if (useQuantity)
                    {
                        quantity = Quantity;
                    }

                    if (mode == RoundingModeCriteria.OneDecimal)
                    {
                        // The mode names and rounding do not line up: OneDecimal rounds to whole
                        // minutes, TwoDecimal floors and the rest ceils. Example: 25/10*60 = 150
                        // in all three, and 7/3*10 gives 23, 23 and 24.
                        duration = Math.Round(quantity / bor.ItemQuantity * bor.TactTime);
                    }
                    else if (mode == RoundingModeCriteria.TwoDecimal)
                    {
                        duration = Math.Floor(quantity / bor.ItemQuantity * bor.TactTime);
                    }
                    else
                    {
                        duration = Math.Ceiling(quantity / bor.ItemQuantity * bor.TactTime);
                    }
                }
            }

            // The duration is divided among the parallel resources. Example: 120 on 3 resources
            // gives 40, and a count of 0 leaves it unchanged.
            duration = GetDurationResourceCnt(duration);
            DebugUtil.TraceActivity($"Processing Duration {duration}");
            return duration;
        }

        /// <summary>
        /// Gets the prepare time.
        /// </summary>
        /// <returns>The prepare time.</returns>
        public decimal GetPrepareTime()
        {
            if (ResourceCode == null)
            {
                return 0;
            }
            else if (Quantity < 0)
            {
                return 0;
            }

            Bor? bor = GetBor();
            if (bor != null)
            {
                return GetDurationResourceCnt(bor.PrepareTime);
            }

            return GetDurationResourceCnt(PrepareTime);
        }

        /// <summary>
        /// Gets the teardown time.
        /// </summary>
        /// <returns>The teardown time.</returns>
        public decimal GetTeardownTime()
        {
            if (ResourceCode == null)
            {
                return 0;
            }
            else if (Quantity < 0)
            {
                return 0;
            }
            Bor? bor = GetBor();
            if (bor != null)
            {
                return GetDurationResourceCnt(bor.TeardownTime);
            }

            return GetDurationResourceCnt(TeardownTime);
        }

        /// <summary>
        /// Gets the duration resource count.
        /// </summary>
        /// <param name="duration">The duration.</param>
        /// <returns>The duration specified resource count.</returns>
        public virtual decimal GetDurationResourceCnt(decimal duration)
        {
            if (0 != ResourceCnt)
            {
                return duration / ResourceCnt;
            }
            else
            {
                return duration;
            }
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
            SetFixed(editActivity.IsFixed);
            PrepareTime = editActivity.PrepareTime;
            TeardownTime = editActivity.TeardownTime;
            Description = editActivity.Description;
            SetMoDescription(editActivity.GetMoDescription());
            PlannerNote = editActivity.PlannerNote;
            ResourceCode = editActivity.ResourceCode;
            SubResourceCode = editActivity.SubResourceCode;
            SubResource2Code = editActivity.SubResource2Code;
            // The OriginQuantity and MakeQuantity setters recompute Quantity, so the edited
            // Quantity is copied after them.
            OriginQuantity = editActivity.OriginQuantity;
            MakeQuantity = editActivity.MakeQuantity;
            Quantity = editActivity.Quantity;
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
            EndTime = StartTime.AddMinutes(GetConvertProcessTime());
            TeardownStartTime = EndTime;
            TeardownEndTime = TeardownStartTime.AddMinutes(GetConvertTeardownTime());
            // Prepare is put before the fixed start, not after it, so StartTime stays where it was
            // given.
            PrepareEndTime = StartTime;
            PrepareStartTime = PrepareEndTime.AddMinutes(-GetConvertPrepareTime());
        }

        public virtual void UpdateParallel(bool isParallel)
        {
            // Leaving parallel mode forces one resource.
            if (IsParallel && !isParallel)
            {
                SetResourceCnt(1);
            }

            IsParallel = isParallel;
        }

        public virtual bool IsUnassigned()
        {
            return ResourceCode is not null && ResourceCode.Equals("unassigned");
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
            return MfgOrderData.GetDescription() ?? string.Empty;
        }

        public void SetMoDescription(string description)
        {
            MfgOrderData.SetDescription(description);
        }

        public virtual Activity DivisionActivity(long id, decimal quantity)
        {
            Activity division = (Activity)Clone();

            division.SetSeqNo();
            division.SetQuantity(quantity);
            // Quantity here is still the source activity's quantity, because only the clone's
            // quantity was changed. The process time of a fixed-duration clone is scaled by the
            // ratio new/old.
            division.ScaleProcessTimeForQuantityChange(Quantity, quantity);
            division.Id = id;
            division.SetupTime = 0;
            division.PrepareTime = 0;
            division.Added = true;
            division.TaskAdded = true;
            division.MfgOrderData.SetMoAdded(true);
            division.SetCampaignId();
            // Only the clone gets zero setup and prepare time. The source keeps its prepare time
            // and drops teardown, so each kind of time appears once across the two bars.
            Updated = true;
            TeardownTime = 0;
            return division;
        }

        public bool IsReplicationActivity()
        {
            return OriginId != 0;
        }

        /// <summary>
        /// Gets the quantity by date time.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns>The quantity.</returns>
        public decimal GetQuantityByDateTime(DateTime date)
        {
            double totalSeconds = (EndTime - StartTime).TotalSeconds;
            // The result is the share of Quantity still left between date and EndTime. When
            // StartTime equals EndTime, totalSeconds is 0 and the double division gives infinity
            // or NaN, so the decimal cast throws.
            decimal proportion = (decimal)((EndTime - date).TotalSeconds / totalSeconds);
            return Quantity * proportion;
        }

        /// <summary>
        /// Divisions the read only activity.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="quantity">The quantity.</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns>Divisioned schedule.</returns>
        public Activity DivisionReadOnlyActivity(long id, decimal quantity, DateTime dateTime)
        {
            Activity division = (Activity)Clone();

            division.SetSeqNo();
            division.Quantity = quantity;
            division.OriginQuantity = quantity;
            division.Id = id;
            division.StartTime = dateTime;
            division.PrepareStartTime = dateTime;
            division.PrepareEndTime = dateTime;
            division.SetupTime = 0;
            division.PrepareTime = 0;
            division.Added = true;
            division.SetCampaignId();
            Updated = true;
            TeardownTime = 0;
            // After the split this activity keeps the remaining quantity and ends one second
            // before the split point, so the two bars never overlap. Example: 100 units split at
            // 10:00 with 40 taken gives this bar 60 units ending at 09:59:59.
            Quantity -= quantity;
            DateTime newDateTime = dateTime.AddSeconds(-1);
            EndTime = newDateTime;
            TeardownStartTime = newDateTime;
            TeardownEndTime = newDateTime;
            return division;
        }

        public Activity DivisionReadOnlyActivity(long id, decimal quantity)
        {
            Activity division = (Activity)Clone();
            // The split point must be computed before Quantity changes further down, because
            // GetDateTimeByQuantity divides by the current Quantity.
            DateTime dateTime = GetDateTimeByQuantity(quantity);
            division.SetSeqNo();
            // This overload works the other way from the one above: the clone takes Quantity -
            // quantity and starts at the split point, while this activity keeps the given
            // quantity. Example: 100 units with quantity 30 leaves 30 here and puts 70 on the new
            // bar.
            division.Quantity = Quantity - quantity;
            division.Id = id;
            division.StartTime = dateTime;
            division.PrepareStartTime = dateTime;
            division.PrepareEndTime = dateTime;
            division.SetupTime = 0;
            division.PrepareTime = 0;
            division.Added = true;
            division.SetCampaignId();
            Updated = true;
            TeardownTime = 0;
            Quantity = quantity;
            DateTime newDateTime = dateTime.AddSeconds(-1);
            EndTime = newDateTime;
            TeardownStartTime = newDateTime;
            TeardownEndTime = newDateTime;
            return division;
        }

        /// <summary>
        /// Gets the date time by quantity.
        /// </summary>
        /// <param name="quantity">The quantity.</param>
        /// <returns>The date time.</returns>
        public DateTime GetDateTimeByQuantity(decimal quantity)
        {
            double duration = (EndTime - StartTime).TotalSeconds;
            // Quantity must not be zero, or this division throws. The time is split linearly
            // across StartTime..EndTime. Example: 100 units over 10 hours with quantity 25 gives
            // StartTime + 2.5 h.
            decimal proportion = quantity / Quantity;
            double diff = duration * (double)proportion;
            return StartTime.AddSeconds(diff);
        }

        /// <summary>
        /// Gets a property value by information.
        /// </summary>
        /// <param name="info">The information of a property.</param>
        /// <returns>The property value.</returns>
        public object GetPropertyValue(ColumnInfo info)
        {
            object obj = this;

            if (!string.IsNullOrEmpty(info.TableName))
            {
                Type type = Type.GetType(info.TableName);
                PropertyInfo property = GetType().GetProperties().ToList().Find((p) => p.PropertyType == type);

                if (property != default(PropertyInfo))
                {
                    obj = property.GetValue(this) ?? string.Empty;
                }
            }

            return FieldUtil.GetPropValue(obj, info.Code);
        }

        public object GetPropertyValue(DataTableColumn info)
        {
            return FieldUtil.GetPropValue(this, info.Code);
        }

        public string GetSubResourceCode()
        {
            return string.IsNullOrEmpty(SubResourceCode)
                ? GetBor(ResourceCode)?.SubResourceCode
                : SubResourceCode;
        }

        public string GetSubResource2Code()
        {
            return string.IsNullOrEmpty(SubResource2Code)
                ? GetBor(ResourceCode)?.SubResource2Code
                : SubResource2Code;
        }

        public bool Equals(Activity? other)
        {
            if (other == null)
            {
                return false;
            }

            // Equality covers schedule state, labels and the flags that change on edit, but not
            // MoCode or the master data. Two activities are only equal when their drawn bar and
            // save state match.
            return
                other.Id == Id &&
                other.DisplayLabel == DisplayLabel &&
                other.Visible == Visible &&
                other.TaskAdded == TaskAdded &&
                other.TaskRemoved == TaskRemoved &&
                other.ReadOnly == ReadOnly &&
                other.OriginId == OriginId &&
                other.CampaignId == CampaignId &&
                other.DivisionCode == DivisionCode && other.ResourceCode == ResourceCode &&
                other.StartTime == StartTime && other.EndTime == EndTime &&
                other.ProcessTime == ProcessTime &&
                other.Quantity == Quantity &&
                other.MakeQuantity == MakeQuantity &&
                other.IsFixed == IsFixed &&
                other.FixStartTime == FixStartTime &&
                other.ApplyFixStartTime == ApplyFixStartTime &&
                other.SetupTime == SetupTime &&
                other.PrepareStartTime == PrepareStartTime &&
                other.PrepareEndTime == PrepareEndTime &&
                other.PrepareTime == PrepareTime &&
                other.TeardownStartTime == TeardownStartTime &&
                other.TeardownEndTime == TeardownEndTime &&
                other.TeardownTime == TeardownTime &&
                other.PrepareManCnt == PrepareManCnt &&
                other.ProcessManCnt == ProcessManCnt &&
                other.TeardownManCnt == TeardownManCnt &&
                other.IsParallel == IsParallel &&
                other.ResourceCnt == ResourceCnt &&
                other.MfgOrderData.GetProgress() == MfgOrderData.GetProgress() &&
                other.MfgOrderData.GetDescription() == MfgOrderData.GetDescription() &&
                other.Description == Description &&
                other.MfgOrderData.GetIsDelay() == MfgOrderData.GetIsDelay() &&
                other.GetMoUpdated() == GetMoUpdated() &&
                other.PrevActivityId == PrevActivityId &&
                other.NextActivityId == NextActivityId;
        }

        public override bool Equals(object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            Activity? schedule = obj as Activity;
            if (schedule == null)
            {
                return false;
            }
            else
            {
                return Equals(schedule);
            }
        }

        public override int GetHashCode()
        {
            // This tuple has to cover the same fields as Equals(Activity) so that equal activities
            // hash the same. It hashes GetDescription() and GetMoDescription(), which turn null
            // into " " and empty, so a change to those getters changes the hash.
            return (
                Id,
                DisplayLabel,
                Visible,
                TaskAdded,
                TaskRemoved,
                ReadOnly,
                OriginId,
                CampaignId,
                DivisionCode,
                ResourceCode,
                StartTime,
                EndTime,
                ProcessTime,
                Quantity,
                MakeQuantity,
                IsFixed,
                FixStartTime,
                ApplyFixStartTime,
                SetupTime,
                PrepareStartTime,
                PrepareEndTime,
                PrepareTime,
                TeardownStartTime,
                TeardownEndTime,
                TeardownTime,
                PrepareManCnt,
                ProcessManCnt,
                TeardownManCnt,
                IsParallel,
                ResourceCnt,
                MfgOrderData.GetProgress(),
                GetDescription(),
                GetMoDescription(),
                MfgOrderData.GetIsDelay(),
                GetMoUpdated(),
                PrevActivityId,
                NextActivityId).GetHashCode();
        }

        public static bool IsColorTableColumnMatch(string dbStr, string actStr)
        {
            // Matching is exact or '*'. A pattern ending with '%' is a prefix match, and one
            // starting with '%' is a suffix match. A string starting with "%" is always tested as
            // a suffix first, so "%a%" also matches text ending in "a%".
            return dbStr == actStr || dbStr == "*" ||
                   (HasPercentLast(dbStr) && IsStartWith(actStr, dbStr)) ||
                   (HasPercentFirst(dbStr) && IsEndWith(actStr, dbStr)) ||
                   (HasPercentFistLast(dbStr) && IsContains(actStr, dbStr));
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

        /// <summary>
        /// Targets the STR start with.
        /// </summary>
        /// <param name="targetStr">The target string.</param>
        /// <param name="str">The string.</param>
        /// <returns>Whether the target string start with string or not. </returns>
        public static bool IsStartWith(string targetStr, string str)
        {
            return targetStr.StartsWith(str.Substring(0, str.Length - 1));
        }

        /// <summary>
        /// Targets the STR end with.
        /// </summary>
        /// <param name="targetStr">The target string.</param>
        /// <param name="str">The string.</param>
        /// <returns>Whether the target string ends with the string or not.</returns>
        public static bool IsEndWith(string targetStr, string str)
        {
            return targetStr.EndsWith(str.Substring(1, str.Length - 1));
        }

        /// <summary>
        /// Targets the STR contains.
        /// </summary>
        /// <param name="targetStr">The target string.</param>
        /// <param name="str">The string.</param>
        /// <returns>Whether the target string contains the string or not. </returns>
        public static bool IsContains(string targetStr, string str)
        {
            return targetStr.Contains(str.Substring(1, str.Length - 2));
        }

        public bool HasItemAttr(string str)
        {
            // A value must be given as "name=value". A known name without "=" throws at
            // attributes[1], and unknown names return false.
            string[] attributes = str.Split('=');
            switch (attributes[0])
            {
                case "ItemAttr01":
                    if (Item.ItemAttr01 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr02":
                    if (Item.ItemAttr02 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr03":
                    if (Item.ItemAttr03 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr04":
                    if (Item.ItemAttr04 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr05":
                    if (Item.ItemAttr05 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr06":
                    if (Item.ItemAttr06 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr07":
                    if (Item.ItemAttr07 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr08":
                    if (Item.ItemAttr08 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr09":
                    if (Item.ItemAttr09 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr10":
                    if (Item.ItemAttr10 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr11":
                    if (Item.ItemAttr11 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr12":
                    if (Item.ItemAttr12 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr13":
                    if (Item.ItemAttr13 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr14":
                    if (Item.ItemAttr14 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ItemAttr15":
                    if (Item.ItemAttr15 == attributes[1])
                    {
                        return true;
                    }

                    break;
                default:
                    break;
            }

            return false;
        }

        public static bool HasDemandAttr(string str, Demand demand)
        {
            string[] attributes = str.Split('=');
            switch (attributes[0])
            {
                case "DemandAttr01":
                    if (demand.DemandAttr01 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "DemandAttr02":
                    if (demand.DemandAttr02 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "DemandAttr03":
                    if (demand.DemandAttr03 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "DemandAttr04":
                    if (demand.DemandAttr04 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "DemandAttr05":
                    if (demand.DemandAttr05 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "DemandAttr06":
                    if (demand.DemandAttr06 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "DemandAttr07":
                    if (demand.DemandAttr07 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "DemandAttr08":
                    if (demand.DemandAttr08 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "DemandAttr09":
                    if (demand.DemandAttr09 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "DemandAttr10":
                    if (demand.DemandAttr10 == attributes[1])
                    {
                        return true;
                    }

                    break;
                default:
                    break;
            }

            return false;
        }

        public static bool HasResAttr(string str, Resource resource)
        {
            string[] attributes = str.Split('=');
            switch (attributes[0])
            {
                case "ResAttr01":
                    if (resource.ResAttr01 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ResAttr02":
                    if (resource.ResAttr02 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ResAttr03":
                    if (resource.ResAttr03 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ResAttr04":
                    if (resource.ResAttr04 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ResAttr05":
                    if (resource.ResAttr05 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ResAttr06":
                    if (resource.ResAttr06 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ResAttr07":
                    if (resource.ResAttr07 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ResAttr08":
                    if (resource.ResAttr08 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ResAttr09":
                    if (resource.ResAttr09 == attributes[1])
                    {
                        return true;
                    }

                    break;
                case "ResAttr10":
                    if (resource.ResAttr10 == attributes[1])
                    {
                        return true;
                    }

                    break;
                default:
                    break;
            }

            return false;
        }

        public bool IsFixedEndTime()
        {
            return IsModifiedEndTime && FixedEndTime;
        }

        /// <summary>
        /// Checks the unassigned schedule size.
        /// </summary>
        /// <param name="unassignedSize">The unassigned size.</param>
        public void CheckUnassignedActivitySize(UnassignedSizeConfiguration unassignedSize)
        {
            if (ResourceCode == "unassigned" && unassignedSize.AdjustSize)
            {
                double diff = 0;
                switch (unassignedSize.TimeScale)
                {
                    case "Days":
                        diff = (EndTime - StartTime).TotalDays;
                        break;
                    case "Hours":
                        diff = (EndTime - StartTime).TotalHours;
                        break;
                    case "Minutes":
                        diff = (EndTime - StartTime).TotalMinutes;
                        break;
                    default:
                        break;
                }

                if (diff > unassignedSize.Count)
                {
                    // Example: Hours with Count 8 gives 480 minutes from the start. An unknown
                    // scale leaves diff at 0, so nothing is cut.
                    DateTime endTime = StartTime.Add(TimeSpan.FromMinutes(unassignedSize.Count * GetMinutesMultiplier(unassignedSize.TimeScale)));
                    PrepareEndTime = endTime;
                    EndTime = endTime;
                    TeardownEndTime = endTime;
                }
            }
        }

        /// <summary>
        /// Retrieve the minutes multiplier according time span
        /// </summary>
        private double GetMinutesMultiplier(string timeScale)
        {
            switch (timeScale)
            {
                case "Days":
                    return 1440;
                case "Hours":
                    return 60;
                default:
                    return 1;
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.AppendFormat("Id: {0}, Cut: {1}, IsViolation: {2}, DisplayLabel: {3}, Visible: {4}, ", Id, Cut, IsViolation, DisplayLabel, Visible);
            builder.AppendFormat("IsAccessible: {0}, TaskAdded: {1}, TaskRemoved: {2}, ReadOnly: {3}, ", IsAccessible, TaskAdded, TaskRemoved, ReadOnly);
            builder.AppendFormat("OriginId: {0}, ColorCode: {1}, TaskId: {2}, MoCode: {3}, SeqNo: {4}, ", OriginId, ColorCode, TaskId, MoCode, SeqNo);
            builder.AppendFormat("PlantCode: {0}, ItemCode: {1}, ItemId: {2}, RoutingCode: {3}, OperationCode: {4}, ", PlantCode, ItemCode, ItemId, RoutingCode, OperationCode);
            builder.AppendFormat("OperationName: {0}, OperationType: {1}, RoutingVer: {2}, BomVer: {3}, Breakable: {4}, ", OperationName, OperationType, RoutingVer, BomVer, Breakable);
            builder.AppendFormat("LastOp: {0}, CampaignId: {1}, SchMode: {2}, SptModel: {3}, SkillCode: {4}, ", LastOp, CampaignId, SchMode, SptModel, SkillCode);
            builder.AppendFormat("ItemName: {0}, ScheduleId: {1}, DivisionCode: {2}, ResourceCode: {3}, StartTime: {4}, ", ItemName, ScheduleId, DivisionCode, ResourceCode, StartTime);
            builder.AppendFormat("EndTime: {0}, ProcessTime: {1}, Quantity: {2}, IsFixed: {3}, FixStartTime: {4}, ", EndTime, ProcessTime, Quantity, IsFixed, FixStartTime);
            builder.AppendFormat("ApplyFixStartTime: {0}, SetupTime: {1}, PrepareStartTime: {2}, PrepareEndTime: {3}, ", ApplyFixStartTime, SetupTime, PrepareStartTime, PrepareEndTime);
            builder.AppendFormat("PrepareTime: {0}, TeardownStartTime: {1}, TeardownEndTime: {2}, TeardownTime: {3}, ", PrepareTime, TeardownStartTime, TeardownEndTime, TeardownTime);
            builder.AppendFormat("MfgNo: {0}, SoCode: {1}, SoNum: {2}, OperationStatus: {3}, OperationStatusName: {4}, ", MfgNo, SoCode, SoNum, OperationStatus, OperationStatusName);
            builder.AppendFormat("PrepareManCnt: {0}, ProcessManCnt: {1}, TeardownManCnt: {2}, IsParallel: {3}, ", PrepareManCnt, ProcessManCnt, TeardownManCnt, IsParallel);
            builder.AppendFormat("ResourceCnt: {0}, Progress: {1}, Description: {2}, MoDescription: {3}, IsDelay: {4}, MoUpdated: {5}, ", ResourceCnt, MfgOrderData.GetProgress(), GetDescription(), GetMoDescription(), MfgOrderData.GetIsDelay(), GetMoUpdated());
            builder.AppendFormat("CustomerCode: {0}", MfgOrderData.GetCustomerCode());

            return builder.ToString();
        }

        public void SetIsCopied(bool copied)
        {
            IsCopied = copied;
        }

        internal void SetIsFixed(ActivityCopyAndPasteConfiguration configuration)
        {
            if (!configuration.KeepFixed)
            {
                if (IsCopied)
                {
                    ApplyFixed(false);
                }
            }
        }

        internal void SetMoQuantityUpdated(bool moQuantityUpdated)
        {
            MfgOrderData.SetMoQuantityUpdated(moQuantityUpdated);
        }

        public static Activity Of(DateTime pasteDate, string pasteGroup)
        {
            return new Activity
            {
                StartTime = pasteDate,
                EndTime = pasteDate,
                PrepareStartTime = pasteDate,
                PrepareEndTime = pasteDate,
                TeardownStartTime = pasteDate,
                TeardownEndTime = pasteDate,
                ResourceCode = pasteGroup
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
            MfgOrderData.SetMoAdded(false);
            MfgOrderData.SetMoQuantityUpdated(false);
            MfgOrderData.MoFixedUpdatedSeq = 0;
        }

        public bool GetMoAdded()
        {
            return MfgOrderData.GetMoAdded();
        }

        public int GetDemandType()
        {
            return MfgOrderData.GetDemandType();
        }

        /// <summary>
        /// Gets the mfg order release date.
        /// </summary>
        /// <returns>The mfg order release date.</returns>
        public DateTime? GetReleaseDate()
        {
            return MfgOrderData.GetReleaseDate();
        }

        /// <summary>
        /// Gets the mfg order due date.
        /// </summary>
        /// <returns>The mfg order due date.</returns>
        public DateTime? GetDueDate()
        {
            return MfgOrderData.GetDueDate();
        }

        /// <summary>
        /// Gets the mfg order start date.
        /// </summary>
        /// <returns>The mfg order start date.</returns>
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

        /// <summary>
        /// Set Mo Updated
        /// </summary>
        /// <param name="moUpdated">version update flag for updating MO</param>
        public void SetMoUpdated(bool moUpdated)
        {
            MfgOrderData.SetMoUpdated(moUpdated);
        }

        /// <summary>
        /// Gets is delay.
        /// </summary>
        /// <returns>The is delay.</returns>
        public int GetIsDelay()
        {
            return MfgOrderData.GetIsDelay();
        }

        /// <summary>
        /// Sets is delay.
        /// </summary>
        /// <param name="isDelay">The is delay.</param>
        public void SetIsDelay(int isDelay)
        {
            MfgOrderData.SetIsDelay(isDelay);
        }

        public void SetMoAdded(bool moAdded)
        {
            MfgOrderData.SetMoAdded(moAdded);
        }

        /// <summary>
        /// Sets the demand code.
        /// </summary>
        /// <param name="demandCode">The demand code.</param>
        public void SetDemandCode(string demandCode)
        {
            MfgOrderData.SetDemandCode(demandCode);
        }

        public void SetDueDate(DateTime dueDate)
        {
            MfgOrderData.SetDueDate(dueDate);
        }

        /// <summary>
        /// Shift after end time.
        /// </summary>
        /// <param name="endTime">End activity time</param>
        public void ShiftAfterEndTime(DateTime endTime)
        {
            StartTime = endTime.AddMinutes((double)PrepareTime);
            Updated = true;
        }

        /// <summary>
        /// Gets the AppDef parameter's UseParameterLockedDuration and, if true,
        /// compares the LockedDuration with an activity's prepare start time.
        /// </summary>
        /// <param name="useParameterLockedDuration">AppDef parameter UseParameterLockedDuration</param>
        /// <param name="lockedDuration">AppDef parameter StartDateTime</param>
        /// <returns>True if LockedDuration use is on and this activity is freezable, otherwise False</returns>
        public bool IsLockedDuration(bool? useParameterLockedDuration, DateTime? lockedDuration)
        {
            if (useParameterLockedDuration == null)
            {
                return false;
            }
            // Only fixed activities with a prepare start before the locked point are frozen.
            if ((bool)!useParameterLockedDuration)
            {
                return false;
            }
            if (IsFixed == false)
            {
                return false;
            }
            DateTime calcStartTime = PrepareStartTime;

            if (lockedDuration == null)
            {
                return false;
            }
            return calcStartTime < (DateTime)lockedDuration;
        }
        /// <summary>
        /// Sets a new MO code if current MO code has extension with current timestamp.
        /// </summary>
        public virtual void SetNewMoCode()
        {
            // Ensure the MoCode is not null or empty
            if (string.IsNullOrEmpty(MoCode)) return;

            string newSuffix = DateTime.Now.ToString("ddHHmmffff");
            //If MoCode length is less than 10, add any suffix to it.
            if (MoCode.Length >= 10) //Check if MoCode ends with a 10-digit number
            {
                string lastTenChars = MoCode.Substring(MoCode.Length - 10);
                // A valid 10-digit timestamp suffix is replaced instead of added again, so
                // repeated calls do not make the code longer.
                if (lastTenChars.All(char.IsDigit) && TimestampUtil.IsValidTimestampFormat(lastTenChars))
                {
                    // MoCode already has an ending with current timestamp. Replace the suffix
                    MoCode = MoCode.Substring(0, MoCode.Length - 10) + newSuffix;
                }
                else
                {
                    // Add the new suffix to the original MoCode (not the TaskId, which is a number)
                    MoCode += newSuffix;
                }
            }
            else
            {
                // Add the new suffix to the original MoCode (not the TaskId, which is a number)
                MoCode += newSuffix;
            }
        }
        /// <summary>
        /// Changes the item of this activity.
        /// </summary>
        /// <param name="item">Item determined to have changed for this task</param>
        public virtual void ChangeItemCode(Item item)
        {
            if (item == null) return; // If Item is not found

            ItemCode = item.ItemCode;
            ItemName = item.ItemName;
            ItemId = item.ItemId;
            RoutingCode = item.RoutingCode;
            Item = item;

            Updated = true;
            MfgOrderData.MoUpdated = true;
        }
        /// <summary>
        /// Sets the approval status.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="scheduleApprovalStatus"></param>
        public virtual void SetApprovalStatus(GanttModel model, string scheduleApprovalStatus)
        {
            ApprovalStatus = scheduleApprovalStatus;
            IsApprovalStatus = model.IsApprovalStatus(ApprovalStatus);
        }
        public virtual void SetApprovalStatus(string scheduleApprovalStatus)
        {
            // 결재 대상이 아닌 Activit에 대한 변경은 무시
            if (!IsApprovalStatus)
                return;

            ApprovalStatus = scheduleApprovalStatus;
            Updated = true; // 변경 여부 확인 대상
        }
        public string GetProductVer()
        {
            return MfgOrderData.ProductVer;
        }
        private void UpdateBors(Activity activity, GanttModel model)
        {
            string itemKey = activity.GetBorKey();
            List<Bor>? list;

            model.GetBors().TryGetValue(itemKey, out list);

            // With no BOR list for the key, the activity keeps its current BORs.
            if (list == null)
            {
                return;
            }

            activity.Bors = list;
        }

        public virtual void SetEdited(string editedReason)
        {
            IsUserEdited = true;
            EditedReason = editedReason;
            // UTC is used here, while schedule times are local.
            EditedAt = DateTime.UtcNow;
        }
        #endregion
    }
}
