/*
 * Builds and fills the form's inventory grid for the first selected Gantt activity.
 * ShowInvGridPanel turns off the other grid modes, reloads the dock layout while keeping four
 * panels' visibility, and then calls SearchInvGrid. SearchInvGrid collects inventory trends for
 * the activity's BOM items. In detail mode it also collects incoming, consumption and demand
 * records across activities. It passes them either to the vertical filler, which writes one row
 * per trend record, or to the horizontal filler, which pivots each item into one column per
 * calendar day. InventoryDataGrid_Load must run first so that the grid and its toolbar switches
 * exist.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.view.form;
using System.Data;

namespace SyncPlanLite
{
    public partial class SmartGanttForm : XtraUserControl
    {
        /// <summary>
        /// Redraws the inventory chart curve only when chart mode is on, the grid toggle is off and
        /// at least one node is selected. Only the first selected node's activity is charted.
        /// </summary>
        protected void InvRealValueToggleSwitchItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            var selectedNodes = mainGantt.GetSelectedNodeCollection();
            if (invChartBtn.Checked && !invGridToggleSwitch.Checked && selectedNodes.Count != 0)
            {
                Activity activity = GetActivity(mainGantt.GetFirstSelectNode());
                AddInventoryChartCurve(activity);
            }
        }

        /// <summary>
        /// Switches the grid dock area into inventory mode: other grid buttons and switches are
        /// unchecked, the activity grid is hidden, the dock layout is reloaded and the grid is
        /// filled for the current selection.
        /// </summary>
        public virtual void ShowInvGridPanel()
        {
            customUIBtn.Checked = false;
            activityDataGrid.Visible = false;
            gridViewBtn.Checked = false;
            multiDataGridBtn.Checked = false;
            multiDataGrid.GetBarToggleSwitchItem1().Checked = false;
            multiDataGrid.GetBarToggleSwitchItem2().Checked = false;
            hybridView.HybridViewBtnChecked(false);
            inventoryDataGrid.Visible = true;

            // The flag stays false from here until after the layout reload and the queued
            // ForceInitialize, and is set back to true at the end of this sequence.
            SaveDockLayoutFlag = false;
            UpdateDockLayoutBegin();
            try
            {
                // These four visibilities are read before LoadDockLayout and written back after
                // it, so the reload forces only gridDockPanel visible and leaves the other panels
                // as the user had them.
                DockVisibility mainGanttVisibility = propertyDockPanel.Visibility;
                DockVisibility subGridVisibility = subGridDockPanel.Visibility;
                DockVisibility hybridVisibility = hybridDockPanel.Visibility;
                DockVisibility resourceProperyVisibility = resourcePropertyDockPanel.Visibility;
                LoadDockLayout();
                gridDockPanel.Visibility = DockVisibility.Visible;
                propertyDockPanel.Visibility = mainGanttVisibility;
                subGridDockPanel.Visibility = subGridVisibility;
                hybridDockPanel.Visibility = hybridVisibility;
                resourcePropertyDockPanel.Visibility = resourceProperyVisibility;
            }
            finally
            {
                // Runs in finally so every UpdateDockLayoutBegin is paired with an End even if
                // LoadDockLayout throws.
                UpdateDockLayoutEnd();
            }

            // BeginInvoke queues ForceInitialize on the message loop, so it runs after this method
            // has finished, including the flag reset and the grid search.
            BeginInvoke(new Action(() =>
            {
                dockManager1.ForceInitialize();
            }));

            SaveDockLayoutFlag = true;
            gridPanel.Show();
            SearchInvGrid();
        }

        public virtual void HideInvGridPanel()
        {
            // Empties the shared DataTable so the next ShowInvGridPanel starts with no rows until
            // SearchInvGrid refills it.
            inventoryDataGrid.DataSource.Clear();
            inventoryDataGrid.Visible = false;
            activityDataGrid.Visible = true;
            HideGridPanel();
        }

        protected virtual void InventoryDataGrid_Load(object sender, EventArgs e)
        {
            // Column definitions for the vertical layout: code 130, name 150, start time 120 and
            // quantity 120 wide. The same widths and caption keys are reapplied in
            // ApplyVerticalInventoryGridColumns after a schema rebuild.
            var columns = new[]
            {
                new ActivityDataGridColumn("itemCode"  , null                    , null, "String"  , null            , 130, false, true, true, null),
                new ActivityDataGridColumn("itemName"  , null                    , null, "String"  , null            , 150, false, true, true, null),
                new ActivityDataGridColumn("startTime" , "inventoryStartTime"    , null, "DateTime", "yy-MM-dd HH:mm", 120, false, true, false, null),
                new ActivityDataGridColumn("quantity"  , "inventoryQuantity"     , null, "Decimal" , "#,##0"         , 120, false, true, false, null),
            };
            inventoryDataGrid.Initialize(this, SystemConfig, columns, TextExtender, new List<ToolStripItem>());
            inventoryDataGrid.InitializeInventoryModeToolBar();
            // The toolbar may not supply either switch. Events are attached only when a switch
            // exists, and SearchInvGrid reads both through ?., so a missing switch counts as
            // unchecked.
            invGridOrientationSwitch = inventoryDataGrid.GetInvOrientationItem();
            if (invGridOrientationSwitch != null)
            {
                invGridOrientationSwitch.CheckedChanged += new ItemClickEventHandler(InvGridOrientationSwitch_CheckedChanged);
            }
            invGridShowDetailSwitch = inventoryDataGrid.GetInvShowDetailItem();
            if (invGridShowDetailSwitch != null)
            {
                invGridShowDetailSwitch.CheckedChanged += new ItemClickEventHandler(InvGridShowDetailSwitch_CheckedChanged);
            }
        }

        public virtual void SearchInvGrid()
        {
            Cursor.Current = Cursors.WaitCursor;

            // With no selection, the user gets a notification and the grid keeps its previous
            // contents.
            if (mainGantt.GetFirstSelectNode() == null)
            {
                PopupInformationNotification("SelectActivityInvChart");
                return;
            }

            Activity activity = GetActivity(mainGantt.GetFirstSelectNode());

            if (activity == null)
            {
                return;
            }

            var boms = activity.Boms;

            List<InventoryTrend> source = new();
            List<InventoryTrend> incomingSource = new();
            List<InventoryTrend> consumeSource = new();

            // Detail rows need both switches checked, so vertical mode never builds incoming or
            // consumption data.
            var showDetail = invGridOrientationSwitch?.Checked == true && invGridShowDetailSwitch?.Checked == true;

            // The HashSet holds each BOM and coproduct item code once. It filters the per-activity
            // consume and produce trends below to the items relevant to this activity.
            var targetItemCodes = boms.Select(b => b.ItemCode).ToHashSet();
            foreach (var co in activity.BomCoproducts)
            {
                targetItemCodes.Add(co.ItemCode);
            }

            foreach (var bom in boms)
            {
                // Each item's trend is sorted by StartTime, but source is the items' lists
                // concatenated in BOM order, so it is ordered only within each item.
                var inventoryTrend = Model.GetInventoryTrend(bom.ItemCode).OrderBy(it => it.StartTime);
                source.AddRange(inventoryTrend);

                if (showDetail)
                {
                    incomingSource.AddRange(Model.GetIncomingInventory(bom.ItemCode));
                }
            }

            if (showDetail)
            {
                var displayUnCriticalItemInventory = Model.GetParameterDisplayUnCriticalItemInventory();
                // Replication activities and those whose ResourceCode is "unassigned" are skipped.
                // Consumption is recorded at each activity's StartTime and production at its
                // EndTime, passed through an identity quantity mapping.
                var activities = Model.GetActivitiesExceptReplication().Where(a => a.ResourceCode != "unassigned").ToList();

                foreach (var a in activities)
                {
                    consumeSource.AddRange(Model.AddInventoryTrends(a, a.Consume, a.StartTime, displayUnCriticalItemInventory, d => d).Where(t => targetItemCodes.Contains(t.ItemCode)));
                    incomingSource.AddRange(Model.AddInventoryTrends(a, a.Produce, a.EndTime, displayUnCriticalItemInventory, d => d).Where(t => targetItemCodes.Contains(t.ItemCode)));
                }

                foreach (var itemCode in targetItemCodes)
                {
                    // Demand records for every target item are counted together with consumption.
                    consumeSource.AddRange(Model.GetDemandInventories(itemCode));
                }

                // Coproduct trends and incoming records join the lists only in detail mode, so
                // otherwise the grid shows BOM items alone.
                foreach (BomCoproduct coproduct in activity.BomCoproducts)
                {
                    source.AddRange(Model.GetInventoryTrend(coproduct.ItemCode).OrderBy(it => it.StartTime));
                    incomingSource.AddRange(Model.GetIncomingInventory(coproduct.ItemCode));
                }
            }

            if (invGridOrientationSwitch?.Checked == true)
            {
                // Without detail, null is passed for both extra lists, and the horizontal filler
                // treats null incoming as no detail rows.
                SetInventoryDataGridHorizontal(source, showDetail ? incomingSource : null, showDetail ? consumeSource : null);
            }
            else
            {
                SetInventoryDataGridDataSource(source);
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Fills the vertical layout with one row per trend record, using columns itemCode,
        /// itemName, startTime and quantity.
        /// </summary>
        public void SetInventoryDataGridDataSource(List<InventoryTrend> inventoryTrends)
        {
            var dataTable = inventoryDataGrid.DataSource;
            // A missing startTime column means the horizontal filler last rebuilt the schema, so
            // the four vertical columns are recreated. DataSource is then read again in case the
            // rebuild replaced the table.
            if (!dataTable.Columns.Contains("startTime"))
            {
                inventoryDataGrid.RebuildDataTableSchema(dt =>
                {
                    dt.Columns.Add(new DataColumn("itemCode", typeof(string)));
                    dt.Columns.Add(new DataColumn("itemName", typeof(string)));
                    dt.Columns.Add(new DataColumn("startTime", typeof(DateTime)));
                    dt.Columns.Add(new DataColumn("quantity", typeof(decimal)));
                });
                dataTable = inventoryDataGrid.DataSource;
            }
            ApplyVerticalInventoryGridColumns(inventoryDataGrid.GetGridView());
            // Clears any row filter left on the view so that every loaded row is visible.
            dataTable.DefaultView.RowFilter = null;
            dataTable.Clear();
            // BeginLoadData and EndLoadData bracket the bulk add. The row values follow the column
            // order added above.
            dataTable.BeginLoadData();
            foreach (var it in inventoryTrends)
            {
                dataTable.Rows.Add(it.ItemCode, it.ItemName, it.StartTime, it.Quantity);
            }
            dataTable.EndLoadData();
            inventoryDataGrid.DataSource = dataTable;
        }

        /// <summary>
        /// Pivots trends into one row per item with a column per day. When incomingTrends is
        /// non-null, each item also gets an incoming row and a consume row, marked by a rowType
        /// column.
        /// </summary>
        private void SetInventoryDataGridHorizontal(List<InventoryTrend> inventoryTrends, List<InventoryTrend> incomingTrends = null, List<InventoryTrend> consumeTrends = null)
        {
            var showDetail = incomingTrends != null;
            var dateColNames = GetInventoryHorizontalDateColumns(inventoryTrends, incomingTrends, consumeTrends);

            // The quantity for each item and day is taken from that day's latest trend record. For
            // example, records of 50 at 09:00 and 30 at 17:00 on the same day give 30.
            var trendByDateByItem = inventoryTrends.GroupBy(it => it.ItemCode)
                .ToDictionary(g => g.Key, g => g.GroupBy(it => it.StartTime.Date.ToString("yyyy-MM-dd"))
                    .ToDictionary(d => d.Key, d => d.OrderBy(it => it.StartTime).Last().Quantity));

            // Incoming and consumption values are summed per item and day. For example, receipts
            // of 10 and 5 on one day give 15.
            var incomingByDateByItem = incomingTrends?
                .GroupBy(it => it.ItemCode)
                .ToDictionary(g => g.Key, g => g.GroupBy(it => it.StartTime.Date.ToString("yyyy-MM-dd"))
                    .ToDictionary(d => d.Key, d => d.Sum(it => it.Quantity)));

            var consumeByDateByItem = consumeTrends?
                .GroupBy(it => it.ItemCode)
                .ToDictionary(g => g.Key, g => g.GroupBy(it => it.StartTime.Date.ToString("yyyy-MM-dd"))
                    .ToDictionary(d => d.Key, d => d.Sum(it => it.Quantity)));

            // Rows come only from items that have inventory trends. An item with only incoming or
            // consume records gets no row.
            var itemInfos = inventoryTrends.GroupBy(it => new { it.ItemCode, it.ItemName }).Select(g => g.Key).ToList();

            inventoryDataGrid.RebuildDataTableSchema(dataTable =>
            {
                dataTable.Columns.Add(new DataColumn("itemCode", typeof(string)));
                dataTable.Columns.Add(new DataColumn("itemName", typeof(string)));
                if (showDetail) dataTable.Columns.Add(new DataColumn("rowType", typeof(string)));
                foreach (var dateColName in dateColNames)
                {
                    dataTable.Columns.Add(new DataColumn(dateColName, typeof(decimal)));
                }
                dataTable.BeginLoadData();
                foreach (var info in itemInfos.OrderBy(i => i.ItemCode))
                {
                    trendByDateByItem.TryGetValue(info.ItemCode, out var dateDict);
                    var trendRow = dataTable.NewRow();
                    trendRow["itemCode"] = info.ItemCode;
                    trendRow["itemName"] = info.ItemName ?? string.Empty;
                    if (showDetail) trendRow["rowType"] = "재고";
                    // lastValue carries the balance forward across days without a record, and days
                    // before an item's first record show 0. With days D1, D2 and D3 and one record
                    // of 40 on D2, the row reads 0, 40, 40.
                    decimal lastValue = 0;
                    foreach (var dateColName in dateColNames)
                    {
                        if (dateDict != null && dateDict.TryGetValue(dateColName, out var val))
                            lastValue = val;
                        trendRow[dateColName] = lastValue;
                    }
                    dataTable.Rows.Add(trendRow);

                    if (showDetail)
                    {
                        // Unlike the trend row, incoming and consume days without records show 0
                        // and are not carried forward.
                        Dictionary<string, decimal> incomingDict = null;
                        incomingByDateByItem?.TryGetValue(info.ItemCode, out incomingDict);
                        var incomingRow = dataTable.NewRow();
                        incomingRow["itemCode"] = info.ItemCode;
                        incomingRow["itemName"] = info.ItemName ?? string.Empty;
                        incomingRow["rowType"] = "입고";
                        foreach (var dateColName in dateColNames)
                        {
                            incomingRow[dateColName] = incomingDict != null && incomingDict.TryGetValue(dateColName, out var val) ? val : 0;
                        }
                        dataTable.Rows.Add(incomingRow);

                        Dictionary<string, decimal> consumeDict = null;
                        consumeByDateByItem?.TryGetValue(info.ItemCode, out consumeDict);
                        var consumeRow = dataTable.NewRow();
                        consumeRow["itemCode"] = info.ItemCode;
                        consumeRow["itemName"] = info.ItemName ?? string.Empty;
                        consumeRow["rowType"] = "사용";
                        foreach (var dateColName in dateColNames)
                        {
                            consumeRow[dateColName] = consumeDict != null && consumeDict.TryGetValue(dateColName, out var val) ? val : 0;
                        }
                        dataTable.Rows.Add(consumeRow);
                    }
                }

                dataTable.EndLoadData();
            });

            // Columns are styled after the rebuild because the grid's columns follow the new
            // schema.
            var gridView = inventoryDataGrid.GetGridView();
            ApplyHorizontalInventoryGridColumns(gridView, dateColNames, showDetail);
        }

        private void ApplyHorizontalInventoryGridColumns(GridView gridView, List<string> dateColNames, bool showDetail = false)
        {
            // Cell merging is on only in detail mode, so an item's three consecutive rows share
            // one code cell and one name cell. The rowType and day columns are never merged.
            gridView.OptionsView.AllowCellMerge = showDetail;

            ApplyInventoryFixedColumn(gridView, "itemCode", 130, TextExtender?.GetString("itemCode"));
            ApplyInventoryFixedColumn(gridView, "itemName", 150, TextExtender?.GetString("itemName"));
            if (showDetail)
            {
                var itemCodeCol = gridView.Columns["itemCode"];
                if (itemCodeCol != null) itemCodeCol.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.True;
                var itemNameCol = gridView.Columns["itemName"];
                if (itemNameCol != null) itemNameCol.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.True;

                var rowTypeCol = gridView.Columns["rowType"];
                if (rowTypeCol != null)
                {
                    rowTypeCol.Width = 50;
                    // The row-type column has a blank header. Its cells carry the row labels set
                    // in SetInventoryDataGridHorizontal.
                    rowTypeCol.Caption = " ";
                    rowTypeCol.OptionsColumn.AllowEdit = false;
                    rowTypeCol.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                    rowTypeCol.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
                }
            }

            foreach (var dateColName in dateColNames)
            {
                var col = gridView.Columns[dateColName];
                // A day with no matching grid column is skipped rather than failing.
                if (col == null) continue;
                col.Width = 100;
                col.OptionsColumn.AllowEdit = false;
                col.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                col.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                col.DisplayFormat.FormatString = "#,##0";
                col.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            }
        }

        private void ApplyVerticalInventoryGridColumns(GridView gridView)
        {
            // In the vertical layout merging is always on, so consecutive records of one item
            // share their code and name cells while time and quantity stay per row.
            gridView.OptionsView.AllowCellMerge = true;
            ApplyInventoryFixedColumn(gridView, "itemCode", 130, TextExtender?.GetString("itemCode"));
            ApplyInventoryFixedColumn(gridView, "itemName", 150, TextExtender?.GetString("itemName"));

            var itemCodeCol = gridView.Columns["itemCode"];
            if (itemCodeCol != null) itemCodeCol.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.True;
            var itemNameCol = gridView.Columns["itemName"];
            if (itemNameCol != null) itemNameCol.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.True;

            var startTimeCol = gridView.Columns["startTime"];
            if (startTimeCol != null)
            {
                startTimeCol.Width = 120;
                startTimeCol.OptionsColumn.AllowEdit = false;
                startTimeCol.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                // Falls back to an empty caption when TextExtender is null.
                startTimeCol.Caption = TextExtender?.GetString("inventoryStartTime") ?? string.Empty;
                startTimeCol.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                startTimeCol.DisplayFormat.FormatString = "yy-MM-dd HH:mm";
                startTimeCol.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            }

            var quantityCol = gridView.Columns["quantity"];
            if (quantityCol != null)
            {
                quantityCol.Width = 120;
                quantityCol.OptionsColumn.AllowEdit = false;
                quantityCol.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                quantityCol.Caption = TextExtender?.GetString("inventoryQuantity") ?? string.Empty;
                quantityCol.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                quantityCol.DisplayFormat.FormatString = "#,##0";
                quantityCol.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            }
        }

        /// <summary>
        /// Applies the shared width, read-only and centered-header settings. A missing column is a
        /// no-op, and a null caption keeps the column's current caption.
        /// </summary>
        private void ApplyInventoryFixedColumn(GridView gridView, string fieldName, int width, string caption)
        {
            var col = gridView.Columns[fieldName];
            if (col == null) return;

            col.Width = width;
            col.OptionsColumn.AllowEdit = false;
            col.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            if (caption != null) col.Caption = caption;
        }

        private List<string> GetInventoryHorizontalDateColumns(List<InventoryTrend> inventoryTrends, List<InventoryTrend> incomingTrends = null, List<InventoryTrend> consumeTrends = null)
        {
            // The HashSet removes duplicate days across the three lists. The yyyy-MM-dd keys sort
            // as plain strings in chronological order, so the returned list runs from the earliest
            // day to the latest.
            var dates = inventoryTrends.Select(it => it.StartTime.Date.ToString("yyyy-MM-dd")).ToHashSet();
            if (incomingTrends != null)
            {
                foreach (var it in incomingTrends)
                    dates.Add(it.StartTime.Date.ToString("yyyy-MM-dd"));
            }
            if (consumeTrends != null)
            {
                foreach (var it in consumeTrends)
                    dates.Add(it.StartTime.Date.ToString("yyyy-MM-dd"));
            }
            return dates.OrderBy(d => d).ToList();
        }

        protected virtual void SettingBtn_ItemClick(object sender, EventArgs e)
        {
            // Opens the settings form on the Gantt tab with the result of UserConfig.Clone().
            ShowSettingForm(NewSettingForm(UserConfig.Clone(), SettingForm.TabPages.GanttTabPage));
        }
    }
}
