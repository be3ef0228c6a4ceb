namespace SyncPlanLite.view.form
{
    partial class ChangeActivityBomCoItemForm
    {
        private System.ComponentModel.IContainer components = null;

        protected SyncPlanLite.view.control.ButtonPanel buttonPanel;
        protected DevExpress.XtraLayout.LayoutControl layoutControl1;
        protected DevExpress.XtraLayout.LayoutControlGroup Root;
        protected DevExpress.XtraGrid.GridControl coItemGridControl;
        protected DevExpress.XtraGrid.Views.Grid.GridView coItemGridView;
        protected DevExpress.XtraGrid.Columns.GridColumn itemIdColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn itemNameColumn;
        protected DevExpress.XtraLayout.LayoutControlItem layoutControlItem;
        protected DevExpress.XtraEditors.TextEdit selectItemTextEdit;
        protected DevExpress.XtraLayout.LayoutControlItem selectItemControlItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeActivityBomCoItemForm));
            this.buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.coItemGridControl = new DevExpress.XtraGrid.GridControl();
            this.coItemGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.itemIdColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.itemNameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.selectItemTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.selectItemControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.coItemGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.coItemGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectItemTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectItemControlItem)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(0, 209);
            this.buttonPanel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(401, 44);
            this.buttonPanel.TabIndex = 3;
            this.buttonPanel.TextOptionalButton = "저장";
            this.buttonPanel.OkClick += new System.EventHandler(this.Ok_Click);
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.coItemGridControl);
            this.layoutControl1.Controls.Add(this.selectItemTextEdit); 
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.Root;
            this.layoutControl1.Size = new System.Drawing.Size(401, 209);
            this.layoutControl1.TabIndex = 4;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // coItemGridControl
            // 
            this.coItemGridControl.Location = new System.Drawing.Point(12, 45);
            this.coItemGridControl.MainView = this.coItemGridView;
            this.coItemGridControl.Name = "coItemGridControl";
            this.coItemGridControl.Size = new System.Drawing.Size(377, 152);
            this.coItemGridControl.TabIndex = 2;
            this.coItemGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.coItemGridView});
            // 
            // coItemGridView
            // 
            this.coItemGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.itemIdColumn,
            this.itemNameColumn});
            this.coItemGridView.GridControl = this.coItemGridControl;
            this.coItemGridView.Name = "coItemGridView";
            this.coItemGridView.OptionsView.ShowGroupPanel = false;
            this.coItemGridView.RowClick += new DevExpress.XtraGrid.Views.Grid.RowClickEventHandler(this.CoItemGridView_RowClick);
            // 
            // itemIdColumn
            // 
            this.itemIdColumn.Caption = "ItemId";
            this.itemIdColumn.FieldName = "Code";
            this.itemIdColumn.Name = "itemIdColumn";
            this.itemIdColumn.OptionsColumn.AllowEdit = false;
            this.itemIdColumn.Visible = true;
            this.itemIdColumn.VisibleIndex = 0;
            // 
            // itemNameColumn
            // 
            this.itemNameColumn.Caption = "itemName";
            this.itemNameColumn.FieldName = "Name";
            this.itemNameColumn.Name = "itemNameColumn";
            this.itemNameColumn.OptionsColumn.AllowEdit = false;
            this.itemNameColumn.Visible = true;
            this.itemNameColumn.VisibleIndex = 1;
            // 
            // selectItemTextEdit
            // 
            this.selectItemTextEdit.Location = new System.Drawing.Point(88, 12);
            this.selectItemTextEdit.Name = "selectItemTextEdit";
            this.selectItemTextEdit.Properties.NullText = "선택한 품목명이 표시됩니다.";
            this.selectItemTextEdit.Properties.ReadOnly = true;
            this.selectItemTextEdit.Size = new System.Drawing.Size(301, 24);
            this.selectItemTextEdit.StyleController = this.layoutControl1;
            this.selectItemTextEdit.TabIndex = 0;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem,
            this.selectItemControlItem});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(401, 209);
            this.Root.TextVisible = false;
            // 
            // layoutControlItem
            // 
            this.layoutControlItem.Control = this.coItemGridControl;
            this.layoutControlItem.Location = new System.Drawing.Point(0, 33);
            this.layoutControlItem.Name = "layoutControlItem";
            this.layoutControlItem.Size = new System.Drawing.Size(381, 156);
            this.layoutControlItem.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem.TextVisible = false;
            // 
            // selectItemControlItem
            // 
            this.selectItemControlItem.Control = this.selectItemTextEdit;
            this.selectItemControlItem.Location = new System.Drawing.Point(0, 0);
            this.selectItemControlItem.Name = "selectItemControlItem";
            this.selectItemControlItem.Size = new System.Drawing.Size(381, 33);
            this.selectItemControlItem.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 5);
            this.selectItemControlItem.Text = "선택한 품목";
            this.selectItemControlItem.TextSize = new System.Drawing.Size(64, 15);
            // 
            // ChangeActivityBomCoItemForm
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(401, 253);
            this.Controls.Add(this.layoutControl1);
            this.Controls.Add(this.buttonPanel);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ChangeActivityBomCoItemForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "연산품 변경";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.coItemGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.coItemGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectItemTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectItemControlItem)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
