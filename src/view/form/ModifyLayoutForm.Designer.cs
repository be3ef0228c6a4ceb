namespace SyncPlanLite.view.form
{
    partial class ModifyLayoutForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModifyLayoutForm));
            dataTable = new System.Data.DataTable();
            idDataColumn = new System.Data.DataColumn();
            nameDataColumn = new System.Data.DataColumn();
            mainPanel = new System.Windows.Forms.Panel();
            mainTablePanel = new DevExpress.Utils.Layout.TablePanel();
            resourceMoveTablePanel = new DevExpress.Utils.Layout.TablePanel();
            resourceMoveLeftTablePanel = new DevExpress.Utils.Layout.TablePanel();
            barDockControl12 = new DevExpress.XtraBars.BarDockControl();
            barManager4 = new DevExpress.XtraBars.BarManager(components);
            bar5 = new DevExpress.XtraBars.Bar();
            removeBtn = new DevExpress.XtraBars.BarButtonItem();
            barDockControl10 = new DevExpress.XtraBars.BarDockControl();
            barDockControl11 = new DevExpress.XtraBars.BarDockControl();
            barDockControl13 = new DevExpress.XtraBars.BarDockControl();
            resourceMoveRightTablePanel = new DevExpress.Utils.Layout.TablePanel();
            barDockControl8 = new DevExpress.XtraBars.BarDockControl();
            barManager3 = new DevExpress.XtraBars.BarManager(components);
            bar4 = new DevExpress.XtraBars.Bar();
            addBtn = new DevExpress.XtraBars.BarButtonItem();
            barDockControl6 = new DevExpress.XtraBars.BarDockControl();
            barDockControl7 = new DevExpress.XtraBars.BarDockControl();
            barDockControl9 = new DevExpress.XtraBars.BarDockControl();
            selectedDivisionCodeGroupControl = new DevExpress.XtraEditors.GroupControl();
            selectResourceListBox = new DevExpress.XtraEditors.ListBoxControl();
            barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            barManager2 = new DevExpress.XtraBars.BarManager(components);
            bar3 = new DevExpress.XtraBars.Bar();
            upBtn = new DevExpress.XtraBars.BarButtonItem();
            downBtn = new DevExpress.XtraBars.BarButtonItem();
            barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            allDivisionCodeGroupControl = new DevExpress.XtraEditors.GroupControl();
            resourceListBox = new DevExpress.XtraEditors.ListBoxControl();
            layoutNameGroupControl = new DevExpress.XtraEditors.GroupControl();
            gridControl = new DevExpress.XtraGrid.GridControl();
            gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            idColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            nameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            barDockControl5 = new DevExpress.XtraBars.BarDockControl();
            barManager1 = new DevExpress.XtraBars.BarManager(components);
            bar2 = new DevExpress.XtraBars.Bar();
            addLayoutBtn = new DevExpress.XtraBars.BarButtonItem();
            removeLayoutBtn = new DevExpress.XtraBars.BarButtonItem();
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            ((System.ComponentModel.ISupportInitialize)dataTable).BeginInit();
            mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)mainTablePanel).BeginInit();
            mainTablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)resourceMoveTablePanel).BeginInit();
            resourceMoveTablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)resourceMoveLeftTablePanel).BeginInit();
            resourceMoveLeftTablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)barManager4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)resourceMoveRightTablePanel).BeginInit();
            resourceMoveRightTablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)barManager3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)selectedDivisionCodeGroupControl).BeginInit();
            selectedDivisionCodeGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)selectResourceListBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)barManager2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)allDivisionCodeGroupControl).BeginInit();
            allDivisionCodeGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)resourceListBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutNameGroupControl).BeginInit();
            layoutNameGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
            SuspendLayout();
            // 
            // dataTable
            // 
            dataTable.Columns.AddRange(new System.Data.DataColumn[] { idDataColumn, nameDataColumn });
            // 
            // idDataColumn
            // 
            idDataColumn.ColumnName = "Id";
            idDataColumn.DataType = typeof(int);
            // 
            // nameDataColumn
            // 
            nameDataColumn.ColumnName = "Name";
            // 
            // mainPanel
            // 
            mainPanel.Controls.Add(mainTablePanel);
            mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            mainPanel.Location = new System.Drawing.Point(10, 11);
            mainPanel.Name = "mainPanel";
            mainPanel.Size = new System.Drawing.Size(800, 431);
            mainPanel.TabIndex = 14;
            // 
            // mainTablePanel
            // 
            mainTablePanel.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 10F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F) });
            mainTablePanel.Controls.Add(resourceMoveTablePanel);
            mainTablePanel.Controls.Add(selectedDivisionCodeGroupControl);
            mainTablePanel.Controls.Add(allDivisionCodeGroupControl);
            mainTablePanel.Controls.Add(layoutNameGroupControl);
            mainTablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            mainTablePanel.Location = new System.Drawing.Point(0, 0);
            mainTablePanel.Name = "mainTablePanel";
            mainTablePanel.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F) });
            mainTablePanel.Size = new System.Drawing.Size(800, 431);
            mainTablePanel.TabIndex = 0;
            // 
            // resourceMoveTablePanel
            // 
            mainTablePanel.SetColumn(resourceMoveTablePanel, 2);
            resourceMoveTablePanel.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F) });
            resourceMoveTablePanel.Controls.Add(resourceMoveLeftTablePanel);
            resourceMoveTablePanel.Controls.Add(resourceMoveRightTablePanel);
            resourceMoveTablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            resourceMoveTablePanel.Location = new System.Drawing.Point(495, 3);
            resourceMoveTablePanel.Name = "resourceMoveTablePanel";
            mainTablePanel.SetRow(resourceMoveTablePanel, 0);
            resourceMoveTablePanel.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 182F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F) });
            resourceMoveTablePanel.Size = new System.Drawing.Size(56, 425);
            resourceMoveTablePanel.TabIndex = 6;
            // 
            // resourceMoveLeftTablePanel
            // 
            resourceMoveTablePanel.SetColumn(resourceMoveLeftTablePanel, 0);
            resourceMoveLeftTablePanel.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 5F) });
            resourceMoveLeftTablePanel.Controls.Add(barDockControl12);
            resourceMoveLeftTablePanel.Controls.Add(barDockControl13);
            resourceMoveLeftTablePanel.Controls.Add(barDockControl11);
            resourceMoveLeftTablePanel.Controls.Add(barDockControl10);
            resourceMoveLeftTablePanel.Dock = System.Windows.Forms.DockStyle.Top;
            resourceMoveLeftTablePanel.Location = new System.Drawing.Point(3, 198);
            resourceMoveLeftTablePanel.Name = "resourceMoveLeftTablePanel";
            resourceMoveTablePanel.SetRow(resourceMoveLeftTablePanel, 1);
            resourceMoveLeftTablePanel.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F) });
            resourceMoveLeftTablePanel.Size = new System.Drawing.Size(50, 37);
            resourceMoveLeftTablePanel.TabIndex = 15;
            // 
            // barDockControl12
            // 
            barDockControl12.CausesValidation = false;
            barDockControl12.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControl12.Location = new System.Drawing.Point(10, 11);
            barDockControl12.Manager = barManager4;
            barDockControl12.Size = new System.Drawing.Size(0, 472);
            // 
            // barManager4
            // 
            barManager4.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar5 });
            barManager4.DockControls.Add(barDockControl10);
            barManager4.DockControls.Add(barDockControl11);
            barManager4.DockControls.Add(barDockControl12);
            barManager4.DockControls.Add(barDockControl13);
            barManager4.Form = resourceMoveLeftTablePanel;
            barManager4.Items.AddRange(new DevExpress.XtraBars.BarItem[] { removeBtn });
            barManager4.MainMenu = bar5;
            barManager4.MaxItemId = 2;
            // 
            // bar5
            // 
            bar5.BarName = "Main menu";
            bar5.DockCol = 0;
            bar5.DockRow = 0;
            bar5.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar5.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(removeBtn) });
            bar5.OptionsBar.AllowQuickCustomization = false;
            bar5.OptionsBar.DrawBorder = false;
            bar5.OptionsBar.DrawDragBorder = false;
            bar5.OptionsBar.RotateWhenVertical = false;
            bar5.Text = "Main menu";
            // 
            // removeBtn
            // 
            removeBtn.Id = 0;
            removeBtn.Name = "removeBtn";
            removeBtn.ItemClick += RemoveBtn_ItemClick;
            // 
            // barDockControl10
            // 
            barDockControl10.CausesValidation = false;
            barDockControl10.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControl10.Location = new System.Drawing.Point(10, 11);
            barDockControl10.Manager = barManager4;
            barDockControl10.Size = new System.Drawing.Size(2295, 33);
            // 
            // barDockControl11
            // 
            barDockControl11.CausesValidation = false;
            barDockControl11.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControl11.Location = new System.Drawing.Point(10, 483);
            barDockControl11.Manager = barManager4;
            barDockControl11.Size = new System.Drawing.Size(2295, 0);
            // 
            // barDockControl13
            // 
            barDockControl13.CausesValidation = false;
            barDockControl13.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControl13.Location = new System.Drawing.Point(2305, 11);
            barDockControl13.Manager = barManager4;
            barDockControl13.Size = new System.Drawing.Size(0, 472);
            // 
            // resourceMoveRightTablePanel
            // 
            resourceMoveTablePanel.SetColumn(resourceMoveRightTablePanel, 0);
            resourceMoveRightTablePanel.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F) });
            resourceMoveRightTablePanel.Controls.Add(barDockControl8);
            resourceMoveRightTablePanel.Controls.Add(barDockControl9);
            resourceMoveRightTablePanel.Controls.Add(barDockControl7);
            resourceMoveRightTablePanel.Controls.Add(barDockControl6);
            resourceMoveRightTablePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            resourceMoveRightTablePanel.Location = new System.Drawing.Point(3, 152);
            resourceMoveRightTablePanel.Name = "resourceMoveRightTablePanel";
            resourceMoveTablePanel.SetRow(resourceMoveRightTablePanel, 0);
            resourceMoveRightTablePanel.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F) });
            resourceMoveRightTablePanel.Size = new System.Drawing.Size(50, 40);
            resourceMoveRightTablePanel.TabIndex = 0;
            // 
            // barDockControl8
            // 
            barDockControl8.CausesValidation = false;
            barDockControl8.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControl8.Location = new System.Drawing.Point(10, 11);
            barDockControl8.Manager = barManager3;
            barDockControl8.Size = new System.Drawing.Size(0, 472);
            // 
            // barManager3
            // 
            barManager3.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar4 });
            barManager3.DockControls.Add(barDockControl6);
            barManager3.DockControls.Add(barDockControl7);
            barManager3.DockControls.Add(barDockControl8);
            barManager3.DockControls.Add(barDockControl9);
            barManager3.Form = resourceMoveRightTablePanel;
            barManager3.Items.AddRange(new DevExpress.XtraBars.BarItem[] { addBtn });
            barManager3.MainMenu = bar4;
            barManager3.MaxItemId = 1;
            // 
            // bar4
            // 
            bar4.BarName = "Main menu";
            bar4.DockCol = 0;
            bar4.DockRow = 0;
            bar4.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(addBtn) });
            bar4.OptionsBar.AllowQuickCustomization = false;
            bar4.OptionsBar.DrawBorder = false;
            bar4.OptionsBar.DrawDragBorder = false;
            bar4.OptionsBar.RotateWhenVertical = false;
            bar4.Text = "Main menu";
            // 
            // addBtn
            // 
            addBtn.Id = 0;
            addBtn.Name = "addBtn";
            addBtn.ItemClick += AddBtn_ItemClick;
            // 
            // barDockControl6
            // 
            barDockControl6.CausesValidation = false;
            barDockControl6.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControl6.Location = new System.Drawing.Point(10, 11);
            barDockControl6.Manager = barManager3;
            barDockControl6.Size = new System.Drawing.Size(2759, 33);
            // 
            // barDockControl7
            // 
            barDockControl7.CausesValidation = false;
            barDockControl7.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControl7.Location = new System.Drawing.Point(10, 483);
            barDockControl7.Manager = barManager3;
            barDockControl7.Size = new System.Drawing.Size(2759, 0);
            // 
            // barDockControl9
            // 
            barDockControl9.CausesValidation = false;
            barDockControl9.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControl9.Location = new System.Drawing.Point(2769, 11);
            barDockControl9.Manager = barManager3;
            barDockControl9.Size = new System.Drawing.Size(0, 472);
            // 
            // selectedDivisionCodeGroupControl
            // 
            mainTablePanel.SetColumn(selectedDivisionCodeGroupControl, 3);
            selectedDivisionCodeGroupControl.Controls.Add(selectResourceListBox);
            selectedDivisionCodeGroupControl.Controls.Add(barDockControl3);
            selectedDivisionCodeGroupControl.Controls.Add(barDockControl4);
            selectedDivisionCodeGroupControl.Controls.Add(barDockControl2);
            selectedDivisionCodeGroupControl.Controls.Add(barDockControl1);
            selectedDivisionCodeGroupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            selectedDivisionCodeGroupControl.Location = new System.Drawing.Point(557, 3);
            selectedDivisionCodeGroupControl.Name = "selectedDivisionCodeGroupControl";
            mainTablePanel.SetRow(selectedDivisionCodeGroupControl, 0);
            selectedDivisionCodeGroupControl.Size = new System.Drawing.Size(240, 425);
            selectedDivisionCodeGroupControl.TabIndex = 5;
            selectedDivisionCodeGroupControl.Text = "선택한 부서";
            // 
            // selectResourceListBox
            // 
            selectResourceListBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            selectResourceListBox.Location = new System.Drawing.Point(2, 50);
            selectResourceListBox.Name = "selectResourceListBox";
            selectResourceListBox.Size = new System.Drawing.Size(236, 373);
            selectResourceListBox.TabIndex = 2;
            // 
            // barDockControl3
            // 
            barDockControl3.CausesValidation = false;
            barDockControl3.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControl3.Location = new System.Drawing.Point(2, 55);
            barDockControl3.Manager = barManager2;
            barDockControl3.Size = new System.Drawing.Size(0, 368);
            // 
            // barManager2
            // 
            barManager2.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar3 });
            barManager2.DockControls.Add(barDockControl1);
            barManager2.DockControls.Add(barDockControl2);
            barManager2.DockControls.Add(barDockControl3);
            barManager2.DockControls.Add(barDockControl4);
            barManager2.Form = selectedDivisionCodeGroupControl;
            barManager2.Items.AddRange(new DevExpress.XtraBars.BarItem[] { upBtn, downBtn });
            barManager2.MainMenu = bar3;
            barManager2.MaxItemId = 2;
            // 
            // bar3
            // 
            bar3.BarName = "Main menu";
            bar3.DockCol = 0;
            bar3.DockRow = 0;
            bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(upBtn), new DevExpress.XtraBars.LinkPersistInfo(downBtn) });
            bar3.OptionsBar.AllowQuickCustomization = false;
            bar3.OptionsBar.DrawBorder = false;
            bar3.OptionsBar.DrawDragBorder = false;
            bar3.OptionsBar.RotateWhenVertical = false;
            bar3.Text = "Main menu";
            // 
            // upBtn
            // 
            upBtn.Id = 0;
            upBtn.Name = "upBtn";
            upBtn.ItemClick += UpBtn_ItemClick;
            // 
            // downBtn
            // 
            downBtn.Id = 1;
            downBtn.Name = "downBtn";
            downBtn.ItemClick += DownBtn_ItemClick;
            // 
            // barDockControl1
            // 
            barDockControl1.CausesValidation = false;
            barDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControl1.Location = new System.Drawing.Point(2, 22);
            barDockControl1.Manager = barManager2;
            barDockControl1.Size = new System.Drawing.Size(236, 33);
            // 
            // barDockControl2
            // 
            barDockControl2.CausesValidation = false;
            barDockControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControl2.Location = new System.Drawing.Point(2, 423);
            barDockControl2.Manager = barManager2;
            barDockControl2.Size = new System.Drawing.Size(236, 0);
            // 
            // barDockControl4
            // 
            barDockControl4.CausesValidation = false;
            barDockControl4.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControl4.Location = new System.Drawing.Point(238, 55);
            barDockControl4.Manager = barManager2;
            barDockControl4.Size = new System.Drawing.Size(0, 368);
            // 
            // allDivisionCodeGroupControl
            // 
            mainTablePanel.SetColumn(allDivisionCodeGroupControl, 1);
            allDivisionCodeGroupControl.Controls.Add(resourceListBox);
            allDivisionCodeGroupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            allDivisionCodeGroupControl.Location = new System.Drawing.Point(249, 3);
            allDivisionCodeGroupControl.Name = "allDivisionCodeGroupControl";
            mainTablePanel.SetRow(allDivisionCodeGroupControl, 0);
            allDivisionCodeGroupControl.Size = new System.Drawing.Size(240, 425);
            allDivisionCodeGroupControl.TabIndex = 4;
            allDivisionCodeGroupControl.Text = "전체 부서";
            // 
            // resourceListBox
            // 
            resourceListBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            resourceListBox.Location = new System.Drawing.Point(2, 50);
            resourceListBox.Name = "resourceListBox";
            resourceListBox.Size = new System.Drawing.Size(236, 373);
            resourceListBox.TabIndex = 1;
            // 
            // layoutNameGroupControl
            // 
            mainTablePanel.SetColumn(layoutNameGroupControl, 0);
            layoutNameGroupControl.Controls.Add(gridControl);
            layoutNameGroupControl.Controls.Add(barDockControl5);
            layoutNameGroupControl.Controls.Add(barDockControlLeft);
            layoutNameGroupControl.Controls.Add(barDockControlRight);
            layoutNameGroupControl.Controls.Add(barDockControlBottom);
            layoutNameGroupControl.Controls.Add(barDockControlTop);
            layoutNameGroupControl.Location = new System.Drawing.Point(3, 3);
            layoutNameGroupControl.Name = "layoutNameGroupControl";
            mainTablePanel.SetRow(layoutNameGroupControl, 0);
            layoutNameGroupControl.Size = new System.Drawing.Size(240, 425);
            layoutNameGroupControl.TabIndex = 3;
            layoutNameGroupControl.Text = "저장화면 명";
            // 
            // gridControl
            // 
            gridControl.DataSource = dataTable;
            gridControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            gridControl.Location = new System.Drawing.Point(2, 50);
            gridControl.MainView = gridView;
            gridControl.Name = "gridControl";
            gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemTextEdit1 });
            gridControl.Size = new System.Drawing.Size(236, 373);
            gridControl.TabIndex = 2;
            gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView });
            // 
            // gridView
            // 
            gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { idColumn, nameColumn });
            gridView.DetailHeight = 375;
            gridView.GridControl = gridControl;
            gridView.Name = "gridView";
            gridView.OptionsView.ShowColumnHeaders = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.FocusedRowChanged += GridView_FocusedRowChanged;
            gridView.CellValueChanged += GridView_CellValueChanged;
            // 
            // idColumn
            // 
            idColumn.FieldName = "Id";
            idColumn.Name = "idColumn";
            // 
            // nameColumn
            // 
            nameColumn.ColumnEdit = repositoryItemTextEdit1;
            nameColumn.FieldName = "Name";
            nameColumn.Name = "nameColumn";
            nameColumn.Visible = true;
            nameColumn.VisibleIndex = 0;
            // 
            // repositoryItemTextEdit1
            // 
            repositoryItemTextEdit1.AutoHeight = false;
            repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // barDockControl5
            // 
            barDockControl5.CausesValidation = false;
            barDockControl5.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControl5.Location = new System.Drawing.Point(2, 55);
            barDockControl5.Manager = barManager1;
            barDockControl5.Size = new System.Drawing.Size(236, 0);
            // 
            // barManager1
            // 
            barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar2 });
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.Form = layoutNameGroupControl;
            barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] { addLayoutBtn, removeLayoutBtn });
            barManager1.MainMenu = bar2;
            barManager1.MaxItemId = 2;
            // 
            // bar2
            // 
            bar2.BarName = "Main menu";
            bar2.DockCol = 0;
            bar2.DockRow = 0;
            bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar2.FloatLocation = new System.Drawing.Point(310, 230);
            bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(addLayoutBtn), new DevExpress.XtraBars.LinkPersistInfo(removeLayoutBtn) });
            bar2.OptionsBar.DrawBorder = false;
            bar2.OptionsBar.DrawDragBorder = false;
            bar2.OptionsBar.RotateWhenVertical = false;
            bar2.Text = "Main menu";
            // 
            // addLayoutBtn
            // 
            addLayoutBtn.Id = 0;
            addLayoutBtn.Name = "addLayoutBtn";
            addLayoutBtn.ItemClick += AddLayoutBtn_ItemClick;
            // 
            // removeLayoutBtn
            // 
            removeLayoutBtn.Id = 1;
            removeLayoutBtn.Name = "removeLayoutBtn";
            removeLayoutBtn.ItemClick += RemoveLayoutBtn_ItemClick;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(2, 22);
            barDockControlTop.Manager = barManager1;
            barDockControlTop.Size = new System.Drawing.Size(236, 33);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(2, 423);
            barDockControlBottom.Manager = barManager1;
            barDockControlBottom.Size = new System.Drawing.Size(236, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(2, 55);
            barDockControlLeft.Manager = barManager1;
            barDockControlLeft.Size = new System.Drawing.Size(0, 368);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(238, 55);
            barDockControlRight.Manager = barManager1;
            barDockControlRight.Size = new System.Drawing.Size(0, 368);
            // 
            // buttonPanel
            // 
            buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            buttonPanel.EnabledCancelButton = true;
            buttonPanel.EnabledOkButton = true;
            buttonPanel.EnabledOptionalButton = true;
            buttonPanel.EnabledSaveButton = true;
            buttonPanel.Location = new System.Drawing.Point(10, 442);
            buttonPanel.Name = "buttonPanel";
            buttonPanel.Size = new System.Drawing.Size(800, 41);
            buttonPanel.TabIndex = 4;
            buttonPanel.TextCancelButton = "취소";
            buttonPanel.TextOkButton = "확인";
            buttonPanel.TextOptionalButton = "옵션";
            buttonPanel.TextSaveButton = "저장";
            buttonPanel.VisibleCancelButton = true;
            buttonPanel.VisibleOkButton = true;
            buttonPanel.VisibleOptinalButton = false;
            buttonPanel.VisibleSaveButton = false;
            // 
            // ModifyLayoutForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(820, 483);
            Controls.Add(mainPanel);
            Controls.Add(buttonPanel);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ModifyLayoutForm";
            Padding = new System.Windows.Forms.Padding(10, 11, 10, 0);
            Text = "저장화면 편집";
            Load += ModifyLayoutForm_Load;
            ((System.ComponentModel.ISupportInitialize)dataTable).EndInit();
            mainPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)mainTablePanel).EndInit();
            mainTablePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)resourceMoveTablePanel).EndInit();
            resourceMoveTablePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)resourceMoveLeftTablePanel).EndInit();
            resourceMoveLeftTablePanel.ResumeLayout(false);
            resourceMoveLeftTablePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)barManager4).EndInit();
            ((System.ComponentModel.ISupportInitialize)resourceMoveRightTablePanel).EndInit();
            resourceMoveRightTablePanel.ResumeLayout(false);
            resourceMoveRightTablePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)barManager3).EndInit();
            ((System.ComponentModel.ISupportInitialize)selectedDivisionCodeGroupControl).EndInit();
            selectedDivisionCodeGroupControl.ResumeLayout(false);
            selectedDivisionCodeGroupControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)selectResourceListBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)barManager2).EndInit();
            ((System.ComponentModel.ISupportInitialize)allDivisionCodeGroupControl).EndInit();
            allDivisionCodeGroupControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)resourceListBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutNameGroupControl).EndInit();
            layoutNameGroupControl.ResumeLayout(false);
            layoutNameGroupControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)gridControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
            ResumeLayout(false);
        }

        protected DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        protected SyncPlanLite.view.control.ButtonPanel buttonPanel;
        protected System.Windows.Forms.Panel mainPanel;
        protected DevExpress.Utils.Layout.TablePanel mainTablePanel;
        protected DevExpress.XtraEditors.ListBoxControl selectResourceListBox;
        protected DevExpress.XtraEditors.ListBoxControl resourceListBox;
        protected DevExpress.Utils.Layout.TablePanel resourceMoveTablePanel;
        protected DevExpress.XtraEditors.GroupControl selectedDivisionCodeGroupControl;
        protected DevExpress.XtraEditors.GroupControl allDivisionCodeGroupControl;
        protected DevExpress.XtraEditors.GroupControl layoutNameGroupControl;
        protected DevExpress.XtraGrid.GridControl gridControl;
        protected DevExpress.XtraGrid.Views.Grid.GridView gridView;
        protected DevExpress.XtraGrid.Columns.GridColumn idColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn nameColumn;
        protected System.Data.DataTable dataTable;
        protected System.Data.DataColumn idDataColumn;
        protected System.Data.DataColumn nameDataColumn;
        protected DevExpress.XtraBars.BarDockControl barDockControl3;
        protected DevExpress.XtraBars.BarManager barManager2;
        protected DevExpress.XtraBars.Bar bar3;
        protected DevExpress.XtraBars.BarButtonItem upBtn;
        protected DevExpress.XtraBars.BarButtonItem downBtn;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        protected DevExpress.XtraBars.BarManager barManager1;
        protected DevExpress.XtraBars.Bar bar2;
        protected DevExpress.XtraBars.BarButtonItem addLayoutBtn;
        protected DevExpress.XtraBars.BarButtonItem removeLayoutBtn;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControl5;
        protected DevExpress.Utils.Layout.TablePanel resourceMoveLeftTablePanel;
        protected DevExpress.Utils.Layout.TablePanel resourceMoveRightTablePanel;
        private DevExpress.XtraBars.BarDockControl barDockControl12;
        protected DevExpress.XtraBars.BarManager barManager4;
        protected DevExpress.XtraBars.Bar bar5;
        protected DevExpress.XtraBars.BarButtonItem removeBtn;
        private DevExpress.XtraBars.BarDockControl barDockControl10;
        private DevExpress.XtraBars.BarDockControl barDockControl11;
        private DevExpress.XtraBars.BarDockControl barDockControl13;
        private DevExpress.XtraBars.BarDockControl barDockControl8;
        protected DevExpress.XtraBars.BarManager barManager3;
        protected DevExpress.XtraBars.Bar bar4;
        protected DevExpress.XtraBars.BarButtonItem addBtn;
        private DevExpress.XtraBars.BarDockControl barDockControl6;
        private DevExpress.XtraBars.BarDockControl barDockControl7;
        private DevExpress.XtraBars.BarDockControl barDockControl9;
    }
}
