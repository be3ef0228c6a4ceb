/*
 * A WinForms user control that shows four DevExpress grids side by side, nested in three split
 * containers, under a top bar of toggle switches and a sync button, with a right-click delete menu
 * on grid 2. Initialize must run before any data is loaded: it builds each grid's columns from its
 * ColumnInfo array, and the SetDataGridNDataSource methods reuse the same array to apply display
 * formats and selection sums. Left clicks decide which single grid counts as really selected: a
 * mouse down clears the other grids, and the row click marks the clicked grid, which is the only
 * one that keeps its row indicator glyph. Rows are tinted from the per-grid highlight pairs
 * according to their highlight and highlight2 cells, and user actions are passed on to the host
 * through public events.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SmartGantt.view.control;
using SmartGanttConfiguration.info;
using SyncPlanLite.dto.datagrid;
using SyncPlanLite.util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace SmartGantt.view.control
{
    public class MultiDataGrid : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Stored by Initialize; until then it is null and column captions built from it are null.
        /// </summary>
        private ControlTextExtender _textExtender;

        /// <summary>
        /// One ColumnInfo array per grid, in grid order. Initialize builds the columns from them,
        /// and every data load reads them again in SetDisplayFormat, so they must stay in step with
        /// the grids' columns.
        /// </summary>
        private ColumnInfo[] _columnInfo1 = Array.Empty<ColumnInfo>(),
                             _columnInfo2 = Array.Empty<ColumnInfo>(),
                             _columnInfo3 = Array.Empty<ColumnInfo>(),
                             _columnInfo4 = Array.Empty<ColumnInfo>();

        /// <summary>
        /// Only a record of the last SetDataGridVisibilities call; the split containers hold the
        /// actual layout.
        /// </summary>
        private bool _dataGrid1Visible = true,
                     _dataGrid2Visible = true,
                     _dataGrid3Visible = true,
                     _dataGrid4Visible = true;

        /// <summary>
        /// One (Primary, Secondary) pair per grid at indexes 0 to 3, read by ApplyHighlightRowStyle
        /// each time a row is styled.
        /// </summary>
        private readonly (HighlightColors Primary, HighlightColors Secondary)[] _highlights =
            new (HighlightColors, HighlightColors)[4];

        // The grid the user last left-clicked; only it keeps its row indicator glyph.
        private GridView _reallySelectedView;

        public MultiDataGrid()
        {
            // Must come first: it creates gridView1 to gridView4, which are still null until it
            // returns and are read by the next lines.
            InitializeComponent();
            GridWildcardFilter.AttachAll(this);

            // The array order matches the highlight indexes 0 to 3 and is the set of grids walked
            // when selections are cleared.
            GridViews = new[] { gridView1, gridView2, gridView3, gridView4 };
            Array.Fill(_highlights, (HighlightColors.DefaultPrimary, HighlightColors.DefaultSecondary));
        }

        private GridView[] GridViews { get; }

        // When non-null, the grid2 delete item is enabled only if this returns true for the activity row
        // the user right-clicked. Leave unset to keep the item disabled.
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<bool> CanDeleteDataGrid2Row { get; set; }

        /// <summary>
        /// Can be called again: InitGridForDto clears each grid's columns first, and the handlers
        /// in InitGridView are unwired before being wired.
        /// </summary>
        public virtual void Initialize(ControlTextExtender textExtender
            , ColumnInfo[] columnInfo1
            , ColumnInfo[] columnInfo2
            , ColumnInfo[] columnInfo3
            , ColumnInfo[] columnInfo4
        )
        {
            // Must be stored before the InitGridForDto calls, which read _textExtender to set
            // column captions.
            _textExtender = textExtender;
            _columnInfo1 = columnInfo1;
            _columnInfo2 = columnInfo2;
            _columnInfo3 = columnInfo3;
            _columnInfo4 = columnInfo4;
            InitGridForDto(_columnInfo1, gridView1);
            InitGridForDto(_columnInfo2, gridView2);
            InitGridForDto(_columnInfo3, gridView3);
            InitGridForDto(_columnInfo4, gridView4);
            textExtender.UpdateControl(dataGrid2DeleteItem, "ActivityDeleteMenu");
            textExtender.UpdateControl(syncItem, "MultiDataGridSyncMenu", "MultiDataGridSyncNotice");

            // The sync button is drawn bold in a red tone; UseFont and UseForeColor make the
            // appearance apply these values over the skin defaults.
            syncItem.ItemAppearance.Normal.FontStyleDelta = System.Drawing.FontStyle.Bold;
            syncItem.ItemAppearance.Normal.ForeColor = System.Drawing.Color.Firebrick;
            syncItem.ItemAppearance.Normal.Options.UseFont = true;
            syncItem.ItemAppearance.Normal.Options.UseForeColor = true;
        }

        public bool IsDataGrid1Visible()
        {
            return _dataGrid1Visible;
        }

        public bool IsDataGrid2Visible()
        {
            return _dataGrid2Visible;
        }

        public bool IsDataGrid3Visible()
        {
            return _dataGrid3Visible;
        }

        public bool IsDataGrid4Visible()
        {
            return _dataGrid4Visible;
        }

        /// <summary>
        /// Layout is nested: split 1 holds grid 1 and split 2, split 2 holds grid 2 and split 3,
        /// and split 3 holds grids 3 and 4. Each outer split shows its second panel if any grid
        /// further in is visible. Example with only grid 3 visible: split 3 shows Panel1, split 2
        /// shows Panel2, and split 1 shows Panel2.
        /// </summary>
        public void SetDataGridVisibilities(bool visible1, bool visible2, bool visible3, bool visible4)
        {
            _dataGrid1Visible = visible1;
            _dataGrid2Visible = visible2;
            _dataGrid3Visible = visible3;
            _dataGrid4Visible = visible4;

            splitContainerControl3.PanelVisibility = GetPanelVisibility(visible3, visible4);
            splitContainerControl2.PanelVisibility = GetPanelVisibility(visible2, visible3 || visible4);
            splitContainerControl1.PanelVisibility = GetPanelVisibility(visible1, visible2 || visible3 || visible4);
        }

        /// <summary>
        /// Both true gives Both; a hidden second panel gives Panel1; otherwise Panel2. When both
        /// are false the result is Panel1, so with all four flags false split 1 still shows grid 1.
        /// </summary>
        private static SplitPanelVisibility GetPanelVisibility(bool panel1Visible, bool panel2Visible)
        {
            if (panel1Visible && panel2Visible)
                return SplitPanelVisibility.Both;

            if (!panel2Visible)
                return SplitPanelVisibility.Panel1;

            return SplitPanelVisibility.Panel2;
        }

        public void SetGridview1HighlightColors(HighlightColors primary, HighlightColors secondary)
        {
            SetHighlights(0, primary, secondary);
        }

        public void SetGridview2HighlightColors(HighlightColors primary, HighlightColors secondary)
        {
            SetHighlights(1, primary, secondary);
        }

        public void SetGridview3HighlightColors(HighlightColors primary, HighlightColors secondary)
        {
            SetHighlights(2, primary, secondary);
        }

        public void SetGridview4HighlightColors(HighlightColors primary, HighlightColors secondary)
        {
            SetHighlights(3, primary, secondary);
        }

        /// <summary>
        /// gridIndex must be 0 to 3, or the array access throws. Nothing is repainted here, so new
        /// colors show when the rows are next styled.
        /// </summary>
        private void SetHighlights(int gridIndex, HighlightColors primary, HighlightColors secondary)
        {
            _highlights[gridIndex] = (primary, secondary);
        }

        /// <summary>
        /// Columns are added by their Code, which becomes the field name bound to row properties.
        /// InitGridColumn must run after the adding loop because it looks each column up by that
        /// Code.
        /// </summary>
        private void InitGridForDto(ColumnInfo[] columnInfo, GridView gridView)
        {
            gridView.Columns.Clear();
            foreach (var column in columnInfo)
            {
                // AddVisible shows every column for now; InitGridColumn then applies each
                // ColumnInfo's own Visible flag.
                gridView.Columns.AddVisible(column.Code).Caption = _textExtender?.GetString(column.GetName());
            }

            InitGridView(gridView);
            InitGridColumn(columnInfo, gridView);
        }

        private void InitGridView(GridView gridView)
        {
            // The grid is read-only and has no group panel. It shows a footer, where AddSum
            // summaries appear, and an auto filter row. Column widths are fixed by ColumnInfo
            // rather than stretched to fit.
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsView.ColumnAutoWidth = false;
            gridView.OptionsView.ShowFooter = true;
            gridView.OptionsView.ShowAutoFilterRow = true;
            GridCellSelection.Attach(gridView);

            // Unwired first so that initializing again does not attach the handlers twice.
            gridView.MouseDown -= GridView_ClearStaleSelection;
            gridView.MouseDown += GridView_ClearStaleSelection;

            gridView.CustomDrawRowIndicator -= GridView_CustomDrawRowIndicator;
            gridView.CustomDrawRowIndicator += GridView_CustomDrawRowIndicator;
        }

        // Only the most recently clicked grid keeps its row indicator glyph.
        private void GridView_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            // Non-negative handles are data rows; the auto filter row and other special rows keep
            // their glyph. Setting ImageIndex to -1 removes the focus glyph in every grid but the
            // really selected one.
            if (
                sender is GridView gridView
                && e.RowHandle >= 0
                && gridView != _reallySelectedView
            )
            {
                e.Info.ImageIndex = -1;
            }
        }

        // A left click clears the selection of the other grids, and the clicked grid's own
        // selection too when the click lands on a row or cell.
        private void GridView_ClearStaleSelection(object sender, MouseEventArgs e)
        {
            // Only the left button counts. Right clicks on grid 2 go to gridView2_MouseDown
            // instead, which relies on the selection staying in place.
            if (!(sender is GridView gridView) || !IsRowSelectClick(e))
                return;

            // The other grids are cleared with notify set, so leaving grid 3 or grid 4 raises its
            // SelectionCleared event.
            ClearSelectionExcept(gridView);
            // The clicked grid keeps its selection when nothing is selected or when the click
            // lands outside a row, for example on a header or the auto filter row.
            var reallyClear = HasSelection(gridView);
            if (reallyClear)
            {
                var hitTest = gridView.CalcHitInfo(e.Location).HitTest;
                reallyClear = hitTest == GridHitTest.Row || hitTest == GridHitTest.RowCell;
            }

            if (reallyClear)
            {
                gridView.ClearSelection();
                // If this grid was the really selected one, it loses that status here; a following
                // left RowClick on a row marks it again through MarkReallySelected.
                ClearRealSelection(gridView, notify: true);
            }
        }

        /// <summary>
        /// For host use: clears all four grids without raising the SelectionCleared events.
        /// </summary>
        public void SetGridViewClearSelection()
        {
            foreach (var gridView in GridViews)
            {
                ClearSelection(gridView);
            }
        }

        private void ClearSelectionExcept(GridView keep)
        {
            foreach (var gridView in GridViews)
            {
                if (gridView != keep)
                    ClearSelection(gridView, notify: true);
            }
        }

        /// <summary>
        /// Runs ClearRealSelection even when nothing is selected, so the grid also loses its
        /// focused row.
        /// </summary>
        private void ClearSelection(GridView view, bool notify = false)
        {
            if (HasSelection(view))
                view.ClearSelection();

            ClearRealSelection(view, notify);
        }

        /// <summary>
        /// Only the really selected grid is reset and repainted. Grids 1 and 2 never raise a
        /// cleared event, and grids 3 and 4 raise theirs only when notify is true.
        /// </summary>
        private void ClearRealSelection(GridView view, bool notify = false)
        {
            if (_reallySelectedView == view)
            {
                _reallySelectedView = null;
                view.InvalidateRowIndicator(view.FocusedRowHandle);

                if (notify)
                {
                    if (view == gridView3)
                        DataGridView3_SelectionCleared?.Invoke(this, EventArgs.Empty);
                    else if (view == gridView4)
                        DataGridView4_SelectionCleared?.Invoke(this, EventArgs.Empty);
                }
            }

            // Runs for every grid passed in, really selected or not.
            view.FocusedRowHandle = GridControl.InvalidRowHandle;
        }

        private static bool HasSelection(GridView view)
        {
            // If GetSelectedCells returns null, the lifted comparison null > 0 is false, so only
            // the row count decides.
            return view.SelectedRowsCount > 0 || view.GetSelectedCells()?.Length > 0;
        }

        private void InitGridColumn(ColumnInfo[] columnInfo, GridView gridView)
        {
            foreach (var column in columnInfo)
            {
                // Looked up by the same Code used as the field name in InitGridForDto.
                var gridColumn = gridView.Columns[column.Code];
                gridColumn.Width = column.Width;
                gridColumn.Visible = column.Visible;
                gridColumn.OptionsColumn.AllowEdit = false;
                // Only header text is centred; how cell text is aligned is left to the grid.
                gridColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            }
        }

        /// <summary>
        /// The grid receives a new List&lt;object&gt; copied from the list, so later changes to the
        /// caller's list do not reach the grid until this is called again. A null list throws in
        /// Cast. BeginUpdate and EndUpdate in finally keep the grid from repainting halfway and
        /// keep it from staying locked if a step throws.
        /// </summary>
        public void SetDataGrid1DataSource(List<IDataGridRowDto> list)
        {
            gridControl1.BeginUpdate();
            try
            {
                gridControl1.DataSource = list.Cast<object>().ToList();
                gridView1.RefreshData();
                // No notify here, so reloading data does not raise a SelectionCleared event.
                ClearRealSelection(gridView1);
                // Formats and sums are applied again on every load.
                SetDisplayFormat(_columnInfo1, gridView1);
            }
            finally
            {
                gridControl1.EndUpdate();
            }
        }

        public void SetDataGrid2DataSource(List<IDataGridRowDto> list)
        {
            gridControl2.BeginUpdate();
            try
            {
                gridControl2.DataSource = list.Cast<object>().ToList();
                gridView2.RefreshData();
                ClearRealSelection(gridView2);
                SetDisplayFormat(_columnInfo2, gridView2);
            }
            finally
            {
                gridControl2.EndUpdate();
            }
        }

        public void SetDataGrid3DataSource(List<IDataGridRowDto> list)
        {
            gridControl3.BeginUpdate();
            try
            {
                gridControl3.DataSource = list.Cast<object>().ToList();
                gridView3.RefreshData();
                ClearRealSelection(gridView3);
                SetDisplayFormat(_columnInfo3, gridView3);
            }
            finally
            {
                gridControl3.EndUpdate();
            }
        }

        public void SetDataGrid4DataSource(List<IDataGridRowDto> list)
        {
            gridControl4.BeginUpdate();
            try
            {
                gridControl4.DataSource = list.Cast<object>().ToList();
                gridView4.RefreshData();
                // Rows sort by highlight descending, then by item_code ascending among rows with
                // an equal highlight. Both codes must be among _columnInfo4, since the column
                // lookup is by field name.
                gridView4.Columns["highlight"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                gridView4.Columns["item_code"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                ClearRealSelection(gridView4);
                SetDisplayFormat(_columnInfo4, gridView4);
            }
            finally
            {
                gridControl4.EndUpdate();
            }
        }

        /// <summary>
        /// Works because the SetDataGridNDataSource methods store a List&lt;object&gt;, which is an
        /// IEnumerable&lt;object&gt;. OfType drops rows of other types, the result is a new list,
        /// so editing it does not change the grid, and a grid with no data source gives an empty
        /// list.
        /// </summary>
        private static List<T> GetDataGridDataSource<T>(GridControl gridControl)
            where T : IDataGridRowDto
        {
            return gridControl.DataSource is IEnumerable<object> dataSource
                ? dataSource.OfType<T>().ToList()
                : new List<T>();
        }

        public List<DataGrid3RowDto> GetDataGrid3DataSource()
        {
            return GetDataGridDataSource<DataGrid3RowDto>(GetGridControl3());
        }

        public List<DataGrid4RowDto> GetDataGrid4DataSource()
        {
            return GetDataGridDataSource<DataGrid4RowDto>(GetGridControl4());
        }

        /// <summary>
        /// Matches each grid column to its ColumnInfo by Code and FieldName. The first column with
        /// no match ends the whole method, so the columns after it get no format or sum.
        /// </summary>
        public void SetDisplayFormat(ColumnInfo[] columnInfo, GridView gridView)
        {
            foreach (GridColumn column in gridView.Columns)
            {
                var columnInfoData = columnInfo.ToList().Find(a => a.Code == column.FieldName);
                if(columnInfoData == null)
                    return;

                var columnType = columnInfoData.Type;
                var columnFormat = columnInfoData.Format;
                var columnSumFormat = columnInfoData.SumFormat;

                if (columnFormat != null)
                {
                    // Only Int32 columns are switched to numeric formatting; other types get the
                    // format string with their current FormatType.
                    if (columnType == nameof(Int32))
                        column.DisplayFormat.FormatType = FormatType.Numeric;

                    column.DisplayFormat.FormatString = columnFormat;
                }

                if (columnSumFormat != null)
                {
                    // Set only when SumFormat is given, so columns without one get no footer sum.
                    AddSum(column, column.FieldName, columnSumFormat);
                }
            }
        }

        public void SetGridview1ViewCaption(string str)
        {
            SetViewCaption(gridView1, str);
        }

        public void SetGridview2ViewCaption(string str)
        {
            SetViewCaption(gridView2, str);
        }

        public void SetGridview3ViewCaption(string str)
        {
            SetViewCaption(gridView3, str);
        }

        public void SetGridview4ViewCaption(string str)
        {
            SetViewCaption(gridView4, str);
        }

        /// <summary>
        /// Also turns on the caption bar, which is hidden until the first caption is set.
        /// </summary>
        public void SetViewCaption(GridView gridView, string str)
        {
            gridView.ViewCaption = str;
            gridView.OptionsView.ShowViewCaption = true;
        }

        /// <summary>
        /// Sets the pixel position of the outer splitter, between grid 1 and the rest.
        /// </summary>
        public void SetSplitContainerControl1Size(int i)
        {
            splitContainerControl1.SplitterPosition = i;
        }

        /// <summary>
        /// Sets the pixel position of the splitter between grid 2 and grids 3 and 4.
        /// </summary>
        public void SetSplitContainerControl2Size(int i)
        {
            splitContainerControl2.SplitterPosition = i;
        }

        /// <summary>
        /// Sets the pixel position of the splitter between grid 3 and grid 4.
        /// </summary>
        public void SetSplitContainerControl3Size(int i)
        {
            splitContainerControl3.SplitterPosition = i;
        }

        public void AddSum(GridColumn column, string fieldName, string displayFormat = null)
        {
            // Selection mode sums only the selected rows or cells, shown in the footer. With the
            // default format, selected values 1, 2.5 and 4 show as 7.50.
            column.SummaryItem.Mode = DevExpress.Data.SummaryMode.Selection;
            column.SummaryItem.FieldName = fieldName;
            column.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            column.SummaryItem.DisplayFormat = displayFormat ?? "{0:0.00}";
        }

        public GridControl GetGridControl1()
        {
            return gridControl1;
        }

        public GridControl GetGridControl2()
        {
            return gridControl2;
        }

        public GridControl GetGridControl3()
        {
            return gridControl3;
        }
        public GridControl GetGridControl4()
        {
            return gridControl4;
        }

        public GridView GetGridView1()
        {
            return gridView1;
        }

        public GridView GetGridView2()
        {
            return gridView2;
        }

        public GridView GetGridView3()
        {
            return gridView3;
        }

        public GridView GetGridView4()
        {
            return gridView4;
        }

        /// <summary>
        /// There is no item 3; the bar holds items 1, 2 and 4 only.
        /// </summary>
        public BarToggleSwitchItem GetBarToggleSwitchItem1()
        {
            return barToggleSwitchItem1;
        }

        public BarToggleSwitchItem GetBarToggleSwitchItem2()
        {
            return barToggleSwitchItem2;
        }

        public BarToggleSwitchItem GetBarToggleSwitchItem4()
        {
            return barToggleSwitchItem4;
        }

        public int GetSplitContainerControl1Size()
        {
            return splitContainerControl1.SplitterPosition;
        }

        public int GetSplitContainerControl2Size()
        {
            return splitContainerControl2.SplitterPosition;
        }

        public int GetSplitContainerControl3Size()
        {
            return splitContainerControl3.SplitterPosition;
        }

        /// <summary>
        /// Skips the assignment when the visibility already matches.
        /// </summary>
        public void SetSyncNoticeVisible(bool visible)
        {
            var newVisibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
            if (syncItem.Visibility == newVisibility)
                return;

            syncItem.Visibility = newVisibility;
        }

        // act_ids of every selected grid2 row.
        public HashSet<long> GetDataGrid2SelectedActIds()
        {
            // A HashSet so that a row with several selected cells adds its act_id only once; rows
            // that are not DataGrid2RowDto are skipped.
            var actIds = new HashSet<long>();
            foreach (var handle in GridCellSelection.SelectedRowHandles(gridView2))
            {
                if (gridView2.GetRow(handle) is DataGrid2RowDto row)
                    actIds.Add(row.act_id);
            }

            return actIds;
        }

        /// <summary>
        /// The row click events pass the GridView as sender and its RowClickEventArgs. The
        /// SelectionCleared events pass this control with empty args, and the bar item events pass
        /// the bar item and its ItemClickEventArgs.
        /// </summary>
        public event EventHandler DataGridView1_RowClick;
        public event EventHandler DataGridView2_RowClick;
        public event EventHandler DataGridView3_RowClick;
        public event EventHandler DataGridView4_RowClick;
        public event EventHandler DataGridView3_SelectionCleared;
        public event EventHandler DataGridView4_SelectionCleared;
        public event EventHandler DataGrid2DeleteItemClick;
        public event EventHandler SyncItemClick;
        public event EventHandler BarToggleSwitchItem1_CheckedChanged;
        public event EventHandler BarToggleSwitchItem2_CheckedChanged;
        public event EventHandler BarToggleSwitchItem4_CheckedChanged;

        private static bool IsRowSelectClick(MouseEventArgs e)
        {
            return e.Button == MouseButtons.Left;
        }

        private void gridView1_RowClick(object sender, RowClickEventArgs e)
        {
            // Clicks with other buttons neither mark the grid nor reach the host.
            if (!IsRowSelectClick(e))
                return;

            // Marked before the host is told, so the row indicators already reflect the clicked
            // grid.
            MarkReallySelected(sender as GridView);
            DataGridView1_RowClick?.Invoke(sender, e);
        }

        private void gridView2_RowClick(object sender, RowClickEventArgs e)
        {
            if (!IsRowSelectClick(e))
                return;

            MarkReallySelected(sender as GridView);
            DataGridView2_RowClick?.Invoke(sender, e);
        }

        private void gridView3_RowClick(object sender, RowClickEventArgs e)
        {
            if (!IsRowSelectClick(e))
                return;

            MarkReallySelected(sender as GridView);
            DataGridView3_RowClick?.Invoke(sender, e);
        }

        private void gridView4_RowClick(object sender, RowClickEventArgs e)
        {
            if (!IsRowSelectClick(e))
                return;

            MarkReallySelected(sender as GridView);
            DataGridView4_RowClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Does nothing when the view is null or already marked. Otherwise the old and the new
        /// grid's focused row indicators are both repainted, so the glyph moves from one grid to
        /// the other.
        /// </summary>
        private void MarkReallySelected(GridView view)
        {
            if (view == null || view == _reallySelectedView)
                return;

            var previous = _reallySelectedView;
            _reallySelectedView = view;

            if (previous != null)
                previous.InvalidateRowIndicator(previous.FocusedRowHandle);

            view.InvalidateRowIndicator(view.FocusedRowHandle);
        }

        /// <summary>
        /// The right-click menu for grid 2. Clicks on empty space or the footer are ignored.
        /// Right-clicking a row cell that is not selected selects that row alone; right-clicking a
        /// selected row keeps the whole multi-row selection. Other areas, such as headers, still
        /// open the menu without changing the selection.
        /// </summary>
        private void gridView2_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            var hitInfo = gridView2.CalcHitInfo(e.Location);
            if (hitInfo.HitTest == GridHitTest.EmptyRow || hitInfo.HitTest == GridHitTest.Footer)
                return;

            if (hitInfo.InRowCell && !gridView2.IsRowSelected(hitInfo.RowHandle))
            {
                gridView2.ClearSelection();
                gridView2.FocusedRowHandle = hitInfo.RowHandle;
                gridView2.SelectRow(hitInfo.RowHandle);
            }

            // With no delegate set, the item is disabled. The delegate takes no row; it is checked
            // against whatever is selected at that point.
            dataGrid2DeleteItem.Enabled = CanDeleteDataGrid2Row?.Invoke() ?? false;
            // e.Location is relative to the grid, so it is turned into screen coordinates for the
            // popup.
            dataGrid2PopupMenu.ShowPopup(gridControl2.PointToScreen(e.Location));
        }

        private void gridView1_RowStyle(object sender, RowStyleEventArgs e)
        {
            ApplyHighlightRowStyle(sender, e, 0);
        }

        private void gridView2_RowStyle(object sender, RowStyleEventArgs e)
        {
            ApplyHighlightRowStyle(sender, e, 1);
        }

        private void gridView3_RowStyle(object sender, RowStyleEventArgs e)
        {
            ApplyHighlightRowStyle(sender, e, 2);
        }

        private void gridView4_RowStyle(object sender, RowStyleEventArgs e)
        {
            ApplyHighlightRowStyle(sender, e, 3);
        }

        /// <summary>
        /// Negative handles are skipped. The cells' display text is compared with "True".
        /// Highlight2 is applied after highlight, so when both are true the secondary Start and End
        /// gradient colours win.
        /// </summary>
        private void ApplyHighlightRowStyle(object sender, RowStyleEventArgs e, int gridIndex)
        {
            if (!(sender is GridView dataGridView) || e.RowHandle < 0)
                return;

            var highlight1 = dataGridView.GetRowCellDisplayText(e.RowHandle, dataGridView.Columns["highlight"]);
            var highlight2 = dataGridView.GetRowCellDisplayText(e.RowHandle, dataGridView.Columns["highlight2"]);

            if (highlight1 == bool.TrueString)
            {
                var firstColor = _highlights[gridIndex].Primary;
                e.Appearance.BackColor = firstColor.Start;
                e.Appearance.BackColor2 = firstColor.End;
            }

            if (highlight2 == bool.TrueString)
            {
                var secondColor = _highlights[gridIndex].Secondary;
                e.Appearance.BackColor = secondColor.Start;
                e.Appearance.BackColor2 = secondColor.End;
            }
        }

        /// <summary>
        /// The delete item, the sync button and the toggle handlers below only pass their click on
        /// to the matching public event.
        /// </summary>
        private void dataGrid2DeleteItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DataGrid2DeleteItemClick?.Invoke(sender, e);
        }

        private void syncItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SyncItemClick?.Invoke(sender, e);
        }

        private void barToggleSwitchItem1_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            BarToggleSwitchItem1_CheckedChanged?.Invoke(sender, e);
        }

        private void barToggleSwitchItem2_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            BarToggleSwitchItem2_CheckedChanged?.Invoke(sender, e);
        }

        private void barToggleSwitchItem4_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            BarToggleSwitchItem4_CheckedChanged?.Invoke(sender, e);
        }

        private void gridView1_FilterPopupExcelPrepareTemplate(object sender, FilterPopupExcelPrepareTemplateEventArgs e)
        {
            // A null values list means the filter popup has no list box, so there is nothing to
            // hook.
            var listBox = e.GetValuesListBox();
            if (listBox == null)
                return;

            // Unwired first so that opening the popup again does not attach the handler twice.
            listBox.ParseSearchControlText -= ListBox_ParseSearchControlText;
            listBox.ParseSearchControlText += ListBox_ParseSearchControlText;
        }

        private void gridView2_FilterPopupExcelPrepareTemplate(object sender, FilterPopupExcelPrepareTemplateEventArgs e)
        {
            var listBox = e.GetValuesListBox();
            if (listBox == null)
                return;

            listBox.ParseSearchControlText -= ListBox_ParseSearchControlText;
            listBox.ParseSearchControlText += ListBox_ParseSearchControlText;
        }

        private void gridView3_FilterPopupExcelPrepareTemplate(object sender, FilterPopupExcelPrepareTemplateEventArgs e)
        {
            var listBox = e.GetValuesListBox();
            if (listBox == null)
                return;

            listBox.ParseSearchControlText -= ListBox_ParseSearchControlText;
            listBox.ParseSearchControlText += ListBox_ParseSearchControlText;
        }

        private void gridView4_FilterPopupExcelPrepareTemplate(object sender, FilterPopupExcelPrepareTemplateEventArgs e)
        {
            var listBox = e.GetValuesListBox();
            if (listBox == null)
                return;

            listBox.ParseSearchControlText -= ListBox_ParseSearchControlText;
            listBox.ParseSearchControlText += ListBox_ParseSearchControlText;
        }

        /// <summary>
        /// Replaces the list box's own search with a Contains criterion on its Column property for
        /// the typed text, and highlights the first case-insensitive match in each item. For
        /// example, searching "ab" in "XABY" highlights 2 characters from index 1.
        /// </summary>
        private static void ListBox_ParseSearchControlText(object sender, ParseSearchControlTextEventArgs e)
        {
            var filterCriteria =
                new DevExpress.Data.Filtering.FunctionOperator(DevExpress.Data.Filtering.FunctionOperatorType.Contains,
                    new DevExpress.Data.Filtering.OperandProperty("Column"),
                    new DevExpress.Data.Filtering.OperandValue(e.SearchControlText));

            e.SetFindCriteriaAndHighlight(filterCriteria, x =>
            {
                var start = x.IndexOf(e.SearchControlText, StringComparison.InvariantCultureIgnoreCase);
                var length = e.SearchControlText.Length;
                return new[]
                {
                    new DevExpress.Data.DisplayTextHighlightRange(start, length)
                };
            });

            // Marks the search as handled so the criterion set above is used instead of the
            // default one.
            e.Handled = true;
        }

        /// <summary>
        /// Enables or disables the first toggle switch.
        /// </summary>
        public void SetBarToggleSwitchItem1Enabled(bool enabled)
        {
            barToggleSwitchItem1.Enabled = enabled;
        }

        /// <summary>
        /// components owns barManager1 and dataGrid2PopupMenu, which were created with it, so
        /// disposing it releases them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout described in SetDataGridVisibilities. It wires RowClick, RowStyle and
        /// FilterPopupExcelPrepareTemplate for all four grids, and MouseDown only for grid 2. The
        /// bar holds toggles 1, 2 and 4 and the right-aligned sync button; toggle 4 and the sync
        /// button start hidden. BeginInit and SuspendLayout calls are matched by EndInit and
        /// ResumeLayout at the end.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panelControl1 = new DevExpress.XtraEditors.PanelControl();
            splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            panelControl2 = new DevExpress.XtraEditors.PanelControl();
            gridControl1 = new DevExpress.XtraGrid.GridControl();
            gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            panelControl3 = new DevExpress.XtraEditors.PanelControl();
            gridControl2 = new DevExpress.XtraGrid.GridControl();
            gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            splitContainerControl3 = new DevExpress.XtraEditors.SplitContainerControl();
            panelControl4 = new DevExpress.XtraEditors.PanelControl();
            gridControl3 = new DevExpress.XtraGrid.GridControl();
            gridView3 = new DevExpress.XtraGrid.Views.Grid.GridView();
            panelControl5 = new DevExpress.XtraEditors.PanelControl();
            gridControl4 = new DevExpress.XtraGrid.GridControl();
            gridView4 = new DevExpress.XtraGrid.Views.Grid.GridView();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barManager1 = new DevExpress.XtraBars.BarManager(components);
            bar1 = new DevExpress.XtraBars.Bar();
            barToggleSwitchItem1 = new DevExpress.XtraBars.BarToggleSwitchItem();
            barToggleSwitchItem2 = new DevExpress.XtraBars.BarToggleSwitchItem();
            barToggleSwitchItem4 = new DevExpress.XtraBars.BarToggleSwitchItem();
            syncItem = new DevExpress.XtraBars.BarButtonItem();
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            dataGrid2DeleteItem = new DevExpress.XtraBars.BarButtonItem();
            dataGrid2PopupMenu = new DevExpress.XtraBars.PopupMenu(components);
            ((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1.Panel1).BeginInit();
            splitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1.Panel2).BeginInit();
            splitContainerControl1.Panel2.SuspendLayout();
            splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl2).BeginInit();
            panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl2.Panel1).BeginInit();
            splitContainerControl2.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl2.Panel2).BeginInit();
            splitContainerControl2.Panel2.SuspendLayout();
            splitContainerControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl3).BeginInit();
            panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridControl2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl3.Panel1).BeginInit();
            splitContainerControl3.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl3.Panel2).BeginInit();
            splitContainerControl3.Panel2.SuspendLayout();
            splitContainerControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl4).BeginInit();
            panelControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridControl3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)panelControl5).BeginInit();
            panelControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridControl4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dataGrid2PopupMenu).BeginInit();
            SuspendLayout();
            // 
            // panelControl1
            // 
            panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            panelControl1.Controls.Add(splitContainerControl1);
            panelControl1.Controls.Add(barDockControlLeft);
            panelControl1.Controls.Add(barDockControlRight);
            panelControl1.Controls.Add(barDockControlBottom);
            panelControl1.Controls.Add(barDockControlTop);
            panelControl1.Dock = DockStyle.Fill;
            panelControl1.Location = new System.Drawing.Point(0, 0);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new System.Drawing.Size(1524, 644);
            panelControl1.TabIndex = 0;
            // 
            // splitContainerControl1
            // 
            splitContainerControl1.Dock = DockStyle.Fill;
            splitContainerControl1.Location = new System.Drawing.Point(0, 22);
            splitContainerControl1.Name = "splitContainerControl1";
            splitContainerControl1.Panel1.Controls.Add(panelControl2);
            splitContainerControl1.Panel1.Text = "Panel1";
            splitContainerControl1.Panel2.Controls.Add(splitContainerControl2);
            splitContainerControl1.Panel2.Text = "Panel2";
            splitContainerControl1.Size = new System.Drawing.Size(1524, 622);
            splitContainerControl1.SplitterPosition = 406;
            splitContainerControl1.TabIndex = 5;
            // 
            // panelControl2
            // 
            panelControl2.Controls.Add(gridControl1);
            panelControl2.Dock = DockStyle.Fill;
            panelControl2.Location = new System.Drawing.Point(0, 0);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new System.Drawing.Size(406, 622);
            panelControl2.TabIndex = 1;
            // 
            // gridControl1
            // 
            gridControl1.Dock = DockStyle.Fill;
            gridControl1.Location = new System.Drawing.Point(2, 2);
            gridControl1.MainView = gridView1;
            gridControl1.Name = "gridControl1";
            gridControl1.Size = new System.Drawing.Size(402, 618);
            gridControl1.TabIndex = 0;
            gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
            // 
            // gridView1
            // 
            gridView1.DetailHeight = 408;
            gridView1.GridControl = gridControl1;
            gridView1.Name = "gridView1";
            gridView1.RowClick += gridView1_RowClick;
            gridView1.RowStyle += gridView1_RowStyle;
            gridView1.FilterPopupExcelPrepareTemplate += gridView1_FilterPopupExcelPrepareTemplate;
            // 
            // splitContainerControl2
            // 
            splitContainerControl2.Dock = DockStyle.Fill;
            splitContainerControl2.Location = new System.Drawing.Point(0, 0);
            splitContainerControl2.Name = "splitContainerControl2";
            splitContainerControl2.Panel1.Controls.Add(panelControl3);
            splitContainerControl2.Panel1.Text = "Panel1";
            splitContainerControl2.Panel2.Controls.Add(splitContainerControl3);
            splitContainerControl2.Panel2.Text = "Panel2";
            splitContainerControl2.Size = new System.Drawing.Size(1108, 622);
            splitContainerControl2.SplitterPosition = 391;
            splitContainerControl2.TabIndex = 5;
            // 
            // panelControl3
            // 
            panelControl3.Controls.Add(gridControl2);
            panelControl3.Dock = DockStyle.Fill;
            panelControl3.Location = new System.Drawing.Point(0, 0);
            panelControl3.Name = "panelControl3";
            panelControl3.Size = new System.Drawing.Size(391, 622);
            panelControl3.TabIndex = 3;
            // 
            // gridControl2
            // 
            gridControl2.Dock = DockStyle.Fill;
            gridControl2.Location = new System.Drawing.Point(2, 2);
            gridControl2.MainView = gridView2;
            gridControl2.Name = "gridControl2";
            gridControl2.Size = new System.Drawing.Size(387, 618);
            gridControl2.TabIndex = 0;
            gridControl2.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView2 });
            // 
            // gridView2
            // 
            gridView2.DetailHeight = 408;
            gridView2.GridControl = gridControl2;
            gridView2.Name = "gridView2";
            gridView2.RowClick += gridView2_RowClick;
            gridView2.RowStyle += gridView2_RowStyle;
            gridView2.FilterPopupExcelPrepareTemplate += gridView2_FilterPopupExcelPrepareTemplate;
            gridView2.MouseDown += gridView2_MouseDown;
            // 
            // splitContainerControl3
            // 
            splitContainerControl3.Dock = DockStyle.Fill;
            splitContainerControl3.Location = new System.Drawing.Point(0, 0);
            splitContainerControl3.Name = "splitContainerControl3";
            splitContainerControl3.Panel1.Controls.Add(panelControl4);
            splitContainerControl3.Panel1.Text = "Panel1";
            splitContainerControl3.Panel2.Controls.Add(panelControl5);
            splitContainerControl3.Panel2.Text = "Panel2";
            splitContainerControl3.Size = new System.Drawing.Size(707, 622);
            splitContainerControl3.SplitterPosition = 245;
            splitContainerControl3.TabIndex = 5;
            // 
            // panelControl4
            // 
            panelControl4.Controls.Add(gridControl3);
            panelControl4.Dock = DockStyle.Fill;
            panelControl4.Location = new System.Drawing.Point(0, 0);
            panelControl4.Name = "panelControl4";
            panelControl4.Size = new System.Drawing.Size(245, 622);
            panelControl4.TabIndex = 5;
            // 
            // gridControl3
            // 
            gridControl3.Dock = DockStyle.Fill;
            gridControl3.Location = new System.Drawing.Point(2, 2);
            gridControl3.MainView = gridView3;
            gridControl3.Name = "gridControl3";
            gridControl3.Size = new System.Drawing.Size(241, 618);
            gridControl3.TabIndex = 0;
            gridControl3.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView3 });
            // 
            // gridView3
            // 
            gridView3.DetailHeight = 408;
            gridView3.GridControl = gridControl3;
            gridView3.Name = "gridView3";
            gridView3.RowClick += gridView3_RowClick;
            gridView3.RowStyle += gridView3_RowStyle;
            gridView3.FilterPopupExcelPrepareTemplate += gridView3_FilterPopupExcelPrepareTemplate;
            // 
            // panelControl5
            // 
            panelControl5.Controls.Add(gridControl4);
            panelControl5.Dock = DockStyle.Fill;
            panelControl5.Location = new System.Drawing.Point(0, 0);
            panelControl5.Name = "panelControl5";
            panelControl5.Size = new System.Drawing.Size(452, 622);
            panelControl5.TabIndex = 1;
            // 
            // gridControl4
            // 
            gridControl4.Dock = DockStyle.Fill;
            gridControl4.Location = new System.Drawing.Point(2, 2);
            gridControl4.MainView = gridView4;
            gridControl4.Name = "gridControl4";
            gridControl4.Size = new System.Drawing.Size(448, 618);
            gridControl4.TabIndex = 1;
            gridControl4.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView4 });
            // 
            // gridView4
            // 
            gridView4.GridControl = gridControl4;
            gridView4.Name = "gridView4";
            gridView4.RowClick += gridView4_RowClick;
            gridView4.RowStyle += gridView4_RowStyle;
            gridView4.FilterPopupExcelPrepareTemplate += gridView4_FilterPopupExcelPrepareTemplate;
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 22);
            barDockControlLeft.Manager = barManager1;
            barDockControlLeft.Size = new System.Drawing.Size(0, 622);
            // 
            // barManager1
            // 
            barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar1 });
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.Form = this;
            barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] { barToggleSwitchItem1, barToggleSwitchItem2, barToggleSwitchItem4, syncItem, dataGrid2DeleteItem });
            barManager1.MainMenu = bar1;
            barManager1.MaxItemId = 5;
            // 
            // bar1
            // 
            bar1.BarName = "Main menu";
            bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            bar1.DockCol = 0;
            bar1.DockRow = 0;
            bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[]
            {
                new DevExpress.XtraBars.LinkPersistInfo(barToggleSwitchItem1),
                new DevExpress.XtraBars.LinkPersistInfo(barToggleSwitchItem2),
                new DevExpress.XtraBars.LinkPersistInfo(barToggleSwitchItem4),
                new DevExpress.XtraBars.LinkPersistInfo(syncItem)
            });
            bar1.OptionsBar.AllowQuickCustomization = false;
            bar1.OptionsBar.DisableClose = true;
            bar1.OptionsBar.DisableCustomization = true;
            bar1.OptionsBar.DrawDragBorder = false;
            bar1.OptionsBar.MultiLine = true;
            bar1.OptionsBar.UseWholeRow = true;
            bar1.Text = "Main menu";
            // 
            // barToggleSwitchItem1
            // 
            barToggleSwitchItem1.Caption = "사용자 정의 화면 보기";
            barToggleSwitchItem1.Id = 0;
            barToggleSwitchItem1.Name = "barToggleSwitchItem1";
            barToggleSwitchItem1.CheckedChanged += barToggleSwitchItem1_CheckedChanged;
            // 
            // barToggleSwitchItem2
            // 
            barToggleSwitchItem2.Caption = "세부 정보 보기";
            barToggleSwitchItem2.Id = 1;
            barToggleSwitchItem2.Name = "barToggleSwitchItem2";
            barToggleSwitchItem2.CheckedChanged += barToggleSwitchItem2_CheckedChanged;
            // 
            // barToggleSwitchItem4
            // 
            barToggleSwitchItem4.Caption = "재고 트렌드 보기";
            barToggleSwitchItem4.Id = 2;
            barToggleSwitchItem4.Name = "barToggleSwitchItem4";
            barToggleSwitchItem4.Visibility = BarItemVisibility.Never;
            barToggleSwitchItem4.CheckedChanged += barToggleSwitchItem4_CheckedChanged;
            // 
            // syncItem
            // 
            syncItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            syncItem.Caption = "동기화";
            syncItem.Id = 3;
            syncItem.Name = "syncItem";
            syncItem.Visibility = BarItemVisibility.Never;
            syncItem.ItemClick += syncItem_ItemClick;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager1;
            barDockControlTop.Size = new System.Drawing.Size(1524, 22);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 644);
            barDockControlBottom.Manager = barManager1;
            barDockControlBottom.Size = new System.Drawing.Size(1524, 0);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(1524, 22);
            barDockControlRight.Manager = barManager1;
            barDockControlRight.Size = new System.Drawing.Size(0, 622);
            // 
            // dataGrid2DeleteItem
            // 
            dataGrid2DeleteItem.Caption = "삭제";
            dataGrid2DeleteItem.Id = 4;
            dataGrid2DeleteItem.Name = "dataGrid2DeleteItem";
            dataGrid2DeleteItem.ItemClick += dataGrid2DeleteItem_ItemClick;
            // 
            // dataGrid2PopupMenu
            // 
            dataGrid2PopupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[]
            {
                new DevExpress.XtraBars.LinkPersistInfo(dataGrid2DeleteItem)
            });
            dataGrid2PopupMenu.Manager = barManager1;
            dataGrid2PopupMenu.Name = "dataGrid2PopupMenu";
            // 
            // MultiDataGrid
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelControl1);
            Name = "MultiDataGrid";
            Size = new System.Drawing.Size(1524, 644);
            ((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1.Panel1).EndInit();
            splitContainerControl1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1.Panel2).EndInit();
            splitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1).EndInit();
            splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)panelControl2).EndInit();
            panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridControl1).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl2.Panel1).EndInit();
            splitContainerControl2.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerControl2.Panel2).EndInit();
            splitContainerControl2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerControl2).EndInit();
            splitContainerControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)panelControl3).EndInit();
            panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridControl2).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView2).EndInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl3.Panel1).EndInit();
            splitContainerControl3.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerControl3.Panel2).EndInit();
            splitContainerControl3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerControl3).EndInit();
            splitContainerControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)panelControl4).EndInit();
            panelControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridControl3).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView3).EndInit();
            ((System.ComponentModel.ISupportInitialize)panelControl5).EndInit();
            panelControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridControl4).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView4).EndInit();
            ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
            ((System.ComponentModel.ISupportInitialize)dataGrid2PopupMenu).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Container for the components built with it; see Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl4;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.GridControl gridControl2;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraGrid.GridControl gridControl3;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView3;
        private DevExpress.XtraEditors.PanelControl panelControl5;
        private DevExpress.XtraGrid.GridControl gridControl4;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView4;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        /// <summary>
        /// Split 1 is outermost and split 3 is innermost; SetDataGridVisibilities relies on this
        /// nesting.
        /// </summary>
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl3;
        private DevExpress.XtraBars.BarToggleSwitchItem barToggleSwitchItem1;
        private DevExpress.XtraBars.BarToggleSwitchItem barToggleSwitchItem2;
        private DevExpress.XtraBars.BarToggleSwitchItem barToggleSwitchItem4;
        private DevExpress.XtraBars.BarButtonItem syncItem;
        /// <summary>
        /// Shown only through dataGrid2PopupMenu on grid 2; its Enabled state is set anew on each
        /// right click.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem dataGrid2DeleteItem;
        private DevExpress.XtraBars.PopupMenu dataGrid2PopupMenu;
    }
}
