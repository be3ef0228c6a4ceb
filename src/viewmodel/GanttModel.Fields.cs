/*
 * Holds the shared state of the Gantt view model and a set of lookups over it: campaign range
 * checks on activities, server calls through ApiProxy for the login refresh timer, scenario status
 * and view permissions, and lookups of division names, product versions and routing versions. The
 * lookup methods read the cached collections in this class directly, so each answer depends on
 * what has been loaded into those collections. Public collections start as empty instances, not
 * null. Public properties and the protected members marked JsonProperty take part in Json.NET
 * serialization, while the JsonIgnore human-resource collections do not.
 */
using NLog;
using Newtonsoft.Json;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.user;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using System;
using System.Collections.Generic;
using System.Linq;
using Scenario = SyncPlanLite.entity.Scenario;

namespace SyncPlanLite.viewmodel;
/// <summary>
/// GanttView에서 사용하는 데이터 모음입니다.
/// </summary>
public partial class GanttModel
{
    #region 공통

    #region 기간계획지난 로직 함수들
    /// <summary>
    /// Only activity.ResourceCode is used from the argument. The first activity on that resource
    /// whose prepare-start to teardown-end span contains startTime picks the campaign. All members
    /// of that campaign then give a span that decides whether the whole campaign is returned. A
    /// null activity, no overlapping activity, or an overlapping activity without a CampaignId each
    /// yield a new empty list.
    /// </summary>
    public virtual List<Activity> GetCampaignInsideActivities(Activity activity, DateTime startTime)
    {
        if (activity == null)
        {
            return new List<Activity>();
        }

        // Both bounds are inclusive (<= and >=), so a startTime equal to PrepareStartTime or
        // TeardownEndTime counts as overlapping. If several activities on the resource contain
        // startTime, only the first one yielded by GetActivities decides the campaign.
        var overlapAct = this.GetActivities(a => a.ResourceCode == activity.ResourceCode && a.PrepareStartTime.CompareTo(startTime) <= 0 && a.TeardownEndTime.CompareTo(startTime) >= 0).FirstOrDefault();
        if (overlapAct == null || string.IsNullOrWhiteSpace(overlapAct.CampaignId))
        {
            return new List<Activity>();
        }
        // Membership is matched on CampaignId alone, so campaign activities on other resources are
        // included and widen the min/max span.
        var campaignActs = this.GetActivities(a => a.CampaignId == overlapAct.CampaignId);
        var startDateMin = campaignActs.Min(a => a.PrepareStartTime);
        var endDateMax = campaignActs.Max(a => a.TeardownEndTime);

        // The campaign is returned when startTime is after the earliest prepare-start or before
        // the latest teardown-end. For a span of 08:00 to 18:00, a startTime of 12:00 meets both
        // tests and returns every member.
        if (startTime.CompareTo(startDateMin) > 0 || startTime.CompareTo(endDateMax) < 0)
        {
            return campaignActs.ToList();
        }
        else
        {
            return new List<Activity>();
        }
    }

    /// <summary>
    /// Returns true only when startTime lies strictly before the earliest PrepareStartTime or
    /// strictly after the latest TeardownEndTime among the activities sharing the activity's
    /// CampaignId.
    /// </summary>
    public virtual bool IsCampaignOutside(Activity activity, DateTime startTime)
    {
        // A null activity, or one without a campaign id, is treated as not outside any campaign.
        if (activity == null || string.IsNullOrWhiteSpace(activity.CampaignId))
        {
            return false;
        }

        // Activities sharing the activity's CampaignId are grouped together; if nothing matches,
        // the activity is treated as not outside.
        var campaignActs = this.GetActivities(a => a.CampaignId == activity.CampaignId);
        // This guard must come before Min and Max, because both throw InvalidOperationException on
        // an empty sequence of DateTime.
        if (!campaignActs.Any())
        {
            return false;
        }
        var startDateMin = campaignActs.Min(a => a.PrepareStartTime);
        var endDateMax = campaignActs.Max(a => a.TeardownEndTime);

        // Example: campaign members span 08:00 to 18:00. A startTime of 07:00 gives true and 12:00
        // gives false. 18:00 also gives false because the bounds themselves count as inside.
        if (startTime.CompareTo(startDateMin) < 0 || startTime.CompareTo(endDateMax) > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion 기간계획지난 로직 함수들

    /// <summary>
    /// 서버에서 로그인 기반 정보설정 TIMER 을 재작동 시킨다.
    /// </summary>
    public void RecoverTimer()
    {
        // Without a connection or a logged-in user this is a no-op, and the timer is not
        // restarted.
        if (ApiProxy.IsConnected && LoginUser != null)
            ApiProxy.SetAccessRefreshTimer(LoginUser);
    }

    /// <summary>
    /// 다른 작업으로인해 실행중지 되었는지 확인한다.
    /// </summary>
    /// <returns></returns>
    public RequestArgs GetScenarioStatus()
    {
        // Passes the proxy's result through unchanged and keeps no copy in the model.
        return ApiProxy.GetScenarioStatus();
    }

    /// <summary>
    /// SyncPlanContext(공통정보 메타-or테이블 정보) 반환
    /// </summary>
    /// <returns></returns>
    public SyncPlanContext GetSyncPlanContext()
    {
        // Delegates to the database proxy on every call; nothing is cached here.
        return Proxy.GetSyncPlanContext();
    }

    // Activity에 접근가능한 Resource뷰 목록 반환
    public HashSet<string> GetViewHashSet()
    {
        // Without a logged-in user the server is not asked, and an empty set means no readable
        // views.
        if (this.LoginUser == null) return new HashSet<string>();

        // If ResultObject is not a List<ViewPermission> (null included), the pattern fails and ??
        // turns the null into an empty set. Otherwise only entries whose Permission contains 'r'
        // are kept, and repeated view names collapse. For example, [(A,"rw"), (B,"w"), (A,"r")]
        // gives {A}.
        return (ApiProxy.GetViewPermission(this.LoginUser).ResultObject is not List<ViewPermission> list ? null
                : list.FindAll(a => a.Permission.Contains('r')).Select(a => a.ViewName).ToHashSet())
                ??
                new HashSet<string>();
    }
    #endregion
    #region DM 전용 관련
    //DM전용 토글 값
    public void SetDM(bool dm)
    {
        DM = dm;
    }
    #endregion DM

    protected List<Resource> ResourcesList = new List<Resource>();

    #region Setter

    /// <summary>
    /// These setters replace the whole collection, so code holding the old instance no longer sees
    /// later changes. Assigning null here removes the empty default.
    /// </summary>
    public List<Activity> Activities { get; set; } = new List<Activity>();

    public Dictionary<string, Resource> Resources { get; set; } = new Dictionary<string, Resource>();

    public List<Precedence> Precedences { get; set; } = new List<Precedence>();

    public Dictionary<string, Parameter> Parameters { get; set; } = new Dictionary<string, Parameter>();

    /// <summary>
    /// JsonIgnore keeps this and the next two human-resource collections out of Json.NET output.
    /// Their keys are pairs of strings rather than a single code.
    /// </summary>
    [JsonIgnore]
    public Dictionary<KeyValuePair<string, string>, List<HumanResource>>
        HumanResources { get; set; } = new Dictionary<KeyValuePair<string, string>, List<HumanResource>>();
    [JsonIgnore]
    public Dictionary<string, FixedHumanResource> FixedHumanResources { get; set; } = new Dictionary<string, FixedHumanResource>();
    [JsonIgnore]
    public Dictionary<KeyValuePair<string, string>, List<HumanResource>>
        HumanResourceCapacities { get; set; } = new Dictionary<KeyValuePair<string, string>, List<HumanResource>>();
    /// <summary>
    /// Histogram series are grouped per string key, each key holding its own list of points.
    /// </summary>
    public Dictionary<string, List<HistogramData>> HistogramData { get; set; } = new Dictionary<string, List<HistogramData>>();

    public Dictionary<string, Resource> SubResources { get; set; } = new Dictionary<string, Resource>();
    public Dictionary<string, List<SubResourceUsageData>> SubResourceUsageData { get; set; } = new Dictionary<string, List<SubResourceUsageData>>();

    #endregion

    #region Getter

    protected List<SyncPlanLite.model.codefirst.SPS_RESOURCE> SpsResourcesList = new List<SyncPlanLite.model.codefirst.SPS_RESOURCE>();

    #region ProductVersion

    /// <summary>
    /// GetProductVersions and GetRoutingVer read this list only when SppProductVersionList is
    /// empty.
    /// </summary>
    [Obsolete("SPS -> SPP 변경으로 메서드는 삭제 예정입니다. SppProductVersionList 사용하세요.")]
    protected List<SPS_PRODUCT_VERSION> SpsProductVersionList = new List<SPS_PRODUCT_VERSION>();
    protected List<SPP_PRODUCT_VERSION> SppProductVersionList = new List<SPP_PRODUCT_VERSION>();

    #endregion

    #region Inventory

    protected List<InventoryTrend> InventoryTrendsList = new List<InventoryTrend>();

    #endregion

    #region 설비 Break : 기존 Break 정보 조회
    protected List<SyncPlanLite.model.codefirst.SPP_RESOURCE_BREAK> SppResourceBreaks = new List<SyncPlanLite.model.codefirst.SPP_RESOURCE_BREAK>();
    #endregion 설비 Break : 기존 Break 정보 조회

    protected List<SyncPlanLite.model.codefirst.SPP_OPERATION_TASK> SppOperationTasks = new List<SyncPlanLite.model.codefirst.SPP_OPERATION_TASK>();
    protected List<SyncPlanLite.model.codefirst.SPP_OPERATION_SCHEDULE> SppOperationSchedules = new List<SyncPlanLite.model.codefirst.SPP_OPERATION_SCHEDULE>();
    /// <summary>
    /// Read Only 조회건만 기존에 조회된 SPP_OPERATION_SCHEDULE 을 담아둠.
    /// Read Only 조회건은 SPP_OPERATION_SCHEDULE 의 CHANGED_TYPE 이 NEW 또는 CHANGED 가 되면 안되므로 여기에서 처리
    /// </summary>
    protected List<SyncPlanLite.model.codefirst.SPP_OPERATION_SCHEDULE> ReadOnlySppOperationSchedules = new List<SyncPlanLite.model.codefirst.SPP_OPERATION_SCHEDULE>();
    protected List<MfgOrder> MfgOrders = new List<MfgOrder>();
    protected List<Item> Items = new List<Item>();
    protected List<SyncPlanLite.model.codefirst.SPP_RESOURCE> SppResourcesList = new List<SyncPlanLite.model.codefirst.SPP_RESOURCE>();
    protected List<Demand> Demands = new List<Demand>();

    protected Dictionary<string, List<Bor>> Bors = new Dictionary<string, List<Bor>>();
    protected Dictionary<string, List<Boh>> Bohs = new Dictionary<string, List<Boh>>();
    protected List<Bom> Boms = new List<Bom>();
    protected List<SPP_BOM_COPRODUCT> SppBomCoproducts = new List<SPP_BOM_COPRODUCT>();
    protected List<SyncPlanLite.model.codefirst.SPC_CODE_MASTER> SpcCodeMasters = new List<SyncPlanLite.model.codefirst.SPC_CODE_MASTER>();
    protected List<SyncPlanLite.model.codefirst.SPC_GANTT_ACTIVITY_COLOR> SpcGanttActivityColors = new List<SyncPlanLite.model.codefirst.SPC_GANTT_ACTIVITY_COLOR>();
    protected List<SyncPlanLite.model.codefirst.SPP_TASK_RELATION> SppTaskRelations = new List<SyncPlanLite.model.codefirst.SPP_TASK_RELATION>();
    protected List<SPS_HOLIDAY> SpsHolidays = new List<SPS_HOLIDAY>();
    protected List<SPP_SETUP_TIME> SppSetupTime = new List<SPP_SETUP_TIME>();
    protected List<SPP_ITEM_SETUP_TYPE> SppItemSetupType = new List<SPP_ITEM_SETUP_TYPE>();
    /// <summary>
    /// These are TPL tasks, fully qualified so they are not confused with the plan's operation-task
    /// entities.
    /// </summary>
    protected List<System.Threading.Tasks.Task> Tasks = new List<System.Threading.Tasks.Task>();

    #region HumanResource
    protected List<SyncPlanLite.model.codefirst.SPP_HUMAN_RESOURCE> SppHumanResources = new List<SyncPlanLite.model.codefirst.SPP_HUMAN_RESOURCE>();
    protected List<SyncPlanLite.model.codefirst.SPP_HUMAN_RESOURCE_CAPA> SppHumanResourceCapa = new List<SyncPlanLite.model.codefirst.SPP_HUMAN_RESOURCE_CAPA>();
    #endregion HumanResource

    #region 재고, 수요이력
    protected List<SyncPlanLite.entity.InventoryTrend> SppInventories = new List<SyncPlanLite.entity.InventoryTrend>();
    protected List<SyncPlanLite.entity.InventoryTrend> SppDemandInventories = new List<SyncPlanLite.entity.InventoryTrend>();
    protected List<SyncPlanLite.model.codefirst.SPP_DEMAND> SppDemandsList = new List<SyncPlanLite.model.codefirst.SPP_DEMAND>();
    protected List<SyncPlanLite.model.codefirst.SPP_DEMAND_ITEM_PEGGING> SppDemandItemPeggingsList = new List<SyncPlanLite.model.codefirst.SPP_DEMAND_ITEM_PEGGING>();
    #endregion 재고, 수요이력

    protected List<SyncPlanLite.model.codefirst.SPP_GANTT_DEMAND_COLOR_SET> SppGanttDemandColorsSetsList = new List<SyncPlanLite.model.codefirst.SPP_GANTT_DEMAND_COLOR_SET>();
    protected List<SyncPlanLite.model.codefirst.SPP_GANTT_ITEM_COLOR_SET> SppGanttItemColorsSetsList = new List<SyncPlanLite.model.codefirst.SPP_GANTT_ITEM_COLOR_SET>();
    protected List<SyncPlanLite.model.codefirst.SPP_GANTT_ITEM_GROUP> SppGanttItemGroupsList = new List<SyncPlanLite.model.codefirst.SPP_GANTT_ITEM_GROUP>();
    protected List<SyncPlanLite.model.codefirst.SPP_GANTT_TASK_COLOR_SET> SppGanttTaskColorSetsList = new List<SyncPlanLite.model.codefirst.SPP_GANTT_TASK_COLOR_SET>();

    protected List<SyncPlanLite.model.codefirst.SPP_INVENTORY> SppInventoriesList = new List<SyncPlanLite.model.codefirst.SPP_INVENTORY>();

    protected List<SyncPlanLite.model.codefirst.SPP_ITEM> SppItemsList = new List<SyncPlanLite.model.codefirst.SPP_ITEM>();
    protected List<SyncPlanLite.model.codefirst.SPP_CUSTOMER> SppCustomersList = new List<SyncPlanLite.model.codefirst.SPP_CUSTOMER>();
    protected List<SyncPlanLite.model.codefirst.SPP_OPERATION> SppOperationsList = new List<SyncPlanLite.model.codefirst.SPP_OPERATION>();
    protected List<SyncPlanLite.model.codefirst.SPP_ROUTING> SppRoutingsList = new List<SyncPlanLite.model.codefirst.SPP_ROUTING>();

    protected List<SyncPlanLite.model.codefirst.SPT_OPERATION_SCHEDULE> SptOperationSchedulesList = new List<SyncPlanLite.model.codefirst.SPT_OPERATION_SCHEDULE>();

    /// <summary>
    /// These four lists gather the histogram, human-chart, sub-resource-chart and inventory-chart
    /// recalculation targets as separate collections.
    /// </summary>
    protected List<SyncPlanLite.entity.HistogramRecalcurationTargetData> HistogramRecalcTargetDatas = new List<SyncPlanLite.entity.HistogramRecalcurationTargetData>();
    protected List<SyncPlanLite.entity.HumanChartRecalcurationTargetData> HumanChartRecalcTargetDatas = new List<SyncPlanLite.entity.HumanChartRecalcurationTargetData>();
    protected List<SyncPlanLite.entity.SubResourceChartRecalcurationTargetData> SubResourceChartRecalcTargetDatas = new List<SyncPlanLite.entity.SubResourceChartRecalcurationTargetData>();
    protected List<SyncPlanLite.entity.InventoryChartRecalcurationTargetData> InventoryChartRecalcTargetDatas = new List<SyncPlanLite.entity.InventoryChartRecalcurationTargetData>();
    #endregion
    #region REST API 방식으로 구현된 대표 함수 리스트

    /// <summary>
    /// Something with Unassigned
    /// </summary>
    [JsonProperty]
    protected string UnassignedResourceName = "미할당";

    /// <summary>
    /// Json.NET skips non-public members by default, so the JsonProperty attribute is what includes
    /// these protected members when the model is serialized.
    /// </summary>
    [JsonProperty]
    protected UnassignedSizeConfiguration UnassignedSize = new UnassignedSizeConfiguration();
    /// <summary>
    /// 작업 당기기 작업시 Fixed 고정작업을 침범해도 당기기 수행 
    /// </summary>
    public bool ShiftEarlierRespectFixedStart { get; set; } = true;
    /// <summary>
    /// 작업 당기기 작업시 Fixed 고정작업 일때 Gab 작업이 있으면 채워 준다. 물티면 건너 띈다.
    /// </summary>
    public bool ShiftEarlierFillFixedStartGap { get; set; } = true;

    #endregion

    #region DatabaseProxy

    /// <summary>
    /// 스튜디오 단위의 작업을 수행할 때 활용하는 Proxy.
    /// </summary>
    [JsonProperty]
    protected DatabaseProxy Proxy { get; set; } = new DatabaseProxy();
    /// <summary>
    /// ApiProxy serves the login-based calls above (timer, scenario status, view permission), while
    /// Proxy serves the database context.
    /// </summary>
    [JsonProperty]
    protected ApiProxy ApiProxy { get; set; } = new ApiProxy();
    [NonSerialized]
    protected Logger _log = LogManager.GetCurrentClassLogger();

    [JsonProperty]
    protected List<Action> AsyncLoaders = new List<Action>();

    /// <summary>
    /// Callers can read the scenario but only this class or a subclass can replace it. It starts as
    /// a new Scenario instead of null.
    /// </summary>
    public Scenario ActiveScenario { get; protected set; } = new Scenario();
    #endregion

    #region 하루 CTA
    /// <summary>
    /// 생산량 소요량의 하루CTA 지원 기능 (기본값 true)
    /// </summary>
    public bool CalculateInventoryTrendUseQuantity { get; set; } = true;
    #endregion

    #region 자원 납기 Looping 개선

    public bool ReadOnlyActivityGetSetupTime { get; set; } = true;

    #endregion

    #region Ceil 값 소수 자리수 처리
    /// <summary>
    /// Tact-time values default to ordinary rounding unless another RoundingModeCriteria is
    /// assigned.
    /// </summary>
    public RoundingModeCriteria TactTimeRoundingMode { get; set; } = RoundingModeCriteria.ROUNDING;
    #endregion Ceil 값 소수 자리수 처리

    /// <summary>
    /// 쿼리 수행 결과를 담아두는 컬렉션.
    /// 컬렉션 크기가 0 보다 크면 Native Query를 실행후 해당 Uid key 값으로 결과 데이터를 담는다.
    /// </summary>
    public List<List<object>> NativeQueryResult { get; set; } = new List<List<object>>();
    public Dictionary<string, string> QueryParams { get; set; } = new Dictionary<string, string>();

    /// <summary>
    /// This is a public field, so callers may fill or replace it directly. GetDivisionName reads
    /// whatever it holds at call time.
    /// </summary>
    public Dictionary<string, string> DivisionNameDictionary = new Dictionary<string, string>();
    public virtual string GetDivisionName(string divisionCode)
    {
        // The empty-code check comes first because Dictionary.TryGetValue throws on a null key. A
        // missing key or a stored null name both give string.Empty. For example, with {"D1":"Plant
        // A"}, "D1" gives "Plant A" and "D2" gives "".
        return string.IsNullOrEmpty(divisionCode) ? string.Empty : DivisionNameDictionary.TryGetValue(divisionCode, out var name) ? name ?? string.Empty : string.Empty;
    }
    public List<Holiday> Holidays { get; set; } = new List<Holiday>();
    public List<DailyWorktime> DailyWorktimes { get; set; } = new List<DailyWorktime>();
    public List<WorkCalendar> WorkCalendars { get; set; } = new List<WorkCalendar>();
    public List<BreakCalendar> BreakCalendars { get; set; } = new List<BreakCalendar>();
    public List<PlanGuide> PlanGuides { get; set; } = new List<PlanGuide>();
    /// <summary>
    /// The source list is chosen once: the SPP list if it has any entry, otherwise the SPS list.
    /// Entries matching the activity's PlantCode and ItemCode give their PRODUCT_VER values, with
    /// duplicates collapsed. No match gives an empty set.
    /// </summary>
    public virtual HashSet<string> GetProductVersions(Activity activity)
    {
        if (this.SppProductVersionList.Count > 0)
        {
            return this.SppProductVersionList.FindAll(a => a.PLANT_CODE == activity.PlantCode && a.ITEM_CODE == activity.ItemCode).Select(a => a.PRODUCT_VER).ToHashSet();
        }
        else
        {
            return this.SpsProductVersionList.FindAll(a => a.PLANT_CODE == activity.PlantCode && a.ITEM_CODE == activity.ItemCode).Select(a => a.PRODUCT_VER).ToHashSet();
        }
    }

    public virtual string GetRoutingVer(Activity activity)
    {
        if (this.SppProductVersionList.Count > 0)
        {
            // Find returns the first entry matching plant, item and the activity's current product
            // version. Later duplicates are ignored.
            var ent = this.SppProductVersionList.Find(a => a.PLANT_CODE == activity.PlantCode && a.ITEM_CODE == activity.ItemCode && a.PRODUCT_VER == activity.GetProductVer());
            // With no matching entry the routing version defaults to "1". For example, ItemCode X
            // with product version "02" and no row for it gives "1".
            return ent == null ? "1" : ent.ROUTING_VER;
        }
        else
        {
            var ent = this.SpsProductVersionList.Find(a => a.PLANT_CODE == activity.PlantCode && a.ITEM_CODE == activity.ItemCode && a.PRODUCT_VER == activity.GetProductVer());
            return ent == null ? "1" : ent.ROUTING_VER;
        }
    }

    public Dictionary<string, List<Bor>> GetBors()
    {
        // The same dictionary instance is returned, not a copy, so changes made by the caller
        // alter the model's Bors.
        return Bors;
    }

    #region 시프트 당기기
    private readonly partial record struct ShiftEarlierOptions(bool RespectStartDate,
                                                              bool FillStartDateGap,
                                                              bool RespectFixedStart,
                                                              bool FillFixedStartGap,
                                                              TimeSpan DayStart);
    #endregion

    /// <summary>
    /// The struct is readonly, but Targets holds a reference to a list whose contents can still
    /// change. Record equality compares that list by reference, not by its elements.
    /// </summary>
    private readonly record struct ShiftPlan(string ResourceCode, DateTime ReferenceTime, List<Activity> Targets);

}
