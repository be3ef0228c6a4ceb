/*
 * Adds Excel-style cell selection and Ctrl+C copying to DevExpress grid views. Attach switches a
 * view to multi-cell selection and hooks KeyDown. On Ctrl+C, the selected cells are laid out as a
 * block of rows by columns; if none are selected, the focused cell is used instead. The block
 * becomes tab- and CRLF-separated text with quoting and is placed on the clipboard.
 * SelectedRowHandles separately merges row and cell selection into one sorted list of data-row
 * handles for operations on several rows.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SyncPlanLite.util;

/// <summary>
/// DevExpress grid 셀/행 다중선택 + 클립보드 복사 (Ctrl+C).
/// BuildClipboardText는 선택된 셀의 표시 문자열로 블록을 만들고,
/// ToClipboardText는 TSV 이스케이프(RFC 4180 형태)만 담당한다.
/// </summary>
public static class GridCellSelection
{
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();

    /// <summary>엑셀 호환 TSV 구분자.</summary>
    public const string ColumnSeparator = "\t";
    public const string RowSeparator = "\r\n";

    public static void Attach(GridView view)
    {
        view.OptionsSelection.MultiSelect = true;
        view.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CellSelect;

        // Removing the handler before adding it means repeated Attach calls on the same view still
        // copy only once per key press.
        view.KeyDown -= OnKeyDown;
        view.KeyDown += OnKeyDown;
    }

    /// <summary>다중 행 작업 대상. 행 선택 + 셀 선택 행 핸들을 합집합.</summary>
    public static int[] SelectedRowHandles(GridView view)
    {
        // The SortedSet drops a row that is both selected and holds selected cells, and it yields
        // handles in ascending order. Negative handles, which are not data rows, are skipped in
        // both loops.
        var set = new SortedSet<int>();
        var rows = view.GetSelectedRows();
        if (rows != null)
        {
            foreach (var r in rows)
            {
                if (r >= 0)
                {
                    set.Add(r);
                }
            }
        }

        foreach (GridCell cell in SelectedCells(view))
        {
            if (cell.RowHandle >= 0)
            {
                set.Add(cell.RowHandle);
            }
        }

        return set.ToArray();
    }

    public static void CopySelectionToClipboard(GridView view)
    {
        string text = BuildClipboardText(view);
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // Clipboard failures, such as the clipboard being held by another process, are logged and
        // swallowed, so a failed copy does not propagate from the key handler.
        try
        {
            Clipboard.SetText(text);
        }
        catch (Exception ex)
        {
            _log.Warn(ex, "그리드 셀 복사 실패");
        }
    }

    /// <summary>현재 셀 선택 전체를 (행 × 열) 블록 형태 TSV 문자열로 변환. 선택되지 않은 칸은 빈 문자열.</summary>
    public static string BuildClipboardText(GridView view)
    {
        List<GridCell> cells = SelectionForCopy(view);
        if (cells.Count == 0)
        {
            return string.Empty;
        }

        // The block spans every row and every column touched by the selection, with rows ordered
        // by handle and columns by on-screen order. For example, cell A in row 0 with value a and
        // cell B in row 2 with value b give a 2×2 block producing a\t\r\n\tb, with the unselected
        // corners left empty.
        List<int> rowHandles = cells.Select(c => c.RowHandle).Distinct().OrderBy(h => h).ToList();
        List<GridColumn> cols = cells.Select(c => c.Column).Distinct()
            .OrderBy(c => c.VisibleIndex).ToList();
        HashSet<(int RowHandle, GridColumn Column)> selected = cells
            .Select(c => (c.RowHandle, c.Column))
            .ToHashSet();

        List<IReadOnlyList<string>> block = new List<IReadOnlyList<string>>(rowHandles.Count);
        foreach (int handle in rowHandles)
        {
            List<string> line = new List<string>(cols.Count);
            foreach (GridColumn col in cols)
            {
                line.Add(selected.Contains((handle, col))
                    ? view.GetRowCellDisplayText(handle, col) ?? string.Empty
                    : string.Empty);
            }

            block.Add(line);
        }

        return ToClipboardText(block);
    }

    public static string ToClipboardText(IReadOnlyList<IReadOnlyList<string>> block)
    {
        if (block.Count == 0)
        {
            return string.Empty;
        }

        // A single cell is returned without quoting, so its text is copied exactly as displayed
        // even if it contains tabs, newlines or quotes.
        if (block.Count == 1 && block[0].Count == 1)
        {
            return block[0][0];
        }

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < block.Count; i++)
        {
            if (i > 0)
            {
                sb.Append(RowSeparator);
            }

            for (int j = 0; j < block[i].Count; j++)
            {
                if (j > 0)
                {
                    sb.Append(ColumnSeparator);
                }

                sb.Append(Quote(block[i][j]));
            }
        }

        return sb.ToString();
    }

    private static GridCell[] SelectedCells(GridView view)
    {
        return view.GetSelectedCells() ?? Array.Empty<GridCell>();
    }

    private static List<GridCell> SelectionForCopy(GridView view)
    {
        List<GridCell> list = new List<GridCell>();
        foreach (GridCell cell in SelectedCells(view))
        {
            // Only cells in data rows and visible columns are copied; cells in hidden columns or
            // non-data rows are dropped.
            if (cell.RowHandle >= 0 && cell.Column != null && cell.Column.Visible)
            {
                list.Add(cell);
            }
        }

        if (list.Count > 0)
        {
            return list;
        }

        // With no usable selection, this falls back to the focused cell, so Ctrl+C still copies
        // one value.
        if (view.FocusedRowHandle >= 0 && view.FocusedColumn != null && view.FocusedColumn.Visible)
        {
            list.Add(new GridCell(view.FocusedRowHandle, view.FocusedColumn));
        }

        return list;
    }

    private static string Quote(string text)
    {
        if (text.Length == 0)
        {
            return text;
        }

        // Quoting is needed only when the value contains a separator or a quote. For example, a"b
        // becomes "a""b", while plain text passes through unchanged.
        if (text.IndexOf('\t') < 0
            && text.IndexOf('\n') < 0
            && text.IndexOf('\r') < 0
            && text.IndexOf('"') < 0)
        {
            return text;
        }

        string escaped = text.Replace("\"", "\"\"");
        return $"\"{escaped}\"";
    }

    private static void OnKeyDown(object? sender, KeyEventArgs e)
    {
        // Ignores key presses already handled and anything other than Ctrl+C. Ctrl combined with
        // other modifiers still matches, since only Control and KeyCode are checked.
        if (e.Handled || !e.Control || e.KeyCode != Keys.C)
        {
            return;
        }

        if (sender is not GridView view)
        {
            return;
        }

        CopySelectionToClipboard(view);
        // Marking the event handled lets later handlers that check Handled treat this Ctrl+C as
        // done.
        e.Handled = true;
    }
}
