using Newtonsoft.Json;
using SmartGanttConfiguration;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Json;
using System.Threading.Tasks;
using Scenario = SyncPlanLite.entity.Scenario;

namespace SyncPlanLite.viewmodel
{
    /// <summary>
    /// The session of the model: the logged-in user and rights, the active scenario, the
    /// connections, the settings the model works with, loading a scenario and clearing it.
    /// </summary>
    public partial class GanttModel
    {
        #region User and rights

        [JsonProperty]
        public User LoginUser { get; protected set; }

        /// <summary>
        /// Every resource and scenario may be viewed and edited, whatever the division rights.
        /// </summary>
        public bool FullAccessRight { get; set; }

        /// <summary>
        /// Developer mode (local configuration files, alpha versions).
        /// </summary>
        public bool DM { get; protected set; }

        /// <summary>
        /// The plan has changes that are not saved yet.
        /// </summary>
        public bool Dirty { get; set; }

        /// <summary>
        /// Sets the user of the session. With the API server the user's rights come from it (full
        /// access, division access data, role permissions); the database alone keeps no rights,
        /// so a user it accepted works with full access.
        /// </summary>
        public virtual void SetLoginUser(User user)
        {
            LoginUser = user;
            if (user == null)
            {
                FullAccessRight = false;
                return;
            }

            if (!ApiProxy.IsConnected)
            {
                FullAccessRight = true;
                return;
            }

            ApiProxy.SetLoginUser(user);
            var full = ApiProxy.LoadFullAccessRight();
            FullAccessRight = full.IsSuccess && full.ResultObject is bool fullAccess && fullAccess;
            var access = ApiProxy.LoadUserAccessRightData();
            if (access.IsSuccess && access.ResultObject is AccessData accessData)
            {
                user.AccessData = accessData;
            }
            var roles = ApiProxy.LoadRolePermissions();
            if (roles.IsSuccess && roles.ResultObject is List<JsonObject> permissions)
            {
                user.RolePermission.Set(permissions);
            }
        }

        #endregion

        #region Scenario and connections

        public virtual void SetActiveScenario(Scenario scenario)
        {
            ActiveScenario = scenario ?? new Scenario();
            ApiProxy.SetActiveScenario(ActiveScenario);
        }

        /// <summary>
        /// Reads the scenario and its version again, so a reload works on their stored state. A
        /// scenario that is no longer found is kept as it is.
        /// </summary>
        public virtual void UpdateActiveScenario(Scenario scenario)
        {
            if (scenario == null || string.IsNullOrEmpty(scenario.Name))
            {
                return;
            }
            var stored = GetScenario(scenario.Name, scenario.Version);
            SetActiveScenario(string.IsNullOrEmpty(stored.Name) ? scenario : stored);
        }

        /// <summary>
        /// Connects the database proxy with the DB settings; true when the database answers.
        /// </summary>
        public virtual async Task<bool> SetDatabaseConnection(DBConfiguration db)
        {
            if (db == null || db.IsEmpty())
            {
                return false;
            }
            return await Proxy.SetDatabase(db.DbName, db.Server, db.Port, db.UserId, db.Password, db.Database)
                .ConfigureAwait(false);
        }

        public virtual void SetApiProxy(string url, ApisConfiguration apis, bool useApi)
        {
            ApiProxy = new ApiProxy(url, apis, useApi);
            if (LoginUser != null)
            {
                ApiProxy.SetLoginUser(LoginUser);
            }
            ApiProxy.SetActiveScenario(ActiveScenario);
        }

        /// <summary>
        /// Back to the database alone: an unconnected API proxy.
        /// </summary>
        public virtual void ClearApiProxy()
        {
            ApiProxy.ClearAccessRefreshTimer();
            ApiProxy = new ApiProxy();
        }

        public virtual void ClearAccessRefreshTimer()
        {
            ApiProxy.ClearAccessRefreshTimer();
        }

        public TimeConvert TimeConvert => Proxy.TimeConvert;

        /// <summary>
        /// The texts and message boxes of the window the model works for.
        /// </summary>
        protected ports.ITextService TextService;
        protected ports.IDialogService DialogService;

        public void SetTextExtender(ports.ITextService textService) => TextService = textService;

        public void SetDialogService(ports.IDialogService dialogService) => DialogService = dialogService;

        public virtual void RecoverLogger()
        {
            _log = NLog.LogManager.GetCurrentClassLogger();
            Proxy.RecoverLogger();
        }

        #endregion

        #region Settings the model works with

        public virtual void SetUnassignedResourceName(string name)
        {
            UnassignedResourceName = string.IsNullOrEmpty(name) ? UnassignedResourceName : name;
        }

        /// <summary>
        /// The lane of the activities that have no resource: always visible and editable.
        /// </summary>
        public virtual Resource NewUnassignedResource()
        {
            return new Resource
            {
                ResourceCode = "unassigned",
                ResourceName = UnassignedResourceName,
                DivisionCode = "unassigned",
                Quantity = 1,
                InScope = true,
                IsVisible = true,
                IsAccessible = true,
                IsEditable = true,
                Display = true,
                Segment = ActiveScenario.Segment ?? string.Empty,
            };
        }

        /// <summary>
        /// Precedence relations are neither checked nor used for lead times.
        /// </summary>
        public bool IgnoreTaskRelation { get; protected set; }

        public virtual void SetIgnoreTaskRelation(bool ignore)
        {
            IgnoreTaskRelation = ignore;
        }

        /// <summary>
        /// Activities needing several resources get one copy per extra resource.
        /// </summary>
        protected bool useReplicationActivity;

        /// <summary>
        /// Process times follow the current quantity; otherwise the quantity of the order.
        /// </summary>
        public bool CalculateProcessTimeUseQuantity { get; set; } = true;

        public ActivityDelayConfiguration ActivityDelayConfiguration { get; set; }

        public bool RespectFixedStartOnPush { get; set; }

        public bool LockFixedStartActivity { get; set; }

        public bool ShiftEarlierRespectStartDate { get; set; }

        public bool ShiftEarlierFillStartDateGap { get; set; }

        /// <summary>
        /// Activities with progress may be moved as well.
        /// </summary>
        public bool BypassProgressEditLock { get; set; }

        /// <summary>
        /// Applies the settings of a load: delay warning, copies of multi-resource activities,
        /// ignored relations (the user's choice or, with "System", the system's) and the size of
        /// unassigned bars.
        /// </summary>
        protected virtual void ApplyConfiguration(UserConfiguration userConfig, SystemConfiguration systemConfig)
        {
            if (systemConfig != null)
            {
                ActivityDelayConfiguration = systemConfig.ActivityDelay;
                useReplicationActivity = systemConfig.UseReplicationActivity;
                IgnoreTaskRelation = systemConfig.IgnoreTaskRelation;
            }
            if (userConfig != null)
            {
                IgnoreTaskRelation = UserConfiguration.ResolveTriState(userConfig.IgnoreTaskRelation, IgnoreTaskRelation);
                UnassignedSize = userConfig.UnassignedSize ?? UnassignedSize;
            }
        }

        #endregion

        #region Working state

        [JsonIgnore]
        public Dictionary<string, List<InventoryTrend>> InventoryTrends { get; set; } = new Dictionary<string, List<InventoryTrend>>();

        /// <summary>
        /// True while a scenario is being loaded.
        /// </summary>
        public bool LoadingData { get; protected set; }

        public event EventHandler AsyncLoading;
        public event EventHandler AsyncLoaded;

        private HashSet<string> _fixedStartResourcesCache;
        private Dictionary<string, List<Activity>> _fixedStartActivitiesCache;
        private ShiftEarlierOptions? _shiftEarlierOptions;

        /// <summary>
        /// A group of activities with its key, as RefreshSequences sorts them per resource.
        /// </summary>
        private readonly record struct AU<TKey, TActivities>(TKey ResourceCode, TActivities Activities);

        public virtual T CloneActivity<T>(Activity activity)
        {
            return (T)activity.Clone();
        }

        /// <summary>
        /// Marks what the change of an activity makes the charts compute again: the histogram of
        /// its resource, the staff of its divisions and skills, its sub-resources and the stock of
        /// the items it consumes and produces.
        /// </summary>
        public virtual void AddChartRecalcTargetDatas(Activity activity)
        {
            if (activity == null)
            {
                return;
            }
            AddHistogramRecalcTargetDatas(activity.ResourceCode);
            foreach (var boh in activity.Bohs)
            {
                if (!HumanChartRecalcTargetDatas.Any(t => t.PlantCode == activity.PlantCode && t.DivisionCode == boh.DivisionCode && t.SkillCode == boh.SkillCode))
                {
                    HumanChartRecalcTargetDatas.Add(new HumanChartRecalcurationTargetData(activity.PlantCode, boh.DivisionCode, boh.SkillCode));
                }
            }
            foreach (var subResourceCode in new[] { activity.GetSubResourceCode(), activity.GetSubResource2Code() })
            {
                if (!string.IsNullOrEmpty(subResourceCode) && !SubResourceChartRecalcTargetDatas.Any(t => t.SubResourceCode == subResourceCode))
                {
                    SubResourceChartRecalcTargetDatas.Add(new SubResourceChartRecalcurationTargetData(subResourceCode));
                }
            }
            foreach (var itemCode in activity.Consume.Keys.Concat(activity.Produce.Keys))
            {
                if (!InventoryChartRecalcTargetDatas.Any(t => t.ItemCode == itemCode))
                {
                    InventoryChartRecalcTargetDatas.Add(new InventoryChartRecalcurationTargetData(itemCode));
                }
            }
        }

        public virtual void AddHistogramRecalcTargetDatas(string resourceCode)
        {
            if (!string.IsNullOrEmpty(resourceCode) && !HistogramRecalcTargetDatas.Any(t => t.ResourceCode == resourceCode))
            {
                HistogramRecalcTargetDatas.Add(new HistogramRecalcurationTargetData(resourceCode));
            }
        }

        public virtual bool NeedRecalcHistogram() => HistogramRecalcTargetDatas.Count > 0;

        public virtual bool NeedRecalcHumanChart() => HumanChartRecalcTargetDatas.Count > 0;

        public virtual bool NeedRecalcSubResourceChart() => SubResourceChartRecalcTargetDatas.Count > 0;

        public void ClearHistogramRecalcTargetDatas() => HistogramRecalcTargetDatas.Clear();

        public void ClearHumanChartRecalcTargetDatas() => HumanChartRecalcTargetDatas.Clear();

        public void ClearSubResourceChartRecalcTargetDatas() => SubResourceChartRecalcTargetDatas.Clear();

        public void ClearInventoryChartRecalcTargetDatas() => InventoryChartRecalcTargetDatas.Clear();

        /// <summary>
        /// The co-products of the loaded activities by item code, kept while an inventory
        /// calculation runs. Only the call that opened it (true) closes it.
        /// </summary>
        protected Dictionary<string, BomCoproduct> CoproductIndex;

        public virtual bool OpenCoproductIndex(bool isDisplayUncritical)
        {
            if (CoproductIndex != null)
            {
                return false;
            }
            CoproductIndex = new Dictionary<string, BomCoproduct>();
            foreach (var coproduct in Activities.SelectMany(a => a.BomCoproducts).Where(c => isDisplayUncritical || c.IsCritical))
            {
                CoproductIndex.TryAdd(coproduct.ItemCode, coproduct);
            }
            return true;
        }

        public virtual void CloseCoproductIndex(bool opened)
        {
            if (opened)
            {
                CoproductIndex = null;
            }
        }

        /// <summary>
        /// The demand entries of the stock of an item (loaded with the inventory).
        /// </summary>
        public virtual List<InventoryTrend> GetDemandInventories(string itemCode)
        {
            return SppDemandInventories.Where(i => i.ItemCode == itemCode).ToList();
        }

        public void ClearInventoryTrends() => InventoryTrends.Clear();

        public void ClearHumanResources() => HumanResources.Clear();

        public void ClearHumanResourceCapacities() => HumanResourceCapacities.Clear();

        public void ClearParameters() => Parameters.Clear();

        public virtual void ClearChartData()
        {
            HistogramData.Clear();
            SubResourceUsageData.Clear();
            ClearHumanResources();
            ClearHumanResourceCapacities();
            ClearHistogramRecalcTargetDatas();
            ClearHumanChartRecalcTargetDatas();
            ClearSubResourceChartRecalcTargetDatas();
            ClearInventoryChartRecalcTargetDatas();
        }

        /// <summary>
        /// After a successful save: removed rows are gone, the rest counts as stored.
        /// </summary>
        public virtual void ResetSaveFlag()
        {
            Activities.RemoveAll(a => a.Removed);
            foreach (var activity in Activities)
            {
                activity.Reset();
                activity.TaskRemoved = false;
            }
            foreach (var resource in Resources.Values)
            {
                resource.Updated = false;
                resource.NonWorkingIntervals.RemoveAll(i => i.Removed);
                resource.NonWorkingIntervals.ForEach(i => { i.Added = false; i.Updated = false; });
            }
            WorkCalendars.RemoveAll(c => c.Removed);
            WorkCalendars.ForEach(c => { c.Added = false; c.Updated = false; });
            BreakCalendars.RemoveAll(c => c.Removed);
            BreakCalendars.ForEach(c => { c.Added = false; c.Updated = false; });
            foreach (var parameter in Parameters.Values)
            {
                parameter.Added = false;
                parameter.Updated = false;
            }
            foreach (var trend in InventoryTrends.Values.SelectMany(t => t))
            {
                trend.Updated = false;
            }
            Dirty = false;
        }

        #endregion

        #region Load and clear

        /// <summary>
        /// Loads the active scenario: the data sets from the database (or the API server), then
        /// the plan window, resources, breaks, holidays, activities with their relations, setups
        /// and BOMs, sequences and violations. Progress goes to the given reporter.
        /// </summary>
        public virtual async Task Load(UserConfiguration userConfig, SystemConfiguration systemConfig, IProgress<LoadingProgress> progress)
        {
            LoadingData = true;
            try
            {
                ApplyConfiguration(userConfig, systemConfig);
                Clear(false);
                var reporter = new LoadingProgressUtil(progress, DatabaseLoadCount);
                await LoadDataAsyncWithProgress(systemConfig, reporter).ConfigureAwait(false);

                reporter.ReportStage(LoadingStage.InitializingData);
                InitScenarioTime();
                InitResources();
                InitResourceBreaks();
                InitHolidays();
                var label = userConfig == null || userConfig.Gantt.UseSystemLabelText
                    ? systemConfig?.GanttNode.LabelText
                    : userConfig.Gantt.LabelText;
                LoadActivities(label ?? string.Empty, systemConfig?.ActivityDataGrid.Columns ?? []);
                InitPrecedences();
                InitSetups();
                InitBoms();
                RefreshSequences();
                SetDelay();
                foreach (var activity in Activities)
                {
                    CheckViolation(activity);
                }
                Dirty = false;
                reporter.ReportStage(LoadingStage.Complete);
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// The data sets LoadDataAsyncWithProgress reports one by one.
        /// </summary>
        protected const int DatabaseLoadCount = 40;

        /// <summary>
        /// Loads the active scenario with the settings of the last load (none: the defaults);
        /// false when the load failed.
        /// </summary>
        public virtual async Task<bool> LoadGanttData(IProgress<LoadingProgress> progress)
        {
            try
            {
                await Load(null, null, progress).ConfigureAwait(false);
                return true;
            }
            catch (Exception e)
            {
                _log.Error(e, "LoadGanttData");
                return false;
            }
        }

        /// <summary>
        /// Drops the loaded plan; on logout also the user.
        /// </summary>
        public virtual void Clear(bool isLogout = false)
        {
            Activities.Clear();
            Resources.Clear();
            ResourcesList.Clear();
            Precedences.Clear();
            ClearParameters();
            Holidays.Clear();
            DailyWorktimes.Clear();
            WorkCalendars.Clear();
            BreakCalendars.Clear();
            PlanGuides.Clear();
            SubResources.Clear();
            FixedHumanResources.Clear();
            ClearInventoryTrends();
            ClearChartData();
            NativeQueryResult.Clear();
            DivisionNameDictionary.Clear();
            ClearLoadSpecifics();
            Dirty = false;
            if (isLogout)
            {
                LoginUser = null;
                FullAccessRight = false;
            }
        }

        #endregion

        #region Custom grids

        /// <summary>
        /// Runs the SQL of one custom grid again (an unknown grid id gives no rows).
        /// </summary>
        public virtual List<object> LoadDataNativeQueryByGridId(SystemConfiguration systemConfig, string gridId)
        {
            return Proxy.LoadDataNativeQueryByGridId(this, systemConfig, gridId);
        }

        /// <summary>
        /// Writes the edited rows of a custom grid, stamped with the logged-in user; the number of
        /// rows written.
        /// </summary>
        public virtual int SaveGridEdits(GridSettings grid, System.Data.DataTable table)
        {
            return Proxy.SaveGridEdits(grid, table, LoginUser?.LoginId);
        }

        #endregion

        #region Loaders of resources, breaks and routings (API first, then the database)

        protected virtual List<Resource> LoadResources()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadResources();
                if (r.IsSuccess) return (List<Resource>)r.ResultObject ?? new List<Resource>();
            }
            return Proxy.LoadResources(ActiveScenario.Name, ActiveScenario.Version, ActiveScenario.Segment);
        }

        protected virtual async Task<List<Resource>> LoadResourcesAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadResourcesAsync();
                if (r.IsSuccess) return (List<Resource>)r.ResultObject ?? new List<Resource>();
            }
            return await Proxy.LoadResourcesAsync(ActiveScenario.Name, ActiveScenario.Version, ActiveScenario.Segment);
        }

        protected virtual List<SPS_RESOURCE> LoadSpsResources()
        {
            return Proxy.LoadSpsResources(ActiveScenario.Segment);
        }

        protected virtual Task<List<SPS_RESOURCE>> LoadSpsResourcesAsync()
        {
            return Proxy.LoadSpsResourcesAsync(ActiveScenario.Segment);
        }

        protected virtual List<SPP_RESOURCE_BREAK> LoadResourceBreaks()
        {
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadResourceBreaks();
                if (r.IsSuccess) return (List<SPP_RESOURCE_BREAK>)r.ResultObject ?? new List<SPP_RESOURCE_BREAK>();
            }
            return Proxy.LoadResourceBreaks(ActiveScenario.Name, ActiveScenario.Version);
        }

        protected virtual async Task<List<SPP_RESOURCE_BREAK>> LoadResourceBreaksAsync()
        {
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadResourceBreaksAsync();
                if (r.IsSuccess) return (List<SPP_RESOURCE_BREAK>)r.ResultObject ?? new List<SPP_RESOURCE_BREAK>();
            }
            return await Proxy.LoadResourceBreaksAsync(ActiveScenario.Name, ActiveScenario.Version);
        }

        protected virtual Dictionary<string, List<Bor>> LoadBors()
        {
            List<Bor> bors = null;
            if (IsApiEnabled())
            {
                var r = ApiProxy.LoadBors();
                if (r.IsSuccess) bors = (List<Bor>)r.ResultObject ?? new List<Bor>();
            }
            return GroupBors(bors ?? Proxy.LoadBors(ActiveScenario.Name, ActiveScenario.Version));
        }

        protected virtual async Task<Dictionary<string, List<Bor>>> LoadBorsAsync()
        {
            List<Bor> bors = null;
            if (IsApiEnabled())
            {
                var r = await ApiProxy.LoadBorsAsync();
                if (r.IsSuccess) bors = (List<Bor>)r.ResultObject ?? new List<Bor>();
            }
            return GroupBors(bors ?? await Proxy.LoadBorsAsync(ActiveScenario.Name, ActiveScenario.Version));
        }

        /// <summary>
        /// Keyed as Activity.GetBorKey looks them up: by operation (all its resources), and for
        /// the rows with a sub-resource also by operation and sub-resource.
        /// </summary>
        private static Dictionary<string, List<Bor>> GroupBors(List<Bor> bors)
        {
            var result = bors.GroupBy(b => b.GetKey()).ToDictionary(g => g.Key, g => g.ToList());
            foreach (var group in bors.Where(b => !string.IsNullOrEmpty(b.SubResourceCode)).GroupBy(b => b.GetKeyWithSubResource()))
            {
                result[group.Key] = group.ToList();
            }
            return result;
        }

        #endregion
    }
}
