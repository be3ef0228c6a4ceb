/*
 * Loads every dataset the Gantt model needs for the active scenario and keeps each one in a field
 * of this partial class. LoadDataAsync starts all loaders at once. Most are members of the class,
 * and some are Proxy calls keyed by the scenario name and version. It adds their tasks to the
 * shared Tasks list, waits for all of them together, and only then copies each result into its
 * field. If any loader fails, the joint wait throws before any field below is assigned. The total
 * query time is logged at the end.
 */
using System.Diagnostics;
using System.Text.Json;
using DevExpress.XtraGrid.Columns;
using Microsoft.EntityFrameworkCore;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;
using MySqlConnector;
using Newtonsoft.Json;
using NLog;
using SmartGanttConfiguration;
using SyncPlanLite.control;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.service;
using SyncPlanLite.util;
using Task = System.Threading.Tasks.Task;
using Resource = SyncPlanLite.entity.Resource;
using Newtonsoft.Json.Linq;

namespace SyncPlanLite.viewmodel
{
    [Serializable]
    public partial class GanttModel
    {
        /// <summary>
        /// LoadDataAsync fills this from Proxy using the active scenario's name and version. Unlike
        /// the other loaded collections, which are protected and visible to derived classes, this
        /// one is public.
        /// </summary>
        public Dictionary<string, string> DivisionNameDictionary;
        /// <summary>
        /// Marked NonSerialized, so it is left out when this Serializable model is serialized.
        /// LoadDataAsync uses it for its closing timing message.
        /// </summary>
        [NonSerialized] protected Logger _log;

        protected List<Resource> ResourcesList;
        protected List<SPS_RESOURCE> SpsResourcesList;

        /// <summary>
        /// LoadDataAsync still fills this alongside SppProductVersionList, so both are set after a
        /// load.
        /// </summary>
        [Obsolete("SPS -> SPP 변경으로 메서드는 삭제 예정입니다. SppProductVersionList 사용하세요.")]
        protected List<SPS_PRODUCT_VERSION> SpsProductVersionList;

        protected List<SPP_PRODUCT_VERSION> SppProductVersionList;
        protected List<InventoryTrend> InventoryTrendsList;
        protected List<SPP_RESOURCE_BREAK> SppResourceBreaks;
        protected List<SPP_OPERATION_TASK> SppOperationTasks;
        protected List<SPP_OPERATION_SCHEDULE> SppOperationSchedules;
        /// <summary>
        /// Comes from the same Proxy call as SppOperationSchedules, with the final flag set to true
        /// instead of false. Both are loaded together and stored separately.
        /// </summary>
        protected List<SPP_OPERATION_SCHEDULE> ReadOnlySppOperationSchedules;
        protected List<MfgOrder> MfgOrders;
        protected List<Item> Items;


        protected List<Demand> Demands;


        /// <summary>
        /// Keyed by string, unlike the flat lists; the whole dictionary is taken directly from the
        /// loader's result.
        /// </summary>
        protected Dictionary<string, List<Bor>> Bors;
        protected Dictionary<string, List<Boh>> Bohs;
        protected List<Bom> Boms;

        protected List<SPP_BOM_COPRODUCT> SppBomCoproducts;
        /// <summary>
        /// LoadDataAsync fills this only with the OPERATION_STATUS code group.
        /// </summary>
        protected List<SPC_CODE_MASTER> SpcCodeMasters;
        protected List<SPC_GANTT_ACTIVITY_COLOR> SpcGanttActivityColors;
        protected List<SPP_TASK_RELATION> SppTaskRelations;
        protected List<SPS_HOLIDAY> SpsHolidays;
        protected List<SPP_SETUP_TIME> SppSetupTime;
        protected List<SPP_ITEM_SETUP_TYPE> SppItemSetupType;
        /// <summary>
        /// LoadDataAsync appends its loader tasks to this shared list and then waits on the whole
        /// list. The list is not cleared here, so the wait also covers any task already in it.
        /// </summary>
        protected List<Task> Tasks;

        protected List<SPP_HUMAN_RESOURCE> SppHumanResources;
        protected List<SPP_HUMAN_RESOURCE_CAPA> SppHumanResourceCapa;
        protected List<SPP_DEMAND> SppDemandsList;
        protected List<SPP_DEMAND_ITEM_PEGGING> SppDemandItemPeggingsList;
        protected List<SPP_GANTT_DEMAND_COLOR_SET> SppGanttDemandColorsSetsList;
        protected List<SPP_GANTT_ITEM_COLOR_SET> SppGanttItemColorsSetsList;
        protected List<SPP_GANTT_ITEM_GROUP> SppGanttItemGroupsList;
        protected List<SPP_GANTT_TASK_COLOR_SET> SppGanttTaskColorSetsList;
        protected List<SPP_INVENTORY> SppInventoriesList;
        protected List<SPP_ITEM> SppItemsList;
        protected List<SPP_CUSTOMER> SppCustomersList;
        protected List<SPP_OPERATION> SppOperationsList;


        /// <summary>
        /// Virtual, so a derived model can replace the whole load. Each loader call below starts
        /// its work and returns a task without being awaited, so the queries run concurrently
        /// instead of one after another. The order of the calls only sets the order in which they
        /// begin.
        /// </summary>
        [Obsolete("로딩 프로그레스 추가로 삭제 예정입니다. LoadDataAsyncWithProgress 사용하세요.")]
        protected virtual async Task LoadDataAsync(SystemConfiguration systemConfig)
        {
            /* 비동기 작업 호출 */
            var stopwatch = new Stopwatch();
            // Timing starts before any loader is launched, so the logged value covers the launch,
            // the joint wait and the result copies.
            stopwatch.Start();

            var loadResourcesAsync = LoadResourcesAsync();
            var loadSpsResourcesAsync = LoadSpsResourcesAsync();
            var loadResourceBreaksAsync = LoadResourceBreaksAsync();
            var loadOperationTasksAsync = LoadOperationTasksAsync();
            // These two schedule loads for the same scenario differ only in the last argument. The
            // result of the true call goes to ReadOnlySppOperationSchedules.
            var loadOperationSchedulesAsync = Proxy.LoadOperationSchedulesAsync(ActiveScenario.Name, ActiveScenario.Version, false);
            var loadReadOnlyOperationSchedulesAsync = Proxy.LoadOperationSchedulesAsync(ActiveScenario.Name, ActiveScenario.Version, true);
            
            var loadBorsAsync = LoadBorsAsync();
            var loadMfgOrdersAsync = LoadMfgOrdersAsync();
            var loadItemsAsync = LoadItemsAsync();
            var loadDemandAsync = LoadDemandsAsync();
            var loadBohsAsync = LoadBohsAsync();
            // Only the OPERATION_STATUS group is requested, so SpcCodeMasters holds no other code
            // groups after this load.
            var loadCodeMastersAsync = LoadCodeMastersAsync("OPERATION_STATUS");
            var loadActivityColorsAsync = Proxy.LoadActivityColorsAsync();
            var loadBomsAsync = LoadBomsAsync();
            var loadInventoryTrendsAsync = LoadInventoryTrendsAsync();
            var loadTaskRelationsAsync = LoadTaskRelationsAsync();
            var loadHolidaysAsync = LoadHolidaysAsync();
            var loadSetupTimesAsync = LoadSetupTimesAsync();
            var loadItemSetupTypeAsync = LoadItemSetupTypesAsync();
            
            var loadSubResourcesAsync = LoadSubResourcesAsync();
            var loadHumanResourcesAsync = LoadHumanResourcesAsync();
            var loadHumanResourceCapacitiesAsync = LoadHumanResourceCapacitiesAsync();
            var loadDivisionNameDictionaryAsync = Proxy.LoadDivisionNameDictionaryAsync(ActiveScenario.Name, ActiveScenario.Version);
            var loadSppBomCoproductsAsync = LoadSppBomCoproductsAsync();
            var loadDailyWorktimes = LoadDailyWorktimesAsync();
            var loadPlanGuides = LoadPlanGuidesAsync();


            var loadSppCustomers = LoadSppCustomersAsync();
            var loadSppDemands = LoadSppDemandsAsync();
            var loadSppDemandItemPeggings = LoadSppDemandItemPeggingsAsync();
            var loadSppGanttDemandColorsSets = LoadSppGanttDemandColorSetsAsync();
            var loadSppGanttItemColorsSets = LoadSppGanttItemColorSetsAsync();
            var loadSppGanttItemGroups = LoadSppGanttItemGroupsAsync();
            var loadSppGanttTaskColorSets = LoadSppGanttTaskColorSetsAsync();
            var loadSppInventories = LoadSppInventoriesAsync();
            var loadSppItems = LoadSppItemsAsync();
            var loadSppOperations = LoadSppOperationsAsync();
            // Receives the model itself and the system configuration rather than returning data
            // for a field here. Its task is still waited on with the others, and nothing is
            // assigned from it.
            var loadDataNativeQueryAsync = Proxy.LoadDataNativeQueryAsync(this, systemConfig);

            var loadSpsProductVersionsAsync = LoadSpsProductVersionsAsync();
            var loadSppProductVersionsAsync = LoadSppProductVersionsAsync();

            // A launched task left out of this array would not be covered by the joint wait. Its
            // later await would still wait for it, but a failure there would surface only after
            // earlier fields had already been assigned.
            Tasks.AddRange(new Task[]
                {
                    loadResourcesAsync,
                    loadSpsResourcesAsync,
                    loadResourceBreaksAsync,
                    loadOperationTasksAsync,
                    loadOperationSchedulesAsync,
                    loadReadOnlyOperationSchedulesAsync,
                    loadBorsAsync,
                    loadMfgOrdersAsync,
                    loadItemsAsync,
                    loadDemandAsync,
                    loadBohsAsync,
                    loadCodeMastersAsync,
                    loadActivityColorsAsync,
                    loadBomsAsync,
                    loadInventoryTrendsAsync,
                    loadTaskRelationsAsync,
                    loadHolidaysAsync,
                    loadSetupTimesAsync,
                    loadItemSetupTypeAsync,
                    loadSubResourcesAsync,
                    loadHumanResourcesAsync,
                    loadHumanResourceCapacitiesAsync,
                    loadDivisionNameDictionaryAsync,
                    loadSppBomCoproductsAsync,
                    loadDailyWorktimes,
                    loadPlanGuides,

                    loadSppCustomers,
                    loadSppDemands,
                    loadSppDemandItemPeggings,
                    loadSppGanttDemandColorsSets,
                    loadSppGanttItemColorsSets,
                    loadSppGanttItemGroups,
                    loadSppGanttTaskColorSets,
                    loadSppInventories,
                    loadSppItems,
                    loadSppOperations,

                    loadDataNativeQueryAsync,

                    loadSpsProductVersionsAsync,
                    loadSppProductVersionsAsync,
                }
            );

            // If any loader faults, this await throws and none of the assignments below runs.
            // Otherwise every task is complete once it returns.
            await Task.WhenAll(Tasks.ToArray());

            /* 딕셔너리 및 리스트 저장 */
            ResourcesList = await loadResourcesAsync;
            // These awaits finish at once because every task has already completed. They only
            // unwrap the results, so the order of the assignments does not matter.
            SpsResourcesList = await loadSpsResourcesAsync;
            SppResourceBreaks = await loadResourceBreaksAsync;
            SppOperationTasks = await loadOperationTasksAsync;
            SppOperationSchedules = await loadOperationSchedulesAsync;
            ReadOnlySppOperationSchedules = await loadReadOnlyOperationSchedulesAsync;
            Bors = await loadBorsAsync;
            MfgOrders = await loadMfgOrdersAsync;
            Items = await loadItemsAsync;
            Demands = await loadDemandAsync;
            Bohs = await loadBohsAsync;
            SpcCodeMasters = await loadCodeMastersAsync;
            SpcGanttActivityColors = await loadActivityColorsAsync;
            Boms = await loadBomsAsync;
            InventoryTrendsList = await loadInventoryTrendsAsync;
            SppTaskRelations = await loadTaskRelationsAsync;
            SpsHolidays = await loadHolidaysAsync;
            SppSetupTime = await loadSetupTimesAsync;
            SppItemSetupType = await loadItemSetupTypeAsync;
            SppHumanResources = await loadHumanResourcesAsync;
            SppHumanResourceCapa = await loadHumanResourceCapacitiesAsync;
            SubResources = await loadSubResourcesAsync;
            DivisionNameDictionary = await loadDivisionNameDictionaryAsync;
            SppBomCoproducts = await loadSppBomCoproductsAsync;
            DailyWorktimes = await loadDailyWorktimes;
            PlanGuides = await loadPlanGuides;


            SppCustomersList = await loadSppCustomers;
            SppDemandsList = await loadSppDemands;
            SppDemandItemPeggingsList = await loadSppDemandItemPeggings;
            SppGanttDemandColorsSetsList = await loadSppGanttDemandColorsSets;
            SppGanttItemColorsSetsList = await loadSppGanttItemColorsSets;
            SppGanttItemGroupsList = await loadSppGanttItemGroups;
            SppGanttTaskColorSetsList = await loadSppGanttTaskColorSets;
            SppInventoriesList = await loadSppInventories;
            SppItemsList = await loadSppItems;
            SppOperationsList = await loadSppOperations;

            // Nothing to store here. Awaiting this already finished task returns at once.
            await loadDataNativeQueryAsync;

            // The obsolete and the current product version lists are each set from their own
            // loader.
            SpsProductVersionList = await loadSpsProductVersionsAsync;
            SppProductVersionList = await loadSppProductVersionsAsync;

            stopwatch.Stop();
            // Elapsed is a TimeSpan written at Debug level, so the message appears only when that
            // level is enabled for this logger.
            _log.Debug("[로드 속도] LoadDataAsync DB 조회 {0}", stopwatch.Elapsed);
        }
    }
}
