using System.Reflection;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.reader;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// "Diagnostics": toasts and the status bar, the performance log, the error report, sending
/// the logs and the configured event actions, run from what the window wires.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class DiagnosticsJobTests : IDisposable
{
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

    /// <summary>Answers the modal dialogs the window opens while the action runs, recording their texts.</summary>
    private static List<string> Answering(Action action, params DialogResult[] answers) => Answering(new List<string>(), action, answers);

    private static List<string> Answering(List<string> shown, Action action, params DialogResult[] answers)
    {
        using var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
                shown.Add(string.Join(" ", Descendants(box).Select(c => c.Text)));
                box.DialogResult = answers[Math.Min(shown.Count - 1, answers.Length - 1)];
            }
        };
        timer.Start();
        action();
        return shown;
    }

    /// <summary>Clicks a toast the window shows, as the user clicks its text.</summary>
    private static void ClickToast(string header)
    {
        var toast = Application.OpenForms.Cast<Form>().Last(f => f.Text == header);
        var label = toast.Controls.OfType<Label>().Single();
        typeof(Control).GetMethod("OnClick", Any)!.Invoke(label, new object[] { EventArgs.Empty });
    }

    [Fact]
    public void Performance_reporting_from_the_settings_opens_the_performance_log_and_its_toast_turns_it_off() => Keeping(YamlConfigurationReader.GetConfigFilePath(BaseDir), () =>
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        // The log is a fixed file in the working folder's performance folder.
        var logFile = Path.Combine("performance", $"log.{DateTime.Now:yyyy-MM-dd}.log");
        var existed = File.Exists(logFile);
        try
        {
            // The planner's settings with performance reporting on, confirmed in the settings dialog.
            form.UserConfig.Gantt.PerformanceReporting = true;
            Answering(() => form.settingBtn.PerformClick(), DialogResult.OK);
            Assert.NotNull(form.PerformanceLog);
            Assert.True(File.Exists(logFile));
            Assert.True(form.RibbonStatusBar.ItemLinks[0].Visible);
            Assert.Contains(form.ToastNotificationsManager.Notifications, n => n.ID.ToString() == "PerformanceLogMsg");

            ClickToast(form.TextExtender.GetString("Information"));
            Assert.False(form.UserConfig.Gantt.PerformanceReporting);
            Assert.False(form.RibbonStatusBar.ItemLinks[0].Visible);
        }
        finally
        {
            if (!existed) File.Delete(logFile);
        }
    });

    [Fact]
    public void A_chart_error_asks_to_report_and_sends_the_report_up_to_the_crash_tracker() => Keeping(JsonConfigurationReader.GetSystemConfigFullPath(BaseDir), () =>
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        form.UserConfig.SetErrorConfig(true);
        // The report is zipped in the "file" folder beside the program (CrashReport.MakeZipFile).
        var folder = Path.Combine(BaseDir, "file");
        var zip = Path.Combine(folder, $"error-report-{DateTime.Now:yyyy-MM-dd}.zip");
        if (File.Exists(zip)) File.Delete(zip);

        // The chart behind the view raises its error event as the vendor chart does.
        var vcGantt = typeof(SyncPlanLite.view.control.gantt.BaseGantt).GetField("vcGantt", Any)!.GetValue(form.MainGantt);
        var error = new NETRONIC.XGantt.VcErrorOccuringEventArgs();
        var shown = Answering(() => form.MainGantt.GetType().GetMethod("OnErrorOccuring", Any)!.Invoke(form.MainGantt, new[] { vcGantt, error }), DialogResult.Yes);

        Assert.Single(shown);
        Assert.Contains(form.TextExtender.GetString("ErrorReportingQuestion").Trim(), shown[0]);
        try
        {
            // The report is zipped for the crash tracker; the tracker's calls fail here, and Jira logs
            // those failures itself (its addresses are fixed in util/crash/jira.cs).
            Assert.True(File.Exists(zip));
            using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
                Assert.Equal(new[] { "LauncherConfiguration.json", $"SmartGantt-{DateTime.Now:yyyy-MM-dd}.log", "SystemConfiguration.json", "config.yml", "userPreference.txt" },
                    archive.Entries.Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal));
            // The files staged for it are gone: the folder holds the zip alone.
            Assert.Equal(new[] { zip }, Directory.GetFiles(folder));
        }
        finally
        {
            if (File.Exists(zip)) File.Delete(zip);
        }
    });

    [Fact]
    public void Send_logs_asks_and_uploads_the_log_to_the_log_server()
    {
        using var server = new servers.ServerProcess();
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        form.SystemConfig.LogServerUrl = servers.ServerProcess.Url;

        // Without the planner's consent to error tracking the button only says so.
        var shown = Answering(() => form.logSendBtn.PerformClick(), DialogResult.OK);
        Assert.Single(shown);

        form.UserConfig.SetErrorConfig(true);
        shown = Answering(() => form.logSendBtn.PerformClick(), DialogResult.OK);
        Assert.Equal(2, shown.Count);
        Assert.Contains("로그 전송이 완료되었습니다.", shown[1]);
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(server.DataFolder, "logs", "DEMO"), "SmartGantt-*.log", SearchOption.AllDirectories));
    }

    /// <summary>The window on the test database, shown with editing on, planner logged in, DEMO / V1 loaded.</summary>
    private static (MainForm Main, Window.Loop Loop, SmartGanttForm Form) EditingOnTestDatabase()
    {
        var (main, loop) = Window.Start();
        var form = main.SmartGantt;
        // Shown, the window runs its start again (OnLoad): it connects to the test database and opens
        // the log-in, here cancelled.
        Window.Show(main);
        main.Size = new Size(1600, 1000);
        var shown = new List<string>();
        Answering(shown, () => Until(loop, () => shown.Count > 0), DialogResult.Cancel);
        LogInOnTestDatabase(form);
        Assert.True(loop.Run(form.SearchGanttAsync(false)));
        Application.DoEvents();
        form.EditModeBtn.Checked = true;
        return (main, loop, form);
    }

    [Fact]
    public void A_drag_runs_the_configured_message_and_SQL_actions_and_a_cancelled_message_keeps_the_bar()
    {
        var (main, loop, form) = EditingOnTestDatabase();
        using var _ = main;
        var (activity, rect, canvas) = Window.BarInView(form, a => !a.IsFixed && !a.ReadOnly);
        var before = activity.StartTime;
        var description = $"SELECT DESCRIPTION FROM spp_operation_schedule WHERE MO_CODE = '{activity.MoCode}' LIMIT 1";
        Assert.Equal(DBNull.Value, PlanDatabase.Scalar(description));
        form.SystemConfig.EventActions.NodeModifyActions = new[]
        {
            new EventAction { Type = EventAction.ShowMessage, ShowMessageArg = new ShowMessageArg { Message = "Move {MoCode}?", Buttons = "OKCancel" } },
            new EventAction { Type = EventAction.ExecuteSql, ExecuteSqlArg = new ExecuteSqlArg { Sql = "UPDATE spp_operation_schedule SET DESCRIPTION = 'moved' WHERE MO_CODE = {MoCode}" } },
        };
        try
        {
            // Cancelled at the message: the bar stays and the SQL does not run.
            var shown = Answering(() => Window.Drag(canvas, rect, 120), DialogResult.Cancel);
            Assert.Contains($"Move {activity.MoCode}?", Assert.Single(shown));
            Assert.Equal(before, form.Model.GetActivityById(activity.Id).StartTime);
            Assert.Equal(DBNull.Value, PlanDatabase.Scalar(description));

            // Confirmed: the SQL runs and the bar moves.
            shown = Answering(() => Window.Drag(canvas, rect, 120), DialogResult.OK);
            Assert.Single(shown);
            Assert.Equal("moved", PlanDatabase.Scalar(description));
            Assert.True(form.Model.GetActivityById(activity.Id).StartTime > before);
        }
        finally
        {
            PlanDatabase.Scalar($"UPDATE spp_operation_schedule SET DESCRIPTION = NULL WHERE MO_CODE = '{activity.MoCode}'");
        }
    }

    [Fact]
    public void The_first_start_asks_for_the_error_report_consent_once_and_deletes_logs_older_than_a_week() => Keeping(YamlConfigurationReader.GetConfigFilePath(BaseDir), () =>
    {
        File.Copy(YamlConfigurationReader.GetConfigDistFilePath(BaseDir), YamlConfigurationReader.GetConfigFilePath(BaseDir), true);
        var logs = Directory.CreateDirectory("logs").FullName;
        var old = Path.Combine(logs, "SmartGantt-old.log");
        var recent = Path.Combine(logs, "SmartGantt-recent.log");
        File.WriteAllText(old, "");
        File.SetLastWriteTime(old, DateTime.Today.AddDays(-8));
        File.WriteAllText(recent, "");
        // The errors the program logs while it starts (the hybrid view's browser has no runtime here).
        var errors = new NLog.Targets.MemoryTarget("start-errors") { Layout = "${logger} ${message}" };
        var config = NLog.LogManager.Configuration;
        config.AddRule(NLog.LogLevel.Error, NLog.LogLevel.Fatal, errors);
        NLog.LogManager.Configuration = config;
        try
        {
            MainForm main = null!;
            Assert.Single(Answering(() => main = Window.Start(consentAnswered: false).Main, DialogResult.OK));
            Assert.True(main.SmartGantt.IsLogCollectEnabled);
            Assert.DoesNotContain(errors.Logs, l => l.Contains("Object reference"));
            main.Dispose();
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));

            // The answer is kept in the user settings: the next start asks nothing.
            Assert.Empty(Answering(() => main = Window.Start(consentAnswered: false).Main, DialogResult.OK));
            main.Dispose();
        }
        finally
        {
            File.Delete(recent);
            config.RemoveTarget(errors.Name);
            NLog.LogManager.Configuration = config;
        }
    });
}
