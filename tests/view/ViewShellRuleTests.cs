using System.Reflection;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.Tests.servers;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The rules the view and shell jobs rest on: the limits and refusals of zoom, the view
/// history and find by code, the branches of highlight, ignore relations and batch select
/// (SmartGanttForm's view partials, GanttNavigationModule, GanttViewModule, GanttDisplayViewModel,
/// GanttCommandModule), and the shell's paths that stop or drop something (ScenarioModule's reload
/// and chooser, the latest scenario, log-out, auto-save recovery, monitoring mode). Each runs from
/// the ribbon item, key or log-in step the window wires, on the demo plan (nothing written to the
/// database), and asserts what the code tells and what it leaves.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ViewShellRuleTests : IDisposable, IClassFixture<ServerProcess>
{
    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    private const string AutoSaveFile = "SmartGantt.gsv";

    // A log-in asks to recover an auto-save file left behind: none is left before or after a test.
    public ViewShellRuleTests() => File.Delete(AutoSaveFile);

    // Each window loads over many pooled connections; they are closed after each test.
    public void Dispose()
    {
        MySqlConnector.MySqlConnection.ClearAllPools();
        File.Delete(AutoSaveFile);
    }

    private static DateTime Left(SmartGanttForm form) => form.SyncGanttView.GetCurrentViewDates().Item1;

    private static void Select(SmartGanttForm form, params long[] ids)
    {
        form.SyncGanttView.SelectNodes(ids.Select(id => id.ToString()).ToArray());
        Application.DoEvents();
    }

    private static string[] Selected(SmartGanttForm form) => form.SyncGanttView.GetSelectNodeIds().OrderBy(id => id).ToArray();

    /// <summary>Fixes demo activity 1 from the ribbon with editing on: a change of the plan, not saved.</summary>
    private static Activity ChangePlan(SmartGanttForm form)
    {
        form.EditModeBtn.Checked = true;
        Select(form, 1);
        form.fixedBtn.PerformClick();
        var activity = form.Model.GetActivityById(1L);
        Assert.True(activity.IsFixed);
        Assert.True(form.Model.Dirty);
        return activity;
    }

    [Fact]
    public void Zoom_stops_at_the_charts_limits_zoom_in_keeps_the_factor_asked_for_and_zoom_out_the_factor_applied()
    {
        // ZoomInBtn_ItemClick stores the requested factor, ZoomOutBtn_ItemClick the one the chart
        // took; the chart keeps its factor between 20 and 400.
        var (main, _) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;

        form.SyncGanttView.SetZoomFactor(395);
        form.zoomInBtn.PerformClick();
        Assert.Equal(400, form.SyncGanttView.ZoomFactor);
        Assert.Equal(405, form.UserConfig.Gantt.ZoomFactor);

        form.SyncGanttView.SetZoomFactor(25);
        form.zoomOutBtn.PerformClick();
        Assert.Equal(20, form.SyncGanttView.ZoomFactor);
        Assert.Equal(20, form.UserConfig.Gantt.ZoomFactor);
    }

    [Fact]
    public void View_history_stays_at_its_ends_zoom_drops_it_and_a_picked_date_outside_the_bars_is_refused_with_UnableMove()
    {
        var (main, _) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        form.zoomInBtn.PerformClick();
        // The view moves only to dates inside its bars: the history starts on one.
        form.SyncGanttView.MoveDate(new DateTime(2025, 3, 3, 9, 0, 0));
        var start = Left(form);

        // A loaded plan starts with no history: both ends.
        Key(form, Keys.Alt | Keys.Left);
        Key(form, Keys.Alt | Keys.Right);
        Assert.Equal(start, Left(form));

        var picked = new DateTime(2025, 3, 3, 10, 0, 0);
        form.MoveDatePickerValue = picked;
        form.moveBtn.PerformClick();
        Assert.Equal(picked, Left(form));
        Key(form, Keys.Alt | Keys.Left);
        Key(form, Keys.Alt | Keys.Left);
        Assert.Equal(start, Left(form));
        Key(form, Keys.Alt | Keys.Right);
        Key(form, Keys.Alt | Keys.Right);
        Assert.Equal(picked, Left(form));

        // A zoom moves the content: the history is dropped.
        Key(form, Keys.Alt | Keys.Left);
        form.zoomInBtn.PerformClick();
        var zoomed = Left(form);
        Key(form, Keys.Alt | Keys.Right);
        Key(form, Keys.Alt | Keys.Left);
        Assert.Equal(zoomed, Left(form));

        // The picker allows the scenario's next day, but the view moves only to dates inside its bars.
        form.MoveDatePickerValue = new DateTime(2025, 3, 4, 9, 0, 0);
        var told = Told(() => form.moveBtn.PerformClick());
        Assert.NotNull(told);
        Assert.Contains(form.TextExtender.GetString("UnableMove"), told);
        Assert.Equal(zoomed, Left(form));
    }

    [Fact]
    public void Find_by_code_warns_when_nothing_matches_and_steps_through_several_matches_in_resource_order_then_wraps()
    {
        // GanttNavigationModule.MoveWork: a resource search hits every activity on a matched
        // resource, ordered by the resources' display order and then by start.
        var (main, _) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        Select(form, 2);

        form.moveWorkCombo.EditValue = "ResourceCode";
        form.moveWorkTextBox.EditValue = "ZZ";
        var told = Told(() => form.moveWorkBtn.PerformClick());
        Assert.NotNull(told);
        Assert.Contains("존재하지 않습니다.", told);
        Assert.Equal(new[] { "2" }, Selected(form));

        // "m" matches M1 (display order 1: activities 1 then 3) and M2 (order 2: activity 5), not A1.
        form.moveWorkTextBox.EditValue = "m";
        var found = new List<string>();
        for (var i = 0; i < 4; i++)
        {
            form.moveWorkBtn.PerformClick();
            found.Add(Assert.Single(form.SyncGanttView.GetSelectNodeIds()));
        }
        Assert.Equal(new[] { "1", "3", "5", "1" }, found);
    }

    /// <summary>The ids of the bars the chart greys out.</summary>
    private static string[] Greyed(SmartGanttForm form)
    {
        var view = form.SyncGanttView;
        var chart = (SyncGantt.Controls.GanttChartControl)view.GetType().GetField("_gantt", Any)!.GetValue(view);
        var toId = view.GetType().GetMethod("ToActivityIdString", Any)!;
        return chart.GetTasks().Where(t => t.BarColor == SkiaSharp.SKColors.LightGray)
            .Select(t => (string)toId.Invoke(view, new object[] { t.Id })).OrderBy(id => id).ToArray();
    }

    [Fact]
    public void Highlight_with_nothing_selected_greys_nothing_a_new_colour_map_highlights_by_it_and_switching_off_puts_the_map_back()
    {
        // GanttDisplayViewModel: OnHighlightChanged (no selection; off) and ChangeColorCriterion
        // (highlight on); GanttViewModule.UpdateHighlightColor.
        var (main, _) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        // The chart takes colours in panning mode only.
        form.panningModeBtn.PerformClick();
        form.SyncGanttView.ClearSelectNodeIds(true);
        Application.DoEvents();

        form.highlightToggleSwitchItem.Checked = true;
        Assert.True(form.GanttDisplay.Highlight);
        Assert.Empty(Greyed(form));

        // Activity 1 (item of activities 1-4, on M1 of Machining): by division the Assembly bars are greyed.
        form.GanttDisplay.ColorCriterion = "DivisionName";
        form.MarkingSyncGanttNode("1");
        Assert.Equal(new[] { "2", "4" }, Greyed(form));
        var editor = Descendants(form).OfType<DevExpress.XtraEditors.BaseEdit>().First(e => e.Properties == form.colorComboLookUpEdit);
        editor.EditValue = "ItemCode";
        Assert.Equal(new[] { "5" }, Greyed(form));

        form.highlightToggleSwitchItem.Checked = false;
        Assert.False(form.GanttDisplay.Highlight);
        Assert.Empty(Greyed(form));
    }

    [Fact]
    public void Ignore_relations_switched_off_still_ignores_them_when_the_system_setting_says_so()
    {
        var (main, _) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;

        form.SystemConfig.IgnoreTaskRelation = true;
        form.ignoreTaskRelationToggleSwitchItem.Checked = true;
        form.ignoreTaskRelationToggleSwitchItem.Checked = false;
        Assert.Equal("False", form.UserConfig.IgnoreTaskRelation);
        Assert.True(form.Model.IgnoreTaskRelation);

        form.SystemConfig.IgnoreTaskRelation = false;
        form.ignoreTaskRelationToggleSwitchItem.Checked = true;
        form.ignoreTaskRelationToggleSwitchItem.Checked = false;
        Assert.False(form.Model.IgnoreTaskRelation);
    }

    [Fact]
    public void Batch_select_from_the_ribbon_with_nothing_selected_tells_NoSelectActivity_and_leaves_read_only_matches_out()
    {
        // GanttCommandModule.ActivityBatchSelectMenuClickEvent and FindBatchSelectActivities.
        var (main, _) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        form.SystemConfig.GanttContextMenu.NodeContextMenu.Menus = new[]
        {
            new MenuArg { MenuName = "ActivityBatchSelectMenu", SubMenus = new[] { new MenuArg { MenuName = "ItemCode" } } }
        };
        form.InitializeForm();
        var byItem = form.activityBatchSelectBtn.DropDownControl.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>().Single().Item;

        form.SyncGanttView.ClearSelectNodeIds(true);
        Application.DoEvents();
        byItem.PerformClick();
        Assert.True(Toasted(form, "NoSelectActivity"));
        Assert.Empty(Selected(form));

        // Activities 1-4 share an item; 3 is read-only.
        form.Model.GetActivityById(3L).ReadOnly = true;
        Select(form, 1);
        byItem.PerformClick();
        Assert.Equal(new[] { "1", "2", "4" }, Selected(form));
        Assert.True(Toasted(form, string.Format(form.TextExtender.GetString("BatchSelectMsg"), 3)));
    }

    [Fact]
    public void Monitoring_mode_refuses_the_edit_mode_and_an_edit_from_the_ribbon_with_MonitoringModeNotEditing()
    {
        // EditModeBtn_ItemClick unchecks itself in monitoring mode; EditGuardBehavior tells the
        // monitoring message before the not-editable one.
        var (main, loop) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        form.SystemConfig.MonitoringMode.MonitorScenarioCriteria = SmartGanttConfiguration.system.MonitorScenarioCriteria.Designated;
        form.SystemConfig.MonitoringMode.ScenarioName = "DEMO";
        form.SystemConfig.MonitoringMode.ScenarioVersion = "V1";
        form.MonitoringModeBtn.Checked = true;
        try
        {
            Until(loop, () => !form.Model.LoadingData && form.Model.Activities.Count > 0 && form.SyncGanttView.ExistNode("1"));

            form.editModeBtn.PerformClick();
            Assert.False(form.editModeBtn.Checked);
            Assert.False(form.IsEditable);

            Select(form, 1);
            var told = Told(() => form.fixedBtn.PerformClick());
            Assert.NotNull(told);
            Assert.Contains(form.TextExtender.GetString("MonitoringModeNotEditing"), told);
            Assert.False(form.Model.GetActivityById(1L).IsFixed);
            Assert.False(form.Model.Dirty);
        }
        finally
        {
            form.MonitoringModeBtn.Checked = false;
        }
    }

    [Theory]
    [InlineData(DialogResult.Cancel)]
    [InlineData(DialogResult.No)]
    public void Reload_with_unsaved_changes_asks_SaveQuestion_cancel_keeps_the_changed_plan_no_drops_it(DialogResult answer)
    {
        // ScenarioModule.SearchGanttAsync: Cancel stops the load; No goes on without saving.
        var (main, loop) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        var changed = ChangePlan(form);

        var told = Told(() => form.searchBtn.PerformClick(), answer);

        Assert.NotNull(told);
        Assert.Contains(form.TextExtender.GetString("SaveQuestion"), told);
        if (answer == DialogResult.Cancel)
        {
            Assert.Same(changed, form.Model.GetActivityById(1L));
            Assert.True(changed.IsFixed);
            Assert.True(form.Model.Dirty);
            Assert.True(form.SaveBtn.Enabled);
        }
        else
        {
            Until(loop, () => !form.Model.LoadingData && form.Model.GetActivityById(1L) is { } a && a != changed && form.SyncGanttView.ExistNode("1"));
            Assert.False(form.Model.GetActivityById(1L).IsFixed);
            Assert.False(form.Model.Dirty);
            Assert.Equal(("DEMO", "V1"), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void The_scenario_chooser_cancelled_keeps_the_plan_and_OK_with_no_version_chosen_reloads_the_current_scenario(bool ok)
    {
        // ScenarioModule.SelectPlanInfo: Cancel stops the search; OK with nothing picked keeps the
        // active scenario, which is then loaded again.
        var (main, loop) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        var before = form.Model.GetActivityById(1L);
        Scenario? chosen = new();

        InDialog(box =>
        {
            if (box is not ScenarioForm chooser) return false;
            if (!ok)
            {
                ((IButtonControl)chooser.CancelButton).PerformClick();
                return true;
            }
            var versions = (DevExpress.XtraGrid.Views.Grid.GridView)typeof(ScenarioForm).GetField("versionGridView", Any)!.GetValue(chooser);
            versions.FocusedRowHandle = DevExpress.XtraGrid.GridControl.InvalidRowHandle;
            ((IButtonControl)chooser.AcceptButton).PerformClick();
            chosen = chooser.SelectScenario;
            return true;
        }, () => form.selectScenarioBtn.PerformClick());

        if (ok) Assert.Null(chosen);
        if (ok) Until(loop, () => !form.Model.LoadingData && form.Model.GetActivityById(1L) is { } a && a != before && form.SyncGanttView.ExistNode("1"));
        else Assert.Same(before, form.Model.GetActivityById(1L));
        Assert.Equal(("DEMO", "V1"), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));
        Assert.Equal(5, form.Model.Activities.Count(a => !a.IsUnassigned()));
    }

    [Fact]
    public void The_latest_run_plan_scenario_without_the_API_is_refused_with_its_error_and_the_plan_stays()
    {
        // OpenLatestScenarioBtn_ItemClick: a failed request (GanttModel.LoadLatestRunPlanScenario
        // offline: NoWebConnection) is told and nothing is opened.
        var (main, _) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        form.SystemConfig.Ribbon.OpenLatestScenarioBtnCriteria = SmartGanttConfiguration.system.OpenLatestScenarioBtnCriteria.RunPlan;
        var before = form.Model.GetActivityById(1L);

        var told = Told(() => form.openLatestScenarioBtn.PerformClick());

        Assert.NotNull(told);
        Assert.Contains(form.TextExtender.GetString("NoWebConnection"), told);
        Assert.Same(before, form.Model.GetActivityById(1L));
        Assert.Equal(("DEMO", "V1"), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));
    }

    [Fact]
    public void The_latest_scenario_cancelled_at_its_save_question_keeps_the_open_plan_and_its_scenario()
    {
        // OpenLatestScenarioBtn_ItemClick sets the latest scenario before the search asks SaveQuestion.
        var (main, loop) = Start();
        using var __ = main;
        var form = main.SmartGantt;
        LogInOnTestDatabase(form);
        Assert.True(loop.Run(form.SearchGanttAsync(false)));
        PlanDatabase.Scalar("INSERT INTO cm_scenario_version (SCENARIO_NAME, VERSION, DESCRIPTION, IS_FINAL, STATUS, CREATED_AT, UPDATED_AT) "
                            + "VALUES ('DEMO', 'V2', 'Second plan', 0, 'DONE', '2025-03-01 09:00:00', '2025-03-01 09:00:00')");
        try
        {
            var changed = ChangePlan(form);

            var told = Told(() => form.openLatestScenarioBtn.PerformClick(), DialogResult.Cancel);

            Assert.Contains(form.TextExtender.GetString("SaveQuestion"), told);
            Assert.Same(changed, form.Model.GetActivityById(1L));
            Assert.Equal(("DEMO", "V1"), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));
            Assert.Equal(form.Model.ActiveScenario.GetLabel(), form.headerScenarioNameStaticItem.Caption);
        }
        finally
        {
            PlanDatabase.Scalar("DELETE FROM cm_scenario_version WHERE VERSION = 'V2'");
        }
    }

    [Fact]
    public void Log_out_with_unsaved_changes_asks_nothing_and_drops_them_with_their_auto_save()
    {
        var (main, _) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        ChangePlan(form);
        Assert.True(form.AutoSave());

        var told = Told(() => form.LogoutBtn.PerformClick());

        Assert.Null(told);
        Assert.False(form.Model.LoggedIn());
        Assert.Empty(form.Model.Activities);
        Assert.False(form.Model.Dirty);
        Assert.False(form.SaveBtn.Enabled);
        Assert.False(File.Exists(AutoSaveFile));
    }

    private static void LogIn(SmartGanttForm form)
    {
        using var login = new Typed(form, form.TextExtender);
        Assert.True(login.Type("planner", "planner123"));
        Assert.True(form.LoginModule.ApplyLoginSuccess(login.LoginUser, login.Locale, false));
    }

    [Fact]
    public void Auto_save_recovery_at_log_in_declined_deletes_the_file_and_an_unreadable_file_is_abandoned_without_a_question()
    {
        // RecoverAutoSave: No keeps the empty plan and deletes the file; a file that does not
        // decrypt tells AbandonRecover and is left where it is.
        var (main, _) = StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        ChangePlan(form);
        Assert.True(form.AutoSave());
        var saved = File.ReadAllBytes(AutoSaveFile);
        form.LogoutBtn.PerformClick();
        // As when the window went away without a log-out.
        File.WriteAllBytes(AutoSaveFile, saved);

        var told = Told(() => LogIn(form), DialogResult.No);

        Assert.NotNull(told);
        Assert.Contains(form.TextExtender.GetString("RecoverAutoSave"), told);
        Assert.True(form.Model.LoggedIn());
        Assert.Empty(form.Model.Activities);
        Assert.False(File.Exists(AutoSaveFile));

        form.LogoutBtn.PerformClick();
        File.WriteAllText(AutoSaveFile, "not an auto-save");
        told = Told(() => LogIn(form));

        Assert.Null(told);
        Assert.True(Toasted(form, "AbandonRecover"));
        Assert.Empty(form.Model.Activities);
        Assert.True(File.Exists(AutoSaveFile));
    }

    [Fact]
    public void An_API_log_in_the_licence_refuses_tells_LicenseFail_ends_the_API_session_and_leaves_the_ribbon_as_at_log_out()
    {
        // ApplyLoginSuccess with the API connected: the stand-in's licence route refuses (ConfirmLicense).
        var (main, _) = Start();
        using var __ = main;
        var form = main.SmartGantt;
        form.SystemConfig.Web.UseApi = true;
        form.Model.SetApiProxy(ServerProcess.Url, form.SystemConfig.Apis, true);

        var told = LoggingIn(form, DialogResult.OK);

        Assert.Contains(form.TextExtender.GetString("LicenseFail"), Assert.Single(told));
        Assert.False(form.Model.LoggedIn());
        // The server knows no session of planner's: no access recorded, no API job answered.
        Thread.Sleep(500);
        Assert.DoesNotContain(form.Model.LoadGanttAccessUserList(), user => user.UserName == "Plant planner");
        Assert.False(form.Model.GetScenarioStatus().IsSuccess);
        Assert.True(form.LoginBtn.Visible);
        Assert.False(form.LogoutBtn.Visible);
        foreach (var item in new DevExpress.XtraBars.BarItem[] { form.selectScenarioBtn, form.searchBtn, form.openLatestScenarioBtn, form.SaveBtn, form.scenarioConfirmBtn, form.scenarioPublishBtn })
            Assert.False(item.Enabled, item.Name);
    }
}
