/*
 * Drives the detail charts under the planning chart end to end through their ribbon buttons,
 * checking which auxiliary chart mode shows and what data the chart control and the model hold.
 * Each test starts a window with the shared Window helpers, either on the demo data or on the test
 * database, and disposes it through using. Private members of GanttChartControl,
 * ChartSelectListForm and the hybrid view are read by reflection. Application.DoEvents is called
 * wherever layout, scrolling or docking must settle before the next step. The test that saves ends
 * by clearing the connection pools and constructing a new PlanDatabase.
 */
using System.Reflection;
using SyncGantt.Controls;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// "Charts" and the order chart and hybrid view of "View": the detail charts under the
/// chart the window shows (the SyncGantt view), run from the ribbon items the designer wires.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ChartJobTests : IDisposable
{
    /// <summary>
    /// Each window opens pooled MySqlConnector connections, and clearing every pool after each test
    /// closes them.
    /// </summary>
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    /// <summary>
    /// Covers instance members of any visibility, so reflection reaches the chart's private fields,
    /// properties and methods.
    /// </summary>
    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// Reads a collection property of the chart control by name, such as "InventoryPoints". A
    /// misspelled name makes GetProperty return null, so the ! dereference throws instead of
    /// yielding an empty result.
    /// </summary>
    private static System.Collections.ICollection Loaded(SmartGanttForm form, string list)
        => (System.Collections.ICollection)typeof(GanttChartControl).GetProperty(list, Any)!.GetValue(Chart(form));

    /// <summary>Picks the first row of the chart's choice list and presses OK.</summary>
    private static bool PickFirst(Form box)
    {
        // Returns false for any other form and leaves it untouched.
        if (box is not ChartSelectListForm list) return false;
        // The grid view is a private field of the list form.
        var grid = (DevExpress.XtraGrid.Views.Grid.GridView)typeof(ChartSelectListForm).GetField("dataGridView", Any)!.GetValue(list);
        // On an empty list no row is selected, but OK is still pressed, so the dialog closes with
        // nothing chosen.
        if (grid.RowCount > 0)
        {
            // Clearing first drops any rows the form preselected, so row 0 ends up as the only
            // selection.
            grid.ClearSelection();
            grid.SelectRow(0);
        }
        ((IButtonControl)list.AcceptButton).PerformClick();
        return true;
    }

    /// <summary>
    /// The window on the test database (the demo's people, jig and plan guide as db/data.sql ships
    /// them), shown as <see cref="Window.ShownWithChartData"/> shows it.
    /// </summary>
    private static (MainForm Main, Window.Loop Loop, SmartGanttForm Form) ShownWithChartDataOnTestDatabase()
    {
        // Starts the window without showing it, logs in on the test database and runs the plan
        // search on the helper loop. The search must report true.
        var (main, loop) = Window.Start();
        var form = main.SmartGantt;
        LogInOnTestDatabase(form);
        Assert.True(loop.Run(form.SearchGanttAsync(false)));
        // ContinueWith turns the load into a task that always yields true, so the loop waits for
        // it whether it succeeds or faults, and its outcome is not asserted.
        loop.Run(form.ScenarioModule.LoadDetailChartData().ContinueWith(_ => true));
        // The window is shown only after loading and then resized, so bars are laid out at a fixed
        // window size.
        Window.Show(main);
        main.Size = new Size(1600, 1000);
        Application.DoEvents();
        return (main, loop, form);
    }

    [Fact]
    public void The_histogram_button_shows_the_resource_load_under_the_chart()
    {
        var (main, _, form) = ShownWithChartData();
        using var _ = main;

        form.histogramBtn.PerformClick();
        Assert.True(form.histogramBtn.Checked);
        Assert.Equal((true, AuxChartMode.ResourceHistogram), Aux(form));
        // Opening the histogram computes the load, so nothing is left pending.
        Assert.False(form.Model.NeedRecalcHistogram());

        // The same button toggles, and a second click closes the auxiliary chart.
        form.histogramBtn.PerformClick();
        Assert.False(Aux(form).Visible);
    }

    [Fact]
    public void The_inventory_chart_shows_the_trends_and_its_items_are_chosen_removed_and_put_on_a_log_scale()
    {
        var (main, _, form) = ShownWithChartData();
        using var _ = main;

        form.invChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.InventoryTrend), Aux(form));
        Assert.NotEmpty(form.Model.InventoryTrends);
        Assert.NotEmpty(Loaded(form, "InventoryPoints"));

        // Takes the first code the model lists for an empty search text and types it into the
        // search box before the choice list opens.
        var code = form.Model.LoadItemCodes("").First().Key;
        form.curveText.EditValue = code;
        InDialog(PickFirst, () => form.curveSearchBtn.PerformClick());
        Assert.Equal(new[] { code }, form.SelectedItems);
        Assert.Equal(new[] { code }, Chart(form).InventoryVisibleItemCodes);

        // Removing the choice returns the chart's visible codes to null rather than an empty list.
        form.curveRemoveBtn.PerformClick();
        Assert.Empty(form.SelectedItems);
        Assert.Null(Chart(form).InventoryVisibleItemCodes);

        form.invLogScaleToggleSwitchItem.PerformClick();
        Assert.Equal(SyncGantt.Models.InventoryValueScale.Logarithmic, Chart(form).InventoryValueScale);
    }

    [Fact]
    public void A_bar_dragged_with_the_inventory_chart_open_recalculates_its_items_trends_as_the_full_recalculation_gives_them()
    {
        // The drag -> ChartModule.RecalcDetailChartData -> GanttModel.RecalcInventoryTrends, for the items the
        // bar consumes and produces; recalculate inventory (CalcInvBtn) computes every trend again.
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        // Edit mode must be on for the drag to move the bar.
        form.EditModeBtn.Checked = true;
        form.invChartBtn.PerformClick();
        // Picks an FG-100 bar on screen that can move; a fixed or read-only bar would stay put.
        var (activity, rect, canvas) = BarInView(form, a => a.ItemCode == "FG-100" && !a.IsFixed && !a.ReadOnly);
        var items = activity.Consume.Keys.Concat(activity.Produce.Keys).ToList();
        // Projects each trend to (time, quantity) tuples so the before and after lists compare by
        // value.
        List<(DateTime, decimal)> Trend(string item) => form.Model.InventoryTrends[item].Select(t => (t.StartTime, t.Quantity)).ToList();

        // Drags the bar 120 pixels and copies the trends immediately, before the full
        // recalculation replaces them.
        Drag(canvas, rect, 120);
        var recalculated = items.Select(Trend).ToList();

        form.calcInvBtn.PerformClick();
        Assert.Equal(items.Select(Trend), recalculated);
    }

    [Fact]
    public void The_human_resource_chart_shows_the_people_and_its_people_are_chosen()
    {
        // Uses the test database, whose people, jig and plan guide these charts draw.
        var (main, _, form) = ShownWithChartDataOnTestDatabase();
        using var _ = main;

        form.humanChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.HumanResource), Aux(form));
        Assert.NotEmpty(form.Model.HumanResources);
        // The demo's two operators of skill OP on FG-100's machining.
        Assert.Contains(Loaded(form, "HumanUsages").Cast<SyncGantt.Models.HumanResourceUsagePoint>(), p => p.Quantity == 2);

        // PickFirst accepts one row, so exactly one curve is chosen and exactly one code is
        // visible.
        InDialog(PickFirst, () => form.humanResourceSearchBtn.PerformClick());
        Assert.Single(form.SelectedCurves);
        Assert.Single(Chart(form).HumanResourceVisibleCodes);
    }

    [Fact]
    public void The_sub_resource_chart_shows_the_sub_resource_usage()
    {
        var (main, _, form) = ShownWithChartDataOnTestDatabase();
        using var _ = main;

        form.subResourceChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.SubResource), Aux(form));
        // The demo's jig J1, held by the shaft turning.
        Assert.Contains(Loaded(form, "SubResourceUsages").Cast<SyncGantt.Models.SubResourceUsagePoint>(), p => p.SubResourceCode == "J1" && p.Quantity == 1);
    }

    [Fact]
    public void The_custom_chart_shows_the_plan_guides_of_the_selected_activity()
    {
        var (main, _, form) = ShownWithChartDataOnTestDatabase();
        using var _ = main;
        // An assigned FG-100 activity; its id is the node marked below, whose plan guides the
        // custom chart loads.
        var activity = form.Model.Activities.First(a => !a.IsUnassigned() && a.ItemCode == "FG-100");

        form.customChartBtn.PerformClick();
        // The node is marked after the chart opens, so the chart follows the selection. The custom
        // chart reports the SubResource mode.
        form.MarkingSyncGanttNode(activity.Id.ToString());
        Assert.Equal((true, AuxChartMode.SubResource), Aux(form));
        Assert.Contains("GEARBOX", Loaded(form, "SubResources").Cast<SyncGantt.Models.SubResource>().Select(r => r.Code));
        // The demo's guide weighs each gear box operation by its bill of resources' factor 1: two overlap at 09:40.
        Assert.Equal(2, Loaded(form, "SubResourceUsages").Cast<SyncGantt.Models.SubResourceUsagePoint>().Max(p => p.Quantity));

        // Turned on again with the bar still selected, the chart shows its plan guides at once.
        form.customChartBtn.PerformClick();
        // Two clicks close the chart and reopen it while the node is still marked.
        form.customChartBtn.PerformClick();
        Assert.Contains("GEARBOX", Loaded(form, "SubResources").Cast<SyncGantt.Models.SubResource>().Select(r => r.Code));
    }

    [Fact]
    public void The_s_curve_and_the_usage_grid_show_under_the_chart_one_at_a_time()
    {
        var (main, _, form) = ShownWithChartData();
        using var _ = main;

        form.sCurveChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.SCurve), Aux(form));

        // Opening the usage grid unchecks the S-curve button, since only one chart shows under the
        // main chart at a time.
        form.resourceUsageGridBtn.PerformClick();
        Assert.False(form.sCurveChartBtn.Checked);
        Assert.Equal((true, AuxChartMode.ResourceUsageGrid), Aux(form));
    }

    /// <summary>Clicks the bar of the activity on the chart canvas with the mouse, as the planner selects it.</summary>
    private static void ClickBar(SmartGanttForm form, SyncPlanLite.entity.Activity activity)
    {
        var view = form.SyncGanttView;
        var gantt = Chart(form);
        // The drawing canvas is a private field, and mouse events are sent to it directly.
        var canvas = (Control)typeof(GanttChartControl).GetField("_canvas", Any)!.GetValue(gantt);
        // The view's private ToActivityIdString maps a chart task id to the activity id text used
        // for the comparison below.
        var toId = view.GetType().GetMethod("ToActivityIdString", Any)!;
        // Scrolls to the activity's start so its bar is among the laid-out tasks. DoEvents lets
        // the scroll redraw first.
        view.MoveDate(activity.StartTime);
        Application.DoEvents();
        // LayoutVisibleTasks yields (task, rectangle) tuples, read through their Item1 and Item2
        // fields by reflection.
        var layout = (System.Collections.IEnumerable)typeof(GanttChartControl).GetMethod("LayoutVisibleTasks", Any)!.Invoke(gantt, null);
        foreach (var item in layout)
        {
            var task = (SyncGantt.Models.GanttTask)item.GetType().GetField("Item1")!.GetValue(item);
            var rect = (RectangleF)item.GetType().GetField("Item2")!.GetValue(item);
            if ((string)toId.Invoke(view, new object[] { task.Id }) != activity.Id.ToString()) continue;
            // Presses and releases the left button at the rectangle's centre; for example, a bar
            // at x 100 and 40 wide is clicked at x 120.
            var at = new MouseEventArgs(MouseButtons.Left, 1, (int)(rect.Left + rect.Width / 2), (int)(rect.Top + rect.Height / 2), 0);
            canvas.GetType().GetMethod("OnMouseDown", Any)!.Invoke(canvas, new object[] { at });
            canvas.GetType().GetMethod("OnMouseUp", Any)!.Invoke(canvas, new object[] { at });
            return;
        }
        // A bar that is still not laid out after scrolling fails the test instead of letting it
        // click nothing.
        throw new InvalidOperationException("no bar in view");
    }

    [Fact]
    public void The_order_chart_shows_the_chain_of_the_clicked_bar()
    {
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        // The order chart is a system setting; the settings apply it as the settings form does.
        form.SystemConfig.OrderGanttVisible = true;
        // The settings must apply successfully before the strip is checked.
        Assert.True(form.SettingsModule.ApplySystemConfiguration());
        Application.DoEvents();
        var chart = Chart(form);
        // The order strip is a private control, and its visibility shows that the setting reached
        // the chart.
        Assert.True(((Control)typeof(GanttChartControl).GetField("_orderStrip", Any)!.GetValue(chart)).Visible);
        // Needs an activity that shares its MO code with another assigned activity, so its chain
        // can hold more than one task.
        var linked = form.Model.Activities.First(a => !a.IsUnassigned() && form.Model.Activities.Any(b => b.Id != a.Id && b.MoCode == a.MoCode && !b.IsUnassigned()));

        ClickBar(form, linked);
        var current = chart.SelectionService.CurrentTask;
        Assert.Equal(new[] { linked.Id.ToString() }, form.SyncGanttView.GetSelectNodeIds());
        // ChainOf is private; the set it returns must include the clicked task itself plus at
        // least one other task.
        var chain = (HashSet<int>)typeof(GanttChartControl).GetMethod("ChainOf", Any)!.Invoke(chart, new object[] { current.Id });
        Assert.Contains(current.Id, chain);
        Assert.True(chain.Count > 1);
    }

    [Fact]
    public void The_hybrid_view_switch_shows_its_panel_though_its_browser_has_no_runtime()
    {
        var (main, _, form) = ShownWithChartData();
        using var _ = main;

        form.hybridBarToggleSwitchItem.PerformClick();
        // Lets docking show the panel before its visibility is read.
        Application.DoEvents();
        Assert.Equal(DevExpress.XtraBars.Docking.DockVisibility.Visible, form.hybridDockPanel.Visibility);
        Assert.True(form.hybridViewPanel.Visible);
        // The browser failed to start (no WebView2 runtime) and the view keeps that as its code does.
        Assert.True((bool)typeof(SyncPlanLite.view.control.HybridView).GetField("_webViewInitFailed", Any)!.GetValue(form.hybridView));
        Assert.False(main.IsDisposed);
        Assert.True(form.SyncGanttView.Visible);
    }

    [Fact]
    public void Recalculate_inventory_rebuilds_the_trends_redraws_the_chart_marks_the_plan_changed_and_saves_no_row_ending_before_it_starts()
    {
        // SmartGanttForm.CalcInvBtn_ItemClick, then the save's DatabaseProxy.SyncInventoryTrend (the demands
        // are due after the scenario end, the last teardown end plus a day).
        var (main, loop) = Window.ShownOnTestDatabase();
        try
        {
            using (main)
            {
                var form = main.SmartGantt;
                loop.Run(form.ScenarioModule.LoadDetailChartData().ContinueWith(_ => true));
                form.invChartBtn.PerformClick();
                // The plan changes in memory: the SF-200 turning ends an hour later, and so does its output.
                var turning = form.Model.Activities.Single(a => a.ItemCode == "SF-200");
                // Moves the SF-200 end only in memory. The recalculation must then put a stock
                // point at the new end.
                turning.EndTime = turning.EndTime.AddHours(1);

                form.calcInvBtn.PerformClick();
                Assert.Contains(Loaded(form, "InventoryPoints").Cast<SyncGantt.Models.InventoryTrendPoint>(), p => p.ItemCode == "SF-200" && p.Time == turning.EndTime);
                Assert.True(form.Model.Dirty);

                // Ctrl+S starts the save, and Until pumps the loop until the form stops saving.
                Key(form, Keys.Control | Keys.S);
                Until(loop, () => !form.DoSaving);
                Assert.NotEqual(0L, Convert.ToInt64(PlanDatabase.Scalar("SELECT COUNT(*) FROM spp_inventory_trend")));
                // The first count shows that trend rows were saved; this one shows that no saved
                // row ends before it starts.
                Assert.Equal(0L, Convert.ToInt64(PlanDatabase.Scalar("SELECT COUNT(*) FROM spp_inventory_trend WHERE END_TIME < START_TIME")));
            }
        }
        finally
        {
            // Runs whether or not the asserts pass, because the save wrote rows into the database
            // the collection shares.
            MySqlConnector.MySqlConnection.ClearAllPools();
            _ = new PlanDatabase();
        }
    }
}
