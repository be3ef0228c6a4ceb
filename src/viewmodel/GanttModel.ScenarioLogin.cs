/*
 * Loads and prepares scenario data for the Gantt view model and handles scenario selection,
 * permissions and login. It attaches bill-of-material components and consumption rates to the
 * loaded Activities, expands holiday definitions into dated Holidays, and derives the active
 * scenario's start, time-scale start and end times. Most loaders call ApiProxy when it is
 * connected and Proxy otherwise. Several parts fall back to Proxy when an ApiProxy request fails.
 * InitHolidays reads TimeScaleStartTime and EndTime, so InitScenarioTime must run first. InitBoms
 * needs Activities and Boms to be filled beforehand.
 */
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using System.Collections.Generic;
using System.Diagnostics;
using DevExpress.XtraEditors;
using System.Linq;
using Activity = SyncPlanLite.entity.Activity;
using Scenario = SyncPlanLite.entity.Scenario;
using Parameter = SyncPlanLite.entity.Parameter;
using NLog;
using RestSharp;
using SyncPlanLite.model;
using System;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        #region 사본

        /// <summary>
        /// Links each BOM row to the activities that share its parent item code and BOM version,
        /// then records per-unit consumption on a subset of those activities.
        /// </summary>
        private void InitBoms()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            _log.Debug("Load bom");
            var boms = GetBoms();
            // Anonymous-type keys compare by value, so the key built from each BOM row below finds
            // the matching group with one dictionary lookup.
            var activityDict = Activities
                .GroupBy(a => new {a.ItemCode, a.BomVer})
                .ToDictionary(g => new {g.Key.ItemCode, g.Key.BomVer}, g => g.ToList());

            var activityCount = 0;
            foreach (var bom in boms)
            {
                var key = new {bom.ItemCode, bom.BomVer};
                if (activityDict.TryGetValue(key, out var acitivtiesForBom))
                {
                    // One Bom instance is created per matching row and shared by every activity in
                    // the group, so later changes to it show up on all of them.
                    var compBom = new Bom(
                        bom.PlantCode, bom.CompItemCode, bom.CompItemId, bom.CompItemName, bom.CompItemType,
                        bom.CompIsCritical);
                    foreach (var activity in acitivtiesForBom)
                        activity.Boms.Add(compBom);


                    // Consumption goes to the activities whose operation matches the BOM row's
                    // operation. If none match, it goes to the activities that have no preceding
                    // activities. If neither set has members, the row adds no consumption.
                    var selectedActivityList = acitivtiesForBom
                        .Where(a => a.OperationCode == bom.OperationCode)
                        .ToList();

                    if (!selectedActivityList.Any())
                        selectedActivityList = acitivtiesForBom
                            .Where(a => a.PrecedingActivities.Count == 0)
                            .ToList();

                    if (selectedActivityList.Any())
                    {
                        var coProducts = GetBomCoproductItems(bom.CompItemId);
                        foreach (var activity in selectedActivityList)
                        {
                            // The rate is component quantity per parent unit; for example 6
                            // components per 2 parent units stores 3. When a component code is
                            // already present, the first rate recorded is kept and later rows are
                            // ignored.
                            if (!activity.Consume.ContainsKey(bom.CompItemCode))
                                activity.Consume.Add(bom.CompItemCode, bom.CompQuantity / bom.ItemQuantity);

                            // Co-product quantities are stored as given, without dividing by the
                            // parent quantity. TryAdd leaves any existing entry for that code
                            // unchanged.
                            coProducts.ForEach(bc => { activity.Consume.TryAdd(bc.ItemCode, bc.ItemQuantity); });
                        }

                        // Counts BOM rows that found at least one activity to consume them.
                        activityCount++;
                    }
                }
            }

            stopwatch.Stop();
            _log.Debug("[로드 속도] LoadBoms 데이터 저장 {0}", stopwatch.Elapsed);
        }

        /// <summary>
        /// Fills in each BOM row's parent and component item details from the item list by id and
        /// returns only the rows where both ids resolve.
        /// </summary>
        private List<Bom> GetBoms()
        {
            // Grouping by ItemId before ToDictionary keeps the first item for each id, because
            // ToDictionary alone throws when the same key appears twice.
            var itemDict = GetItemsGroupby().Values
                .GroupBy(i => i.ItemId)
                .ToDictionary(i => i.Key, i => i.First());

            var result = new List<Bom>();
            foreach (var bom in Boms)
            {
                itemDict.TryGetValue(bom.ItemId, out var item);
                itemDict.TryGetValue(bom.CompItemId, out var compItem);

                if (item != null && compItem != null)
                {
                    // The objects in Boms are modified in place, so the filled-in names and types
                    // also remain on Boms after this call.
                    bom.ItemCode = item.ItemCode;
                    bom.ItemName = item.ItemName;
                    bom.ItemType = item.ItemType;
                    bom.IsCritical = item.IsCritical;

                    bom.CompItemCode = compItem.ItemCode;
                    bom.CompItemName = compItem.ItemName;
                    bom.CompIsCritical = compItem.IsCritical;
                    bom.CompItemType = compItem.ItemType;

                    result.Add(bom);
                }
            }

            // InitBoms processes rows in this order, by ItemId then CompItemType, both descending.
            // Because Consume keeps the first rate per component code, this order decides which
            // row's rate wins when codes repeat.
            return result
                .OrderByDescending(b => b.ItemId)
                .ThenByDescending(b => b.CompItemType).ToList();
        }

        #endregion

        /// <summary>
        /// Turns each holiday definition into concrete dates inside the scenario window and appends
        /// them to Holidays. Holidays is not cleared first.
        /// </summary>
        public virtual void InitHolidays()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var start = ActiveScenario.TimeScaleStartTime.Date;
            var end = ActiveScenario.EndTime.Date;

            // Collects every calendar year from start to end, inclusive. For example, a window
            // from year Y to year Y+2 yields Y, Y+1 and Y+2, and a single-year window yields just
            // that year.
            var years = new List<int>(); //dateRange에서 holiday 가 반복되는 연도 범위
            if (end.Year - start.Year == 0) years.Add(start.Year);
            else
            {
                years.Add(start.Year);
                var startYear = start.Year;
                while (startYear - end.Year < 0)
                {
                    startYear += 1;
                    years.Add(startYear);
                }
            }
            
            foreach (var spsHoliday in SpsHolidays)
            {
                var yearList = new List<int>(); //하나의 holiday 가 반복되는 연도 범위
                var month = Convert.ToInt32(spsHoliday.HOLIDAY_MONTH);
                var day = Convert.ToInt32(spsHoliday.HOLIDAY_DAY);

                // A year of "*" repeats the holiday in every year of the window. Any other value
                // is parsed as one fixed year, and non-numeric text makes Convert.ToInt32 throw.
                if (string.Equals(spsHoliday.HOLIDAY_YEAR, "*")) yearList.AddRange(years);
                else yearList.Add(Convert.ToInt32(spsHoliday.HOLIDAY_YEAR));

                foreach (var year in yearList)
                {
                    // DateTime throws ArgumentOutOfRangeException when the month and day do not
                    // exist in that year, such as February 29 in a non-leap year.
                    var holiday = new DateTime(year, month, day);
                    // Both ends of the window are inclusive, and dates outside it are dropped. A
                    // fixed-year holiday outside the window therefore adds nothing.
                    if (start.CompareTo(holiday) <= 0 && end.CompareTo(holiday) >= 0)
                        Holidays.Add(new Holiday(holiday, spsHoliday.HOLIDAY_NAME));
                }
            }

            stopwatch.Stop();
            _log.Debug("[로드 속도] LoadHolidays 데이터 저장 {0}", stopwatch.Elapsed);
        }

        /// <summary>
        /// Reloads parameters, then sets StartTime, TimeScaleStartTime and EndTime on the active
        /// scenario. planTimes is indexed as nullable start (0) and end (1).
        /// </summary>
        public virtual void InitScenarioTime()
        {
            ClearParameters();
            Parameters = LoadParameters();

            var planTimes = Proxy.LoadScheduleStartEndTime(ActiveScenario.Name, ActiveScenario.Version);
            var planStart = GetPlanStartTime();

            // Precedence runs from the explicit plan start time, to the stored schedule start, to
            // the current time.
            ActiveScenario.StartTime = planStart ?? planTimes[0] ?? DateTime.Now;
            // The time scale starts at the earlier of StartTime and the stored start, so it never
            // begins after the plan start. With StartTime on day 10, a stored start on day 8 gives
            // day 8, and one on day 12 gives day 10.
            ActiveScenario.TimeScaleStartTime = ActiveScenario.StartTime.CompareTo(planTimes[0] ?? DateTime.Now) >= 0
                ? planTimes[0] ?? DateTime.Now
                : ActiveScenario.StartTime;

            var tLength = GetParameter("TIMEBUCKET_LENGTH");
            var tCount = GetParameter("TIMEBUCKET_COUNT");

            // Without a stored end, the end defaults to seven days from now. An end earlier than
            // StartTime is replaced by StartTime plus seven days.
            var endTime = planTimes[1] ?? DateTime.Now.AddDays(7);
            if (endTime.CompareTo(ActiveScenario.StartTime) < 0)
                endTime = ActiveScenario.StartTime.AddDays(7);

            // When both bucket parameters exist, the end is capped at StartTime plus count times
            // length in minutes, plus one year. For example, 168 buckets of 60 minutes gives 10080
            // minutes (7 days), so the cap is StartTime plus 7 days plus 1 year.
            if (tCount != null && tLength != null)
            {
                var minutes = Convert.ToDouble(tCount.ParamValue) * Convert.ToDouble(tLength.ParamValue);
                var maxRange = ActiveScenario.StartTime.AddMinutes(minutes).AddYears(1);
                if (endTime.CompareTo(maxRange) > 0)
                    endTime = maxRange;
            }

            ActiveScenario.EndTime = endTime;
            _log.Debug("Load PlanTime");
        }

        /// <summary>
        /// Through the API, parameters are keyed by ParamCode. A duplicate code makes ToDictionary
        /// throw, and a null result yields an empty dictionary. If the API request fails, the Proxy
        /// result is returned instead.
        /// </summary>
        protected virtual Dictionary<string, Parameter> LoadParameters()
        {
            if (ApiProxy.IsConnected)
            {
                var args = ApiProxy.LoadParameters(ActiveScenario.Name, ActiveScenario.Version);
                if (args.IsSuccess)
                {
                    var parameters = (List<Parameter>)args.ResultObject ?? new List<Parameter>();
                    var utc = parameters.Find(p => p.ParamCode == "UTC_OFFSET")?.ParamValue;
                    // The API branch also sets Proxy's time conversion from UTC_OFFSET and uses
                    // "+00:00" when that parameter is absent. The Proxy branch does not set it
                    // here.
                    Proxy.SetTimeConvert(utc ?? "+00:00");
                    return parameters.ToDictionary(p => p.ParamCode, p => p);
                }
            }
            else
            {
                return Proxy.LoadParameters(ActiveScenario.Name, ActiveScenario.Version);
            }

            return Proxy.LoadParameters(ActiveScenario.Name, ActiveScenario.Version);
        }

        

        #region Scenario 관련

        /// <summary>
        /// On any exception the error is shown in a message box and logged, and an empty list is
        /// returned. The message box text includes only the inner exception's message, if there is
        /// one.
        /// </summary>
        public virtual List<Scenario> LoadScenarios()
        {
            var scenarios = new List<Scenario>();
            try
            {
                if (ApiProxy.IsConnected)
                    scenarios = ApiProxy.LoadScenarios();
                else
                    scenarios = Proxy.LoadScenarios();
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(@"조회 하는 중에 문제가 발생했습니다. DB를 확인해보시기 바랍니다. " + e.InnerException?.Message, @"조회 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _log.Error($@"Load Exception : {e}");
            }

            return scenarios;
        }

        /// <summary>
        /// Returns an empty Scenario rather than null when no match is found. On the API path,
        /// users without full rights see only scenarios with "write" access. Matching is by name
        /// only, and only the requested version is attached, if it exists.
        /// </summary>
        public virtual Scenario GetScenario(string scenarioName, string scenarioVersion)
        {
            if (ApiProxy.IsConnected)
            {
                var scenarios = ApiProxy.LoadScenarios();
                if (!FullAccessRight)
                    scenarios = scenarios.Where(s => s.AccessRight == "write").ToList();
                var scenario = scenarios.Find(s => s.Name == scenarioName);
                if (scenario == null)
                    return new Scenario();

                var version = ApiProxy.LoadScenarioVersions(scenario.Name, scenario.Segment).Find(v => v.Version == scenarioVersion);
                if (version != null)
                    scenario.AddScenarioVersion(version);

                return scenario;
            }
            else
            {
                var scenario = Proxy.LoadScenario(scenarioName);
                if (scenario == null)
                    return new Scenario();

                scenario.AddScenarioVersion(Proxy.LoadScenarioVersion(scenarioName, scenarioVersion)); // 현재버전만 추가
                return scenario;
            }
        }

        /// <summary>
        /// Picks the scenario in the segment with the latest UpdatedAt. It then attaches its newest
        /// version by UpdatedAt, with CreatedAt breaking ties. An empty Scenario is returned when
        /// none is found.
        /// </summary>
        public virtual Scenario GetLatestScenarioBySegment(string segment)
        {
            if (ApiProxy.IsConnected)
            {
                var scenarios = ApiProxy.LoadScenarios();
                if (!FullAccessRight)
                    scenarios = scenarios.Where(s => s.AccessRight == "write").ToList();

                var scenario = scenarios.FindAll(s => s.Segment == segment).OrderByDescending(s => s.UpdatedAt)
                    .FirstOrDefault(); //최근 저장한 시나리오 or 생성된 시나리오.
                if (scenario == null)
                    return new Scenario();

                var versions = Proxy.LoadScenarioVersions(scenario.Name, segment);
                if (versions != null)
                {
                    var version = versions.OrderByDescending(s => s.UpdatedAt).ThenByDescending(s => s.CreatedAt).FirstOrDefault();
                    if (version != null)
                        scenario.AddScenarioVersion(version);
                }

                return scenario;
            }
            else
            {
                var scenario = Proxy.GetLatestScenarioBySegment(segment);
                if (scenario == null)
                    return new Scenario();

                var versions = Proxy.LoadScenarioVersions(scenario.Name, segment);
                if (versions != null)
                {
                    var version = versions.OrderByDescending(s => s.UpdatedAt).ThenByDescending(s => s.CreatedAt).FirstOrDefault();
                    if (version != null)
                        scenario.AddScenarioVersion(version);
                }

                return scenario;
            }
        }

        /// <summary>
        /// Without full rights, versions whose AccessRight is "none" are hidden. This is a looser
        /// filter than the "write" check applied to scenarios.
        /// </summary>
        public virtual List<Scenario> LoadScenarioVersions(string name, string segment)
        {
            if (ApiProxy.IsConnected)
            {
                var versions = ApiProxy.LoadScenarioVersions(name, segment);
                if (!FullAccessRight)
                    versions = versions.Where(s => s.AccessRight != "none").ToList();

                return versions;
            }
            else
            {
                return Proxy.LoadScenarioVersions(name, segment);
            }
        }

        #endregion

        /// <summary>
        /// Matches item codes by substring across every activity's Boms, so an empty itemCode
        /// matches all of them. Non-critical items are excluded unless the display parameter allows
        /// them. Distinct compares code and name together, so one code with two different names
        /// appears twice.
        /// </summary>
        public virtual List<KeyValuePair<string, string>> LoadItemCodes(string itemCode)
        {
            var isDisplayUncritical = GetParameterDisplayUnCriticalItemInventory();

            return Activities
                .SelectMany(a => a.Boms)
                .Where(b => b.ItemCode.Contains(itemCode) && (isDisplayUncritical || b.IsCritical))
                .Select(b => new KeyValuePair<string, string>(b.ItemCode, b.ItemName ?? ""))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Through the API, a failed request falls back to Proxy, the same as when the API is not
        /// connected.
        /// </summary>
        public virtual string[] LoadStrategyNames()
        {
            if (ApiProxy.IsConnected)
            {
                var args = ApiProxy.LoadStrategyNames();
                if (args.IsSuccess)
                    return (string[])args.ResultObject;
            }
            else
            {
                return Proxy.LoadStrategyNames(ActiveScenario.ModuleName, ActiveScenario.Segment);
            }

            return Proxy.LoadStrategyNames(ActiveScenario.ModuleName, ActiveScenario.Segment);
        }

        public virtual List<Parameter> LoadStrategyParameters(string strategyName)
        {
            return Proxy.LoadStrategyParameters(ActiveScenario.ModuleName, ActiveScenario.Segment, strategyName);
        }

        public virtual string GetLoadSpecifics()
        {
            return Proxy.LoadSpecifics;
        }

        public virtual void ClearLoadSpecifics()
        {
            Proxy.LoadSpecifics = string.Empty;
        }

        #region save as 관련

        /// <summary>
        /// Walks the accessible scenarios and their versions. It returns the first version that
        /// Proxy reports as having an operation schedule, reloaded through GetScenario. It returns
        /// "NoScenarioMeetsCriteria" when none has one.
        /// </summary>
        public virtual RequestArgs GetLatestScenarioInOperationSchedule()
        {
            if (ApiProxy.IsConnected)
            {
                var scenarios = ApiProxy.LoadScenarios();
                if (!FullAccessRight)
                    scenarios = scenarios.Where(s => s.AccessRight == "write").ToList();

                foreach (var s in scenarios)
                {
                    foreach (var version in ApiProxy.LoadScenarioVersions(s.Name, s.Segment)
                                 .OrderByDescending(v => v.UpdatedAt).OrderByDescending(v => v.CreatedAt))
                    {
                        var args = Proxy.ExistOperationSchedule(version.Name, version.Version);
                        if (args.IsSuccess && args.ResultObject != null && (bool)args.ResultObject) //운영 scenario
                            return new RequestArgs(GetScenario(version.Name, version.Version));
                    }
                }

                return new RequestArgs("NoScenarioMeetsCriteria");
            }
            else
            {
                var args = Proxy.GetLatestScenarioInOperationSchedule();
                if (args.IsSuccess)
                {
                    // The Proxy result is replaced with a GetScenario result so that it carries
                    // its version.
                    if (args.ResultObject is Scenario scenario)
                        args.ResultObject = GetScenario(scenario.Name, scenario.Version);
                }

                return args;
            }
        }

        /// <summary>
        /// Takes the first scenario in the order the API returns them. Because GetScenario applies
        /// the write-access filter, a user without full rights gets an empty Scenario if that first
        /// scenario is not writable.
        /// </summary>
        public virtual RequestArgs GetLatestScenario()
        {
            if (ApiProxy.IsConnected)
            {
                var scenario = ApiProxy.LoadScenarios().FirstOrDefault();
                if (scenario == null)
                    return new RequestArgs("NoScenarioMeetsCriteria");

                return new RequestArgs(GetScenario(scenario.Name, scenario.Version));
            }
            else
            {
                return new RequestArgs(Proxy.GetLatestScenario());
            }
        }

        #endregion

        #region project

        public virtual bool LoggedIn()
        {
            return LoginUser != null;
        }

        public virtual bool Loaded()
        {
            // A scenario counts as loaded only when it exists and is not empty.
            return ActiveScenario != null && !ActiveScenario.IsEmpty();
        }

        #endregion

        /// <summary>
        /// Full rights give Execute, and having no user gives None. Otherwise, the role's
        /// SmartGantt permission is combined with the scenario's access. PermissionUtil.Min is used
        /// when the scenario access is not write access, and PermissionUtil.Max is used when it is.
        /// </summary>
        public virtual Permission GetScenarioAccess()
        {
            if (FullAccessRight)
                return Permission.Execute;

            if (LoginUser == null)
                return Permission.None;

            var smartGantt = LoginUser.RolePermission.SmartGantt;
            var scenario = PermissionUtil.Convert(ActiveScenario.AccessRight);

            if (!PermissionUtil.IsWriteAccess(scenario))
                return PermissionUtil.Min(smartGantt, scenario);
            else
                return PermissionUtil.Max(smartGantt, scenario);
        }

        /// <summary>
        /// Full rights yield Write here, whereas GetScenarioAccess yields Execute. For other users
        /// the role permission and the given permission are combined with PermissionUtil.Min.
        /// </summary>
        public virtual Permission GetFinalAccess(string permission)
        {
            if (FullAccessRight)
                return Permission.Write;

            if (LoginUser == null)
                return Permission.None;

            var smartGantt = LoginUser.RolePermission.SmartGantt;
            var perm = PermissionUtil.Convert(permission);

            return PermissionUtil.Min(smartGantt, perm);
        }

        #region login/logout

        /// <summary>
        /// When offline, login goes through Proxy, and when DM is true it goes through DMLogin.
        /// Otherwise the user is stored and the access refresh timer started only after
        /// ConfirmSmartGanttPermission succeeds. On success the original login result is returned;
        /// otherwise the confirmation result is returned.
        /// </summary>
        public virtual RequestArgs Login(string id, string password)
        {
            if (!ApiProxy.IsConnected)
                return Proxy.Login(id, password);

            if (DM)
                return DMLogin(id, password);

            var args = ApiProxy.Login(id, password, false);
            if (!args.IsSuccess)
                return args;

            var user = args.ResultObject as User;
            if (user == null)
                return new RequestArgs("NoUser");
            
            var confirmArgs = ApiProxy.ConfirmSmartGanttPermission(user);
            if (confirmArgs.IsSuccess)
            {
                ApiProxy.SetLoginUser(user);
                ApiProxy.SetAccessRefreshTimer(user);

                return args;
            }

            return confirmArgs;
        }

        /// <summary>
        /// Follows the same confirmation flow as Login but does not start the access refresh timer.
        /// </summary>
        private RequestArgs DMLogin(string id, string password)
        {
            var args = ApiProxy.DMLogin(id, password);
            if (!args.IsSuccess)
                return args;

            var user = args.ResultObject as User;
            if (user == null)
                return new RequestArgs("NoUser");

            var confirmArgs = ApiProxy.ConfirmSmartGanttPermission(user);
            if (confirmArgs.IsSuccess)
            {
                ApiProxy.SetLoginUser(user);
                return args;
            }
            
            return confirmArgs;
        }

        public virtual RequestArgs GetLicense(User user)
        {
            return ApiProxy.GetLicense(user, "");
        }

        public virtual List<AccessUser> LoadGanttAccessUserList()
        {
            return ApiProxy.LoadGanttAccessUserList();
        }

        /// <summary>
        /// Does nothing when the API is not connected.
        /// </summary>
        public virtual void Logout()
        {
            if (ApiProxy.IsConnected)
            {
                ApiProxy.Logout();
                ApiProxy.ClearActiveScenario();
                ClearAccessRefreshTimer();
            }
        }

        /// <summary>
        /// Needs an API connection. The scenario found is reloaded through GetScenario, so the
        /// write-access filter applies to it.
        /// </summary>
        public virtual RequestArgs LoadLatestRunPlanScenario()
        {
            if (!ApiProxy.IsConnected) {
                return new RequestArgs("NoWebConnection");
            }
            var args = ApiProxy.LoadLatestRunPlanScenario();
            if (!args.IsSuccess)
                return args;
            var result = args.ResultObject as Scenario;
            if (result == null)
                return new RequestArgs("NoRunScheduleScenario");

            return new RequestArgs(GetScenario(result.Name, result.Version));
        }

        #endregion

        /// <summary>
        /// The first two filters are passed as empty strings, and requestId defaults to empty.
        /// </summary>
        public virtual RequestArgs LoadPlanRunHistories(string requestId="")
        {
            if (!ApiProxy.IsConnected) {
                return new RequestArgs("NoWebConnection");
            }
            return ApiProxy.LoadPlanRunHistories("", "", requestId);
        }
    }
}
