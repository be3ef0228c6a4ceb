/*
 * Drives the inventory grid panel of the Gantt form. Ribbon handlers show or hide the panel, and
 * the search step gathers inventory trends for the first selected activity's BOM items and loads
 * them into the grid's DataTable. All controls, dock state and the data model are reached through
 * the host interface, so the only state this class keeps is that reference. Data takes one of two
 * shapes: a vertical list with one row per trend point, or a horizontal pivot with one column per
 * calendar day, optionally with incoming and consumption rows per item. InventoryDataGrid_Load
 * creates the orientation and detail switches; until it runs, the handlers and searches treat both
 * as unchecked.
 */
using System.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using NLog;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.view.control.ribbon;

namespace SyncPlanLite.modules.chart;

internal sealed class InventoryGridModule
{
    /// <summary>
    /// Log entries go under the form's type name, not this class's.
    /// </summary>
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);

    private readonly IInventoryGridHost _host;

    public InventoryGridModule(IInventoryGridHost host) => _host = host;

    /// <summary>
    /// Turning the panel toggle on shows the panel and forces InvChartBtn on as well, because
    /// Checked is always true on that branch; turning it off only hides the panel and leaves
    /// InvChartBtn as it was.
    /// </summary>
    public void InvGridBtn_CheckedChangedBody(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
        if (_host.InvGridToggleSwitch.Checked)
        {
            _host.ShowInvGridPanel();
            _host.InvChartBtn.Checked = _host.InvGridToggleSwitch.Checked;
        }
        else
        {
            _host.HideInvGridPanel();
        }
    }

    /// <summary>
    /// The detail switch is usable only in horizontal mode. Switching back to vertical also
    /// unchecks it, so a later return to horizontal starts without detail rows. The grid is
    /// re-queried only while the panel toggle is on.
    /// </summary>
    public void InvGridOrientationSwitch_CheckedChangedBody(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
        if (_host.InvGridOrientationSwitch == null) return;

        if (_host.InvGridShowDetailSwitch != null)
        {
            _host.InvGridShowDetailSwitch.Enabled = _host.InvGridOrientationSwitch.Checked;
            if (!_host.InvGridOrientationSwitch.Checked)
                _host.InvGridShowDetailSwitch.Checked = false;
        }

        if (_host.InvGridToggleSwitch.Checked)
            _host.SearchInvGrid();
    }

    /// <summary>
    /// Detail rows exist only in horizontal mode, so with vertical orientation or a hidden panel a
    /// change here needs no new query.
    /// </summary>
    public void InvGridShowDetailSwitch_CheckedChangedBody(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
        if (_host.InvGridOrientationSwitch?.Checked == true && _host.InvGridToggleSwitch.Checked)
            _host.SearchInvGrid();
    }

    /// <summary>
    /// Unchecks the other grid-view buttons and hides the activity grid, so the inventory grid is
    /// the only grid shown in the shared grid dock. It then reloads the dock layout and runs a
    /// search at once.
    /// </summary>
    public void ShowInvGridPanel()
    {
        _host.CustomUIBtn.Checked = false;
        _host.ActivityDataGrid.Visible = false;
        _host.GridViewBtn.Checked = false;
        _host.MultiDataGridBtn.Checked = false;
        _host.MultiDataGrid.GetBarToggleSwitchItem1().Checked = false;
        _host.MultiDataGrid.GetBarToggleSwitchItem2().Checked = false;
        _host.HybridView.HybridViewBtnChecked(false);
        _host.InventoryDataGrid.Visible = true;

        // The save flag stays false for the whole layout reload. It is set true again right after
        // ForceInitialize is queued, so it is already true when that queued call runs.
        _host.SaveDockLayoutFlag = false;
        _host.UpdateDockLayoutBegin();
        try
        {
            // 다른 도킹 패널의 표시 상태를 LoadDockLayout 이전에 캡처
            var prevProp   = _host.PropertyDockPanel.Visibility;
            var prevSub    = _host.SubGridDockPanel.Visibility;
            var prevHybrid = _host.HybridDockPanel.Visibility;
            var prevRes    = _host.ResourcePropertyDockPanel.Visibility;

            // LoadDockLayout can change every panel's visibility. Restoring the four values
            // captured beforehand keeps the user's current side panels, while the grid dock is
            // forced visible.
            _host.LoadDockLayout();
            _host.GridDockPanel.Visibility           = DevExpress.XtraBars.Docking.DockVisibility.Visible;
            _host.PropertyDockPanel.Visibility       = prevProp;
            _host.SubGridDockPanel.Visibility        = prevSub;
            _host.HybridDockPanel.Visibility         = prevHybrid;
            _host.ResourcePropertyDockPanel.Visibility = prevRes;
        }
        finally
        {
            // Running in finally keeps UpdateDockLayoutEnd paired with UpdateDockLayoutBegin even
            // when LoadDockLayout throws.
            _host.UpdateDockLayoutEnd();
        }
        // ForceInitialize는 UpdateDockLayoutEnd(Resume) 이후 렌더링 사이클 끝에 실행
        _host.Form.BeginInvoke(() => _host.DockManager1.ForceInitialize());
        _host.SaveDockLayoutFlag = true;

        _host.GridPanel.Show();
        _host.SearchInvGrid();
    }

    public void HideInvGridPanel()
    {
        // Clearing removes the rows but keeps the columns, so the next show can reuse the current
        // schema.
        _host.InventoryDataGrid.DataSource.Clear();
        _host.InventoryDataGrid.Visible = false;
        _host.ActivityDataGrid.Visible = true;

        _host.HideGridPanel();
    }

    /// <summary>
    /// Sets up the grid with the four vertical-mode columns and the inventory toolbar, then fetches
    /// the orientation and detail switch items from that toolbar and binds their CheckedChanged
    /// events to the form's handlers by method name. An item the toolbar does not return stays null
    /// and is left unbound.
    /// </summary>
    public void InventoryDataGrid_Load(object sender, EventArgs e)
    {
        // The type names, formats, widths and caption keys here match the styling that
        // ApplyVerticalInventoryGridColumns applies again after each vertical load.
        var activityDataGridColumns = new[]
        {
            new ActivityDataGridColumn("itemCode", null, null, "String", null, 130, false, true, true, null),
            new ActivityDataGridColumn("itemName", null, null, "String", null, 150, false, true, true, null),
            new ActivityDataGridColumn("startTime", "inventoryStartTime",    null, "DateTime", "yy-MM-dd HH:mm", 120, false, true, false, null),
            new ActivityDataGridColumn("quantity",  "inventoryQuantity", null, "Decimal",  "#,##0",        120, false, true, false, null)
        };

        _host.InventoryDataGrid.Initialize(_host.Form, _host.SystemConfig, activityDataGridColumns, _host.TextExtender, []);
        _host.InventoryDataGrid.InitializeInventoryModeToolBar();

        // The switches are stored on the host because the handlers and SearchInvGrid read them
        // from there.
        _host.InvGridOrientationSwitch = _host.InventoryDataGrid.GetInvOrientationItem();
        if (_host.InvGridOrientationSwitch != null)
            _host.BindRibbonEntry(_host.InvGridOrientationSwitch, RibbonEvent.CheckedChanged, nameof(SmartGanttForm.InvGridOrientationSwitch_CheckedChanged));

        _host.InvGridShowDetailSwitch = _host.InventoryDataGrid.GetInvShowDetailItem();
        if (_host.InvGridShowDetailSwitch != null)
            _host.BindRibbonEntry(_host.InvGridShowDetailSwitch, RibbonEvent.CheckedChanged, nameof(SmartGanttForm.InvGridShowDetailSwitch_CheckedChanged));
    }

    public void SearchInvGrid()
    {
        Cursor.Current = Cursors.WaitCursor;

        // Only the first selected activity is used. With no selection the user gets a notification
        // and the grid keeps its previous content.
        var activity = _host.GetSyncGanttFirstSelectedActivity();
        if (activity == null)
        {
            _host.PopupInformationNotification("SelectActivityInvChart");
            return;
        }

        var boms = activity.Boms;
        var inventoryTrends              = new List<InventoryTrend>();
        var incomingInventoryTrends      = new List<InventoryTrend>();
        var consumeInventoryTrends       = new List<InventoryTrend>();
        // Detail mode needs both horizontal orientation and the detail switch. It decides whether
        // the incoming and consumption lists are filled at all.
        var isHorizontalWithDetail = _host.InvGridOrientationSwitch?.Checked == true && _host.InvGridShowDetailSwitch?.Checked == true;

        // The set holds the BOM item codes plus the coproduct codes and filters the activity-wide
        // trends below. A code that is both a BOM item and a coproduct appears only once.
        var targetItemCodes = boms.Select(b => b.ItemCode).ToHashSet();
        foreach (var cp in activity.BomCoproducts)
            targetItemCodes.Add(cp.ItemCode);

        foreach (var bom in boms)
        {
            // Each item's trends are sorted by time and appended item by item, so rows for one
            // item stay consecutive. Vertical mode relies on this when it merges item cells.
            var itemTrends = _host.Model.GetInventoryTrend(bom.ItemCode)
                .OrderBy(it => it.StartTime);
            inventoryTrends.AddRange(itemTrends);

            if (isHorizontalWithDetail)
                incomingInventoryTrends.AddRange(_host.Model.GetIncomingInventory(bom.ItemCode));
        }

        if (isHorizontalWithDetail)
        {
            var configuredMin = _host.Model.GetParameterDisplayUnCriticalItemInventory();

            // Every activity except those whose resource code is "unassigned" contributes, not
            // just the selected one, because other activities also move the target items.
            var activities = _host.Model.GetActivitiesExceptReplication()
                .Where(a => a.ResourceCode != "unassigned")
                .ToList();

            // The coproduct index is opened around the trend loop and closed in finally, so it is
            // released even if AddInventoryTrends throws.
            var coproductIndexed = _host.Model.OpenCoproductIndex(configuredMin);
            try
            {
                foreach (var act in activities)
                {
                    // Consumption is dated at each activity's start and production at its end, and
                    // both are kept only for target items.
                    consumeInventoryTrends.AddRange(
                        _host.Model.AddInventoryTrends(act, act.Consume, act.StartTime, configuredMin, d => d)
                            .Where(t => targetItemCodes.Contains(t.ItemCode)));
                    incomingInventoryTrends.AddRange(
                        _host.Model.AddInventoryTrends(act, act.Produce, act.EndTime, configuredMin, d => d)
                            .Where(t => targetItemCodes.Contains(t.ItemCode)));
                }
            }
            finally
            {
                _host.Model.CloseCoproductIndex(coproductIndexed);
            }

            // Demand entries count as consumption for every target item, coproducts included.
            foreach (var itemCode in targetItemCodes)
                consumeInventoryTrends.AddRange(_host.Model.GetDemandInventories(itemCode));

            // Coproduct stock and incoming trends are added only in detail mode, so without detail
            // the pivot shows only BOM items.
            foreach (var cp in activity.BomCoproducts)
            {
                var cpTrends = _host.Model.GetInventoryTrend(cp.ItemCode).OrderBy(it => it.StartTime);
                inventoryTrends.AddRange(cpTrends);
                incomingInventoryTrends.AddRange(_host.Model.GetIncomingInventory(cp.ItemCode));
            }
        }

        // Horizontal mode without detail passes null lists, and that null turns off the extra rows
        // and the rowType column.
        if (_host.InvGridOrientationSwitch?.Checked == true)
            SetInventoryDataGridHorizontal(inventoryTrends,
                isHorizontalWithDetail ? incomingInventoryTrends : null,
                isHorizontalWithDetail ? consumeInventoryTrends : null);
        else
            _host.SetInventoryDataGridDataSource(inventoryTrends);

        Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// The vertical table is rebuilt only when it lacks a startTime column, which is the case after
    /// a horizontal load because those columns are named by date.
    /// </summary>
    public void SetInventoryDataGridDataSource(List<InventoryTrend> inventoryTrends)
    {
        var dataTable = _host.InventoryDataGrid.DataSource;
        if (!dataTable.Columns.Contains("startTime"))
        {
            _host.InventoryDataGrid.RebuildDataTableSchema(dt =>
            {
                dt.Columns.Add(new DataColumn("itemCode",  typeof(String)));
                dt.Columns.Add(new DataColumn("itemName",  typeof(String)));
                dt.Columns.Add(new DataColumn("startTime", typeof(DateTime)));
                dt.Columns.Add(new DataColumn("quantity",  typeof(Decimal)));
            });
            // The table is read again after the rebuild so that the rows go into the rebuilt
            // schema.
            dataTable = _host.InventoryDataGrid.DataSource;
        }

        ApplyVerticalInventoryGridColumns(_host.InventoryDataGrid.GetGridView());

        // Clearing the row filter keeps a filter left on the view from hiding the new rows.
        dataTable.DefaultView.RowFilter = null;
        dataTable.Clear();
        dataTable.BeginLoadData();

        // Values are added by position and must follow the column order itemCode, itemName,
        // startTime, quantity.
        foreach (var trend in inventoryTrends)
            dataTable.Rows.Add(trend.ItemCode, trend.ItemName, trend.StartTime, trend.Quantity);

        dataTable.EndLoadData();
        _host.InventoryDataGrid.DataSource = dataTable;
    }

    /// <summary>
    /// For example, trends for item A at 06-01 08:00 qty 10, 06-01 17:00 qty 7 and 06-03 09:00 qty
    /// 4 give 06-01 = 7, the last value of that day. If 06-02 is a column because of another item,
    /// A shows 7 there, carried forward from 06-01, and 06-03 shows 4.
    /// </summary>
    public void SetInventoryDataGridHorizontal(List<InventoryTrend> inventoryTrends, List<InventoryTrend>? incomingTrends = null, List<InventoryTrend>? consumeTrends = null)
    {
        var showDetail = incomingTrends != null;
        // Date columns cover only the days that appear in any of the lists, not a continuous
        // range.
        var dateColNames = GetInventoryHorizontalDateColumns(inventoryTrends, incomingTrends, consumeTrends);

        // 재고 기간 값: 날짜 종료 시점에서 가장 나중에 도달한 재고값
        var trendByDateByItem = inventoryTrends
            .GroupBy(it => it.ItemCode)
            .ToDictionary(
                g => g.Key,
                g => g.GroupBy(it => it.StartTime.Date.ToString("yyyy-MM-dd"))
                      .ToDictionary(
                          d => d.Key,
                          d => d.OrderBy(it => it.StartTime).Last().Quantity));

        // Incoming and consumption values are daily sums rather than the last value, and their
        // lists are null outside detail mode.
        var incomingByDateByItem = incomingTrends?
            .GroupBy(it => it.ItemCode)
            .ToDictionary(
                g => g.Key,
                g => g.GroupBy(it => it.StartTime.Date.ToString("yyyy-MM-dd"))
                      .ToDictionary(d => d.Key, d => d.Sum(it => it.Quantity)));

        var consumeByDateByItem = consumeTrends?
            .GroupBy(it => it.ItemCode)
            .ToDictionary(
                g => g.Key,
                g => g.GroupBy(it => it.StartTime.Date.ToString("yyyy-MM-dd"))
                      .ToDictionary(d => d.Key, d => d.Sum(it => it.Quantity)));

        // Rows are made only for items that have inventory trends. The same code with two
        // different names yields two rows.
        var itemInfos = inventoryTrends
            .GroupBy(it => new { it.ItemCode, it.ItemName })
            .Select(g => g.Key)
            .ToList();

        _host.InventoryDataGrid.RebuildDataTableSchema(dataTable =>
        {
            dataTable.Columns.Add(new DataColumn("itemCode", typeof(String)));
            dataTable.Columns.Add(new DataColumn("itemName", typeof(String)));
            // The rowType column exists only in detail mode, and each detail row sets it.
            if (showDetail) dataTable.Columns.Add(new DataColumn("rowType", typeof(String)));
            foreach (var d in dateColNames)
                dataTable.Columns.Add(new DataColumn(d, typeof(Decimal)));

            dataTable.BeginLoadData();

            foreach (var item in itemInfos.OrderBy(i => i.ItemCode))
            {
                trendByDateByItem.TryGetValue(item.ItemCode, out var byDate);

                var dataRow = dataTable.NewRow();
                dataRow["itemCode"] = item.ItemCode;
                dataRow["itemName"] = item.ItemName ?? String.Empty;
                // In detail mode each item gets three rows in a fixed order: stock, incoming, then
                // consumption, labelled by these literal strings.
                if (showDetail) dataRow["rowType"] = "재고";

                // The carried value starts at 0, so days before an item's first trend show 0.
                var last = 0m;
                foreach (var d in dateColNames)
                {
                    if (byDate != null && byDate.TryGetValue(d, out var v)) last = v;
                    dataRow[d] = last;
                }
                dataTable.Rows.Add(dataRow);

                if (showDetail)
                {
                    Dictionary<string, decimal>? incomingByDate = null;
                    incomingByDateByItem?.TryGetValue(item.ItemCode, out incomingByDate);
                    var incRow = dataTable.NewRow();
                    incRow["itemCode"] = item.ItemCode;
                    incRow["itemName"] = item.ItemName ?? String.Empty;
                    incRow["rowType"] = "입고";
                    foreach (var d in dateColNames)
                        incRow[d] = incomingByDate != null && incomingByDate.TryGetValue(d, out var v) ? v : 0m;
                    dataTable.Rows.Add(incRow);

                    Dictionary<string, decimal>? consumeByDate = null;
                    consumeByDateByItem?.TryGetValue(item.ItemCode, out consumeByDate);
                    var conRow = dataTable.NewRow();
                    conRow["itemCode"] = item.ItemCode;
                    conRow["itemName"] = item.ItemName ?? String.Empty;
                    conRow["rowType"] = "사용";
                    foreach (var d in dateColNames)
                        conRow[d] = consumeByDate != null && consumeByDate.TryGetValue(d, out var v) ? v : 0m;
                    dataTable.Rows.Add(conRow);
                }
            }

            dataTable.EndLoadData();
        });

        var gridView = _host.InventoryDataGrid.GetGridView();
        // Styling runs after the rebuild because the grid's columns come from the new schema.
        ApplyHorizontalInventoryGridColumns(gridView, dateColNames, showDetail);
    }

    /// <summary>
    /// Cell merging is on only in detail mode, where item code and name merge across an item's
    /// three rows. Row-type and date cells never merge, so equal neighbouring numbers stay in
    /// separate cells.
    /// </summary>
    public void ApplyHorizontalInventoryGridColumns(GridView gridView, List<String> dateColNames, bool showDetail = false)
    {
        gridView.OptionsView.AllowCellMerge = showDetail;

        ApplyInventoryFixedColumn(gridView, "itemCode", 130, _host.TextExtender?.GetString("itemCode"));
        ApplyInventoryFixedColumn(gridView, "itemName", 150, _host.TextExtender?.GetString("itemName"));

        if (showDetail)
        {
            var itemCodeCol = gridView.Columns["itemCode"];
            if (itemCodeCol != null) itemCodeCol.OptionsColumn.AllowMerge = DefaultBoolean.True;
            var itemNameCol = gridView.Columns["itemName"];
            if (itemNameCol != null) itemNameCol.OptionsColumn.AllowMerge = DefaultBoolean.True;

            var rowTypeCol = gridView.Columns["rowType"];
            if (rowTypeCol != null)
            {
                rowTypeCol.Width = 50;
                // A single space gives the row-type header an empty-looking caption.
                rowTypeCol.Caption = " ";
                rowTypeCol.OptionsColumn.AllowEdit = false;
                rowTypeCol.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                rowTypeCol.OptionsColumn.AllowMerge = DefaultBoolean.False;
            }
        }

        foreach (var dateCol in dateColNames)
        {
            var col = gridView.Columns[dateCol];
            if (col != null)
            {
                col.Width = 100;
                col.OptionsColumn.AllowEdit = false;
                col.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                col.DisplayFormat.FormatType = FormatType.Numeric;
                col.DisplayFormat.FormatString = "#,##0";
                col.OptionsColumn.AllowMerge = DefaultBoolean.False;
            }
        }
    }

    /// <summary>
    /// Merging item code and name groups the consecutive rows of each item. Time and quantity cells
    /// are kept unmerged.
    /// </summary>
    public void ApplyVerticalInventoryGridColumns(GridView gridView)
    {
        gridView.OptionsView.AllowCellMerge = true;

        ApplyInventoryFixedColumn(gridView, "itemCode", 130, _host.TextExtender?.GetString("itemCode"));
        ApplyInventoryFixedColumn(gridView, "itemName", 150, _host.TextExtender?.GetString("itemName"));

        var itemCodeCol = gridView.Columns["itemCode"];
        if (itemCodeCol != null) itemCodeCol.OptionsColumn.AllowMerge = DefaultBoolean.True;
        var itemNameCol = gridView.Columns["itemName"];
        if (itemNameCol != null) itemNameCol.OptionsColumn.AllowMerge = DefaultBoolean.True;

        var startTimeCol = gridView.Columns["startTime"];
        if (startTimeCol != null)
        {
            startTimeCol.Width = 120;
            startTimeCol.OptionsColumn.AllowEdit = false;
            startTimeCol.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            startTimeCol.Caption = _host.TextExtender?.GetString("inventoryStartTime") ?? String.Empty;
            startTimeCol.DisplayFormat.FormatType = FormatType.DateTime;
            startTimeCol.DisplayFormat.FormatString = "yy-MM-dd HH:mm";
            startTimeCol.OptionsColumn.AllowMerge = DefaultBoolean.False;
        }

        var qtyCol = gridView.Columns["quantity"];
        if (qtyCol != null)
        {
            qtyCol.Width = 120;
            qtyCol.OptionsColumn.AllowEdit = false;
            qtyCol.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            qtyCol.Caption = _host.TextExtender?.GetString("inventoryQuantity") ?? String.Empty;
            qtyCol.DisplayFormat.FormatType = FormatType.Numeric;
            qtyCol.DisplayFormat.FormatString = "#,##0";
            qtyCol.OptionsColumn.AllowMerge = DefaultBoolean.False;
        }
    }

    /// <summary>
    /// Missing columns are skipped. A null caption, for example when there is no TextExtender,
    /// leaves the current caption unchanged.
    /// </summary>
    public void ApplyInventoryFixedColumn(GridView gridView, string fieldName, int width, string? caption)
    {
        var col = gridView.Columns[fieldName];
        if (col == null) return;
        col.Width = width;
        col.OptionsColumn.AllowEdit = false;
        col.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
        if (caption != null) col.Caption = caption;
    }

    public List<String> GetInventoryHorizontalDateColumns(List<InventoryTrend> inventoryTrends, List<InventoryTrend>? incomingTrends = null, List<InventoryTrend>? consumeTrends = null)
    {
        // Days are formatted as fixed-width yyyy-MM-dd strings, so the set removes duplicates and
        // a plain string sort puts them in calendar order.
        var dates = inventoryTrends.Select(it => it.StartTime.Date.ToString("yyyy-MM-dd")).ToHashSet();
        if (incomingTrends != null)
            foreach (var it in incomingTrends)
                dates.Add(it.StartTime.Date.ToString("yyyy-MM-dd"));
        if (consumeTrends != null)
            foreach (var it in consumeTrends)
                dates.Add(it.StartTime.Date.ToString("yyyy-MM-dd"));
        return dates.OrderBy(d => d).ToList();
    }
}
