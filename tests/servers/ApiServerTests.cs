/*
 * Runs GanttModel's API calls through its proxy against a local server process that shares the
 * test database. xUnit builds a new instance for every test, so the constructor logs the planner
 * in each time and Dispose logs out and resets the scenario rows. The class fixture starts the
 * server process once for all of them. Results are read back both through the model and with
 * direct SQL, so a call that reports success but stores nothing would show up.
 */
using System.Collections.Generic;
using System.Linq;
using MySqlConnector;
using SmartGanttConfiguration;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.modules.login;
using SyncPlanLite.Tests.data;
using SyncPlanLite.viewmodel;
using Xunit;

namespace SyncPlanLite.Tests.servers;

/// <summary>
/// The API jobs through the program's own classes (GanttModel and its ApiProxy) against the API
/// server stand-in (stubs/Servers) on the test database. Each test logs the planner in through the
/// API as the log-in does, logs out at its end and puts back the rows it changed.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public sealed class ApiServerTests : IClassFixture<ServerProcess>, IDisposable
{
    /// <summary>
    /// Logged in by the constructor. Tests that need the planner as the model's current user still
    /// call SetLoginUser.
    /// </summary>
    private readonly GanttModel model;
    private readonly User planner;

    public ApiServerTests()
    {
        model = Connect();
        var login = model.Login("planner", "planner123");
        // The assert message carries the error code when the log-in fails.
        Assert.True(login.IsSuccess, login.ErrorCode);
        planner = Assert.IsType<User>(login.ResultObject);
    }

    private static GanttModel Connect()
    {
        var connected = new GanttModel();
        // Each call builds a separate model, so the refused log-ins of the theory leave the
        // constructor's session alone.
        connected.SetApiProxy(ServerProcess.Url, new ApisConfiguration(), true);
        return connected;
    }

    [Fact]
    public void An_API_log_in_reaches_the_licence_check_and_is_refused_there()
    {
        // The log-in itself passed (password and SmartGantt permission); the licence route refuses.
        Assert.Equal("Plant planner", planner.Name);
        Assert.False(string.IsNullOrEmpty(planner.ApiToken));
        // Called with the logged-in planner; the refusal carries the 403 status in its detail
        // message.
        var licence = model.GetLicense(planner);
        Assert.False(licence.IsSuccess);
        Assert.Contains("403", licence.DetailErrorMessage);

        // The log-in module reaches the same refusal through a host that supplies only the model.
        // Any other host member it touched would throw.
        Assert.False(new LoginModule(new LicenceCheckHost(model)).ConfirmLicense(planner));
    }

    [Theory]
    [InlineData("blocked", "blocked123", "BlockedUser")]
    [InlineData("planner", "Planner123", "PasswordNotMatch")]
    [InlineData("nobody", "planner123", "UnregisteredId")]
    public void Other_API_log_ins_are_refused_with_their_reason(string loginId, string password, string error)
    {
        var result = Connect().Login(loginId, password);

        Assert.False(result.IsSuccess);
        Assert.Equal(error, result.ErrorCode);
    }

    [Fact]
    public void The_scenario_list_and_versions_come_from_the_database()
    {
        model.SetLoginUser(planner);
        // Full access follows once the logged-in user is set.
        Assert.True(model.FullAccessRight);

        var scenario = Assert.Single(model.LoadScenarios());
        Assert.Equal("DEMO", scenario.Name);
        Assert.Equal("S1", scenario.Segment);
        // The scenario comes back with write access for this user.
        Assert.Equal("write", scenario.AccessRight);
        var version = Assert.Single(model.LoadScenarioVersions("DEMO", "S1"));
        Assert.Equal("V1", version.Version);
        Assert.Equal("First plan", version.VersionDescription);
        Assert.Equal("DONE", version.Status);

        // The latest run of a plan: the plan run histories of the versions.
        var latest = model.LoadLatestRunPlanScenario();
        Assert.True(latest.IsSuccess, latest.ErrorCode);
        // Equals with a name and a version compares the scenario's identity.
        Assert.True(((Scenario)latest.ResultObject).Equals("DEMO", "V1"));
    }

    [Fact]
    public void Publish_and_confirm_change_the_scenario_status()
    {
        model.SetLoginUser(planner);
        model.SetActiveScenario(model.GetScenario("DEMO", "V1"));
        // The flags are nullable, and null counts as not set.
        Assert.False(model.ActiveScenario.IsPublished ?? false);
        Assert.False(model.ActiveScenario.IsFinal ?? false);
        var status = model.GetScenarioStatus();
        Assert.True(status.IsSuccess, status.ErrorCode);
        // The status call succeeds and finds a plan for the active scenario.
        Assert.True(((ProductionPlan)status.ResultObject).IsPlanExist());

        Assert.True(model.ScenarioPublish().IsSuccess);
        Assert.True(model.ScenarioFinal().IsSuccess);

        // Read back through a new GetScenario call; the confirm flag is also read straight from
        // the version table below.
        var stored = model.GetScenario("DEMO", "V1");
        Assert.True(stored.IsPublished);
        Assert.True(stored.IsFinal);
        Assert.Equal(1, Convert.ToInt32(PlanDatabase.Scalar("SELECT IS_FINAL FROM cm_scenario_version WHERE SCENARIO_NAME = 'DEMO' AND VERSION = 'V1'")));
    }

    [Fact]
    public void A_version_copy_copies_the_rows_of_the_version()
    {
        model.SetLoginUser(planner);

        // Copies V1 to a new version V2. Dispose deletes V2 from every versioned table afterwards.
        var copy = model.CopyScenario("DEMO", "V1", "V2", "Copy of V1");

        Assert.True(copy.IsSuccess, copy.ErrorCode);
        Assert.True(((Scenario)copy.ResultObject).Equals("DEMO", "V2"));
        Assert.Equal(new[] { "V1", "V2" }, model.LoadScenarioVersions("DEMO", "S1").Select(v => v.Version));
        // Source and copy must have equal row counts in each of these plan tables.
        foreach (var table in new[] { "spp_operation_schedule", "spp_operation_task", "spp_resource", "spp_mfg_order", "spp_parameter" })
        {
            Assert.Equal(PlanDatabase.Scalar($"SELECT COUNT(*) FROM {table} WHERE SCENARIO_NAME = 'DEMO' AND SCENARIO_VERSION = 'V1'"),
                         PlanDatabase.Scalar($"SELECT COUNT(*) FROM {table} WHERE SCENARIO_NAME = 'DEMO' AND SCENARIO_VERSION = 'V2'"));
        }
        // A second copy to the same version is refused.
        Assert.False(model.CopyScenario("DEMO", "V1", "V2", "Again").IsSuccess);
    }

    [Fact]
    public void A_PSI_creation_makes_the_inventory_trend_of_the_plan()
    {
        model.SetLoginUser(planner);
        model.SetActiveScenario(model.GetScenario("DEMO", "V1"));

        Assert.True(model.CreatePsi().IsSuccess);

        // FG-100: 160 made by the assemblies of MO-001 and MO-002, 160 taken by DM-001.
        Assert.Equal(3L, PlanDatabase.Scalar("SELECT COUNT(*) FROM spp_inventory_trend WHERE SCENARIO_VERSION = 'V1' AND ITEM_CODE = 'FG-100'"));
        // The peak is the 160 made, and the latest row is 0 once the demand has taken it all.
        Assert.Equal(160m, Convert.ToDecimal(PlanDatabase.Scalar("SELECT MAX(QUANTITY) FROM spp_inventory_trend WHERE SCENARIO_VERSION = 'V1' AND ITEM_CODE = 'FG-100'")));
        Assert.Equal(0m, Convert.ToDecimal(PlanDatabase.Scalar("SELECT QUANTITY FROM spp_inventory_trend WHERE SCENARIO_VERSION = 'V1' AND ITEM_CODE = 'FG-100' ORDER BY START_TIME DESC LIMIT 1")));
    }

    [Fact]
    public void The_access_user_list_holds_the_users_logged_in_now()
    {
        // The constructor's log-in is the only session, so the list holds just that user, with an
        // expiry still ahead.
        var present = Assert.Single(model.LoadGanttAccessUserList());
        Assert.Equal("Plant planner", present.UserName);
        Assert.True(present.ExpirationTime > DateTime.Now);

        model.Logout();

        // Logging out removes the session from the list at once.
        Assert.Empty(model.LoadGanttAccessUserList());
    }

    [Fact]
    public void A_batch_run_request_is_recorded_in_the_batch_histories()
    {
        model.SetLoginUser(planner);
        model.SetActiveScenario(model.GetScenario("DEMO", "V1"));
        var before = model.LoadLatestBatchHistory("Nightly plan");
        Assert.True(before.IsSuccess, before.ErrorCode);
        // There is no history yet for this job name.
        Assert.Empty((List<BatchHistory>)before.ResultObject);

        var run = model.RunBatchJob("Nightly plan");

        Assert.True(run.IsSuccess, run.ErrorCode);
        // On success the run answers with a non-empty string.
        Assert.False(string.IsNullOrEmpty((string)run.ResultObject));
        var after = model.LoadLatestBatchHistory("Nightly plan");
        Assert.True(after.IsSuccess, after.DetailErrorMessage);
        var history = Assert.Single((List<BatchHistory>)after.ResultObject);
        // Nothing runs the request here: it is recorded as over, so a next run may be asked.
        Assert.False(history.IsInProgress);
    }

    public void Dispose()
    {
        // Logs out the session the constructor opened.
        model.Logout();
        // Back to the rows of db/data.sql for the other tests of the collection.
        using var connection = new MySqlConnection($"server=127.0.0.1;port=3306;user id=syncplan;password=syncplan;database={PlanDatabase.Database}");
        connection.Open();
        var tables = new List<string>();
        // Finds every table with a SCENARIO_VERSION column except the audit tables. The escaped
        // underscore in the LIKE pattern matches a literal underscore before aud.
        using (var command = new MySqlCommand(
                   "SELECT TABLE_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND COLUMN_NAME = 'SCENARIO_VERSION'"
                   + " AND TABLE_NAME NOT LIKE '%\\_aud'", connection))
        using (var reader = command.ExecuteReader())
        {
            while (reader.Read()) tables.Add(reader.GetString(0));
        }
        // One batch deletes V2 from those tables and from the version list, clears the inventory
        // trend, and resets the publish and confirm flags and update times that the tests above
        // change.
        var sql = string.Join(";", tables.Select(t => $"DELETE FROM `{t}` WHERE SCENARIO_VERSION = 'V2'"))
                  + ";DELETE FROM cm_scenario_version WHERE VERSION = 'V2'"
                  + ";DELETE FROM spp_inventory_trend"
                  + ";UPDATE cm_scenario SET IS_FINAL = 0, IS_PUBLISHED = 0, CONFIRM_TIME = NULL, UPDATED_AT = '2025-02-28 09:00:00'"
                  + ";UPDATE cm_scenario_version SET IS_FINAL = 0, CONFIRM_TIME = NULL, UPDATED_AT = '2025-02-28 09:00:00'";
        using var restore = new MySqlCommand(sql, connection);
        restore.ExecuteNonQuery();
    }

    /// <summary>
    /// The window's side of the log-in as LoginModule.ConfirmLicense uses it: the model. The
    /// check stops before anything else of the window is touched.
    /// </summary>
    private sealed class LicenceCheckHost : ILoginHost
    {
        /// <summary>
        /// Only the model is supplied. ApsLicense and the splash handle are plain settable
        /// properties, and every other member throws NotSupportedException, so a call beyond the
        /// licence check would fail the test.
        /// </summary>
        public LicenceCheckHost(GanttModel model) => Model = model;

        public GanttModel Model { get; }
        public License ApsLicense { get; set; }
        public DevExpress.XtraSplashScreen.IOverlaySplashScreenHandle SplashScreenHandler { get; set; }
        public string BuildDate => throw new NotSupportedException();
        public global::SyncPlanLite.util.crash.CrashReport CrashReport => throw new NotSupportedException();
        public global::SyncPlanLite.util.CredentialStore CredentialStore => throw new NotSupportedException();
        public SmartGanttForm Form => throw new NotSupportedException();
        public Version FormVersion => throw new NotSupportedException();
        public EventHandler LicenseLoad => throw new NotSupportedException();
        public global::SyncPlanLite.util.crash.LogServerPending LogPending => throw new NotSupportedException();
        public global::SyncPlanLite.view.control.ribbon.PermissionBarStaticItem LoginIdLabel => throw new NotSupportedException();
        public SystemConfiguration SystemConfig => throw new NotSupportedException();
        public global::SyncPlanLite.util.ControlTextExtender TextExtender => throw new NotSupportedException();
        public global::SyncPlanLite.ports.ITextService TextService => throw new NotSupportedException();
        public UserConfiguration UserConfig => throw new NotSupportedException();
        public void ClearAllData(bool isLogout = false) => throw new NotSupportedException();
        public void ClearHybridView() => throw new NotSupportedException();
        public void CloseDetailViews() => throw new NotSupportedException();
        public bool ConnectHybridView() => throw new NotSupportedException();
        public void DeleteAutoSave() => throw new NotSupportedException();
        public void InitActivityProperty() => throw new NotSupportedException();
        public void InitResourceProperty() => throw new NotSupportedException();
        public void Logout() => throw new NotSupportedException();
        public void RecoverAutoSave() => throw new NotSupportedException();
        public void SetHybridViewPermission() => throw new NotSupportedException();
        public void SetModifyMode(bool modified) => throw new NotSupportedException();
        public void StartSearch(bool isSelectPlan) => throw new NotSupportedException();
        public void UpdateLocale(string locale) => throw new NotSupportedException();
        public void UpdateRibbon(Permission permission, ControlUseType controlUseType) => throw new NotSupportedException();
    }
}
