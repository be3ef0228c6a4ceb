/*
 * Drives editing on a live form through its ribbon buttons, keys and dialogs. After each change it
 * checks that both the form's Model and the SyncGanttView show it, and where undo is used, that
 * both show the reversal. Most tests open a window through Editing and edit only in memory. The
 * earlier-ones test opens the window on the test database, saves with Ctrl+S, reads the FIXED
 * column back and then rebuilds the database. Dialogs are handled by InDialog callbacks that fill
 * the editors and press the accept button.
 */
using System.Reflection;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// Gantt editing on the chart the window shows (the SyncGantt view): drag, ribbon edit
/// items and undo / redo, in memory (nothing saved; fix and unfix of the earlier ones are saved to
/// the test database).
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class EditJobTests : IDisposable
{
    // Each window loads over many pooled connections; they are closed after each test, or the
    // tests together pass the server's connection limit.
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    /// <summary>
    /// Binding flags for the reflection that reaches the chart's private field and its keyboard
    /// handler's method, whatever their visibility.
    /// </summary>
    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    [Fact]
    public void Dragging_a_bar_moves_the_activity_and_undo_redo_take_it_back_and_again()
    {
        var (main, form) = Editing();
        // Disposes main when the test ends, whatever the assertions do.
        using var _ = main;
        // Picks an activity whose bar is in view and that can move, together with its bar
        // rectangle and the canvas to drag on.
        var (activity, rect, canvas) = Window.BarInView(form, a => !a.IsFixed && !a.ReadOnly);
        // The chart keys its nodes by the activity's Id as text.
        var id = activity.Id.ToString();
        var before = activity.StartTime;

        // The positive offset of 120 must yield a later start.
        Window.Drag(canvas, rect, 120);

        // Model and chart are checked separately, so the drag, undo and redo must each update
        // both.
        var moved = form.Model.GetActivityById(activity.Id);
        Assert.True(moved.StartTime > before);
        Assert.Equal(moved.StartTime, form.SyncGanttView.GetTaskStartTime(id));
        // The drag must leave something to undo.
        Assert.True(form.UndoBtn.Enabled);

        form.UndoBtn.PerformClick();
        Assert.Equal(before, form.Model.GetActivityById(activity.Id).StartTime);
        Assert.Equal(before, form.SyncGanttView.GetTaskStartTime(id));

        // Redo must bring the dragged start back in both places.
        form.RedoBtn.PerformClick();
        Assert.Equal(moved.StartTime, form.Model.GetActivityById(activity.Id).StartTime);
        Assert.Equal(moved.StartTime, form.SyncGanttView.GetTaskStartTime(id));
    }

    /// <summary>Selects an activity's bar on the SyncGantt view, as a click on it does.</summary>
    private static Activity Select(SmartGanttForm form, Func<Activity, bool> fits)
    {
        // Takes the first match in model order, so which activity a test edits depends on the
        // loaded data.
        var activity = form.Model.Activities.First(a => !a.IsUnassigned() && !a.ReadOnly && fits(a));
        form.SyncGanttView.SelectNodes(new[] { activity.Id.ToString() });
        // Lets pending window messages run, so the form takes in the selection before a ribbon
        // button is clicked.
        Application.DoEvents();
        return activity;
    }

    [Fact]
    public void Fix_and_unfix_on_the_ribbon_set_the_flag_of_the_selected_activity_and_undo_takes_it_back()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Select(form, a => !a.IsFixed);

        form.fixedBtn.PerformClick();
        Assert.True(form.Model.GetActivityById(activity.Id).IsFixed);

        // Undo clears the flag again; after that, a second fix followed by unfix must also leave
        // it cleared.
        form.UndoBtn.PerformClick();
        Assert.False(form.Model.GetActivityById(activity.Id).IsFixed);

        form.fixedBtn.PerformClick();
        Assert.True(form.Model.GetActivityById(activity.Id).IsFixed);
        form.unFixedBtn.PerformClick();
        Assert.False(form.Model.GetActivityById(activity.Id).IsFixed);
    }

    [Fact]
    public void Fix_and_unfix_earlier_ones_on_the_ribbon_save_the_flag_of_the_selected_activity_and_those_before_it_on_its_resource()
    {
        var (main, loop) = ShownOnTestDatabase();
        using var _ = main;
        var form = main.SmartGantt;
        // The ribbon edits below need edit mode, so the button is checked directly.
        form.EditModeBtn.Checked = true;
        // The second activity on M1 (schedule row 103); the first (101) starts before it, M2's (105) is on another resource.
        var activity = form.Model.Activities.Single(a => a.ScheduleId == 103);
        form.SyncGanttView.SelectNodes(new[] { activity.Id.ToString() });
        Application.DoEvents();
        // GROUP_CONCAT orders the flags by ID, so the text reads 101, 103, 105. For example,
        // "1,1,0" means the selected activity and the one before it on M1 are fixed, and M2's is
        // not.
        string Fixed() => PlanDatabase.Scalar("SELECT GROUP_CONCAT(FIXED ORDER BY ID) FROM spp_operation_schedule WHERE ID IN (101, 103, 105)").ToString();
        try
        {
            form.fixPreviousActivitiesButton.PerformClick();
            // Ctrl+S starts the save, and Until keeps the loop running until DoSaving drops, so
            // the query sees the saved rows.
            Key(form, Keys.Control | Keys.S);
            Until(loop, () => !form.DoSaving);
            Assert.Equal("1,1,0", Fixed());

            form.unfixPreviousActivitiesButton.PerformClick();
            Key(form, Keys.Control | Keys.S);
            Until(loop, () => !form.DoSaving);
            // Unfixing the earlier ones clears both flags on M1, and M2's flag stays 0.
            Assert.Equal("0,0,0", Fixed());
        }
        finally
        {
            // The test database as db/ makes it, for the tests after this one.
            new PlanDatabase();
        }
    }

    [Fact]
    public void Unassign_on_the_ribbon_takes_the_selected_activity_off_its_resource_row_and_undo_puts_it_back()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Select(form, a => true);
        var id = activity.Id.ToString();
        var resource = activity.ResourceCode;

        form.activityUnassignedBtn.PerformClick();
        Assert.True(form.Model.GetActivityById(activity.Id).IsUnassigned());
        // The chart must move the bar off the old resource row, not only the model.
        Assert.NotEqual(resource, form.SyncGanttView.GetTaskResourceCode(id));

        form.UndoBtn.PerformClick();
        Assert.Equal(resource, form.Model.GetActivityById(activity.Id).ResourceCode);
        Assert.Equal(resource, form.SyncGanttView.GetTaskResourceCode(id));
    }

    [Fact]
    public void Delete_on_the_ribbon_removes_the_selected_activity_from_the_chart_and_undo_brings_it_back()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Select(form, a => true);
        var id = activity.Id.ToString();

        // The click runs inside Answering with OK, so a confirmation it raises is accepted.
        Answering(DialogResult.OK, () => form.activityDeleteBtn.PerformClick());
        Assert.True(form.Model.GetActivityById(activity.Id).Removed);
        // Delete marks the activity Removed in the model and drops its node from the chart.
        Assert.False(form.SyncGanttView.ExistNode(id));

        form.UndoBtn.PerformClick();
        Assert.False(form.Model.GetActivityById(activity.Id).Removed);
        Assert.True(form.SyncGanttView.ExistNode(id));
        // The restored activity is selected on the shown chart.
        Assert.Equal(new[] { id }, form.SyncGanttView.GetSelectNodeIds());
    }

    [Fact]
    public void The_Delete_key_on_the_chart_removes_the_selected_activity()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Select(form, a => true);

        // The key as the chart hands it to its keyboard handler when the canvas has the focus.
        var gantt = (SyncGantt.Controls.GanttChartControl)form.SyncGanttView.GetType().GetField("_gantt", Any)!.GetValue(form.SyncGanttView);
        // The private field and method are reached by name. Renaming _gantt or Handle breaks this
        // line at run time, since the null-forgiving operators only silence warnings.
        Answering(DialogResult.OK, () => gantt.KeyboardHandler.GetType().GetMethod("Handle", Any)!.Invoke(gantt.KeyboardHandler, new object[] { Keys.Delete }));
        Assert.True(form.Model.GetActivityById(activity.Id).Removed);
        Assert.False(form.SyncGanttView.ExistNode(activity.Id.ToString()));
    }

    [Fact]
    public void The_edit_dialog_from_the_ribbon_writes_what_is_typed_into_the_selected_activity()
    {
        // The settings ship the edit form's columns (SystemConfig.EditForm); the activity grid's
        // editable one, Description, takes typing, and Quantity when the settings make it editable.
        var (main, form) = Editing();
        using var _ = main;
        // The collection expressions append to the shipped lists, so the columns already there
        // stay editable.
        form.SystemConfig.ActivityDataGrid.EditableColumns = [.. form.SystemConfig.ActivityDataGrid.EditableColumns, new() { Code = "Quantity" }, new() { Code = "ResourceCnt" }];
        // A site's settings may put the resource count in the dialog too.
        form.SystemConfig.EditForm.Columns = [.. form.SystemConfig.EditForm.Columns, new() { Code = "ResourceCnt", Type = "Int32" }];
        // An activity whose quantity isn't already 75 makes the typed value an observable change.
        var activity = Select(form, a => a.Quantity != 75);
        // A count of 2 is set first, so typing 1 is also a change.
        activity.SetResourceCnt(2);
        var start = activity.StartTime;
        long? shown = null;

        // The callback returns false for any other dialog, and true once it has filled and
        // accepted the edit form.
        InDialog(dialog =>
        {
            if (dialog is not ActivityEditForm edit) return false;
            // Records which activity the dialog opened for; the assertion below compares it with
            // the selection.
            shown = edit.Activity.Id;
            Descendants(dialog).Single(c => c.Name == "Description").Text = "typed in the dialog";
            Type(Descendants(dialog).OfType<DevExpress.XtraEditors.SpinEdit>().Single(c => c.Name == "Quantity"), "75");
            Type(Descendants(dialog).OfType<DevExpress.XtraEditors.SpinEdit>().Single(c => c.Name == "ResourceCnt"), "1");
            ((IButtonControl)dialog.AcceptButton).PerformClick();
            return true;
        }, () => form.activityEditBtn.PerformClick());

        Assert.Equal(activity.Id, shown);
        Assert.Equal("typed in the dialog", form.Model.GetActivityById(activity.Id).Description);
        Assert.Equal(75, form.Model.GetActivityById(activity.Id).Quantity);
        Assert.Equal(1, form.Model.GetActivityById(activity.Id).ResourceCnt);
        // Editing the description, quantity and count must leave the start where it was.
        Assert.Equal(start, form.Model.GetActivityById(activity.Id).StartTime);
        // The property panel shows the selected activity's new values.
        Assert.Equal("typed in the dialog", PanelEditor(form, "Description").Text);
        Assert.Equal("75", PanelEditor(form, "Quantity").Text);
    }

    [Fact]
    public void A_later_start_in_the_edit_dialog_moves_the_bar_it_pushes_aside_on_the_chart()
    {
        // The settings the program ships let the dialog edit the description alone: the start is
        // made editable, with the recalculation that re-places the activity.
        var (main, form) = Editing();
        using var _ = main;
        // Replaces the list with StartTime alone, flagged Recalculate, so the start changed in the
        // dialog re-places the activity.
        form.SystemConfig.ActivityDataGrid.EditableColumns = new[] { new RecalculationColumn { Code = "StartTime", Recalculate = true } };
        // Takes the first two activities by start on the first resource that has at least two
        // assigned, editable ones, so moving the first one later should push the second.
        var pair = form.Model.Activities.Where(a => !a.IsUnassigned() && !a.ReadOnly).GroupBy(a => a.ResourceCode)
            .First(g => g.Count() >= 2).OrderBy(a => a.StartTime).Take(2).ToList();
        var (first, next) = (pair[0], pair[1]);
        var nextStart = next.StartTime;
        // Only the first of the pair is selected; the edit dialog opens for it.
        form.SyncGanttView.SelectNodes(new[] { first.Id.ToString() });
        Application.DoEvents();

        InDialog(dialog =>
        {
            if (dialog is not ActivityEditForm) return false;
            ((DevExpress.XtraEditors.BaseEdit)Descendants(dialog).Single(c => c.Name == "StartTime")).EditValue = first.StartTime.AddMinutes(60);
            ((IButtonControl)dialog.AcceptButton).PerformClick();
            return true;
        }, () => form.activityEditBtn.PerformClick());

        var pushed = form.Model.GetActivityById(next.Id);
        Assert.True(pushed.StartTime > nextStart);
        // The pushed activity may not start before the first one's teardown ends.
        Assert.True(pushed.StartTime >= form.Model.GetActivityById(first.Id).TeardownEndTime);
        Assert.Equal(pushed.StartTime, form.SyncGanttView.GetTaskStartTime(next.Id.ToString()));
    }

    [Fact]
    public void Division_on_the_ribbon_splits_the_selected_activity_by_the_quantity_of_the_dialog()
    {
        var (main, form) = Editing();
        using var _ = main;
        // A quantity above 1 and a splittable activity give the division dialog something to
        // split.
        var activity = Select(form, a => a.Quantity > 1 && form.Model.IsSplittable(a));
        var quantity = activity.Quantity;
        var before = form.Model.Activities.Select(a => a.Id).ToList();
        decimal shownRest = 0;

        InDialog(dialog =>
        {
            if (dialog is not QuantityDivisionForm) return false;
            // The planner types the first part; the read-only second part shows the rest.
            var edits = Descendants(dialog).OfType<DevExpress.XtraEditors.SpinEdit>().ToDictionary(e => e.Name);
            // For example, with a quantity of 100, typing 31 leaves 69 in the read-only second
            // editor, and 69 becomes the new activity's quantity.
            Type(edits["spinEdit001"], "31");
            shownRest = edits["spinEdit002"].Value;
            ((IButtonControl)dialog.AcceptButton).PerformClick();
            return true;
        }, () => form.activityDivisionBtn.PerformClick());

        var added = form.Model.Activities.Where(a => !before.Contains(a.Id)).ToList();
        // Single fails unless the division added exactly one activity.
        var part = Assert.Single(added);
        Assert.Equal(quantity - 31, shownRest);
        Assert.Equal(31, form.Model.GetActivityById(activity.Id).Quantity);
        Assert.Equal(quantity - 31, part.Quantity);
        Assert.True(form.SyncGanttView.ExistNode(part.Id.ToString()));
        // The panel follows the selected original, whose quantity is now 31.
        Assert.Equal("31", PanelEditor(form, "Quantity").Text);

        // The odd rest split as the dialog suggests (half and the rest of it) keeps its quantity.
        Select(form, a => a.Id == part.Id);
        // With the 69 from the example, the suggested split gives two parts such as 34 and 35.
        InDialog(dialog =>
        {
            if (dialog is not QuantityDivisionForm) return false;
            ((IButtonControl)dialog.AcceptButton).PerformClick();
            return true;
        }, () => form.activityDivisionBtn.PerformClick());
        // The part from the first division and the activity split from it are both new since
        // before, so their quantities still add up to the rest.
        Assert.Equal(quantity - 31, form.Model.Activities.Where(a => !before.Contains(a.Id)).Sum(a => a.Quantity));
    }

    [Fact]
    public void Switch_on_the_ribbon_swaps_the_places_of_the_two_selected_activities_and_moves_the_bars_it_pushes_aside()
    {
        var (main, form) = Editing();
        using var _ = main;
        // The planner's setting that moves a bar with the activities that follow it (alone only with Ctrl).
        form.UserConfig.Gantt.IsMoveAloneByPressTheCtrl = true;
        // Keeps a snapshot of every start, to find which other activities the switch moved.
        var starts = form.Model.Activities.ToDictionary(a => a.Id, a => a.StartTime);
        var pair = form.Model.Activities.Where(a => !a.IsUnassigned() && !a.ReadOnly).GroupBy(a => a.ResourceCode)
            .First(g => g.Count() >= 2).OrderBy(a => a.StartTime).Take(2).ToList();
        var (first, second) = (pair[0], pair[1]);
        var firstStart = first.StartTime;
        // Both bars of the pair are selected; the switch works on this pair.
        form.SyncGanttView.SelectNodes(new[] { first.Id.ToString(), second.Id.ToString() });
        Application.DoEvents();

        form.activitySwitchButton.PerformClick();

        // The second activity takes the first one's old start, and the first one lands later than
        // where it was.
        Assert.Equal(firstStart, form.Model.GetActivityById(second.Id).StartTime);
        Assert.True(form.Model.GetActivityById(first.Id).StartTime > firstStart);
        Assert.Equal(form.Model.GetActivityById(second.Id).StartTime, form.SyncGanttView.GetTaskStartTime(second.Id.ToString()));
        Assert.Equal(form.Model.GetActivityById(first.Id).StartTime, form.SyncGanttView.GetTaskStartTime(first.Id.ToString()));
        // The later place of the first pushes the activities that follow it: their bars move too.
        var pushed = form.Model.Activities.Where(a => a.Id != first.Id && a.Id != second.Id && a.StartTime != starts[a.Id]).ToList();
        // At least one other activity must have moved, or the pushing is not tested.
        Assert.NotEmpty(pushed);
        foreach (var activity in pushed)
            Assert.Equal(activity.StartTime, form.SyncGanttView.GetTaskStartTime(activity.Id.ToString()));
    }

    [Fact]
    public void Shift_all_starts_on_the_ribbon_pulls_a_dragged_activity_back_to_the_earliest_start()
    {
        var (main, form) = Editing();
        using var _ = main;
        var (activity, rect, canvas) = Window.BarInView(form, a => !a.IsFixed && !a.ReadOnly);
        var id = activity.Id.ToString();
        // The drag moves the activity later than where the shift would place it.
        Window.Drag(canvas, rect, 120);
        var dragged = form.Model.GetActivityById(activity.Id);
        var draggedStart = dragged.StartTime;

        // Shifting all starts must pull the activity earlier than where the drag left it, in the
        // model and on the chart.
        form.allActivityStartShiftBtn.PerformClick();

        var shifted = form.Model.GetActivityById(activity.Id).StartTime;
        Assert.True(shifted < draggedStart);
        Assert.Equal(shifted, form.SyncGanttView.GetTaskStartTime(id));
    }

    [Fact]
    public void Merge_criterion_and_target_on_the_ribbon_merge_a_divided_part_back_into_its_activity()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Select(form, a => a.Quantity > 1 && form.Model.IsSplittable(a));
        var quantity = activity.Quantity;
        var before = form.Model.Activities.Select(a => a.Id).ToList();
        // Divides with the dialog's suggested split, which adds one new part.
        InDialog(dialog =>
        {
            if (dialog is not QuantityDivisionForm) return false;
            ((IButtonControl)dialog.AcceptButton).PerformClick();
            return true;
        }, () => form.activityDivisionBtn.PerformClick());
        var part = form.Model.Activities.Single(a => !before.Contains(a.Id));

        form.SyncGanttView.SelectNodes(new[] { activity.Id.ToString() });
        // Criterion first, then target: the part selected second is merged into the activity
        // selected first.
        form.activityMergeCriterionBtn.PerformClick();
        form.SyncGanttView.SelectNodes(new[] { part.Id.ToString() });
        form.activityMergeTargetBtn.PerformClick();

        // The merged activity gets back its full quantity from before the division.
        Assert.Equal(quantity, form.Model.GetActivityById(activity.Id).Quantity);
        Assert.False(form.SyncGanttView.ExistNode(part.Id.ToString()));
        Assert.True(form.SyncGanttView.ExistNode(activity.Id.ToString()));
    }
}
