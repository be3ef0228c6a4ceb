/*
 * Tests two grid helpers. GridWildcardFilter turns a Contains criterion whose text holds '%' into
 * a LIKE with the pattern wrapped in '%', and it rebuilds groups and NOT nodes around the changed
 * parts. GridCellSelection turns a cell selection into tab-separated clipboard text. The selection
 * tests build a real GridControl and GridView bound to Row objects, attach the selection handler
 * before binding data, select cells by row handle and column, and compare the exact text produced.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using SyncPlanLite.util;
using Xunit;

namespace SyncPlanLite.Tests.util;

/// <summary>GridWildcardFilter's filter rewriting and GridCellSelection's copy rules.</summary>
public class GridRulesTests
{
    /// <summary>
    /// Three string columns whose values name their row and column, so each copied cell shows where
    /// it came from.
    /// </summary>
    public sealed class Row
    {
        public string A { get; set; }
        public string B { get; set; }
        public string C { get; set; }
    }

    private static FunctionOperator Contains(string text) =>
        new(FunctionOperatorType.Contains, new OperandProperty("Name"), new OperandValue(text));

    private static GridView Grid(params Row[] rows)
    {
        var grid = new GridControl();
        var view = new GridView();
        grid.MainView = view;
        // The selection handler is attached before the rows are bound; the columns A, B and C come
        // from Row's properties.
        GridCellSelection.Attach(view);
        grid.DataSource = rows.ToList();
        return view;
    }

    /// <summary>
    /// For example, R(1) gives a1, b1 and c1.
    /// </summary>
    private static Row R(int i) => new() { A = "a" + i, B = "b" + i, C = "c" + i };

    [Fact]
    public void Contains_with_percent_becomes_like_with_the_pattern_surrounded()
    {
        var like = Assert.IsType<BinaryOperator>(GridWildcardFilter.PromoteWildcardsToLike(Contains("a%c")));

        Assert.Equal(BinaryOperatorType.Like, like.OperatorType);
        Assert.Equal("Name", ((OperandProperty)like.LeftOperand).PropertyName);
        // Surround adds the missing leading and trailing '%', so a%c becomes %a%c%.
        Assert.Equal("%a%c%", ((OperandValue)like.RightOperand).Value);
    }

    [Fact]
    public void Contains_without_percent_is_left_as_it_is()
    {
        var plain = Contains("abc");

        // When nothing changes the same instance comes back, and null passes through as null.
        Assert.Same(plain, GridWildcardFilter.PromoteWildcardsToLike(plain));
        Assert.Null(GridWildcardFilter.PromoteWildcardsToLike(null));
    }

    [Fact]
    public void Groups_and_not_are_rebuilt_around_promoted_parts()
    {
        var plain = Contains("x");
        var tree = new GroupOperator(GroupOperatorType.Or, new NotOperator(Contains("a%")), plain);

        var group = Assert.IsType<GroupOperator>(GridWildcardFilter.PromoteWildcardsToLike(tree));

        Assert.Equal(GroupOperatorType.Or, group.OperatorType);
        var not = Assert.IsType<NotOperator>(group.Operands[0]);
        Assert.IsType<BinaryOperator>(not.Operand);
        // The unchanged operand is kept by reference inside the rebuilt group.
        Assert.Same(plain, group.Operands[1]);
    }

    [Fact]
    public void An_attached_grid_filters_percent_as_a_wildcard()
    {
        var grid = new GridControl();
        var view = new GridView();
        grid.MainView = view;
        grid.DataSource = new[] { "abc", "axxc", "bbb", "a%c" }.Select(n => new { Name = n }).ToList();
        GridWildcardFilter.AttachAll(grid);

        view.ActiveFilterString = "Contains([Name], 'a%c')";

        // The pattern %a%c% matches abc, axxc and the literal a%c; only bbb is filtered out.
        Assert.Equal(3, view.RowCount);
    }

    [Fact]
    public void Clipboard_text_quotes_only_fields_with_tabs_breaks_or_quotes()
    {
        var block = new List<IReadOnlyList<string>>
        {
            new[] { "plain", "a\tb" },
            new[] { "say \"hi\"", "" },
        };

        // Cells are joined by tabs and rows by CRLF. A field with a tab or a quote is quoted, with
        // inner quotes doubled, and the empty last cell still leaves its tab.
        Assert.Equal("plain\t\"a\tb\"\r\n\"say \"\"hi\"\"\"\t", GridCellSelection.ToClipboardText(block));
        // A block of a single cell is copied as is, with no quotes, even when it holds a tab.
        Assert.Equal("a\tb", GridCellSelection.ToClipboardText(new List<IReadOnlyList<string>> { new[] { "a\tb" } }));
    }

    [Fact]
    public void Copy_makes_a_block_of_the_selected_cells_with_blanks_for_the_others()
    {
        var view = Grid(R(0), R(1), R(2));
        view.SelectCell(0, view.Columns["A"]);
        view.SelectCell(1, view.Columns["C"]);

        // Only the columns holding a selected cell, A and C, make up the block; B is left out, and
        // each unselected spot in the block stays empty.
        Assert.Equal("a0\t\r\n\tc1", GridCellSelection.BuildClipboardText(view));
    }

    [Fact]
    public void Copy_leaves_out_hidden_columns()
    {
        var view = Grid(R(0), R(1));
        view.SelectCell(0, view.Columns["A"]);
        view.SelectCell(1, view.Columns["C"]);
        view.Columns["C"].Visible = false;

        // With C hidden, row 1 has no visible selected cell left, so its line drops out as well.
        Assert.Equal("a0", GridCellSelection.BuildClipboardText(view));
    }

    [Fact]
    public void Copy_without_a_selection_takes_the_focused_cell()
    {
        var view = Grid(R(0), R(1));
        view.FocusedRowHandle = 1;
        view.FocusedColumn = view.Columns["B"];

        // With no selection, the text is that of the focused cell at row 1, column B.
        Assert.Equal("b1", GridCellSelection.BuildClipboardText(view));
    }

    [Fact]
    public void Selected_row_handles_join_selected_rows_and_rows_of_selected_cells()
    {
        var view = Grid(R(0), R(1), R(2), R(3));
        view.SelectRow(3);
        view.SelectCell(1, view.Columns["B"]);

        // Row 3 comes from SelectRow and row 1 from its selected cell; the handles come back in
        // ascending order.
        Assert.Equal(new[] { 1, 3 }, GridCellSelection.SelectedRowHandles(view));
    }
}
