using System.Linq;
using NLog;
using NLog.Config;
using NLog.Targets;
using SmartGanttConfiguration;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.Tests.data;
using SyncPlanLite.viewmodel;
using Xunit;

namespace SyncPlanLite.Tests.servers;

/// <summary>
/// A plan loaded through the API server stand-in (its plan data lists) against the same plan
/// loaded from the database.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ApiDataTests : IClassFixture<ServerProcess>
{
    /// <summary>
    /// The errors ApiProxy logs: a list the server does not answer is logged as "url API Call
    /// ERROR" before the model falls back to the database.
    /// </summary>
    private static readonly MemoryTarget ApiErrors = WatchApiErrors();

    private static MemoryTarget WatchApiErrors()
    {
        var target = new MemoryTarget("api-data-errors") { Layout = "${message}" };
        var config = LogManager.Configuration ?? new LoggingConfiguration();
        config.AddRule(LogLevel.Error, LogLevel.Fatal, target, typeof(ApiProxy).FullName);
        LogManager.Configuration = config;
        return target;
    }

    /// <summary>
    /// The lists whose call failed since the given count of logged errors.
    /// </summary>
    private static string[] FailedLists(ApisConfiguration apis, int since) =>
        new[]
        {
            apis.Resources, apis.HumanResources, apis.Parameters, apis.Items, apis.InventoryTrends, apis.Demands,
            apis.CodeMasters, apis.Bors, apis.Boms, apis.Bohs, apis.SetupTimes, apis.ItemSetupTypes, apis.TaskRelations,
            apis.ResourceBreaks, apis.Holidays, apis.OperationTasks, apis.MfgOrders, apis.DailyWorktimes, apis.StrategyNames,
        }.Where(api => ApiErrors.Logs.Skip(since).Contains(string.Format(api, ServerProcess.Url) + " API Call ERROR")).ToArray();

    /// <summary>
    /// planner logged in and DEMO / V1 chosen on the database, then the API switched on as the
    /// settings do (SetApiProxy with Web.Url, Apis, Web.UseApi) and the plan loaded.
    /// </summary>
    private static GanttModel LoadDemoThroughApi(ApisConfiguration apis, bool load = true)
    {
        var model = PlanDatabase.Connect();
        var login = model.Login("planner", "planner123");
        Assert.True(login.IsSuccess, login.ErrorCode);
        model.SetLoginUser((User)login.ResultObject);
        model.SetActiveScenario(model.GetScenario("DEMO", "V1"));
        model.SetApiProxy(ServerProcess.Url, apis, true);
        if (load) model.Load(new UserConfiguration(), new SystemConfiguration(), null).Wait();
        return model;
    }

    /// <summary>
    /// What a loaded plan holds, one line per activity, resource, holiday, work time and parameter.
    /// </summary>
    private static string[] Plan(GanttModel model) =>
        model.Activities.OrderBy(a => a.MoCode).ThenBy(a => a.OperationCode)
            .Select(a => $"{a.MoCode}/{a.OperationCode} {a.ResourceCode} {a.StartTime:s}-{a.EndTime:s} {a.Quantity} {a.ItemName}"
                         + $" {a.OperationName} {a.DivisionCode} {a.LastOp} {a.IsViolation} after:{a.PrecedingActivities.Count}"
                         + $" bors:{string.Join(",", a.Bors.Select(b => $"{b.ResourceCode}={b.TactTime:0.##}"))}"
                         + $" boms:{string.Join(",", a.Boms.Select(b => $"{b.ItemCode}<{b.CompItemCode}x{b.CompQuantity:0.##}"))}")
            .Concat(model.Resources.Values.OrderBy(r => r.ResourceCode)
                .Select(r => $"{r.ResourceCode} {r.ResourceName} {r.DivisionName} {r.IsVisible} {r.NoAutoPlan} {r.Segment} "
                             + string.Join(",", r.NonWorkingIntervals.Select(b => $"{b.StartTime:s}-{b.EndTime:s}"))))
            .Concat(model.Holidays.Select(h => $"holiday {h.Date:s} {h.HolidayName}"))
            .Concat(model.DailyWorktimes.Select(w => $"{w.PlantCode} {w.PatternName} {w.StartTime}-{w.EndTime} {w.PeriodType}"))
            .Concat(model.Parameters.Values.OrderBy(p => p.ParamCode).Select(p => $"{p.ParamCode}={p.ParamValue} {p.Apply}"))
            .Append($"window {model.ActiveScenario.StartTime:s}-{model.ActiveScenario.EndTime:s}")
            .ToArray();

    [Fact]
    public void The_plan_loaded_through_the_API_holds_what_the_database_load_holds()
    {
        var apis = new ApisConfiguration();
        var errors = ApiErrors.Logs.Count;
        var model = LoadDemoThroughApi(apis);

        Assert.Empty(FailedLists(apis, errors));
        Assert.True(model.Loaded());
        Assert.Equal(Plan(PlanDatabase.LoadDemo()), Plan(model));
        // The parameters came through the API too: their UTC offset puts the plan at local time.
        Assert.Equal(new DateTime(2025, 3, 3, 8, 0, 0), model.Activities.Min(a => a.StartTime));
        Assert.NotEmpty(model.Holidays);
        Assert.Equal(new[] { "A1", "J1", "M1", "M2", "unassigned" }, model.Resources.Keys.OrderBy(k => k));
    }

    [Fact]
    public void A_list_the_API_server_does_not_answer_is_loaded_from_the_database()
    {
        var apis = new ApisConfiguration { Resources = "{0}/api/gantt/no-such-resources" };
        var errors = ApiErrors.Logs.Count;
        var model = LoadDemoThroughApi(apis);

        Assert.Equal(new[] { apis.Resources }, FailedLists(apis, errors));
        Assert.Equal(Plan(PlanDatabase.LoadDemo()), Plan(model));
    }

    [Fact]
    public void Strategy_names_come_once_each_for_the_scenario_module_and_segment()
    {
        PlanDatabase.Scalar("INSERT INTO spc_strategy (MODULE_NAME, SEGMENT, STRATEGY_NAME, PARAM_CODE, PARAM_VALUE, APPLY) VALUES "
                            + "('PS', 'S1', 'API due date first', 'SORT', 'DUE_DATE', 1), ('PS', 'S1', 'API due date first', 'LIMIT', '10', 1), "
                            + "('PS', 'S2', 'API other segment', 'SORT', 'PRIORITY', 1)");
        var database = PlanDatabase.Connect();
        database.SetActiveScenario(database.GetScenario("DEMO", "V1"));

        var apis = new ApisConfiguration();
        var errors = ApiErrors.Logs.Count;

        var names = LoadDemoThroughApi(apis, load: false).LoadStrategyNames();

        Assert.Empty(FailedLists(apis, errors));
        Assert.Single(names, n => n == "API due date first");
        Assert.DoesNotContain("API other segment", names);
        Assert.Equal(database.LoadStrategyNames().OrderBy(n => n), names.OrderBy(n => n));
    }
}
