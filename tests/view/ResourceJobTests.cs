using System.Reflection;
using SyncGantt.Models.Events;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// Issue 11, resources and calendars on the chart the window shows (the SyncGantt view): the
/// right-click menus of a resource row and of the chart, in memory (nothing saved).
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
    public void Resource_quantity_from_the_resource_row_menu_takes_the_quantity_of_the_dialog()
    {
        var (main, form) = Editing();
        using var _ = main;

        InDialog(dialog =>
        {
            if (dialog is not QuantityEditForm) return false;
            Descendants(dialog).OfType<NumericUpDown>().Single().Value = 2;
            return Ok(dialog);
        }, () => Menu(form, ContextMenuTargetKind.Group, "M2", null, "ResourceQuantityEditMenu"));

        Assert.Equal(2, form.Model.GetResource("M2").Quantity);
    }

    [Fact]
    public void No_auto_plan_from_the_resource_row_menu_turns_the_resource_flag_over()
    {
        var (main, form) = Editing();
        using var _ = main;
        var before = form.Model.GetResource("A1").NoAutoPlan;

        Menu(form, ContextMenuTargetKind.Group, "A1", null, "ResourceNoAutoPlanEditMenu");

        Assert.Equal(!before, form.Model.GetResource("A1").NoAutoPlan);
    }

    [Fact]
    public void Break_add_from_the_chart_menu_adds_the_break_of_the_dialog_and_moves_the_activity_out_of_it()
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
        Assert.True(form.Model.GetActivityById(activity.Id).StartTime >= at.AddMinutes(60));
    }

    [Fact]
    public void Break_edit_from_the_chart_menu_writes_the_break_added_in_the_dialog_into_the_resource()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = form.Model.Activities.Where(a => a.ResourceCode == "A1").OrderBy(a => a.StartTime).First();
        var at = activity.StartTime;
        var day = form.GetStartTimeAddDayStartTime(at);
        var before = Breaks(form, "A1", day).Count;

        InDialog(dialog =>
        {
            if (dialog is not ResourceBreakEditForm) return false;
            Descendants(dialog).OfType<Button>().Single(b => b.Name == "addButton").PerformClick();
            return Ok(dialog);
        }, () => Menu(form, ContextMenuTargetKind.Diagram, "A1", at, "BreakEditMenu"));

        Assert.Equal(before + 1, Breaks(form, "A1", day).Count);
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
        // The demo gives M1 its own calendar on 2025-03-03 (DAY).
        var (main, form) = Editing();
        using var _ = main;
        var at = new DateTime(2025, 3, 3, 10, 0, 0);

        InDialog(dialog =>
        {
            var yes = Descendants(dialog).OfType<IButtonControl>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes);
            yes?.PerformClick();
            return yes != null;
        }, () => Menu(form, ContextMenuTargetKind.Diagram, "M1", at, "DailyWorktimeDeleteMenu"));

        Assert.Contains(form.Model.WorkCalendars, c => c.ResourceCode == "M1" && c.Removed);
    }

    [Fact]
    public void Resource_filter_row_selected_in_the_ribbon_look_up_puts_its_division_into_the_user_filter()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        main.Show();
        Application.DoEvents();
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

            editor.ShowPopup();
            var resource = (Resource)view.GetRow(0);
            // A row of the list reads as the popup's grid shows it: the division.
            Assert.Equal(resource.DivisionName, ((ComboBox)editor.Controls[0]).Items[0]);
            view.SelectRow(0);
            ((ComboBox)editor.Controls[0]).DroppedDown = false;

            var division = form.Model.GetResources().Where(r => r.ResourceCode != "unassigned" && r.DivisionName == resource.DivisionName).Select(r => r.ResourceCode);
            Assert.Equal(division.OrderBy(c => c), form.UserConfig.ResourceFilter.OrderBy(c => c));
            Assert.Equal(form.TextExtender.GetString("ResourceFiltering"), editor.Text);
        }
        finally
        {
            form.UserConfig.ResourceFilter.Clear();
            form.UserConfig.ResourceFilter.AddRange(saved);
        }
    }

    [Fact]
    public void Undo_of_a_resource_quantity_takes_the_quantity_back_without_an_error()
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
}
