/*
 * Drives the shell window through its ribbon jobs as a user would, by clicking buttons, toggling
 * checks and calling the key handler, then checks the form's model, chart, undo history and the
 * database. Each test starts its own window and disposes it at the end. Some windows run on the
 * demo plan. Others come from StartOnTestDatabase, which logs in on the shared test database with
 * DEMO / V1 loaded. Loading, saving and auto-save finish later than the click, so the returned
 * loop is pumped until a condition holds. Being in one xUnit collection, these tests never run in
 * parallel with others that share the database.
 */
using System.Reflection;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using SyncPlanLite;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The shell's jobs from the ribbon: log-out and log-in, reload, the latest scenario, save (button
/// and Ctrl+S), auto-save and its recovery at log-in, monitoring mode.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ShellJobTests
{
    /// <summary>
    /// Makes edits and opens two panels, then checks that a log-out resets all of it. It then logs
    /// in again and checks that view settings set while logged out are applied.
    /// </summary>
    [Fact]
    public void Log_out_clears_the_plan_and_logging_in_again_through_the_dialog_opens_the_ribbon()
    {
        var (main, loop) = Window.StartWithDemo();
        // Disposing the host window through using runs even when an assertion fails.
        using var _ = main;
        var form = main.SmartGantt;
        // Two edits, the second undone: the first's undo and the second's redo are on the history.
        form.EditModeBtn.Checked = true;
        form.SyncGanttView.SelectNodes(new[] { "1" });
        form.fixedBtn.PerformClick();
        form.SyncGanttView.SelectNodes(new[] { "2" });
        form.fixedBtn.PerformClick();
        form.undoBtn.PerformClick();
        Assert.True(form.undoBtn.Enabled && form.redoBtn.Enabled);
        // The two panels are opened only so that the log-out can be seen to close them.
        form.SCurveChartBtn.Checked = true;
        form.ResourceUsageGridBtn.Checked = true;

        // One click must close both panels, end the log-in, empty the activities and the chart,
        // clear the history and disable its buttons, and swap the log-in and log-out buttons.
        form.LogoutBtn.PerformClick();
        Assert.False(form.SCurveChartBtn.Checked || form.ResourceUsageGridBtn.Checked);
        Assert.False(form.Model.LoggedIn());
        Assert.Empty(form.Model.Activities);
        Assert.False(form.SyncGanttView.ExistNode("1"));
        Assert.False(form.UndoHistory.CanUndo || form.UndoHistory.CanRedo);
        Assert.False(form.undoBtn.Enabled || form.redoBtn.Enabled);
        Assert.True(form.LoginBtn.Visible);
        Assert.False(form.LogoutBtn.Visible);

        // What the dialog's OK runs, then what the window does after an OK: it applies the user's view settings.
        form.UserConfig.Gantt.HideNonWorking = true;
        form.UserConfig.IgnoreTaskRelation = "True";
        using (var login = new Window.Typed(form, form.TextExtender))
        {
            Assert.True(login.Type("planner", "planner123"));
            Assert.True(form.LoginModule.ApplyLoginSuccess(login.LoginUser, login.Locale, false));
        }
        Assert.Equal("planner", form.Model.LoginUser.LoginId);
        // HideNonWorking has travelled from the user configuration to the chart's display
        // settings.
        Assert.True(form.GanttDisplay.HideNonWorking);
        Assert.True(form.ignoreTaskRelationToggleSwitchItem.Checked);
        Assert.True(form.LogoutBtn.Visible);
        Assert.False(form.LoginBtn.Visible);
    }

    /// <summary>
    /// Covers the log-in button when auto log-in is on and a credential is saved. It logs in
    /// without a dialog and loads DEMO / V1 back onto the chart.
    /// </summary>
    [Fact]
    public void The_login_button_logs_in_again_with_the_saved_log_in_and_reloads_the_scenario()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        form.LogoutBtn.PerformClick();
        Assert.False(form.Model.LoggedIn());

        // The button's path that opens no dialog: the saved log-in, with auto log-in switched on.
        form.SystemConfig.Login.AutoLoginEnabled = true;
        form.CredentialStore.Save("planner", "planner123");
        // The credential is cleared in finally so that it never stays in the store for the tests
        // after this one, even if the wait times out.
        try
        {
            form.LoginBtn.PerformClick();
            // The click returns before loading ends. Both conditions are needed, because loading
            // can be over with no activities yet back.
            Until(loop, () => !form.Model.LoadingData && form.Model.Activities.Count > 0);
        }
        finally
        {
            form.CredentialStore.Clear();
        }

        Assert.Equal("planner", form.Model.LoginUser.LoginId);
        Assert.True(form.LogoutBtn.Visible);
        Assert.Equal(("DEMO", "V1"), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));
        // Only assigned activities are compared, each with the resource row the chart reports for
        // its task id.
        foreach (var activity in form.Model.Activities.Where(a => !a.IsUnassigned()))
            Assert.Equal(activity.ResourceCode, form.SyncGanttView.GetTaskResourceCode(activity.Id.ToString()));
    }

    [Fact]
    public void Search_reloads_the_current_scenario_onto_the_chart()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        var count = form.Model.Activities.Count;

        // The search button is looked up by its Name among all ribbon items. Single throws if
        // there is none or more than one.
        form.Ribbon.Items.Cast<DevExpress.XtraBars.BarItem>().Single(i => i.Name == "searchBtn").PerformClick();
        // The activity count alone is already right before the reload starts, since it was taken
        // from the loaded plan. The wait also needs loading to be over and the first assigned
        // activity to have a resource row on the chart.
        Until(loop, () => !form.Model.LoadingData && form.Model.Activities.Count == count && form.SyncGanttView.GetTaskResourceCode(form.Model.Activities.First(a => !a.IsUnassigned()).Id.ToString()) != null);

        Assert.Equal(("DEMO", "V1"), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));
        foreach (var activity in form.Model.Activities.Where(a => !a.IsUnassigned()))
            Assert.Equal(activity.ResourceCode, form.SyncGanttView.GetTaskResourceCode(activity.Id.ToString()));
    }

    /// <summary>The window started as the program starts it, on the test database, planner logged in, DEMO / V1 loaded.</summary>
    private static (MainForm Main, Window.Loop Loop) StartOnTestDatabase()
    {
        var (main, loop) = Window.Start();
        var form = main.SmartGantt;
        LogInOnTestDatabase(form);
        // Run pumps the loop until SearchGanttAsync(false) completes and must return true.
        Assert.True(loop.Run(form.SearchGanttAsync(false)));
        return (main, loop);
    }

    /// <summary>
    /// Moves an order's only activity to a resource and start for a number of minutes. It passes
    /// the start twice, then the start plus the minutes twice, then the activity's own fixed flag,
    /// description, current resource and current start. With 13:00 and 100 minutes, both ends are
    /// 14:40.
    /// </summary>
    private static SyncPlanLite.entity.Activity Move(SmartGanttForm form, string moCode, string resourceCode, DateTime start, int minutes)
    {
        // Single throws unless the order has exactly one activity.
        var activity = form.Model.Activities.Single(a => a.MoCode == moCode);
        activity.UpdateByValues(form.Session, false, form.Model.GetResource(resourceCode), start, start, start.AddMinutes(minutes), start.AddMinutes(minutes),
            activity.IsFixed, activity.MfgOrderData.GetDescription(), activity.ResourceCode, activity.StartTime);
        // What an edit of the chart does after it changes the plan.
        form.SetModifyMode(true);
        return activity;
    }

    /// <summary>
    /// Saves a move with the Save button and then saves the move back with Ctrl+S, reading the
    /// stored row after each save.
    /// </summary>
    [Fact]
    public void Save_from_the_button_and_from_Ctrl_S_writes_the_plan_to_the_database()
    {
        var (main, loop) = StartOnTestDatabase();
        using var _ = main;
        var form = main.SmartGantt;
        var activity = form.Model.Activities.Single(a => a.MoCode == "MO-003");
        // Resource, start and length are kept so the activity can be moved back. Casting to int
        // drops any seconds of the length.
        var (oldResource, oldStart, minutes) = (activity.ResourceCode, activity.StartTime, (int)(activity.EndTime - activity.StartTime).TotalMinutes);
        // The stored start is kept as read, so the final check compares raw stored values without
        // any time zone conversion.
        var storedStart = PlanDatabase.Scalar("SELECT START_TIME FROM spp_operation_schedule WHERE ID = 105");

        // 13:00 local on M2 is stored as 04:00 UTC.
        Move(form, "MO-003", "M2", new DateTime(2025, 3, 3, 13, 0, 0), 100);
        // SetModifyMode in Move has to be what enabled Save.
        Assert.True(form.SaveBtn.Enabled);
        form.SaveBtn.PerformClick();
        // The save runs in the background, so DoSaving is polled until it drops.
        Until(loop, () => !form.DoSaving);
        Assert.False(form.Model.Dirty);
        Assert.Equal(new DateTime(2025, 3, 3, 4, 0, 0), (DateTime)PlanDatabase.Scalar("SELECT START_TIME FROM spp_operation_schedule WHERE ID = 105"));

        // Put back where it was, saved with Ctrl+S.
        Move(form, "MO-003", oldResource, oldStart, minutes);
        var message = new Message();
        // ProcessCmdKey is protected on Control, so it is found by reflection and called on the
        // form with an empty Message and Ctrl+S, as a key press would reach it.
        var processCmdKey = typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
        processCmdKey.Invoke(form, new object[] { message, Keys.Control | Keys.S });
        Until(loop, () => !form.DoSaving);
        Assert.False(form.Model.Dirty);
        // Start and resource both match what was stored before the test, which leaves row 105 as
        // the other tests expect it.
        Assert.Equal(storedStart, PlanDatabase.Scalar("SELECT START_TIME FROM spp_operation_schedule WHERE ID = 105"));
        Assert.Equal(oldResource, PlanDatabase.Scalar("SELECT RESOURCE_CODE FROM spp_operation_schedule WHERE ID = 105"));
    }

    [Fact]
    public void Open_latest_scenario_loads_the_newest_scenario_onto_the_chart()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        // The model is asked for the newest scenario first, so the test knows what the button has
        // to load.
        var latest = (SyncPlanLite.entity.Scenario)form.Model.GetLatestScenario().ResultObject;
        Assert.NotNull(latest);

        // The data is cleared so the wait for a non-zero activity count can only end once the
        // button has loaded the scenario.
        form.ClearAllData();
        form.Ribbon.Items.Cast<DevExpress.XtraBars.BarItem>().Single(i => i.Name == "openLatestScenarioBtn").PerformClick();
        Until(loop, () => !form.Model.LoadingData && form.Model.Activities.Count > 0);

        Assert.Equal((latest.Name, latest.Version), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));
        foreach (var activity in form.Model.Activities.Where(a => !a.IsUnassigned()))
            Assert.Equal(activity.ResourceCode, form.SyncGanttView.GetTaskResourceCode(activity.Id.ToString()));
    }

    [Fact]
    public void Monitoring_mode_reloads_the_latest_scenario_of_the_shipped_segment_and_stops_when_switched_off()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        // The demo configuration must pick scenarios by segment S1. The DEMO / V1 expected below
        // rests on that.
        Assert.Equal((SmartGanttConfiguration.system.MonitorScenarioCriteria.Segment, "S1"),
            (form.SystemConfig.MonitoringMode.MonitorScenarioCriteria, form.SystemConfig.MonitoringMode.Segment));

        // Checking the button is enough: it switches monitoring on and starts the refresh timer
        // without a click.
        form.MonitoringModeBtn.Checked = true;
        Assert.True(form.MonitoringMode);
        Assert.True(form.MonitorRefreshTimer.Enabled);
        Until(loop, () => !form.Model.LoadingData && form.Model.Activities.Count > 0);
        Assert.Equal(("DEMO", "V1"), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));

        // Unchecking stops the refresh timer as well as the mode.
        form.MonitoringModeBtn.Checked = false;
        Assert.False(form.MonitoringMode);
        Assert.False(form.MonitorRefreshTimer.Enabled);
    }

    [Fact]
    public void Auto_save_writes_the_changed_plan_and_the_next_log_in_recovers_it_onto_the_chart_and_Ctrl_S_saves_its_times()
    {
        // No using on this first window, because it is disposed by hand halfway through. The
        // second window gets the using.
        var (main, loop) = StartOnTestDatabase();
        var form = main.SmartGantt;
        // Any older auto-save file is deleted, so the file waited for below can only come from
        // this test.
        form.DeleteAutoSave();
        var moved = new DateTime(2025, 3, 3, 13, 0, 0);
        var activity = Move(form, "MO-003", "M2", moved, 100);

        // The window's auto-save timer, due now instead of in five minutes.
        ((System.Threading.Timer)typeof(SmartGanttForm).GetField("_autoSaveTimer", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(form)).Change(0, Timeout.Infinite);
        // The file is looked for in the working directory under this fixed name.
        Until(loop, () => File.Exists("SmartGantt.gsv"));
        // The window goes away without a log-out (a log-out deletes the file), as when it fails.
        main.Dispose();

        // The message names the step at which the file was missing.
        Assert.True(File.Exists("SmartGantt.gsv"), "after dispose");
        (main, loop) = Window.Start();
        using var _ = main;
        form = main.SmartGantt;
        Assert.True(File.Exists("SmartGantt.gsv"), "after start");
        // The log-in button: recover (Yes), then the recovery's notice; no search loads over the recovered plan.
        var shown = LoggingIn(form, DialogResult.Yes, DialogResult.OK);
        // Two seconds of pumping give any reload that might follow the recovery time to run, so
        // the checks below would see it.
        loop.Run(Task.Delay(2000).ContinueWith(_ => true));

        Assert.Equal(2, shown.Count);
        Assert.Contains(form.TextExtender.GetString("ApplyRecoverFile"), shown[1]);
        // The recovered plan is not yet in the database, so it stays dirty. The file is gone once
        // it has been applied.
        Assert.True(form.Model.Dirty);
        Assert.False(File.Exists("SmartGantt.gsv"));
        Assert.Equal(("DEMO", "V1"), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));
        var recovered = form.Model.Activities.Single(a => a.Id == activity.Id);
        // The 13:00 start on M2 can only have come from the file, because the database still holds
        // the old row.
        Assert.Equal((moved, "M2"), (recovered.StartTime, recovered.ResourceCode));
        Assert.Equal("M2", form.SyncGanttView.GetTaskResourceCode(recovered.Id.ToString()));
        Assert.True(form.SaveBtn.Enabled);

        // Ctrl+S writes it to the database it was loaded from: 13:00 local is stored as 04:00 UTC.
        try
        {
            Save(form, loop);
            Assert.Equal(new DateTime(2025, 3, 3, 4, 0, 0), (DateTime)PlanDatabase.Scalar("SELECT START_TIME FROM spp_operation_schedule WHERE MO_CODE = 'MO-003'"));
        }
        finally
        {
            MySqlConnector.MySqlConnection.ClearAllPools();
            new PlanDatabase();
        }
    }

    [Fact]
    public void A_reload_shows_the_database_rows_again_in_the_open_custom_ui_grid()
    {
        var (main, loop) = Window.ShownOnTestDatabase();
        using var _ = main;
        var form = main.SmartGantt;
        // Checking the button opens the grid. DoEvents lets the window build it before NameOfM1
        // searches the panel.
        form.customUIBtn.Checked = true;
        Application.DoEvents();
        // Finds the single grid control in the panel, then the one row whose RESOURCE_CODE is M1,
        // and returns that row's RESOURCE_NAME.
        string NameOfM1()
        {
            var view = Descendants(form.customUIGridPanel).OfType<SyncPlanLite.view.control.CustomUIGridControl>().Single().GetGridView();
            return (string)view.GetRowCellValue(Enumerable.Range(0, view.RowCount).Single(h => (string)view.GetRowCellValue(h, "RESOURCE_CODE") == "M1"), "RESOURCE_NAME");
        }
        try
        {
            // The name is changed directly in the database, behind the model, so only a reload can
            // bring it into the grid.
            PlanDatabase.Scalar("UPDATE spp_resource SET RESOURCE_NAME = 'Renamed in the database' WHERE SCENARIO_NAME = 'DEMO' AND RESOURCE_CODE = 'M1'");
            form.searchBtn.PerformClick();
            // The model must hold the new name before the grid is read.
            Until(loop, () => !form.Model.LoadingData && form.Model.Resources.ContainsKey("M1") && form.Model.GetResource("M1").ResourceName == "Renamed in the database");
            // DoEvents lets the grid take the model's new rows before NameOfM1 reads them.
            Application.DoEvents();
            Assert.Equal("Renamed in the database", NameOfM1());
        }
        finally
        {
            new PlanDatabase();
        }
    }
}
