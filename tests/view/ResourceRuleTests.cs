using System.ComponentModel;
using System.Reflection;
using SyncGantt.Models.Events;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.control;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The rules the resource and calendar jobs rest on: the refusals and error paths of
/// the resource-row and chart menus (ResourceModule's guards, ResourceEditService, the break edit
/// of SmartGanttForm and its ResourceBreakEditForm, DailyWorktimeForm) and the branches of the
/// ribbon's resource filter (ResourceFilterModule), on the demo plan in memory (nothing saved).
/// Each test asserts the message, toast or dialog the code gives and that the resources, breaks,
/// calendars and the undo history are left as the code leaves them.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ResourceRuleTests : IDisposable
{
    // Each window loads over many pooled connections; they are closed after each test.
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    private static DateTime Local(int day, int hour) => new(2025, 3, day, hour, 0, 0);

    /// <summary>One modal form the job opens: which it is and what the planner does in it.</summary>
    private sealed record Step(Func<Form, bool> Is, Action<Form> Work);

    private static bool IsBox(Form form) => form.GetType() == typeof(Form) || form.GetType().Name == "MessageBoxForm";

    /// <summary>A message box (XtraMessageBox, or Mono's MessageBox) answered with the given button.</summary>
    private static Step Box(DialogResult answer) => new(IsBox, f => f.DialogResult = answer);

    private static Step In<T>(Action<T> work) where T : Form => new(f => f is T, f => work((T)f));

    /// <summary>
    /// Runs the action and works the modal forms it opens in turn, each by the next step, posted
    /// to the form so that a box the work opens is worked too; returns the texts of the message
    /// boxes shown. A form no step expects is recorded and cancelled after half a second, and fails
    /// the test, as does a step whose form never opened.
    /// </summary>
    private static List<string> Working(Action action, params Step[] steps)
    {
        var told = new List<string>();
        var unexpected = new List<string>();
        var next = 0;
        (Form Form, int Ticks) waiting = (null, 0);
        using var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (top == null) return;
            string Text() => string.Join(" ", Descendants(top).Select(c => c.Text)
                .Concat(top.GetType().GetFields(Any).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(top))));
            if (next < steps.Length && steps[next].Is(top))
            {
                var step = steps[next++];
                if (IsBox(top)) told.Add(Text());
                top.BeginInvoke(new Action(() => step.Work(top)));
                waiting = (null, 0);
                return;
            }
            waiting = waiting.Form == top ? (top, waiting.Ticks + 1) : (top, 1);
            if (waiting.Ticks < 5) return;
            unexpected.Add(top.GetType().Name + ": " + Text());
            top.BeginInvoke(new Action(() => top.DialogResult = DialogResult.Cancel));
            waiting = (null, 0);
        };
        timer.Start();
        action();
        Assert.Empty(unexpected);
        Assert.Equal(steps.Length, next);
        return told;
    }

    private static void Ok(Form dialog) => ((IButtonControl)dialog.AcceptButton).PerformClick();

    private static void Cancel(Form dialog) => dialog.DialogResult = DialogResult.Cancel;

    /// <summary>The resource's breaks as (start, end, removed), to see them unchanged.</summary>
    private static List<(DateTime, DateTime, bool)> Breaks(SmartGanttForm form, string resourceCode)
        => form.Model.GetResource(resourceCode).NonWorkingIntervals.Select(b => (b.StartTime, b.EndTime, b.Removed)).ToList();

    private static List<(DateTime, DateTime)> DayBreaks(SmartGanttForm form, string resourceCode, DateTime dayStart)
        => form.Model.GetResource(resourceCode).NonWorkingIntervals
            .Where(b => !b.Removed && b.StartTime < dayStart.AddDays(1) && b.EndTime > dayStart)
            .Select(b => (b.StartTime, b.EndTime)).OrderBy(b => b.StartTime).ToList();

    [Theory]
    [InlineData("BreakAddMenu")]               // ResourceModule.TryGetSyncGanttEditableResource
    [InlineData("BreakEditMenu")]              // SmartGanttForm.MainGantt_BreakCalendarEditMenuClick
    [InlineData("ResourceNoAutoPlanEditMenu")] // SmartGanttForm.ExecuteCommand (the command is undoable)
    public void Resource_menus_with_editing_off_tell_NotEditableMsg_open_no_dialog_and_leave_the_resource(string item)
    {
        // Each menu meets its own guard (the rows' comments) before any dialog: a box, no change.
        var (main, form) = Editing(false);
        using var _ = main;
        var breaks = Breaks(form, "M1");
        var noAutoPlan = form.Model.GetResource("M1").NoAutoPlan;
        var group = item == "ResourceNoAutoPlanEditMenu";

        var told = Working(() => Menu(form, group ? ContextMenuTargetKind.Group : ContextMenuTargetKind.Diagram, "M1", group ? null : Local(3, 10), item),
            Box(DialogResult.OK));

        Assert.Contains(form.TextExtender.GetString("NotEditableMsg"), Assert.Single(told));
        Assert.Equal(breaks, Breaks(form, "M1"));
        Assert.Equal(noAutoPlan, form.Model.GetResource("M1").NoAutoPlan);
        Assert.False(form.UndoHistory.CanUndo);
    }

    [Theory]
    [InlineData("BreakAddMenu")]
    [InlineData("BreakEditMenu")]
    public void Break_menus_on_a_resource_without_write_right_toast_AccessRightMsg_and_open_no_dialog(string item)
    {
        // Model.IsEditableResource: without full access and with no division right the resource is
        // not editable; the guard tells it by toast, no box and no break dialog.
        var (main, form) = Editing();
        using var _ = main;
        form.Model.FullAccessRight = false;
        var breaks = Breaks(form, "M1");

        var told = Working(() => Menu(form, ContextMenuTargetKind.Diagram, "M1", Local(3, 10), item));

        Assert.Empty(told);
        Assert.True(Toasted(form, "AccessRightMsg"));
        Assert.Equal(breaks, Breaks(form, "M1"));
        Assert.False(form.UndoHistory.CanUndo);
    }

    [Theory]
    [InlineData(12, "이미 동일한 휴식 시간이 등록되어 있습니다.")]          // 12:00-13:00 is M1's lunch: Duplicated
    [InlineData(18, "입력한 시간은 이미 등록된 휴식 시간에 포함됩니다.")]   // 18:00-19:00 lies in the night: Contained
    public void Break_add_over_a_break_of_the_resource_is_refused_with_the_code_s_message_and_adds_nothing(int hour, string message)
    {
        // GanttModel.AddResourceBreak's Duplicated and Contained results: ResourceEditService tells
        // them in a box and returns false, so nothing is added and no undo entry is made.
        var (main, form) = Editing();
        using var _ = main;
        var breaks = Breaks(form, "M1");

        var told = Working(() => Menu(form, ContextMenuTargetKind.Diagram, "M1", Local(3, hour), "BreakAddMenu"),
            In<BreakAddForm>(Ok), Box(DialogResult.OK));

        Assert.Contains(message, Assert.Single(told));
        Assert.Equal(breaks, Breaks(form, "M1"));
        Assert.False(form.UndoHistory.CanUndo);
    }

    [Theory]
    [InlineData(false, "BreakEndTimeBeforeStartTime")] // the break ends at its start
    [InlineData(true, "BreakOutOfScenarioPeriod")]     // the break ends after the scenario
    public void Break_edit_dialog_refuses_a_break_ending_before_its_start_or_out_of_the_scenario_and_writes_nothing(bool pastScenario, string message)
    {
        // ResourceBreakEditForm's OK checks each row and warns before anything is written; it sets
        // DialogResult None to stay open for a correction, and the planner cancels it.
        var (main, form) = Editing();
        using var _ = main;
        var breaks = Breaks(form, "A1");
        var end = pastScenario ? form.Model.ActiveScenario.EndTime.AddHours(1) : (DateTime?)null;

        var told = Working(() => Menu(form, ContextMenuTargetKind.Diagram, "A1", Local(3, 10), "BreakEditMenu"),
            In<ResourceBreakEditForm>(d =>
            {
                var row = Descendants(d).OfType<DevExpress.XtraGrid.GridControl>().Select(g => g.DataSource)
                    .OfType<BindingList<ResourceBreakEditForm.BreakRow>>().Single().First();
                row.EndTime = end ?? row.StartTime;
                Ok(d);
            }),
            Box(DialogResult.OK), In<ResourceBreakEditForm>(Cancel));

        Assert.Contains(form.TextExtender.GetString(message), Assert.Single(told));
        Assert.Equal(breaks, Breaks(form, "A1"));
        Assert.False(form.Model.Dirty);
        Assert.False(form.UndoHistory.CanUndo);
    }

    [Fact]
    public void Break_edit_with_another_resource_ticked_gives_it_the_breaks_of_the_day_and_leaves_its_other_days()
    {
        // SmartGanttForm.EditResourceBreak: UpdateResources (the ticked resources) get the edited
        // day's breaks (UpdateResourceNonWorkingIntervals); the edited resource gets the new break.
        var (main, form) = Editing();
        using var _ = main;
        var day = Local(3, 8);
        var m2Before = Breaks(form, "M2").Where(b => !(b.Item1 < day.AddDays(1) && b.Item2 > day)).ToList();

        Working(() => Menu(form, ContextMenuTargetKind.Diagram, "A1", Local(3, 10), "BreakEditMenu"),
            In<ResourceBreakEditForm>(d =>
            {
                Descendants(d).OfType<Button>().Single(b => b.Name == "addButton").PerformClick();
                Descendants(d).OfType<ResourceGrid>().Single().CheckedResource(form.Model.GetResource("M2"));
                Ok(d);
            }));

        var a1 = DayBreaks(form, "A1", day);
        Assert.Contains((Local(3, 8), Local(3, 9)), a1);
        Assert.Equal(a1, DayBreaks(form, "M2", day));
        Assert.All(m2Before, b => Assert.Contains(b, Breaks(form, "M2")));
        Assert.True(form.UndoHistory.CanUndo);
    }

    [Fact]
    public void Resource_quantity_is_kept_with_nothing_selected_a_cancelled_dialog_or_an_unchanged_quantity()
    {
        // ResourceModule.ResourceQuantityEditBtn_ItemClickBody: no resource row selected ->
        // SelectResourceMessage; ResourceEditService.ResourceQuantityEdit: Cancel, or OK while the
        // dialog is not Dirty, return false.
        var (main, form) = Editing();
        using var _ = main;
        var view = form.SyncGanttView;
        var gantt = (SyncGantt.Controls.GanttChartControl)view.GetType().GetField("_gantt", Any)!.GetValue(view);
        gantt.GetGanttGridView().ClearSelection();
        var quantity = form.Model.GetResource("M2").Quantity;

        form.resourceQuantityEditBtn.PerformClick();
        Assert.True(Toasted(form, "SelectResourceMessage"));

        Working(() => Menu(form, ContextMenuTargetKind.Group, "M2", null, "ResourceQuantityEditMenu"),
            In<QuantityEditForm>(d => d.DialogResult = DialogResult.Cancel));
        bool? dirty = null;
        Working(() => Menu(form, ContextMenuTargetKind.Group, "M2", null, "ResourceQuantityEditMenu"),
            In<QuantityEditForm>(d => { dirty = d.Dirty; Ok(d); }));

        Assert.False(dirty);
        Assert.Equal(quantity, form.Model.GetResource("M2").Quantity);
        Assert.False(form.Model.Dirty);
        Assert.False(form.UndoHistory.CanUndo);
    }

    [Fact]
    public void Daily_worktime_delete_tells_DailyWorktimeNoDelete_on_a_day_without_own_calendar_and_keeps_one_answered_No()
    {
        // ResourceEditService.DeleteDailyWorktime / GanttModel.LoadWorkCalendar: M2 has no calendar
        // of its own on 2025-03-05 (only the plant's "*"), also when it got one for 2025-03-03 in
        // this session; M1's own calendar of 2025-03-03 stays when the question is answered No.
        var (main, form) = Editing();
        using var _ = main;
        Working(() => Menu(form, ContextMenuTargetKind.Diagram, "M2", Local(3, 10), "DailyWorktimeMenu"),
            In<DailyWorktimeForm>(d => { Descendants(d).OfType<DevExpress.XtraEditors.RadioGroup>().Single().EditValue = "DAY"; Ok(d); }));
        var calendars = form.Model.WorkCalendars.Select(c => (c.ResourceCode, c.WorkDate, c.Removed)).ToList();
        Assert.Contains(("M2", (DateTime?)Local(3, 8), false), calendars);
        var m1 = Breaks(form, "M1");
        var m2 = Breaks(form, "M2");

        var none = Working(() => Menu(form, ContextMenuTargetKind.Diagram, "M2", Local(5, 10), "DailyWorktimeDeleteMenu"),
            Box(DialogResult.OK));
        var asked = Working(() => Menu(form, ContextMenuTargetKind.Diagram, "M1", Local(3, 10), "DailyWorktimeDeleteMenu"),
            Box(DialogResult.No));

        Assert.Contains(form.TextExtender.GetString("DailyWorktimeNoDelete"), Assert.Single(none));
        // The question names the day's pattern and, as M1 has a parent calendar (the plant's), the one it falls back to.
        Assert.Contains(form.TextExtender.GetString("DailyWorktimeDeleteMsg"), Assert.Single(asked));
        Assert.Contains(form.TextExtender.GetString("DailyWorktimeDeleteMsg2"), asked[0]);
        Assert.Equal(calendars, form.Model.WorkCalendars.Select(c => (c.ResourceCode, c.WorkDate, c.Removed)).ToList());
        Assert.Equal(m1, Breaks(form, "M1"));
        Assert.Equal(m2, Breaks(form, "M2"));
    }

    [Theory]
    [InlineData(DialogResult.Cancel)] // the planner goes back to pick a pattern
    [InlineData(DialogResult.OK)]     // the planner gives up: the dialog closes as Cancel
    public void Daily_worktime_with_no_pattern_picked_asks_NotSelectDailyWorktime_and_applies_nothing(DialogResult answer)
    {
        // DailyWorktimeForm.ButtonPanel1_OkClick with no pattern: either answer leaves the work
        // calendars and the breaks as they were, and no undo entry (after Cancel the dialog stays
        // open, and the planner cancels it).
        var (main, form) = Editing();
        using var _ = main;
        var calendars = form.Model.WorkCalendars.Count;
        var breaks = Breaks(form, "M2");

        var steps = new List<Step> { In<DailyWorktimeForm>(Ok), Box(answer) };
        if (answer == DialogResult.Cancel) steps.Add(In<DailyWorktimeForm>(Cancel));
        var told = Working(() => Menu(form, ContextMenuTargetKind.Diagram, "M2", Local(3, 10), "DailyWorktimeMenu"), steps.ToArray());

        Assert.Contains(form.TextExtender.GetString("NotSelectDailyWorktime"), Assert.Single(told));
        Assert.Equal(calendars, form.Model.WorkCalendars.Count);
        Assert.Equal(breaks, Breaks(form, "M2"));
        Assert.False(form.UndoHistory.CanUndo);
    }

    [Fact]
    public void Resource_filter_restores_the_saved_filter_at_the_first_popup_and_drops_a_group_when_its_row_is_unselected_or_all_are_cleared()
    {
        // ResourceFilterModule: Popup with InitResourceFilter selects the rows of the saved codes;
        // an unselected row removes its whole division; a bulk change (ControllerRow
        // InvalidRowHandle) rebuilds the filter from the selected rows; the empty filter reads "ResourceFilter".
        var (main, _) = Window.StartWithDemo();
        using var __ = main;
        Window.Show(main);
        Application.DoEvents();
        var form = main.SmartGantt;
        var filter = form.UserConfig.ResourceFilter;
        var saved = filter.ToList();
        try
        {
            filter.Clear();
            filter.AddRange(new[] { "M1", "M2" });
            // As at a plan's load, the saved filter is applied to the shown chart.
            form.SetResourceFilter();
            Assert.Equal(new[] { "M1", "M2" }, ShownRows(form));
            var editor = Descendants(form).OfType<DevExpress.XtraEditors.GridLookUpEdit>().Single(e => e.Properties == form.repositoryItemGridLookUpEdit1);
            var view = form.repositoryItemGridLookUpEdit1.View;

            editor.ShowPopup();
            ((ComboBox)editor.Controls[0]).DroppedDown = false;
            int Row(string division) => Enumerable.Range(0, view.DataRowCount).Single(i => ((Resource)view.GetRow(i)).DivisionCode == division);
            Assert.True(view.IsRowSelected(Row("D1")));
            Assert.False(view.IsRowSelected(Row("D2")));
            Assert.Equal(new[] { "M1", "M2" }, filter.OrderBy(c => c));

            view.SelectRow(Row("D2"));
            view.UnselectRow(Row("D1"));
            Assert.Equal(new[] { "A1" }, filter);

            view.ClearSelection();
            Assert.Empty(filter);
            editor.Refresh();
            Assert.Equal(form.TextExtender.GetString("ResourceFilter"), editor.Text);
        }
        finally
        {
            filter.Clear();
            filter.AddRange(saved);
        }
    }
}
