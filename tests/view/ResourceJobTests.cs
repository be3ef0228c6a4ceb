using System.Reflection;
using SyncGantt.Models.Events;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// Resources and calendars on the chart the window shows (the SyncGantt view): the
/// right-click menus of a resource row and of the chart, in memory (nothing saved); and breaks
/// and day patterns saved on the test database and read back.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ResourceJobTests : IDisposable
{
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    private static bool Ok(Form dialog)
    {
        ((IButtonControl)dialog.AcceptButton).PerformClick();
        return true;
    }

    private static List<ResourceBreak> Breaks(SmartGanttForm form, string resourceCode, DateTime day)
        => form.Model.GetResource(resourceCode).NonWorkingIntervals
            .Where(b => !b.Removed && b.StartTime < day.AddDays(1) && b.EndTime > day).ToList();

    [Fact]
    public void Resource_quantity_from_the_resource_row_menu_takes_the_quantity_of_the_dialog_and_undo_takes_it_back_without_an_error()
    {
        var (main, form) = Editing();
        using var _ = main;
        var before = form.Model.GetResource("M2").Quantity;

        InDialog(dialog =>
        {
            if (dialog is not QuantityEditForm) return false;
            Descendants(dialog).OfType<NumericUpDown>().Single().Value = 2;
            return Ok(dialog);
        }, () => Menu(form, ContextMenuTargetKind.Group, "M2", null, "ResourceQuantityEditMenu"));

        Assert.Equal(2, form.Model.GetResource("M2").Quantity);

        // The errors the program logs while the undo runs.
        var errors = new NLog.Targets.MemoryTarget("undo-errors") { Layout = "${logger} ${message}" };
        var config = NLog.LogManager.Configuration;
        config.AddRule(NLog.LogLevel.Error, NLog.LogLevel.Fatal, errors);
        NLog.LogManager.Configuration = config;
        try
        {
            form.undoBtn.PerformClick();
        }
        finally
        {
            config.RemoveTarget(errors.Name);
            NLog.LogManager.Configuration = config;
        }

        Assert.Equal(before, form.Model.GetResource("M2").Quantity);
        Assert.Empty(errors.Logs);
    }

    [Fact]
    public void No_auto_plan_from_the_resource_row_menu_turns_the_resource_flag_over()
    {
        var (main, form) = Editing();
        using var _ = main;
        var before = form.Model.GetResource("A1").NoAutoPlan;

        Menu(form, ContextMenuTargetKind.Group, "A1", null, "ResourceNoAutoPlanEditMenu");

        Assert.Equal(!before, form.Model.GetResource("A1").NoAutoPlan);
        // The chart's resource list shows the flag in the no-auto-plan column the settings ship.
        var grid = Chart(form).GetGanttGridView();
        var column = grid.Columns.Cast<DataGridViewColumn>().Single(c => (c.Tag as string) == "NoAutoPlanDisplay");
        var row = grid.Rows.Cast<DataGridViewRow>().Single(r => ((SyncGantt.Models.Resource)r.DataBoundItem).Code == "A1");
        Assert.Equal(form.Model.GetResource("A1").NoAutoPlanDisplay, row.Cells[column.Index].FormattedValue);
    }

    [Fact]
    public void Break_add_from_the_chart_menu_adds_the_break_of_the_dialog_and_moves_the_activity_and_its_bar_out_of_it()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = form.Model.Activities.Where(a => a.ResourceCode == "M2" && !a.ReadOnly && !a.IsFixed)
            .OrderBy(a => a.StartTime).First();
        var at = activity.StartTime;

        InDialog(dialog => dialog is BreakAddForm && Ok(dialog),
            () => Menu(form, ContextMenuTargetKind.Diagram, "M2", at, "BreakAddMenu"));

        // A break right after the night break joins it: the break covering the hour from the
        // click is looked for.
        var breaks = Breaks(form, "M2", at.Date);
        Assert.Contains(breaks, b => b.StartTime <= at && b.EndTime >= at.AddMinutes(60));
        var moved = form.Model.GetActivityById(activity.Id).StartTime;
        Assert.True(moved >= at.AddMinutes(60));
        Assert.Equal(moved, form.SyncGanttView.GetTaskStartTime(activity.Id.ToString()));
    }

    [Fact]
    public void Break_edit_from_the_chart_menu_writes_the_break_added_in_the_dialog_into_the_resource_and_moves_the_bar_out_of_it()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = form.Model.Activities.Where(a => a.ResourceCode == "A1").OrderBy(a => a.StartTime).First();
        var at = activity.StartTime;
        var day = form.GetStartTimeAddDayStartTime(at);
        var before = Breaks(form, "A1", day).Count;
        // The added break runs from the day start over the activity's start (09:40).
        form.SystemConfig.BreakAddForm.DefaultBreakDuration = 120;

        InDialog(dialog =>
        {
            if (dialog is not ResourceBreakEditForm) return false;
            Descendants(dialog).OfType<Button>().Single(b => b.Name == "addButton").PerformClick();
            return Ok(dialog);
        }, () => Menu(form, ContextMenuTargetKind.Diagram, "A1", at, "BreakEditMenu"));

        Assert.Equal(before + 1, Breaks(form, "A1", day).Count);
        var moved = form.Model.GetActivityById(activity.Id).StartTime;
        Assert.True(moved >= day.AddMinutes(120));
        Assert.Equal(moved, form.SyncGanttView.GetTaskStartTime(activity.Id.ToString()));
    }

    [Fact]
    public void Daily_worktime_from_the_chart_menu_gives_the_resource_the_pattern_of_the_dialog_for_the_day()
    {
        var (main, form) = Editing();
        using var _ = main;
        var at = form.Model.Activities.Where(a => a.ResourceCode == "M2").OrderBy(a => a.StartTime).First().StartTime;
        var day = form.GetStartTimeAddDayStartTime(at);

        InDialog(dialog =>
        {
            if (dialog is not DailyWorktimeForm) return false;
            Descendants(dialog).OfType<DevExpress.XtraEditors.RadioGroup>().Single().EditValue = "DAY";
            return Ok(dialog);
        }, () => Menu(form, ContextMenuTargetKind.Diagram, "M2", at, "DailyWorktimeMenu"));

        Assert.Contains(form.Model.WorkCalendars, c => c.ResourceCode == "M2" && c.DailyWorkPattern == "DAY" && c.Added);
    }

    [Fact]
    public void Daily_worktime_delete_from_the_chart_menu_removes_the_resource_calendar_of_the_day()
    {
        // The demo gives M1 its own calendar on 2025-03-03 (DAY), the database's row 6.
        var (main, form) = Editing();
        using var _ = main;
        var at = new DateTime(2025, 3, 3, 10, 0, 0);
        // Six days of patterns first: none of them takes the id of the day the delete reads.
        foreach (var day in new[] { 0, 1, 2 })
            foreach (var code in new[] { "M2", "A1" })
                DailyWorktime(form, code, at.AddDays(day), "DAY");

        InDialog(dialog =>
        {
            var yes = Descendants(dialog).OfType<IButtonControl>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes);
            yes?.PerformClick();
            return yes != null;
        }, () => Menu(form, ContextMenuTargetKind.Diagram, "M1", at, "DailyWorktimeDeleteMenu"));

        Assert.Contains(form.Model.WorkCalendars, c => c.ResourceCode == "M1" && c.Removed);
        Assert.Equal(7, form.Model.WorkCalendars.Select(c => c.Id).Distinct().Count());
    }

    [Fact]
    public void The_shown_chart_shades_the_breaks_of_a_resource_row_with_the_shipped_settings()
    {
        var (main, form) = Editing(false);
        using var _ = main;
        var chart = Chart(form);
        var canvas = (Control)chart.GetType().GetField("_canvas", Any)!.GetValue(chart);
        float Call(string name, object arg) => (float)chart.GetType().GetMethod(name, Any)!.Invoke(chart, new[] { arg });
        Application.DoEvents();
        using var shot = new Bitmap(canvas.Width, canvas.Height);
        canvas.DrawToBitmap(shot, new Rectangle(Point.Empty, canvas.Size));

        // The load shows the whole plan: M1 (the first row) rests until the day starts at 08:00 and
        // works, with no bar, at 10:50.
        var y = (int)Call("RowTop", 0) + 5;
        Color At(int hour, int minute) => shot.GetPixel((int)Call("TimeToX", new DateTime(2025, 3, 3, hour, minute, 0)), y);
        Assert.NotEqual(At(10, 50).ToArgb(), At(7, 55).ToArgb());
    }

    [Fact]
    public void Resource_filter_row_selected_in_the_ribbon_look_up_opened_from_the_row_menu_puts_its_division_into_the_user_filter()
    {
        var (main, loop) = ShownOnTestDatabase();
        using var _ = main;
        var form = main.SmartGantt;
        // The shipped settings mark the division as the filter column: the look-up is filled with one
        // row per division, as the scenario load fills it.
        var saved = form.UserConfig.ResourceFilter.ToList();
        try
        {
            form.SetResourceFilter();
            form.UserConfig.ResourceFilter.Clear();
            var editor = Descendants(form).OfType<DevExpress.XtraEditors.GridLookUpEdit>().Single(e => e.Properties == form.repositoryItemGridLookUpEdit1);
            var view = form.repositoryItemGridLookUpEdit1.View;

            // The row menu's resource filter activates the ribbon's filter box and sends F4 to the focused
            // control; Mono's SendKeys reaches no window here, so the F4 is given to it as Windows does.
            Menu(form, ContextMenuTargetKind.Group, "M1", null, "ResourceFilterMenu");
            typeof(Control).GetMethod("OnKeyDown", Any)!.Invoke(Descendants(main).Single(c => c.Focused), new object[] { new KeyEventArgs(Keys.F4) });
            Assert.True(((ComboBox)editor.Controls[0]).DroppedDown);
            var resource = (Resource)view.GetRow(0);
            // A row of the list reads as the popup's grid shows it: the division.
            Assert.Equal(resource.DivisionName, ((ComboBox)editor.Controls[0]).Items[0]);
            // The planner picks the row in the list.
            ((ComboBox)editor.Controls[0]).SelectedIndex = 0;
            ((ComboBox)editor.Controls[0]).DroppedDown = false;

            var division = form.Model.GetResources().Where(r => r.ResourceCode != "unassigned" && r.DivisionName == resource.DivisionName).Select(r => r.ResourceCode);
            Assert.Equal(division.OrderBy(c => c), form.UserConfig.ResourceFilter.OrderBy(c => c));
            Assert.Equal(form.TextExtender.GetString("ResourceFiltering"), editor.Text);
            // Closing the list leaves the shown chart the division's rows.
            Assert.Equal(division.OrderBy(c => c), ShownRows(form));
        }
        finally
        {
            form.UserConfig.ResourceFilter.Clear();
            form.UserConfig.ResourceFilter.AddRange(saved);
        }
    }

    private static void DailyWorktime(SmartGanttForm form, string resourceCode, DateTime at, string pattern)
        => InDialog(dialog =>
        {
            if (dialog is not DailyWorktimeForm) return false;
            Descendants(dialog).OfType<DevExpress.XtraEditors.RadioGroup>().Single().EditValue = pattern;
            return Ok(dialog);
        }, () => Menu(form, ContextMenuTargetKind.Diagram, resourceCode, at, "DailyWorktimeMenu"));

    [Fact]
    public void A_break_added_and_saved_is_deleted_from_the_database_by_the_break_edit_dialog_and_the_next_save()
    {
        OnTestDatabase((form, loop) =>
        {
            // 14:00 local on M2, 05:00 UTC.
            var at = new DateTime(2025, 3, 3, 14, 0, 0);
            const string stored = "SELECT COUNT(*) FROM spp_resource_break WHERE RESOURCE_CODE = 'M2' AND START_TIME = '2025-03-03 05:00:00'";
            InDialog(dialog => dialog is BreakAddForm && Ok(dialog),
                () => Menu(form, ContextMenuTargetKind.Diagram, "M2", at, "BreakAddMenu"));
            Save(form, loop);
            Assert.Equal(1L, Convert.ToInt64(PlanDatabase.Scalar(stored)));

            InDialog(dialog =>
            {
                if (dialog is not ResourceBreakEditForm) return false;
                var rows = (System.Collections.IList)dialog.GetType().GetField("_rows", Any)!.GetValue(dialog);
                var row = rows.Cast<ResourceBreakEditForm.BreakRow>().Single(r => r.StartTime == at);
                ((DevExpress.XtraGrid.Views.Grid.GridView)dialog.GetType().GetField("breakGridView", Any)!.GetValue(dialog)).FocusedRowHandle = rows.IndexOf(row);
                Descendants(dialog).OfType<Button>().Single(b => b.Name == "deleteButton").PerformClick();
                return Ok(dialog);
            }, () => Menu(form, ContextMenuTargetKind.Diagram, "M2", at, "BreakEditMenu"));
            Save(form, loop);

            Assert.Equal(0L, Convert.ToInt64(PlanDatabase.Scalar(stored)));
        });
    }

    [Fact]
    public void A_pattern_whose_work_starts_before_the_day_start_keeps_the_day_work_and_moves_the_bar_out_of_its_break()
    {
        // EARLY: work 06:00-14:00 with a break 08:00-09:00; the day starts at 08:00.
        OnTestDatabase(rows: "INSERT INTO spp_daily_worktime (SCENARIO_NAME, SCENARIO_VERSION, PLANT_CODE, PATTERN_NAME, START_TIME, END_TIME, PERIOD_TYPE) VALUES "
                       + "('DEMO', 'V1', 'P1', 'EARLY', '0600', '1400', 'W'), ('DEMO', 'V1', 'P1', 'EARLY', '0800', '0900', 'B')", test: (form, _) =>
        {
            var activity = form.Model.Activities.Single(a => a.ResourceCode == "M2");
            var day = form.GetStartTimeAddDayStartTime(activity.StartTime);

            DailyWorktime(form, "M2", activity.StartTime, "EARLY");

            // The break of the pattern and the rest after its work, to the next day's start.
            Assert.Equal(new[] { (day, day.AddHours(1)), (day.AddHours(6), day.AddDays(1)) },
                Breaks(form, "M2", day).OrderBy(b => b.StartTime).Select(b => (b.StartTime, b.EndTime)));
            var moved = form.Model.GetActivityById(activity.Id).StartTime;
            Assert.Equal(day.AddHours(1), moved);
            Assert.Equal(moved, form.SyncGanttView.GetTaskStartTime(activity.Id.ToString()));
        });
    }

    [Fact]
    public void A_daily_worktime_saved_and_then_deleted_stays_deleted_at_the_later_saves()
    {
        OnTestDatabase((form, loop) =>
        {
            var at = new DateTime(2025, 3, 3, 10, 0, 0);
            const string stored = "SELECT COUNT(*) FROM sps_work_calendar WHERE RESOURCE_CODE = 'M2' AND WORK_DATE = '2025-03-03'";
            DailyWorktime(form, "M2", at, "DAY");
            DailyWorktime(form, "A1", at, "DAY");
            Save(form, loop);
            Assert.Equal(1L, Convert.ToInt64(PlanDatabase.Scalar(stored)));

            InDialog(dialog =>
            {
                var yes = Descendants(dialog).OfType<IButtonControl>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes);
                yes?.PerformClick();
                return yes != null;
            }, () => Menu(form, ContextMenuTargetKind.Diagram, "M2", at, "DailyWorktimeDeleteMenu"));
            Save(form, loop);
            Assert.Equal(0L, Convert.ToInt64(PlanDatabase.Scalar(stored)));

            // Another resource's pattern of the day (its new row takes no id A1's row has), and its save.
            DailyWorktime(form, "M1", at, "DAY");
            Save(form, loop);

            Assert.Equal(0L, Convert.ToInt64(PlanDatabase.Scalar(stored)));
            Assert.Equal(1L, Convert.ToInt64(PlanDatabase.Scalar("SELECT COUNT(*) FROM sps_work_calendar WHERE RESOURCE_CODE = 'A1' AND WORK_DATE = '2025-03-03'")));
        });
    }
}
