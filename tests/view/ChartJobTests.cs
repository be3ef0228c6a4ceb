using System.Reflection;
using SyncGantt.Controls;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// Issue 11, "Charts" and the order chart and hybrid view of "View": the detail charts under the
/// chart the window shows (the SyncGantt view), run from the ribbon items the designer wires.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ChartJobTests : IDisposable
{
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    private static GanttChartControl Chart(SmartGanttForm form)
        => (GanttChartControl)form.SyncGanttView.GetType().GetField("_gantt", Any)!.GetValue(form.SyncGanttView);

    /// <summary>The chart's aux strip: shown or not, and in which mode.</summary>
    private static (bool Visible, AuxChartMode Mode) Aux(SmartGanttForm form)
    {
        var chart = Chart(form);
        var strip = (Control)typeof(GanttChartControl).GetField("_auxStrip", Any)!.GetValue(chart);
        return (strip.Visible, (AuxChartMode)typeof(GanttChartControl).GetField("_auxMode", Any)!.GetValue(chart));
    }

    private static System.Collections.ICollection Loaded(SmartGanttForm form, string list)
        => (System.Collections.ICollection)typeof(GanttChartControl).GetProperty(list, Any)!.GetValue(Chart(form));

    /// <summary>Works the next modal dialog the action opens, as the planner does, once it has shown.</summary>
    private static void InDialog(Func<Form, bool> work, Action action)
    {
        using var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                timer.Stop();
                if (!work(box)) timer.Start();
            }
        };
        timer.Start();
        action();
    }

    /// <summary>Picks the first row of the chart's choice list and presses OK.</summary>
    private static bool PickFirst(Form box)
    {
        if (box is not ChartSelectListForm list) return false;
        var grid = (DevExpress.XtraGrid.Views.Grid.GridView)typeof(ChartSelectListForm).GetField("dataGridView", Any)!.GetValue(list);
        if (grid.RowCount > 0)
        {
            grid.ClearSelection();
            grid.SelectRow(0);
        }
        ((IButtonControl)list.AcceptButton).PerformClick();
        return true;
    }

    /// <summary>
    /// The window with the demo plan, shown as the planner sees it, with the detail chart data the
    /// program's search computes after the load (ScenarioModule.SearchCoreAsync).
    /// </summary>
    private static (MainForm Main, Window.Loop Loop, SmartGanttForm Form) Shown()
    {
        var (main, loop) = Window.StartWithDemo();
        loop.Run(main.SmartGantt.ScenarioModule.LoadDetailChartData().ContinueWith(_ => true));
        main.Show();
        main.Size = new Size(1600, 1000);
        Application.DoEvents();
        return (main, loop, main.SmartGantt);
    }

    [Fact]
    public void The_histogram_button_shows_the_resource_load_under_the_chart()
    {
        var (main, _, form) = Shown();
        using var _ = main;

        form.histogramBtn.PerformClick();
        Assert.True(form.histogramBtn.Checked);
        Assert.Equal((true, AuxChartMode.ResourceHistogram), Aux(form));
        Assert.False(form.Model.NeedRecalcHistogram());

        form.histogramBtn.PerformClick();
        Assert.False(Aux(form).Visible);
    }

    [Fact]
    public void The_inventory_chart_shows_the_trends_and_its_items_are_chosen_removed_and_put_on_a_log_scale()
    {
        var (main, _, form) = Shown();
        using var _ = main;

        form.invChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.InventoryTrend), Aux(form));
        Assert.NotEmpty(form.Model.InventoryTrends);
        Assert.NotEmpty(Loaded(form, "InventoryPoints"));

        var code = form.Model.LoadItemCodes("").First().Key;
        form.curveText.EditValue = code;
        InDialog(PickFirst, () => form.curveSearchBtn.PerformClick());
        Assert.Equal(new[] { code }, form.SelectedItems);
        Assert.Equal(new[] { code }, Chart(form).InventoryVisibleItemCodes);

        form.curveRemoveBtn.PerformClick();
        Assert.Empty(form.SelectedItems);
        Assert.Null(Chart(form).InventoryVisibleItemCodes);

        form.invLogScaleToggleSwitchItem.PerformClick();
        Assert.Equal(SyncGantt.Models.InventoryValueScale.Logarithmic, Chart(form).InventoryValueScale);
    }

    [Fact]
    public void The_human_resource_chart_shows_the_people_and_its_people_are_chosen()
    {
        var (main, _, form) = Shown();
        using var _ = main;

        form.humanChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.HumanResource), Aux(form));
        Assert.NotEmpty(form.Model.HumanResources);
        Assert.NotEmpty(Loaded(form, "HumanUsages"));

        InDialog(PickFirst, () => form.humanResourceSearchBtn.PerformClick());
        Assert.Single(form.SelectedCurves);
        Assert.Single(Chart(form).HumanResourceVisibleCodes);
    }

    [Fact]
    public void The_sub_resource_chart_shows_the_sub_resource_usage()
    {
        var (main, _, form) = Shown();
        using var _ = main;

        form.subResourceChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.SubResource), Aux(form));
        Assert.NotEmpty(Loaded(form, "SubResourceUsages"));
    }

    [Fact]
    public void The_custom_chart_shows_the_plan_guides_of_the_selected_activity()
    {
        var (main, _, form) = Shown();
        using var _ = main;
        var activity = form.Model.Activities.First(a => !a.IsUnassigned());

        form.customChartBtn.PerformClick();
        form.MarkingSyncGanttNode(activity.Id.ToString());
        Assert.Equal((true, AuxChartMode.SubResource), Aux(form));
        Assert.NotEmpty(Loaded(form, "SubResourceUsages"));
    }

    [Fact]
    public void The_s_curve_and_the_usage_grid_show_under_the_chart_one_at_a_time()
    {
        var (main, _, form) = Shown();
        using var _ = main;

        form.sCurveChartBtn.PerformClick();
        Assert.Equal((true, AuxChartMode.SCurve), Aux(form));

        form.resourceUsageGridBtn.PerformClick();
        Assert.False(form.sCurveChartBtn.Checked);
        Assert.Equal((true, AuxChartMode.ResourceUsageGrid), Aux(form));
    }

    [Fact]
    public void Recalculate_inventory_rebuilds_the_trends_and_marks_the_plan_changed()
    {
        var (main, _, form) = Shown();
        using var _ = main;
        form.invChartBtn.PerformClick();
        form.Model.ClearInventoryTrends();

        form.calcInvBtn.PerformClick();
        Assert.NotEmpty(form.Model.InventoryTrends);
        Assert.True(form.Model.Dirty);
    }

    [Fact]
    public void The_order_chart_shows_the_chain_of_the_selected_bar()
    {
        var (main, _, form) = Shown();
        using var _ = main;
        form.SystemConfig.OrderGanttVisible = true;
        Assert.True(form.SettingsModule.ApplySystemConfiguration());
        var linked = form.Model.Activities.First(a => !a.IsUnassigned() && form.Model.Activities.Any(b => b.Id != a.Id && b.MoCode == a.MoCode && !b.IsUnassigned()));

        form.MarkingSyncGanttNode(linked.Id.ToString());
        var chart = Chart(form);
        var current = chart.SelectionService.CurrentTask;
        Assert.NotNull(current);
        var chain = (HashSet<int>)typeof(GanttChartControl).GetMethod("ChainOf", Any)!.Invoke(chart, new object[] { current.Id });
        Assert.True(chain.Count > 1);
    }

    [Fact]
    public void The_hybrid_view_switch_shows_its_panel_though_its_browser_has_no_runtime()
    {
        var (main, _, form) = Shown();
        using var _ = main;

        form.hybridBarToggleSwitchItem.PerformClick();
        Application.DoEvents();
        Assert.Equal(DevExpress.XtraBars.Docking.DockVisibility.Visible, form.hybridDockPanel.Visibility);
        Assert.True(form.hybridViewPanel.Visible);
        Assert.False(main.IsDisposed);
        Assert.True(form.SyncGanttView.Visible);
    }
}
