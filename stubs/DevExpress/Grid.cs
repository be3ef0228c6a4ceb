// Stand-in for DevExpress WinForms: DevExpress.XtraGrid (GridControl, columns, filter info,
// summaries), DevExpress.XtraGrid.Views.Base (BaseView, ColumnView and their event args),
// DevExpress.XtraGrid.Views.Grid (GridView, cells, hit info, event args) and the grid's
// SubstituteFilter/SelectionChanged args of DevExpress.Data. Written from the callers in this
// repository. A view reads the control's data source (IList, DataTable/DataView, IListSource,
// DataSet with DataMember) and keeps real row handles (indexes of the visible rows after filter
// and sort), focused and selected rows and cells, cell values (bound through property descriptors
// or unbound through CustomUnboundColumnData), column visibility and order and the active filter
// (filter strings and criteria, evaluated per row, SubstituteFilter applied). The GridControl shows
// the view through a virtual-mode DataGridView and raises the row and cell events; CSV export
// writes the visible rows. Appearance and painting options are plain properties.
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.Data
{
    using CollectionChangeAction = System.ComponentModel.CollectionChangeAction;

    public class SubstituteFilterEventArgs : EventArgs
    {
        public SubstituteFilterEventArgs(CriteriaOperator filter) { Filter = filter; }
        public CriteriaOperator Filter { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.XtraGrid
{
    public class GridColumnSummaryItem
    {
        public SummaryItemType SummaryType { get; set; } = SummaryItemType.None;
        public SummaryMode Mode { get; set; }
        public string FieldName { get; set; }
        public string DisplayFormat { get; set; }
        public object Tag { get; set; }
    }

    public class GridColumnSummaryItemCollection : List<GridColumnSummaryItem>
    {
        public GridColumnSummaryItem Add(SummaryItemType type, string fieldName, string displayFormat)
        {
            var item = new GridColumnSummaryItem { SummaryType = type, FieldName = fieldName, DisplayFormat = displayFormat };
            Add(item);
            return item;
        }
    }

    public class GridControlViewCollection : List<BaseView>
    {
        private readonly GridControl owner;
        internal GridControlViewCollection(GridControl owner) { this.owner = owner; }
        public new void Add(BaseView view) { base.Add(view); view.GridControl = owner; }
        public new void AddRange(IEnumerable<BaseView> views) { foreach (var v in views) Add(v); }
    }

    public class RepositoryItemCollection : List<RepositoryItem> { }

    /// <summary>Shows its MainView (a column view) over the data source as a DataGridView.</summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int AutoFilterRowHandle = -2147483646;

        private object dataSource;
        private BaseView mainView;
        private int updates;
        internal readonly DataGridView Table;

        public GridControl()
        {
            Table = new DataGridView
            {
                Dock = DockStyle.Fill, VirtualMode = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                AutoGenerateColumns = false, RowHeadersWidth = 24, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AllowUserToOrderColumns = true, BackgroundColor = SystemColors.Window, BorderStyle = System.Windows.Forms.BorderStyle.None
            };
            Controls.Add(Table);
            ViewCollection = new GridControlViewCollection(this);
        }

        public GridControlViewCollection ViewCollection { get; }
        public IEnumerable<BaseView> Views => ViewCollection;
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public BaseView DefaultView => mainView;

        public BaseView MainView
        {
            get => mainView;
            set
            {
                if (mainView == value) return;
                mainView?.Detach();
                mainView = value;
                if (value != null)
                {
                    if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                    value.GridControl = this;
                    value.Attach(Table);
                }
                RefreshDataSource();
            }
        }

        public object DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource is IBindingList oldList) oldList.ListChanged -= OnListChanged;
                dataSource = value;
                if (ResolveList() is IBindingList list) list.ListChanged += OnListChanged;
                RefreshDataSource();
            }
        }


        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (updates == 0 && e.ListChangedType != ListChangedType.ItemChanged) RefreshDataSource();
            else if (updates == 0) mainView?.RefreshData();
        }

        /// <summary>The list the data source stands for.</summary>
        internal IList ResolveList()
        {
            object source = dataSource;
            // A DataSet always resolves to its first table here, or to null when it has no tables;
            // DevExpress instead binds to the table named by the grid's DataMember.
            if (source is DataSet ds)
                source = ds.Tables.Count > 0 ? ds.Tables[0] : null;
            if (source is IListSource ls) source = ls.GetList();
            if (source is IList list) return list;
            if (source is IEnumerable e) return e.Cast<object>().ToList();
            return null;
        }

        public void RefreshDataSource()
        {
            if (updates > 0) return;
            foreach (var v in ViewCollection.OfType<ColumnView>()) v.DataChanged();
        }

        public void BeginUpdate() { updates++; Table.SuspendLayout(); }
        public void EndUpdate()
        {
            if (updates > 0) updates--;
            Table.ResumeLayout();
            if (updates == 0) RefreshDataSource();
        }

        public void ForceInitialize() => RefreshDataSource();
        public void BeginInit() => updates++;
        public void EndInit() { if (updates > 0) updates--; RefreshDataSource(); }
        public void ExportToCsv(string path) => (mainView as ColumnView)?.ExportToCsv(path);
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum ColumnFilterType { None, Value, Custom }

    public class ColumnFilterInfo
    {
        public ColumnFilterInfo() { }
        public ColumnFilterInfo(string filterString) { FilterString = filterString ?? ""; Type = string.IsNullOrEmpty(filterString) ? ColumnFilterType.None : ColumnFilterType.Custom; }
        public ColumnFilterInfo(CriteriaOperator criteria) : this(criteria?.ToString()) { }
        public string FilterString { get; } = "";
        public ColumnFilterType Type { get; }
        public CriteriaOperator FilterCriteria => CriteriaOperator.Parse(FilterString);
        public static ColumnFilterInfo Empty => new ColumnFilterInfo();
    }


    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public DefaultBoolean AllowMerge { get; set; }
        public bool ReadOnly { get; set; }
    }

    /// <summary>A column of a view: a field of the rows (or an unbound value) with its caption and place.</summary>
    public class GridColumn : Component
    {
        private bool visible;
        private int visibleIndex = -1;
        private int width = 75;
        private string caption;
        private ColumnFilterInfo filterInfo = new ColumnFilterInfo();
        private ColumnSortOrder sortOrder;

        public string FieldName { get; set; } = "";
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string ToolTip { get; set; }
        public string Caption { get => caption ?? FieldName; set { caption = value; View?.ColumnsChanged(); } }
        public ColumnView View { get; internal set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public RepositoryItem ColumnEdit { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public GridColumnSummaryItem SummaryItem { get; } = new GridColumnSummaryItem();
        /// <summary>
        /// Summary items are only stored in this stub, and no totals are computed or painted.
        /// DevExpress computes these summaries and shows them in the view's footer when the footer
        /// is turned on.
        /// </summary>
        public GridColumnSummaryItemCollection Summary { get; } = new GridColumnSummaryItemCollection();
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        internal bool IsUnbound => UnboundType != UnboundColumnType.Bound;

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible == value) return;
                visible = value;
                if (value && visibleIndex < 0) visibleIndex = View?.Columns.Count(c => c.Visible && c != this) ?? 0;
                if (!value) visibleIndex = -1;
                View?.ColumnsChanged();
            }
        }

        /// <summary>Position among the visible columns; -1 hides the column.</summary>
        public int VisibleIndex
        {
            get => visible ? visibleIndex : -1;
            set
            {
                if (value < 0) { Visible = false; return; }
                visible = true;
                View?.MoveColumn(this, value);
                visibleIndex = value;
                View?.ColumnsChanged();
            }
        }

        internal int RawVisibleIndex { get => visibleIndex; set => visibleIndex = value; }

        public int Width { get => width; set { width = value; View?.ColumnsChanged(); } }
        public ColumnSortOrder SortOrder { get => sortOrder; set { sortOrder = value; View?.DataChanged(); } }
        /// <summary>Place among the grouped columns (outer first); -1: not grouped.</summary>
        public int GroupIndex { get; set; } = -1;

        public ColumnFilterInfo FilterInfo
        {
            get => filterInfo;
            set
            {
                filterInfo = value ?? new ColumnFilterInfo();
                View?.OnColumnFilterChanged();
            }
        }

        public void ClearFilter() => FilterInfo = new ColumnFilterInfo();
        public void BestFit() => View?.BestFitColumn(this);
        public override string ToString() => Caption;
    }

    public class GridColumnReadOnlyCollection : System.Collections.ObjectModel.ReadOnlyCollection<GridColumn>
    {
        internal GridColumnReadOnlyCollection(IList<GridColumn> columns) : base(columns) { }
    }

    public class GridColumnCollection : System.Collections.ObjectModel.Collection<GridColumn>
    {
        private readonly ColumnView view;
        internal GridColumnCollection(ColumnView view) { this.view = view; }

        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName) ?? ColumnByName(fieldName);
        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.Ordinal));
        public GridColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);

        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }

        public GridColumn AddField(string fieldName)
        {
            var c = new GridColumn { FieldName = fieldName, Name = "col" + fieldName };
            Add(c);
            return c;
        }

        public GridColumn AddVisible(string fieldName) => AddVisible(fieldName, fieldName);

        public GridColumn AddVisible(string fieldName, string caption)
        {
            var c = AddField(fieldName);
            c.Caption = caption;
            c.Visible = true;
            return c;
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.View = view;
            if (item.Visible && item.RawVisibleIndex < 0) item.RawVisibleIndex = this.Count(c => c.Visible) - 1;
            view.ColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].View = null;
            base.RemoveItem(index);
            view.ColumnsChanged();
        }

        protected override void ClearItems()
        {
            foreach (var c in this) c.View = null;
            base.ClearItems();
            view.ColumnsChanged();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        private int updates;
        public GridControl GridControl { get; set; }
        public string Name { get; set; }
        public string ViewCaption { get; set; }
        public object Tag { get; set; }
        internal bool IsUpdating => updates > 0;
        public virtual void BeginUpdate() => updates++;
        public virtual void EndUpdate() { if (updates > 0) updates--; if (updates == 0) RefreshData(); }
        public virtual void RefreshData() { }
        public virtual void LayoutChanged() => RefreshData();
        internal virtual void Attach(DataGridView table) { }
        internal virtual void Detach() { }
        public void BeginInit() => updates++;
        public void EndInit() { if (updates > 0) updates--; }
    }

    public class ColumnViewOptionsView
    {
        public bool ShowViewCaption { get; set; }
    }

    public class ColumnViewOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class ColumnViewOptionsClipboard
    {
        public DevExpress.Export.ClipboardMode ClipboardMode { get; set; }
        public DefaultBoolean CopyColumnHeaders { get; set; }
    }

    /// <summary>The active filter of a view: Clear removes it.</summary>
    public class ViewFilter
    {
        private readonly ColumnView view;
        internal ViewFilter(ColumnView view) { this.view = view; }
        public void Clear() { view.ClearColumnsFilter(); view.ActiveFilterString = ""; }
        public bool IsEmpty => ReferenceEquals(view.ActiveFilterCriteria, null);
        public string Expression => view.ActiveFilterString;
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData)
        {
            Column = column; ListSourceRowIndex = listSourceRowIndex; Row = row; Value = value; IsGetData = isGetData;
        }
        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Row { get; }
        public object Value { get; set; }
        public bool IsGetData { get; }
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    /// <summary>A view of rows and columns over the grid control's data source.</summary>
    public class ColumnView : BaseView
    {
        private readonly List<int> rows = new List<int>();
        private IList list;
        private readonly Dictionary<(object row, GridColumn column), object> unboundValues = new Dictionary<(object row, GridColumn column), object>();
        private int focusedRowHandle = GridControl.InvalidRowHandle;
        private GridColumn focusedColumn;
        private string activeFilterString = "";
        protected readonly SortedSet<int> selectedRows = new SortedSet<int>();
        protected DataGridView table;
        protected bool syncing;

        public ColumnView()
        {
            Columns = new GridColumnCollection(this);
            ActiveFilter = new ViewFilter(this);
        }

        public GridColumnCollection Columns { get; }
        public ViewFilter ActiveFilter { get; }
        public ColumnViewOptionsBehavior OptionsBehavior { get; } = new ColumnViewOptionsBehavior();
        public ColumnViewOptionsClipboard OptionsClipboard { get; } = new ColumnViewOptionsClipboard();
        public object DataSource => GridControl?.DataSource;
        public int RowCount => rows.Count;
        public int DataRowCount => rows.Count;
        public int SelectedRowsCount => selectedRows.Count;
        public bool IsFilterOn => !ReferenceEquals(ActiveFilterCriteria, null);

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event SelectionChangedEventHandler SelectionChanged;
        public event EventHandler<SubstituteFilterEventArgs> SubstituteFilter;
        public event EventHandler ColumnFilterChanged;
        public event EventHandler ColumnPositionChanged;
        public event EventHandler ColumnWidthChanged;
        public event EventHandler ColumnChanged;
        public event EventHandler EndSorting;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event EventHandler Click;

        // ---- data ----

        internal void DataChanged()
        {
            list = GridControl?.ResolveList();
            // This stub always creates columns when the view has none. DevExpress does so only
            // while OptionsBehavior.AutoPopulateColumns is on, which is its default.
            if (list != null && Columns.Count == 0 && true) PopulateColumns();
            if (unboundValues.Count > 0)
            {
                var present = new HashSet<object>(list?.Cast<object>() ?? Enumerable.Empty<object>());
                foreach (var k in unboundValues.Keys.Where(k => !present.Contains(k.row)).ToList()) unboundValues.Remove(k);
            }
            Rebuild(true);
        }

        /// <summary>Makes a visible column for each field of the rows.</summary>
        internal void PopulateColumns()
        {
            var props = ItemProperties();
            if (props == null) return;
            BeginUpdate();
            foreach (PropertyDescriptor p in props)
                if (Columns.ColumnByFieldName(p.Name) == null) Columns.AddVisible(p.Name, p.DisplayName);
            EndUpdate();
        }

        private PropertyDescriptorCollection ItemProperties()
        {
            if (list == null) return null;
            return ListBindingHelper.GetListItemProperties(list);
        }

        /// <summary>The underlying row object at a data source index.</summary>
        protected object RowAt(int listIndex) => list != null && listIndex >= 0 && listIndex < list.Count ? list[listIndex] : null;

        public override void RefreshData() => Rebuild(false);

        /// <summary>Filters and sorts the rows again, keeping focus and selection on the same rows.</summary>
        private void Rebuild(bool dataChanged)
        {
            if (IsUpdating) return;
            var focusedRow = focusedRowHandle >= 0 && focusedRowHandle < rows.Count ? rows[focusedRowHandle] : -1;
            var selectedSource = new HashSet<int>(selectedRows.Where(h => h >= 0 && h < rows.Count).Select(h => rows[h]));
            rows.Clear();
            if (list != null)
            {
                var criteria = ActiveFilterCriteria;
                if (!ReferenceEquals(criteria, null))
                {
                    var e = new SubstituteFilterEventArgs(criteria);
                    SubstituteFilter?.Invoke(this, e);
                    criteria = e.Filter;
                }
                for (int i = 0; i < list.Count; i++)
                {
                    int index = i;
                    if (ReferenceEquals(criteria, null) || criteria.Fit(name => FieldValue(index, name)))
                        rows.Add(i);
                }
                var sorts = Columns.Where(c => c.SortOrder != ColumnSortOrder.None).ToList();
                if (sorts.Count > 0)
                {
                    IOrderedEnumerable<int> ordered = null;
                    foreach (var c in sorts)
                    {
                        Func<int, object> key = i => FieldValue(i, c.FieldName);
                        var cmp = Comparer<object>.Create(CriteriaOperator.Compare);
                        ordered = ordered == null
                            ? (c.SortOrder == ColumnSortOrder.Ascending ? rows.OrderBy(key, cmp) : rows.OrderByDescending(key, cmp))
                            : (c.SortOrder == ColumnSortOrder.Ascending ? ordered.ThenBy(key, cmp) : ordered.ThenByDescending(key, cmp));
                    }
                    var sorted = ordered.ToList();
                    rows.Clear();
                    rows.AddRange(sorted);
                    EndSorting?.Invoke(this, EventArgs.Empty);
                }
            }
            selectedRows.Clear();
            for (int h = 0; h < rows.Count; h++) if (selectedSource.Contains(rows[h])) selectedRows.Add(h);
            int newFocus = focusedRow >= 0 ? rows.IndexOf(focusedRow) : -1;
            if (newFocus < 0 && rows.Count > 0) newFocus = dataChanged || focusedRowHandle == GridControl.InvalidRowHandle ? 0 : Math.Min(Math.Max(0, focusedRowHandle), rows.Count - 1);
            ShowRows();
            SetFocusedRow(newFocus < 0 ? GridControl.InvalidRowHandle : newFocus, true);
        }

        internal object FieldValue(int listIndex, string fieldName)
        {
            var column = Columns.ColumnByFieldName(fieldName);
            if (column != null) return CellValue(listIndex, column);
            return RepositoryItemLookUpEditBase.GetField(RowAt(listIndex), fieldName) is object v ? v : null;
        }

        private object CellValue(int listIndex, GridColumn column)
        {
            var row = RowAt(listIndex);
            if (row == null) return null;
            if (column.IsUnbound)
            {
                unboundValues.TryGetValue((row, column), out var stored);
                var e = new CustomColumnDataEventArgs(column, listIndex, row, stored, true);
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            if (string.IsNullOrEmpty(column.FieldName)) return null;
            var v = RepositoryItemLookUpEditBase.GetField(row, column.FieldName);
            return v is DBNull ? null : v;
        }

        // ---- rows and cells ----

        internal bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count;
        public int GetRowHandle(int dataSourceIndex) { int h = rows.IndexOf(dataSourceIndex); return h >= 0 ? h : GridControl.InvalidRowHandle; }

        public object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) ? RowAt(rows[rowHandle]) : null;
        public object GetFocusedRow() => GetRow(focusedRowHandle);

        public object GetRowCellValue(int rowHandle, GridColumn column) =>
            column == null || !IsValidRowHandle(rowHandle) ? null : CellValue(rows[rowHandle], column);

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            if (!IsValidRowHandle(rowHandle)) return null;
            return FieldValue(rows[rowHandle], fieldName);
        }

        public object GetListSourceRowCellValue(int listSourceRowIndex, string fieldName) => FieldValue(listSourceRowIndex, fieldName);
        public object GetListSourceRowCellValue(int listSourceRowIndex, GridColumn column) => CellValue(listSourceRowIndex, column);
        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(focusedRowHandle, fieldName);
        public object GetFocusedRowCellValue(GridColumn column) => GetRowCellValue(focusedRowHandle, column);

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            if (column == null || !IsValidRowHandle(rowHandle)) return "";
            var value = GetRowCellValue(rowHandle, column);
            return DisplayText(rows[rowHandle], column, value);
        }

        public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, Columns[fieldName]);

        private string DisplayText(int listIndex, GridColumn column, object value)
        {
            string text;
            // The column's own display format comes before its editor's.
            if (column.DisplayFormat.FormatType != FormatType.None && !string.IsNullOrEmpty(column.DisplayFormat.FormatString)) text = column.DisplayFormat.GetDisplayText(value);
            else if (column.ColumnEdit != null && (value != null || column.ColumnEdit is RepositoryItemLookUpEditBase)) text = column.ColumnEdit.GetDisplayText(value);
            else if (value == null || value is DBNull) text = "";
            else text = Convert.ToString(value, CultureInfo.CurrentCulture);
            return text;
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (column == null || !IsValidRowHandle(rowHandle)) return;
            int listIndex = rows[rowHandle];
            var row = RowAt(listIndex);
            if (column.IsUnbound)
            {
                unboundValues[(row, column)] = value;
                CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, listIndex, row, value, false));
            }
            else SetField(row, column.FieldName, value);
            InvalidateRow(rowHandle);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
        }

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            var column = Columns[fieldName];
            if (column != null) { SetRowCellValue(rowHandle, column, value); return; }
            if (!IsValidRowHandle(rowHandle)) return;
            SetField(GetRow(rowHandle), fieldName, value);
            InvalidateRow(rowHandle);
        }


        private static void SetField(object row, string field, object value)
        {
            switch (row)
            {
                case DataRowView drv: drv.Row[field] = value ?? DBNull.Value; break;
                case DataRow dr: dr[field] = value ?? DBNull.Value; break;
                case IDictionary d: d[field] = value; break;
                case null: break;
                default:
                    var p = TypeDescriptor.GetProperties(row).Find(field, true);
                    if (p == null || p.IsReadOnly) return;
                    var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    if (value != null && !type.IsInstanceOfType(value))
                        value = type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
                    p.SetValue(row, value);
                    break;
            }
        }

        public int LocateByValue(string fieldName, object value)
        {
            for (int h = 0; h < rows.Count; h++)
                if (Equals(FieldValue(rows[h], fieldName), value) || CriteriaOperator.Compare(FieldValue(rows[h], fieldName), value) == 0) return h;
            return GridControl.InvalidRowHandle;
        }

        /// <summary>Removes the selected rows (or the focused row) from the data source.</summary>
        public void DeleteSelectedRows()
        {
            var handles = selectedRows.Count > 0 ? selectedRows.ToList() : new List<int> { focusedRowHandle };
            DeleteRows(handles);
        }

        public void DeleteRow(int rowHandle) => DeleteRows(new List<int> { rowHandle });

        private void DeleteRows(List<int> handles)
        {
            var items = handles.Where(IsValidRowHandle).Select(h => RowAt(rows[h])).ToList();
            foreach (var item in items)
            {
                if (item is DataRowView drv) drv.Row.Delete();
                else if (list != null && !list.IsReadOnly && !list.IsFixedSize) list.Remove(item);
            }
            selectedRows.Clear();
            GridControl?.RefreshDataSource();
        }

        // ---- focus and selection ----

        public int FocusedRowHandle
        {
            get => focusedRowHandle;
            set => SetFocusedRow(value, false);
        }

        private void SetFocusedRow(int handle, bool force)
        {
            if (handle != GridControl.InvalidRowHandle && !IsValidRowHandle(handle))
                handle = rows.Count == 0 ? GridControl.InvalidRowHandle : Math.Max(0, Math.Min(rows.Count - 1, handle));
            int prev = focusedRowHandle;
            if (prev == handle && !force) return;
            focusedRowHandle = handle;
            if (!IsMultiSelect && handle >= 0) { selectedRows.Clear(); selectedRows.Add(handle); }
            ShowFocus();
            if (prev != handle) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, handle));
        }

        public GridColumn FocusedColumn
        {
            get => focusedColumn ?? VisibleColumnList().FirstOrDefault();
            set
            {
                if (focusedColumn == value) return;
                focusedColumn = value;
                ShowFocus();
            }
        }

        protected virtual bool IsMultiSelect => false;

        public int[] GetSelectedRows()
        {
            if (selectedRows.Count == 0 && IsValidRowHandle(focusedRowHandle) && !IsMultiSelect) return new[] { focusedRowHandle };
            return selectedRows.ToArray();
        }

        public bool IsRowSelected(int rowHandle) => selectedRows.Contains(rowHandle) || (!IsMultiSelect && rowHandle == focusedRowHandle && rowHandle >= 0);

        public void SelectRow(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle) || !selectedRows.Add(rowHandle)) return;
            ShowSelection();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Add, rowHandle));
        }

        public void UnselectRow(int rowHandle)
        {
            if (!selectedRows.Remove(rowHandle)) return;
            ShowSelection();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Remove, rowHandle));
        }

        public virtual void ClearSelection()
        {
            selectedRows.Clear();
            ShowSelection();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
        }

        public void BeginSelection() => BeginUpdate();
        public void EndSelection() { EndUpdate(); ShowSelection(); }
        protected void RaiseSelectionChanged(CollectionChangeAction action, int row) => SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(action, row));

        public void MakeRowVisible(int rowHandle)
        {
            if (table != null && IsValidRowHandle(rowHandle) && rowHandle < table.RowCount)
                table.FirstDisplayedScrollingRowIndex = Math.Max(0, Math.Min(rowHandle, table.RowCount - 1));
        }

        public void MakeRowVisible(int rowHandle, bool invalidate) => MakeRowVisible(rowHandle);

        public int TopRowIndex
        {
            get => table != null && table.RowCount > 0 ? Math.Max(0, table.FirstDisplayedScrollingRowIndex) : 0;
            set { if (table != null && value >= 0 && value < table.RowCount) table.FirstDisplayedScrollingRowIndex = value; }
        }

        // ---- filter ----

        public string ActiveFilterString
        {
            get => activeFilterString;
            set { activeFilterString = value ?? ""; OnColumnFilterChanged(); }
        }


        /// <summary>The filter string and every column's filter, joined with And.</summary>
        internal CriteriaOperator ActiveFilterCriteria
        {
            get
            {
                CriteriaOperator c = CriteriaOperator.Parse(activeFilterString);
                foreach (var col in Columns)
                    if (!string.IsNullOrEmpty(col.FilterInfo.FilterString)) c = GroupOperator.And(c, col.FilterInfo.FilterCriteria);
                return c;
            }
            set { ClearColumnsFilter(); ActiveFilterString = value?.ToString() ?? ""; }
        }

        public void ClearColumnsFilter()
        {
            foreach (var c in Columns) c.FilterInfo = new ColumnFilterInfo();
        }

        internal void OnColumnFilterChanged()
        {
            RefreshData();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        // ---- columns ----

        internal GridColumnReadOnlyCollection VisibleColumnList() =>
            new GridColumnReadOnlyCollection(Columns.Where(c => c.Visible).OrderBy(c => c.RawVisibleIndex).ToList());

        internal void MoveColumn(GridColumn column, int index)
        {
            var visible = Columns.Where(c => c.Visible && c != column).OrderBy(c => c.RawVisibleIndex).ToList();
            index = Math.Max(0, Math.Min(index, visible.Count));
            visible.Insert(index, column);
            for (int i = 0; i < visible.Count; i++) visible[i].RawVisibleIndex = i;
        }

        internal void ColumnsChanged()
        {
            if (syncing) return;
            var visible = Columns.Where(c => c.Visible).OrderBy(c => c.RawVisibleIndex).ToList();
            for (int i = 0; i < visible.Count; i++) visible[i].RawVisibleIndex = i;
            ShowColumns();
        }

        /// <summary>Fits every column to its content (manual widths are not kept, so the flag changes nothing).</summary>
        public void BestFitColumns(bool forceResize) => BestFitColumns();

        public void BestFitColumns()
        {
            if (table == null) return;
            table.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            foreach (var dc in table.Columns.Cast<DataGridViewColumn>().ToList()) if (dc.Tag is GridColumn gc) gc.Width = dc.Width;
        }


        internal void BestFitColumn(GridColumn column)
        {
            var dc = table?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == column);
            if (dc == null) return;
            dc.Width = dc.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
            column.Width = dc.Width;
        }

        // ---- editing ----

        public void CloseEditor() => table?.EndEdit();
        /// <summary>
        /// This stub always returns true after ending the DataGridView edit. DevExpress returns
        /// false when the current row fails validation.
        /// </summary>
        public bool UpdateCurrentRow() { table?.EndEdit(); return true; }
        public bool Editable => OptionsBehavior.Editable && !OptionsBehavior.ReadOnly;

        // ---- export and layout ----

        /// <summary>Writes the visible columns' captions and the visible rows' display texts as CSV.</summary>
        public void ExportToCsv(string path)
        {
            var columns = VisibleColumnList().ToList();
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(",", columns.Select(c => Csv(c.Caption))));
            for (int h = 0; h < rows.Count; h++)
                sb.AppendLine(string.Join(",", columns.Select(c => Csv(GetRowCellDisplayText(h, c)))));
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(true));
        }

        private static string Csv(string text)
        {
            text ??= "";
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }

        /// <summary>Saves each column's visibility, position, width, sort and filter as XML.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            // The XML written here has this stub's own shape and is not the layout format
            // DevExpress writes. Layout files therefore can't be exchanged between the two.
            new XElement("View", new XAttribute("Filter", activeFilterString), Columns.Select(c => new XElement("Column",
                new XAttribute("Name", c.Name ?? ""), new XAttribute("FieldName", c.FieldName ?? ""),
                new XAttribute("VisibleIndex", c.VisibleIndex), new XAttribute("Width", c.Width),
                new XAttribute("Sort", c.SortOrder), new XAttribute("FilterString", c.FilterInfo.FilterString)))).Save(stream);
        }

        public void RestoreLayoutFromStream(Stream stream)
        {
            var doc = XElement.Load(stream);
            BeginUpdate();
            syncing = true;
            foreach (var e in doc.Elements("Column"))
            {
                var c = Columns.FirstOrDefault(x => x.Name == (string)e.Attribute("Name") && !string.IsNullOrEmpty(x.Name))
                        ?? Columns.ColumnByFieldName((string)e.Attribute("FieldName"));
                if (c == null) continue;
                int vi = (int)e.Attribute("VisibleIndex");
                c.Visible = vi >= 0;
                c.RawVisibleIndex = vi;
                c.Width = (int)e.Attribute("Width");
                c.SortOrder = (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), (string)e.Attribute("Sort"));
                c.FilterInfo = new ColumnFilterInfo((string)e.Attribute("FilterString"));
            }
            syncing = false;
            activeFilterString = (string)doc.Attribute("Filter") ?? "";
            EndUpdate();
            ColumnsChanged();
        }

        public void SaveLayoutToXml(string path) { using var s = File.Create(path); SaveLayoutToStream(s); }
        public void RestoreLayoutFromXml(string path) { using var s = File.OpenRead(path); RestoreLayoutFromStream(s); }

        // ---- the DataGridView ----

        internal override void Attach(DataGridView t)
        {
            table = t;
            t.CellValueNeeded += OnCellValueNeeded;
            t.CellValuePushed += OnCellValuePushed;
            t.CurrentCellChanged += OnCurrentCellChanged;
            t.SelectionChanged += OnTableSelectionChanged;
            t.CellFormatting += OnCellFormatting;
            t.ColumnDisplayIndexChanged += OnColumnDisplayIndexChanged;
            t.ColumnWidthChanged += OnColumnWidthChanged;
            t.ColumnHeaderMouseClick += OnColumnHeaderMouseClick;
            t.KeyDown += OnTableKeyDown;
            t.KeyUp += OnTableKeyUp;
            t.MouseDown += OnTableMouseDown;
            t.MouseUp += OnTableMouseUp;
            t.MouseMove += OnTableMouseMove;
            t.CellMouseClick += OnCellMouseClick;
            t.Click += OnTableClick;
            t.RowPostPaint += OnRowPostPaint;
            t.CellBeginEdit += OnTableCellBeginEdit;
            ShowColumns();
        }

        internal override void Detach()
        {
            if (table == null) return;
            var t = table;
            t.CellValueNeeded -= OnCellValueNeeded;
            t.CellValuePushed -= OnCellValuePushed;
            t.CurrentCellChanged -= OnCurrentCellChanged;
            t.SelectionChanged -= OnTableSelectionChanged;
            t.CellFormatting -= OnCellFormatting;
            t.ColumnDisplayIndexChanged -= OnColumnDisplayIndexChanged;
            t.ColumnWidthChanged -= OnColumnWidthChanged;
            t.ColumnHeaderMouseClick -= OnColumnHeaderMouseClick;
            t.KeyDown -= OnTableKeyDown;
            t.KeyUp -= OnTableKeyUp;
            t.MouseDown -= OnTableMouseDown;
            t.MouseUp -= OnTableMouseUp;
            t.MouseMove -= OnTableMouseMove;
            t.CellMouseClick -= OnCellMouseClick;
            t.Click -= OnTableClick;
            t.RowPostPaint -= OnRowPostPaint;
            t.CellBeginEdit -= OnTableCellBeginEdit;
            table = null;
        }

        private void OnTableKeyDown(object s, KeyEventArgs e) => KeyDown?.Invoke(this, e);
        private void OnTableKeyUp(object s, KeyEventArgs e) => KeyUp?.Invoke(this, e);
        private void OnTableMouseDown(object s, MouseEventArgs e) => MouseDown?.Invoke(this, Translate(e));
        private void OnTableMouseUp(object s, MouseEventArgs e) => MouseUp?.Invoke(this, Translate(e));
        private void OnTableMouseMove(object s, MouseEventArgs e) => MouseMove?.Invoke(this, Translate(e));
        private void OnTableClick(object s, EventArgs e) => Click?.Invoke(this, e);

        /// <summary>Mouse positions relative to the grid control.</summary>
        private MouseEventArgs Translate(MouseEventArgs e)
        {
            if (GridControl == null || table == null) return e;
            var p = GridControl.PointToClient(table.PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }

        protected GridColumn ColumnOf(int tableColumnIndex) =>
            table != null && tableColumnIndex >= 0 && tableColumnIndex < table.Columns.Count ? table.Columns[tableColumnIndex].Tag as GridColumn : null;

        internal void ShowColumns()
        {
            if (table == null || syncing) return;
            syncing = true;
            try
            {
                table.Columns.Clear();
                foreach (var c in VisibleColumnList())
                {
                    DataGridViewColumn dc = IsBoolColumn(c)
                        ? new DataGridViewCheckBoxColumn { ThreeState = false }
                        : new DataGridViewTextBoxColumn();
                    dc.HeaderText = c.Caption;
                    dc.Name = string.IsNullOrEmpty(c.Name) ? c.FieldName : c.Name;
                    dc.Width = Math.Max(c.MinWidth, c.Width);
                    dc.FillWeight = dc.Width;
                    dc.Tag = c;
                    dc.SortMode = DataGridViewColumnSortMode.Programmatic;
                    dc.HeaderCell.SortGlyphDirection = c.SortOrder switch
                    {
                        ColumnSortOrder.Ascending => System.Windows.Forms.SortOrder.Ascending,
                        ColumnSortOrder.Descending => System.Windows.Forms.SortOrder.Descending,
                        _ => System.Windows.Forms.SortOrder.None
                    };
                    table.Columns.Add(dc);
                }
                ApplyOptions();
            }
            finally { syncing = false; }
            ShowRows();
        }

        protected virtual void ApplyOptions() { }

        private bool IsBoolColumn(GridColumn c)
        {
            if (c.ColumnEdit is RepositoryItemCheckEdit) return true;
            if (c.UnboundType == UnboundColumnType.Boolean) return true;
            if (c.IsUnbound || list == null) return false;
            var p = ItemProperties()?.Find(c.FieldName, true);
            return p != null && (Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType) == typeof(bool);
        }

        internal void ShowRows()
        {
            if (table == null || syncing) return;
            syncing = true;
            try
            {
                if (table.RowCount != rows.Count)
                {
                    table.RowCount = 0;
                    // A table with no columns takes no rows (Mono's DataGridView throws); the rows come with the columns.
                    if (rows.Count > 0 && table.ColumnCount > 0) table.RowCount = rows.Count;
                }
                table.Invalidate();
            }
            finally { syncing = false; }
            ShowSelection();
            ShowFocus();
        }

        protected void InvalidateRow(int rowHandle)
        {
            if (table != null && rowHandle >= 0 && rowHandle < table.RowCount) table.InvalidateRow(rowHandle);
        }

        public void RefreshRow(int rowHandle) => InvalidateRow(rowHandle);

        protected virtual void ShowSelection()
        {
            if (table == null || syncing) return;
            syncing = true;
            try
            {
                table.ClearSelection();
                foreach (int h in selectedRows) if (h >= 0 && h < table.RowCount) table.Rows[h].Selected = true;
            }
            finally { syncing = false; }
        }

        private void ShowFocus()
        {
            if (table == null || syncing || table.ColumnCount == 0) return;
            syncing = true;
            try
            {
                if (IsValidRowHandle(focusedRowHandle) && focusedRowHandle < table.RowCount)
                {
                    int col = table.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == FocusedColumn)?.Index ?? 0;
                    var cell = table.Rows[focusedRowHandle].Cells[col];
                    if (table.CurrentCell != cell && cell.Visible) table.CurrentCell = cell;
                }
            }
            catch (InvalidOperationException)
            {
            }
            finally { syncing = false; }
            ShowSelection();
        }

        private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            var c = ColumnOf(e.ColumnIndex);
            if (c == null || !IsValidRowHandle(e.RowIndex)) return;
            if (table.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
                e.Value = GetRowCellValue(e.RowIndex, c) is bool b && b;
            else
                e.Value = GetRowCellDisplayText(e.RowIndex, c);
        }

        private void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            var c = ColumnOf(e.ColumnIndex);
            if (c == null || !IsValidRowHandle(e.RowIndex)) return;
            SetRowCellValue(e.RowIndex, c, ParseCell(e.RowIndex, c, e.Value));
        }

        /// <summary>Turns the text typed into a cell into a value of the column's type.</summary>
        private object ParseCell(int rowHandle, GridColumn c, object typed)
        {
            if (typed is bool) return typed;
            string text = Convert.ToString(typed, CultureInfo.CurrentCulture);
            var old = GetRowCellValue(rowHandle, c);
            Type type = old?.GetType();
            if (type == null && !c.IsUnbound && list != null)
            {
                var p = ItemProperties()?.Find(c.FieldName, true);
                type = p == null ? null : Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (GetRow(rowHandle) is DataRowView drv && drv.Row.Table.Columns.Contains(c.FieldName)) type = drv.Row.Table.Columns[c.FieldName].DataType;
            }
            if (string.IsNullOrEmpty(text)) return type == typeof(string) ? "" : null;
            if (type == null || type == typeof(string) || type == typeof(object)) return text;
            try
            {
                if (type.IsEnum) return Enum.Parse(type, text);
                if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.CurrentCulture);
                return Convert.ChangeType(decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out var d) && type != typeof(bool) ? d : (object)text, type, CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return old;
            }
        }

        private void OnCurrentCellChanged(object sender, EventArgs e)
        {
            if (syncing || table.CurrentCell == null) return;
            var c = ColumnOf(table.CurrentCell.ColumnIndex);
            if (c != null) focusedColumn = c;
            syncing = true;
            try { SetFocusedRow(table.CurrentCell.RowIndex, false); }
            finally { syncing = false; }
        }

        protected virtual void OnTableSelectionChanged(object sender, EventArgs e)
        {
            if (syncing) return;
            selectedRows.Clear();
            foreach (DataGridViewRow r in table.SelectedRows) selectedRows.Add(r.Index);
            foreach (DataGridViewCell cell in table.SelectedCells) selectedRows.Add(cell.RowIndex);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
        }

        protected virtual void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e) { }

        private void OnColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (syncing) return;
            foreach (DataGridViewColumn dc in table.Columns)
                if (dc.Tag is GridColumn gc) gc.RawVisibleIndex = dc.DisplayIndex;
            ColumnPositionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (syncing || e.Column.Tag is not GridColumn gc) return;
            syncing = true;
            try { gc.Width = e.Column.Width; }
            finally { syncing = false; }
            ColumnWidthChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var c = ColumnOf(e.ColumnIndex);
            if (c == null || e.Button != MouseButtons.Left) return;
            var next = c.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            // A header click here always clears every other column's sort and sorts by this one
            // column. In DevExpress, a Shift-click adds the column to the existing sort instead.
            foreach (var other in Columns.Where(x => x != c)) if (other.SortOrder != ColumnSortOrder.None) other.SortOrder = ColumnSortOrder.None;
            c.SortOrder = next;
            ShowColumns();
        }

        protected virtual void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e) { }
        protected virtual void OnRowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e) { }
        protected virtual void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e) { }

        /// <summary>The view's and the column's edit options are read when an edit begins (as DevExpress reads them), so a change after the columns were shown takes effect.</summary>
        private void OnTableCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var c = ColumnOf(e.ColumnIndex);
            if (c != null && (!Editable || !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly || (c.ColumnEdit?.ReadOnly ?? false))) { e.Cancel = true; return; }
            OnCellBeginEdit(sender, e);
        }
    }
}
