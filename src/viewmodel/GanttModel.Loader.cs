/*
 * Loads the Gantt model's data and prepares its resources. LoadDataAsyncWithProgress starts every
 * query and proxy call at once, waits for all of them, stores each result in its own model
 * property and sends one progress report per source. LoadCustomDataAsync runs the registered
 * loaders in the background and raises AsyncLoading before they start and AsyncLoaded after they
 * all finish. InitResources walks ResourcesList, so it depends on that list having been filled by
 * the bulk load first. As it walks the list, it sets access flags and a division name on each
 * resource and indexes it by code.
 */
using System.Diagnostics;
using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;

namespace SyncPlanLite.viewmodel
{
    /// <summary>
    /// GanttModel의 데이터 로딩 부분
    /// </summary>
    public partial class GanttModel
    {
        /// <summary>
        /// Every load is started before anything is awaited, so the queries overlap rather than
        /// running one after another. Task.WhenAll completes only when every continuation has
        /// finished. If one source fails, the other sources still have their properties assigned,
        /// and the await then rethrows the failure.
        /// </summary>
        protected virtual async Task LoadDataAsyncWithProgress(SystemConfiguration systemConfig, LoadingProgressUtil progressReporter)
        {
            // Times only the query-and-assign phase, from starting the loads to the end of
            // Task.WhenAll.
            Stopwatch dbLoadStopwatch = new Stopwatch();
            dbLoadStopwatch.Start();

            var resourceTask = LoadResourcesAsync();
            var spsResourceTask = LoadSpsResourcesAsync();
            var resourceBreakTask = LoadResourceBreaksAsync();
            var operationTaskTask = LoadOperationTasksAsync();
            // The same active scenario is queried twice, once with the flag false and once with it
            // true. The two results go to SppOperationSchedules and ReadOnlySppOperationSchedules
            // respectively.
            var operationScheduleTask = Proxy.LoadOperationSchedulesAsync(ActiveScenario.Name, ActiveScenario.Version, false);
            var readOnlyOperationScheduleTask = Proxy.LoadOperationSchedulesAsync(ActiveScenario.Name, ActiveScenario.Version, true);
            var borTask = LoadBorsAsync();
            var moTask = LoadMfgOrdersAsync();
            var itemTask = LoadItemsAsync();
            var demandTask = LoadDemandsAsync();
            var bohTask = LoadBohsAsync();
            // Only code-master rows for the "OPERATION_STATUS" key are requested here.
            var codeMasterTask = LoadCodeMastersAsync("OPERATION_STATUS");
            var groupColorTask = Proxy.LoadActivityColorsAsync();
            var bomTask = LoadBomsAsync();
            var trendTask = LoadInventoryTrendsAsync();
            var taskRelationTask = LoadTaskRelationsAsync();
            var holidayTask = LoadHolidaysAsync();
            var setupTimeTask = LoadSetupTimesAsync();
            var itemSetupTypeTask = LoadItemSetupTypesAsync();
            var subResourceTask = LoadSubResourcesAsync();
            var humanResourceTask = LoadHumanResourcesAsync();
            var humanResourceCapacityTask = LoadHumanResourceCapacitiesAsync();
            var divisionTask = Proxy.LoadDivisionNameDictionaryAsync(ActiveScenario.Name, ActiveScenario.Version);
            var bomCoproductTask = LoadSppBomCoproductsAsync();
            var dailyWorkTimeTask = LoadDailyWorktimesAsync();
            var planGuideTask = LoadPlanGuidesAsync();
            var customerTask = LoadSppCustomersAsync();
            var sppDemandTask = LoadSppDemandsAsync();
            var demandItemPeggingTask = LoadSppDemandItemPeggingsAsync();
            var ganttDemandColorSetTask = LoadSppGanttDemandColorSetsAsync();
            var ganttItemColorSetTask = LoadSppGanttItemColorSetsAsync();
            var ganttItemGroupTask = LoadSppGanttItemGroupsAsync();
            var ganttTaskColorSetTask = LoadSppGanttTaskColorSetsAsync();
            var inventoryTask = LoadSppInventoriesAsync();
            var sppItemTask = LoadSppItemsAsync();
            var operationTask = LoadSppOperationsAsync();
            var routingTask = LoadSppRoutingsAsync();
            // This receives the model itself and stores no result here. Its continuation below
            // only passes on a failure and reports progress.
            var inventoryNativeQueryTask = Proxy.LoadDataNativeQueryAsync(this, systemConfig);
            var spsProductTask = LoadSpsProductVersionsAsync();
            var sppProductTask = LoadSppProductVersionsAsync();

            // Continuations finish in whatever order their sources complete, so no assignment here
            // may rely on another property already being set. Reports can arrive concurrently,
            // which is why the thread-safe report method is used. Several sources report
            // DatabaseLoadType.Default rather than a type of their own.
            await Task.WhenAll(
                resourceTask.ContinueWith(t =>
                {
                    // ContinueWith without options also runs for a faulted load. In that case
                    // reading t.Result throws, which faults this continuation and, through it,
                    // Task.WhenAll. The progress report for that source is then skipped.
                    ResourcesList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Resource);
                }),
                spsResourceTask.ContinueWith(t =>
                {
                    SpsResourcesList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Default);
                }),
                resourceBreakTask.ContinueWith(t =>
                {
                    SppResourceBreaks = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.ResourceBreak);
                }),
                operationTaskTask.ContinueWith(t =>
                {
                    SppOperationTasks = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.OperationTask);
                }),
                operationScheduleTask.ContinueWith(t =>
                {
                    SppOperationSchedules = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.OperationSchedule);
                }),
                readOnlyOperationScheduleTask.ContinueWith(t =>
                {
                    ReadOnlySppOperationSchedules = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Default);
                }),
                borTask.ContinueWith(t =>
                {
                    Bors = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Bor);
                }),
                moTask.ContinueWith(t =>
                {
                    MfgOrders = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.MfgOrder);
                }),
                itemTask.ContinueWith(t =>
                {
                    Items = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Item);
                }),
                demandTask.ContinueWith(t =>
                {
                    Demands = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Demand);
                }),
                bohTask.ContinueWith(t =>
                {
                    Bohs = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Boh);
                }),
                codeMasterTask.ContinueWith(t =>
                {
                    SpcCodeMasters = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.CodeMaster);
                }),
                groupColorTask.ContinueWith(t =>
                {
                    SpcGanttActivityColors = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.ActivityColor);
                }),
                bomTask.ContinueWith(t =>
                {
                    Boms = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Bom);
                }),
                trendTask.ContinueWith(t =>
                {
                    InventoryTrendsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.InventoryTrend);
                }),
                taskRelationTask.ContinueWith(t =>
                {
                    SppTaskRelations = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.TaskRelation);
                }),
                holidayTask.ContinueWith(t =>
                {
                    SpsHolidays = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Holiday);
                }),
                setupTimeTask.ContinueWith(t =>
                {
                    SppSetupTime = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.SetupTime);
                }),
                itemSetupTypeTask.ContinueWith(t =>
                {
                    SppItemSetupType = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.ItemSetupType);
                }),
                subResourceTask.ContinueWith(t =>
                {
                    SubResources = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Default);
                }),
                humanResourceTask.ContinueWith(t =>
                {
                    SppHumanResources = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.HumanResource);
                }),
                humanResourceCapacityTask.ContinueWith(t =>
                {
                    SppHumanResourceCapa = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.HumanResourceCapacity);
                }),
                divisionTask.ContinueWith(t =>
                {
                    DivisionNameDictionary = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Default);
                }),
                bomCoproductTask.ContinueWith(t =>
                {
                    SppBomCoproducts = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.BomCoproduct);
                }),
                dailyWorkTimeTask.ContinueWith(t =>
                {
                    DailyWorktimes = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.DailyWorktime);
                }),
                planGuideTask.ContinueWith(t =>
                {
                    PlanGuides = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.PlanGuide);
                }),
                customerTask.ContinueWith(t =>
                {
                    SppCustomersList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Customer);
                }),
                sppDemandTask.ContinueWith(t =>
                {
                    SppDemandsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Default);
                }),
                demandItemPeggingTask.ContinueWith(t =>
                {
                    SppDemandItemPeggingsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.DemandItemPegging);
                }),
                ganttDemandColorSetTask.ContinueWith(t =>
                {
                    SppGanttDemandColorsSetsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.GanttDemandColorSet);
                }),
                ganttItemColorSetTask.ContinueWith(t =>
                {
                    SppGanttItemColorsSetsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.GanttItemColorSet);
                }),
                ganttItemGroupTask.ContinueWith(t =>
                {
                    SppGanttItemGroupsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.GanttItemGroup);
                }),
                ganttTaskColorSetTask.ContinueWith(t =>
                {
                    SppGanttTaskColorSetsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.GanttTaskColorSet);
                }),
                inventoryTask.ContinueWith(t =>
                {
                    SppInventoriesList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Inventory);
                }),
                sppItemTask.ContinueWith(t =>
                {
                    SppItemsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Default);
                }),
                operationTask.ContinueWith(t =>
                {
                    SppOperationsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Operation);
                }),
                routingTask.ContinueWith(t =>
                {
                    SppRoutingsList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Default);
                }),
                inventoryNativeQueryTask.ContinueWith(t =>
                {
                    // This source has no Result to read, so Wait is what turns a failed native
                    // query into a faulted continuation. Without it, the failure would be silently
                    // swallowed and progress would still be reported.
                    t.Wait();
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Default);
                }),
                spsProductTask.ContinueWith(t =>
                {
                    SpsProductVersionList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.Default);
                }),
                sppProductTask.ContinueWith(t =>
                {
                    SppProductVersionList = t.Result;
                    progressReporter?.ReportDatabaseProgressThreadSafe(DatabaseLoadType.ProductVersion);
                })
            );

            // Stop and the debug log run only when every load succeeded. On a failure, the
            // exception leaves the method before this point and no timing is logged.
            dbLoadStopwatch.Stop();
            _log.Debug("[로드 속도] LoadDataAsyncWithProgress DB 조회 {0}", dbLoadStopwatch.Elapsed);
        }

        /// <summary>
        /// The base implementation does nothing. Overrides can call RegisterAsyncLoader here to add
        /// their own background loaders.
        /// </summary>
        protected virtual void RegisterAsyncLoaders() { }

        /// <summary>
        /// Loaders are only collected here, not run. LoadCustomDataAsync copies the collection when
        /// it starts, so a loader added after that call is not run in that round.
        /// </summary>
        public void RegisterAsyncLoader(Action loader)
        {
            AsyncLoaders.Add(loader);
        }

        /// <summary>
        /// Returns as soon as the tasks are started and does not wait for them. AsyncLoading is
        /// raised synchronously on the caller's thread, while AsyncLoaded is raised later from a
        /// thread-pool thread. With no registered loaders, the task array is empty, WaitAll returns
        /// at once, and AsyncLoaded follows almost immediately.
        /// </summary>
        protected void LoadCustomDataAsync()
        {
            AsyncLoading?.Invoke(this, EventArgs.Empty);
            // new Task creates cold tasks that do not run until Start is called. This lets the
            // waiter receive the full array before any loader has begun.
            var tasks = AsyncLoaders.Select(loader => new Task(loader)).ToArray();
	        // Scheduling the waiter before the tasks are started is harmless: Task.WaitAll on
	        // tasks that have not started simply blocks until they run and complete.
	        Task.Run(() => { WaitForAsyncLoading(tasks); });
            foreach (var task in tasks)
            {
                task.Start();
            }
        }

        /// <summary>
        /// If any loader throws, Task.WaitAll throws an AggregateException, so AsyncLoaded is not
        /// raised. The exception then stays on the Task.Run task started by LoadCustomDataAsync,
        /// which nothing awaits.
        /// </summary>
        protected void WaitForAsyncLoading(Task[] tasks)
        {
            Task.WaitAll(tasks);
            AsyncLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Changes the passed resource in place and returns that same instance. With full access,
        /// both flags are set to true and the per-resource permission checks are skipped entirely.
        /// Otherwise, accessibility and editability are worked out independently, so a resource can
        /// be accessible without being editable.
        /// </summary>
        protected virtual Resource ApplyResourceAccessData(Resource resource)
        {
            if (FullAccessRight)
            {
                resource.IsAccessible = FullAccessRight;
                resource.IsEditable = FullAccessRight;
                return resource;
            }

            resource.IsAccessible = IsAccessible(resource);
            resource.IsEditable = IsEditableResource(resource);
            return resource;
        }

        protected virtual bool IsAccessible(Resource resource)
        {
            // With no logged-in user or no access data, the resource is treated as inaccessible
            // rather than raising an error.
            if (LoginUser == null || LoginUser.AccessData == null)
            {
                return false;
            }
            // Rights are looked up by the active scenario's segment together with the resource's
            // division code. PermissionUtil then turns that right into a yes/no answer.
            return PermissionUtil.IsAccessible(LoginUser.AccessData.GetDivisionAccessRight(
                ActiveScenario.Segment, resource.DivisionCode));
        }

        /// <summary>
        /// Expects ResourcesList to be filled already; if it is null, the foreach throws a
        /// NullReferenceException. Each resource gets its access flags and division name before it
        /// is added to Resources, so lookups by code always return a prepared resource.
        /// </summary>
        public virtual void InitResources()
        {
            _log.Debug("Load Resources");
            Stopwatch saveStopwatch = new Stopwatch();
            saveStopwatch.Start();
            foreach (var resource in ResourcesList)
            {
                ApplyResourceAccessData(resource);
                ApplyDivisionName(resource);
                // Entries are keyed by ResourceCode, so the code doubles as the lookup key for the
                // whole Resources collection.
                Resources.Add(resource.ResourceCode, resource);
            }
            // The "unassigned" entry is added after the loop, from NewUnassignedResource rather
            // than from loaded data. A loaded resource whose code is "unassigned" would therefore
            // share its key.
            Resources.Add("unassigned", NewUnassignedResource());

            // The logged time covers only the in-memory preparation loop, not the database load
            // that produced ResourcesList.
            saveStopwatch.Stop();
            _log.Debug("[로드 속도] LoadResources 데이터 저장 {0}", saveStopwatch.Elapsed);
        }

        /// <summary>
        /// Resolves the division name from the resource's DivisionCode through GetDivisionName and
        /// stores it on the resource, replacing whatever name it held before.
        /// </summary>
        protected virtual void ApplyDivisionName(Resource resource)
        {
            resource.SetDivisionName(GetDivisionName(resource.DivisionCode));
        }
    }
}
