using DevExpress.XtraBars;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The ribbon as the planner finds it: the pages AccessModule.VisibleRibbonPage shows (the
/// Activity page with a selected bar, the Chart page with the human or inventory chart on), what
/// needs no selection on a page shown without one, and each group's items in columns of three rows,
/// clicked where they show.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class RibbonTests : IDisposable
{
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    /// <summary>What shows the item on the ribbon's shown pages (a group item: its first item), as the planner clicks it.</summary>
    private static ToolStripItem Shown(SmartGanttForm form, BarItem item)
    {
        if (item is BarButtonGroup group) item = group.ItemLinks[0].Item;
        return Descendants(form.Ribbon).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Last(v => (v.Tag as BarItemLink)?.Item == item);
    }

    private static void Select(SmartGanttForm form, params string[] ids)
    {
        if (ids.Length == 0) form.SyncGanttView.ClearSelectNodeIds();
        else form.SyncGanttView.SelectNodes(ids);
        Application.DoEvents();
    }

    [Fact]
    public void A_selected_bar_shows_the_Activity_page_the_inventory_chart_the_Chart_page_and_what_needs_no_selection_shows_without()
    {
        var (main, _, form) = ShownWithChartData();
        using var _ = main;

        Select(form, "1");
        Assert.True(form.NodeRibbonPage.Visible);
        Select(form);
        Assert.False(form.NodeRibbonPage.Visible);
        Assert.False(form.ChartRibbonPage.Visible);
        foreach (var item in new BarItem[] { form.zoomInBtn, form.moveNextDayBtn, form.moveWorkTextBox, form.colorCombo, form.newActivityBarButtonItem, form.calcInvBtn, form.humanChartBtn, form.ribbonShowBarCheckItem, form.fontSizeBarEditItem })
            Assert.True(Shown(form, item).Available, item.Name);
        // The date picker's move button is in the date picker's group.
        Assert.Same(Shown(form, form.moveDatePickerItem).Owner.Parent, Shown(form, form.moveBtn).Owner.Parent);

        Shown(form, form.invChartBtn).PerformClick();
        Select(form, "1");
        Assert.True(form.ChartRibbonPage.Visible);
        Shown(form, form.invChartBtn).PerformClick();
        Select(form);
        Assert.False(form.ChartRibbonPage.Visible);
    }

    [Fact]
    public void Each_group_lays_its_items_in_columns_of_three_rows_and_the_inventory_charts_log_scale_is_clicked_there()
    {
        var (main, _, form) = ShownWithChartData();
        using var _ = main;
        Select(form, "1");

        foreach (var group in form.Ribbon.Pages.Where(p => p.Visible).SelectMany(p => p.Groups).Where(g => g.Visible))
        {
            var links = group.ItemLinks.Where(l => l.Item.Visibility == BarItemVisibility.Always).ToList();
            for (int i = 0; i < links.Count; i++)
            {
                var strip = Shown(form, links[i].Item).Owner;
                Assert.Equal(new TableLayoutPanelCellPosition(i / 3, i % 3), ((TableLayoutPanel)strip.Parent).GetPositionFromControl(strip));
            }
        }

        Shown(form, form.invChartBtn).PerformClick();
        Shown(form, form.invLogScaleToggleSwitchItem).PerformClick();
        Assert.Equal(SyncGantt.Models.InventoryValueScale.Logarithmic, Chart(form).InventoryValueScale);
    }
}
