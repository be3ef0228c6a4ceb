/*
 * Drives the main window's grids end to end on the demo plan: the activity grid's cell edit,
 * filter search, CSV export and context menu, then the sub grid, the inventory grid and a custom
 * UI grid bound to the plan database. Each test shows the window through the Window helpers and
 * switches a grid on by setting its ribbon toggle. It then pumps messages so the toggle's handlers
 * run before the grid is read. Private controls are reached by reflection through Field, and rows
 * are found by activity id rather than by position. The custom UI test writes to the test database
 * over its own connection and restores the row it changed.
 */
using System.Reflection;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.bar;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// "Grids": the activity grid's jobs (edit a cell, search, CSV export, its menu) and the
/// other grids of the window, on the demo plan the window shows.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class GridJobTests : IDisposable
{
    /// <summary>
    /// Clears MySqlConnector's connection pools after each test so no pooled connection to the plan
    /// database outlives it.
    /// </summary>
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    /// <summary>
    /// Reflection flags that find public and non-public instance members alike.
    /// </summary>
    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// A wrong name makes GetField return null, and GetValue on that null throws, so a renamed
    /// field fails the test at once.
    /// </summary>
    private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Any)!.GetValue(owner);

    /// <summary>The window shown with the activity grid on, as the planner turns it on in the ribbon.</summary>
    private static (MainForm Main, SmartGanttForm Form, ActivityDataGrid Grid) WithGrid(bool editing = false)
    {
        var (main, form) = Window.Shown();
        // When asked for, edit mode is set before the grid toggle is turned on.
        if (editing) form.EditModeBtn.Checked = true;
        form.gridViewBtn.Checked = true;
        // Lets the toggles' handlers run before the grid is handed back.
        Application.DoEvents();
        return (main, form, form.activityDataGrid);
    }

    /// <summary>The grid's table on screen (the grid view draws its rows into it).</summary>
    private static DataGridView Table(ActivityDataGrid grid)
        => Descendants(grid).OfType<DataGridView>().First();

    /// <summary>The row handle of the activity's row.</summary>
    private static int RowOf(GridView view, long id)
        => Enumerable.Range(0, view.RowCount).First(h => Convert.ToInt64(view.GetRowCellValue(h, "Id")) == id);

    [Fact]
    public void Typing_into_an_editable_cell_of_the_activity_grid_writes_the_value_into_the_activity()
    {
        var (main, form, grid) = WithGrid(editing: true);
        using var _ = main;
        var view = Field<GridView>(grid, "gridView");
        // An assigned, writable activity, so the edit is not refused for a read-only row.
        var activity = form.Model.Activities.First(a => !a.IsUnassigned() && !a.ReadOnly);
        var table = Table(grid);
        // The column is matched by header, bound property or name, whichever of these the grid
        // sets to Description.
        var column = table.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "Description" || c.DataPropertyName == "Description" || c.Name == "Description");

        table.CurrentCell = table.Rows[RowOf(view, activity.Id)].Cells[column.Index];
        // BeginEdit returns false when the cell cannot enter edit mode.
        Assert.True(table.BeginEdit(true));
        table.EditingControl.Text = "checked by the grid";
        // EndEdit commits the text; the model is then read back by id to see that the value
        // reached the activity.
        Assert.True(table.EndEdit());

        Assert.Equal("checked by the grid", form.Model.GetActivityById(activity.Id).Description);
    }

    [Fact]
    public void The_activity_grid_search_shows_the_rows_of_the_order_typed_into_its_filter()
    {
        var (main, form, grid) = WithGrid();
        using var _ = main;
        var view = Field<GridView>(grid, "gridView");
        var moCode = form.Model.Activities.First(a => !a.IsUnassigned()).MoCode;
        // The expected count takes every activity whose order code contains the text, unassigned
        // ones included, matching the containment test asserted below.
        var expected = form.Model.Activities.Count(a => a.MoCode.Contains(moCode));
        // The filter group bound to the MoCode column in the grid's bar manager; its second item
        // link holds the edit box that takes the text.
        var filter = Field<BarManager>(grid, "barManger").Items.OfType<TextBoxWithLabelBarButtonGroup>().Single(g => g.GetColumn() == "MoCode");

        ((BarEditItem)filter.ItemLinks[1].Item).EditValue = moCode;
        Field<BarButtonItem>(grid, "searchBarButtonItem").PerformClick();

        Assert.Equal(expected, view.RowCount);
        // Every shown row must hold the text in its MoCode cell.
        Assert.All(Enumerable.Range(0, view.RowCount), h => Assert.Contains(moCode, view.GetRowCellValue(h, "MoCode").ToString()));

        Field<BarButtonItem>(grid, "clearBarButtonItem").PerformClick();
        // Clearing must bring back more rows than the filter showed, which holds as long as the
        // demo plan has other orders.
        Assert.True(view.RowCount > expected);
    }

    [Fact]
    public void The_activity_grid_exports_its_rows_to_the_csv_file_chosen_in_the_save_dialog()
    {
        var (main, form, grid) = WithGrid();
        using var _ = main;
        var view = Field<GridView>(grid, "gridView");
        // A GUID in the name gives each run its own temp file.
        var path = Path.Combine(Path.GetTempPath(), $"grid-export-{Guid.NewGuid():N}.csv");

        // The first callback returns false until it finds the file-name box, whose text starts
        // with "Smart Gantt"; it then types the full temp path and accepts. The second callback
        // clicks the export button.
        InDialog(dialog =>
        {
            var name = Descendants(dialog).OfType<ComboBox>().FirstOrDefault(c => c.Text.StartsWith("Smart Gantt"));
            if (name == null) return false;
            name.Text = path;
            ((IButtonControl)dialog.AcceptButton).PerformClick();
            return true;
        }, () => Field<BarButtonItem>(grid, "excelDownBarButtonItem").PerformClick());

        try
        {
            var lines = File.ReadAllLines(path);
            // One header line plus one line per grid row.
            Assert.Equal(view.RowCount + 1, lines.Length);
            Assert.Contains("MoCode", lines[0]);
            // The grid and its CSV show the columns' display formats the settings give.
            var activity = form.Model.Activities.First(a => !a.IsUnassigned());
            // The display text is read from the grid itself, so the check covers the format the
            // grid applies.
            var start = view.GetRowCellDisplayText(RowOf(view, activity.Id), "StartTime");
            Assert.Equal(activity.StartTime.ToString("yyyy-MM-dd HH:mm"), start);
            // The quantity uses '#,##0', so 1234 becomes 1,234; both values must appear as
            // comma-bounded fields of some line.
            Assert.Contains(lines, l => l.Contains($",{start},") && l.Contains($",{activity.Quantity:#,##0},"));
        }
        finally
        {
            // Runs even when an assertion fails, so no export file is left behind.
            File.Delete(path);
        }
    }

    [Fact]
    public void Unassign_on_the_activity_grid_menu_takes_the_selected_row_activity_off_its_resource()
    {
        var (main, form, grid) = WithGrid(editing: true);
        using var _ = main;
        var view = Field<GridView>(grid, "gridView");
        var activity = form.Model.Activities.First(a => !a.IsUnassigned() && !a.ReadOnly);
        var resource = activity.ResourceCode;
        var table = Table(grid);
        // Making a cell in the first column current selects the row; DoEvents lets the selection
        // reach the grid before GetSelectedIds is read.
        table.CurrentCell = table.Rows[RowOf(view, activity.Id)].Cells[0];
        Application.DoEvents();
        Assert.Contains(activity.Id.ToString(), grid.GetSelectedIds());

        Field<BarButtonItem>(grid, "activityUnassignedMenu").PerformClick();

        Assert.True(form.Model.GetActivityById(activity.Id).IsUnassigned());
        // The SyncGantt view must also show the task off its former resource, not just the model.
        Assert.NotEqual(resource, form.SyncGanttView.GetTaskResourceCode(activity.Id.ToString()));
    }

    /// <summary>Selects an activity's bar on the SyncGantt view, as a click on it does.</summary>
    private static SyncPlanLite.entity.Activity Select(SmartGanttForm form, Func<SyncPlanLite.entity.Activity, bool> fits)
    {
        // Throws if no assigned activity fits the predicate.
        var activity = form.Model.Activities.First(a => !a.IsUnassigned() && fits(a));
        // The view takes ids as strings.
        form.SyncGanttView.SelectNodes(new[] { activity.Id.ToString() });
        Application.DoEvents();
        return activity;
    }

    [Fact]
    public void The_sub_grid_shows_the_co_products_of_the_selected_activity()
    {
        // Runs on the test database, whose demo data holds item SF-200 and its co-product.
        var (main, _) = ShownOnTestDatabase();
        using var _ = main;
        var form = main.SmartGantt;
        Select(form, a => a.ItemCode == "SF-200");

        form.subGridBtn.Checked = true;

        Assert.Equal(DevExpress.XtraBars.Docking.DockVisibility.Visible, form.SubGridDockPanel.Visibility);
        // The sub grid's data source must be a plain DataTable holding only item code and name
        // columns.
        var table = Assert.IsType<System.Data.DataTable>(Field<DevExpress.XtraGrid.GridControl>(form.subGrid, "subGridControl").DataSource);
        Assert.Equal(new[] { "ItemCode", "ItemName" }, table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
        // The demo's gear shaft gives the short gear shaft as its co-product.
        Assert.Equal(new[] { "SF-210 Short gear shaft" }, table.Rows.Cast<System.Data.DataRow>().Select(r => $"{r[0]} {r[1]}"));
    }

    [Fact]
    public void The_inventory_grid_shows_the_stock_trends_of_the_selected_activity_materials()
    {
        var (main, form, _) = WithGrid();
        using var _ = main;
        // Needs an activity with materials so the inventory grid has something to list.
        var activity = Select(form, a => a.Boms.Any());
        // The demo holds no stock and its plan books none: the model is given one trend per
        // material, as a stock calculation leaves them.
        foreach (var bom in activity.Boms)
            form.Model.InventoryTrends[bom.ItemCode] = new List<SyncPlanLite.entity.InventoryTrend>
            {
                new(activity.PlantCode, bom.ItemCode, bom.ItemName, 1, activity.StartTime, 10),
                new(activity.PlantCode, bom.ItemCode, bom.ItemName, 1, activity.EndTime, 4),
            };

        // Turning the toggle on fills the grid from the model's trends for the selected activity's
        // materials.
        form.invGridToggleSwitch.Checked = true;

        Assert.True(form.inventoryDataGrid.Visible);
        var rows = form.inventoryDataGrid.DataSource.Rows.Cast<System.Data.DataRow>().ToList();
        // Two trend points per material give twice as many rows as materials.
        Assert.Equal(2 * activity.Boms.Count, rows.Count);
        Assert.Equal(activity.Boms.Select(b => b.ItemCode).OrderBy(c => c), rows.Select(r => r["itemCode"].ToString()).Distinct().OrderBy(c => c));
    }

    /// <summary>The database the window's model writes to.</summary>
    private static string DatabaseOf(SmartGanttForm form)
    {
        // Proxy is a non-public property of the model and ConnectionStrings is a field of the
        // proxy; both are read by reflection.
        var proxy = form.Model.GetType().GetProperty("Proxy", Any)!.GetValue(form.Model);
        var connection = (string)proxy.GetType().GetField("ConnectionStrings", Any)!.GetValue(proxy);
        // The builder parses the connection string and gives back its database name.
        return new MySqlConnector.MySqlConnectionStringBuilder(connection).Database;
    }

    /// <summary>Runs a statement on the test database with its values as parameters.</summary>
    private static object Sql(string sql, params (string Name, object Value)[] parameters)
    {
        // Opens a new connection on each call, to the local database that PlanDatabase names.
        using var connection = new MySqlConnector.MySqlConnection($"server=127.0.0.1;port=3306;user id=syncplan;password=syncplan;database={PlanDatabase.Database}");
        connection.Open();
        using var command = new MySqlConnector.MySqlCommand(sql, connection);
        // Values are bound as parameters rather than spliced into the SQL text.
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
        // ExecuteScalar returns the first column of the first row, or null when there is none.
        return command.ExecuteScalar();
    }

    /// <summary>
    /// The current name of resource M1 in scenario DEMO, version V1.
    /// </summary>
    private static string NameOfM1() => (string)Sql("SELECT RESOURCE_NAME FROM spp_resource WHERE SCENARIO_NAME = 'DEMO' AND SCENARIO_VERSION = 'V1' AND RESOURCE_CODE = 'M1'");

    [Fact]
    public void A_custom_ui_grid_saves_an_edited_cell_to_the_database_and_its_refresh_reads_the_database_again()
    {
        var (main, loop) = ShownOnTestDatabase();
        using var _ = main;
        var form = main.SmartGantt;
        // Kept so the finally block can put the name back.
        var before = NameOfM1();
        var shown = new List<string>();
        // A message box would block the test: it is recorded and closed.
        using var boxes = new System.Windows.Forms.Timer { Interval = 100 };
        // Every 100 ms, each modal form is recorded with its title and control texts and then
        // closed by setting its DialogResult. The list is copied first because closing a form
        // changes OpenForms.
        boxes.Tick += (_, _) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                shown.Add(box.Text + ": " + string.Join(" ", Descendants(box).Select(c => c.Text)));
                box.DialogResult = DialogResult.Cancel;
            }
        };
        boxes.Start();
        try
        {
            form.customUIBtn.Checked = true;
            Application.DoEvents();
            // The ResourceGrid setting names the dock panel holding the grid by its PanelGuid.
            var setting = form.SystemConfig.CustomUIGrid.GridSettings["ResourceGrid"];
            var panel = Field<DevExpress.XtraBars.Docking.DockManager>(form.customUIGridPanel, "dockManager1").Panels.Single(p => p.ID == setting.PanelGuid);
            var grid = Descendants(panel).OfType<CustomUIGridControl>().Single();
            var view = grid.GetGridView();
            // The demo's three machines and its jig.
            Assert.Equal(4, view.RowCount);
            // M1's row handle, found by code rather than by position.
            var row = Enumerable.Range(0, view.RowCount).Single(h => (string)view.GetRowCellValue(h, "RESOURCE_CODE") == "M1");

            var table = Descendants(grid).OfType<DataGridView>().First();
            var column = table.Columns.Cast<DataGridViewColumn>().First(c => c.Name == "RESOURCE_NAME" || c.HeaderText == "RESOURCE_NAME");
            table.CurrentCell = table.Rows[row].Cells[column.Index];
            Assert.True(table.BeginEdit(true));
            table.EditingControl.Text = "Machining center one";
            Assert.True(table.EndEdit());
            // Committing the edit marks the grid dirty until it is saved.
            Assert.True(grid.IsDirty);

            // The window must write to the test database, so that the save below lands where
            // NameOfM1 reads.
            Assert.Equal(PlanDatabase.Database, DatabaseOf(form));
            // Clicks the panel's button with this text. No message box may appear, the database
            // must then hold the new name, and the grid must no longer be dirty.
            Click(Descendants(panel).OfType<Button>().Single(b => b.Text == "저장"));
            Assert.Empty(shown);
            Assert.Equal("Machining center one", NameOfM1());
            Assert.False(grid.IsDirty);

            // The save reads the grid again in the background: it ends first.
            loop.Run(Task.Delay(2000).ContinueWith(_ => true));

            // Someone else renames the resource; the grid's refresh reads the database again.
            Sql("UPDATE spp_resource SET RESOURCE_NAME = @name WHERE SCENARIO_NAME = 'DEMO' AND SCENARIO_VERSION = 'V1' AND RESOURCE_CODE = 'M1'", ("@name", "Renamed in the database"));
            // Clicks the panel's other button, which reloads the grid. The reload finishes later,
            // so the loop below polls for it.
            Click(Descendants(panel).OfType<Button>().Single(b => b.Text == "조회"));
            // Polls for up to 20 seconds, running the loop for 100 ms between checks; the row is
            // looked up again each time because a reload may rebuild the rows.
            for (var until = DateTime.Now.AddSeconds(20); DateTime.Now < until; loop.Run(Task.Delay(100).ContinueWith(_ => true)))
            {
                row = Enumerable.Range(0, view.RowCount).Single(h => (string)view.GetRowCellValue(h, "RESOURCE_CODE") == "M1");
                if ((string)view.GetRowCellValue(row, "RESOURCE_NAME") == "Renamed in the database") break;
            }
            Assert.Empty(shown);
            Assert.Equal("Renamed in the database", (string)view.GetRowCellValue(row, "RESOURCE_NAME"));
        }
        finally
        {
            boxes.Stop();
            // Restores the name and clears UPDATER and UPDATED_AT, so later tests find the demo
            // row as it was.
            Sql("UPDATE spp_resource SET RESOURCE_NAME = @name, UPDATER = NULL, UPDATED_AT = NULL WHERE SCENARIO_NAME = 'DEMO' AND SCENARIO_VERSION = 'V1' AND RESOURCE_CODE = 'M1'", ("@name", before));
        }
    }
}
