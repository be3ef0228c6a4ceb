using System.Reflection;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The rules the Gantt editing jobs rest on: the refusals and error paths of the
/// window's edit commands (ActivityCommandsViewModel, EditGuardBehavior, GanttCommandModule,
/// ActivityEditService), each run from the ribbon item the window wires, on the demo plan in
/// memory (nothing saved). Each test asserts the message or toast the code gives and that the
/// plan is left as it was.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class EditRuleTests : IDisposable
{
    // Each window loads over many pooled connections; they are closed after each test.
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    /// <summary>Selects activities' bars on the SyncGantt view, as clicks on them do.</summary>
    private static void Select(SmartGanttForm form, params Activity[] activities)
    {
        form.SyncGanttView.SelectNodes(activities.Select(a => a.Id.ToString()).ToArray());
        Application.DoEvents();
    }

    [Fact]
    public void Quantity_move_on_the_ribbon_tells_by_toast_when_none_one_or_a_read_only_activity_is_selected_and_moves_nothing()
    {
        // ActivityCommandsViewModel.MoveQuantity: no selection -> NoSelectActivity, one -> SelectTwoActivityMessage,
        // a read-only one among them -> PlanStartTimeBeforeActivityNotEdit.
        var (main, form) = Editing();
        using var _ = main;
        var plan = Plan(form);
        var pair = form.Model.Activities.Where(a => !a.IsUnassigned() && !a.ReadOnly).GroupBy(a => a.ItemCode)
            .First(g => g.Count() >= 2).Take(2).ToArray();

        form.SyncGanttView.ClearSelectNodeIds(true);
        Application.DoEvents();
        form.activityQuantityMoveBtn.PerformClick();
        Assert.True(Toasted(form, "NoSelectActivity"));

        Select(form, pair[0]);
        form.activityQuantityMoveBtn.PerformClick();
        Assert.True(Toasted(form, "SelectTwoActivityMessage"));

        pair[1].ReadOnly = true;
        Select(form, pair);
        form.activityQuantityMoveBtn.PerformClick();
        Assert.True(Toasted(form, "PlanStartTimeBeforeActivityNotEdit"));

        Assert.Equal(plan, Plan(form));
        Assert.False(form.UndoBtn.Enabled);
    }

    [Fact]
    public void Fix_on_the_ribbon_with_editing_off_is_refused_with_NotEditableMsg_and_the_flag_stays()
    {
        // EditGuardBehavior.Before: an undoable request while the window is not editable.
        var (main, form) = Editing(false);
        using var _ = main;
        var activity = form.Model.Activities.First(a => !a.IsUnassigned() && !a.ReadOnly && !a.IsFixed);
        Select(form, activity);
        var plan = Plan(form);

        var told = Told(() => form.fixedBtn.PerformClick());

        Assert.NotNull(told);
        Assert.Contains(form.TextExtender.GetString("NotEditableMsg"), told);
        Assert.False(form.Model.GetActivityById(activity.Id).IsFixed);
        Assert.Equal(plan, Plan(form));
    }

    [Fact]
    public void Merge_on_the_ribbon_of_activities_of_different_items_is_refused_with_the_merge_criteria_and_merges_nothing()
    {
        // ActivityEditService.MergeActivity: Model.IsMergeable is false when a target's merge
        // value (SystemConfig.MergeCriteriaColumn, the item code in the shipped settings) differs
        // from the criterion's.
        var (main, form) = Editing();
        using var _ = main;
        var first = form.Model.Activities.First(a => !a.IsUnassigned() && !a.ReadOnly);
        var second = form.Model.Activities.First(a => !a.IsUnassigned() && !a.ReadOnly && a.ItemCode != first.ItemCode);
        Select(form, first, second);
        var plan = Plan(form);

        var told = Told(() => form.activityMergeBtn.PerformClick());

        Assert.NotNull(told);
        Assert.Contains(form.TextExtender.GetString("NotMergeableActivity"), told);
        Assert.Equal(plan, Plan(form));
        Assert.True(form.SyncGanttView.ExistNode(second.Id.ToString()));
        // The refused merge clears its pending criterion and targets.
        Assert.Null(form.MergeCriterionActivity);
        Assert.Null(form.MergeTargetActivities);
    }

    [Fact]
    public void Merge_on_the_ribbon_of_an_activity_that_is_its_own_target_merges_nothing()
    {
        // ActivityCommandsViewModel.Merge: one selected activity keeps the targets picked before, here itself.
        var (main, form) = Editing();
        using var _ = main;
        var first = form.Model.Activities.First(a => !a.IsUnassigned() && !a.ReadOnly);
        Select(form, first);
        form.activityMergeTargetBtn.PerformClick();
        var plan = Plan(form);

        Told(() => form.activityMergeBtn.PerformClick());

        Assert.Equal(plan, Plan(form));
    }

    [Fact]
    public void Paste_on_the_ribbon_with_nothing_copied_warns_PasteMenuMessage_and_adds_nothing()
    {
        // GanttCommandModule.Paste: an empty clipboard.
        var (main, form) = Editing();
        using var _ = main;
        var plan = Plan(form);

        var told = Told(() => form.activityPasteBtn.PerformClick());

        Assert.NotNull(told);
        Assert.Contains(form.TextExtender.GetString("PasteMenuMessage"), told);
        Assert.Equal(plan, Plan(form));
    }

    [Fact]
    public void Switch_on_the_ribbon_with_three_selected_warns_with_the_count_and_swaps_nothing()
    {
        // ActivityCommandsViewModel.Switch: a selection of other than two activities.
        var (main, form) = Editing();
        using var _ = main;
        var three = form.Model.Activities.Where(a => !a.IsUnassigned() && !a.ReadOnly).Take(3).ToArray();
        Select(form, three);
        var plan = Plan(form);

        var told = Told(() => form.activitySwitchButton.PerformClick());

        Assert.NotNull(told);
        Assert.Contains(string.Format(form.TextExtender.GetString("ActivitySwitchMessage"), 3), told);
        Assert.Equal(plan, Plan(form));
    }

    [Fact]
    public void Ctrl_Z_and_Ctrl_Y_with_an_empty_history_change_nothing_and_leave_undo_and_redo_off()
    {
        // UndoHistory.Undo / Redo: an empty list returns without touching the plan.
        var (main, form) = Editing();
        using var _ = main;
        var plan = Plan(form);
        var key = typeof(SmartGanttForm).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)!;

        key.Invoke(form, new object[] { new Message(), Keys.Control | Keys.Z });
        key.Invoke(form, new object[] { new Message(), Keys.Control | Keys.Y });

        Assert.Equal(plan, Plan(form));
        Assert.False(form.UndoBtn.Enabled);
        Assert.False(form.RedoBtn.Enabled);
    }
}
