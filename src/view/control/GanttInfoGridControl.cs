/*
 * Shows one read-only DevExpress grid filled from rows of object arrays, with its columns
 * described by a GridSettings. Initialize builds the DataTable columns, loads the rows, binds the
 * table, then configures the view and each grid column. The order matters: columns must exist
 * before rows are added, and the table must be bound before InitGridColumn looks grid columns up
 * by code. Row click and row style events of the view are relayed through this control's own
 * events, with the GridView as sender. SetFilter replaces the view's active filter with an AND of
 * the given expressions.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using System.Data;

namespace SyncPlanLite.view.control
{
    public partial class GanttInfoGridControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The order of these entries fixes the DataTable column order, so each object[] row must
        /// list its values in the same positions.
        /// </summary>
        private List<ColumnInfo> ColumnInfos { get; set; } = new List<ColumnInfo>();

        private ControlTextExtender _textExtender;
        private DataTable _dataTable = new DataTable();
        private List<object[]> _gridData = new List<object[]>();
        private bool _isInitColumn;
        /// <summary>
        /// Settings Id returned by GetGridId; the host panel uses it to look up the filter and
        /// highlight rules in which this grid is the criterion.
        /// </summary>
        private string _gridId = string.Empty;
        public event EventHandler RowClick = null;
        public event EventHandler RowStyle = null;
        public GanttInfoGridControl()
        {
            InitializeComponent();
        }

        public virtual void Initialize(SmartGanttForm smartGanttForm, List<object[]> objectsList,GridSettings settings)
        {
            _textExtender = smartGanttForm.TextExtender;
            ColumnInfos = settings.Columns;
            _gridData = objectsList;
            InitializeColumns();
            InitializeDataTable();
            InitGridControl();
            InitGridColumn();
            ((DevExpress.XtraGrid.Views.Base.BaseView)gridView1).ViewCaption = settings.Name;
            ((DevExpress.XtraGrid.Views.Base.ColumnViewOptionsView)gridView1.OptionsView).ShowViewCaption = true;
            // Runs after binding, so the column widths fit the loaded rows.
            gridView1.BestFitColumns();
            _gridId = settings.Id;
        }

        public string GetGridId()
        {
            return _gridId ?? string.Empty;
        }

        private void InitializeDataTable()
        {
            this._dataTable.Rows.Clear();
            this._dataTable.Clear();
            // BeginLoadData suspends constraint checks while rows load, and EndLoadData re-enables
            // them; a duplicate Id therefore surfaces as a ConstraintException at EndLoadData.
            _dataTable.BeginLoadData();

            foreach (object[] data in this._gridData)
            {
                // Values are mapped to columns by position; a row with more values than there are
                // columns makes Rows.Add throw.
                this._dataTable.Rows.Add(data);
            }

            _dataTable.EndLoadData();

            // Binding makes the grid generate one column per DataTable column, and InitGridColumn
            // depends on these columns.
            this.gridControl1.DataSource = this._dataTable;
        }

        private void InitializeColumns()
        {
            this._dataTable.Columns.Clear();
            foreach (ColumnInfo info in this.ColumnInfos)
            {
                // The caption is null when no text extender is set.
                string caption = this._textExtender?.GetString(info.GetName());
                // A column coded "Id" becomes a non-null decimal primary key, so every row needs a
                // unique Id convertible to decimal; for example, two rows with Id 5 fail.
                if (info.Code == "Id")
                {
                    DataColumn dataColumn = new DataColumn(info.Code, typeof(decimal)) { Caption = caption, AllowDBNull = false };
                    this._dataTable.Columns.Add(dataColumn);
                    this._dataTable.PrimaryKey = new DataColumn[] { dataColumn };
                }
                else
                {
                    var column = new DataColumn(info.Code, info.GetColumnType()) { Caption = caption };
                    this._dataTable.Columns.Add(column);
                }
            }
        }

        private void InitGridControl()
        {
            gridView1.OptionsView.ShowGroupPanel = false;
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsView.ColumnAutoWidth = true;
            gridView1.OptionsView.ShowFooter = true;
            gridView1.OptionsSelection.MultiSelect = true;
        }

        private void InitGridColumn()
        {
            _isInitColumn = true;
            foreach (ColumnInfo info in this.ColumnInfos)
            {
                // Uses the column generated from the bound DataTable; a code with no matching
                // generated column yields null here.
                GridColumn column = this.gridView1.Columns[info.Code];
                column.FieldName = info.Code;
                // Falls back to the raw name when no text extender is set.
                column.Caption = this._textExtender?.GetString(info.GetName()) ?? info.GetName();
                column.Visible = info.Visible;
                column.OptionsColumn.AllowEdit = false;
                column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                column.DisplayFormat.FormatString = info.Format;
                if (info.IsNumericType() && string.IsNullOrEmpty(info.Format))
                {
                    // Numeric columns without a format get "N0": 1234.5 shows as "1,235", with the
                    // separator taken from the current culture.
                    column.DisplayFormat.FormatString = "N0";
                }

                if (info.Summary != null)
                {
                    // The summary appears in the footer, which InitGridControl turns on.
                    column.SummaryItem.SummaryType = info.Summary.GetSummaryType();
                    column.SummaryItem.Mode = info.Summary.GetSummaryMode();
                }
            }
            _isInitColumn = false;
        }

        private void gridView1_RowClick(object sender, RowClickEventArgs e)
        {
            this.RowClick?.Invoke(sender, e);
        }

        private void gridView1_RowStyle(object sender, RowStyleEventArgs e)
        {
            this.RowStyle?.Invoke(sender, e);
        }

        public void SetFilter(List<FilterParameter> filters)
        {
            // Only FilterExpression is used. Two expressions "[A] = '1'" and "[B] = '2'" become
            // "[A] = '1' AND [B] = '2'". An empty list gives an empty string, which leaves the
            // grid unfiltered.
            this.gridView1.ActiveFilter.Clear();
            var filter = "";
            var first = true;
            foreach (var item in filters)
            {
                if (!first)
                {
                    filter += " AND ";
                }
                filter += item.FilterExpression;
                first = false;
            }
            this.gridView1.ActiveFilterString = filter;
        }

        public GridView GetGridView()
        {
            return this.gridView1;
        }

        public class FilterParameter
        {
            public FilterParameter(string columnName, string filterExpression, string value)
            {
                this.ColumnName = columnName;
                this.FilterExpression = filterExpression;
                this.Value = value;
            }

            public string ColumnName { get; set; }
            public string FilterExpression { get; set; }
            public string Value { get; set; }
        }
    }
}
