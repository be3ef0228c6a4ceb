using System.IO;
using MySqlConnector;
using SmartGanttConfiguration;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.ports;
using SyncPlanLite.viewmodel;
using Xunit;

// Mono's WinForms and libgdiplus (pango) are not safe for controls made on two threads at once: a
// control test beside a window test crashed the test host, so the test classes run one at a time
// (on xUnit's one worker thread, which gives each test the thread's own synchronization context back).
[assembly: CollectionBehavior(MaxParallelThreads = 1)]

namespace SyncPlanLite.Tests.data;

/// <summary>
/// The test database syncplan_test on this machine's MariaDB, rebuilt once per test run from the
/// db/ scripts the program ships (run-tests.sh lets the user syncplan create it).
/// </summary>
public sealed class PlanDatabase
{
    /// <summary>syncplan_test, or the database SYNCPLAN_TEST_DB names (for test runs side by side).</summary>
    public static readonly string Database = Environment.GetEnvironmentVariable("SYNCPLAN_TEST_DB") ?? "syncplan_test";

    public PlanDatabase()
    {
        var db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db");
        var script = $"DROP DATABASE IF EXISTS `{Database}`; CREATE DATABASE `{Database}` CHARACTER SET utf8mb4; USE `{Database}`;\n"
                     + File.ReadAllText(Path.Combine(db, "schema.sql")) + "\n"
                     + File.ReadAllText(Path.Combine(db, "data.sql"));
        using var connection = new MySqlConnection("server=127.0.0.1;port=3306;user id=syncplan;password=syncplan");
        connection.Open();
        using var command = new MySqlCommand(script, connection);
        command.ExecuteNonQuery();
    }

    public static DBConfiguration Settings() => new()
    {
        DbName = "mysql",
        Server = "127.0.0.1",
        Port = "3306",
        Database = Database,
        UserId = "syncplan",
        Password = "syncplan",
    };

    /// <summary>
    /// A model connected to the test database, as the program connects it.
    /// </summary>
    public static GanttModel Connect()
    {
        var model = new GanttModel();
        Assert.True(model.SetDatabaseConnection(Settings()).Result);
        return model;
    }

    /// <summary>
    /// Logs planner in and loads scenario DEMO / V1, as login and scenario search do.
    /// </summary>
    public static GanttModel LoadDemo(SystemConfiguration config = null)
    {
        var model = Connect();
        var login = model.Login("planner", "planner123");
        Assert.True(login.IsSuccess, login.ErrorCode);
        model.SetLoginUser((User)login.ResultObject);
        model.SetActiveScenario(model.GetScenario("DEMO", "V1"));
        model.Load(new UserConfiguration(), config ?? new SystemConfiguration(), null).Wait();
        return model;
    }

    /// <summary>
    /// Reads one value from the test database.
    /// </summary>
    public static object Scalar(string sql)
    {
        using var connection = new MySqlConnection($"server=127.0.0.1;port=3306;user id=syncplan;password=syncplan;database={Database}");
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        return command.ExecuteScalar();
    }
}

[CollectionDefinition(Name)]
public sealed class PlanDatabaseCollection : ICollectionFixture<PlanDatabase>
{
    public const string Name = "plan database";
}

/// <summary>
/// The session of the planner's window, as the activity edits see it: the model, the settings and
/// the edit switches.
/// </summary>
public sealed class PlanSession : IPlanSession
{
    public PlanSession(GanttModel model) => Model = model;

    public GanttModel Model { get; }
    public SystemConfiguration SystemConfig { get; } = new();
    public UserConfiguration UserConfig { get; } = new();
    public INotificationService Notifications => null;
    public IDialogService Dialogs { get; set; }
    public bool IsEditable { get; set; } = true;
    public bool MonitoringMode => false;
    public bool AutoFixedOnEdit => false;
    public bool AutoFixedOnFixStartTime => false;
    public bool ActivityFixedEndTime => false;
    public bool Modified { get; private set; }
    public void SetModified(bool modified) => Modified = modified;
}
