/*
 * Holds compile-time constants shared across the program: mostly string keys whose value repeats
 * the member name, plus short codes, permission letters, status words and a few char and numeric
 * sentinels. No method runs here; the class only names values. Every member is const, so each
 * caller copies the value into its own compiled code at build time, and changing a value here
 * without rebuilding those callers leaves them using the old text. Some short codes repeat across
 * groups, for example "S", so a code means something only together with the field it was read
 * from.
 */
using System;

namespace SyncPlanLite
{
    public static class EntityConstants
    {
        public const string Resource = "Resource";
        /// <summary>
        /// Lowercase, unlike the PascalCase keys around it, so an ordinal comparison with
        /// "Unassigned" fails.
        /// </summary>
        public const string Unassigned = "unassigned"; // 배정되지 않음
        public const string DivisionCode = "DivisionCode";
        public const string DivisionName = "DivisionName";
        public const string ResourceNumber = "ResourceNumber";
        public const string ResourceCode = "ResourceCode";
        public const string ResourceName = "ResourceName";
        public const string ResourceQuantityColumnName = "ResourceQuantityColumnName";
        public const string DisplayOrder = "DisplayOrder";
        /// <summary>
        /// The value is "NoAutoPlanDisplay", not the member name, so any lookup by this key must
        /// use the longer text.
        /// </summary>
        public const string NoAutoPlan = "NoAutoPlanDisplay";
        public const string AlternatingRow = "AlternatingRow";
        public const string BorChecked = "BorChecked";
        public const string Quantity = "Quantity";
        public const string ResourceType = "ResourceType";
        public const string ResourceModel = "ResourceModel";
        public const string Status = "Status";
        public const string Activity = "Activity";
        public const string DemandCode = "DemandCode";
        public const string ItemCode = "ItemCode";
        public const string ItemName = "ItemName";
        public const string ItemGroup = "ItemGroup";
        public const string PrepareStartTime = "PrepareStartTime";
        public const string PrepareEndTime = "PrepareEndTime";
        public const string StartTime = "StartTime";
        public const string EndTime = "EndTime";
        public const string TeardownStartTime = "TeardownStartTime";
        public const string TeardownEndTime = "TeardownEndTime";
        public const string Progress = "Progress";
        public const string DemandType = "DemandType";
        public const string Description = "Description"; // Demand Description
        public const string MoDescription = "MoDescription";
        public const string PlannerNote = "PlannerNote";
        public const string FontColorKey = "FontColorKey";
        /// <summary>
        /// A single space rather than an empty string, so string.IsNullOrEmpty reports it as
        /// present while string.IsNullOrWhiteSpace treats it as blank.
        /// </summary>
        public const string EmptyDescription = " ";
        public const string IsFixed = "IsFixed";
        public const string IsDelay = "IsDelay";
        public const string DisplayLabel = "DisplayLabel"; // 납기
        public const string DisplayLabel0 = "DisplayLabel0"; // 고정
        public const string DisplayLabel1 = "DisplayLabel1"; // 납기위반
        public const string IsViolation = "IsViolation";
        public const string ApplyFixStartTime = "ApplyFixStartTime";
        public const string FixStartTime = "FixStartTime";
        public const string OperationCode = "OperationCode";
        public const string OperationType = "OperationType";
        public const string MoCode = "MoCode";
        public const string CampaignId = "CampaignId";
        public const string ProcessTime = "ProcessTime";
        public const string Cut = "Cut";
        public const string IsParallel = "IsParallel";
        public const string ColorCode = "ColorCode";
        public const string SplitGroupKey = "SplitGroupKey";
        public const string RelationProperty = "RelationProperty";
        public const string PrepareManCnt = "PrepareManCnt";
        public const string ProcessManCnt = "ProcessManCnt";
        public const string TeardownManCnt = "TeardownManCnt";
        public const string SchMode = "SchMode";
        public const string ManCnt = "ManCnt";
        public const string DueDate = "DueDate";
        public const string IsEditable = "IsEditable";
        public const string OriginQuantity = "OriginQuantity";
        public const string MakeQuantity = "MakeQuantity";
        public const string CampaignDisplayType = "CampaignDisplayType";
        public const string MoQuantity = "MoQuantity";
        public const string MoMakeQuantity = "MoMakeQuantity";
        public const string Precedence = "Precedence";
        public const string PrecedingActivityId = "PrecedingActivityId";
        public const string FollowingActivityId = "FollowingActivityId";
        public const string IsVisible = "IsVisible"; // 시각화 대상 eg. isPrepare, isTeardown, 등…
        public const string LinkRelationType = "LinkRelationType";
        public const string RelationType = "RelationType";
        public const string MoveTime = "MoveTime";
        public const string BatchSize = "BatchSize";
        public const string SubResourceCode = "SubResourceCode";
        public const string StartDate = "StartDate";
        public const string BomCoproducts = "BomCoproducts";
        public const string IsApprovalStatus = "IsApprovalStatus";
        public const string ApprovalStatus = "ApprovalStatus";
        public const string Added = "Added";
        public const string Updated = "Updated";
        public const string Removed = "Removed";

        /// <summary>
        /// Zero is reserved as the no-activity marker, so real activity ids have to be nonzero or
        /// they will be mistaken for this value.
        /// </summary>
        public const int InvalidActivityId = 0;
        /// <summary>
        /// The most negative finite double, not NegativeInfinity, so it sorts below any real
        /// duration; arithmetic can move it: adding 1 leaves it equal through rounding, but
        /// subtracting double.MaxValue yields NegativeInfinity, which no longer equals this
        /// constant.
        /// </summary>
        public const double InvalidDuration = -double.MaxValue;
        public const string SptModelP = "P";
        public const string ExclamationMark = "!";
        public const string ScheduleHumanResourceMode = "H"; // H: Human
        public const string ScheduleId = "ScheduleId";
        public const string TaskId = "TaskId";
        public const string NextActivityId = "NextActivityId";
        public const string PrevActivityId = "PrevActivityId";
        public const string FollowingActivities = "FollowingActivities";
        public const string PrecedingActivities = "PrecedingActivities";
        /// <summary>
        /// Upper-case with an underscore, so it is a different key from CampaignId even though both
        /// mention a campaign; ordinal lookups will not cross between them.
        /// </summary>
        public const string SppOperationScheduleCampaignId = "CAMPAIGN_ID";

        /// <summary>
        /// Kept as char rather than string, so these suit char overloads such as string.Split(char)
        /// and IndexOf(char).
        /// </summary>
        public const char Percent = '%';
        public const char EqualSign = '=';
        
        // Item,Demand,Resource 추가컬럼 키
        public const string ItemAttr01 = "ItemAttr01";
        public const string ItemAttr02 = "ItemAttr02";
        public const string ItemAttr03 = "ItemAttr03";
        public const string ItemAttr04 = "ItemAttr04";
        public const string ItemAttr05 = "ItemAttr05";
        public const string ItemAttr06 = "ItemAttr06";
        public const string ItemAttr07 = "ItemAttr07";
        public const string ItemAttr08 = "ItemAttr08";
        public const string ItemAttr09 = "ItemAttr09";
        public const string ItemAttr10 = "ItemAttr10";
        public const string ItemAttr11 = "ItemAttr11";
        public const string ItemAttr12 = "ItemAttr12";
        public const string ItemAttr13 = "ItemAttr13";
        public const string ItemAttr14 = "ItemAttr14";
        public const string ItemAttr15 = "ItemAttr15";

        /// <summary>
        /// Ten demand keys against fifteen item keys above; each index is zero-padded to two
        /// digits, so "DemandAttr1" matches none of them.
        /// </summary>
        public const string DemandAttr01 = "DemandAttr01";
        public const string DemandAttr02 = "DemandAttr02";
        public const string DemandAttr03 = "DemandAttr03";
        public const string DemandAttr04 = "DemandAttr04";
        public const string DemandAttr05 = "DemandAttr05";
        public const string DemandAttr06 = "DemandAttr06";
        public const string DemandAttr07 = "DemandAttr07";
        public const string DemandAttr08 = "DemandAttr08";
        public const string DemandAttr09 = "DemandAttr09";
        public const string DemandAttr10 = "DemandAttr10";

        /// <summary>
        /// Resource keys use the prefix Res, so "ResourceAttr01" is not among them.
        /// </summary>
        public const string ResAttr01 = "ResAttr01";
        public const string ResAttr02 = "ResAttr02";
        public const string ResAttr03 = "ResAttr03";
        public const string ResAttr04 = "ResAttr04";
        public const string ResAttr05 = "ResAttr05";
        public const string ResAttr06 = "ResAttr06";
        public const string ResAttr07 = "ResAttr07";
        public const string ResAttr08 = "ResAttr08";
        public const string ResAttr09 = "ResAttr09";
        public const string ResAttr10 = "ResAttr10";

        /// <summary>
        /// Single upper-case letters compared as text, so "b" or "B " matches none of them.
        /// </summary>
        public const string LinkRelationTypeB = "B";
        public const string LinkRelationTypeE = "E";
        public const string LinkRelationTypeF = "F";
        
        // HumanResourceBreak를 생성할 때 기본값
        public const string DefaultBreakType = "Rest";
             
        // 사용자별 권한 부여 페이지
        public const string Read = "r";
        /// <summary>
        /// These letters are strings, not chars, so a char read from a permission text cannot be
        /// compared with them directly, e.g. 'w' == Write does not compile.
        /// </summary>
        public const string Write = "w";
        public const string Execute = "x";
        
        /// <summary>
        /// Lowercase, hyphen-joined values, unlike the PascalCase keys above; ViewName and
        /// Permission use camelCase instead.
        /// </summary>
        public const string Smartgantt = "smartgantt";
        public const string ScenarioPublished = "scenario-published";
        public const string ScenarioConfirm = "scenario-confirm";
        public const string ViewName = "viewName";
        public const string Permission = "permission";
            
        /// <summary>
        /// Four lowercase words; text with other casing or surrounding spaces matches none of them
        /// under ordinal comparison.
        /// </summary>
        public const string StatusEnabled = "enabled"; //사용가능 
        public const string StatusBlocked = "blocked"; //사용막음
        public const string StatusDisabled = "disabled"; //사용불가
        public const string StatusPending = "pending"; //대기

        //BOR(BillOfResource) Attribute Key for Operation Status
        public const string OperationStatus = "OPERATION_STATUS";
        
        // Resource Type
        public const string MainResourceType = "M";
        /// <summary>
        /// "S" is also the value of FixModeStandard below, so a bare "S" is a sub-resource type
        /// only when it was read from a resource-type field.
        /// </summary>
        public const string SubResourceType = "S";
        
        public const string ProductVer = "ProductVer"; // do not modify because it is col name in GANTT_ITEM
        /// <summary>
        /// A string, not a number, so "01" or "1.0" does not equal it under string comparison.
        /// </summary>
        public const string DefaultRoutingVer = "1";
        
        /// <summary>
        /// The sample in the note below starts with this value, then Percent, then
        /// FixModeDurationFlag: "S" + '%' + 'D' forms the prefix "S%D" that comes before the
        /// digits.
        /// </summary>
        public const string FixModeStandard = "S";
        // 지속시간 고정으로 처리하는 flag. HumanResourceId로 S%D로 주어진다. ex) S%D20411 —> 204번의 작업 1을 고정으로 처리한다.
        public const char FixModeDurationFlag = 'D';
    }
}
