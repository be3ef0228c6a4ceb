/*
 * These tests drive the ribbon's view items on a demo plan the way a user would, by clicking
 * buttons or setting a Checked or EditValue, so that the designer-wired handlers run. They then
 * read the results back from the SyncGanttView, the GanttChartControl inside it, the dock panels
 * and UserConfig. Each test starts its own window and disposes it through a using declaration.
 * Tests that depend on layout, such as view dates, grid rows or dock bounds, show the window
 * first. The collection attribute puts every test in the shared plan-database collection.
 */
using SyncPlanLite.Tests.data;
using SyncPlanLite.entity;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// "View", "Grids", "Property panel": the ribbon's view jobs on the chart the window shows
/// (the SyncGantt view), run through the items the designer wires.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ViewJobTests
{
    /// <summary>
    /// Searches the control tree depth first: a direct GanttChartControl child wins, otherwise each
    /// child is searched in order and the first non-null hit is returned. The search returns null
    /// when the tree holds no chart.
    /// </summary>
    private static SyncGantt.Controls.GanttChartControl Chart(Control view)
        => view.Controls.OfType<SyncGantt.Controls.GanttChartControl>().FirstOrDefault()
           ?? view.Controls.Cast<Control>().Select(Chart).FirstOrDefault(c => c != null);

    /// <summary>
    /// Yields every BaseEdit below the control, each level's direct editors before those nested
    /// deeper. Editors are searched inside too, since a BaseEdit is itself a Control.
    /// </summary>
    private static IEnumerable<DevExpress.XtraEditors.BaseEdit> Editors(Control control)
        => control.Controls.OfType<DevExpress.XtraEditors.BaseEdit>().Concat(control.Controls.Cast<Control>().SelectMany(Editors));

    [Fact]
    public void Zoom_in_out_and_back_to_the_start_on_the_shown_chart()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        // The starting factor is kept so the zoom assertions check direction, not the size of a
        // step.
        var before = form.SyncGanttView.ZoomFactor;

        form.zoomInBtn.PerformClick();
        Assert.True(form.SyncGanttView.ZoomFactor > before);
        var zoomedIn = form.SyncGanttView.ZoomFactor;
        form.zoomOutBtn.PerformClick();
        Assert.True(form.SyncGanttView.ZoomFactor < zoomedIn);
        form.zoomInBtn.PerformClick();
        // Reset returns to 100 from any zoom level, and the same value is written to the user's
        // Gantt settings.
        form.zoomInitBtn.PerformClick();
        Assert.Equal(100, form.SyncGanttView.ZoomFactor);
        Assert.Equal(100, form.UserConfig.Gantt.ZoomFactor);
    }

    [Fact]
    public void Panning_and_pointer_modes_switch_the_shown_chart()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        // The chart is looked up once and the same instance is checked after each switch, so the
        // modes must change its IsReadOnly in place.
        var chart = Chart(form.SyncGanttView);

        form.panningModeBtn.PerformClick();
        Assert.True(form.panningModeBtn.Checked);
        Assert.False(form.pointerModeBtn.Checked);
        // The two mode buttons are checked exclusively: panning leaves the chart editable, and
        // pointer mode makes it read-only.
        Assert.False(chart.IsReadOnly);

        form.pointerModeBtn.PerformClick();
        Assert.True(form.pointerModeBtn.Checked);
        Assert.False(form.panningModeBtn.Checked);
        Assert.True(chart.IsReadOnly);
    }

    [Fact]
    public void Edit_mode_makes_the_shown_chart_editable()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        var chart = Chart(form.SyncGanttView);
        // Pointer mode first gives a known read-only, edit-unchecked start.
        form.pointerModeBtn.PerformClick();
        Assert.False(form.editModeBtn.Checked);
        Assert.True(chart.IsReadOnly);

        form.editModeBtn.PerformClick();
        Assert.True(form.editModeBtn.Checked);
        Assert.False(form.pointerModeBtn.Checked);
        Assert.False(chart.IsReadOnly);
    }

    [Fact]
    public void Find_an_activity_by_code_selects_its_bar()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        // The search matches by MoCode text, so the target must be assigned and have a non-empty
        // code.
        var target = form.Model.Activities.First(a => !a.IsUnassigned() && !string.IsNullOrEmpty(a.MoCode));

        // The combo value names the activity field that the search box text is matched against.
        form.moveWorkCombo.EditValue = "MoCode";
        form.moveWorkTextBox.EditValue = target.MoCode;
        form.moveWorkBtn.PerformClick();

        var selected = form.SyncGanttView.GetSelectNodeIds();
        Assert.NotEmpty(selected);
        // Node ids are the activity Id as text, so the first selected id is parsed back to a long
        // to find its activity.
        Assert.Equal(target.MoCode, form.Model.GetActivityById(long.Parse(selected[0])).MoCode);
    }

    [Fact]
    public void The_grid_shows_the_plan_and_a_row_selects_the_bar()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        // The grid builds its columns when it loads, that is when the window is shown.
        Window.Show(main);
        // DoEvents lets the load and layout messages queued by showing the window run before the
        // grid is read.
        Application.DoEvents();

        // Setting Checked runs the same handler as a click and gives the grid its data source.
        form.gridViewBtn.Checked = true;
        Assert.True(form.activityDataGrid.DataSource.Rows.Count > 0);
        var target = form.Model.Activities.Where(a => !a.IsUnassigned()).Last();

        // The row click as the grid reports it (the grid's table has no rows in an unshown test window).
        form.ActivityGridModule.GridRowClicked(target.Id.ToString());
        // The selection must be exactly the clicked row's activity, no other bars.
        Assert.Equal(new[] { target.Id.ToString() }, form.SyncGanttView.GetSelectNodeIds());
    }

    [Fact]
    public void Next_and_previous_day_move_the_view_a_day_inside_the_plan()
    {
        // The view moves only to the days of its bars (SyncGanttView.MoveDate) and the demo plan
        // spans one day: its last activity is put two days later in memory, as a longer plan has it.
        // The shown window fits the plan into view (the default time scale): its left edge is
        // before the first bar's start.
        var (main, form) = Window.Shown();
        using var _ = main;
        // The latest-ending assigned activity moves two days on. For example, a plan on day D now
        // reaches D+2, so one day forward stays inside the plan. RefreshSyncGanttTask pushes the
        // new times to the chart.
        var last = form.Model.Activities.Where(a => !a.IsUnassigned()).OrderBy(a => a.EndTime).Last();
        last.StartTime = last.StartTime.AddDays(2);
        last.EndTime = last.EndTime.AddDays(2);
        form.RefreshSyncGanttTask(last);
        // Item1 of the view dates is the left edge of the visible time range.
        DateTime Left() => form.SyncGanttView.GetCurrentViewDates().Item1;
        var left = Left();
        Assert.True(left < form.Model.Activities.Where(a => !a.IsUnassigned()).Min(a => a.StartTime));

        form.moveNextDayBtn.PerformClick();
        // Next day moves the left edge by exactly one day, and previous day returns it to the same
        // instant.
        Assert.Equal(left.AddDays(1), Left());
        form.movePreviousDayBtn.PerformClick();
        Assert.Equal(left, Left());
    }

    [Fact]
    public void The_property_panel_shows_the_selected_activity()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        var target = form.Model.Activities.First(a => !a.IsUnassigned());

        form.propertyViewBtn.Checked = true;
        // Checking the item shows the dock panel immediately, without a message pump.
        Assert.Equal(DevExpress.XtraBars.Docking.DockVisibility.Visible, form.propertyDockPanel.Visibility);
        // Selecting the node by activity id is what drives the panel's view model to that
        // activity.
        form.MarkingSyncGanttNode(target.Id.ToString());
        Assert.Equal(target.Id, form.ActivityPropertyViewModel.ShownActivityId);
    }

    [Fact]
    public void The_panels_dock_beside_the_chart_after_each_load_and_the_centred_edit_floats_the_property_panel_at_the_centre()
    {
        var (main, loop) = Window.ShownOnTestDatabase();
        using var _ = main;
        var form = main.SmartGantt;
        form.propertyViewBtn.Checked = true;
        form.gridViewBtn.Checked = true;
        // The expected layout: the property panel spans the right edge from the ribbon's bottom to
        // the status bar's top. The grid panel lies along the bottom left of it, and the chart
        // panel fills the rest. For example, a client width of 1000 with a 300-wide property panel
        // puts it at x 700, and the grid and chart are 700 wide.
        void Docked()
        {
            Application.DoEvents();
            var property = form.propertyDockPanel;
            Assert.Equal(new Rectangle(form.ClientSize.Width - property.Width, form.ribbon.Bottom, property.Width, form.ribbonStatusBar.Top - form.ribbon.Bottom), property.Bounds);
            Assert.Equal(new Rectangle(0, form.ribbonStatusBar.Top - form.gridDockPanel.Height, property.Left, form.gridDockPanel.Height), form.gridDockPanel.Bounds);
            Assert.Equal(Rectangle.FromLTRB(0, form.ribbon.Bottom, property.Left, form.gridDockPanel.Top), form.ganttPanelControl.Bounds);
        }
        Docked();

        // The centred edit floats the panel where CenteredActivityProperty puts it; the next load (the
        // settings' ShowActivityProperty) docks it again.
        form.CenteredProperty.Show(form.Model.Activities.First(a => !a.IsUnassigned()));
        Application.DoEvents();
        var floating = form.propertyDockPanel.FloatForm;
        Assert.True(floating.Visible);
        // The expected float bounds come from the same PropertyFloatLayout calculations, given the
        // form's bounds.
        var size = modules.property.PropertyFloatLayout.CalcSize(form.Bounds);
        Assert.Equal(new Rectangle(modules.property.PropertyFloatLayout.CalcLocation(form.Bounds, size), size), floating.Bounds);
        // Search runs a load, and Until pumps the loop until the float form hides and the panel is
        // docked and visible again.
        form.searchBtn.PerformClick();
        Window.Until(loop, () => !floating.Visible && form.propertyDockPanel.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible);
        Docked();
    }

    [Fact]
    public void A_description_typed_into_the_property_panel_and_applied_goes_into_the_activity_and_undo_takes_it_back()
    {
        // The settings' panel columns (MoCode, Quantity, Description); the grid's editable column
        // (Description) opens for typing. The panel's apply button runs ActivityPropertyEditCommand.
        var (main, _) = Window.StartWithDemo();
        using var __ = main;
        Window.Show(main);
        Application.DoEvents();
        var form = main.SmartGantt;
        // Edit mode and the property panel are turned on before a writable activity is selected,
        // so its fields open for typing.
        form.EditModeBtn.Checked = true;
        form.propertyViewBtn.Checked = true;
        var target = form.Model.Activities.First(a => !a.IsUnassigned() && !a.ReadOnly);
        var before = target.Description;
        form.MarkingSyncGanttNode(target.Id.ToString());
        var editor = Editors(form.ActivityProperty).Single(e => e.Name == "ActivityDescription");
        // Quantity is shown read-only; only Description takes typed text.
        Assert.True(Editors(form.ActivityProperty).Single(e => e.Name == "ActivityQuantity").ReadOnly);

        editor.EditValue = "typed in the panel";
        // The panel's apply button is a private field, so it is fetched by reflection and clicked
        // through Window.Click.
        Window.Click((Button)form.ActivityProperty.GetType().GetField("simpleButton1", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.GetValue(form.ActivityProperty));

        Assert.Equal("typed in the panel", form.Model.GetActivityById(target.Id).Description);
        // Applying clears the panel's pending-edit state.
        Assert.False(form.ActivityProperty.HasPendingEdit);
        form.undoBtn.PerformClick();
        Assert.Equal(before, form.Model.GetActivityById(target.Id).Description);
        // After undo the editor shows the old text again; a null on either side counts as an empty
        // string.
        Assert.Equal(before ?? "", Editors(form.ActivityProperty).Single(e => e.Name == "ActivityDescription").EditValue?.ToString() ?? "");
    }

    [Fact]
    public void The_detail_view_item_shows_the_activity_page_while_a_bar_is_selected_on_the_chart()
    {
        var (main, _) = Window.StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        // Node "1" is selected and its handlers run under DoEvents. The page is then hidden, so
        // only the detail item can make it visible again.
        form.SyncGanttView.SelectNodes(new[] { "1" });
        Application.DoEvents();
        form.NodeRibbonPage.Visible = false;

        form.detailViewBtn.PerformClick();
        Assert.True(form.NodeRibbonPage.Visible);
    }

    [Fact]
    public void The_resource_property_view_opens_and_closes()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        form.resourcePropertyViewBtn.Checked = true;
        Assert.Equal(DevExpress.XtraBars.Docking.DockVisibility.Visible, form.resourcePropertyDockPanel.Visibility);
        // A row picked in the chart's resource list shows the resource in the shipped columns.
        Chart(form.SyncGanttView).GetGanttGridView().Rows[0].Selected = true;
        // The expected texts are the demo's first resource, read from the editors named "Resource"
        // plus each column.
        Assert.Equal(new[] { "M1", "Machining center 1", "Machining", "1" },
            new[] { "ResourceCode", "ResourceName", "DivisionName", "Quantity" }.Select(c => Window.Descendants(form.ResourceProperty).OfType<DevExpress.XtraEditors.BaseEdit>().Single(e => e.Name == "Resource" + c).Text));
        form.resourcePropertyViewBtn.Checked = false;
        Assert.Equal(DevExpress.XtraBars.Docking.DockVisibility.Hidden, form.resourcePropertyDockPanel.Visibility);
    }

    [Fact]
    public void The_colour_map_picked_in_the_combo_colours_the_shown_bars()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        var chart = Chart(form.SyncGanttView);
        // The chart takes colours in panning mode only (pointer mode leaves it read-only).
        form.panningModeBtn.PerformClick();
        // The expected colours are built beforehand by the same mapper over the assigned
        // activities, for the ItemCode criterion.
        var expected = form.NewActivityBarColorMapper().BuildColors("ItemCode", form.Model.Activities.Where(a => !a.IsUnassigned()).ToList());

        // The combo's editor in the ribbon, as the user picks in it.
        var editor = Editors(form).First(e => e.Properties == form.colorComboLookUpEdit);
        editor.EditValue = "ItemCode";

        Assert.Equal("ItemCode", form.GanttDisplay.ColorCriterion);
        // The bars' SKColor goes through uint to int so that it compares with Color.ToArgb; both
        // sides are distinct, sorted sets.
        Assert.Equal(expected.Values.Select(c => c.ToArgb()).Distinct().OrderBy(c => c),
            chart.GetTasks().Select(t => (int)(uint)t.BarColor.Value).Distinct().OrderBy(c => c));
        // The shipped entry colours the demo's two items apart.
        Assert.Equal(2, chart.GetTasks().Select(t => t.BarColor).Distinct().Count());
    }

    [Fact]
    public void Highlight_greys_the_bars_of_other_resources_and_ignore_relations_reaches_the_model()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        var chart = Chart(form.SyncGanttView);
        form.panningModeBtn.PerformClick();
        var target = form.Model.Activities.First(a => !a.IsUnassigned());
        form.MarkingSyncGanttNode(target.Id.ToString());

        form.highlightToggleSwitchItem.Checked = true;
        Assert.True(form.GanttDisplay.Highlight);
        // Highlight must grey at least one bar, one belonging to a resource other than the
        // selected activity's.
        Assert.Contains(chart.GetTasks(), t => t.BarColor == SkiaSharp.SKColors.LightGray);

        // The toggle is flipped and then set back, so the stored IgnoreTaskRelation setting, kept
        // as "True" or "False", is left as found.
        var ignored = form.ignoreTaskRelationToggleSwitchItem.Checked;
        form.ignoreTaskRelationToggleSwitchItem.Checked = !ignored;
        Assert.Equal((!ignored).ToString(), form.UserConfig.IgnoreTaskRelation);
        form.ignoreTaskRelationToggleSwitchItem.Checked = ignored;
    }

    [Fact]
    public void Time_zoom_and_view_all_change_the_time_scale_of_the_shown_chart()
    {
        var (main, form) = Window.Shown();
        using var _ = main;
        // The length of the visible time range, from its right edge minus its left edge.
        TimeSpan Shown() { var (left, right) = form.SyncGanttView.GetCurrentViewDates(); return right - left; }
        var shown = Shown();

        form.zoomInTimeBtn.PerformClick();
        Assert.True(Shown() < shown);
        // The active unit width after zooming is written to the user's Gantt settings.
        Assert.Equal(form.SyncGanttView.GetActiveTimeScaleUnitWidth(), form.UserConfig.Gantt.TimeScaleUnitWidth);
        form.zoomOutTimeBtn.PerformClick();
        // Two zoom-out clicks after one zoom-in must end with a wider range than at the start.
        form.zoomOutTimeBtn.PerformClick();
        Assert.True(Shown() > shown);

        // View all fits the scheduled bars (the shipped criterion, no extra hours) into the view.
        form.viewAllBtn.PerformClick();
        var (start, end) = form.SyncGanttView.GetCurrentViewDates();
        var bars = form.Model.Activities.Where(a => !a.IsUnassigned()).ToList();
        Assert.True(start <= bars.Min(a => a.StartTime) && end >= bars.Max(a => a.EndTime));
        // Fitting only the bars must give a narrower range than the one first shown.
        Assert.True(end - start < shown);
    }
}
