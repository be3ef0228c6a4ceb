/*
 * Loads the planning data that the Gantt model works with, such as items, demands, Boh records,
 * task relations, holidays, setup times, BOMs, orders and colour sets. Most loaders try ApiProxy
 * first when IsApiEnabled is true. They fall back to Proxy, queried by the active scenario, when
 * the API is off or its result is not a success. The loaders that return SPP_, SPS_ and SPT_
 * records and sub-resources go only to Proxy. Every loader has a synchronous and an async form
 * with the same decision order, and all of them read ApiProxy, Proxy and ActiveScenario, so those
 * must be set before any load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        /// <summary>
        /// Returns items from the API when it is enabled and reports success; an unsuccessful API
        /// result is not raised as an error but simply falls through to the Proxy query for
        /// ActiveScenario's Name and Version.
        /// </summary>
        protected virtual List<Item> LoadItems()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadItems();
                // Casting a null ResultObject yields null, so ?? turns it into an empty list; a
                // non-null ResultObject of any type other than List<Item> makes the cast throw
                // InvalidCastException.
                if (r.IsSuccess) return (List<Item>)r.ResultObject ?? new List<Item>();
            }
            // Reached both when the API is disabled and when it returned a failure, so callers
            // cannot tell which source supplied the list.
            return Proxy.LoadItems(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Same order as LoadItems, but both sources are awaited, so a fault from either one
        /// surfaces through the returned Task.
        /// </summary>
        protected virtual async Task<List<Item>> LoadItemsAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadItemsAsync();
                if (r.IsSuccess) return (List<Item>)r.ResultObject ?? new List<Item>();
            }
            return await Proxy.LoadItemsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// Same API-then-Proxy pattern for demands; the Proxy method called here is the singular
        /// LoadDemand.
        /// </summary>
        protected virtual List<Demand> LoadDemands()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadDemands();
                if (r.IsSuccess) return (List<Demand>)r.ResultObject ?? new List<Demand>();
            }
            return Proxy.LoadDemand(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Async form of LoadDemands, falling back to Proxy.LoadDemandAsync under the same
        /// conditions.
        /// </summary>
        protected virtual async Task<List<Demand>> LoadDemandsAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadDemandsAsync();
                if (r.IsSuccess) return (List<Demand>)r.ResultObject ?? new List<Demand>();
            }
            return await Proxy.LoadDemandAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// Loads Boh records from the same two sources as the other loaders, then indexes them by
        /// Boh.GetKey() so callers can look up every record sharing a key at once.
        /// </summary>
        protected virtual Dictionary<string, List<Boh>> LoadBohs()
        {
            List<Boh> bohs = new List<Boh>();
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadBohs();
                // Unlike the other loaders, the fallback sits in an explicit else, but the outcome
                // matches: API success gives its list, or an empty one if null, and failure
                // queries Proxy.
                if (r.IsSuccess) bohs = (List<Boh>)r.ResultObject ?? new List<Boh>();
                else bohs = Proxy.LoadBohs(ActiveScenario.Name, ActiveScenario.Version);
            }
            else
            {
                bohs = Proxy.LoadBohs(ActiveScenario.Name, ActiveScenario.Version);
            }

            // GroupBy keeps source order inside each group; for records with keys A, A, B the
            // result is {A: [first, second], B: [third]}. A null key makes ToDictionary throw
            // ArgumentNullException, and an empty source gives an empty dictionary.
            return bohs.GroupBy(boh => boh.GetKey()).ToDictionary(b => b.Key, b => b.ToList());
        }
        /// <summary>
        /// Async form of LoadBohs with the same source choice and the same grouping by GetKey.
        /// </summary>
        protected virtual async Task<Dictionary<string, List<Boh>>> LoadBohsAsync()
        {
            List<Boh> bohs = new List<Boh>();
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadBohsAsync();
                if (r.IsSuccess) bohs = (List<Boh>)r.ResultObject ?? new List<Boh>();
                else bohs = await Proxy.LoadBohsAsync(ActiveScenario.Name, ActiveScenario.Version);
            }
            else
            {
                bohs = await Proxy.LoadBohsAsync(ActiveScenario.Name, ActiveScenario.Version);
            }

            return bohs.GroupBy(boh => boh.GetKey()).ToDictionary(b => b.Key, b => b.ToList());
        }

        /// <summary>
        /// Task relations follow the API-then-Proxy order, with Proxy queried by scenario Name and
        /// Version.
        /// </summary>
        protected virtual List<SPP_TASK_RELATION> LoadTaskRelations()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadTaskRelations();
                if (r.IsSuccess) return (List<SPP_TASK_RELATION>)r.ResultObject ?? new List<SPP_TASK_RELATION>();
            }
            return Proxy.LoadTaskRelations(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Async form of LoadTaskRelations.
        /// </summary>
        protected virtual async Task<List<SPP_TASK_RELATION>> LoadTaskRelationsAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadTaskRelationsAsync();
                if (r.IsSuccess) return (List<SPP_TASK_RELATION>)r.ResultObject ?? new List<SPP_TASK_RELATION>();
            }
            return await Proxy.LoadTaskRelationsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// Holidays fall back to a Proxy query by ActiveScenario.Segment rather than by scenario
        /// Name and Version.
        /// </summary>
        protected virtual List<SPS_HOLIDAY> LoadHolidays()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadHolidays();
                if (r.IsSuccess) return (List<SPS_HOLIDAY>)r.ResultObject ?? new List<SPS_HOLIDAY>();
            }
            return Proxy.LoadHolidays(ActiveScenario.Segment);
        }
        /// <summary>
        /// Async form of LoadHolidays, also keyed by Segment on the Proxy path.
        /// </summary>
        protected virtual async Task<List<SPS_HOLIDAY>> LoadHolidaysAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadHolidaysAsync();
                if (r.IsSuccess) return (List<SPS_HOLIDAY>)r.ResultObject ?? new List<SPS_HOLIDAY>();
            }
            return await Proxy.LoadHolidaysAsync(ActiveScenario.Segment);
        }

        /// <summary>
        /// Setup times use the API when enabled and successful; otherwise Proxy is queried by
        /// scenario Name and Version.
        /// </summary>
        protected virtual List<SPP_SETUP_TIME> LoadSetupTimes()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadSetupTimes();
                if (r.IsSuccess) return (List<SPP_SETUP_TIME>)r.ResultObject ?? new List<SPP_SETUP_TIME>();
            }
            return Proxy.LoadSetupTimes(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_SETUP_TIME>> LoadSetupTimesAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadSetupTimesAsync();
                if (r.IsSuccess) return (List<SPP_SETUP_TIME>)r.ResultObject ?? new List<SPP_SETUP_TIME>();
            }
            return await Proxy.LoadSetupTimesAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// Item setup types follow the same pattern; on the Proxy side the method name is the
        /// singular LoadItemSetupType.
        /// </summary>
        protected virtual List<SPP_ITEM_SETUP_TYPE> LoadItemSetupTypes()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadItemSetupTypes();
                if (r.IsSuccess) return (List<SPP_ITEM_SETUP_TYPE>)r.ResultObject ?? new List<SPP_ITEM_SETUP_TYPE>();
            }
            return Proxy.LoadItemSetupType(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_ITEM_SETUP_TYPE>> LoadItemSetupTypesAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadItemSetupTypesAsync();
                if (r.IsSuccess) return (List<SPP_ITEM_SETUP_TYPE>)r.ResultObject ?? new List<SPP_ITEM_SETUP_TYPE>();
            }
            return await Proxy.LoadItemSetupTypeAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// BOM rows follow the API-then-Proxy order by scenario.
        /// </summary>
        protected virtual List<Bom> LoadBoms()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadBoms();
                if (r.IsSuccess) return (List<Bom>)r.ResultObject ?? new List<Bom>();
            }
            return Proxy.LoadBoms(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<Bom>> LoadBomsAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadBomsAsync();
                if (r.IsSuccess) return (List<Bom>)r.ResultObject ?? new List<Bom>();
            }
            return await Proxy.LoadBomsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// Inventory trends follow the same API-then-Proxy order.
        /// </summary>
        protected virtual List<InventoryTrend> LoadInventoryTrends()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadInventoryTrends();
                if (r.IsSuccess) return (List<InventoryTrend>)r.ResultObject ?? new List<InventoryTrend>();
            }
            return Proxy.LoadInventoryTrends(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<InventoryTrend>> LoadInventoryTrendsAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadInventoryTrendsAsync();
                if (r.IsSuccess) return (List<InventoryTrend>)r.ResultObject ?? new List<InventoryTrend>();
            }
            return await Proxy.LoadInventoryTrendsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// Manufacturing orders follow the same API-then-Proxy order.
        /// </summary>
        protected virtual List<MfgOrder> LoadMfgOrders()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadMfgOrders();
                if (r.IsSuccess) return (List<MfgOrder>)r.ResultObject ?? new List<MfgOrder>();
            }
            return Proxy.LoadMfgOrders(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<MfgOrder>> LoadMfgOrdersAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadMfgOrdersAsync();
                if (r.IsSuccess) return (List<MfgOrder>)r.ResultObject ?? new List<MfgOrder>();
            }
            return await Proxy.LoadMfgOrdersAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// Operation tasks follow the same API-then-Proxy order.
        /// </summary>
        protected virtual List<SPP_OPERATION_TASK> LoadOperationTasks()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadOperationTasks();
                if (r.IsSuccess) return (List<SPP_OPERATION_TASK>)r.ResultObject ?? new List<SPP_OPERATION_TASK>();
            }
            return Proxy.LoadOperationTasks(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_OPERATION_TASK>> LoadOperationTasksAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadOperationTasksAsync();
                if (r.IsSuccess) return (List<SPP_OPERATION_TASK>)r.ResultObject ?? new List<SPP_OPERATION_TASK>();
            }
            return await Proxy.LoadOperationTasksAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// Code masters are selected by groupCode alone, and the same groupCode goes to both the
        /// API and the Proxy, so the active scenario plays no part here.
        /// </summary>
        protected virtual List<SPC_CODE_MASTER> LoadCodeMasters(string groupCode)
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadCodeMasters(groupCode);
                if (r.IsSuccess) return (List<SPC_CODE_MASTER>)r.ResultObject ?? new List<SPC_CODE_MASTER>();
            }
            return Proxy.LoadCodeMasters(groupCode);
        }
        /// <summary>
        /// Async form of LoadCodeMasters, passing groupCode to whichever source is used.
        /// </summary>
        protected virtual async Task<List<SPC_CODE_MASTER>> LoadCodeMastersAsync(string groupCode)
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadCodeMastersAsync(groupCode);
                if (r.IsSuccess) return (List<SPC_CODE_MASTER>)r.ResultObject ?? new List<SPC_CODE_MASTER>();
            }
            return await Proxy.LoadCodeMastersAsync(groupCode);
        }

        /// <summary>
        /// Goes straight to Proxy with no API path, and indexes the resources by ResourceCode. Two
        /// resources with the same code make ToDictionary throw ArgumentException, and a null code
        /// throws ArgumentNullException.
        /// </summary>
        protected virtual Dictionary<string, Resource> LoadSubResources()
        {
            return Proxy.LoadSubResources(ActiveScenario.Name, ActiveScenario.Version).ToDictionary(key => key.ResourceCode, value => value);
        }
        /// <summary>
        /// The Proxy call is awaited inside parentheses so that ToDictionary runs on the resulting
        /// list rather than on the Task.
        /// </summary>
        protected virtual async Task<Dictionary<string, Resource>> LoadSubResourcesAsync()
        {
            return (await Proxy.LoadSubResourcesAsync(ActiveScenario.Name, ActiveScenario.Version)).ToDictionary(key => key.ResourceCode, value => value);
        }

        /// <summary>
        /// Co-product BOM rows are read only from Proxy for the active scenario, with no API
        /// attempt.
        /// </summary>
        protected virtual List<SPP_BOM_COPRODUCT> LoadSppBomCoproducts()
        {
            return Proxy.LoadSppBomCoproducts(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_BOM_COPRODUCT>> LoadSppBomCoproductsAsync()
        {
            return await Proxy.LoadSppBomCoproductsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Customers are read only from Proxy for the active scenario.
        /// </summary>
        protected virtual List<SPP_CUSTOMER> LoadSppCustomers()
        {
            return Proxy.LoadSppCustomers(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_CUSTOMER>> LoadSppCustomersAsync()
        {
            return await Proxy.LoadSppCustomersAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Daily worktimes have an API path, unlike the neighbouring SPP loaders, and fall back to
        /// Proxy on failure or when the API is off.
        /// </summary>
        protected virtual List<DailyWorktime> LoadDailyWorktimes()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadDailyWorktimes();
                if (r.IsSuccess) return (List<DailyWorktime>)r.ResultObject ?? new List<DailyWorktime>();
            }
            return Proxy.LoadDailyWorktimes(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<DailyWorktime>> LoadDailyWorktimesAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadDailyWorktimesAsync();
                if (r.IsSuccess) return (List<DailyWorktime>)r.ResultObject ?? new List<DailyWorktime>();
            }
            return await Proxy.LoadDailyWorktimesAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// This loader and the other SPP loaders that follow it, up to the SPS and SPT ones, each
        /// query Proxy directly by scenario Name and Version.
        /// </summary>
        protected virtual List<SPP_DEMAND> LoadSppDemands()
        {
            return Proxy.LoadSppDemands(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_DEMAND>> LoadSppDemandsAsync()
        {
            return await Proxy.LoadSppDemandsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual List<SPP_DEMAND_ITEM_PEGGING> LoadSppDemandItemPeggings()
        {
            return Proxy.LoadSppDemandItemPeggings(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_DEMAND_ITEM_PEGGING>> LoadSppDemandItemPeggingsAsync()
        {
            return await Proxy.LoadSppDemandItemPeggingsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Demand colour sets for the Gantt view come only from Proxy.
        /// </summary>
        protected virtual List<SPP_GANTT_DEMAND_COLOR_SET> LoadSppGanttDemandColorSets()
        {
            return Proxy.LoadSppGanttDemandColorSets(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_GANTT_DEMAND_COLOR_SET>> LoadSppGanttDemandColorSetsAsync()
        {
            return await Proxy.LoadSppGanttDemandColorSetsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Item colour sets come only from Proxy.
        /// </summary>
        protected virtual List<SPP_GANTT_ITEM_COLOR_SET> LoadSppGanttItemColorSets()
        {
            return Proxy.LoadSppGanttItemColorSets(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_GANTT_ITEM_COLOR_SET>> LoadSppGanttItemColorSetsAsync()
        {
            return await Proxy.LoadSppGanttItemColorSetsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Item groups come only from Proxy.
        /// </summary>
        protected virtual List<SPP_GANTT_ITEM_GROUP> LoadSppGanttItemGroups()
        {
            return Proxy.LoadSppGanttItemGroups(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_GANTT_ITEM_GROUP>> LoadSppGanttItemGroupsAsync()
        {
            return await Proxy.LoadSppGanttItemGroupsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Task colour sets come only from Proxy.
        /// </summary>
        protected virtual List<SPP_GANTT_TASK_COLOR_SET> LoadSppGanttTaskColorSets()
        {
            return Proxy.LoadSppGanttTaskColorSets(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_GANTT_TASK_COLOR_SET>> LoadSppGanttTaskColorSetsAsync()
        {
            return await Proxy.LoadSppGanttTaskColorSetsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Inventories come only from Proxy.
        /// </summary>
        protected virtual List<SPP_INVENTORY> LoadSppInventories()
        {
            return Proxy.LoadSppInventories(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_INVENTORY>> LoadSppInventoriesAsync()
        {
            return await Proxy.LoadSppInventoriesAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// SPP items are read from Proxy and are a separate query from LoadItems, which can use the
        /// API.
        /// </summary>
        protected virtual List<SPP_ITEM> LoadSppItems()
        {
            return Proxy.LoadSppItems(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_ITEM>> LoadSppItemsAsync()
        {
            return await Proxy.LoadSppItemsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Operations come only from Proxy.
        /// </summary>
        protected virtual List<SPP_OPERATION> LoadSppOperations()
        {
            return Proxy.LoadSppOperations(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_OPERATION>> LoadSppOperationsAsync()
        {
            return await Proxy.LoadSppOperationsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Routings come only from Proxy.
        /// </summary>
        protected virtual List<SPP_ROUTING> LoadSppRoutings()
        {
            return Proxy.LoadSppRoutings(ActiveScenario.Name, ActiveScenario.Version);
        }
        protected virtual async Task<List<SPP_ROUTING>> LoadSppRoutingsAsync()
        {
            return await Proxy.LoadSppRoutingsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        #region DB Schema SPS -> SPP 변경 : Deprecated
        /// <summary>
        /// Marked Obsolete, so any call site gets a compiler warning. It queries by Segment, while
        /// its replacement LoadSppProductVersions queries by scenario Name and Version, so a caller
        /// that switches to the replacement may get a differently scoped result.
        /// </summary>
        [Obsolete("SPS -> SPP 변경으로 메서드는 삭제 예정입니다. LoadSppProductVersions를 사용하세요.")]
        protected virtual List<SPS_PRODUCT_VERSION> LoadSpsProductVersions()
        {
            return Proxy.LoadSpsProductVersions(ActiveScenario.Segment);
        }
        /// <summary>
        /// Async counterpart of the obsolete Segment-based loader, with the same warning and the
        /// same difference in query scope.
        /// </summary>
        [Obsolete("SPS -> SPP 변경으로 메서드는 삭제 예정입니다. LoadSppProductVersionsAsync 사용하세요.")]
        protected virtual async Task<List<SPS_PRODUCT_VERSION>> LoadSpsProductVersionsAsync()
        {
            return await Proxy.LoadSpsProductVersionsAsync(ActiveScenario.Segment);
        }
        #endregion 
        /// <summary>
        /// Product versions scoped to the active scenario, read only from Proxy.
        /// </summary>
        protected virtual List<SPP_PRODUCT_VERSION> LoadSppProductVersions()
        {
            return Proxy.LoadSppProductVersions(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Async form of LoadSppProductVersions.
        /// </summary>
        protected virtual async Task<List<SPP_PRODUCT_VERSION>> LoadSppProductVersionsAsync()
        {
            return await Proxy.LoadSppProductVersionsAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
        /// <summary>
        /// Passes no scenario, segment or group argument, so the schedules returned do not depend
        /// on ActiveScenario.
        /// </summary>
        protected virtual List<SPT_OPERATION_SCHEDULE> LoadSptOperationSchedules()
        {
            return Proxy.LoadSptOperationSchedules();
        }
        /// <summary>
        /// Async form of LoadSptOperationSchedules, also taking no scenario argument.
        /// </summary>
        protected virtual async Task<List<SPT_OPERATION_SCHEDULE>> LoadSptOperationSchedulesAsync()
        {
            return await Proxy.LoadSptOperationSchedulesAsync();
        }

        /// <summary>
        /// Both flags must be true for any loader to try the API; &amp;&amp; short-circuits, so
        /// UseApi is not read while ApiProxy is not connected.
        /// </summary>
        protected bool IsApiEnabled() => ApiProxy.IsConnected && ApiProxy.UseApi;
    }
}
