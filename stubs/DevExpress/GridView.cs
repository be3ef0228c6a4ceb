// Stand-in for DevExpress WinForms: DevExpress.XtraGrid.Views.Grid (GridView with its options,
// selected cells, row and cell events, hit info) and .ViewInfo. Written from the callers in this
// repository. GridView adds to ColumnView the row/cell click, row and cell style (applied to the
// DataGridView cell style), in-place editor choice, row indicator and popup menu events, row or
// cell multi-selection and hit testing. Group rows are worked out from the grouped columns
// (GridColumn.GroupIndex) for the group calls (IsGroupRow, child and parent handles); the table
// itself shows the data rows only, ungrouped, so no hit falls on a group row.
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
    public enum GridRowCellState { Default = 0, Focused = 1, Selected = 2 }

    public class GridOptionsView : ColumnViewOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowFooter { get; set; }
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowIndicator { get; set; } = true;
        public bool AllowCellMerge { get; set; }
        public bool ShowColumnHeaders { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
    }

    /// <summary>A cell: a row handle and a column.</summary>
    public class GridCell
    {
        public GridCell(int rowHandle, GridColumn column) { RowHandle = rowHandle; Column = column; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public override bool Equals(object obj) => obj is GridCell c && c.RowHandle == RowHandle && c.Column == Column;
        public override int GetHashCode() => RowHandle.GetHashCode() ^ (Column?.GetHashCode() ?? 0);
    }

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle, GridHitInfo hitInfo) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            RowHandle = rowHandle; HitInfo = hitInfo;
        }
        public int RowHandle { get; }
        public GridHitInfo HitInfo { get; }
        public bool Handled { get; set; }
    }

    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance, GridRowCellState state)
        {
            RowHandle = rowHandle; Appearance = appearance; State = state;
        }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; }
        public GridRowCellState State { get; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, object cellValue, AppearanceObject appearance, GridRowCellState state)
        {
            RowHandle = rowHandle; Column = column; CellValue = cellValue; Appearance = appearance; State = state;
        }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public AppearanceObject Appearance { get; }
        public GridRowCellState State { get; }
    }

    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, object cellValue, RepositoryItem item)
        {
            RowHandle = rowHandle; Column = column; CellValue = cellValue; RepositoryItem = item;
        }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class IndicatorObjectInfoArgs
    {
        public string DisplayText { get; set; }
        public int ImageIndex { get; set; }
        public Rectangle Bounds { get; set; }
    }

    public class RowIndicatorCustomDrawEventArgs : EventArgs
    {
        public RowIndicatorCustomDrawEventArgs(Graphics graphics, int rowHandle, Rectangle bounds)
        {
            Graphics = graphics; RowHandle = rowHandle; Bounds = bounds;
            Info = new IndicatorObjectInfoArgs { Bounds = bounds, ImageIndex = 0 };
        }
        public Graphics Graphics { get; }
        public int RowHandle { get; }
        public Rectangle Bounds { get; }
        public IndicatorObjectInfoArgs Info { get; }
        public bool Handled { get; set; }
    }

    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);

    public enum GridMenuType { User, Column, Group, Footer, Row, Summary }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        /// <summary>
        /// The menuType argument is dropped in this stub, whereas DevExpress exposes it on the
        /// event arguments as MenuType.
        /// </summary>
        public PopupMenuShowingEventArgs(GridMenuType menuType, GridHitInfo hitInfo, Point point)
        {
            HitInfo = hitInfo; Point = point;
        }
        public GridHitInfo HitInfo { get; }
        public Point Point { get; }
        public bool Allow { get; set; } = true;
        public DevExpress.Utils.Menu.DXPopupMenu Menu { get; set; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>Before the Excel-style filter popup of a column: its values list box.</summary>
    public class FilterPopupExcelPrepareTemplateEventArgs : EventArgs
    {
        private readonly DevExpress.XtraEditors.ListBoxControl values;
        public FilterPopupExcelPrepareTemplateEventArgs(GridColumn column, DevExpress.XtraEditors.ListBoxControl values) { Column = column; this.values = values; }
        public GridColumn Column { get; }
        public DevExpress.XtraEditors.ListBoxControl GetValuesListBox() => values;
    }

    public delegate void FilterPopupExcelPrepareTemplateEventHandler(object sender, FilterPopupExcelPrepareTemplateEventArgs e);

    /// <summary>A view of rows and columns with the row and cell events.</summary>
    public class GridView : ColumnView
    {
        private readonly HashSet<GridCell> selectedCells = new HashSet<GridCell>();

        public GridView() { }
        public GridView(GridControl grid) { grid.MainView = this; }

        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public int RowHeight { get; set; } = -1;
        public int DetailHeight { get; set; } = 350;

        public event RowClickEventHandler RowClick;
        public event RowStyleEventHandler RowStyle;
        public event RowCellStyleEventHandler RowCellStyle;
        public event CustomRowCellEditEventHandler CustomRowCellEditForEditing;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event FilterPopupExcelPrepareTemplateEventHandler FilterPopupExcelPrepareTemplate;

        protected override bool IsMultiSelect => OptionsSelection.MultiSelect;

        /// <summary>
        /// ShowGroupPanel, ShowFooter, ShowAutoFilterRow and AllowCellMerge are never applied to
        /// the table, and CheckBoxRowSelect gets the same full-row selection as RowSelect. So this
        /// stub draws no group panel, footer, auto filter row, merged cells or check box column,
        /// all of which DevExpress shows when these options are set.
        /// </summary>
        protected override void ApplyOptions()
        {
            if (table == null) return;
            table.MultiSelect = OptionsSelection.MultiSelect;
            table.SelectionMode = OptionsSelection.MultiSelect && OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect
                ? DataGridViewSelectionMode.CellSelect
                : DataGridViewSelectionMode.FullRowSelect;
            table.RowHeadersVisible = OptionsView.ShowIndicator;
            table.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            table.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            if (RowHeight > 0) table.RowTemplate.Height = RowHeight;
        }

        public override void RefreshData()
        {
            ApplyOptions();
            base.RefreshData();
        }

        // ---- cells ----

        public GridCell[] GetSelectedCells()
        {
            if (OptionsSelection.MultiSelectMode != GridMultiSelectMode.CellSelect)
                return GetSelectedRows().SelectMany(h => VisibleColumnList().Select(c => new GridCell(h, c))).ToArray();
            return selectedCells.Where(c => IsValidRowHandle(c.RowHandle)).OrderBy(c => c.RowHandle).ThenBy(c => c.Column.VisibleIndex).ToArray();
        }

        public GridColumn[] GetSelectedCells(int rowHandle) => GetSelectedCells().Where(c => c.RowHandle == rowHandle).Select(c => c.Column).ToArray();

        public void SelectCell(int rowHandle, GridColumn column)
        {
            if (!IsValidRowHandle(rowHandle) || column == null) return;
            selectedCells.Add(new GridCell(rowHandle, column));
            selectedRows.Add(rowHandle);
            ShowSelection();
            RaiseSelectionChanged(System.ComponentModel.CollectionChangeAction.Add, rowHandle);
        }

        public override void ClearSelection()
        {
            selectedCells.Clear();
            base.ClearSelection();
        }

        protected override void ShowSelection()
        {
            if (table == null || syncing) return;
            if (table.SelectionMode != DataGridViewSelectionMode.CellSelect) { base.ShowSelection(); return; }
            syncing = true;
            try
            {
                table.ClearSelection();
                foreach (var cell in selectedCells)
                {
                    if (cell.RowHandle < 0 || cell.RowHandle >= table.RowCount) continue;
                    var dc = table.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == cell.Column);
                    if (dc != null) table.Rows[cell.RowHandle].Cells[dc.Index].Selected = true;
                }
            }
            finally { syncing = false; }
        }

        protected override void OnTableSelectionChanged(object sender, EventArgs e)
        {
            if (syncing) return;
            selectedCells.Clear();
            foreach (DataGridViewCell cell in table.SelectedCells)
                if (ColumnOf(cell.ColumnIndex) is GridColumn c) selectedCells.Add(new GridCell(cell.RowIndex, c));
            base.OnTableSelectionChanged(sender, e);
        }

        // ---- groups ----

        private sealed class GroupRow
        {
            public int Parent = GridControl.InvalidRowHandle;
            public readonly List<int> Children = new List<int>();
        }

        /// <summary>The group rows of the grouped columns (GroupIndex >= 0, outer first): one per value, in value
        /// order, with handles -1, -2, ... as they come top-down; the last level's children are the data rows.</summary>
        private Dictionary<int, GroupRow> GroupRows(out Dictionary<int, int> parentOfDataRow)
        {
            var groups = new Dictionary<int, GroupRow>();
            var parents = new Dictionary<int, int>();
            var grouped = Columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex).ToList();
            void Add(IEnumerable<int> dataRows, int level, int parent, List<int> siblings)
            {
                var values = Comparer<object>.Create(DevExpress.Data.Filtering.CriteriaOperator.Compare);
                foreach (var g in dataRows.GroupBy(h => GetRowCellValue(h, grouped[level])).OrderBy(g => g.Key, values))
                {
                    int handle = -(groups.Count + 1);
                    var row = new GroupRow { Parent = parent };
                    groups[handle] = row;
                    siblings?.Add(handle);
                    if (level + 1 < grouped.Count) Add(g, level + 1, handle, row.Children);
                    else foreach (var h in g) { row.Children.Add(h); parents[h] = handle; }
                }
            }
            if (grouped.Count > 0) Add(Enumerable.Range(0, RowCount), 0, GridControl.InvalidRowHandle, null);
            parentOfDataRow = parents;
            return groups;
        }

        public bool IsGroupRow(int rowHandle) => rowHandle < 0 && GroupRows(out _).ContainsKey(rowHandle);

        public int GetParentRowHandle(int rowHandle)
        {
            var groups = GroupRows(out var parents);
            if (groups.TryGetValue(rowHandle, out var group)) return group.Parent;
            return parents.TryGetValue(rowHandle, out var parent) ? parent : GridControl.InvalidRowHandle;
        }

        public int GetChildRowHandle(int rowHandle, int childIndex) =>
            GroupRows(out _).TryGetValue(rowHandle, out var group) && childIndex >= 0 && childIndex < group.Children.Count
                ? group.Children[childIndex] : GridControl.InvalidRowHandle;

        public int GetChildRowCount(int rowHandle) => GroupRows(out _).TryGetValue(rowHandle, out var group) ? group.Children.Count : 0;
        /// <summary>
        /// Does nothing in this stub, unlike DevExpress, which expands the given group row.
        /// </summary>
        public void ExpandGroupRow(int rowHandle) { }
        /// <summary>
        /// Does nothing in this stub, unlike DevExpress, which collapses every group row.
        /// </summary>
        public void CollapseAllGroups() { }
        public void InvalidateRowIndicator(int rowHandle) { if (table != null && rowHandle >= 0 && rowHandle < table.RowCount) table.InvalidateCell(-1, rowHandle); }

        // ---- hit info ----

        /// <summary>What lies at a point of the grid control.</summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            var info = new GridHitInfo { View = this };
            if (table == null || GridControl == null) return info;
            var p = table.PointToClient(GridControl.PointToScreen(point));
            var hit = table.HitTest(p.X, p.Y);
            switch (hit.Type)
            {
                case DataGridViewHitTestType.Cell:
                    info.RowHandle = hit.RowIndex;
                    info.Column = ColumnOf(hit.ColumnIndex);
                    info.HitTest = GridHitTest.RowCell;
                    break;
                case DataGridViewHitTestType.RowHeader:
                    info.RowHandle = hit.RowIndex;
                    info.HitTest = GridHitTest.RowIndicator;
                    break;
                case DataGridViewHitTestType.ColumnHeader:
                    info.Column = ColumnOf(hit.ColumnIndex);
                    info.HitTest = GridHitTest.Column;
                    break;
                case DataGridViewHitTestType.None:
                    info.HitTest = p.Y >= 0 && p.Y < table.Height ? GridHitTest.EmptyRow : GridHitTest.None;
                    break;
                default:
                    info.HitTest = GridHitTest.None;
                    break;
            }
            return info;
        }

        public GridHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));

        // ---- DataGridView events ----

        protected override void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A right click on a column header opens the column's value filter.
            if (e.RowIndex < 0 && e.Button == MouseButtons.Right && ColumnOf(e.ColumnIndex) is GridColumn header)
            {
                // In this stub a right click on a header opens the value filter directly.
                // DevExpress instead shows the column header context menu there and raises
                // PopupMenuShowing for it.
                ShowFilterPopup(header);
                return;
            }
            if (e.RowIndex < 0) return;
            var rect = table.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            var at = GridControl.PointToClient(table.PointToScreen(new Point(rect.X + e.X, rect.Y + e.Y)));
            var hit = CalcHitInfo(at);
            var translated = new MouseEventArgs(e.Button, e.Clicks, at.X, at.Y, e.Delta);
            RowClick?.Invoke(this, new RowClickEventArgs(translated, e.RowIndex, hit));
            // PopupMenuShowing is raised only for right clicks on data cells in this stub.
            // DevExpress also raises it for column headers, group rows, the footer and other
            // areas.
            if (e.Button == MouseButtons.Right && PopupMenuShowing != null)
                ShowMenu(GridMenuType.Row, hit, at);
        }

        private void ShowMenu(GridMenuType type, GridHitInfo hit, Point at)
        {
            var e = new PopupMenuShowingEventArgs(type, hit, at);
            PopupMenuShowing?.Invoke(this, e);
            if (e.Allow && e.Menu != null && e.Menu.Items.Count > 0) e.Menu.ShowPopup(GridControl, at);
        }

        protected override void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || !IsValidRowHandle(e.RowIndex)) return;
            var state = (e.RowIndex == FocusedRowHandle ? GridRowCellState.Focused : 0) | (IsRowSelected(e.RowIndex) ? GridRowCellState.Selected : 0);
            var appearance = new AppearanceObject();
            var column = ColumnOf(e.ColumnIndex);
            if (column != null && column.AppearanceCell.Options.UseBackColor) appearance.BackColor = column.AppearanceCell.BackColor;
            if (column != null && column.AppearanceCell.Options.UseForeColor) appearance.ForeColor = column.AppearanceCell.ForeColor;
            RowStyle?.Invoke(this, new RowStyleEventArgs(e.RowIndex, appearance, state));
            if (column != null)
                RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(e.RowIndex, column, GetRowCellValue(e.RowIndex, column), appearance, state));
            if (!appearance.BackColor.IsEmpty && appearance.BackColor.A > 0) e.CellStyle.BackColor = appearance.BackColor;
            if (!appearance.ForeColor.IsEmpty) e.CellStyle.ForeColor = appearance.ForeColor;
            if (appearance.Options.UseFont || appearance.FontStyleDelta != FontStyle.Regular)
                e.CellStyle.Font = new Font(appearance.Font ?? table.Font, (appearance.Font ?? table.Font).Style | appearance.FontStyleDelta);
            if (column != null)
            {
                e.CellStyle.Alignment = column.AppearanceCell.TextOptions.HAlignment switch
                {
                    HorzAlignment.Center => DataGridViewContentAlignment.MiddleCenter,
                    HorzAlignment.Far => DataGridViewContentAlignment.MiddleRight,
                    _ => e.CellStyle.Alignment
                };
            }
        }

        protected override void OnRowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (CustomDrawRowIndicator == null || !table.RowHeadersVisible) return;
            var bounds = new Rectangle(e.RowBounds.X, e.RowBounds.Y, table.RowHeadersWidth, e.RowBounds.Height);
            var args = new RowIndicatorCustomDrawEventArgs(e.Graphics, e.RowIndex, bounds);
            CustomDrawRowIndicator(this, args);
            // args.Handled is never checked, so the row header is painted the same way whatever
            // the handler sets. In DevExpress, setting Handled to true stops the default indicator
            // painting.
            if (!string.IsNullOrEmpty(args.Info.DisplayText))
                TextRenderer.DrawText(e.Graphics, args.Info.DisplayText, table.Font, bounds, table.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        /// <summary>Before editing a cell: CustomRowCellEditForEditing may pick the editor (a read-only one cancels).</summary>
        protected override void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var column = ColumnOf(e.ColumnIndex);
            if (column == null) return;
            // An empty cell of a data table starts the edit from DBNull, as in DevExpress.
            var value = GetRowCellValue(e.RowIndex, column) ?? (GetRow(e.RowIndex) is System.Data.DataRowView ? DBNull.Value : null);
            // A column without its own editor edits in the default text editor, as in DevExpress.
            var args = new CustomRowCellEditEventArgs(e.RowIndex, column, value, column.ColumnEdit ?? new RepositoryItemTextEdit());
            CustomRowCellEditForEditing?.Invoke(this, args);
            // Only a read-only choice has an effect here: it cancels the edit. Any other
            // RepositoryItem the handler picks is ignored and the DataGridView's own editor opens,
            // whereas DevExpress edits the cell with the chosen item.
            if (args.RepositoryItem?.ReadOnly == true) e.Cancel = true;
        }

        /// <summary>Opens a column's value filter: its distinct values in a list box (through FilterPopupExcelPrepareTemplate).</summary>
        internal void ShowFilterPopup(GridColumn column)
        {
            var listBox = new DevExpress.XtraEditors.ListBoxControl { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
            for (int h = 0; h < RowCount; h++)
            {
                var text = GetRowCellDisplayText(h, column);
                if (!listBox.Items.Contains(text)) listBox.Items.Add(text);
            }
            FilterPopupExcelPrepareTemplate?.Invoke(this, new FilterPopupExcelPrepareTemplateEventArgs(column, listBox));
            // The values are shown in a modal sizable dialog with a search box and an OK button,
            // unlike the drop-down Excel-style filter popup that DevExpress shows.
            using var form = new Form { Text = column.Caption, Size = new Size(240, 320), FormBorderStyle = FormBorderStyle.SizableToolWindow, StartPosition = FormStartPosition.CenterParent };
            var search = new TextBox { Dock = DockStyle.Top };
            var all = listBox.Items.Cast<object>().ToList();
            search.TextChanged += (s, e) =>
            {
                listBox.Items.Clear();
                foreach (var item in string.IsNullOrEmpty(search.Text) ? all : listBox.FilterItemsOf(all, search.Text)) listBox.Items.Add(item);
            };
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            form.Controls.Add(listBox);
            form.Controls.Add(search);
            form.Controls.Add(ok);
            if (form.ShowDialog(GridControl?.FindForm()) != DialogResult.OK) return;
            var chosen = listBox.SelectedItems.Cast<object>().Select(o => o.ToString()).ToList();
            column.FilterInfo = chosen.Count == 0
                ? new ColumnFilterInfo()
                : new ColumnFilterInfo(string.Join(" Or ", chosen.Select(v => "[" + column.FieldName + "] = '" + v.Replace("'", "''") + "'")));
        }
    }

    internal static class ListBoxFilter
    {
        public static IEnumerable<object> FilterItemsOf(this DevExpress.XtraEditors.ListBoxControl box, List<object> items, string text)
        {
            box.Items.Clear();
            foreach (var i in items) box.Items.Add(i);
            return box.FilterItems(text).ToList();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, Row, RowCell, RowIndicator, Column, ColumnButton, ColumnFilterButton, EmptyRow, Footer }

    public class GridHitInfo
    {
        public GridHitTest HitTest { get; set; }
        public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
        public DevExpress.XtraGrid.Columns.GridColumn Column { get; set; }
        public GridView View { get; set; }
        public bool InRowCell => HitTest == GridHitTest.RowCell;
        public bool InGroupRow => View != null && View.IsGroupRow(RowHandle);
        public bool IsValid => HitTest != GridHitTest.None;
    }
}
