/*
 * Wraps a DevExpress grid in a user control that shows a list of row objects, either read-only or
 * as an editable table with change tracking. Initialize stores the column settings and rows, sorts
 * columns into bound and unbound sets, binds the data, builds the grid columns and restores a
 * saved layout, all while layout auto-save is suppressed. Editable grids copy dictionary rows into
 * a DataTable; its row states drive the dirty flag, cell colouring, and the add, duplicate, delete
 * and accept operations. Formula columns are unbound and evaluated per row with NCalc, using other
 * columns' cell values and properties of the current Activity as parameters. Layouts are
 * serialized to Base64 and kept in LayoutStore under the grid id.
 */
#nullable enable annotations

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using NCalc;
using NLog;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SyncPlanLite.util;
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control
{
    public class CustomUIGridControl : UserControl
    {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Matches tokens such as [Activity.Name] ignoring case and captures the text between the
        /// dot and the closing bracket as "name"; for example "[activity.Start Date]" captures
        /// "Start Date".
        /// </summary>
        private static readonly Regex ActivityTokenRegex = new(@"\[Activity\.(?<name>[^\]]+)\]", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Background colours used by GridView1OnRowCellStyle: the read-only colour for
        /// non-editable columns, the modified colour for cells whose current value differs from the
        /// original, and the added colour for every editable cell of a new row.
        /// </summary>
        private static readonly System.Drawing.Color ReadOnlyCellColor = System.Drawing.Color.FromArgb(245, 245, 245);
        private static readonly System.Drawing.Color ModifiedCellColor = System.Drawing.Color.FromArgb(255, 240, 170);
        private static readonly System.Drawing.Color AddedCellColor = System.Drawing.Color.FromArgb(220, 245, 220);
        /// <summary>
        /// Codes of formula columns and of columns past the first row's key count, filled by
        /// InitializeColumns; the unbound-data handler fills values only for these codes, and the
        /// comparison here is case-sensitive.
        /// </summary>
        private readonly HashSet<string> _unboundFieldNames = new();
        /// <summary>
        /// Codes of the remaining columns, compared ignoring case.
        /// </summary>
        private readonly HashSet<string> _boundFieldNames = new(StringComparer.OrdinalIgnoreCase);
        private ControlTextExtender _textExtender;
        /// <summary>
        /// Column definitions from the grid settings; their order matters, because
        /// InitializeColumns assigns bound slots by position.
        /// </summary>
        private List<ColumnInfo> ColumnInfos { get; set; } = new();
        /// <summary>
        /// Rows as passed in; only rows that implement IDictionary&lt;string, object?&gt; reach the
        /// editable table, and the first row alone decides the column count and the data keys.
        /// </summary>
        private List<object> _gridData = new();

        private string _gridId = string.Empty;

        /// <summary>
        /// Store used by SaveLayout and LoadLayout; replacing it before Initialize changes where
        /// the layout is restored from.
        /// </summary>
        public CustomUILayoutStore LayoutStore { get; set; } = new();


        /// <summary>
        /// Filter string last applied through SetFilter; null means none, so an empty SetFilter
        /// call skips clearing and a repeated identical string is not reapplied.
        /// </summary>
        private string _lastFilterString;
        private bool _editable;
        /// <summary>
        /// Backing table of an editable grid, rebuilt on every bind; it stays null until the grid
        /// is bound as editable.
        /// </summary>
        private DataTable? _editTable;
        /// <summary>
        /// Cached dirty state; it changes only through SetDirty or the reset in BindDataSource, so
        /// DirtyChanged fires on transitions rather than on every row event.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Created on the first Initialize and reused afterwards, so repeated Initialize calls
        /// never attach a second auto-saver; released in Dispose.
        /// </summary>
        private GridLayoutAutoSave? _layoutAutoSave;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private GridView gridView1;

        /// <summary>Raised when the editable result set becomes dirty / clean.</summary>
        public event EventHandler? DirtyChanged;

        /// <summary>
        /// Returns the cached flag, which does not yet include a value still open in a cell editor;
        /// HasUnsavedChanges commits that value first.
        /// </summary>
        public bool IsDirty => _dirty;

        public event EventHandler RowClick;
        public event EventHandler RowStyle;
        public event EventHandler FocusedRowChanged;
        public event EventHandler SaveRequested;

        /// <summary>
        /// One filter condition; SetFilter reads only FilterExpression, while ColumnName and Value
        /// are carried for callers.
        /// </summary>
        public class FilterParameter
        {
            public FilterParameter(string columnName, string filterExpression, string value)
            {
                ColumnName = columnName;
                FilterExpression = filterExpression;
                Value = value;
            }

            public string ColumnName { get; set; }
            public string FilterExpression { get; set; }
            public string Value { get; set; }
        }



        /// <summary>
        /// One parsed NCalc expression per formula column code, reused for every row;
        /// InitializeColumns clears it so a reinitialized grid does not keep expressions from old
        /// formulas.
        /// </summary>
        private readonly Dictionary<string, Expression> _expressionCache = new();
        /// <summary>
        /// Source of the [Activity.x] formula parameters; SetActivity replaces it and refreshes the
        /// view.
        /// </summary>
        private Activity _activity = new Activity();

        public CustomUIGridControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the other public members are useful, since it sets the columns, rows, id
        /// and editability they all read; calling it again rebuilds the columns and the data source
        /// from the new settings.
        /// </summary>
        public virtual void Initialize(SmartGanttForm smartGanttForm, List<object> objectsList, GridSettings settings)
        {
            _textExtender = smartGanttForm.TextExtender;
            ColumnInfos = settings.Columns;
            _gridData = objectsList;
            _gridId = settings.Id;
            _editable = settings.Editable;

            if (_layoutAutoSave == null)
            {
                // The save callback calls GetGridId at save time, so it always saves under the id
                // set by the latest Initialize.
                _layoutAutoSave = GridLayoutAutoSave.Attach(gridView1, () => SaveLayout(GetGridId()), null);
            }

            // Layout changes made while building the grid and restoring its layout are not saved.
            using (_layoutAutoSave.Suppress())
            {
            // Columns are sorted into bound and unbound sets before binding and before grid
            // columns are created, and LoadLayout runs last so the restored layout applies to the
            // columns just built.
            InitializeColumns();
            InitializeDataSource();
            InitGridControl();
            InitGridColumn();
            LoadLayout();
            }
        }

        /// <summary>
        /// The coalesce turns a null settings id into an empty string, which SaveLayout and
        /// LoadLayout treat as "no layout".
        /// </summary>
        public string GetGridId() => _gridId ?? string.Empty;

        private void InitializeDataSource()
        {
            // Batches the data source change so the view rebuilds once; the dirty flag is left
            // alone because a freshly built table has no pending changes.
            gridView1.BeginUpdate();
            try
            {
                BindDataSource(resetDirty: false);
            }
            finally
            {
                gridView1.EndUpdate();
            }
        }

        /// <summary>
        /// Editable grids get a new DataTable built from _gridData on every call, which discards
        /// pending edits held in the previous table; with resetDirty set, the flag is cleared and
        /// DirtyChanged is raised even when the grid was already clean.
        /// </summary>
        private void BindDataSource(bool resetDirty)
        {
            if (_editable)
            {
                // Editable grids bind to a DataTable so rows can be added, duplicated and deleted.
                _editTable = BuildEditTable(_gridData);
                AttachEditTableEvents(_editTable);
                gridControl1.DataSource = _editTable;
                if (resetDirty)
                {
                    _dirty = false;
                    DirtyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                // Read-only grids bind to a copy of the row list.
                gridControl1.DataSource = _gridData.Cast<object>().ToList();
            }
        }

        /// <summary>
        /// Recomputes the dirty flag whenever a row of the table changes or is deleted.
        /// </summary>
        private void AttachEditTableEvents(DataTable table)
        {
            // Both events recompute the flag from the table, so a committed cell edit, an added
            // row or a deleted row can each switch the grid between dirty and clean.
            table.RowChanged += OnEditTableMutated;
            table.RowDeleted += OnEditTableMutated;
        }

        private void OnEditTableMutated(object? sender, DataRowChangeEventArgs e)
        {
            UpdateDirtyState();
        }

        /// <summary>
        /// Recomputes and raises the dirty flag based on the current DataTable state.
        /// The grid's pending edit (EditingValue) is not yet part of the table's row
        /// state, so callers must close the active editor before calling this if they
        /// want to include the current cell value in the computation.
        /// </summary>
        private void UpdateDirtyState()
        {
            // GetChanges returns null when no row is Added, Modified or Deleted, so dirty means at
            // least one such row exists; a null table counts as clean.
            SetDirty(_editTable?.GetChanges() != null);
        }

        private void SetDirty(bool dirty)
        {
            // Returning early on an unchanged value keeps DirtyChanged from firing on every row
            // event.
            if (dirty == _dirty)
            {
                return;
            }
            _dirty = dirty;
            DirtyChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Materializes the editable result set into a typed DataTable.
        /// Column types come from the first non-null value of the column, then from
        /// ColumnInfo.GetColumnType(), finally string. Every column allows DBNull.
        /// </summary>
        private DataTable BuildEditTable(List<object> rows)
        {
            var table = new DataTable();
            // Only the first row's keys decide which columns exist; if the first row is not a
            // dictionary, the table gets no columns at all.
            var firstDict = rows.FirstOrDefault() as IDictionary<string, object?>;
            var dataKeys = firstDict != null
                ? new HashSet<string>(firstDict.Keys, StringComparer.OrdinalIgnoreCase)
                : new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Only non-formula columns backed by data keys can be editable.
            var bound = ColumnInfos
                .Where(info => !info.IsFormula && dataKeys.Contains(info.Code))
                .ToList();

            foreach (var info in bound)
            {
                // The column type is fixed here, before any rows are loaded, from the values seen
                // across all rows.
                var columnType = InferColumnType(rows, info);
                table.Columns.Add(new DataColumn(info.Code, columnType) { AllowDBNull = true });
            }

            foreach (var row in rows)
            {
                // Rows that are not dictionaries are skipped, so table row indexes can differ from
                // _gridData indexes.
                if (row is not IDictionary<string, object?> dict)
                {
                    continue;
                }
                var dataRow = table.NewRow();
                foreach (var info in bound)
                {
                    // DataRow cells cannot hold null, so both a missing key and a null value
                    // become DBNull.
                    dataRow[info.Code] = dict.TryGetValue(info.Code, out var value) && value != null
                        ? value
                        : DBNull.Value;
                }
                table.Rows.Add(dataRow);
            }

            // Marks every loaded row Unchanged, so the table starts clean and each row's Original
            // version equals its Current version for the cell-style comparison.
            table.AcceptChanges();
            return table;
        }

        /// <summary>
        /// Example: if the first row with a non-null "Qty" holds an int, the column is typed Int32
        /// and later rows are not inspected; if every row holds null, the column metadata decides.
        /// </summary>
        private static Type InferColumnType(List<object> rows, ColumnInfo info)
        {
            // 1. First non-null run-time value wins.
            foreach (var row in rows)
            {
                if (row is IDictionary<string, object?> dict
                    && dict.TryGetValue(info.Code, out var value)
                    && value != null)
                {
                    return value.GetType();
                }
            }

            // 2. Fall back to the column metadata.
            var mapped = info.GetColumnType();
            // typeof(object) is treated as "no mapping", which sends the column to the string
            // fallback.
            if (mapped != typeof(object))
            {
                return mapped;
            }

            // 3. Final fallback.
            return typeof(string);
        }

        private void InitializeColumns()
        {
            // Clears all three collections so a repeated Initialize starts from the new column
            // settings only.
            _unboundFieldNames.Clear();
            _boundFieldNames.Clear();
            _expressionCache.Clear();

            //找出需要把FIELD隐藏的fieldName
            int boundCount = (_gridData.FirstOrDefault() as IDictionary<string, object?>)?.Count ?? 0;

            // index counts only columns that got a bound slot. Example: columns A, F (formula), B,
            // C with a first row of 2 keys give A bound (index 1), F unbound, B bound (index 2),
            // and C unbound because 2 >= 2.
            int index = 0;
            foreach (var info in ColumnInfos)
            {
                if (info.IsFormula || index >= boundCount)
                {
                    _unboundFieldNames.Add(info.Code);
                    continue;
                }
                _boundFieldNames.Add(info.Code);
                index++;
            }
        }


        private void InitGridControl()
        {
            gridView1.OptionsView.ShowGroupPanel = false;
            gridView1.OptionsBehavior.Editable = _editable;
            gridView1.OptionsView.ColumnAutoWidth = true;
            gridView1.OptionsView.ShowFooter = true;
            gridView1.OptionsView.ShowAutoFilterRow = true;
            GridCellSelection.Attach(gridView1);
            GridWildcardFilter.Attach(gridView1);

            // Removing the handler first means repeated calls never attach it twice, and a grid
            // that is now read-only ends with no cell colouring.
            gridView1.RowCellStyle -= GridView1OnRowCellStyle;
            if (_editable)
            {
                gridView1.RowCellStyle += GridView1OnRowCellStyle;
            }
        }

        private void InitGridColumn()
        {
            // Removes columns created by an earlier Initialize before adding the new set.
            gridView1.Columns.Clear();

            foreach (var info in ColumnInfos)
            {
                // A column is editable only when the grid is editable, the column's settings allow
                // editing and it is not a formula; every other column is read-only.
                var editCol = _editable && info.Editable && !info.IsFormula;
                var column = new GridColumn
                {
                    FieldName = info.Code,
                    Caption = info.GetName(),
                    Visible = info.Visible,
                    OptionsColumn =
                    {
                        AllowEdit = editCol,
                        ReadOnly = !editCol
                    },
                    AppearanceHeader =
                    {
                        TextOptions =
                        {
                            HAlignment = HorzAlignment.Center
                        }
                    }
                };

                // A null repository item leaves the column with the grid's default in-place text
                // editor.
                if (editCol)
                {
                    var repo = CreateEditorRepositoryItem(info);
                    if (repo != null)
                    {
                        gridControl1.RepositoryItems.Add(repo);
                        column.ColumnEdit = repo;
                    }
                }

                if (info.IsFormula)
                {
                    // Only formula columns get an unbound type, so only they raise
                    // CustomUnboundColumnData with values from TryEvaluateExpression.
                    column.UnboundType = GetUnboundType(info);
                }

                // The column format is applied as a custom display format for every column, even
                // when the format string is empty.
                column.DisplayFormat.FormatString = info.Format;
                column.DisplayFormat.FormatType = FormatType.Custom;
                if (info.Summary != null)
                {
                    // Summaries appear in the footer, which InitGridControl switches on.
                    column.SummaryItem.SummaryType = info.Summary.GetSummaryType();
                    column.SummaryItem.Mode = info.Summary.GetSummaryMode();
                }

                gridView1.Columns.Add(column);
            }
        }

        /// <summary>
        /// Unbound show type for formula columns; derived from ColumnInfo.ResultType / Type.
        /// </summary>
        private UnboundColumnType GetUnboundType(ColumnInfo info)
        {
            // ResultType takes priority and Type is used only when ResultType is null; strings
            // match exactly and case-sensitively, so "Int32" without the namespace falls to
            // Object, while "double" and "float" both map to Decimal.
            string typeAsString = info.ResultType ?? info.Type;
            switch (typeAsString)
            {
                case "int":
                case "System.Int32":
                    return UnboundColumnType.Integer;
                case "decimal":
                case "System.Decimal":
                    return UnboundColumnType.Decimal;
                case "double":
                case "System.Double":
                case "System.Single":
                case "float":
                    return UnboundColumnType.Decimal;
                case "DateTime":
                case "System.DateTime":
                    return UnboundColumnType.DateTime;
                case "System.Boolean":
                case "bool":
                    return UnboundColumnType.Boolean;
                case "string":
                case "System.String":
                    return UnboundColumnType.String;
                default:
                    return UnboundColumnType.Object;
            }
        }

        /// <summary>
        /// Repository item matching <see cref="ColumnInfo.EditorType"/> (Spin for Number, Date /
        /// CheckBox / Combo, otherwise null = plain text editing).
        /// </summary>
        private RepositoryItem? CreateEditorRepositoryItem(ColumnInfo info)
        {
            // EditorType is matched exactly; null or unknown values fall through to the text case
            // and return null.
            switch (info.EditorType)
            {
                case "Number":
                    var spin = new RepositoryItemSpinEdit();
                    // The same format string is used for display and for editing, so a value keeps
                    // its shape when the editor opens.
                    if (!string.IsNullOrEmpty(info.Format))
                    {
                        spin.DisplayFormat.FormatType = FormatType.Custom;
                        spin.DisplayFormat.FormatString = info.Format;
                        spin.EditFormat.FormatType = FormatType.Custom;
                        spin.EditFormat.FormatString = info.Format;
                    }
                    return spin;
                case "Date":
                    return new RepositoryItemDateEdit();
                case "CheckBox":
                    return new RepositoryItemCheckEdit();
                case "Combo":
                    return new RepositoryItemComboBox();
                case "Text":
                default:
                    // Plain text: rely on column.OptionsColumn.AllowEdit, no repository item.
                    return null;
            }
        }

        /// <summary>
        /// Paints differing edit-result cells (modified vs accepted original, Added rows)
        /// and read-only background highlight columns.
        /// </summary>
        private void GridView1OnRowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            // Negative row handles stand for non-data rows such as the auto-filter row, and these
            // keep their default look.
            if (e.RowHandle < 0 || e.Column == null)
            {
                return;
            }

            // Non-editable columns always get the read-only colour and return before row state is
            // checked, so formula cells in added rows stay grey.
            if (!e.Column.OptionsColumn.AllowEdit)
            {
                e.Appearance.BackColor = ReadOnlyCellColor;
                e.Appearance.Options.UseBackColor = true;
                return;
            }

            // Editable columns not backed by a table column get no colouring.
            if (_editTable == null || !_editTable.Columns.Contains(e.Column.FieldName))
            {
                return;
            }

            // The cast yields null for rows not backed by a DataRowView, which are left unstyled.
            var rowView = gridView1.GetRow(e.RowHandle) as DataRowView;
            if (rowView == null)
            {
                return;
            }

            var row = rowView.Row;
            // Every editable cell of a new row is coloured, whatever its values.
            if (row.RowState == DataRowState.Added)
            {
                e.Appearance.BackColor = AddedCellColor;
                e.Appearance.Options.UseBackColor = true;
                return;
            }

            if (row.RowState != DataRowState.Modified)
            {
                return;
            }

            // For Modified rows each cell is compared with object.Equals; for example a cell
            // changed from 5 to 7 is coloured, and changing it back to 5 removes the colour while
            // the row stays Modified.
            var original = row[e.Column.FieldName, DataRowVersion.Original];
            var current = row[e.Column.FieldName, DataRowVersion.Current];
            if (Equals(original, current))
            {
                return;
            }

            e.Appearance.BackColor = ModifiedCellColor;
            e.Appearance.Options.UseBackColor = true;
        }





        private void gridView1_RowClick(object sender, RowClickEventArgs e)
        {
            // Re-raises the view's event with the view as sender and the DevExpress event args, so
            // subscribers can cast e to RowClickEventArgs.
            RowClick?.Invoke(sender, e);
        }

        private void gridView1_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // Forwarded with the view as sender and the DevExpress focused-row args.
            FocusedRowChanged?.Invoke(sender, e);
        }

        private void gridView1_RowStyle(object sender, RowStyleEventArgs e)
        {
            // Forwarded with the view as sender, so subscribers can set row appearance through the
            // RowStyleEventArgs.
            RowStyle?.Invoke(sender, e);
        }

        public void SetFilter(List<FilterParameter> filters)
        {
            // A null or empty list clears the view's filter only when this control applied one
            // earlier.
            if (filters == null || filters.Count == 0)
            {
                // 没有过滤条件时清除已有过滤
                if (_lastFilterString != null)
                {
                    gridView1.BeginUpdate();
                    try
                    {
                        gridView1.ActiveFilter.Clear();
                        _lastFilterString = null;
                    }
                    finally
                    {
                        gridView1.EndUpdate();
                    }
                }
                return;
            }

            // 构建过滤字符串
            var filterString = string.Join(" AND ", filters.Select(f => f.FilterExpression));

            // 仅在过滤条件变化时更新
            if (_lastFilterString == filterString)
            {
                return;
            }

            // Layout and view updates are suspended together so the filter change redraws once.
            gridControl1.SuspendLayout();
            gridView1.BeginUpdate();
            try
            {
                // 确保清除之前的UI过滤
                gridView1.ActiveFilter.Clear();
                gridView1.ActiveFilterString = filterString;
                _lastFilterString = filterString;
            }
            finally
            {
                gridView1.EndUpdate();
                gridControl1.ResumeLayout(true);
            }
        }

        public GridView GetGridView()
        {
            return gridView1;
        }

        public bool IsEditable => _editable;

        /// <summary>Current editable table; null when the grid was initialized read-only.</summary>
        public DataTable? GetEditTable()
        {
            return _editTable;
        }

        /// <summary>
        /// Dirty probe used by owning queries on close.
        /// Closes the active cell editor and posts the pending value into the row before
        /// asking the underlying DataTable whether any row is Added/Modified/Deleted.
        /// </summary>
        public bool HasUnsavedChanges()
        {
            // Read-only or unbound grids never report unsaved changes.
            if (!_editable || _editTable == null)
            {
                return false;
            }

            // Closing the editor and updating the current row commit the cell being edited into
            // the DataTable, so GetChanges sees it; the commit also raises RowChanged, which
            // refreshes the dirty flag.
            gridView1.CloseEditor();
            gridView1.UpdateCurrentRow();
            return _editTable.GetChanges() != null;
        }

        /// <summary>
        /// Accepts the pending edits of the backing table (DataTable.AcceptChanges)
        /// and clears the dirty flag.
        /// </summary>
        public void AcceptEdits()
        {
            if (_editTable == null)
            {
                return;
            }

            // AcceptChanges removes Deleted rows and resets Added and Modified rows to
            // Unchanged. Capture the visible (Modified AND Added) handles BEFORE
            // AcceptChanges and refresh each one afterwards.
            var modifiedHandles = new List<int>();
            // Table row indexes serve as list source indexes; GetRowHandle maps each to a view
            // handle, which is negative for a row the view does not show, and such rows are not
            // collected.
            for (int i = 0; i < _editTable.Rows.Count; i++)
            {
                var rowState = _editTable.Rows[i].RowState;
                if (rowState != DataRowState.Modified && rowState != DataRowState.Added)
                {
                    continue;
                }

                var handle = gridView1.GetRowHandle(i);
                if (handle >= 0)
                {
                    modifiedHandles.Add(handle);
                }
            }

            // Detach the dirty-tracking handlers before calling AcceptChanges to avoid
            // spurious dirty/clean flips during acceptance.
            _editTable.RowChanged -= OnEditTableMutated;
            _editTable.RowDeleted -= OnEditTableMutated;
            try
            {
                // After this call every remaining row is Unchanged, so Original equals Current and
                // the cell colouring no longer applies.
                _editTable.AcceptChanges();
            }
            finally
            {
                _editTable.RowChanged += OnEditTableMutated;
                _editTable.RowDeleted += OnEditTableMutated;
            }

            foreach (var handle in modifiedHandles)
            {
                // Repaints each collected row so its modified and added colours are removed.
                gridView1.RefreshRow(handle);
            }

            // Raises DirtyChanged once, and only when the grid was dirty before.
            SetDirty(false);
        }

        /// <summary>
        /// Adds a blank editable row and focuses it.
        /// </summary>
        public void AddEditRow(IReadOnlyDictionary<string, object?>? presets = null)
        {
            if (!_editable || _editTable == null)
            {
                return;
            }

            // Commits the value being edited in the focused row before the new row is added.
            gridView1.CloseEditor();
            gridView1.UpdateCurrentRow();

            var row = _editTable.NewRow();
            // Apply presets before adding the row so legitimate cells are final.
            if (presets != null)
            {
                foreach (var kv in presets)
                {
                    if (!_editTable.Columns.Contains(kv.Key))
                    {
                        continue;
                    }
                    // Preset keys without a matching table column are ignored, and null presets
                    // become DBNull.
                    row[kv.Key] = kv.Value ?? DBNull.Value;
                }
            }
            // The new row enters the table in the Added state, which makes the grid dirty and
            // colours its editable cells.
            _editTable.Rows.Add(row);

            UpdateDirtyState();

            // GetRowHandle takes a list source index; the last index of the table's default view
            // is used as the new row's index, and a negative handle means the row is not shown, so
            // focus stays where it was.
            var handle = gridView1.GetRowHandle(_editTable.DefaultView.Count - 1);
            if (handle >= 0)
            {
                gridView1.FocusedRowHandle = handle;
                gridView1.MakeRowVisible(handle);
            }
        }

        /// <summary>
        /// Copies the selected rows and appends brand-new unsaved copies.
        /// The copies start as DataRowState.Added and are cleared by
        /// AcceptEdits() on save.
        /// </summary>
        public void DuplicateSelectedRows()
        {
            if (!_editable || _editTable == null)
            {
                return;
            }

            gridView1.CloseEditor();
            gridView1.UpdateCurrentRow();

            // Rows come from the cell selection; a row with several selected cells is returned
            // once per handle, not once per cell.
            var sourceRows = GetSelectedDataRows();
            if (sourceRows.Count == 0)
            {
                return;
            }

            foreach (var source in sourceRows)
            {
                // Reading values from a Deleted row throws, so such rows are skipped.
                if (source.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                var copy = _editTable.NewRow();
                foreach (DataColumn column in _editTable.Columns)
                {
                    // Copies the Current value of every table column; the copy is appended at the
                    // end in the Added state.
                    copy[column] = source[column];
                }
                _editTable.Rows.Add(copy);
            }

            UpdateDirtyState();
        }

        /// <summary>
        /// Marks the selected rows as deleted (DataRowState.Deleted) instead of removing them
        /// outright, so the deletions remain pending until AcceptEdits().
        /// </summary>
        public void DeleteSelectedRows()
        {
            if (!_editable || _editTable == null)
            {
                return;
            }

            // Only the editor is closed, so the cell value being edited is committed before the
            // rows are deleted.
            gridView1.CloseEditor();

            // An Added row that is deleted leaves the table at once, while an Unchanged or
            // Modified row stays marked Deleted until AcceptEdits.
            foreach (var row in GetSelectedDataRows())
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                // Logical delete: mark Deleted, keep underlying rows/indexes intact.
                row.Delete();
            }

            UpdateDirtyState();
        }

        /// <summary>True when at least one row cell is selected in editable grids.</summary>
        public bool HasSelectedRows()
        {
            // Read-only grids always return false, whatever is selected.
            return _editable
                && GridCellSelection.SelectedRowHandles(gridView1).Length > 0;
        }

        /// <summary>Data rows backing the currently selected row cells.</summary>
        private List<DataRow> GetSelectedDataRows()
        {
            var rows = new List<DataRow>();
            if (_editTable == null)
            {
                return rows;
            }
            foreach (var handle in GridCellSelection.SelectedRowHandles(gridView1))
            {
                // Handles whose row is not a DataRowView, such as group rows, are skipped.
                if (gridView1.GetRow(handle) is DataRowView view)
                {
                    rows.Add(view.Row);
                }
            }
            return rows;
        }

        /// <summary>
        /// Ctrl+S in an editable grid raises SaveRequested.
        /// </summary>
        private void gridView1_KeyDown(object sender, KeyEventArgs e)
        {
            // Read-only grids let Ctrl+S pass through unhandled; editable grids consume it so it
            // reaches no other handler.
            if (_editable && e.Control && e.KeyCode == Keys.S)
            {
                SaveRequested?.Invoke(this, EventArgs.Empty);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// 清除 GridView 的 UI 过滤
        /// Clear UI filter on GridView
        /// </summary>
        public void ClearFilter()
        {
            // Unlike SetFilter, this clears the filter without batching the view update, and it
            // resets the cached string so the next SetFilter call always applies.
            gridView1.ActiveFilter.Clear();
            _lastFilterString = null;
        }

        /// <summary>
        /// Binds to a new data source and restores the grid UI state (focused row,
        /// focused column, scroll position) captured before the refresh.
        /// The BeginUpdate/EndUpdate pair defers property-change notifications raised by
        /// gridControl1.DataSource assignment, so the binding lands in one pass instead
        /// of rebuilding columns/rows on every intermediate notification.
        /// </summary>
        public void RefreshGridData(List<object> newData)
        {
            _gridData = newData;

            // Focus, column and scroll position are captured before rebinding and restored by
            // position, not by record, so after the rows change the same index may show a
            // different record.
            int focusedRowHandle = gridView1.FocusedRowHandle;
            string focusedFieldName = gridView1.FocusedColumn?.FieldName;
            int topRowIndex = gridView1.TopRowIndex;

            gridControl1.BeginUpdate();
            gridView1.BeginUpdate();
            try
            {
                // In editable grids this rebuilds the table, discarding pending edits, and raises
                // DirtyChanged.
                BindDataSource(resetDirty: true);
            }
            finally
            {
                gridView1.EndUpdate();
                gridControl1.EndUpdate();
            }

            // Restore UI state where the rows still exist
            if (focusedRowHandle >= 0 && focusedRowHandle < gridView1.RowCount)
            {
                gridView1.FocusedRowHandle = focusedRowHandle;
            }
            if (!string.IsNullOrEmpty(focusedFieldName))
            {
                // The focused column is looked up by field name, so it survives only when a column
                // with that name still exists.
                var column = gridView1.Columns[focusedFieldName];
                if (column != null)
                {
                    gridView1.FocusedColumn = column;
                }
            }
            if (topRowIndex >= 0 && topRowIndex < gridView1.RowCount)
            {
                gridView1.TopRowIndex = topRowIndex;
            }
        }



        /// <summary>
        /// 保存网格布局
        /// Save grid layout to storage
        /// </summary>
        /// <param name="gridId">网格ID / Grid identifier</param>
        public void SaveLayout(string gridId)
        {
            // Without a grid id nothing is saved.
            if (string.IsNullOrEmpty(gridId))
            {
                return;
            }

            try
            {
                // 使用内存流捕获网格布局
                using (MemoryStream stream = new MemoryStream())
                {
                    gridView1.SaveLayoutToStream(stream);
                    // The layout stream is stored as Base64 text under the grid id.
                    var layoutBase64 = Convert.ToBase64String(stream.ToArray());
                    LayoutStore.SaveGridLayout(gridId, layoutBase64);
                    _log.Debug($"Grid layout saved: {gridId}");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and never rethrown, so a failed save does not interrupt the
                // caller.
                _log.Error($"Failed to save grid layout for {gridId}: {ex.Message}");
            }
        }

        /// <summary>
        /// 加载网格布局
        /// Load grid layout from storage
        /// </summary>
        public void LoadLayout()
        {
            if (string.IsNullOrEmpty(_gridId))
            {
                return;
            }

            try
            {
                var layoutBase64 = LayoutStore.GetGridLayout(_gridId);
                // A missing or empty stored layout leaves the current layout untouched; invalid
                // Base64 or a failed restore is caught and logged.
                if (!string.IsNullOrEmpty(layoutBase64))
                {
                    using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(layoutBase64)))
                    {
                        gridView1.RestoreLayoutFromStream(stream);
                        _log.Debug($"Grid layout loaded: {_gridId}");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error($"Failed to load grid layout for {_gridId}: {ex.Message}");
            }
        }

        private void GridView1OnCustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {
            var fieldName = e.Column?.FieldName;
            // Only value requests are handled; writes to unbound cells are ignored.
            if (e.IsGetData == false || fieldName == null)
                return;
            // Columns outside the unbound set return without supplying a value.
            if (e.Column != null && !_unboundFieldNames.Contains(e.Column.FieldName))
            {
                return;
            }


            if (TryEvaluateExpression(e.Column.FieldName, e.ListSourceRowIndex, out var result))
            {
                e.Value = result;
                return;
            }
            // When evaluation fails or the column has no formula, the cell shows null.
            e.Value = null;
        }

        private bool TryEvaluateExpression(string fieldName, int rowIndex, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out object? result)
        {
            result = null;
            // The column is looked up by an exact, case-sensitive code match, and the first match
            // wins.
            var columnInfo = ColumnInfos.FirstOrDefault(info => info.Code == fieldName);
            if (columnInfo?.IsFormula != true || string.IsNullOrWhiteSpace(columnInfo.FormulaExpression))
            {
                return false;
            }

            // Each formula is parsed once per column and the parsed expression is reused for every
            // row.
            if (!_expressionCache.TryGetValue(fieldName, out var expression))
            {
                expression = new Expression(columnInfo.FormulaExpression);
                _expressionCache[fieldName] = expression;
            }

            // The cached expression is shared across rows, so its parameters are cleared and
            // rebuilt for the row being evaluated.
            expression.Parameters.Clear();
            var parameters = BuildExpressionParameters(rowIndex, columnInfo.FormulaExpression);
            foreach (var parameter in parameters)
            {
                expression.Parameters[parameter.Key] = parameter.Value;
            }

            try
            {
                // Any exception during evaluation, for example from a parameter that was never
                // supplied, makes the method return false and the cell show null.
                result = expression.Evaluate();
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Example: for the formula "[Qty] * [Price]" on a row with Qty 3 and Price 2.5, the
        /// parameters are Qty = 3 and Price = 2.5 and the result is 7.5.
        /// </summary>
        private Dictionary<string, object?> BuildExpressionParameters(int rowIndex, string formulaExpression)
        {
            var dict = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);

            //先找出需要做变量的参数
            foreach (var columnInfo in ColumnInfos)
            {
                // Only columns whose IsFormula is false supply values, so one formula cannot use
                // another formula's result.
                if (columnInfo.IsFormula != false)
                {
                    continue;
                }
                // Values are read through the view by list source index, so they include committed
                // but unsaved edits in the editable table.
                var value = gridView1.GetListSourceRowCellValue(rowIndex, columnInfo.Code);
                dict[columnInfo.Code] = value;
            }

            AddActivityParameters(dict, formulaExpression);

            return dict;
        }

        private void AddActivityParameters(IDictionary<string, object?> parameters, string formulaExpression)
        {
            if (string.IsNullOrWhiteSpace(formulaExpression))
            {
                return;
            }

            // Each token in the formula adds one parameter; a token that repeats simply overwrites
            // the same key.
            var matches = ActivityTokenRegex.Matches(formulaExpression);
            if (matches.Count == 0)
            {
                return;
            }

            foreach (Match match in matches)
            {
                if (!match.Success)
                {
                    continue;
                }

                var fieldName = match.Groups["name"].Value.Trim();
                if (string.IsNullOrEmpty(fieldName))
                {
                    continue;
                }

                // The key "Activity.Name" matches the text inside the NCalc token [Activity.Name].
                var parameterKey = $"Activity.{fieldName}";
                var value = FieldUtil.GetPropValue(_activity, fieldName);
                if (value != null)
                {
                    parameters[parameterKey] = value;
                }
                else
                {
                    // A null property value becomes decimal 0, so arithmetic in the formula still
                    // evaluates.
                    parameters[parameterKey] = 0m;
                }
            }
        }

        public void SetActivity(Activity activity)
        {
            // 开始批量更新
            gridControl1.BeginUpdate();
            try
            {
                // The expression cache is kept, because only the parameter values change, not the
                // formulas.
                this._activity = activity;
                // RefreshData makes the view request unbound values again, so every formula is
                // re-evaluated with the new activity.
                GetGridView().RefreshData();

            }
            finally
            {
                // 结束批量更新
                gridControl1.EndUpdate();
            }

        }

        private void GridView1OnFilterPopupExcelPrepareTemplate(object sender, DevExpress.XtraGrid.Views.Grid.FilterPopupExcelPrepareTemplateEventArgs e)
        {
            var listBox = e.GetValuesListBox();
            if (listBox == null)
                return;
            // Removing the handler before adding it keeps it attached once, even when the same
            // list box is prepared again.
            listBox.ParseSearchControlText -= ListBox_ParseSearchControlText;
            listBox.ParseSearchControlText += ListBox_ParseSearchControlText;
        }

        static void ListBox_ParseSearchControlText(object sender, DevExpress.XtraEditors.ParseSearchControlTextEventArgs e)
        {
            // The search text becomes a Contains criterion on the "Column" operand, replacing the
            // default parsing.
            CriteriaOperator wildcard = new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty("Column"), new OperandValue(e.SearchControlText));
#pragma warning disable DevExpressObsoleteApiError
            e.SetFindCriteriaAndHighlight(wildcard, x =>
#pragma warning restore DevExpressObsoleteApiError
            {
                // The highlight covers the first occurrence of the search text, found ignoring
                // case.
                int startIndex = x.IndexOf(e.SearchControlText, StringComparison.InvariantCultureIgnoreCase);
                int length = e.SearchControlText.Length;
                return [new DevExpress.Data.DisplayTextHighlightRange(startIndex, length)];
            });
            e.Handled = true;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the layout auto-saver so it no longer reacts to this view.
                _layoutAutoSave?.Dispose();
                _layoutAutoSave = null;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the view's event handlers once at construction; Initialize only changes settings
        /// and data, so the handlers are never added twice.
        /// </summary>
        private void InitializeComponent()
        {
            gridControl1 = new DevExpress.XtraGrid.GridControl();
            gridView1 = new GridView();
            ((System.ComponentModel.ISupportInitialize)gridControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).BeginInit();
            SuspendLayout();
            // 
            // gridControl1
            // 
            gridControl1.Dock = DockStyle.Fill;
            gridControl1.Location = new System.Drawing.Point(0, 0);
            gridControl1.MainView = gridView1;
            gridControl1.Name = "gridControl1";
            gridControl1.Size = new System.Drawing.Size(1200, 601);
            gridControl1.TabIndex = 0;
            gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
            // 
            // gridView1
            // 
            gridView1.GridControl = gridControl1;
            gridView1.Name = "gridView1";
            gridView1.RowClick += gridView1_RowClick;
            gridView1.FocusedRowChanged += gridView1_FocusedRowChanged;
            gridView1.RowStyle += gridView1_RowStyle;
            gridView1.KeyDown += gridView1_KeyDown;
            gridView1.CustomUnboundColumnData += GridView1OnCustomUnboundColumnData;
            gridView1.FilterPopupExcelPrepareTemplate += GridView1OnFilterPopupExcelPrepareTemplate;
            // 
            // CustomUIGridControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gridControl1);
            Name = "CustomUIGridControl";
            Size = new System.Drawing.Size(1200, 601);
            ((System.ComponentModel.ISupportInitialize)gridControl1).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
