/*
 * Turns each planning-data operation into an HTTP call against a base Url, using endpoint
 * templates from ApisConfiguration, and wraps every outcome in a RequestArgs that carries either a
 * result object or a message key. Instances share four pieces of state: Url, ApiConfig, LoginUser
 * and ActiveScenario. Most calls format a template with Url, attach LoginUser to the Request, and
 * send the active scenario's name and version as parameters. Login only returns a User, so the
 * caller must store it with SetLoginUser and pick a scenario with SetActiveScenario before the
 * scenario-scoped loads; otherwise those loads send empty or null values. Most methods log
 * failures through one static NLog logger and return an error RequestArgs rather than throwing,
 * and the generic LoadData helpers turn each returned JSON object into an instance of T.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Json;
using System.Net.Sockets;
using System.Text;
using Timer = System.Threading.Timer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using System.Threading;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Net.Http;
using System.Management;
using NCalc;

namespace SyncPlanLite.model
{
    /// <summary>
    /// The four JsonProperty fields below are the persisted state. The logger and timer are marked
    /// NonSerialized, so a deserialized instance has no refresh timer until SetAccessRefreshTimer
    /// runs again.
    /// </summary>
    [Serializable]
    public class ApiProxy : IPersistenceProxy
    {
        /// <summary>
        /// Static, so all instances log through the same logger; RecoverLogger swaps it for every
        /// instance at once.
        /// </summary>
        [NonSerialized] protected static Logger _log = LogManager.GetCurrentClassLogger();
        private static readonly TimeSpan MaxServerClockOffset = TimeSpan.FromHours(14); // 서버와 클라이언트의 최대 시간차이

        /// <summary>
        /// Base address passed as argument {0} to every ApiConfig template, for example
        /// string.Format(ApiConfig.Scenarios, Url).
        /// </summary>
        [Newtonsoft.Json.JsonProperty] protected string Url;
        [Newtonsoft.Json.JsonProperty] protected ApisConfiguration ApiConfig;
        /// <summary>
        /// Stays null until SetLoginUser is called; Requests built from it carry the logged-in
        /// identity, and its LoginId fills several URL templates.
        /// </summary>
        [Newtonsoft.Json.JsonProperty] protected User LoginUser;
        /// <summary>
        /// Source of the scenario name, version, segment and module sent by the scenario-scoped
        /// calls; when null, most loads send empty strings instead.
        /// </summary>
        [Newtonsoft.Json.JsonProperty] protected Scenario ActiveScenario;

        [NonSerialized] protected Timer AccessRefreshTimer;

        /// <summary>
        /// Starts true for instances made with the parameterised constructor; only the
        /// parameterless constructor sets it to false, and nothing else in this class changes it.
        /// </summary>
        public bool IsConnected { get; protected set; } = true;
        public bool UseApi { get; set; } = true;

        public ApiProxy(string url, ApisConfiguration apiConfig, bool useApi)
        {
            this.Url = url;
            this.ApiConfig = apiConfig;
            this.UseApi = useApi;
        }

        /// <summary>
        /// Builds an empty, disconnected proxy: blank Url and a default ApisConfiguration, so
        /// formatted URLs hold only the template text.
        /// </summary>
        public ApiProxy()
        {
            IsConnected = false;
            Url = string.Empty;
            ApiConfig = new ApisConfiguration();
        }

        public void SetLoginUser(User user) => LoginUser = user;

        /// <summary>
        /// The timer fires UpdateGanttAccessUser at once (due time 0) and then every 10 * 60 * 1000
        /// = 600000 ms, or 10 minutes, on a thread-pool thread, passing user.LoginId as its state.
        /// Calling this again replaces the field without stopping the earlier timer.
        /// </summary>
        public void SetAccessRefreshTimer(User user) => 
            AccessRefreshTimer = new Timer(UpdateGanttAccessUser, user.LoginId, 0, 10 * 60 * 1000);

        public void SetActiveScenario(Scenario scenario) => ActiveScenario = scenario;
        public void ClearActiveScenario() => ActiveScenario = null;
        /// <summary>
        /// Sets due time and period to Infinite, which stops further callbacks but keeps the timer
        /// object; it does nothing if no timer was ever created.
        /// </summary>
        public void ClearAccessRefreshTimer() => AccessRefreshTimer?.Change(Timeout.Infinite, Timeout.Infinite);

        /// <summary>
        /// Performs no work and always returns true; data is fetched by the individual Load* calls
        /// instead.
        /// </summary>
        public bool Load()
        {
            return true;
        }

        // 시나리오 목록 조회
        public virtual List<Scenario> LoadScenarios() {
            // The ApiConfig.Scenarios template gets only Url; the module filter travels as a query
            // parameter.
            var request = new Request(string.Format(ApiConfig.Scenarios, Url), LoginUser);
            var jsonData = new JsonObjectCollection { new JsonStringValue("moduleName", "PS") };
            // The response is treated as a JSON array, turned back into a string and deserialized
            // into Scenario objects in one pass.
            var result = JsonConvert.DeserializeObject<List<Scenario>>(Request.JsonObjectListToJsonString(request.RestApiGet(jsonData, true)));
            // A null result becomes an empty list, so callers never get null; newest update comes
            // first, and ties are broken by newest creation time.
            return result == null ? new List<Scenario>() : result.OrderByDescending(s => s.UpdatedAt).ThenByDescending(s => s.CreatedAt).ToList();
        }

        // 시나리오 버전(이력) 조회
        public virtual List<Scenario> LoadScenarioVersions(string scenarioName, string segment) {
            // The scenario name goes into the URL as template argument {1} and is also sent again
            // as a parameter alongside the segment.
            var request = new Request(string.Format(ApiConfig.ScenarioVersions, Url, scenarioName), LoginUser);
            var jsonData = new JsonObjectCollection {
                new JsonStringValue("moduleName", "PS"),
                new JsonStringValue("scenarioName", scenarioName),
                new JsonStringValue("segment", segment)
            };
            // The key renames work on the raw JSON text, mapping server fields onto Scenario's
            // version properties, such as createdAt onto VersionCreatedAt, which the sort below
            // uses. Any value text containing these words is rewritten as well.
            var result = JsonConvert.DeserializeObject<List<Scenario>>(Request.JsonObjectListToJsonString(request.RestApiGet(jsonData, true))
                .Replace("scenarioName", "name")
                .Replace("description", "versionDescription")
                .Replace("createdAt", "versionCreatedAt")
                .Replace("updatedAt", "versionUpdatedAt"));
            // Versions are returned oldest first, which is the reverse of the order LoadScenarios
            // uses.
            return result == null ? new List<Scenario>() : result.OrderBy(s => s.VersionCreatedAt).ToList();
        }

        public virtual List<AccessUser> LoadGanttAccessUserList() {
            // No LoginUser is attached and the second RestApiGet argument is false here, unlike
            // most other loads.
            var request = new Request(string.Format(ApiConfig.GanttAccessUserList, Url));
            var result = JsonConvert.DeserializeObject<List<AccessUser>>(Request.JsonObjectListToJsonString(request.RestApiGet(new JsonObjectCollection(), false)));
            return result ?? new List<AccessUser>();
        }

        public virtual RequestArgs LoadUserAccessRightData() {
            // LoginUser?.LoginId fills the template, so a missing user formats the URL with an
            // empty segment instead of throwing.
            var request = new Request(string.Format(ApiConfig.UserAccessRight, Url, LoginUser?.LoginId), LoginUser);
            try {
                // The response is read as a single JSON object rather than an array.
                var result = JsonConvert.DeserializeObject<AccessData>(Request.JsonObjectClassToJsonString(request.RestApiGet(new JsonObjectCollection(), true)));
                return new RequestArgs(result);
            }
            catch (Exception e) {
                _log.Error($"GetAccessData ERROR : {e}");
                // On any failure the caller gets an empty AccessData, not an error message, so a
                // failed call looks like a user with no rights.
                return new RequestArgs(new AccessData());
            }
        }

        public virtual RequestArgs LoadFullAccessRight() {
            var request = new Request(string.Format(ApiConfig.FullAccessRight, Url), LoginUser);
            try {
                // Takes the value of the member named "value". If that member is missing,
                // Convert.ToBoolean(null) returns false; a value that cannot be converted throws
                // and is caught below.
                object result = Convert.ToBoolean(Request.GetJsonObjectsData(request.RestApiGet(new JsonObjectCollection(), true))
                    .Find(a => a.Name == "value")?.GetValue());
                return new RequestArgs(result);
            }
            catch (Exception e) {
                _log.Error($"LoadFullAccessRight error : {e}");
                return new RequestArgs("LoadFullAccessRight error", e.Message);
            }
        }

        public virtual RequestArgs LoadRolePermissions() {
            var request = new Request(string.Format(ApiConfig.UserPermission, Url, LoginUser?.LoginId), LoginUser);
            try {
                var result = Request.GetJsonObjectsData(request.RestApiGet(new JsonObjectCollection(), true));
                return new RequestArgs(result);
            }
            catch (Exception e) {
                _log.Error($"LoadRolePermissions error : {e}");
                return new RequestArgs("LoadRolePermissions error", e.Message);
            }
        }

        public virtual RequestArgs IsAdmin() {
            var request = new Request(string.Format(ApiConfig.IsAdmin, Url), LoginUser);
            try {
                // Each top-level element's value is cast to a list of members, one list per user
                // entry, and the entry whose loginId equals the current user's LoginId is kept.
                var jsonObjs = Request.GetJsonObjectsData(request.RestApiGet(new JsonObjectCollection(), true))
                    .Select(a => (List<JsonObject>)a.GetValue()).ToList()
                    .Find(a => a.Find(u => u.Name == "loginId")?.GetValue().ToString() == LoginUser?.LoginId);
                // No matching entry means the user is not an administrator; the value is passed as
                // object so that the object-taking RequestArgs constructor is chosen.
                if (jsonObjs == null)
                    return new RequestArgs((object)false);
                // Admin status depends only on whether the matching entry has a non-null groupId,
                // not on what that value is.
                return new RequestArgs((object)(jsonObjs.Find(u => u.Name == "groupId")?.GetValue() != null));
            }
            catch (WebException e) {
                _log.Error($"Admin Check Error : {e}");
                return new RequestArgs("Admin Check Error", e.Message);
            }
        }

        // 배포 시나리오
        public virtual RequestArgs LoadLatestRunPlanScenario() {
            try {
                // Result code "0" filters the run history. A failed or empty history both come
                // back as not successful and map to the same NoRunScheduleScenario key.
                var result = LoadPlanRunHistories("0");

                if (!result.IsSuccess) return new RequestArgs("NoRunScheduleScenario");

                // LoadPlanRunHistories stores a Scenario[] on success, which is why this cast
                // holds.
                var scenarios = (Scenario[])result.ResultObject;

                // CreatedAt here holds the run's finishedAt time, because LoadPlanRunHistories
                // renames that key, so the latest finished run is picked.
                var latestScenario = scenarios?.OrderByDescending(r => r.CreatedAt).FirstOrDefault();

                return latestScenario != null ? new RequestArgs(latestScenario) : new RequestArgs("NoRunScheduleScenario");
            }
            catch (Exception e) {
                _log.Error("LoadLatestRunPlanScenario Error: {0}", e.Message);
                return new RequestArgs("", e.Message);
            }
        }

        // 계획 실행 이력 조회
        public virtual RequestArgs LoadPlanRunHistories(string resultCode = "", string scenarioName = "", string requestId = "")
        {
            // Built without LoginUser, and the GET below passes false as its second argument.
            var request = new Request(string.Format(ApiConfig.PlanRunHistories, Url));
            JsonObjectCollection jsonData = new JsonObjectCollection();
            jsonData.Add(new JsonStringValue("moduleName", "PS"));
            // Only non-empty filters are added, so calling with no arguments asks for all PS
            // histories.
            if (!string.IsNullOrEmpty(resultCode))
            {
                jsonData.Add(new JsonStringValue("resultCode", resultCode));
            }
            if (!string.IsNullOrEmpty(scenarioName))
            {
                jsonData.Add(new JsonStringValue("scenarioName", scenarioName));
            }
            if (!string.IsNullOrEmpty(requestId))
            {
                jsonData.Add(new JsonStringValue("requestId", requestId));
            }

            try
            {
                // A response that is not a JSON array fails this cast, and the catch turns that
                // into an error result.
                var jsonObject = (JsonArrayCollection)request.RestApiGet(jsonData, false);

                // Null or zero rows give the NoRunScheduleScenario key rather than an empty array.
                if (jsonObject == null || jsonObject.Count == 0)
                {
                    return new RequestArgs("NoRunScheduleScenario");
                }

                // RemoveEscape is applied before the text-level renames, so the history fields
                // bind to Scenario: scenarioName becomes name, scenarioVersion becomes version,
                // finishedAt becomes createdAt and resultCode becomes status.
                var scenarios = JsonConvert.DeserializeObject<Scenario[]>(Request.RemoveEscape(jsonObject.ToString()).Replace("scenarioName", "name").Replace("scenarioVersion", "version").Replace("finishedAt", "createdAt").Replace("resultCode", "status")
                );

                return new RequestArgs(scenarios);
            }
            catch (Exception e)
            {
                _log.Error("LoadLatestRunPlanScenario Error: {0}", e.Message);
                return new RequestArgs("", e.Message);
            }
        }

        // 자원 정보 로드
        public virtual RequestArgs LoadResources() {
            return LoadData<Resource>(ApiConfig.Resources, GetActiveScenarioNameAndVersion());
        }

        /// <summary>
        /// The async variant awaits RestApiGetAsync; its deserialization does not pass the UTC date
        /// settings that LoadData uses.
        /// </summary>
        public virtual async Task<RequestArgs> LoadResourcesAsync() {
            return await LoadDataAsync<Resource>(ApiConfig.Resources, GetActiveScenarioNameAndVersion());
        }

        public virtual RequestArgs LoadHumanResources() {
            return LoadData<SPP_HUMAN_RESOURCE>(ApiConfig.HumanResources, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadHumanResourcesAsync() {
            return await LoadDataAsync<SPP_HUMAN_RESOURCE>(ApiConfig.HumanResources, GetActiveScenarioNameAndVersion());
        }

        public virtual RequestArgs LoadStrategyNames() {
            var apiUrl = string.Format(ApiConfig.StrategyNames, Url);
            var request = new Request(apiUrl, LoginUser);
            try {
                return new RequestArgs(JsonConvert.DeserializeObject<string[]>(((JsonArrayCollection)request.RestApiGet(GetActiveScenarioNameAndVersion(), true)).ToString()));
            }
            catch (Exception e) {
                _log.Error($"{apiUrl} API Call ERROR", e);
                return new RequestArgs($"{apiUrl} API Call ERROR", e.Message);
            }
        }

        // 전역 설정 로드
        public virtual RequestArgs LoadParameters(string scenarioName, string scenarioVersion) {
            // Takes an explicit name and version, so it can run for a scenario other than
            // ActiveScenario, or before one is set.
            return LoadData<Parameter>(ApiConfig.Parameters, GetScenarioNameAndVersion(scenarioName, scenarioVersion));
        }

        // 품목 정보 로드
        public virtual RequestArgs LoadItems() {
            return LoadData<Item>(ApiConfig.Items, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadItemsAsync() {
            return await LoadDataAsync<Item>(ApiConfig.Items, GetActiveScenarioNameAndVersion());
        }

        // 재고 항목 정보 로드
        public virtual RequestArgs LoadInventoryTrends() {
            // Uses the count-wrapped response shape, where the item array sits in the first
            // element of the reply.
            return LoadDataWithCount<InventoryTrend>(ApiConfig.InventoryTrends, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadInventoryTrendsAsync() {
            return await LoadDataWithCountAsync<InventoryTrend>(ApiConfig.InventoryTrends, GetActiveScenarioNameAndVersion());
        }

        // 수요 정보 로드
        public virtual RequestArgs LoadDemands() {
            return LoadData<Demand>(ApiConfig.Demands, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadDemandsAsync() {
            return await LoadDataAsync<Demand>(ApiConfig.Demands, GetActiveScenarioNameAndVersion());
        }

        // 코드 마스터 정보 로드
        public virtual RequestArgs LoadCodeMasters(string groupCode) {
            // GetActiveScenarioNameAndVersion returns a new collection each call, so adding
            // groupCode here does not affect other requests.
            var json = GetActiveScenarioNameAndVersion();
            json.Add(new JsonStringValue("groupCode", groupCode));
            return LoadData<SPC_CODE_MASTER>(ApiConfig.CodeMasters, json);
        }

        public virtual async Task<RequestArgs> LoadCodeMastersAsync(string groupCode) {
            var json = GetActiveScenarioNameAndVersion();
            json.Add(new JsonStringValue("groupCode", groupCode));
            return await LoadDataAsync<SPC_CODE_MASTER>(ApiConfig.CodeMasters, json);
        }

        // BOR 정보 로드
        public virtual RequestArgs LoadBors() {
            return LoadData<Bor>(ApiConfig.Bors, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadBorsAsync() {
            return await LoadDataAsync<Bor>(ApiConfig.Bors, GetActiveScenarioNameAndVersion());
        }

        // BOM 정보 로드
        public virtual RequestArgs LoadBoms() {
            return LoadData<Bom>(ApiConfig.Boms, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadBomsAsync() {
            return await LoadDataAsync<Bom>(ApiConfig.Boms, GetActiveScenarioNameAndVersion());
        }

        // BOH 정보 로드
        public virtual RequestArgs LoadBohs() {
            return LoadData<Boh>(ApiConfig.Bohs, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadBohsAsync() {
            return await LoadDataAsync<Boh>(ApiConfig.Bohs, GetActiveScenarioNameAndVersion());
        }

        // 품목별 SETUP 시간 로드
        public virtual RequestArgs LoadSetupTimes() {
            return LoadData<SPP_SETUP_TIME>(ApiConfig.SetupTimes, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadSetupTimesAsync() {
            return await LoadDataAsync<SPP_SETUP_TIME>(ApiConfig.SetupTimes, GetActiveScenarioNameAndVersion());
        }

        // 품목별 SETUP 유형 로드
        public virtual RequestArgs LoadItemSetupTypes() {
            // 품목별 SETUP은 설정하지 않아도 SETUP수행변경 계산이 정상적으로 동작하도록 하기 위해
            // ResultCount 항목으로 실제 데이터 건수를 확인함.
            return LoadDataWithCount<SPP_ITEM_SETUP_TYPE>(ApiConfig.ItemSetupTypes, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadItemSetupTypesAsync() {
            // 품목별 SETUP은 설정하지 않아도 SETUP수행변경 계산이 정상적으로 동작하도록 하기 위해
            // ResultCount 항목으로 실제 데이터 건수를 확인함.
            return await LoadDataWithCountAsync<SPP_ITEM_SETUP_TYPE>(ApiConfig.ItemSetupTypes, GetActiveScenarioNameAndVersion());
        }

        // 작업별 선행 작업 로드
        public virtual RequestArgs LoadTaskRelations() {
            return LoadData<SPP_TASK_RELATION>(ApiConfig.TaskRelations, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadTaskRelationsAsync() {
            return await LoadDataAsync<SPP_TASK_RELATION>(ApiConfig.TaskRelations, GetActiveScenarioNameAndVersion());
        }

        // 자원별 조업 중지 로드
        public virtual RequestArgs LoadResourceBreaks() {
            return LoadData<SPP_RESOURCE_BREAK>(ApiConfig.ResourceBreaks, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadResourceBreaksAsync() {
            return await LoadDataAsync<SPP_RESOURCE_BREAK>(ApiConfig.ResourceBreaks, GetActiveScenarioNameAndVersion());
        }

        // 근태 정보 로드
        public virtual RequestArgs LoadHolidays() {
            // 계획 시나리오에 맞는 공통 권역 정보 로드
            var json = new JsonObjectCollection {
                new JsonStringValue("segment", ActiveScenario?.Segment ?? string.Empty)
            };
            // Holidays are filtered only by the scenario's segment, with no name or version; with
            // no active scenario the segment is sent as an empty string.
            var result = LoadData<SPS_HOLIDAY>(ApiConfig.Holidays, json);

            return result;
        }

        public virtual async Task<RequestArgs> LoadHolidaysAsync() {
            // 계획 시나리오에 맞는 공통 권역 정보 로드
            var json = new JsonObjectCollection {
                new JsonStringValue("segment", ActiveScenario?.Segment ?? string.Empty)
            };
            var result = await LoadDataAsync<SPS_HOLIDAY>(ApiConfig.Holidays, json);

            return result;
        }

        // 조업 작업별 소요시간 정보 로드
        public virtual RequestArgs LoadOperationTasks() {
            return LoadData<SPP_OPERATION_TASK>(ApiConfig.OperationTasks, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadOperationTasksAsync() {
            return await LoadDataAsync<SPP_OPERATION_TASK>(ApiConfig.OperationTasks, GetActiveScenarioNameAndVersion());
        }

        // 작업 지시 정보 로드
        public virtual RequestArgs LoadMfgOrders() {
            return LoadData<MfgOrder>(ApiConfig.MfgOrders, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadMfgOrdersAsync() {
            return await LoadDataAsync<MfgOrder>(ApiConfig.MfgOrders, GetActiveScenarioNameAndVersion());
        }

        // 일별 작업시간 정보 로드
        public virtual RequestArgs LoadDailyWorktimes() {
            return LoadData<DailyWorktime>(ApiConfig.DailyWorktimes, GetActiveScenarioNameAndVersion());
        }

        public virtual async Task<RequestArgs> LoadDailyWorktimesAsync() {
            return await LoadDataAsync<DailyWorktime>(ApiConfig.DailyWorktimes, GetActiveScenarioNameAndVersion());
        }

        public virtual RequestArgs LoadLatestBatchHistory(string configName)
        {
            // 서버시간을 기준으로 1일 이전
            // 클라이언트의 시간이 서버시간 대비 최대 ±14시간(UTC-14H~UTC+14H) 오차시 작업 미식별 가능성 존재함.
            var now = DateTime.UtcNow;    // 작은 쿼리(LIMIT 1)를 날려서 서버시간을 가져오는 방법도 있지만 성능사유로 클라이언트 UTC시간을 기준으로 함
            // The window covers the last 24 hours widened by 14 hours on each side, 52 hours in
            // total. For example, at 12:00 UTC, fromTime is 22:00 two days earlier and toTime is
            // 02:00 the next day.
            var fromTime = now.AddDays(-1) - MaxServerClockOffset;
            // Both bounds are formatted with the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss with no
            // offset; since now comes from UtcNow, the values are UTC.
            var toTime = now + MaxServerClockOffset;
            // Sorting by startTime descending with a limit of 1 asks the server for only the most
            // recent run inside the window.
            var json = new JsonObjectCollection
            {
                new JsonStringValue("name", configName),
                new JsonStringValue("fromDate", fromTime.ToString("s")),
                new JsonStringValue("toDate", toTime.ToString("s")),
                new JsonStringValue("orderBy", "startTime"),
                new JsonStringValue("ascending", "false"),
                new JsonStringValue("limit", "1")
            };

            return LoadData<BatchHistory>(ApiConfig.BatchHistories, json);
        }

        // DataList 조회 메소드
        protected RequestArgs LoadData<T>(string api, JsonObjectCollection json)
        {
            // Template argument {0} is Url, and any further placeholders must already be filled by
            // the caller or sent as parameters.
            var apiUrl = string.Format(api, Url);
            var request = new Request(apiUrl, LoginUser);
            try
            {
                // GetJsonObjectsData yields the top-level JSON members. Each one is serialized
                // back to text and deserialized separately, so one malformed element fails the
                // whole call.
                var batchHistories = Request.GetJsonObjectsData(request.RestApiGet(json, true));
                // 날짜를 UTC 기준으로 역직렬화하기 위한 JsonSerializerSetting 설정
                var dateFormatSettings = new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc
                };
                // DateTimeZoneHandling.Utc makes every parsed DateTime carry Kind Utc, converting
                // offset-bearing strings to UTC.
                var items = batchHistories.Select(obj => JsonConvert.DeserializeObject<T>(obj.ToString(), dateFormatSettings)).ToList();
                return new RequestArgs(items);
            }
            catch (Exception e)
            {
                // The error key embeds the full URL, so callers and logs can tell which endpoint
                // failed; the exception text travels as the second argument.
                _log.Error($"{apiUrl} API Call ERROR", e);
                return new RequestArgs($"{apiUrl} API Call ERROR", e.Message);
            }
        }

        protected async Task<RequestArgs> LoadDataAsync<T>(string api, JsonObjectCollection json)
        {
            // Same flow as LoadData, but the HTTP call is awaited; exceptions from the awaited
            // call land in the same catch.
            string url = string.Format(api, Url);
            Request request = new Request(url, LoginUser);
            try
            {
                var jsonObjects = Request.GetJsonObjectsData(await request.RestApiGetAsync(json, true));
                var items = jsonObjects.Select(obj => JsonConvert.DeserializeObject<T>(obj.ToString())).ToList();
                return new RequestArgs(items);
            }
            catch (Exception e)
            {
                _log.Error($"{url} API Call ERROR", e);
                return new RequestArgs($"{url} API Call ERROR", e.Message);
            }
        }

        // DataList(건수 포함) 조회 메소드
        protected RequestArgs LoadDataWithCount<T>(string api, JsonObjectCollection json)
        {
            var apiUrl = string.Format(api, Url);
            var request = new Request(apiUrl, LoginUser);
            try
            {
                // The reply's first element must be a JSON array of items. An empty reply throws
                // on index 0 and a non-array element fails the cast; both come back as an error
                // RequestArgs.
                var batchHistories = Request.GetJsonObjectsData(request.RestApiGet(json, true));
                // ResultCount 가 있는 API는 1번째 객체가 ResultCount
                var countedItems = (JsonArrayCollection)batchHistories[0];
                // Only the items from element 0 are returned; any count carried elsewhere in the
                // reply is not read here.
                var items = countedItems.Select(obj => JsonConvert.DeserializeObject<T>(obj.ToString())).ToList();
                return new RequestArgs(items);
            }
            catch (Exception e)
            {
                _log.Error($"{apiUrl} API Call ERROR", e);
                return new RequestArgs($"{apiUrl} API Call ERROR", e.Message);
            }
        }

        protected async Task<RequestArgs> LoadDataWithCountAsync<T>(string api, JsonObjectCollection json)
        {
            string url = string.Format(api, Url);
            Request request = new Request(url, LoginUser);
            try
            {
                // Async form of LoadDataWithCount, with the same requirement that element 0 holds
                // the item array.
                var jsonObjects = Request.GetJsonObjectsData(await request.RestApiGetAsync(json, true));
                // ResultCount 가 있는 API는 1번째 객체가 ResultCount
                var countedItems = (JsonArrayCollection)jsonObjects[0];
                var items = countedItems.Select(obj => JsonConvert.DeserializeObject<T>(obj.ToString())).ToList();
                return new RequestArgs(items);
            }
            catch (Exception e)
            {
                _log.Error($"{url} API Call ERROR", e);
                return new RequestArgs($"{url} API Call ERROR", e.Message);
            }
        }

        // 활성화된 시나리오 명칭 조정
        protected JsonObjectCollection GetActiveScenarioNameAndVersion()
        {
            // Null-coalescing to empty strings keeps both keys present even with no active
            // scenario, so the server sees empty filters rather than missing ones.
            var json = new JsonObjectCollection
            {
                new JsonStringValue("scenarioName", ActiveScenario?.Name ?? string.Empty),
                new JsonStringValue("scenarioVersion", ActiveScenario?.Version ?? string.Empty)
            };

            return json;
        }

        // 전달받은 시나리오 명칭 조정
        protected JsonObjectCollection GetScenarioNameAndVersion(string scenarioName, string scenarioVersion)
        {
            // Values are passed through unchanged, so null arguments produce null-valued
            // parameters.
            var json = new JsonObjectCollection
            {
                new JsonStringValue("scenarioName", scenarioName),
                new JsonStringValue("scenarioVersion", scenarioVersion)
            };

            return json;
        }

        // 로그인 확인
        public virtual RequestArgs Login(string loginId, string password, bool retry = false)
        {
            _log.Info("Request Web Login");
            // loginId fills the URL template as argument {1}; no user is attached because there is
            // none before login.
            var apiUrl = string.Format(ApiConfig.Login, Url, loginId);
            // The password is sent through Btoa, which is Base64 over code page 28591 bytes,
            // together with a fixed type and this machine's outbound IPv4 address.
            var jsonData = new JsonObjectCollection
            {
                new JsonStringValue("password", Btoa(password)),
                new JsonStringValue("type", "1"),
                new JsonStringValue("ipAddress", GetIpAddress())
            };
            try
            {
                var request = new Request(apiUrl);
                // The second argument is false, matching the anonymous Request built above.
                var result = request.RestApiPost(jsonData.ToString(), false);
                // The body's status member must equal the text of HttpStatusCode.OK, which is
                // "OK"; anything else is turned into a login error message.
                if (!IsOkStatusCode(result))
                    return new RequestArgs(GetErrorMessage(result));
                // The same response object is read again as the User.
                var user = JsonConvert.DeserializeObject<User>(Request.JsonObjectClassToJsonString(result));
                if (user == null)
                    return new RequestArgs("NoUser");
                // The stored LoginId is always the one that was typed, whatever the response held.
                user.LoginId = loginId;
                return new RequestArgs(user);
            }
            catch (ApiConnectionException e)
            {    //api응답이 jsonObject가 아닌 경우
                // ApiConnectionException is caught first, so it never reaches the general
                // Exception handler below.
                _log.Error($"Login 연결 실패 : {e}");
                return new RequestArgs("NotConnectWeb", e.Message);
            }
            catch (WebException e)
            {
                // HTTP errors are mapped to message keys, and a server error can trigger one more
                // login attempt.
                return GetWebExceptionRequestArgs(loginId, password, retry, e);
            }
            catch (Exception e)
            {
                _log.Error($"Login Exception : {e}");
                return new RequestArgs(e.Message + e.InnerException?.Message);
            }
        }

        // 웹(API) 호출 예외 처리
        private RequestArgs GetWebExceptionRequestArgs(string loginId, string password, bool retry, WebException e)
        {
            // Only protocol errors carry an HTTP status; timeouts, DNS or connection failures skip
            // straight to the NotConnectWeb result at the end.
            if (e.Status == WebExceptionStatus.ProtocolError)
            {
                // A protocol error without an HttpWebResponse is reported as a connection failure.
                var response = e.Response as HttpWebResponse;
                if (response == null)
                    return new RequestArgs("NotConnectWeb", e.Message + e.InnerException?.Message);
                switch (response.StatusCode)
                {
                    // 401 means the credentials were rejected.
                    case HttpStatusCode.Unauthorized:
                        return new RequestArgs("PasswordNotMatch");

                    // 403 is treated as an expired password: the reset page is opened for the user
                    // before the key is returned.
                    case HttpStatusCode.Forbidden:
                        RedirectResetPassword(loginId);
                        return new RequestArgs("ExpiredPassword");

                    case HttpStatusCode.InternalServerError:
                    {
                        // The nested call passes retry = true, so a second 500 ends in the break
                        // instead of recursing again. If the single retry also fails, the original
                        // exception is reported.
                        if (!retry)
                        {
                            RequestArgs retryArgs = Login(loginId, password, true);
                            if (retryArgs.IsSuccess == true)
                            {
                                return retryArgs;
                            }
                        }
                        // Falls through to the generic NotConnectWeb result below, as every other
                        // status code does.
                        break;
                    }
                }
            }
            _log.Error($"Login Exception : {e}");
            // The message concatenates the outer and inner exception texts; the inner part is
            // empty when there is no inner exception.
            return new RequestArgs("NotConnectWeb", e.Message + e.InnerException?.Message);
        }

        private bool IsOkStatusCode(JsonObjectCollection result)
        {
            // Compares against the WebSocketSharp enum name, so the server must send the literal
            // status text "OK", not the number 200.
            var status = result["status"];
            return status != null && status.GetValue().ToString() == WebSocketSharp.Net.HttpStatusCode.OK.ToString();
        }

        private string GetErrorMessage(JsonObjectCollection result)
        {
            var errorDetail = result["errorDetail"];
            // A missing errorDetail yields an empty message; otherwise LoginError maps the detail
            // to a display message.
            return errorDetail == null ? string.Empty : LoginError.GetErrorMessage(errorDetail.GetValue().ToString() ?? string.Empty);
        }

        private void RedirectResetPassword(string loginId)//URL선택 창을 띄우고 URL을 리턴받아 실행하는 방식이 아님! Registry에 저장된 URL 프로토콜을 읽어 연결된 EXE를 인자를 넘겨 실행하는 방법.
        {
            // UseShellExecute lets the operating system open the formatted URL with whatever
            // handler is registered for its scheme.
            Process.Start(new ProcessStartInfo(GetExpiredPasswordUrl(loginId)) { UseShellExecute = true });
        }

        private string GetExpiredPasswordUrl(string loginId)
        {
            // The template takes Url as {0} and the login id as {1}.
            return string.Format(ApiConfig.ExpiredPasswordUrl, Url, loginId);
        }

        protected string GetIpAddress()
        {
            // A UDP socket is used because Connect on a datagram socket sends no packets. It only
            // makes the OS pick the local interface and route it would use for that destination.
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
            {
                socket.Connect("8.8.8.8", 65530);
                IPEndPoint endPoint = socket.LocalEndPoint as IPEndPoint;
                // LocalEndPoint then holds the IPv4 address of the chosen interface; if it is not
                // an IPEndPoint, an empty string is returned.
                return endPoint == null ? string.Empty : endPoint.Address.ToString();
            }
        }

        /// <summary>
        /// Runs on the refresh timer's thread with the login id as its state object, and reports
        /// this machine's current IP address with a PATCH.
        /// </summary>
        protected virtual void UpdateGanttAccessUser(object loginId) {
            try {
                var request = new Request(string.Format(ApiConfig.GanttAccessUserUpdate, Url, (string)loginId), LoginUser);
                var jsonData = new JsonObjectCollection {
                    new JsonStringValue("ipAddress", GetIpAddress())
                };
                request.RestApiPatch(jsonData.ToString(), true);
            }
            catch (Exception e) {
                _log.Error($"Login GanttAccessUserUpdate Exception : {e}");
            }
        }

        // Helper 함수
        protected string Btoa(string toEncode)
        {
            // Encodes each character to one byte with code page 28591 and then to Base64.
            return Convert.ToBase64String(Encoding.GetEncoding(28591).GetBytes(toEncode));
        }

        public RequestArgs ConfirmSmartGanttPermission(User user)
        {
            // Uses the user argument instead of LoginUser, so it works before SetLoginUser has
            // been called.
            var request = new Request(string.Format(ApiConfig.SmartGanttPermission, Url), user);

            try
            {
                var permissions = Request.GetJsonObjectsData(request.RestApiGet(new JsonObjectCollection(), true));
                // The permission member's value is read as text; if the member is absent, value is
                // null and the check below denies access.
                var value = permissions.Find(a => a.Name == "permission")?.GetValue().ToString();

                // Success is a parameterless RequestArgs; denial carries the
                // NoSmartGanttPermission key.
                return IsReadPermission(value, user);
            }
            catch (Exception e)
            {
                _log.Error($"ConfirmSmartGanttPermission ERROR : {e}");
                return new RequestArgs("ConfirmSmartGanttPermission ERROR");
            }
        }

        // 읽기 권한 반환
        private RequestArgs IsReadPermission(string value, User user)
        {
            // RolePermission.GetReadPermission decides from the permission text whether reading is
            // allowed.
            if (value != null && RolePermission.GetReadPermission(value))
            {
                return new RequestArgs();
            }
            else
            {
                return new RequestArgs("NoSmartGanttPermission");
            }
        }

        // 라이선스 조회
        public RequestArgs GetLicense(User user, string licenseApi = "")
        {
            try
            {
                string apiURL;
                // An empty licenseApi means the configured ApiConfig.License template is used; any
                // other value is treated as a template with Url as {0}.
                if (string.IsNullOrEmpty(licenseApi))
                {
                    apiURL = string.Format(ApiConfig.License, Url);
                }
                else
                {
                    apiURL = string.Format(licenseApi, Url);
                }

                var request = new Request(apiURL, user);
                var license = JsonConvert.DeserializeObject<License>(Request.JsonObjectClassToJsonString(request.RestApiGet(new JsonObjectCollection(), true)));
                return new RequestArgs(license);
            }
            catch(Exception e)
            {
                _log.Error($"ApiGetLicense ERROR : {e}");
                // Only a 404 on the default endpoint triggers the fallback. The fallback call
                // passes a non-empty licenseApi, so a second 404 returns an error instead of
                // recursing.
                if (string.IsNullOrEmpty(licenseApi) &&
                    e is WebException web &&
                    web.Status == WebExceptionStatus.ProtocolError &&
                    web.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.NotFound)
                {
                    // Retries once against an alternative license path, formatted with the same
                    // Url.
                    return GetLicense(user, "{0}/auth/license-contents");
                }
                return new RequestArgs("", e.Message);
            }
        }

        // 로그아웃
        public virtual RequestArgs Logout()
        {
            // The template takes Url and the current LoginId; with no LoginUser, the id part is
            // empty.
            var apiUrl = string.Format(ApiConfig.Logout, Url, LoginUser?.LoginId);
            var jsonData = new JsonObjectCollection { 
                new JsonStringValue("ipAddress", GetIpAddress()) 
            };
            try
            {
                var request = new Request(apiUrl, LoginUser);
                var result = request.RestApiPost(jsonData.ToString(), true);
                // The first top-level value of the reply is converted to a bool and returned as
                // the result. An empty reply throws on index 0 and is caught below.
                var resultValue = Convert.ToBoolean(Request.GetJsonObjectsData(result)[0].GetValue());

                return new RequestArgs(resultValue);
            }
            catch (WebException e)
            {
                _log.Error($"RequestLogout Exception : {e}");
                // For HTTP errors, the status code name, such as "Unauthorized", becomes the
                // message key; if no response is attached, the key is null.
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = (HttpWebResponse)e.Response;
                    return new RequestArgs(response?.StatusCode.ToString());
                }
                return new RequestArgs("", e.Message);
            }
            catch (Exception e)
            {
                _log.Error($"RequestLogout Exception : {e}");
                return new RequestArgs("", e.Message);
            }
        }

        public bool Sync()
        {
            return true;
        }

        // 시나리오 배포
        public virtual RequestArgs ScenarioPublish()
        {
            try
            {
                // ActiveScenario?.Name keeps formatting from throwing here; the null checks that
                // follow decide whether the request is sent.
                var apiUrl = string.Format(ApiConfig.ScenarioPublish, Url, ActiveScenario?.Name);
                // Login is checked before the scenario, and both failures return the same key.
                if (LoginUser == null)
                    return new RequestArgs("ScenarioPublishErrorMsg");
                var request = new Request(apiUrl, LoginUser);

                if (ActiveScenario == null)
                {
                    _log.Error("시나리오 배포 오류");
                    return new RequestArgs("ScenarioPublishErrorMsg");
                }

                // bool.ToString() produces "True" or "False" with a capital letter, so isPublished
                // is always "True" and isFinal mirrors the scenario's flag.
                var jsonData = new JsonObjectCollection
                {
                    new JsonStringValue("scenarioName", ActiveScenario.Name),
                    new JsonStringValue("scenarioVersion", ActiveScenario.Version),
                    new JsonStringValue("isPublished", true.ToString()),
                    new JsonStringValue("isFinal", ActiveScenario.IsFinal.ToString())
                };
                // The PATCH reply is not inspected; reaching this point is success. Only
                // WebException is caught, so other exceptions reach the caller.
                var result = request.RestApiPatch(jsonData.ToString(), true);
                return new RequestArgs();
            }
            catch (WebException e)
            {
                _log.Error($"시나리오 배포 오류: {e}");
                return new RequestArgs("ScenarioPublishErrorMsg", e.Message);
            }
        }

        // 시나리오 확정
        public virtual RequestArgs ScenarioFinal()
        {
            try
            {
                // The confirm template takes only Url; the scenario is identified by the name,
                // version and module parameters below.
                var apiUrl = string.Format(ApiConfig.ScenarioConfirm, Url);
                if (LoginUser == null)
                    return new RequestArgs("ScenarioConfirmErrorMsg");
                var request = new Request(apiUrl, LoginUser);
                if (ActiveScenario == null)
                {
                    _log.Error("ActiveScenario is null.");
                    return new RequestArgs("ScenarioConfirmErrorMsg");
                }
                var jsonData = new JsonObjectCollection
                {
                    new JsonStringValue("scenarioName", ActiveScenario?.Name),
                    new JsonStringValue("scenarioVersion", ActiveScenario?.Version),
                    new JsonStringValue("moduleName", ActiveScenario?.ModuleName)
                };
                // The confirmation is requested with a GET, and the reply's single value is
                // expected to be a boolean.
                var result = request.RestApiGet(jsonData, true);
                _log.Info($"ScenarioFinal.restApiGet : {result}");
                var jsonObjectData = Request.GetJsonObjectData(result);
                _log.Info($"ScenarioFinal.jsonObjectData : {result}");
                // Cast to bool: a non-boolean value throws InvalidCastException, and a null value
                // throws NullReferenceException, which is caught below with full context logged.
                return (bool)jsonObjectData ? new RequestArgs() : new RequestArgs("ScenarioConfirmErrorMsg");
            }
            catch (NullReferenceException ex)
            {
                // Logs every input that feeds the URL and parameters, so the null can be traced to
                // the configuration, the user or the scenario.
                _log.Error("NullReferenceException 발생: " + ex.Message);
                _log.Error(ex.StackTrace);
                _log.Error("ApiConfig.ScenarioConfirm : " + ApiConfig.ScenarioConfirm);
                _log.Error("Url : " + Url);
                _log.Error("LoginUser : " + LoginUser?.LoginId);
                _log.Error("ActiveScenario.Name : " + ActiveScenario?.Name);
                _log.Error("ActiveScenario.Version : " + ActiveScenario?.Version);
                _log.Error("ActiveScenario.ModuleName : " + ActiveScenario?.ModuleName);
                return new RequestArgs("ScenarioConfirmErrorMsg", ex.Message);
            }
            catch (Exception e)
            {
                return new RequestArgs("ScenarioConfirmErrorMsg", e.Message);
            }
        }

        // 시나리오 확정 상태를 반환(간트 차트 잠금 설정에 활용)
        public virtual RequestArgs GetScenarioStatus()
        {
            try
            {
                // Returns the scenario's status as a ProductionPlan; callers use it to lock the
                // Gantt chart when the scenario is confirmed.
                var apiUrl = string.Format(ApiConfig.ScenarioStatus, Url);
                if (LoginUser == null)
                {
                    _log.Error("GetScenarioStatus ERROR - LoginUser NULL");
                    return new RequestArgs("GetScenarioStatus ERROR");
                }
                var request = new Request(apiUrl, LoginUser);
                if (ActiveScenario == null)
                {
                    _log.Error("GetScenarioStatus ERROR - ActiveScenario NULL");
                    return new RequestArgs("GetScenarioStatus ERROR");
                }

                var jsonData = new JsonObjectCollection
                {
                    new JsonStringValue("scenarioName", ActiveScenario.Name),
                    new JsonStringValue("scenarioVersion", ActiveScenario.Version),
                    new JsonStringValue("moduleName", ActiveScenario.ModuleName)
                };
                // The reply is a single JSON object deserialized whole; a null body gives a null
                // result wrapped as success.
                var result = JsonConvert.DeserializeObject<ProductionPlan>(Request.JsonObjectClassToJsonString(request.RestApiGet(jsonData, true)));

                return new RequestArgs(result);
            }
            catch (Exception e)
            {
                _log.Error($"GetScenarioStatus ERROR : {e}");
                return new RequestArgs("GetScenarioStatus ERROR", e.Message);
            }
        }

        // PSI(일판수) 생성
        public virtual RequestArgs CreatePsi()
        {
            // Uses a PUT whose payload is the collection itself, not its string form as the POST
            // calls use.
            var apiUrl = string.Format(ApiConfig.PsiCreate, Url);
            // The name goes under the key "scenario", and the version is URL-encoded inside the
            // body, so a version of "v 1.0" is sent as "v+1.0".
            var jsonData = new JsonObjectCollection
            {
                new JsonStringValue("scenario", ActiveScenario?.Name),
                new JsonStringValue("scenarioVersion", System.Web.HttpUtility.UrlEncode(ActiveScenario?.Version))
            };
            try
            {
                var request = new Request(apiUrl, LoginUser);
                var json = request.RestApiPut(jsonData, true);
                if (json != null && (bool)Request.GetJsonObjectData(json))
                {
                    return new RequestArgs();
                }
                else
                {
                    return new RequestArgs("psiCreationFailed");
                }
            }
            catch (Exception e)
            {
                _log.Error($"PSI 생성 실패 : {e}");
                return new RequestArgs("psiCreationFailed", e.Message);
            }
        }

        // 시나리오 복제
        internal RequestArgs CopyScenario(string srcScenarioName, string srcScenarioVersion, string scenarioVersion, string description)
        {
            // The source version fills the URL, while the body carries the source scenario name
            // and the new version label, so the copy stays under the same scenario name.
            var apiUrl = string.Format(ApiConfig.ScenarioVersionCopy, Url, srcScenarioVersion);
            var jsonData = new JsonObjectCollection
            {
                new JsonStringValue("scenarioName", srcScenarioName),
                new JsonStringValue("version", scenarioVersion),
                new JsonStringValue("description", description)
            };
            try
            {
                var request = new Request(apiUrl, LoginUser);
                var result = request.RestApiPost(jsonData.ToString(), true);
                var newScenario = JsonConvert.DeserializeObject<Scenario>(Request.JsonObjectClassToJsonString(result));
                _log.Info("시나리오 복제 완료");
                _log.Info("시나리오 명: {0}, 시나리오 버전: {1}, 시나리오 설명: {2}", srcScenarioName, scenarioVersion, description);
                return new RequestArgs(newScenario);
            }
            catch (WebException e)
            {
                _log.Error($"시나리오 복제 실패 : {e}");
                return new RequestArgs("ErrorMsg", e.Message);
            }
        }

        public virtual RequestArgs RunBatchJob(string configName)
        {
            // EscapeDataString makes the config name safe inside a URL path, so "daily plan"
            // becomes "daily%20plan".
            var apiUrl = string.Format(ApiConfig.BatchRun, Url, Uri.EscapeDataString(configName));
            var jsonData = GetActiveScenarioNameAndVersion();
            try
            {
                var request = new Request(apiUrl, LoginUser);
                var json = request.RestApiPost(jsonData.ToString(), true);
                // The reply's single value is the job id. A null or empty value counts as failure
                // even when the HTTP call succeeded.
                var jobId = Request.GetJsonObjectData(json)?.ToString();
                if (string.IsNullOrEmpty(jobId))
                {
                    _log.Error("예약작업 실행 요청에 jobId 가 없습니다. 작업명: {0}", configName);
                    return new RequestArgs("BatchRunFailed");
                }
                else
                {
                    _log.Info("예약작업 실행 요청 완료. 작업명: {0}, jobId: {1}", configName, jobId);
                    // The job id is set on a parameterless RequestArgs through an object
                    // initializer, so callers read it from ResultObject.
                    return new RequestArgs { ResultObject = jobId };
                }
            }
            catch (Exception e)
            {
                _log.Error($"예약작업 실행 실패 ({configName}) : {e}");
                return new RequestArgs("BatchRunFailed", e.Message);
            }
        }

        // logger 가 send 실패로 파일을 lock 하여 After Send까지만 하고 반복적으로 오류 발생하여 재생성
        public virtual void RecoverLogger()
        {
            // Replacing the static field affects every ApiProxy instance, and later log calls go
            // through the freshly obtained logger.
            _log = NLog.LogManager.GetCurrentClassLogger();
        }

        // 특정 뷰 권한 반환
        public RequestArgs GetViewPermission(User user)
        {
            try
            {
                // user is dereferenced directly, so a null user throws and ends up in the catch
                // below.
                var request = new Request(string.Format(ApiConfig.ViewPermission, Url, user.LoginId), user);
                var result = JsonConvert.DeserializeObject<List<ViewPermission>>(Request.JsonObjectListToJsonString(request.RestApiGet(new JsonObjectCollection(), true)));

                return new RequestArgs(result);
            }
            catch (Exception e)
            {
                _log.Error($"GetViewPermission ERROR : {e}");
                // Failure yields an empty permission list instead of an error key, so callers see
                // no view permissions rather than an error.
                return new RequestArgs(new List<ViewPermission>());
            }
        }
        #region DM-API 로그인 

        public RequestArgs DMLogin(string loginId, string password)
        {
            // The URL is built by concatenation with a fixed path instead of an ApiConfig
            // template, and the login id is not escaped.
            var apiUrl = Url + "/auth/" + loginId + "/login";
        
            var jsonData = new JsonObjectCollection {
                new JsonStringValue("password", Btoa(password)),
                new JsonStringValue("type", "1"),
                new JsonStringValue("ipAddress", GetIpAddress())
            };
            try
            {
                var request = new Request(apiUrl);
                var json = request.RestApiPost(jsonData.ToString(), false);
                // Unlike Login, there is no status check; the reply is read directly as a User,
                // and a null result gives NoUser.
                var user = JsonConvert.DeserializeObject<User>(Request.JsonObjectClassToJsonString(json));
                if (user == null)
                    return new RequestArgs("NoUser");
                user.LoginId = loginId;
                return new RequestArgs(user);
            }
            catch (ApiConnectionException e)
            {    //api응답이 jsonObject가 아닌 경우
                _log.Error($"DMLogin 연결 실패 : {e}");
                return new RequestArgs("NotConnectWeb", e.Message);
            }
            catch (Exception e)
            {
                _log.Error($"DMLogin Exception : {e}");
                // Any other exception's message is mapped through LoginError, the same mapping
                // Login applies to errorDetail.
                return new RequestArgs(LoginError.GetErrorMessage(e.Message));
            }
        }


        #endregion

        #region Airflow
        public virtual RequestArgs Airflow(string url, object conf)
        {
            try
            {
                // The body is serialized with System.Text.Json. logical_date uses the round-trip
                // "O" format, which gives a UTC timestamp with seven fractional digits and a Z
                // suffix, and conf is passed through as given.
                var jsonData = System.Text.Json.JsonSerializer.Serialize(new { logical_date = DateTime.UtcNow.ToString("O"), conf}, options: null);
                // url is used exactly as given, without formatting it against Url, so the caller
                // supplies the full endpoint.
                var request = new Request(url, LoginUser);
                var json = request.RestApiPost(jsonData, true);
                var result = System.Text.Json.JsonDocument.Parse(Request.JsonObjectClassToJsonString(json), default);
                // The returned value is the parsed document's RootElement, so callers receive a
                // JsonElement and not a typed object.
                return result is not null ? new RequestArgs(result.RootElement) : new RequestArgs("No Data");
            }
            catch (Exception e)
            {
                _log.Error($"Airflow Exception : {e}");
                return new RequestArgs("ErrorMsg", e.Message);
            }
        }
        #endregion
    }
}
