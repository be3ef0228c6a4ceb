/*
 * A reusable grid control that lists activities in a DevExpress GridView bound to an internal
 * DataTable. Initialize is the required entry point. It reads captions and menus from the supplied
 * configuration, builds the DataTable columns from the ActivityDataGridColumn array, and adds
 * filter controls to the toolbar. It then binds the grid and styles each generated column, and the
 * ordering of these steps matters. Toolbar filters, row clicks, cell edits and right-click menus
 * are routed either to the owning SmartGanttForm's ActivityGridModule or to public events. Applied
 * column filters are remembered so they can be replayed after the data or schema is rebuilt.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout;
using NLog;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.util.file;
using SyncPlanLite.view.control.bar;
using SyncPlanLite.viewmodel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace SyncPlanLite.view.control
{
    /// <summary>
    /// 작업 리스트 그리드
    /// </summary>
    public partial class ActivityDataGrid : XtraUserControl
    {
        protected static readonly Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Both fields are set by Initialize. Every use of the text extender goes through ?., so a
        /// null extender leaves captions and labels empty instead of throwing.
        /// </summary>
        private ControlTextExtender _textExtender;
        private SmartGanttForm _smartGanttForm;
        /// <summary>
        /// Set to true by InitializeFilters when any configured filter starts checked. Initialize
        /// then runs SetGridFilter once so that initial state takes effect.
        /// </summary>
        private bool _isCheckBoxFilterChecked = false;
        /// <summary>
        /// True only while InitGridColumn is applying widths and saved positions.
        /// UpdateActivityGridColumnIndexes returns early while it is set.
        /// </summary>
        private bool _isInitColumn = false;

        /// <summary>
        /// Field names used to look up grid and DataTable columns. The TextBox, ComboBox and
        /// CheckBox constants are compared with the filter Type string, and H is compared with the
        /// SchMode cell value.
        /// </summary>
        private const string Id = "Id";
        private const string ResourceName = "ResourceName";

        private const string ResourceCode = "ResourceCode";

        private const string DemandCode = "DemandCode";

        private const string Quantity = "Quantity";

        private const string PrepareManCnt = "PrepareManCnt";

        private const string ProcessManCnt = "ProcessManCnt";

        private const string TeardownManCnt = "TeardownManCnt";

        private const string SchMode = "SchMode";

        private const string H = "H";

        private const string TextBox = "TextBox";

        private const string ComboBox = "ComboBox";

        private const string CheckBox = "CheckBox";

        private BarToggleSwitchItem _invOrientationItem;

        private BarToggleSwitchItem _invShowDetailItem;

        /// <summary>
        /// The setter only replaces the field. The grid is bound to whatever table the field holds
        /// when InitGridControl runs, so a later assignment does not rebind the grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataTable DataSource
        {
            get => dataTable;
            set => dataTable = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PressCtrlKey
        {
            get => pressCtrlBarCheckItem.Checked;
            set => pressCtrlBarCheckItem.Checked = value;
        }

        [Description("bar 표시 여부를 설정합니다.")]
        public bool BarVisible
        {
            get => bar.Visible;
            set => bar.Visible = value;
        }
        
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridColumnCollection Columns => gridView!.Columns;
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedSubMenuName { get; set; } = string.Empty;
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private ActivityDataGridColumn[] GridColumns { get; set; } = [];
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private List<ToolStripItem> AdditionalToolStrip { get; set; } = [];

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ContextMenuStripVisible { get; set; } = true;
        
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ShowAutoFilterRow { get; set; } = true;
        
        private string _rowCountText = string.Empty;
        private string _totalQuantityText = string.Empty;
        /// <summary>
        /// Cell value captured when an editor opens. GridViewOnCellValueChanged compares against it
        /// to skip unchanged edits.
        /// </summary>
        private object _gridOldValue = string.Empty;
        public object GridOldValue => _gridOldValue;

        private UserConfiguration _userConfig = new();

        /// <summary>
        /// Reused on each column move. The same instance is handed to the user configuration, so
        /// that configuration holds a live reference to it.
        /// </summary>
        private Dictionary<string, int> _columnVisibleIndexes = new Dictionary<string, int>();

        // 현재 적용된 컬럼 필터 - 데이터 새로고침 시 복원용
        private readonly Dictionary<string, ColumnFilterInfo> _appliedColumnFilters = new();

        public ActivityDataGrid()
        {
            // Designer setup must run first so that the grid and bar exist before the wildcard
            // filter helper is attached to this control.
            InitializeComponent();
            GridWildcardFilter.AttachAll(this);
        }

        /// <summary>
        /// Call once after construction. The steps run in a fixed order. DataTable columns are
        /// created first, then filters, then the grid is bound, then the generated grid columns are
        /// styled, and summaries are added last. Styling and summaries look columns up by field
        /// name, so they only work once binding has produced a grid column for each DataTable
        /// column.
        /// </summary>
        public virtual void Initialize(SmartGanttForm smartGanttForm, SystemConfiguration systemConfig, ActivityDataGridColumn[] columns, ControlTextExtender textExtender, List<ToolStripItem> items)
        {
            _smartGanttForm = smartGanttForm;
            _textExtender = textExtender;
            _rowCountText = textExtender?.GetString("RowCount") ?? string.Empty;
            _totalQuantityText = textExtender?.GetString("TotalQuantity") ?? string.Empty;
            _userConfig = smartGanttForm.UserConfig;

            // Batch-select submenus come from the node context menu entry named
            // ActivityBatchSelectMenu. When that entry or its SubMenus list is missing, no submenu
            // items are added.
            if(ContextMenuStripVisible)
            {
                var nodeContextMenu = systemConfig.GanttContextMenu.NodeContextMenu.Menus;
                var batchSelectMenu = nodeContextMenu?.FirstOrDefault(m => m.MenuName == "ActivityBatchSelectMenu");
                if (batchSelectMenu?.SubMenus is not null)
                {
                    AddActivityBatchSelectSubMenus(batchSelectMenu.SubMenus.Select(m => m.MenuName).ToArray());
                    textExtender?.UpdateControl(activityBatchSelectMenu, "ActivityBatchSelectMenu");
                }
            }

            pressCtrlBarCheckItem.Caption = _textExtender?.GetString("PressCtrlKeyCheckBox");
            var superTooltip = new SuperToolTip();
            superTooltip.Items.Add(_textExtender?.GetString("PressCtrlKeyCheckBoxToolTip"));
            pressCtrlBarCheckItem.SuperTip = superTooltip;

            _textExtender?.UpdateControl(activityBatchSelectMenu, "ActivityBatchSelectMenu");
            _textExtender?.UpdateControl(activityUnassignedMenu, "ActivityUnassignedMenu");
            _textExtender?.UpdateControl(activityDeleteMenu, "ActivityDeleteMenu");
            _textExtender?.UpdateControl(activityQtyMoveMenu, "ActivityQuantityMoveMenu");
            
            GridColumns = columns;
            AdditionalToolStrip = items;
            // Clearing first means a repeated call rebuilds the schema instead of appending
            // duplicate column names, which DataTable would reject.
            DataSource.Columns.Clear();
            InitializeColumns();
            // Filter controls are only built when the toolbar is visible. With the bar hidden, no
            // filter controls exist for SetGridFilter to read.
            if(BarVisible) InitializeFilters();
            InitGridControl();
            InitGridColumn();
            InitializeSummary();

            if (_isCheckBoxFilterChecked)
            {
                SetGridFilter();
            }
        }

        /// <summary>
        /// For each name, creates a button whose Name gets a BatchSelectSubMenu suffix; for
        /// example, "X" becomes "XBatchSelectSubMenu". The button is registered with the bar
        /// manager so it can be shown, and linked into the drop-down popup. Each one shares
        /// ActivityBatchSelectMenu_Click, which tells them apart by that Name.
        /// </summary>
        private void AddActivityBatchSelectSubMenus(string[] subMenus)
        {
            foreach (string subMenu in subMenus)
            {
                var subMenuName = subMenu + "BatchSelectSubMenu";
                var subMenuItem = new BarButtonItem()
                {
                    Caption = subMenu,
                    Name = subMenuName
                };
                subMenuItem.ItemClick += ActivityBatchSelectMenu_Click;
                _textExtender?.UpdateControl(subMenuItem, subMenu);
                barManger.Items.Add(subMenuItem);
                popupMenu.ItemLinks.Add(subMenuItem);
            }

            activityBatchSelectMenu.DropDownControl = popupMenu;
        }

        /// <summary>
        /// Creates one DataTable column per configured column, captioned through the text extender.
        /// The Id column is always typed decimal, disallows nulls and becomes the primary key.
        /// Adding two rows with the same Id therefore raises a constraint error, and
        /// SetRowSelectedById must search by a decimal value.
        /// </summary>
        protected virtual void InitializeColumns()
        {
            foreach (var info in GridColumns)
            {
                var caption = _textExtender?.GetString(info.GetName());
                if(info.Code == Id)
                {
                    var column = new System.Data.DataColumn(info.Code, typeof(decimal))
                    {
                        Caption = caption,
                        AllowDBNull = false,
                    };
                    DataSource.Columns.Add(column);
                    DataSource.PrimaryKey = [column];
                }
                else
                {
                    var column = new System.Data.DataColumn(info.Code, info.GetColumnType())
                    {
                        Caption = caption,
                    };
                    DataSource.Columns.Add(column);
                }
            }
        }

        /// <summary>
        /// Adds one labelled toolbar control per column that has a Filter, chosen by the Filter
        /// Type string. Any Type other than the three known values is skipped silently. The label
        /// uses the filter's own Text key when present and the column name key otherwise, and falls
        /// back to an empty string.
        /// </summary>
        private void InitializeFilters()
        {
            foreach (var column in GridColumns.Where(c => c.Filter != null).ToList())
            {
                var filter = column.Filter;
                if (filter is null) continue;
                if (filter.Checked) _isCheckBoxFilterChecked = true;
                
                var label = filter.Text != null ? _textExtender?.GetString(filter.Text) : _textExtender?.GetString(column.GetName());
                label ??= string.Empty;
                switch (filter.Type)
                {
                    // TextBox
                    case TextBox:
                        {
                            // Text filters apply only when Enter is pressed, whereas combo and
                            // checkbox filters apply as soon as their value changes.
                            var control = new TextBoxWithLabelBarButtonGroup(label, column.Code);
                            control.KeyDown += GridFilter_KeyDown;
                            bar.AddItem(control);
                        }
                        break;
                    // ComboBox
                    case ComboBox:
                        {
                            var control = new ComboBoxWithLabelBarButtonGroup(label, column.Code, filter.Items ?? new Dictionary<string, string>());
                            control.EditValueChanged += ComboBox_SelectedIndexChanged;
                            bar.AddItem(control);
                        }
                        break;
                    // CheckBox
                    case CheckBox:
                        {
                            var control = new CheckBoxBarButtonGroup(label, column.Code, filter.Operator, (filter.ComparisonValue ?? string.Empty), filter.Checked);
                            control.CheckedChanged += GridFilter_CheckedChanged;
                            bar.AddItem(control);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The view starts read-only. SetColumnEditable is what later turns editing on. The footer
        /// must be shown for the summaries added by InitializeSummary to appear.
        /// </summary>
        private void InitGridControl()
        {
            gridControl.DataSource = dataTable;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsView.ColumnAutoWidth = false;
            gridView.OptionsView.ShowFooter = true;
            gridView.OptionsView.ShowAutoFilterRow = ShowAutoFilterRow;
            GridCellSelection.Attach(gridView);
        }

        /// <summary>
        /// Looks up each grid column by its code. This relies on InitGridControl having bound the
        /// table so that the column exists. It then applies the configured width and visibility,
        /// and restores any saved position from the user configuration. Saved positions are applied
        /// in configuration order, so a later assignment can shift a column placed earlier.
        /// </summary>
        private void InitGridColumn()
        {
            // Setting Visible or VisibleIndex can raise ColumnPositionChanged. The flag keeps that
            // handler from overwriting the saved order while it is still being restored.
            _isInitColumn = true;
            
            foreach (var info in GridColumns)
            {
                var column = gridView.Columns[info.Code];
                column.Width = info.Width;
                column.Visible = info.Visible;
                column.OptionsColumn.AllowEdit = false;
                column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                SetColumnEdit(info);

                if (_userConfig.GridColumn.ActivityGridColumnVisibleIndexes.TryGetValue(info.Code, out var visibleIndex))
                {
                    column.VisibleIndex = visibleIndex;
                }
            }

            _isInitColumn = false;
        }
        
        /// <summary>
        /// The ResourceName check comes first and takes precedence over type. Int32, Double and
        /// Decimal columns get a spin editor, DateTime columns get a date editor, and all other
        /// types keep the default editor. Numeric and date columns also take their display format
        /// from the column's Format.
        /// </summary>
        private void SetColumnEdit(ActivityDataGridColumn info)
        {
            if(info.Code == ResourceName) SetResourceNameColumnEdit();
            else if(info.GetColumnTypeCode() is TypeCode.Int32 or TypeCode.Double or TypeCode.Decimal) SetNumericColumnEdit(info);
            else if(info.GetColumnTypeCode() is TypeCode.DateTime) SetDateTimeColumnEdit(info);
        }
        
        private void SetDateTimeColumnEdit(ActivityDataGridColumn info)
        {
            var repositoryItemDateEdit = new RepositoryItemDateEdit();
            gridView.Columns[info.Code].ColumnEdit = repositoryItemDateEdit;
            gridView.Columns[info.Code].DisplayFormat.FormatType = FormatType.DateTime;
            gridView.Columns[info.Code].DisplayFormat.FormatString = info.Format;
        }
        
        private void SetNumericColumnEdit(ActivityDataGridColumn info)
        {
            var repositoryItemSpinEdit = new RepositoryItemSpinEdit();
            gridView.Columns[info.Code].ColumnEdit = repositoryItemSpinEdit;
            gridView.Columns[info.Code].DisplayFormat.FormatType = FormatType.Numeric;
            gridView.Columns[info.Code].DisplayFormat.FormatString = info.Format;
        }
        
        private void SetResourceNameColumnEdit()
        {
            var column = gridView.Columns[ResourceName];
            var resourceNameColumn = new RepositoryItemComboBox();
            column.ColumnEdit = resourceNameColumn;
        }
        
        private void InitializeSummary()
        {
            AddRowCount(DemandCode);
            AddSum(Quantity);
        }

        /// <summary>
        /// 정의된 숫자 데이터 유형의 세부 요약을 추가합니다.
        /// </summary>
        /// <param name="fieldName">요약에 표시할 columnName</param>
        public void AddSelectSum(string fieldName, string displayFormat = null)
        {
            // Selection mode sums only the selected rows rather than all rows. With the default
            // format, selected values 3 and 4.5 display as 7.50.
            var column = gridView.Columns[fieldName];
            column.SummaryItem.Mode = SummaryMode.Selection;
            column.SummaryItem.FieldName = fieldName;
            column.SummaryItem.SummaryType = SummaryItemType.Sum;
            column.SummaryItem.DisplayFormat = displayFormat ?? "{0:0.00}";
        }

        /// <summary>
        /// 데이터 유형과 상관없이 모든 컬럼에 세부 요약을 추가합니다.
        /// </summary>
        /// <param name="fieldName">요약에 표시할 columnName</param>
        public void AddSum(string fieldName)
        {
            // Both summary helpers use ?., so a field name that has no grid column is silently
            // skipped. The localized text is passed as the summary's display format.
            gridView.Columns[fieldName]?.Summary?.Add(SummaryItemType.Sum, fieldName, _totalQuantityText ?? "");
        }

        /// <summary>
        /// 함수로 구한 값 집계를 설정합니다
        /// </summary>
        /// <param name="fieldName">요약에 표시할 columnName</param>
        public void AddRowCount(string fieldName)
        {
            gridView.Columns[fieldName]?.Summary?.Add(SummaryItemType.Count, fieldName, _rowCountText ?? "");
        }

        public void SetPressCtrlVisible(bool visible)
        {
            pressCtrlBarCheckItem.Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// 인벤토리 모드 변환 시 DataGrid 스키마를 재구성합니다.
        /// GridControl 바인딩을 해제하여 불필요한 셀 Draw를 방지하면서
        /// DataTable 컬럼을 새 스키마로 교체합니다.
        /// </summary>
        public void RebuildDataTableSchema(Action<DataTable> buildAction)
        {
            gridControl.BeginUpdate();
            try
            {
                // 바인딩 해제: GridView가 DataTable 읽기를 중단하도록
                gridControl.DataSource = null;

                // GridView._columns와 DataTable.Columns를 무효화 전에 비움
                gridView.Columns.Clear();
                // Rows are removed before columns.
                dataTable.Rows.Clear();
                dataTable.Columns.Clear();

                buildAction(dataTable);

                // 바인딩 재연결: 이 시점에서 새 DataTable을 읽어 컬럼 재생성
                gridControl.DataSource = dataTable;
            }
            finally
            {
                gridControl.EndUpdate();
            }
        }

        /// <summary>
        /// 인벤토리 모드용 ToolBar를 구성합니다.
        /// 기본 버튼(검색, 초기화, 엑셀, Ctrl 키 입력)을 숨기고 인벤토리 토글을 추가합니다.
        /// </summary>
        public void InitializeInventoryModeToolBar()
        {
            // Hides the four default toolbar items. The two toggles are registered with the bar
            // manager before being linked into the bar. The detail toggle starts disabled, so the
            // owner must enable it.
            searchBarButtonItem.Visibility = BarItemVisibility.Never;
            clearBarButtonItem.Visibility = BarItemVisibility.Never;
            excelDownBarButtonItem.Visibility = BarItemVisibility.Never;
            pressCtrlBarCheckItem.Visibility = BarItemVisibility.Never;
            _invOrientationItem = new BarToggleSwitchItem()
            {
                Caption = "가로 모드",
                Name = "invGridOrientationSwitch"
            };

            _invShowDetailItem = new BarToggleSwitchItem()
            {
                Caption = "상세 보기",
                Name = "invGridShowDetailSwitch",
                Enabled = false
            };

            barManger.Items.Add(_invOrientationItem);
            barManger.Items.Add(_invShowDetailItem);
            bar.AddItem(_invOrientationItem);
            bar.AddItem(_invShowDetailItem);
            bar.Visible = true;
        }

        /// <summary>
        /// 인벤토리 ToggleSwitchItem 반환 (이벤트 구독용)
        /// </summary>
        public BarToggleSwitchItem GetInvOrientationItem() => _invOrientationItem;
        /// <summary>
        /// Both getters return null until InitializeInventoryModeToolBar has run.
        /// </summary>
        public BarToggleSwitchItem GetInvShowDetailItem() => _invShowDetailItem;

        public virtual GridView GetGridView() => gridView;

        /// <summary>
        /// GridView의 선택 행을 해제합니다.
        /// GridControl을 DataSource = null 패턴으로 재초기화할 때
        /// stale된 GridView._selectedRows(int[] rowHandle) 참조가
        /// Row Selector CalculateBestSize 등에서 RowNotInTableException을 
        /// 유발하는 것을 방지하기 위해 사용합니다.
        /// </summary>
        public virtual void ClearSelection()
        {
            gridView.ClearSelection();
        }
        
        /// <summary>
        /// Re-reads the bound data inside an update block so the grid redraws once. It does not
        /// call the base Refresh.
        /// </summary>
        public override void Refresh()
        {
            this.gridControl.BeginUpdate();
            try
            {
                gridView.RefreshData();
            }
            finally
            {
                this.gridControl.EndUpdate();
            }
        }
        
        protected virtual void GridFilter_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Enter)
            {
                SetGridFilter();
            }
        }

        protected virtual void GridFilter_CheckedChanged(object sender, EventArgs e) => SetGridFilter();

        protected virtual void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetGridFilter();
        }

        private void SearchBarButtonItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            SetGridFilter();
        }

        /// <summary>
        /// Walks every bar manager item. Only the three filter group types contribute a filter, and
        /// each one is applied and recorded for its own column.
        /// </summary>
        private void SetGridFilter()
        {
            foreach (var item in barManger.Items)
            {
                CheckItem(item);
            }
        }

        private void CheckItem(object item)
        {
            switch (item)
            {
                case ComboBoxWithLabelBarButtonGroup comboBox:
                    SetColumnFilter(comboBox.GetColumn(), comboBox.GetColumnFilter());
                    break;
                case TextBoxWithLabelBarButtonGroup textBox:
                    SetColumnFilter(textBox.GetColumn(), textBox.GetColumnFilter());
                    break;
                case CheckBoxBarButtonGroup checkBox:
                    SetColumnFilter(checkBox.GetColumn(), checkBox.GetColumnFilter());
                    break;
            }
        }

        /// <summary>
        /// 데이터 새로고침(Redraw) 후 현재 설정된 컬럼 필터를 다시 적용합니다.
        /// </summary>
        public void ReapplyGridFilter()
        {
            foreach (var kvp in _appliedColumnFilters)
            {
                ApplyColumnFilter(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// 컬럼 필터를 설정하고 적용된 필터 맵에 저장합니다.
        /// </summary>
        public void SetColumnFilter(string column, ColumnFilterInfo columnFilter)
        {
            if (ApplyColumnFilter(column, columnFilter))
            {
                _appliedColumnFilters[column] = columnFilter;
            }
        }

        /// <summary>
        /// Returns false when the view has no column with this field name. In that case nothing is
        /// applied, and SetColumnFilter does not record it either.
        /// </summary>
        private bool ApplyColumnFilter(string column, ColumnFilterInfo columnFilter)
        {
            var gridColumn = gridView.Columns[column];
            if (gridColumn is null) return false;
            gridColumn.FilterInfo = columnFilter;
            return true;
        }

        /// <summary>
        /// Clears the view's filters and the remembered map first, then resets each toolbar filter
        /// control, so that ReapplyGridFilter has nothing left to restore.
        /// </summary>
        private void ClearBarButtonItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            gridView.ClearColumnsFilter();
            _appliedColumnFilters.Clear();

            foreach (var item in barManger.Items)
            {
                ClearItem(item);
            }
        }

        private void ClearItem(object item)
        {
            switch (item)
            {
                case ComboBoxWithLabelBarButtonGroup comboBox:
                    comboBox.Clear();
                    break;
                case TextBoxWithLabelBarButtonGroup textBox:
                    textBox.Clear();
                    break;
                case CheckBoxBarButtonGroup checkBox:
                    checkBox.Clear();
                    break;
            }
        }

        /// <summary>
        /// Despite the button name, the grid is exported as CSV. The default file name ends with a
        /// yyyyMMddHHmmss timestamp. After saving, the file is opened with its associated program
        /// through the shell. Any failure, including in the dialog or launching the file, is logged
        /// and not rethrown.
        /// </summary>
        private void ExcelDownBarButtonItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            try
            {
                var saveDialog = new ExcelHandler().GetSaveDialog("csv", "Smart Gantt 세부정보" + DateTime.Now.ToString("yyyyMMddHHmmss"));
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    gridView.ExportToCsv(saveDialog.FileName);
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = saveDialog.FileName,
                        UseShellExecute = true
                    });
                }
            }
            catch (Exception ex)
            {
                _log.Error("ExcelDownBarButtonItem_CheckedChanged Exception : {0}", ex);
            }
        }

        /// <summary>
        /// Editing needs both the view-level Editable flag and the per-column AllowEdit flag.
        /// Columns not listed keep the AllowEdit false set by InitGridColumn. Listed columns get a
        /// tinted header while editable. Codes with no matching grid column are ignored.
        /// </summary>
        public void SetColumnEditable(RecalculationColumn[] editableColumns, bool editable)
        {
            gridView.OptionsBehavior.Editable = editable;
            foreach (var it in editableColumns)
            {
                var column = gridView.Columns[it.Code];
                if (column is not null)
                {
                    column.OptionsColumn.AllowEdit = editable;
                    column.AppearanceHeader.BackColor = editable ? GanttColors.EditableGridColumn : System.Drawing.Color.Transparent;
                }
            }
        }
        
        /// <summary>
        /// Runs as an editor is about to open. Filter-row cells are left alone. For data cells it
        /// records the old value and reports the focused row's Id to the activity module. It then
        /// decides whether the editor may write, and for resource cells it replaces the editor with
        /// a combo of allowed resources.
        /// </summary>
        private void GridViewOnCustomRowCellEditForEditing(object sender, CustomRowCellEditEventArgs e)
        {
            if (_smartGanttForm == null) return;

            if (e.RowHandle == GridControl.AutoFilterRowHandle) return;
            _gridOldValue = e.CellValue;
            var showValue = e.CellValue.ToString() ?? string.Empty;
            var model = _smartGanttForm.Model;

            // The Id is read from the focused row rather than from e.RowHandle.
            var id = gridView.GetRowCellValue(gridView.FocusedRowHandle, Id).ToString();
            if (id != null)
            {
                _smartGanttForm.ActivityGridModule.GridRowClicked(id);
            }
            
            var activity = model.GetActivityById(Convert.ToInt64(id));
            if(activity == null)
            {
                _log.Info("GridViewOnCustomRowCellEditForEditing Error ActivityId : {0}", id);
                return;
            }
            // Checks run in this order: locked duration, read-only, resource edit right, approval
            // status. The first failure shows its notification and leaves the editor read-only.
            e.RepositoryItem.ReadOnly = true;
            // Checks run in this order: locked duration, read-only, resource edit right, approval
            // status. The first failure shows its notification and leaves the editor read-only.
            if(activity.IsLockedDuration(_smartGanttForm.SystemConfig.UseParameterLockedDuration, model.GetLockedDuration()))
            {
                _smartGanttForm.PopupInformationNotification("LockedActivityNotEdit");
                return;
            }
            if(activity.ReadOnly)
            {
                _smartGanttForm.PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
                return;
            }

            if (!model.IsEditableResource(activity.ResourceCode))
            {
                _smartGanttForm.PopupInformationNotification("AccessRightMsg");
                return;
            }
            
            if (!model.IsApprovalStatus(activity.ApprovalStatus))
            {
                _smartGanttForm.PopupInformationNotification("AccessRightMsg");
                return;
            }
            
            e.RepositoryItem.ReadOnly = false;
            
            switch (e.Column.FieldName)
            {
                case ResourceName:
                {
                    try
                    {
                        var combo = new RepositoryItemComboBox();
                        var resourceNames = model.GetBorDictionary(activity).Values.ToList();
                        // The current value is appended when it is missing from the allowed list,
                        // so the combo can still show it. For example, a cell holding a resource
                        // that is not in that list still shows it as an option. If building the
                        // list throws, the error is logged and shown, and the default editor stays
                        // in place.
                        if (!resourceNames.Contains(showValue)) resourceNames.Add(showValue);
                        foreach (var item in resourceNames) combo.Items.Add(item);
                        e.RepositoryItem = combo;
                    }
                    catch(Exception exception)
                    {
                        _log.Error($"ActivityDataGrid_CellBeginEdit Exception : {exception}");
                        _textExtender?.ShowErrorMessageBox("EditErrorMsg", exception.Message, "Error");
                    }
                    break;
                }
                case ResourceCode:
                {
                    try
                    {
                        var combo = new RepositoryItemComboBox();
                        var resourceCodes = model.GetBorDictionary(activity).Keys.ToList();
                        if (!resourceCodes.Contains(showValue)) resourceCodes.Add(showValue);
                        foreach (var item in resourceCodes) combo.Items.Add(item);
                        e.RepositoryItem = combo;
                    }
                    catch(Exception exception)
                    {
                        _log.Error($"ActivityDataGrid_CellBeginEdit Exception : {exception}");
                        _textExtender?.ShowErrorMessageBox("EditErrorMsg", exception.Message, "Error");
                    }
                    break;
                }
                
                case PrepareManCnt:
                case ProcessManCnt:
                case TeardownManCnt:
                    // The three man-count columns are made read-only again unless the row's
                    // SchMode cell equals H.
                    if(gridView.GetRowCellValue(gridView.FocusedRowHandle, SchMode).ToString() != H) e.RepositoryItem.ReadOnly = true; break;
            }
        }
        
        private void GridViewOnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var value = e.Value;
            // Uses object ==, which compares references. Only when it is false is the change
            // forwarded, together with the row handle and field name, to the activity module,
            // which updates the matching node.
            if(_gridOldValue == value) return;

            _smartGanttForm?.ActivityGridModule.UpdateNodeByGrid(gridView, e.RowHandle, value, e.Column.FieldName);
        }
        
        private void GridViewOnRowClick(object sender, RowClickEventArgs e)
        {
            // Rows without an Id value are ignored.
            if(gridView.GetRowCellValue(e.RowHandle, Id) != null)
            {
                _smartGanttForm?.ActivityGridModule.GridRowClicked(gridView.GetRowCellValue(e.RowHandle, Id).ToString() ?? string.Empty);
            }
        }

        private void GridViewOnMouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button is handled, and only when context menus are enabled. The popup
            // is shown at the screen position of the click unless the click is on a column header
            // button or filter button. After that, a hit on a row cell also reports that row's Id
            // to the activity module.
            if(e.Button != MouseButtons.Right) return;
            
            var selectedGridView = sender as GridView;
            if (selectedGridView == null) return;
            
            if(!ContextMenuStripVisible) return;
            
            var info = selectedGridView.CalcHitInfo(e.Location);
            var hitPoint = gridControl.PointToScreen(e.Location);
            if(info.HitTest != GridHitTest.ColumnButton && info.HitTest != GridHitTest.ColumnFilterButton)
                contextMenu.ShowPopup(hitPoint);

            if (info.InRowCell)
            {
                var id = gridView.GetRowCellValue(info.RowHandle, Id).ToString() ?? string.Empty;
                _smartGanttForm?.ActivityGridModule.GridMouseUpClicked(id);
            }
        }

        /// <summary>
        /// 데이터그리드에서 선택된 Row 개수를 조회합니다.
        /// </summary>
        public int GetSelectedRowCount()
        {
            return GridCellSelection.SelectedRowHandles(gridView).Length;
        }

        /// <summary>
        /// Collects the Id of each selected row as a string, skipping rows without one. The set
        /// keeps each Id only once.
        /// </summary>
        public HashSet<string> GetSelectedIds()
        {
            var gridSelectedIds = new HashSet<string>();
            var gridSelectedRows = GridCellSelection.SelectedRowHandles(gridView);
            
            foreach (var row in gridSelectedRows)
            {
                if(gridView.GetRowCellValue(row, Id) != null)
                    gridSelectedIds.Add(gridView.GetRowCellValue(row, Id).ToString() ?? string.Empty);
            }

            return gridSelectedIds;
        }

        /// <summary>
        /// 데이터 그리드에서 id로 선택합니다.
        /// </summary>
        /// <param name="id"></param>
        public void SetRowSelectedById(string id)
        {
            // The Id column is decimal, so the string is converted first, and a non-numeric string
            // makes Convert.ToDecimal throw. When no row matches, the current selection and focus
            // are left unchanged.
            var rowHandle = gridView.LocateByValue(Id, Convert.ToDecimal(id));
            if (rowHandle == GridControl.InvalidRowHandle) return;
            gridView.SelectRow(rowHandle);
            gridView.FocusedRowHandle = rowHandle;
        }

        /// <summary>
        /// 각 컬럼의 너비를 자동으로 조정합니다.
        /// forceResize: 수동 조정된 컬럼 너비를 무시하고 강제로 재조정할지 여부
        /// </summary>
        public void BestFitColumns(bool forceResize = false)
        {
            gridView.BestFitColumns(forceResize);
        }

        public void VisibleToolBar(bool visible)
        {
            bar.Visible = visible;
        }

        #region 우클릭 메뉴
        [Browsable(true)]
        [Category("그리드 우클릭 메뉴")]
        [Description("그리드에서 우클릭 메뉴 작업 물량 이동을 클릭했을 때 발생합니다.")]
        public event EventHandler ActivityQtyMoveClick;
        
        [Browsable(true)]
        [Category("그리드 우클릭 메뉴")]
        [Description("그리드에서 우클릭 메뉴 작업 미할당을 클릭했을 때 발생합니다.")]
        public event EventHandler ActivityUnassignedClick;

        [Browsable(true)]
        [Category("그리드 우클릭 메뉴")]
        [Description("그리드에서 우클릭 메뉴 작업 삭제를 클릭했을 때 발생합니다.")]
        public event EventHandler ActivityDeleteClick;
        
        [Browsable(true)]
        [Category("그리드 우클릭 메뉴")]
        [Description("그리드에서 우클릭 메뉴 작업 일괄 선택을 클릭했을 때 발생합니다.")]
        public event EventHandler ActivityBatchSelectClick;

        private void ActivityUnassignedMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The three menu handlers re-raise the click as this control's events, with the
            // ItemClickEventArgs passed through as the event args.
            this.ActivityUnassignedClick?.Invoke(this, e);
        }

        private void ActivityDeleteMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ActivityDeleteClick?.Invoke(this, e);
        }

        private void ActivityQtyMoveMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ActivityQtyMoveClick?.Invoke(this, e);
        }
        
        protected virtual void ActivityBatchSelectMenu_Click(object sender, EventArgs e)
        {
            // Only raised for bar item clicks. The clicked item's Name, with its
            // BatchSelectSubMenu suffix, is stored before the event fires, so handlers can read it
            // through GetSelectedSubMenuName.
            var menuItem = (e as ItemClickEventArgs)?.Item;
            if (menuItem != null)
            {
                this.SelectedSubMenuName = menuItem.Name;
                this.ActivityBatchSelectClick?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Linear search over every bar manager item by Name. It returns the first match, or null
        /// when no item matches or when the matching item is not a BarButtonItem.
        /// </summary>
        public BarButtonItem GetContextMenuStrip(string menuName)
        {
            foreach (var item in barManger.Items)
            {
                if (((BarItem)item).Name != menuName) continue;
                return item as BarButtonItem;
            }

            return null;
        }
        
        public void AddContextMenuStripSeparator()
        {
        }

        /// <summary>
        /// The item must be added to the manager's Items as well as linked into the context menu
        /// for the link to work and for GetContextMenuStrip to find it.
        /// </summary>
        public void AddContextMenuStripItem(BarButtonItem item)
        {
            barManger.Items.Add(item);
            contextMenu.ItemLinks.Add(item);
        }

        public void VisibleContextMenu(string menuId, bool visible)
        {
        }

        public string GetSelectedSubMenuName()
        {
            return SelectedSubMenuName;
        }
        #endregion

        public void AllowCellMerge(bool allowCellMerge)
        {
            gridView.OptionsView.AllowCellMerge = allowCellMerge;
        }

        /// <summary>
        /// Snapshots every grid column's current VisibleIndex by field name, including hidden
        /// columns, and stores the dictionary in the user configuration. InitGridColumn reads those
        /// indexes back on the next Initialize.
        /// </summary>
        private void UpdateActivityGridColumnIndexes()
        {
            if (_isInitColumn) return;
            
            // 간트에서 작업 리스트 그리드의 인덱스를 변경하는 경우를 대비한 코드 (설정 tb_config.INI의 작업 리스트 순서와 다를 때)
            var userConfig = _smartGanttForm?.UserConfig;
            _columnVisibleIndexes.Clear();
            foreach (GridColumn column in gridView.Columns)
            {
                _columnVisibleIndexes[column.FieldName] = column.VisibleIndex;
            }
            
            if(userConfig is not null) userConfig.GridColumn.ActivityGridColumnVisibleIndexes = _columnVisibleIndexes; 
        }
        
        private void GridView_ColumnPositionChanged(object sender, EventArgs e)
        {
            // 컬럼 위치 바뀌는 이벤트 요청되면 작업 리스트 컬럼 인덱스 갱신
            UpdateActivityGridColumnIndexes();
        }

        public string GetSelectedRowResourceCode()
        {
            // Reads from the focused row and returns null when that cell has no value.
            return gridView.GetRowCellValue(gridView.FocusedRowHandle, ResourceCode)?.ToString();
        }
    }
}
