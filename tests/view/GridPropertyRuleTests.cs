using System.Reflection;
using DevExpress.XtraGrid.Views.Grid;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.control;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The rules the grid and property panel jobs rest on: the refusals and error paths of
/// the activity grid's cell edit, load and menu (ActivityDataGrid, ActivityGridModule), the custom
/// UI grid's refresh and save (CustomUIGridPanel) and the property panel's editors and commit
/// (ActivityPropertyModule, ActivityProperty), each run from the grid, header button or panel the
/// window wires. Each test asserts the message or toast the code gives and what it leaves in the
/// plan, the grid, the panel and the database.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class GridPropertyRuleTests : IDisposable
{
    // Each window loads over many pooled connections; they are closed after each test.
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Any)!.GetValue(owner);

    /// <summary>
    /// The window shown in edit mode with the activity grid on; the grid's editable columns are
    /// the settings' own, or the ones given (set before the grid opens, as the settings give them).
    /// </summary>
    private static (MainForm Main, SmartGanttForm Form, GridView View, DataGridView Table) WithGrid(params string[] editable)
    {
        var (main, form) = Window.Shown();
        if (editable.Length > 0)
            form.SystemConfig.ActivityDataGrid.EditableColumns = editable.Select(c => new RecalculationColumn { Code = c }).ToArray();
        form.EditModeBtn.Checked = true;
        form.gridViewBtn.Checked = true;
        Application.DoEvents();
        var view = Field<GridView>(form.activityDataGrid, "gridView");
        return (main, form, view, Descendants(form.activityDataGrid).OfType<DataGridView>().First());
    }

    /// <summary>Puts the table's current cell on the activity's row in the column, as a click does.</summary>
    private static DataGridViewCell Cell(GridView view, DataGridView table, long id, string column)
    {
        var row = Enumerable.Range(0, view.RowCount).First(h => Convert.ToInt64(view.GetRowCellValue(h, "Id")) == id);
        var index = table.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == column || c.Name == column || c.HeaderText == column).Index;
        table.CurrentCell = table.Rows[row].Cells[index];
        return table.CurrentCell;
    }

    [Fact]
    public void A_start_time_typed_into_the_grid_at_or_after_a_following_activity_is_refused_NotAssignable_and_the_cell_goes_back()
    {
        // ActivityGridModule.UpdateNodeByGrid: IsAssignable gives a message -> the error box, the
        // cell reset to the value it held when the edit began, the activity not touched.
        var (main, form, view, table) = WithGrid("StartTime");
        using var _ = main;
        var (activity, following) = form.Model.Activities.Where(a => !a.IsUnassigned() && !a.ReadOnly)
            .Select(a => (a, f: form.Model.GetFollowingActivities(a)?.FirstOrDefault()))
            .First(p => p.f != null);
        // The demo's links join operations on different machines: the follower is planned on the
        // same machine, as a plan with one machine for both has it.
        following!.ResourceCode = activity.ResourceCode;
        var start = activity.StartTime;
        var late = following.PrepareStartTime.AddHours(1);
        var expected = string.Format(form.TextExtender.GetString("AssignedSince"), following.PrepareStartTime.ToString("yyyy-MM-dd HH:mm"));

        var cell = Cell(view, table, activity.Id, "StartTime");
        Assert.True(table.BeginEdit(true));
        table.EditingControl.Text = late.ToString("yyyy-MM-dd HH:mm:ss");
        var told = Told(() => table.EndEdit());

        Assert.NotNull(told);
        Assert.Contains(expected, told);
        Assert.Equal(start, form.Model.GetActivityById(activity.Id).StartTime);
        Assert.Equal(start, view.GetRowCellValue(cell.RowIndex, "StartTime"));
    }

    [Fact]
    public void A_cell_edit_on_a_read_only_activity_is_refused_with_the_PlanStartTimeBeforeActivityNotEdit_toast()
    {
        // ActivityDataGrid.GridViewOnCustomRowCellEditForEditing: the read-only check leaves the
        // editor read-only, so the cell does not open.
        var (main, form, view, table) = WithGrid();
        using var _ = main;
        var activity = form.Model.Activities.First(a => !a.IsUnassigned());
        activity.ReadOnly = true;
        var description = activity.Description;

        Cell(view, table, activity.Id, "Description");

        Assert.False(table.BeginEdit(true));
        Assert.True(Toasted(form, "PlanStartTimeBeforeActivityNotEdit"));
        Assert.Equal(description, form.Model.GetActivityById(activity.Id).Description);
    }

    [Fact]
    public void A_grid_column_whose_class_the_program_does_not_know_stops_the_load_with_its_message_and_no_rows()
    {
        // ActivityGridModule.SetActivityDataGridDataSource: a column type not found.
        var (main, _) = Window.StartWithDemo();
        using var __ = main;
        Window.Show(main);
        Application.DoEvents();
        var form = main.SmartGantt;
        form.SystemConfig.ActivityDataGrid.Columns.Single(c => c.Code == "MoCode").ClassName = "SyncPlanLite.entity.NoSuchClass";

        var told = Told(() => form.gridViewBtn.Checked = true);

        Assert.NotNull(told);
        Assert.Contains("세부정보 컬럼 정보 설정이 잘못되었습니다.", told);
        Assert.Equal(0, form.activityDataGrid.DataSource.Rows.Count);
    }

    [Fact]
    public void Batch_select_on_the_activity_grid_menu_with_no_row_selected_selects_nothing_and_leaves_the_plan()
    {
        // ActivityGridModule.ActivityDataGrid_ActivityBatchSelectMenuClick: no selected row gives
        // no activity, and the handler returns.
        var (main, form, _, _) = WithGrid();
        using var _ = main;
        var plan = form.Model.Activities.Select(a => (a.Id, a.ResourceCode, a.StartTime)).ToList();
        form.SyncGanttView.ClearSelectNodeIds(true);
        form.activityDataGrid.ClearSelection();
        Application.DoEvents();
        Assert.Empty(form.activityDataGrid.GetSelectedIds());
        var item = Field<DevExpress.XtraBars.BarManager>(form.activityDataGrid, "barManger").Items.OfType<DevExpress.XtraBars.BarButtonItem>()
            .First(i => i.Name == "ItemCodeBatchSelectSubMenu");

        item.PerformClick();

        Assert.Empty(form.SyncGanttView.GetSelectNodeIds());
        Assert.Equal(plan, form.Model.Activities.Select(a => (a.Id, a.ResourceCode, a.StartTime)).ToList());
    }

    /// <summary>The custom UI grid of the settings' resources, opened from the ribbon, with its dock panel.</summary>
    private static (CustomUIGridControl Grid, Control Panel) ResourceGrid(SmartGanttForm form)
    {
        form.customUIBtn.Checked = true;
        Application.DoEvents();
        var setting = form.SystemConfig.CustomUIGrid.GridSettings["ResourceGrid"];
        var panel = Field<DevExpress.XtraBars.Docking.DockManager>(form.customUIGridPanel, "dockManager1").Panels.Single(p => p.ID == setting.PanelGuid);
        return (Descendants(panel).OfType<CustomUIGridControl>().Single(), panel);
    }

    /// <summary>Types a name into M1's RESOURCE_NAME cell of the resource grid.</summary>
    private static void TypeNameOfM1(CustomUIGridControl grid, string name)
    {
        var view = grid.GetGridView();
        var row = Enumerable.Range(0, view.RowCount).Single(h => (string)view.GetRowCellValue(h, "RESOURCE_CODE") == "M1");
        var table = Descendants(grid).OfType<DataGridView>().First();
        var column = table.Columns.Cast<DataGridViewColumn>().First(c => c.Name == "RESOURCE_NAME" || c.HeaderText == "RESOURCE_NAME");
        table.CurrentCell = table.Rows[row].Cells[column.Index];
        Assert.True(table.BeginEdit(true));
        table.EditingControl.Text = name;
        Assert.True(table.EndEdit());
        Assert.True(grid.IsDirty);
    }

    private static string ShownNameOfM1(CustomUIGridControl grid)
    {
        var view = grid.GetGridView();
        return (string)view.GetRowCellValue(Enumerable.Range(0, view.RowCount).Single(h => (string)view.GetRowCellValue(h, "RESOURCE_CODE") == "M1"), "RESOURCE_NAME");
    }

    /// <summary>Runs a query on a database of the server the tests use.</summary>
    private static object Sql(string database, string sql, params (string Name, object Value)[] parameters)
    {
        using var connection = new MySqlConnector.MySqlConnection($"server=127.0.0.1;port=3306;user id=syncplan;password=syncplan;database={database}");
        connection.Open();
        using var command = new MySqlConnector.MySqlCommand(sql, connection);
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
        return command.ExecuteScalar();
    }

    private const string M1 = "WHERE SCENARIO_NAME = 'DEMO' AND SCENARIO_VERSION = 'V1' AND RESOURCE_CODE = 'M1'";

    [Theory]
    [InlineData(DialogResult.Cancel)]
    [InlineData(DialogResult.No)]
    public void Refresh_of_a_custom_ui_grid_with_an_unsaved_edit_asks_SaveQuestion_Cancel_keeps_the_edit_and_No_reads_it_away(DialogResult answer)
    {
        // CustomUIGridPanel.RefreshGridDataByGridIdAsync: unsaved changes -> SaveQuestion; Cancel
        // returns before the query, No reads the database again without saving.
        var (main, loop) = ShownOnTestDatabase();
        using var _ = main;
        var form = main.SmartGantt;
        var (grid, panel) = ResourceGrid(form);
        var stored = ShownNameOfM1(grid);
        TypeNameOfM1(grid, "Typed, not saved");

        string? asked = null;
        InDialog(box =>
        {
            asked = Texts(box);
            box.DialogResult = answer;
            return true;
        }, () => Click(Descendants(panel).OfType<Button>().Single(b => b.Text == "조회")));
        for (var until = DateTime.Now.AddSeconds(20); answer == DialogResult.No && grid.IsDirty && DateTime.Now < until;)
            loop.Run(Task.Delay(100).ContinueWith(_ => true));

        Assert.NotNull(asked);
        Assert.Contains(form.TextExtender.GetString("SaveQuestion"), asked);
        Assert.Equal(answer == DialogResult.Cancel, grid.IsDirty);
        Assert.Equal(answer == DialogResult.Cancel ? "Typed, not saved" : stored, ShownNameOfM1(grid));
        Assert.Equal(stored, Sql(PlanDatabase.Database, "SELECT RESOURCE_NAME FROM spp_resource " + M1));
    }

    [Fact]
    public void A_custom_ui_grid_save_the_database_refuses_tells_SaveError_with_its_reason_and_keeps_the_edit_unsaved()
    {
        // CustomUIGridPanel.SaveGrid: SaveGridEdits throws (RESOURCE_NAME is varchar(40) and the
        // server is strict) -> the SaveError box with the exception's message; the edits are not
        // accepted, so they stay pending for another save.
        var (main, _) = ShownOnTestDatabase();
        using var __ = main;
        var form = main.SmartGantt;
        var before = Sql(PlanDatabase.Database, "SELECT RESOURCE_NAME FROM spp_resource " + M1);
        var (grid, panel) = ResourceGrid(form);
        var tooLong = new string('x', 41);
        try
        {
            TypeNameOfM1(grid, tooLong);

            var told = Told(() => Click(Descendants(panel).OfType<Button>().Single(b => b.Text == "저장")));

            Assert.NotNull(told);
            Assert.Contains(form.TextExtender.GetString("SaveError"), told);
            Assert.Contains("RESOURCE_NAME", told);
            Assert.True(grid.IsDirty);
            Assert.True(grid.HasUnsavedChanges());
            Assert.Equal(tooLong, ShownNameOfM1(grid));
            Assert.Equal(before, Sql(PlanDatabase.Database, "SELECT RESOURCE_NAME FROM spp_resource " + M1));
        }
        finally
        {
            Sql(PlanDatabase.Database, "UPDATE spp_resource SET RESOURCE_NAME = @name, UPDATER = NULL, UPDATED_AT = NULL " + M1, ("@name", before));
        }
    }

    /// <summary>
    /// The window shown in edit mode with the property panel on; the settings the program ships
    /// show no property, so the panel is given the ones named (as the settings list them), taken
    /// as the window takes them at log-in.
    /// </summary>
    private static (MainForm Main, SmartGanttForm Form) WithProperties(params DetailedColumn[] columns)
    {
        var (main, _) = Window.StartWithDemo();
        Window.Show(main);
        Application.DoEvents();
        var form = main.SmartGantt;
        form.EditModeBtn.Checked = true;
        form.SystemConfig.ActivityProperty.ActivityPropertyColumns = columns;
        form.InitActivityProperty();
        form.propertyViewBtn.Checked = true;
        return (main, form);
    }

    [Fact]
    public void The_property_panel_locks_its_editors_with_editing_off_and_on_a_read_only_activity_opens_only_the_settings_read_only_columns()
    {
        // ActivityPropertyModule.SetActivityPropertyControl (editable = editing on, resource and
        // approval allowed) and ActivityProperty.IsEditable: an activity's editors follow the grid's
        // editable columns; a read-only one's follow ReadOnlyActivityPropertyColumns alone.
        var (main, form) = WithProperties(new DetailedColumn { Code = "Description", Type = "String" }, new DetailedColumn { Code = "Quantity", Type = "Decimal" });
        using var _ = main;
        form.SystemConfig.ActivityProperty.ReadOnlyActivityPropertyColumns = new[] { new RecalculationColumn { Code = "Quantity" } };
        form.InitActivityProperty();
        var pair = form.Model.Activities.Where(a => !a.IsUnassigned() && !a.ReadOnly).Take(2).ToArray();

        form.MarkingSyncGanttNode(pair[0].Id.ToString());
        Assert.False(PanelEditor(form, "Description").ReadOnly);
        Assert.True(PanelEditor(form, "Quantity").ReadOnly);

        form.pointerModeBtn.PerformClick();
        Assert.False(form.IsEditable);
        form.MarkingSyncGanttNode(pair[1].Id.ToString());
        Assert.True(PanelEditor(form, "Description").ReadOnly);

        pair[0].ReadOnly = true;
        form.MarkingSyncGanttNode(pair[0].Id.ToString());
        Assert.True(PanelEditor(form, "Description").ReadOnly);
        Assert.False(PanelEditor(form, "Quantity").ReadOnly);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void A_property_edit_of_a_locked_activity_is_not_committed_dropped_with_a_toast_only_with_SaveActivityPropertyOnDataSave(bool saveOnDataSave)
    {
        // ActivityProperty.TryCommitPendingEdit (the panel's commit button): a fixed activity that
        // starts before the locked point (plan start + LOCKED_DURATION minutes) is never committed;
        // with the setting on the edit is dropped, the panel refilled from the plan and
        // LockedActivityPropertyEditCanceled toasted; off, the edit stays pending in the panel.
        var (main, form) = WithProperties(new DetailedColumn { Code = "Description", Type = "String" });
        using var _ = main;
        form.SystemConfig.SaveActivityPropertyOnDataSave = saveOnDataSave;
        form.SystemConfig.UseParameterLockedDuration = true;
        // The demo scenario lists no LOCKED_DURATION: an hour is given, as the scenario's parameters would.
        form.Model.Parameters["LOCKED_DURATION"] = new Parameter { ParamCode = "LOCKED_DURATION", ParamValue = "60" };
        var activity = form.Model.Activities.First(a => !a.IsUnassigned() && !a.ReadOnly && a.PrepareStartTime < form.Model.GetLockedDuration());
        activity.IsFixed = true;
        var description = activity.Description;
        form.MarkingSyncGanttNode(activity.Id.ToString());
        var editor = PanelEditor(form, "Description");
        editor.EditValue = "typed in the panel";
        Assert.True(form.ActivityProperty.HasPendingEdit);

        Click(Field<Button>(form.ActivityProperty, "simpleButton1"));

        Assert.Equal(saveOnDataSave, Toasted(form, "LockedActivityPropertyEditCanceled"));
        Assert.Equal(!saveOnDataSave, form.ActivityProperty.HasPendingEdit);
        Assert.Equal(saveOnDataSave ? description ?? "" : "typed in the panel", editor.EditValue);
        Assert.Equal(description, form.Model.GetActivityById(activity.Id).Description);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Selecting_another_bar_commits_the_panel_edit_only_with_SaveActivityPropertyOnDataSave(bool saveOnDataSave)
    {
        // ActivityPropertyModule.ShowActivity -> CommitActivityPropertyOnSelectionChange: with the
        // setting on, an edit pending for one activity goes into the plan when another is selected;
        // off, the panel shows the other activity and the edit never reaches the plan.
        var (main, form) = WithProperties(new DetailedColumn { Code = "Description", Type = "String" });
        using var _ = main;
        form.SystemConfig.SaveActivityPropertyOnDataSave = saveOnDataSave;
        var pair = form.Model.Activities.Where(a => !a.IsUnassigned() && !a.ReadOnly).Take(2).ToArray();
        var description = pair[0].Description;
        form.MarkingSyncGanttNode(pair[0].Id.ToString());
        PanelEditor(form, "Description").EditValue = "typed in the panel";

        form.MarkingSyncGanttNode(pair[1].Id.ToString());

        Assert.Equal(saveOnDataSave ? "typed in the panel" : description, form.Model.GetActivityById(pair[0].Id).Description);
        Assert.Equal(pair[1].Id, form.ActivityPropertyViewModel.ShownActivityId);
    }
}
