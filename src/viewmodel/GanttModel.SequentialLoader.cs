/*
 * Loads every dataset the Gantt model needs for the active scenario into the model's properties,
 * one call after another on the calling thread. Each load is timed with its own Stopwatch, and the
 * elapsed seconds are written to the debug log. Both loader methods run the same sequence of
 * loads. The older one only logs, while the progress variant also reports a DatabaseLoadType to an
 * optional reporter after each step and loads routings as well. Most loads go through helper
 * methods or Proxy, keyed by ActiveScenario's Name and Version, so ActiveScenario must be set
 * before either method runs. Plan guides also have an async loader.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using RestSharp;
using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms.VisualStyles;

namespace SyncPlanLite.viewmodel
{
    /**
     * @ class : GanttModel
     * @ date : 2023. 07. 02.
     * @ comment : DataSource를 로딩하는 클래스 입니다. 차후 DataAccess로 이름을 변경할 수도 있습니다.
     **/
    public partial class GanttModel
    {
        /// <summary>
        /// [주의!] x64 로딩 화면 적용 서비스의 경우 아직 테스트하지 못했으므로, 올바른 로직인지 확인이 필요합니다 (2024.02.28 현재)
        /// </summary>
        /// <param name="systemConfig"></param>
        [Obsolete("로딩 프로그레스 추가로 삭제 예정입니다. LoadDataSyncWithProgress 사용하세요.")]
        protected virtual void LoadDataSync(SystemConfiguration systemConfig)
        {
            // The overall stopwatch starts before the first load and stops only after the last
            // one. The final log line therefore shows the sum of every step plus the logging
            // between steps.
            Stopwatch overallStopWatch = new Stopwatch();
            overallStopWatch.Start();
            
            // DB I/O
            Stopwatch stopwatch = new Stopwatch();
            // Restart on a fresh Stopwatch behaves like Start. Calling Restart before each step
            // zeroes the elapsed time, so each debug line shows only that step. For example, a
            // load taking 0.4567 seconds is logged as 0.457, because the {0:F3} format keeps three
            // decimals.
            stopwatch.Restart();
            // Each assignment replaces the property's previous value. No exception is caught here,
            // so a failing load stops the sequence. Every later property then keeps whatever it
            // held before, and the total time is never logged.
            ResourcesList = LoadResources();
            _log.Debug("[로드 속도] LoadResources: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // Resource data is loaded as two separate sets, ResourcesList and SpsResourcesList,
            // each from its own helper. Both are timed and logged independently.
            SpsResourcesList = LoadSpsResources();
            _log.Debug("[로드 속도] LoadSpsResources: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppResourceBreaks = LoadResourceBreaks();
            _log.Debug("[로드 속도] LoadResourceBreaks: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // Operation tasks are loaded through a helper method, while the schedules that follow
            // are fetched from Proxy directly with the scenario name and version.
            SppOperationTasks = LoadOperationTasks();
            _log.Debug("[로드 속도] LoadOperationTasks: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // The same Proxy method is called twice, differing only in its boolean third argument.
            // That argument is passed positionally as false here and named completeSchedule: true
            // in the next call. The two results are stored in separate properties and timed as
            // separate steps.
            SppOperationSchedules = Proxy.LoadOperationSchedules(ActiveScenario.Name, ActiveScenario.Version, false);
            _log.Debug("[로드 속도] LoadOperationSchedules: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // This result goes to ReadOnlySppOperationSchedules, so the second schedule query does
            // not overwrite SppOperationSchedules.
            ReadOnlySppOperationSchedules = Proxy.LoadOperationSchedules(ActiveScenario.Name, ActiveScenario.Version, completeSchedule: true);
            _log.Debug("[로드 속도] LoadOperationSchedules(ReadOnly): {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            Bors = LoadBors();
            _log.Debug("[로드 속도] LoadBors: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            MfgOrders = LoadMfgOrders();
            _log.Debug("[로드 속도] LoadMfgOrders: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            Items = LoadItems();
            _log.Debug("[로드 속도] LoadItems: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            Demands = LoadDemands();
            _log.Debug("[로드 속도] LoadDemands: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            Bohs = LoadBohs();
            _log.Debug("[로드 속도] LoadBohs: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // Only the literal key OPERATION_STATUS is passed. SpcCodeMasters holds whatever
            // LoadCodeMasters returns for that single key.
            SpcCodeMasters = LoadCodeMasters("OPERATION_STATUS");
            _log.Debug("[로드 속도] LoadCodeMasters: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // Activity colors come straight from Proxy with no scenario arguments, unlike the
            // scenario-keyed calls around it.
            SpcGanttActivityColors = Proxy.LoadActivityColors();
            _log.Debug("[로드 속도] LoadActivityColors: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            Boms = LoadBoms();
            _log.Debug("[로드 속도] LoadBoms: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            InventoryTrendsList = LoadInventoryTrends();
            _log.Debug("[로드 속도] LoadInventoryTrends: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppTaskRelations = LoadTaskRelations();
            _log.Debug("[로드 속도] LoadTaskRelations: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // Holidays, setup times and item setup types are each loaded by their own helper. Each
            // is timed and logged even when it returns quickly.
            SpsHolidays = LoadHolidays();
            _log.Debug("[로드 속도] LoadHolidays: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppSetupTime = LoadSetupTimes();
            _log.Debug("[로드 속도] LoadSetupTimes: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppItemSetupType = LoadItemSetupTypes();
            _log.Debug("[로드 속도] LoadItemSetupTypes: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SubResources = LoadSubResources();
            _log.Debug("[로드 속도] LoadSubResources: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppHumanResources = LoadHumanResources();
            _log.Debug("[로드 속도] LoadHumanResources: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppHumanResourceCapa = LoadHumanResourceCapacities();
            _log.Debug("[로드 속도] LoadHumanResourceCapacities: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // The division name dictionary is fetched from Proxy using the active scenario's Name
            // and Version rather than through a helper method of this class.
            DivisionNameDictionary = Proxy.LoadDivisionNameDictionary(ActiveScenario.Name, ActiveScenario.Version);
            _log.Debug("[로드 속도] LoadDivisionNameDictionary: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();

            // From here, a run of Spp-prefixed lists is loaded through helper methods, each
            // assigned to its own property and logged under the helper's name.
            SppBomCoproducts = LoadSppBomCoproducts();
            _log.Debug("[로드 속도] LoadSppBomCoproducts: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            DailyWorktimes = LoadDailyWorktimes();
            _log.Debug("[로드 속도] LoadDailyWorktimes: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // Plan guides are loaded through LoadPlanGuides below, which passes the active
            // scenario to Proxy.
            PlanGuides = LoadPlanGuides();
            _log.Debug("[로드 속도] LoadPlanGuides: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppCustomersList = LoadSppCustomers();
            _log.Debug("[로드 속도] LoadSppCustomers: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppDemandsList = LoadSppDemands();
            _log.Debug("[로드 속도] LoadSppDemands: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppDemandItemPeggingsList = LoadSppDemandItemPeggings();
            _log.Debug("[로드 속도] LoadSppDemandItemPeggings: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppGanttDemandColorsSetsList = LoadSppGanttDemandColorSets();
            _log.Debug("[로드 속도] LoadSppGanttDemandColorSets: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppGanttItemColorsSetsList = LoadSppGanttItemColorSets();
            _log.Debug("[로드 속도] LoadSppGanttItemColorSets: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppGanttItemGroupsList = LoadSppGanttItemGroups();
            _log.Debug("[로드 속도] LoadSppGanttItemGroups: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppGanttTaskColorSetsList = LoadSppGanttTaskColorSets();
            _log.Debug("[로드 속도] LoadSppGanttTaskColorSets: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppInventoriesList = LoadSppInventories();
            _log.Debug("[로드 속도] LoadSppInventories: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppItemsList = LoadSppItems();
            _log.Debug("[로드 속도] LoadSppItems: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppOperationsList = LoadSppOperations();
            _log.Debug("[로드 속도] LoadSppOperations: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            // Restarting here means the next debug line measures only the native query call.
            stopwatch.Restart();
            
            // 간트 대량 차트 로딩에 필수적인 DB I/O는 SQL 문으로 묶어 진행
            Proxy.LoadDataNativeQuery(model: this, systemConfig);
            // LoadDataNativeQuery is given the model itself and the system configuration. Nothing
            // is assigned from it in this method, unlike every other step.
            _log.Debug("[로드 속도] LoadDataNativeQuery: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            // Both product version lists are loaded after the native query step, each timed and
            // logged on its own.
            SpsProductVersionList = LoadSpsProductVersions();
            _log.Debug("[로드 속도] LoadSpsProductVersions: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            stopwatch.Restart();
            SppProductVersionList = LoadSppProductVersions();
            _log.Debug("[로드 속도] LoadSppProductVersions: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            
            // The total is logged only when the sequence reaches this point without an exception.
            overallStopWatch.Stop();
            _log.Debug("[로드 속도] LoadDataSync 전체 시간: {0:F3}초", overallStopWatch.Elapsed.TotalSeconds);
            
        }
        
        /// <summary>
        /// x64 로딩 화면 적용 서비스용 LoadDataSync, 로딩 화면 UI
        /// </summary>
        /// <param name="systemConfig"></param>
        /// <param name="progressReporter"></param>
        protected virtual void LoadDataSyncWithProgress(SystemConfiguration systemConfig, LoadingProgressUtil progressReporter)
        {
            // Same timing scheme as LoadDataSync: one overall stopwatch for the whole run and one
            // restarted per step.
            Stopwatch overallStopWatch = new Stopwatch();
            overallStopWatch.Start();
            
            // DB I/O
            Stopwatch stopwatch = new Stopwatch();
            // The load order and property assignments here match LoadDataSync. The differences are
            // a progress report after each step and an extra routing load near the end.
            stopwatch.Restart();
            ResourcesList = LoadResources();
            _log.Debug("[로드 속도] LoadResources: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            // The null-conditional call means a null progressReporter skips reporting while all
            // loads still run. Each report comes after the load and its log line, so the reporter
            // only hears of steps that have finished.
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Resource);
            stopwatch.Restart();
            SpsResourcesList = LoadSpsResources();
            _log.Debug("[로드 속도] LoadSpsResources: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            // Several steps report DatabaseLoadType.Default instead of a type of their own. These
            // include SpsResources, the read-only schedules, sub-resources, division names,
            // SppDemands, SppItems, the native query and the Sps product versions.
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Default);
            stopwatch.Restart();
            SppResourceBreaks = LoadResourceBreaks();
            _log.Debug("[로드 속도] LoadResourceBreaks: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.ResourceBreak);
            stopwatch.Restart();
            SppOperationTasks = LoadOperationTasks();
            _log.Debug("[로드 속도] LoadOperationTasks: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.OperationTask);
            stopwatch.Restart();
            // Schedules are loaded twice with the boolean argument false and then true, as in
            // LoadDataSync. Each result is reported separately.
            SppOperationSchedules = Proxy.LoadOperationSchedules(ActiveScenario.Name, ActiveScenario.Version, false);
            _log.Debug("[로드 속도] LoadOperationSchedules: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.OperationSchedule);
            stopwatch.Restart();
            ReadOnlySppOperationSchedules = Proxy.LoadOperationSchedules(ActiveScenario.Name, ActiveScenario.Version, completeSchedule: true);
            _log.Debug("[로드 속도] LoadOperationSchedules(ReadOnly): {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            // The read-only schedule step reports Default rather than OperationSchedule, so the
            // reporter receives OperationSchedule only once.
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Default);
            stopwatch.Restart();
            Bors = LoadBors();
            _log.Debug("[로드 속도] LoadBors: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Bor);
            stopwatch.Restart();
            MfgOrders = LoadMfgOrders();
            _log.Debug("[로드 속도] LoadMfgOrders: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.MfgOrder);
            stopwatch.Restart();
            Items = LoadItems();
            _log.Debug("[로드 속도] LoadItems: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Item);
            stopwatch.Restart();
            Demands = LoadDemands();
            _log.Debug("[로드 속도] LoadDemands: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Demand);
            stopwatch.Restart();
            Bohs = LoadBohs();
            _log.Debug("[로드 속도] LoadBohs: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Boh);
            stopwatch.Restart();
            // As in LoadDataSync, only the OPERATION_STATUS key is requested from LoadCodeMasters.
            SpcCodeMasters = LoadCodeMasters("OPERATION_STATUS");
            _log.Debug("[로드 속도] LoadCodeMasters: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.CodeMaster);
            stopwatch.Restart();
            SpcGanttActivityColors = Proxy.LoadActivityColors();
            _log.Debug("[로드 속도] LoadActivityColors: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.ActivityColor);
            stopwatch.Restart();
            Boms = LoadBoms();
            _log.Debug("[로드 속도] LoadBoms: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Bom);
            stopwatch.Restart();
            InventoryTrendsList = LoadInventoryTrends();
            _log.Debug("[로드 속도] LoadInventoryTrends: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.InventoryTrend);
            stopwatch.Restart();
            SppTaskRelations = LoadTaskRelations();
            _log.Debug("[로드 속도] LoadTaskRelations: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.TaskRelation);
            stopwatch.Restart();
            SpsHolidays = LoadHolidays();
            _log.Debug("[로드 속도] LoadHolidays: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Holiday);
            stopwatch.Restart();
            SppSetupTime = LoadSetupTimes();
            _log.Debug("[로드 속도] LoadSetupTimes: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.SetupTime);
            stopwatch.Restart();
            SppItemSetupType = LoadItemSetupTypes();
            _log.Debug("[로드 속도] LoadItemSetupTypes: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.ItemSetupType);
            stopwatch.Restart();
            SubResources = LoadSubResources();
            _log.Debug("[로드 속도] LoadSubResources: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            // Sub-resources report Default, while the human resource and capacity loads after it
            // report their own types.
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Default);
            stopwatch.Restart();
            SppHumanResources = LoadHumanResources();
            _log.Debug("[로드 속도] LoadHumanResources: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.HumanResource);
            stopwatch.Restart();
            SppHumanResourceCapa = LoadHumanResourceCapacities();
            _log.Debug("[로드 속도] LoadHumanResourceCapacities: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.HumanResourceCapacity);
            stopwatch.Restart();
            // Division names come from Proxy with the scenario name and version and report
            // Default.
            DivisionNameDictionary = Proxy.LoadDivisionNameDictionary(ActiveScenario.Name, ActiveScenario.Version);
            _log.Debug("[로드 속도] LoadDivisionNameDictionary: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Default);
            stopwatch.Restart();

            SppBomCoproducts = LoadSppBomCoproducts();
            _log.Debug("[로드 속도] LoadSppBomCoproducts: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.BomCoproduct);
            stopwatch.Restart();
            DailyWorktimes = LoadDailyWorktimes();
            _log.Debug("[로드 속도] LoadDailyWorktimes: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.DailyWorktime);
            stopwatch.Restart();
            
            // Plan guides use the synchronous helper below, so this step blocks the calling thread
            // like every other step.
            PlanGuides = LoadPlanGuides();
            _log.Debug("[로드 속도] LoadPlanGuides: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.PlanGuide);
            stopwatch.Restart();
            
            // Customer data reports the Customer type. The SppDemands load after it reports
            // Default.
            SppCustomersList = LoadSppCustomers();
            _log.Debug("[로드 속도] LoadSppCustomers: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Customer);
            stopwatch.Restart();
            SppDemandsList = LoadSppDemands();
            _log.Debug("[로드 속도] LoadSppDemands: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Default);
            stopwatch.Restart();
            SppDemandItemPeggingsList = LoadSppDemandItemPeggings();
            _log.Debug("[로드 속도] LoadSppDemandItemPeggings: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.DemandItemPegging);
            stopwatch.Restart();
            // Each Gantt color set list and the item groups report a distinct DatabaseLoadType, in
            // the same order as they are loaded.
            SppGanttDemandColorsSetsList = LoadSppGanttDemandColorSets();
            _log.Debug("[로드 속도] LoadSppGanttDemandColorSets: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.GanttDemandColorSet);
            stopwatch.Restart();
            SppGanttItemColorsSetsList = LoadSppGanttItemColorSets();
            _log.Debug("[로드 속도] LoadSppGanttItemColorSets: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.GanttItemColorSet);
            stopwatch.Restart();
            SppGanttItemGroupsList = LoadSppGanttItemGroups();
            _log.Debug("[로드 속도] LoadSppGanttItemGroups: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.GanttItemGroup);
            stopwatch.Restart();
            SppGanttTaskColorSetsList = LoadSppGanttTaskColorSets();
            _log.Debug("[로드 속도] LoadSppGanttTaskColorSets: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.GanttTaskColorSet);
            stopwatch.Restart();
            SppInventoriesList = LoadSppInventories();
            _log.Debug("[로드 속도] LoadSppInventories: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Inventory);
            stopwatch.Restart();
            SppItemsList = LoadSppItems();
            _log.Debug("[로드 속도] LoadSppItems: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Default);
            stopwatch.Restart();
            
            // The operations step reports DatabaseLoadType.Operation after SppOperationsList is
            // assigned.
            SppOperationsList = LoadSppOperations();
            _log.Debug("[로드 속도] LoadSppOperations: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Operation);
            stopwatch.Restart();
            // SppRoutingsList is loaded only in this variant. It reports
            // DatabaseLoadType.Operation, the same value as the operations step before it, so the
            // reporter receives Operation twice in a row.
            SppRoutingsList = LoadSppRoutings();
            _log.Debug("[로드 속도] LoadSppRoutings: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Operation);
            stopwatch.Restart();
            
            // 간트 대량 차트 로딩에 필수적인 DB I/O는 SQL 문으로 묶어 진행
            Proxy.LoadDataNativeQuery(model: this, systemConfig);
            _log.Debug("[로드 속도] LoadDataNativeQuery: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            // The native query step reports Default after its time is logged.
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Default);
            stopwatch.Restart();
            SpsProductVersionList = LoadSpsProductVersions();
            _log.Debug("[로드 속도] LoadSpsProductVersions: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.Default);
            stopwatch.Restart();
            // ProductVersion is the last report. No report is sent after the overall stopwatch
            // stops, so the reporter's final notice is this step.
            SppProductVersionList = LoadSppProductVersions();
            _log.Debug("[로드 속도] LoadSppProductVersions: {0:F3}초", stopwatch.Elapsed.TotalSeconds);
            progressReporter?.ReportDatabaseProgress(DatabaseLoadType.ProductVersion);
            
            overallStopWatch.Stop();
            // The total is logged under this method's own name, so the two loaders' overall times
            // can be told apart in the log.
            _log.Debug("[로드 속도] LoadDataSyncWithProgress 전체 시간: {0:F3}초", overallStopWatch.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Reads ActiveScenario's Name and Version at call time and returns Proxy's result
        /// unchanged. Both loader methods use this synchronous form.
        /// </summary>
        protected List<PlanGuide> LoadPlanGuides()
        {
            return Proxy.LoadPlanGuides(ActiveScenario.Name, ActiveScenario.Version);
        }

        /// <summary>
        /// Async counterpart that awaits Proxy's async plan guide query for the same scenario name
        /// and version. It is not called by either loader method in this file.
        /// </summary>
        protected async Task<List<PlanGuide>> LoadPlanGuidesAsync()
        {
            return await Proxy.LoadPlanGuidesAsync(ActiveScenario.Name, ActiveScenario.Version);
        }
    }
}
