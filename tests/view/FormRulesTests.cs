/*
 * Builds each dialog directly, with no window or database, and checks the values it computes.
 * Every form gets a text extender over the program's resources. QuantityDivisionForm is driven
 * through a nested subclass that reaches its spin edits and handlers the way keys, the mouse wheel
 * and buttons reach them. Each test constructs its form in a using statement, so it is disposed at
 * the end.
 */
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.form;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The dialog rules the jobs rest on: QuantityDivisionForm's amounts, BreakAddForm's break range,
/// QuantityEditForm's range, ResourceGrid's picked resources and SameGridHighlight's row test.
/// </summary>
public class FormRulesTests
{
    private static ControlTextExtender Texts() => new("SyncPlanLite.Properties.Resources");

    /// <summary>
    /// Quantity is set through SetQuantity, not a property initializer, so the activity takes it by
    /// the same path the program uses.
    /// </summary>
    private static Activity Job(string resource, decimal quantity)
    {
        var activity = new Activity { ResourceCode = resource };
        activity.SetQuantity(quantity);
        return activity;
    }

    private sealed class Division : QuantityDivisionForm
    {
        public Division(decimal refQuantity, params Activity[] activities)
            : base(Texts(), "ITEM", activities.ToList(), refQuantity) { }

        /// <summary>
        /// Sorting by the name's zero-padded row number gives row order, so spinEdit002 sorts after
        /// spinEdit001.
        /// </summary>
        public decimal[] Amounts => GetSpinEdits().OrderBy(e => e.Name).Select(e => e.Value).ToArray();

        /// <summary>
        /// Setting Value and then calling SetSpinEditValue is how a typed entry reaches the form.
        /// Wheel sets Value alone.
        /// </summary>
        public void Type(int row, decimal value)
        {
            var edit = GetSpinEdits().Single(e => e.Name == $"spinEdit{row:000}");
            edit.Value = value;
            SetSpinEditValue(edit);
        }

        public void SameQuantity() => ButtonPanel_ApplySameQuantityClick(this, EventArgs.Empty);

        // A value changed without a key, as by the mouse wheel.
        public void Wheel(int row, decimal value) => GetSpinEdits().Single(e => e.Name == $"spinEdit{row:000}").Value = value;
    }

    [Fact]
    public void Dividing_one_job_gives_the_reference_quantity_and_the_rest()
    {
        using var form = new Division(3, Job("R1", 10));

        // With a reference of 3 on a job of 10, the second row gets the rest, 10 - 3 = 7.
        Assert.Equal(new[] { 3m, 7m }, form.Amounts);
    }

    [Fact]
    public void Moving_quantity_keeps_the_total_in_the_last_row_and_cuts_an_excess()
    {
        using var form = new Division(1, Job("R1", 30), Job("R2", 50), Job("R3", 20));

        form.Type(2, 40);
        // The total is 30 + 50 + 20 = 100, and the last row takes what is left: 100 - 30 - 40 =
        // 30. Typing 80 would make 110, so row 2 is cut to 70 and the last row drops to 0.
        Assert.Equal(new[] { 30m, 40m, 30m }, form.Amounts);

        form.Type(2, 80);
        Assert.Equal(new[] { 30m, 70m, 0m }, form.Amounts);

        form.Wheel(2, 50);
        // A wheel change without SetSpinEditValue still rebalances the rows: 100 - 30 - 50 = 20.
        Assert.Equal(new[] { 30m, 50m, 20m }, form.Amounts);
    }

    [Fact]
    public void The_same_quantity_is_the_rounded_share_of_the_total()
    {
        using var form = new Division(1, Job("R1", 4), Job("R2", 4), Job("R3", 2));

        form.SameQuantity();

        // The last row keeps the total: 3 + 3 + 4.
        Assert.Equal(new[] { 3m, 3m, 4m }, form.Amounts);

        using var uneven = new Division(1, Job("R1", 10), Job("R2", 80), Job("R3", 10));
        // 100 / 3 is 33.33, which rounds to 33, and the last row takes 100 - 66 = 34.
        uneven.SameQuantity();
        Assert.Equal(new[] { 33m, 33m, 34m }, uneven.Amounts);
    }

    /// <summary>
    /// Traced cases: seconds are dropped with no adjustment, 12:20 goes to 12:30, 12:08 goes to
    /// 12:15, 12:25 goes to 12:20, and 23:50 rolls over into the next day. Each end time is 60
    /// minutes after its start.
    /// </summary>
    [Theory]
    [InlineData(TimeAdjustmentModeCriteria.NoAdjustMode, "2026-03-02 12:07:45", "2026-03-02 12:07", "2026-03-02 13:07")]
    [InlineData(TimeAdjustmentModeCriteria.HalfHourMode, "2026-03-02 12:20", "2026-03-02 12:30", "2026-03-02 13:30")]
    [InlineData(TimeAdjustmentModeCriteria.QuarterHourMode, "2026-03-02 12:08", "2026-03-02 12:15", "2026-03-02 13:15")]
    [InlineData(TimeAdjustmentModeCriteria.TenMinutesMode, "2026-03-02 12:25", "2026-03-02 12:20", "2026-03-02 13:20")]
    [InlineData(TimeAdjustmentModeCriteria.HalfHourMode, "2026-03-02 23:50", "2026-03-03 00:00", "2026-03-03 01:00")]
    public void A_break_starts_at_the_adjusted_time_and_lasts_the_default_duration(
        TimeAdjustmentModeCriteria mode, string at, string start, string end)
    {
        var config = new BreakAddFormConfiguration { TimeAdjustmentMode = mode, DefaultBreakDuration = 60 };
        using var form = new BreakAddForm(config, Texts(), DateTime.Parse(at));

        Assert.Equal(DateTime.Parse(start), form.GetStartTime());
        Assert.Equal(DateTime.Parse(end), form.GetEndTime());
    }

    [Fact]
    public void The_resource_quantity_dialog_opens_on_a_quantity_over_100_and_takes_a_larger_one()
    {
        // 150 opens above 100, and setting the only NumericUpDown to 300 shows that the control's
        // maximum lets that value through.
        using var form = new QuantityEditForm(Texts(), new Resource { Quantity = 150, ResourceName = "M2" });
        Assert.Equal(150, form.GetQuantity());

        Window.Descendants(form).OfType<NumericUpDown>().Single().Value = 300;
        Assert.Equal(300, form.GetQuantity());
    }

    [Fact]
    public void The_resource_grid_gives_the_ticked_resources_in_list_order()
    {
        using var grid = new ResourceGrid();
        var resources = new List<Resource>
        {
            new() { ResourceCode = "R1", DivisionCode = "D1" },
            new() { ResourceCode = "R2", DivisionCode = "D2" },
            new() { ResourceCode = "R3", DivisionCode = "D1" },
        };
        // Only D1 has a division name here, so R2's division has none.
        grid.Initialize(Texts(), new Dictionary<string, string> { ["D1"] = "Pressing" }, resources);
        Assert.Empty(grid.GetSelectResourceCodes());

        grid.CheckedResource(resources[2]);
        grid.CheckedResource(resources[0]);

        // R3 is ticked before R1, yet the codes come back in list order.
        Assert.Equal(new[] { "R1", "R3" }, grid.GetSelectResourceCodes());
    }

    [Theory]
    [InlineData("==", null, "A", "A", true)]
    [InlineData("==", null, "A", "B", false)]
    [InlineData("==", "B", "A", "B", true)]   // a constant criterion replaces the column
    [InlineData(">", "", "5", "3", true)]      // an empty constant counts as none
    [InlineData(">", null, "1.5", "1.25", true)] // short decimals compare as numbers, not as dates
    [InlineData(Comparator.Blank, null, "A", " ", true)]
    [InlineData("~", null, "A", "A", false)]   // an unknown operator never matches
    public void A_row_is_highlighted_when_its_target_compares_with_the_criterion(
        string op, string constant, string criterion, string target, bool matches)
    {
        var info = new HighlightConditionInfo { TargetColumn = "T", CriterionColumn = "C", Operator = op, CriterionValue = constant };

        // Matches is static, so a row test needs no grid; only the operator, the constant and the
        // two values decide it.
        Assert.Equal(matches, SameGridHighlight.Matches(info, criterion, target));
    }
}
