/*
 * Builds a multi-select grid view over three rows grouped by Line, then checks that
 * ResourceFilterModule.SetGroupChecked selects, and then clears, exactly the data rows under one
 * group row.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using SyncPlanLite.modules.grid;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>The resource filter's group select-all and clear (ResourceFilterModule.SetGroupChecked) on a grouped list.</summary>
public class ResourceFilterGroupTests
{
    public sealed class Row
    {
        public string Code { get; set; }
        public string Line { get; set; }
    }

    [Fact]
    public void Group_select_all_and_clear_take_the_rows_of_that_group()
    {
        var grid = new GridControl();
        var view = new GridView();
        grid.MainView = view;
        view.OptionsSelection.MultiSelect = true;
        grid.DataSource = new List<Row> { new() { Code = "r1", Line = "L2" }, new() { Code = "r2", Line = "L1" }, new() { Code = "r3", Line = "L2" } };
        view.Columns["Line"].GroupIndex = 0;
        var module = new ResourceFilterModule(null);

        // The group row above handle 0 must also be the parent of handle 2, so the test works on
        // one group that holds two of the three rows.
        int lineTwo = view.GetParentRowHandle(0);
        Assert.True(view.IsGroupRow(lineTwo));
        Assert.Equal(lineTwo, view.GetParentRowHandle(2));

        module.SetGroupChecked(view, lineTwo, true);
        // The handles are sorted first, so the check does not depend on the order the view returns
        // its selection in.
        Assert.Equal(new[] { 0, 2 }, view.GetSelectedRows().OrderBy(h => h).ToArray());

        module.SetGroupChecked(view, lineTwo, false);
        // Clearing the same group must leave nothing selected, because no rows outside the group
        // were selected to begin with.
        Assert.Empty(view.GetSelectedRows());
    }
}
