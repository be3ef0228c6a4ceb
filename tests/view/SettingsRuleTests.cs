using System.ComponentModel;
using System.Reflection;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.reader;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The rules the settings, access and diagnostics jobs rest on: the error paths of a
/// settings change (a database that does not answer, a system configuration that is not valid,
/// a user settings file that is gone), the rights the log-in gives the ribbon (the no-permission
/// toast, editing for Execute or an administrator), the configured event actions' branches that
/// decide a drag, a font size that is no number, and the refusals of the error report and the log
/// sending. Each runs from what the window wires (keys, ribbon items, dialogs, the chart's drag and
/// error event) on the demo plan, asserts what the code tells and that the plan, the settings
/// files and the database are left as the code leaves them.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class SettingsRuleTests : IDisposable
{
    // Each window loads over many pooled connections; they are closed after each test.
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    private static string UserSettings => YamlConfigurationReader.GetConfigFilePath(BaseDir);

    /// <summary>
    /// Answers every modal box the action opens (the settings dialog first, when given, with its
    /// own work) by the given result, as the planner clicks it; returns the boxes' texts.
    /// </summary>
    private static List<string> Told(DialogResult answer, Action action, Func<Form, bool>? dialog = null)
    {
        var told = new List<string>();
        var seen = new HashSet<Form>();
        InDialog(box =>
        {
            if (!seen.Add(box)) return false;
            if (dialog != null && dialog(box)) return false;
            told.Add(string.Join(" ", Descendants(box).Select(c => c.Text)));
            box.DialogResult = answer;
            return false;
        }, action);
        return told;
    }

    /// <summary>
    /// A system configuration file in the configuration folder, the shipped one with one value
    /// replaced; deleted after the test.
    /// </summary>
    private static void WithLocalConfiguration(string name, string shipped, string replaced, Action test)
    {
        var folder = JsonConfigurationReader.GetPathWithConfigurationDirectory(BaseDir);
        var file = Path.Combine(folder, name + ".json");
        var text = File.ReadAllText(Path.Combine(folder, "SystemConfiguration.json"));
        Assert.Contains(shipped, text);
        File.WriteAllText(file, text.Replace(shipped, replaced));
        try { test(); }
        finally { File.Delete(file); }
    }

    /// <summary>
    /// DM mode (Ctrl+Shift+F10) and its local settings item, with the named file picked in its
    /// dialog; the boxes that follow are answered OK until the condition holds. Returns their texts.
    /// </summary>
    private static List<string> PickingLocalConfiguration(SmartGanttForm form, Window.Loop loop, string name, Func<bool> done)
    {
        Assert.True(Key(form, Keys.Control | Keys.Shift | Keys.F10));
        return Told(DialogResult.OK, () =>
        {
            form.loadLocalConfigButton.PerformClick();
            Until(loop, done);
        }, box =>
        {
            if (box is not DMSelectLocalConfigForm) return false;
            var list = (DevExpress.XtraEditors.ListBoxControl)Descendants(box).Single(c => c.Name == "configListBox");
            list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == name);
            ((IButtonControl)box.AcceptButton).PerformClick();
            return true;
        });
    }

    [Fact]
    public void A_local_configuration_chosen_in_DM_mode_is_kept_when_the_window_closes_and_read_at_the_next_start() => Keeping(UserSettings, () =>
        WithLocalConfiguration("RuleKept", "\"LogServerCompanyCode\": \"DEMO\"", "\"LogServerCompanyCode\": \"KEPT\"", () =>
    {
        // The choice goes into the user settings, which closing the window writes; the next start sets
        // DM mode before it reads the system settings.
        var (main, loop) = ShownOnTestDatabase();
        var form = main.SmartGantt;
        PickingLocalConfiguration(form, loop, "RuleKept", () => !form.Model.LoggedIn());
        Assert.Equal("KEPT", form.SystemConfig.LogServerCompanyCode);
        main.Close();
        Assert.True(main.IsDisposed);

        (main, loop) = Start();
        using var _ = main;
        Assert.True(main.SmartGantt.Model.DM);
        Assert.Equal("RuleKept.json", main.SmartGantt.UserConfig.LocalSystemConfigurationFileName);
        Assert.Equal("KEPT", main.SmartGantt.SystemConfig.LogServerCompanyCode);
    }));

    [Fact]
    public void A_local_configuration_whose_database_does_not_answer_tells_DBConnectionErrorMsg_marks_it_not_connected_and_logs_out() => Keeping(UserSettings, () =>
        WithLocalConfiguration("RuleUnreachableDb", "\"Port\": \"3306\"", "\"Port\": \"1\"", () =>
    {
        // SettingsModule.UpdateSystemConfiguration: the settings are valid, the connection fails in
        // ModifyDbConfig, and the logged-in planner is logged out.
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        var told = PickingLocalConfiguration(form, loop, "RuleUnreachableDb", () => !form.Model.LoggedIn());

        Assert.Contains(form.TextExtender.GetString("DBConnectionErrorMsg"), Assert.Single(told));
        Assert.Equal("1", form.SystemConfig.DB.Port);
        Assert.False(form.SystemConfig.DB.IsConnected());
        Assert.Empty(form.Model.Activities);
        Assert.False(main.IsDisposed);
        Assert.True(form.Enabled);
    }));

    [Fact]
    public void A_local_configuration_without_a_database_or_API_is_not_applied_reports_UnhandledError_and_closes_the_window() => Keeping(UserSettings, () =>
        WithLocalConfiguration("RuleNoDatabase", "\"Server\": \"127.0.0.1\"", "\"Server\": \"\"", () =>
    {
        // SystemConfiguration.IsValid is false: ApplySystemConfiguration refuses, the DM item sends
        // the error report (here not consented: the plain error box) and closes the window.
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        var closed = false;
        form.FormAbnormalClose += (_, _) => closed = true;

        var told = PickingLocalConfiguration(form, loop, "RuleNoDatabase", () => closed);

        var box = Assert.Single(told);
        Assert.Contains(form.TextExtender.GetString("UnhandledError").Trim(), box);
        Assert.DoesNotContain(form.TextExtender.GetString("ErrorReportingQuestion").Trim(), box);
        Assert.True(closed);
        // The window was closed before connecting: the planner is still logged in on the old plan.
        Assert.True(form.Model.LoggedIn());
        Assert.True(main.IsDisposed);
    }));

    [Fact]
    public void Settings_confirmed_with_the_user_settings_file_gone_tell_ExportConfigurationErrorMsg_and_keep_the_change_in_memory_only() => Keeping(UserSettings, () =>
    {
        // ExportUserConfiguration: YamlConfigurationReader.Export throws FileNotFoundException.
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        File.Delete(UserSettings);

        var told = Told(DialogResult.OK, () => form.settingBtn.PerformClick(), box =>
        {
            if (box is not SettingForm) return false;
            Descendants(box).Single(c => c.Name == "breakCalendarTextEdit").Text = "#00FF00";
            ((IButtonControl)box.AcceptButton).PerformClick();
            return true;
        });

        Assert.Contains(form.TextExtender.GetString("ExportConfigurationErrorMsg"), Assert.Single(told));
        Assert.Contains(UserSettings, told[0]);
        Assert.Equal("#00FF00", form.UserConfig.Gantt.BreakCalendar);
        Assert.False(File.Exists(UserSettings));
    });

    [Theory]
    // No SmartGantt right at the log-in: the toast; an administrator may still edit.
    [InlineData(Permission.None, true, true, true)]
    // Write and not an administrator: editing is off, the status bar says why.
    [InlineData(Permission.Write, false, false, false)]
    // Execute edits whoever the user is.
    [InlineData(Permission.Execute, false, false, true)]
    public void The_log_in_sets_editing_and_the_no_permission_toast_from_the_role_and_admin_flag(Permission right, bool admin, bool toast, bool editable)
    {
        // SmartGanttForm.UpdateRibbon after LoginModule.ApplyLoginSuccess; the settings dialog's
        // system configuration button follows the admin flag (SettingForm.InitializeForm).
        var (main, loop) = Window.Start();
        using var _ = main;
        var form = main.SmartGantt;
        using (var login = new Window.Typed(form, form.TextExtender))
        {
            Assert.True(login.Type("planner", "planner123"));
            login.LoginUser.RolePermission.SmartGantt = right;
            login.LoginUser.IsAdmin = admin;
            Assert.True(form.LoginModule.ApplyLoginSuccess(login.LoginUser, login.Locale, false));
        }

        Assert.Equal(toast, Toasted(form, "NoSmartGanttPermission"));
        Assert.Equal(editable, form.IsEditable);
        Assert.Equal(!editable, form.EditModeStatusLabel.Visible);
        if (!editable) Assert.Equal(form.TextExtender.GetString("NotEditableMsg"), form.EditModeStatusLabel.Caption);

        bool? systemButton = null;
        InDialog(box =>
        {
            systemButton = Descendants(box).Single(c => c.Name == "ganttSystemSettingSimpleButton").Enabled;
            ((IButtonControl)box.CancelButton).PerformClick();
            return true;
        }, () => form.settingBtn.PerformClick());
        Assert.Equal(admin, systemButton);
    }

    [Theory]
    // A type the code does not know is skipped: no word, and the bar moves.
    [InlineData("RunScript", "", null, true)]
    // A statement the database refuses: its failure message, and the drag is refused.
    [InlineData("ExecuteSql", "UPDATE rule_no_such_table SET X = 1 WHERE MO_CODE = {MoCode}", "Not saved", false)]
    // A statement that runs (a read: the demo database stays as it is): its success message, and the bar moves.
    [InlineData("ExecuteSql", "SELECT MO_CODE FROM spp_operation_schedule WHERE MO_CODE = {MoCode}", "Saved", true)]
    public void A_drag_runs_the_configured_action_and_its_type_and_SQL_result_decide_the_message_and_the_move(string type, string sql, string? message, bool moves)
    {
        // SmartGanttForm.ExecuteEventActions / ExecuteEventActionSql, from the SyncGantt view's drag.
        var (main, form) = Editing();
        using var _ = main;
        var (activity, rect, canvas) = Window.BarInView(form, a => !a.IsFixed && !a.ReadOnly);
        var before = activity.StartTime;
        var plan = Plan(form);
        form.SystemConfig.EventActions.NodeModifyActions = new[]
        {
            new EventAction { Type = type, ExecuteSqlArg = new ExecuteSqlArg
            {
                Sql = sql, DisplayMessage = true, SuccessMessage = "Saved {MoCode}", FailureMessage = "Not saved {MoCode}",
            } },
        };

        var told = Told(DialogResult.OK, () => Window.Drag(canvas, rect, 120));

        if (message == null) Assert.Empty(told);
        else Assert.Contains($"{message} {activity.MoCode}", Assert.Single(told));
        if (moves) Assert.True(form.Model.GetActivityById(activity.Id).StartTime > before);
        else Assert.Equal(plan, Plan(form));
    }

    [Fact]
    public void A_font_size_that_is_no_number_keeps_the_windows_font_size_for_the_table_and_the_user_font()
    {
        // SettingsModule.SetNewFont: float.TryParse fails.
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        var tableFontSize = typeof(SyncPlanLite.view.control.gantt.sync.SyncGanttView).GetField("_tableFontSize", Any)!;
        form.fontSizeBarEditItem.EditValue = 14f;

        form.fontSizeBarEditItem.EditValue = "large";

        using var expected = new Font(form.fontBarEditItem.EditValue.ToString(), form.Font.Size, form.Font.Style);
        Assert.NotEqual(14f, form.Font.Size);
        Assert.Equal(TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(expected), form.UserConfig.UserFont);
        Assert.Equal(form.Font.Size, (float)tableFontSize.GetValue(form.SyncGanttView));
    }

    [Theory]
    // Error reporting not consented: the plain error box, no question.
    [InlineData(false, DialogResult.OK)]
    // Consented, but the planner answers No to the question.
    [InlineData(true, DialogResult.No)]
    public void A_chart_error_without_consent_or_answered_No_sends_no_report_and_leaves_the_system_settings_file(bool consented, DialogResult answer)
        => Keeping(JsonConfigurationReader.GetSystemConfigFullPath(BaseDir), () =>
    {
        // SmartGanttForm.SendErrorReport: IsErrorReporting false, or ShowErrorReportMessageBox not Yes.
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        if (consented) form.UserConfig.SetErrorConfig(true);
        var systemFile = JsonConfigurationReader.GetSystemConfigFullPath(BaseDir);
        var systemSettings = File.ReadAllText(systemFile);
        var zip = Path.Combine(BaseDir, "file", $"error-report-{DateTime.Now:yyyy-MM-dd}.zip");
        if (File.Exists(zip)) File.Delete(zip);

        // The chart behind the view raises its error event as the vendor chart does.
        var vcGantt = typeof(SyncPlanLite.view.control.gantt.BaseGantt).GetField("vcGantt", Any)!.GetValue(form.MainGantt);
        var told = Told(answer, () => form.MainGantt.GetType().GetMethod("OnErrorOccuring", Any)!
            .Invoke(form.MainGantt, new[] { vcGantt, new NETRONIC.XGantt.VcErrorOccuringEventArgs() }));

        var box = Assert.Single(told);
        Assert.Contains(form.TextExtender.GetString("UnhandledError").Trim(), box);
        Assert.Equal(consented, box.Contains(form.TextExtender.GetString("ErrorReportingQuestion").Trim()));
        Assert.False(File.Exists(zip));
        Assert.Equal(systemSettings, File.ReadAllText(systemFile));
        Assert.False(Toasted(form, "ErrorReportingCompleted"));
    });

    [Fact]
    public void Send_logs_to_a_log_server_that_does_not_answer_says_it_failed_and_queues_the_log_for_the_next_start()
    {
        // DiagnosticsModule.SendLogToServer: the upload fails, LogPending.SnapshotAndEnqueue.
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        form.UserConfig.SetErrorConfig(true);
        form.SystemConfig.LogServerUrl = "http://127.0.0.1:1";
        var queued = form.LogPending.ReadPending().Select(p => p.Path).ToList();

        var told = Told(DialogResult.OK, () => form.logSendBtn.PerformClick());

        Assert.Equal(2, told.Count);
        Assert.Contains("로그 전송에 실패했습니다.", told[1]);
        var added = form.LogPending.ReadPending().Where(p => !queued.Contains(p.Path)).ToList();
        try
        {
            var entry = Assert.Single(added);
            Assert.Equal("planner", entry.UserId);
            Assert.True(File.Exists(entry.Path));
        }
        finally
        {
            form.LogPending.RemoveSent(added.Select(p => p.Path));
        }
    }
}
