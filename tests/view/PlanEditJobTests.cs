/*
 * Drives the plan editor's jobs through the same entry points a planner uses: ribbon buttons,
 * keys, context-menu items and mouse events on the chart canvas. The tests then check the
 * in-memory model, the SyncGantt view and, for tests that save, the rows read back from the test
 * database with PlanDatabase.Scalar. Private helpers use reflection with the Any flags to reach
 * non-public fields and handlers of the view and its chart. That lets them find a bar's rectangle
 * on the canvas, send it synthetic presses, moves and right-clicks, and click items of the menus
 * that open. Tests that only edit get a window from Editing and dispose it with using; tests that
 * save run inside OnTestDatabase and call Save with the loop it passes. The collection attribute
 * puts the class in the shared database collection, so its tests do not run in parallel with the
 * others of that collection.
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
/// The rest of "Gantt editing" and "View": each job run from the entry point the window
/// wires (ribbon item, key, context menu item of the SyncGantt view, chart event) on the demo plan,
/// in memory (nothing saved); and what the jobs that make orders or approve write and the
/// campaign merge and split, saved on the test database and read back.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class PlanEditJobTests : IDisposable
{
    // Each window loads over many pooled connections; they are closed after each test.
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    /// <summary>
    /// Covers both public and non-public instance members, so the helpers can read private fields
    /// such as _gantt and call protected handlers such as OnMouseDown. Static members are not found
    /// with these flags.
    /// </summary>
    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>Selects activities' bars on the SyncGantt view, as clicks on them do.</summary>
    private static void Select(SmartGanttForm form, params Activity[] activities)
    {
        // The view selects by node id, which is the activity id as a string. ExistNode,
        // GetTaskStartTime and GetSelectNodeIds in the tests use the same string form.
        form.SyncGanttView.SelectNodes(activities.Select(a => a.Id.ToString()).ToArray());
        // Pumps pending window messages so the handlers raised by the selection run before the
        // next step reads the form.
        Application.DoEvents();
    }

    /// <summary>
    /// Tests call this again after each job rather than reuse an earlier reference, so assertions
    /// read whatever the model holds for the id at that moment.
    /// </summary>
    private static Activity Demo(SmartGanttForm form, long id) => form.Model.GetActivityById(id);

    /// <summary>The quantity the property panel shows.</summary>
    private static decimal PanelQuantity(SmartGanttForm form)
        => decimal.Parse(PanelEditor(form, "Quantity").Text);

    /// <summary>Drags an activity's bar by dx pixels on the canvas.</summary>
    private static void Drag(SmartGanttForm form, Activity activity, int dx)
    {
        // Bar first scrolls the view to the activity's start, so the rectangle is in canvas
        // coordinates of the current view.
        var rect = Bar(form, activity);
        var canvas = Chart(form).Canvas;
        // The press lands at the bar's centre: for a bar at (100, 20) of size 60 by 10 it is at
        // (130, 25).
        var at = new Point((int)(rect.Left + rect.Width / 2), (int)(rect.Top + rect.Height / 2));
        Mouse(canvas, "OnMouseDown", MouseButtons.Left, at);
        // The move is sent in two steps, half of dx and then all of it, so the canvas sees motion
        // with the button held before the release. With dx = 40 the points are 20 and 40 pixels to
        // the right.
        Mouse(canvas, "OnMouseMove", MouseButtons.Left, new Point(at.X + dx / 2, at.Y));
        Mouse(canvas, "OnMouseMove", MouseButtons.Left, new Point(at.X + dx, at.Y));
        Mouse(canvas, "OnMouseUp", MouseButtons.Left, new Point(at.X + dx, at.Y));
    }

    /// <summary>Clicks the OK button of a dialog's button panel, as the planner does.</summary>
    private static void Ok(Form dialog) => Descendants(dialog).OfType<SyncPlanLite.view.control.ButtonPanel>().First().OkButton.PerformClick();

    /// <summary>
    /// Reads an instance field through the owner's runtime type. A private field declared on a base
    /// class is not found this way, and an unknown name makes the null-forgiving call throw.
    /// </summary>
    private static object Field(object owner, string name) => owner.GetType().GetField(name, Any)!.GetValue(owner);

    /// <summary>The chart of the SyncGantt view and its canvas.</summary>
    private static (Control Gantt, Control Canvas) Chart(SmartGanttForm form)
    {
        // The view keeps its chart in _gantt and the chart keeps its drawing surface in _canvas.
        // Bar mouse events go to the canvas; strips and the shown-resource list are read from the
        // chart.
        var gantt = (Control)Field(form.SyncGanttView, "_gantt");
        return (gantt, (Control)Field(gantt, "_canvas"));
    }

    /// <summary>The rectangle of an activity's bar on the canvas, brought into view.</summary>
    private static RectangleF Bar(SmartGanttForm form, Activity activity)
    {
        var view = form.SyncGanttView;
        var (gantt, _) = Chart(form);
        // Chart tasks carry ids of their own, and ToActivityIdString maps one back to the activity
        // id string so the loop can match it.
        var toId = view.GetType().GetMethod("ToActivityIdString", Any)!;
        // Scrolling to the activity's start brings its bar into the visible area, and DoEvents
        // lets the view lay out again before the tasks are read.
        view.MoveDate(activity.StartTime);
        Application.DoEvents();
        // Each yielded item is read through the fields Item1 and Item2, as on a ValueTuple, giving
        // the task and its rectangle on the canvas.
        var layout = (System.Collections.IEnumerable)gantt.GetType().GetMethod("LayoutVisibleTasks", Any)!.Invoke(gantt, null);
        foreach (var item in layout)
        {
            var task = (SyncGantt.Models.GanttTask)item.GetType().GetField("Item1")!.GetValue(item);
            if ((string)toId.Invoke(view, new object[] { task.Id }) == activity.Id.ToString())
                return (RectangleF)item.GetType().GetField("Item2")!.GetValue(item);
        }
        // Reached when no visible task maps to the activity's id.
        throw new InvalidOperationException("no bar in view");
    }

    /// <summary>
    /// Calls the control's protected mouse handler directly with one click and no wheel delta, so
    /// no real mouse input or focus is involved. The point is in the control's client coordinates.
    /// </summary>
    private static void Mouse(Control control, string name, MouseButtons button, Point at)
        => control.GetType().GetMethod(name, Any)!.Invoke(control, new object[] { new MouseEventArgs(button, 1, at.X, at.Y, 0) });

    /// <summary>
    /// Right-clicks an activity's bar at the given point and clicks the named item of the menu that
    /// opens, as the shipped settings list it.
    /// </summary>
    private static void ContextMenu(SmartGanttForm form, Activity activity, string menuName, Func<RectangleF, Point>? at = null, string? subMenu = null, bool diagram = false)
    {
        var rect = Bar(form, activity);
        // Without a point function the click lands at the bar's centre. Tests pass one to click
        // elsewhere on the row, for example past the bar's right end.
        var point = at?.Invoke(rect) ?? new Point((int)(rect.Left + rect.Width / 2), (int)(rect.Top + rect.Height / 2));
        // Only a right-button release is sent; the menu is then taken from the view's _contextMenu
        // holder, not found on screen.
        Mouse(Chart(form).Canvas, "OnMouseUp", MouseButtons.Right, point);
        // The holder has one menu for clicks on a node and one for clicks on empty diagram space.
        // The diagram flag picks the latter, as the paste onto an empty row needs.
        var menu = (ContextMenuStrip)Field(Field(form.SyncGanttView, "_contextMenu"), diagram ? "_diagramMenu" : "_nodeMenu");
        // A sub-menu item's key joins the sub-menu name, the menu name and SubMenu. For the
        // ItemCode criterion of ActivityBatchSelectMenu the key is
        // ItemCodeActivityBatchSelectMenuSubMenu.
        var item = subMenu == null ? menu.Items[menuName]
            : ((ToolStripMenuItem)menu.Items[menuName]).DropDownItems[subMenu + menuName + "SubMenu"];
        menu.Close();
        item.PerformClick();
    }

    [Fact]
    public void Copy_and_paste_on_the_ribbon_put_a_copy_of_the_selected_activity_after_the_target()
    {
        var (main, form) = Editing();
        using var _ = main;
        var source = Demo(form, 1);
        var target = Demo(form, 3);
        // Ids present before the paste; the copy is the single activity whose id is not among
        // them, and Assert.Single fails if the paste adds none or several.
        var before = form.Model.Activities.Select(a => a.Id).ToList();

        Select(form, source);
        form.activityCopyBtn.PerformClick();
        Select(form, target);
        form.activityPasteBtn.PerformClick();

        var copy = Assert.Single(form.Model.Activities.Where(a => !before.Contains(a.Id)));
        Assert.Equal(source.ItemCode, copy.ItemCode);
        // The copy takes the target's resource, not the source's.
        Assert.Equal(target.ResourceCode, copy.ResourceCode);
        Assert.True(copy.StartTime >= target.StartTime);
        Assert.True(form.SyncGanttView.ExistNode(copy.Id.ToString()));
        // An enabled Undo button shows the paste was recorded as an undoable step.
        Assert.True(form.UndoBtn.Enabled);
    }

    [Fact]
    public void A_copy_is_saved_with_an_order_of_its_own_under_the_code_of_the_demand()
    {
        OnTestDatabase((form, loop) =>
        {
            var before = form.Model.Activities.Select(a => a.Id).ToList();
            // MO-003 of demand DM-002, whose customer CUST-B the chart shows beside the code.
            Select(form, Demo(form, 5));
            // The same activity is both source and target, so the copy goes onto MO-003's own row.
            form.activityCopyBtn.PerformClick();
            Select(form, Demo(form, 5));
            form.activityPasteBtn.PerformClick();
            var copy = Assert.Single(form.Model.Activities.Where(a => !before.Contains(a.Id)));

            Save(form, loop);

            // The copy's order is looked up by the MoCode the model gave it, and its demand code
            // must still be the source's DM-002.
            Assert.Equal("DM-002", PlanDatabase.Scalar($"SELECT DEMAND_CODE FROM spp_mfg_order WHERE MO_CODE = '{copy.MoCode}'"));
        });
    }

    [Fact]
    public void Cut_and_paste_by_keys_move_the_selected_activity_behind_the_target()
    {
        var (main, form) = Editing();
        using var _ = main;
        var source = Demo(form, 1);
        var target = Demo(form, 3);
        var count = form.Model.Activities.Count;

        Select(form, source);
        // Cut only flags the activity. The count check below shows that the paste moves it rather
        // than adding a copy.
        Key(form, Keys.Control | Keys.X);
        Assert.True(Demo(form, 1).Cut);
        Select(form, target);
        Key(form, Keys.Control | Keys.V);

        var moved = Demo(form, 1);
        Assert.False(moved.Cut);
        Assert.Equal(count, form.Model.Activities.Count);
        Assert.True(moved.StartTime >= Demo(form, 3).StartTime);
        // The view's task start must equal the model's, which shows the chart was redrawn from the
        // moved activity.
        Assert.Equal(moved.StartTime, form.SyncGanttView.GetTaskStartTime("1"));
    }

    [Fact]
    public void Cut_and_paste_on_the_context_menus_move_the_activity_to_the_clicked_place_of_its_row()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Demo(form, 5);
        // End of teardown before the move; the pasted start must come after it.
        var end = activity.TeardownEndTime;

        ContextMenu(form, activity, "ActivityCutMenu");
        Assert.True(Demo(form, 5).Cut);
        // Right-click on the empty M2 row, an hour's width after the bar.
        ContextMenu(form, activity, "PasteMenu", rect => new Point((int)(rect.Right + rect.Width * 0.6f), (int)(rect.Top + rect.Height / 2)), diagram: true);

        var moved = Demo(form, 5);
        Assert.False(moved.Cut);
        // The paste from the diagram menu takes the resource of the clicked row.
        Assert.Equal("M2", moved.ResourceCode);
        Assert.True(moved.StartTime > end);
        Assert.Equal(moved.StartTime, form.SyncGanttView.GetTaskStartTime("5"));
    }

    [Fact]
    public void New_activity_on_the_ribbon_adds_the_item_and_quantity_of_the_dialog_to_the_plan_and_is_saved()
    {
        OnTestDatabase((form, loop) =>
        {
            var before = form.Model.Activities.Select(a => a.Id).ToList();

            InDialog(dialog =>
            {
                // Any other dialog is left alone; returning false tells InDialog this one was not
                // handled.
                if (dialog is not NewActivityForm) return false;
                // The planner picks SF-200 in the item look-up's list.
                var item = (DevExpress.XtraEditors.SearchLookUpEdit)Field(dialog, "itemSearchLookUpEdit");
                var list = (ComboBox)item.Controls[0];
                // The popup is opened before the index is set and closed after it, as a pick from
                // the open list would be.
                item.ShowPopup();
                list.SelectedIndex = list.Items.IndexOf("SF-200");
                list.DroppedDown = false;
                ((DevExpress.XtraEditors.TextEdit)Field(dialog, "quantityTextEdit")).Text = "40";
                Ok(dialog);
                return true;
            }, () => form.newActivityBarButtonItem.PerformClick());

            var added = Assert.Single(form.Model.Activities.Where(a => !before.Contains(a.Id)));
            Assert.Equal("SF-200", added.ItemCode);
            // The quantity typed as text in the dialog arrives as the activity's quantity.
            Assert.Equal(40, added.Quantity);
            Assert.True(form.SyncGanttView.ExistNode(added.Id.ToString()));

            // Saved on its own, with no other edit.
            Save(form, loop);
            // The value read back is converted to decimal so it compares with 40m whatever numeric
            // type the driver returns.
            Assert.Equal(40m, Convert.ToDecimal(PlanDatabase.Scalar($"SELECT QUANTITY FROM spp_operation_schedule WHERE MO_CODE = '{added.MoCode}' AND ITEM_CODE = 'SF-200'")));
        });
    }

    [Fact]
    public void Dragging_the_right_edge_of_a_bar_after_a_move_on_another_row_makes_the_activity_end_later_and_pushes_the_next_one()
    {
        var (main, form) = Editing();
        using var _ = main;
        // A bar on M2 is moved first: the chain of M1 stays.
        Drag(form, Demo(form, 5), 40);
        var activity = Demo(form, 1);
        Select(form, activity);
        var end = activity.EndTime;
        var rect = Bar(form, activity);
        var canvas = Chart(form).Canvas;
        // Two pixels inside the bar's right end, on its edge rather than its body. With Right at
        // 160.7 the press is at x = 158.
        var at = new Point((int)rect.Right - 2, (int)(rect.Top + rect.Height / 2));

        Mouse(canvas, "OnMouseDown", MouseButtons.Left, at);
        // The edge is moved 80 pixels in two steps of 40 before the release.
        Mouse(canvas, "OnMouseMove", MouseButtons.Left, new Point(at.X + 40, at.Y));
        Mouse(canvas, "OnMouseMove", MouseButtons.Left, new Point(at.X + 80, at.Y));
        Mouse(canvas, "OnMouseUp", MouseButtons.Left, new Point(at.X + 80, at.Y));

        Assert.True(Demo(form, 1).EndTime > end);
        Assert.Equal("M1", Demo(form, 1).ResourceCode);
        // 3 is the next bar on M1; starting no earlier than 1's teardown end shows the stretch
        // pushed it.
        Assert.True(Demo(form, 3).StartTime >= Demo(form, 1).TeardownEndTime);
        // The property panel shows the stretched activity's new quantity.
        Assert.Equal(Math.Round(Demo(form, 1).Quantity), PanelQuantity(form));
    }

    [Fact]
    public void Dragging_a_bar_from_the_unassigned_strip_onto_a_row_assigns_it_to_that_resource_and_the_other_parked_bar_stays_in_the_strip()
    {
        var (main, form) = Editing();
        using var _ = main;
        // 4 is parked too, later than 3, so the strip's first bar is 3's.
        Select(form, Demo(form, 3), Demo(form, 4));
        // Parks both selected activities in the unassigned strip.
        form.activityUnassignedBtn.PerformClick();
        Assert.True(Demo(form, 3).IsUnassigned());
        // Window.Chart is the Window class's helper, not this class's Chart; it exposes the
        // parking list.
        Assert.Equal(2, Window.Chart(form).UnassignedParking.Count);

        // The drop point: on the M1 row, after its remaining bar.
        var row = Bar(form, Demo(form, 1));
        var (gantt, canvas) = Chart(form);
        // The drop point is 30 pixels past the right end of 1's bar, mid-row. It is turned into
        // screen coordinates so it can be mapped into the strip's client coordinates below.
        var drop = canvas.PointToScreen(new Point((int)row.Right + 30, (int)(row.Top + row.Height / 2)));
        // The strip is found among the chart's descendants by type name GanttStrip and Kind
        // Unassigned; First throws if there is none.
        var strip = Descendants(gantt).First(c => c.GetType().Name == "GanttStrip" && c.GetType().GetProperty("Kind")!.GetValue(c).ToString() == "Unassigned");
        var hit = gantt.GetType().GetMethod("StripHit", Any)!;
        var y = strip.Height / 2;
        // Scans the strip's middle line from the left for the first pixel where StripHit finds a
        // bar, then steps 2 pixels in. If the first bar begins at pixel 12, the press is at 14.
        var x = Enumerable.Range(0, strip.Width).First(px => hit.Invoke(gantt, new object[] { strip, new Point(px, y) }) != null) + 2;

        // The press is in the strip, while the moves and the release are mapped into strip
        // coordinates. The drop can therefore lie outside the strip, over the canvas; the first
        // move passes 40 pixels above it.
        Mouse(strip, "OnMouseDown", MouseButtons.Left, new Point(x, y));
        Mouse(strip, "OnMouseMove", MouseButtons.Left, strip.PointToClient(new Point(drop.X, drop.Y - 40)));
        Mouse(strip, "OnMouseMove", MouseButtons.Left, strip.PointToClient(drop));
        Mouse(strip, "OnMouseUp", MouseButtons.Left, strip.PointToClient(drop));

        Assert.Equal("M1", Demo(form, 3).ResourceCode);
        Assert.Equal("M1", form.SyncGanttView.GetTaskResourceCode("3"));
        // The other parked activity keeps no resource, and the strip count falls from 2 to 1.
        Assert.True(Demo(form, 4).IsUnassigned());
        Assert.Equal(1, Window.Chart(form).UnassignedParking.Count);
    }

    /// <summary>Crops the activity from its context menu at the clicked time, the dialog confirmed; gives the part cut off.</summary>
    private static Activity Crop(SmartGanttForm form, Activity activity)
    {
        var before = form.Model.Activities.Select(a => a.Id).ToList();
        // The confirmation dialog is accepted unchanged, so the crop uses the time given by the
        // right-click at the bar's centre.
        InDialog(dialog =>
        {
            if (dialog is not ModifyStartEndTimeForm) return false;
            Ok(dialog);
            return true;
        }, () => ContextMenu(form, activity, "ActivityCropMenu"));
        // The part cut off is the single new activity.
        return Assert.Single(form.Model.Activities.Where(a => !before.Contains(a.Id)));
    }

    [Fact]
    public void Crop_on_the_context_menu_cuts_the_activity_at_the_clicked_time()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Demo(form, 1);
        var quantity = activity.Quantity;

        var part = Crop(form, activity);
        Assert.True(Demo(form, 1).Quantity < quantity);
        // The remainder plus the part equals the original: for 100 cropped into 60 and 40, the
        // sums match.
        Assert.Equal(quantity, Demo(form, 1).Quantity + part.Quantity);
        Assert.True(form.SyncGanttView.ExistNode(part.Id.ToString()));
        // The property panel shows the cropped activity's new quantity.
        Assert.Equal(Demo(form, 1).Quantity, PanelQuantity(form));
    }

    [Fact]
    public void Orders_cropped_and_saved_keep_their_quantities_over_the_next_save_of_another_crop()
    {
        OnTestDatabase((form, loop) =>
        {
            // Reads an order's quantity from the test database by its code.
            decimal Quantity(string moCode) => Convert.ToDecimal(PlanDatabase.Scalar($"SELECT QUANTITY FROM spp_mfg_order WHERE MO_CODE = '{moCode}'"));

            var part = Crop(form, Demo(form, 5));
            Save(form, loop);
            Assert.Equal(Demo(form, 5).Quantity, Quantity("MO-003"));
            Assert.Equal(part.Quantity, Quantity(part.MoCode));
            // UPDATED_AT after the first save. An unchanged value after the second save shows
            // MO-003 was not written again.
            var stamped = PlanDatabase.Scalar("SELECT UPDATED_AT FROM spp_mfg_order WHERE MO_CODE = 'MO-003'");

            // The saved part is cropped in turn and saved: MO-003 has no change in this save.
            Crop(form, part);
            // The second save holds only the crop of the part.
            Save(form, loop);

            Assert.Equal(Demo(form, 5).Quantity, Quantity("MO-003"));
            Assert.Equal(stamped, PlanDatabase.Scalar("SELECT UPDATED_AT FROM spp_mfg_order WHERE MO_CODE = 'MO-003'"));
            Assert.Equal(part.Quantity, Quantity(part.MoCode));
        });
    }

    [Fact]
    public void Quantity_move_on_the_ribbon_shares_the_quantity_of_the_two_selected_activities()
    {
        var (main, form) = Editing();
        using var _ = main;
        var (first, second) = (Demo(form, 1), Demo(form, 3));
        var total = first.Quantity + second.Quantity;
        Select(form, first, second);
        decimal shared = 0;
        // Set on the first call, so the optional button is pressed only once.
        var sameApplied = false;

        InDialog(dialog =>
        {
            if (dialog is not QuantityDivisionForm) return false;
            // The planner applies the same quantity to both, and the dialog stays open; then types the
            // first, then OK: the last row balances.
            var panel = Descendants(dialog).OfType<SyncPlanLite.view.control.ButtonPanel>().First();
            // Spin edits keyed by control name. spinEdit001 is the row of the first selected
            // activity, as the 70 it gets below confirms.
            var edits = Descendants(dialog).OfType<DevExpress.XtraEditors.SpinEdit>().ToDictionary(e => e.Name);
            if (!sameApplied)
            {
                sameApplied = true;
                // The optional button applies one quantity to both rows. Returning false relies on
                // InDialog offering the same open dialog to this handler again.
                panel.OptionalButton.PerformClick();
                return false;
            }
            Assert.Equal(edits["spinEdit001"].Value, edits["spinEdit002"].Value);
            shared = edits["spinEdit002"].Value;
            // Typing 70 in the first row leaves the last row to balance the total when OK is
            // pressed.
            Type(edits["spinEdit001"], "70");
            panel.OkButton.PerformClick();
            return true;
        }, () => form.activityQuantityMoveBtn.PerformClick());

        // The shared quantity is half the total: with 100 and 60, each row shows 80.
        Assert.Equal(total / 2, shared);
        Assert.Equal(70, Demo(form, 1).Quantity);
        // The last row balances: with a total of 160 and 70 typed, 3 gets 90.
        Assert.Equal(total - 70, Demo(form, 3).Quantity);
        // The property panel shows the activity picked last with its new quantity.
        Assert.Equal(total - 70, PanelQuantity(form));
    }

    [Fact]
    public void Approval_status_on_the_context_menu_saves_the_status_after_A_for_a_user_logged_in_at_the_database()
    {
        OnTestDatabase((form, loop) =>
        {
            // The database gives the user no approval levels: it writes every status, as level A does.
            Assert.Empty(form.Model.LoginUser.AccessData.GanttActivity);
            ContextMenu(form, Demo(form, 2), "ActivityApprovalStatusMenu");
            Save(form, loop);

            // Row 102 is activity 2's schedule row; B, the status after A, is stored.
            Assert.Equal("B", PlanDatabase.Scalar("SELECT APPROVAL_STATUS FROM spp_operation_schedule WHERE ID = 102"));
            // The logged-in user is written as the updater.
            Assert.Equal("planner", PlanDatabase.Scalar("SELECT UPDATER FROM spp_operation_schedule WHERE ID = 102"));
        });
    }

    [Fact]
    public void Item_code_change_on_the_context_menu_gives_the_activity_the_item_picked_in_the_dialog()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Demo(form, 1);
        // The demo has one item per item group: a second gear box of the group is given to the plan.
        var other = (Item)activity.Item.GetType().GetMethod("MemberwiseClone", Any)!.Invoke(activity.Item, null);
        // MemberwiseClone copies the other fields, such as the group and name; only the code and
        // id change to FG-110.
        other.ItemCode = other.ItemId = "FG-110";
        // The clone is added to the model's items so the dialog can list it beside the original.
        form.Model.GetItems().Add(other);

        InDialog(dialog =>
        {
            if (dialog is not ChangeActivityItemCodeForm) return false;
            // The list shows the items of the group by code and name, as the shipped settings give its columns.
            var table = Descendants(dialog).OfType<DataGridView>().Single();
            // Reads the first two columns' formatted values as a code and name pair.
            Assert.Contains(("FG-110", "Gear box"), table.Rows.Cast<DataGridViewRow>().Select(r => (r.Cells[0].FormattedValue, r.Cells[1].FormattedValue)));
            var grid = (DevExpress.XtraGrid.Views.Grid.GridView)Field(dialog, "itemGridView");
            // Finds the grid row handle whose item is FG-110; First throws if the list lacks it.
            var row = Enumerable.Range(0, grid.RowCount).First(i => ((Item)grid.GetRow(i)).ItemCode == "FG-110");
            // The selection is cleared first, so FG-110 is the only selected and focused row when
            // OK is pressed.
            grid.ClearSelection();
            grid.FocusedRowHandle = row;
            grid.SelectRow(row);
            Ok(dialog);
            return true;
        }, () => ContextMenu(form, activity, "ActivityChangeItemCodeMenu"));

        Assert.Equal("FG-110", Demo(form, 1).ItemCode);
    }

    [Fact]
    public void Merge_on_the_ribbon_merges_the_second_selected_activity_into_the_first()
    {
        var (main, form) = Editing();
        using var _ = main;
        var (first, second) = (Demo(form, 1), Demo(form, 3));
        var total = first.Quantity + second.Quantity;
        Select(form, first, second);

        form.activityMergeBtn.PerformClick();

        // The first selected activity takes the whole quantity. The second, 3, is flagged Removed
        // and dropped from the view.
        Assert.Equal(total, Demo(form, 1).Quantity);
        Assert.True(Demo(form, 3).Removed);
        Assert.False(form.SyncGanttView.ExistNode("3"));
        // The property panel shows the merged activity, not the merged-away part picked last.
        Assert.Equal(total, PanelQuantity(form));
    }

    [Fact]
    public void Merge_criterion_and_target_on_the_context_menu_merge_the_target_into_the_criterion()
    {
        var (main, form) = Editing();
        using var _ = main;
        var total = Demo(form, 1).Quantity + Demo(form, 3).Quantity;

        // Only marks 1 as the merge criterion; nothing merges yet.
        ContextMenu(form, Demo(form, 1), "ActivityMergeCriterionMenu");
        Select(form, Demo(form, 3));
        // Choosing 3 as the target merges it into the criterion set before.
        ContextMenu(form, Demo(form, 3), "ActivityMergeTargetMenu");

        Assert.Equal(total, Demo(form, 1).Quantity);
        Assert.True(Demo(form, 3).Removed);
        Assert.False(form.SyncGanttView.ExistNode("3"));
    }

    [Fact]
    public void Merge_on_the_legacy_charts_ribbon_removes_the_replicas_of_the_merged_target()
    {
        var (main, form) = Editing();
        using var _ = main;
        // The replica handling of the merge is switched on for this window only.
        form.SystemConfig.UseReplicationActivity = true;
        var target = Demo(form, 3);
        target.SetResourceCnt(2);
        // With a resource count of 2, one replica is expected, as Assert.Single checks.
        form.Model.AddNewReplicationActivities(target, 2);
        var replica = Assert.Single(target.ReplicationActivities);
        // The criterion first, then the target, selected on the legacy chart.
        var selected = form.MainGantt.GetSelectNodeIds();
        // The legacy chart's selection list is edited in place: the criterion 1 first, then the
        // target 3.
        selected.Clear();
        selected.AddRange(new[] { "1", "3" });

        // The ribbon handler is invoked directly with a null sender and null arguments.
        typeof(SmartGanttForm).GetMethod("ActivityMergeBtn_ItemClick", Any)!.Invoke(form, new object?[] { null, null });

        Assert.True(Demo(form, 3).Removed);
        // The replica's id stays listed on the target. Assert.All passes when no activity has that
        // id, so together with the count check the replica is either absent or present once and
        // removed.
        Assert.Equal(new[] { replica }, target.ReplicationActivities);
        Assert.All(form.Model.Activities.Where(a => a.Id == replica), a => Assert.True(a.Removed));
        Assert.True(form.Model.Activities.Count(a => a.Id == replica) <= 1);
    }

    [Fact]
    public void The_saved_parts_of_a_cropped_order_merged_back_leave_the_next_bar_in_place_and_save_the_order_quantity()
    {
        OnTestDatabase((form, loop) =>
        {
            var quantity = Demo(form, 1).Quantity;
            var next = Demo(form, 3).StartTime;
            var part = Crop(form, Demo(form, 1));
            // The first save writes the crop, so the parts are saved rows before they are merged
            // back.
            Save(form, loop);

            ContextMenu(form, Demo(form, 1), "ActivityMergeCriterionMenu");
            Select(form, part);
            ContextMenu(form, part, "ActivityMergeTargetMenu");

            // The merged part is flagged removed, not dropped: it no longer holds its place on M1.
            Assert.Equal(quantity, Demo(form, 1).Quantity);
            // 3's start is unchanged: removing the merged part does not pull the next bar forward.
            Assert.Equal(next, Demo(form, 3).StartTime);
            // The merged operation's order takes its quantity and is saved with it.
            Assert.Equal(quantity, Demo(form, 1).MfgOrderData.Quantity);
            Save(form, loop);
            // MO-001's saved quantity is the merged one, equal to the quantity before the crop.
            Assert.Equal(quantity, Convert.ToDecimal(PlanDatabase.Scalar("SELECT QUANTITY FROM spp_mfg_order WHERE MO_CODE = 'MO-001'")));
        });
    }

    [Fact]
    public void Campaign_merge_and_split_on_the_context_menu_chain_the_selected_activities_part_them_again_and_are_saved()
    {
        // The demo plan has no campaigns: the first activity (schedule row 101) is given one in the test database.
        PlanDatabase.Scalar("UPDATE spp_operation_schedule SET CAMPAIGN_ID = 'C-1' WHERE ID = 101");
        // The finally block rebuilds the test database, because this test changes a row outside
        // OnTestDatabase.
        try
        {
            var (main, loop) = ShownOnTestDatabase();
            using var _ = main;
            var form = main.SmartGantt;
            // The window is only shown here, so edit mode is switched on before any edit.
            form.EditModeBtn.Checked = true;
            Select(form, Demo(form, 1), Demo(form, 5));

            // Answering OK accepts the message box the merge raises.
            Answering(DialogResult.OK, () => ContextMenu(form, Demo(form, 5), "ActivityCampaignMergeMenu"));
            Assert.Equal("C-1", Demo(form, 5).CampaignId);
            // 5 joins campaign C-1 and is chained to start exactly at 1's teardown end.
            Assert.Equal(Demo(form, 1).TeardownEndTime, Demo(form, 5).StartTime);
            Key(form, Keys.Control | Keys.S);
            // Saving runs in the background; the loop is pumped until DoSaving turns false.
            Until(loop, () => !form.DoSaving);
            Assert.Equal("C-1", PlanDatabase.Scalar("SELECT CAMPAIGN_ID FROM spp_operation_schedule WHERE ID = 105"));
            // 09:40 local, the end of the first, is stored as 00:40 UTC.
            Assert.Equal(new DateTime(2025, 3, 3, 0, 40, 0), PlanDatabase.Scalar("SELECT START_TIME FROM spp_operation_schedule WHERE ID = 105"));

            Select(form, Demo(form, 5));
            Answering(DialogResult.OK, () => ContextMenu(form, Demo(form, 5), "ActivityCampaignDivisionMenu"));
            // The split clears 5's campaign to an empty string, not null, and 1 keeps C-1.
            Assert.Equal(string.Empty, Demo(form, 5).CampaignId);
            Assert.Equal("C-1", Demo(form, 1).CampaignId);
            Key(form, Keys.Control | Keys.S);
            Until(loop, () => !form.DoSaving);
            // The empty campaign is stored as an empty string.
            Assert.Equal(string.Empty, PlanDatabase.Scalar("SELECT CAMPAIGN_ID FROM spp_operation_schedule WHERE ID = 105"));
        }
        finally
        {
            // The test database as db/ makes it, for the tests after this one.
            new PlanDatabase();
        }
    }

    [Fact]
    public void Shift_start_on_the_context_menu_pulls_a_dragged_activity_back_to_the_end_of_the_one_before()
    {
        var (main, form) = Editing();
        using var _ = main;
        // Dragging 150 pixels to the right leaves a gap after 1 on M1.
        Drag(form, Demo(form, 3), 150);
        Assert.True(Demo(form, 3).StartTime > Demo(form, 1).TeardownEndTime);

        ContextMenu(form, Demo(form, 3), "ActivityStartShiftMenu");

        // The shift closes the gap, so 3 starts at 1's teardown end.
        Assert.Equal(Demo(form, 1).TeardownEndTime, Demo(form, 3).StartTime);
        Assert.Equal(Demo(form, 3).StartTime, form.SyncGanttView.GetTaskStartTime("3"));
    }

    [Fact]
    public void Shift_to_the_fixed_start_on_the_context_menu_pulls_a_dragged_activity_back_to_the_fixed_one_before()
    {
        var (main, form) = Editing();
        using var _ = main;
        // 1 is fixed, so it is the fixed activity before 3 that the shift pulls back to.
        Demo(form, 1).IsFixed = true;
        Drag(form, Demo(form, 3), 150);
        Assert.True(Demo(form, 3).StartTime > Demo(form, 1).TeardownEndTime);

        ContextMenu(form, Demo(form, 3), "ActivityFixedStartShiftMenu");

        Assert.Equal(Demo(form, 1).TeardownEndTime, Demo(form, 3).StartTime);
        Assert.Equal(Demo(form, 3).StartTime, form.SyncGanttView.GetTaskStartTime("3"));
    }

    [Fact]
    public void Bom_co_product_change_on_the_context_menu_tells_that_the_demo_activity_has_no_co_product()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Demo(form, 1);
        string? told = null;

        // Any dialog that opens is taken as the message box: its text is joined from every
        // control, and then its OK button is pressed.
        InDialog(box =>
        {
            told = string.Join(" ", Descendants(box).Select(c => c.Text));
            Descendants(box).OfType<IButtonControl>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
            return true;
        }, () => ContextMenu(form, activity, "ActivityChangeBomCoItemMenu"));

        // The message is looked up through the form's TextExtender, so the check holds in
        // whichever language the texts load.
        Assert.Contains(form.TextExtender.GetString("NoBomCoItemMsg"), told);
        // The activity stays in the plan after the message.
        Assert.False(Demo(form, 1).Removed);
    }

    [Fact]
    public void Bom_co_product_change_on_the_context_menu_puts_a_bar_of_the_co_product_in_place_of_the_activity_saved_with_its_order()
    {
        OnTestDatabase((form, loop) =>
        {
            var activity = Demo(form, 5);
            var quantity = activity.Quantity;
            var before = form.Model.Activities.Select(a => a.Id).ToList();

            InDialog(dialog =>
            {
                if (dialog is not ChangeActivityBomCoItemForm) return false;
                var grid = (DevExpress.XtraGrid.Views.Grid.GridView)Field(dialog, "coItemGridView");
                // The first co-product row is focused and selected before OK.
                grid.FocusedRowHandle = 0;
                grid.SelectRow(0);
                Ok(dialog);
                return true;
            }, () => ContextMenu(form, activity, "ActivityChangeBomCoItemMenu"));
            var replaced = Assert.Single(form.Model.Activities.Where(a => !before.Contains(a.Id)));
            Assert.Equal("SF-210", replaced.ItemCode);
            // The old activity is flagged Removed and the replacement is the single new one.
            Assert.True(Demo(form, 5).Removed);
            // The chart shows the new bar in place of the old one.
            Assert.False(form.SyncGanttView.ExistNode("5"));
            Assert.True(form.SyncGanttView.ExistNode(replaced.Id.ToString()));

            Save(form, loop);

            Assert.Equal(quantity, Convert.ToDecimal(PlanDatabase.Scalar($"SELECT QUANTITY FROM spp_operation_schedule WHERE MO_CODE = '{replaced.MoCode}'")));
            // The quantity carries over to both the schedule row and the replacement's order.
            Assert.Equal(quantity, Convert.ToDecimal(PlanDatabase.Scalar($"SELECT QUANTITY FROM spp_mfg_order WHERE MO_CODE = '{replaced.MoCode}'")));
        });
    }

    [Fact]
    public void Recalculate_on_the_ribbon_pushes_the_next_activity_behind_the_selected_one_and_leaves_a_parked_bar_in_the_strip()
    {
        var (main, form) = Editing();
        using var _ = main;
        Select(form, Demo(form, 5));
        // Parks 5, so the recalculation below must leave one bar in the strip.
        form.activityUnassignedBtn.PerformClick();
        Assert.Equal(1, Window.Chart(form).UnassignedParking.Count);
        // The first activity is put later in memory, over the next one on M1, as an edit without recalculation leaves it.
        var first = Demo(form, 1);
        // An hour later with no break handling, so 1 overlaps 3 on M1.
        first.UpdateStartTimeWithoutBreak(first.StartTime.AddMinutes(60));
        Assert.True(Demo(form, 3).StartTime < first.TeardownEndTime);
        Select(form, first);

        form.recalcBtn.PerformClick();

        // Recalculation pushes 3 behind 1's teardown end, updates the view, and leaves the parked
        // bar alone.
        Assert.True(Demo(form, 3).StartTime >= Demo(form, 1).TeardownEndTime);
        Assert.Equal(Demo(form, 3).StartTime, form.SyncGanttView.GetTaskStartTime("3"));
        Assert.Equal(1, Window.Chart(form).UnassignedParking.Count);
    }

    [Fact]
    public void Sort_violations_on_the_ribbon_moves_an_activity_that_starts_before_its_predecessor_ends()
    {
        var (main, form) = Editing();
        using var _ = main;
        // The assembly of MO-001 (2) follows its machining (1); 1 is put later in memory, and its
        // link is found violated.
        var first = Demo(form, 1);
        first.UpdateStartTimeWithoutBreak(first.StartTime.AddMinutes(60));
        // Marks the violation on 1 so the refresh button has a violated activity to find.
        form.Model.CheckViolation(first);
        Assert.True(Demo(form, 1).IsViolation);

        form.activityRefreshBtn.PerformClick();

        Assert.False(Demo(form, 1).IsViolation);
        // 2 now starts at or after 1's end, not its teardown end.
        Assert.True(Demo(form, 2).StartTime >= Demo(form, 1).EndTime);
        Assert.Equal(Demo(form, 2).StartTime, form.SyncGanttView.GetTaskStartTime("2"));
        Assert.Equal(Demo(form, 1).StartTime, form.SyncGanttView.GetTaskStartTime("1"));
    }

    [Fact]
    public void Day_buttons_keep_the_view_inside_the_one_day_demo_plan()
    {
        var (main, form) = Editing();
        using var _ = main;
        var view = form.SyncGanttView;
        // Zooming in makes a day step move the view.
        form.zoomInBtn.PerformClick();
        view.MoveDate(new DateTime(2025, 3, 3, 9, 0, 0));
        var (left, _) = view.GetCurrentViewDates();

        // The view moves only to dates inside its bars: a day before or after the one-day plan is outside.
        form.moveNextDayBtn.PerformClick();
        // The left edge is unchanged after each day button.
        Assert.Equal(left, view.GetCurrentViewDates().Item1);
        form.movePreviousDayBtn.PerformClick();
        Assert.Equal(left, view.GetCurrentViewDates().Item1);
        // Today is outside too: the planner is told the view cannot move.
        Answering(DialogResult.OK, () => form.moveTodayBtn.PerformClick());
        Assert.Equal(left, view.GetCurrentViewDates().Item1);
    }

    [Fact]
    public void The_date_picker_move_and_alt_left_right_go_through_the_view_history()
    {
        var (main, form) = Editing();
        using var _ = main;
        var view = form.SyncGanttView;
        form.zoomInBtn.PerformClick();
        view.MoveDate(new DateTime(2025, 3, 3, 8, 0, 0));
        var (start, _) = view.GetCurrentViewDates();
        var picked = new DateTime(2025, 3, 3, 10, 0, 0);

        // The picked time is set on the form before the move button is clicked.
        form.MoveDatePickerValue = picked;
        form.moveBtn.PerformClick();
        Assert.Equal(picked, view.GetCurrentViewDates().Item1);

        Key(form, Keys.Alt | Keys.Left);
        // Alt+Left returns to the view before the picker move, and Alt+Right goes to it again.
        Assert.Equal(start, view.GetCurrentViewDates().Item1);
        Key(form, Keys.Alt | Keys.Right);
        Assert.Equal(picked, view.GetCurrentViewDates().Item1);
    }

    [Fact]
    public void Activity_filter_on_the_ribbon_shows_only_the_rows_of_the_activities_like_the_selected_one()
    {
        var (main, form) = Editing();
        using var _ = main;
        // Switches on the grid view, whose activity grid the filter check reads below.
        form.gridViewBtn.Checked = true;
        // The chart's list of shown rows. Each entry has an Id that the view maps back to a
        // resource code.
        var rows = (System.Collections.IList)Field(Chart(form).Gantt, "_shownResources");
        var all = rows.Count;
        Select(form, Demo(form, 5));

        form.activityFilterBtn.Checked = true;
        rows = (System.Collections.IList)Field(Chart(form).Gantt, "_shownResources");
        // Only the M2 row remains: the row of 5, the selected activity.
        Assert.Equal(new[] { "M2" }, rows.Cast<object>().Select(r => form.SyncGanttView.GetType().GetMethod("ResolveResourceCodeById", Any)!.Invoke(form.SyncGanttView, new object[] { r.GetType().GetProperty("Id")!.GetValue(r) })));
        // The shown activity grid keeps the rows of the same item.
        Assert.Equal(form.Model.Activities.Where(a => a.ItemCode == Demo(form, 5).ItemCode).Select(a => a.Id), form.activityDataGrid.DataSource.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt64(r["Id"])).OrderBy(id => id));

        form.activityFilterBtn.Checked = false;
        // Unchecking the filter shows every row again.
        Assert.Equal(all, ((System.Collections.IList)Field(Chart(form).Gantt, "_shownResources")).Count);
    }

    [Fact]
    public void Batch_select_on_the_context_menu_selects_every_activity_of_the_same_item()
    {
        var (main, form) = Editing();
        using var _ = main;
        Select(form, Demo(form, 1));

        // The ItemCode criterion under ActivityBatchSelectMenu.
        ContextMenu(form, Demo(form, 1), "ActivityBatchSelectMenu", subMenu: "ItemCode");

        // 1 to 4 are expected, those with 1's item code in the demo plan; ids are compared as
        // ordered strings.
        Assert.Equal(new[] { "1", "2", "3", "4" }, form.SyncGanttView.GetSelectNodeIds().OrderBy(id => id));
    }

    [Fact]
    public void Batch_select_from_the_ribbon_dropdown_selects_every_activity_on_the_same_resource()
    {
        var (main, form) = Editing();
        using var _ = main;
        // The settings list the batch-select menu with its criteria; the window takes them as a settings change does.
        form.SystemConfig.GanttContextMenu.NodeContextMenu.Menus = new[]
        {
            new MenuArg { MenuName = "ActivityBatchSelectMenu", SubMenus = new[] { new MenuArg { MenuName = "ResourceCode" } } }
        };
        // Rebuilds the form's menus from the changed settings.
        form.InitializeForm();
        Select(form, Demo(form, 2));

        // The dropdown has exactly one link, built from the single ResourceCode criterion; Single
        // throws otherwise.
        var item = form.activityBatchSelectBtn.DropDownControl.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>().Single().Item;
        item.PerformClick();

        // 2 and 4 share the resource of 2.
        Assert.Equal(new[] { "2", "4" }, form.SyncGanttView.GetSelectNodeIds().OrderBy(id => id));
    }

    [Fact]
    public void Double_click_on_a_bar_opens_the_edit_dialog_on_its_activity()
    {
        var (main, form) = Editing();
        using var _ = main;
        var activity = Demo(form, 4);
        var rect = Bar(form, activity);
        long? shown = null;

        InDialog(dialog =>
        {
            // Records which activity the dialog shows, then cancels it so nothing changes.
            if (dialog is not ActivityEditForm edit) return false;
            shown = edit.Activity.Id;
            ((IButtonControl)dialog.CancelButton).PerformClick();
            return true;
        }, () => Mouse(Chart(form).Canvas, "OnMouseDoubleClick", MouseButtons.Left, new Point((int)(rect.Left + rect.Width / 2), (int)(rect.Top + rect.Height / 2))));

        // Stays null, and fails, if no edit dialog opened.
        Assert.Equal(activity.Id, shown);
    }

    [Fact]
    public void The_precedences_of_the_demo_show_as_links_into_the_following_bars()
    {
        var (main, form) = Editing();
        using var _ = main;
        // The view's chart is this control type, which lists its tasks with their links.
        var chart = (SyncGantt.Controls.GanttChartControl)Chart(form).Gantt;
        var toId = form.SyncGanttView.GetType().GetMethod("ToActivityIdString", Any)!;
        // Maps a chart task id back to an activity id string.
        string Id(int taskId) => (string)toId.Invoke(form.SyncGanttView, new object[] { taskId });

        // Each link becomes a predecessor and successor pair of activity ids.
        var links = chart.GetTasks().SelectMany(t => t.DependencyLinks).Select(l => (Id(l.PredecessorId), Id(l.SuccessorId))).ToList();

        Assert.Contains(("1", "2"), links);
        // Both demo precedences appear: 1 into 2 and 3 into 4.
        Assert.Contains(("3", "4"), links);
    }
}
