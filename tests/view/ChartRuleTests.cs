using System.Reflection;
using SyncGantt.Controls;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The rules the chart jobs rest on: the refusals and branches of the detail charts
/// under the SyncGantt view and of the inventory grid (ChartModule, InventoryGridModule and the
/// host calls of SmartGanttForm they go through), each run from the ribbon item, the grid's
/// switch or the bar click the window wires, on the demo plan in memory (nothing saved). Each
/// test asserts the toast or result the code gives and the state of the charts, grid and plan
/// it leaves.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ChartRuleTests : IDisposable
{
    // Each window loads over many pooled connections; they are closed after each test.
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>Clicks the bar of an activity that fits on the chart canvas, as the planner selects it.</summary>
    private static Activity ClickBar(SmartGanttForm form, Func<Activity, bool> fits)
    {
        var (activity, rect, canvas) = BarInView(form, fits);
        var at = new MouseEventArgs(MouseButtons.Left, 1, (int)(rect.Left + rect.Width / 2), (int)(rect.Top + rect.Height / 2), 0);
        canvas.GetType().GetMethod("OnMouseDown", Any)!.Invoke(canvas, new object[] { at });
        canvas.GetType().GetMethod("OnMouseUp", Any)!.Invoke(canvas, new object[] { at });
        Application.DoEvents();
        return activity;
    }

    /// <summary>Gives the model one stock trend per material of the activity, as a stock calculation leaves them.</summary>
    private static void Stock(SmartGanttForm form, Activity activity)
    {
        foreach (var bom in activity.Boms)
            form.Model.InventoryTrends[bom.ItemCode] = new List<InventoryTrend>
            {
                new(activity.PlantCode, bom.ItemCode, bom.ItemName, 1, activity.StartTime, 10),
                new(activity.PlantCode, bom.ItemCode, bom.ItemName, 1, activity.StartTime.AddDays(1), 4),
            };
    }

    private static List<System.Data.DataRow> Rows(SmartGanttForm form)
        => form.inventoryDataGrid.DataSource.Rows.Cast<System.Data.DataRow>().ToList();

    [Fact]
    public void While_chart_data_is_calculated_a_bar_click_closes_the_open_histogram_and_the_detail_charts_switch_back_off_with_CalculatingChartData_but_the_S_curve_opens()
    {
        // ChartModule: LoadingHistogram (the flag ScenarioModule.LoadDetailChartData and
        // RecalcDetailChartData raise) makes UpdateDetailView close the load chart on a new
        // selection and refuses the histogram, inventory, human, sub-resource and custom charts;
        // the S-curve has no busy check.
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        form.histogramBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.ResourceHistogram), Aux(form));
        form.LoadingDetailChartData = true;

        var activity = ClickBar(form, a => true);
        Assert.Equal(new[] { activity.Id.ToString() }, form.SyncGanttView.GetSelectNodeIds());
        Assert.False(form.histogramBtn.Checked);
        Assert.False(Aux(form).Visible);
        Assert.True(Toasted(form, "CalculatingChartData"));

        foreach (var button in new[] { form.histogramBtn, form.invChartBtn, form.humanChartBtn, form.subResourceChartBtn, form.customChartBtn })
        {
            button.PerformClick();
            Assert.False(button.Checked);
            Assert.False(Aux(form).Visible);
        }
        Assert.True(form.LoadingDetailChartData);

        form.sCurveChartBtn.PerformClick();
        Assert.True(form.sCurveChartBtn.Checked);
        Assert.Equal((true, AuxChartMode.SCurve), Aux(form));
    }

    [Fact]
    public void The_inventory_chart_over_its_full_load_limit_with_nothing_selected_opens_empty_and_tells_InventoryChartSelectItemMsg()
    {
        // GanttViewModule.ResolveInventoryProjectionItems: more trend items than the limit and no
        // selected or searched item gives an empty item list; ChartModule still opens the chart.
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        Assert.True(form.Model.InventoryTrends.Count > 1);
        form.SystemConfig.InventoryChartFullLoadItemLimit = 1;

        form.invChartBtn.PerformClick();

        Assert.True(Toasted(form, "InventoryChartSelectItemMsg"));
        Assert.True(form.invChartBtn.Checked);
        Assert.Equal((true, AuxChartMode.InventoryTrend), Aux(form));
        Assert.Empty((System.Collections.ICollection)typeof(GanttChartControl).GetProperty("InventoryPoints", Any)!.GetValue(Chart(form)));
    }

    [Fact]
    public void The_inventory_grid_with_no_bar_selected_tells_SelectActivityInvChart_and_lists_nothing()
    {
        // InventoryGridModule.SearchInvGrid: no selected activity on the SyncGantt view.
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        form.SyncGanttView.ClearSelectNodeIds(true);
        Application.DoEvents();

        form.invGridToggleSwitch.Checked = true;

        Assert.True(Toasted(form, "SelectActivityInvChart"));
        Assert.True(form.inventoryDataGrid.Visible);
        Assert.Empty(Rows(form));
        // The switch turns the inventory chart on as well.
        Assert.True(form.invChartBtn.Checked);
    }

    [Fact]
    public void Closing_the_inventory_chart_with_its_grid_on_empties_the_inventory_grid_and_hides_its_panel_but_leaves_the_switch_on()
    {
        // ChartModule.InvChartBtn_CheckedChangedBody, off branch with the grid switch on: HideInvGridPanel.
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        var activity = ClickBar(form, a => a.Boms.Any());
        Stock(form, activity);
        form.invGridToggleSwitch.Checked = true;
        Assert.NotEmpty(Rows(form));

        form.invChartBtn.PerformClick();

        Assert.False(form.invChartBtn.Checked);
        Assert.False(Aux(form).Visible);
        Assert.Empty(Rows(form));
        Assert.False(form.inventoryDataGrid.Visible);
        Assert.Equal(DevExpress.XtraBars.Docking.DockVisibility.Hidden, form.GridDockPanel.Visibility);
        // The switch stays on, as HideInvGridPanel leaves it.
        Assert.True(form.invGridToggleSwitch.Checked);
    }

    [Fact]
    public void Clicking_another_bar_with_the_inventory_chart_and_grid_on_lists_the_stock_of_that_bar_materials()
    {
        // ChartModule.UpdateDetailView: with the inventory chart and its grid on, a new selection
        // searches the grid again (SearchInvGrid on the SyncGantt view's selection).
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        var first = ClickBar(form, a => a.Boms.Any());
        var codes = first.Boms.Select(b => b.ItemCode).ToHashSet();
        // A bar of other materials (the demo's other level of its bill of materials).
        var second = form.Model.Activities.Where(a => !a.IsUnassigned() && !a.Boms.Select(b => b.ItemCode).ToHashSet().SetEquals(codes))
            .OrderByDescending(a => a.Boms.Any()).First();
        Stock(form, first);
        Stock(form, second);
        form.invGridToggleSwitch.Checked = true;
        Assert.Equal(codes.OrderBy(c => c), Rows(form).Select(r => r["itemCode"].ToString()).Distinct().OrderBy(c => c));

        ClickBar(form, a => a.Id == second.Id);

        Assert.Equal(second.Boms.Select(b => b.ItemCode).Distinct().OrderBy(c => c), Rows(form).Select(r => r["itemCode"].ToString()).Distinct().OrderBy(c => c));
        Assert.False(Toasted(form, "SelectActivityInvChart"));
    }

    [Fact]
    public void The_inventory_grid_orientation_switch_lays_the_stock_out_per_day_its_detail_switch_adds_incoming_and_used_rows_and_back_to_the_list_turns_detail_off()
    {
        // InventoryGridModule: the orientation switch (per-day table), the detail switch (three
        // rows per item), and the list again (the detail switch disabled and unchecked).
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        var activity = ClickBar(form, a => a.Boms.Any());
        Stock(form, activity);
        form.invGridToggleSwitch.Checked = true;
        var orientation = form.InvGridOrientationSwitch;
        var detail = form.InvGridShowDetailSwitch;
        Assert.False(detail.Enabled);

        orientation.Checked = true;
        var table = form.inventoryDataGrid.DataSource;
        var day = activity.StartTime.Date.ToString("yyyy-MM-dd");
        Assert.Contains(day, table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
        Assert.False(table.Columns.Contains("startTime"));
        Assert.Equal(activity.Boms.Select(b => b.ItemCode).Distinct().Count(), table.Rows.Count);
        Assert.True(detail.Enabled);

        detail.Checked = true;
        table = form.inventoryDataGrid.DataSource;
        Assert.Equal(new[] { "재고", "입고", "사용" }, table.Rows.Cast<System.Data.DataRow>().Take(3).Select(r => r["rowType"].ToString()));

        orientation.Checked = false;
        Assert.False(detail.Enabled);
        Assert.False(detail.Checked);
        Assert.True(form.inventoryDataGrid.DataSource.Columns.Contains("startTime"));
        Assert.Equal(2 * activity.Boms.Select(b => b.ItemCode).Distinct().Count(), Rows(form).Count);
    }

    /// <summary>Presses OK on the chart's choice list as it opened, without changing its rows.</summary>
    private static bool Accept(Form box)
    {
        if (box is not ChartSelectListForm) return false;
        ((IButtonControl)box.AcceptButton).PerformClick();
        return true;
    }

    [Fact]
    public void The_item_choice_cancelled_keeps_the_chosen_items_and_opened_again_offers_them_chosen_so_OK_keeps_them()
    {
        // ChartModule.CurveSearchBtn_ItemClickBody: Cancel changes nothing; the chosen items go into
        // the list as selected rows (ChartSelectListForm's load), so OK alone keeps them.
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        form.invChartBtn.PerformClick();
        // One item chosen before, as an earlier choice leaves it; the search text is empty: every item is listed.
        var code = form.Model.LoadItemCodes("").Skip(1).First().Key;
        form.SelectedItems = new List<string> { code };
        form.curveText.EditValue = "";

        Answering(DialogResult.Cancel, () => form.curveSearchBtn.PerformClick());
        Assert.Equal(new[] { code }, form.SelectedItems);

        InDialog(Accept, () => form.curveSearchBtn.PerformClick());
        Assert.Equal(new[] { code }, form.SelectedItems);
        Assert.Equal(new[] { code }, Chart(form).InventoryVisibleItemCodes);
    }

    [Fact]
    public void With_the_ribbon_settings_off_the_inventory_and_human_charts_open_without_their_item_search_recalculate_button_and_people_filter()
    {
        // ChartModule.SetVisibleCurveFilter and the human chart's filter: Ribbon.CurveSearchGroupVisible,
        // CalcInvBtnVisible and HumanResourceGroupVisible off hide them though the chart is open.
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        form.SystemConfig.Ribbon.CurveSearchGroupVisible = false;
        form.SystemConfig.Ribbon.CalcInvBtnVisible = false;
        form.SystemConfig.Ribbon.HumanResourceGroupVisible = false;

        form.invChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.InventoryTrend), Aux(form));
        Assert.False(form.CurveSearchGroup.Visible);
        Assert.False(form.calcInvBtn.Visible);

        form.humanChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.HumanResource), Aux(form));
        Assert.False(form.invChartBtn.Checked);
        Assert.False(form.HumanResourceGroup.Visible);
        Assert.False(form.HumanResourceGroup.Enabled);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void A_bar_dragged_with_the_histogram_open_recalculates_its_load_but_with_only_the_S_curve_open_leaves_it_pending(bool histogram, bool pending)
    {
        // The drag's command (SmartGanttForm.ExecuteCommand) and undo -> ChartModule.RecalcDetailChartData:
        // IsVisibleChart leaves the S-curve out, so nothing is recalculated; the histogram's branch
        // recalculates and clears the targets, and the chart stays open and usable.
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        form.EditModeBtn.Checked = true;
        (histogram ? form.histogramBtn : form.sCurveChartBtn).PerformClick();
        Assert.False(form.Model.NeedRecalcHistogram());
        var (activity, rect, canvas) = BarInView(form, a => !a.IsFixed && !a.ReadOnly);
        var before = activity.StartTime;

        Drag(canvas, rect, 120);

        Assert.True(form.Model.GetActivityById(activity.Id).StartTime > before);
        Assert.True(form.Model.Dirty);
        Assert.Equal(pending, form.Model.NeedRecalcHistogram());
        Assert.Equal(histogram, form.histogramBtn.Checked);
        Assert.True(Aux(form).Visible);
        Assert.False(form.LoadingDetailChartData);

        // Undo (SmartGanttForm.Undo) recalculates the same way.
        form.undoBtn.PerformClick();
        Assert.Equal(before, form.Model.GetActivityById(activity.Id).StartTime);
        Assert.Equal(pending, form.Model.NeedRecalcHistogram());
        Assert.False(form.LoadingDetailChartData);
    }

    [Fact]
    public void The_people_choice_with_a_bar_selected_offers_only_the_groups_the_bar_needs_on_its_own_resource_and_OK_keeps_only_those()
    {
        // ChartModule.HumanResourceSearchBtn_ItemClickBody: with a node selected, the rows are the
        // activity's Boh groups on its own resource (not every group of the model); the chosen
        // curves are replaced by the rows OK leaves selected.
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        form.humanChartBtn.PerformClick();
        var activity = ClickBar(form, a => true);
        // People the demo lacks, as a load of the scenario's people and the activity's bill of hours gives them.
        var own = new KeyValuePair<string, string>("D1", "WELD");
        var other = new KeyValuePair<string, string>("D2", "CUT");
        foreach (var key in new[] { own, other })
            form.Model.HumanResources[key] = new List<HumanResource> { new() { PlantCode = activity.PlantCode, DivisionCode = key.Key, SkillCode = key.Value } };
        activity.Bohs = new List<Boh>
        {
            new() { ResourceCode = activity.ResourceCode, DivisionCode = own.Key, SkillCode = own.Value },
            new() { ResourceCode = activity.ResourceCode + "-OTHER", DivisionCode = other.Key, SkillCode = other.Value },
        };
        form.SelectedCurves = new List<string> { Boh.GetCurveName(own), Boh.GetCurveName(other) };

        var listed = new List<string>();
        InDialog(box =>
        {
            if (box is not ChartSelectListForm) return false;
            var grid = (DevExpress.XtraGrid.Views.Grid.GridView)typeof(ChartSelectListForm).GetField("dataGridView", Any)!.GetValue(box);
            for (var row = 0; row < grid.RowCount; row++) listed.Add($"{grid.GetRowCellValue(row, "Code1Column")}#{grid.GetRowCellValue(row, "Code2Column")}");
            return Accept(box);
        }, () => form.humanResourceSearchBtn.PerformClick());

        Assert.Equal(new[] { Boh.GetCurveName(own) }, listed);
        Assert.Equal(new[] { Boh.GetCurveName(own) }, form.SelectedCurves);
        Assert.Single(Chart(form).HumanResourceVisibleCodes);
    }
}
