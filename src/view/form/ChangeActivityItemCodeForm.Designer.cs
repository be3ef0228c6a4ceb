namespace SyncPlanLite.view.form;

sealed partial class ChangeActivityItemCodeForm
{
    private System.ComponentModel.IContainer components = null;

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeActivityBomCoItemForm));
        buttonPanel = new control.ButtonPanel();
        layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
        itemGridControl = new DevExpress.XtraGrid.GridControl();
        itemGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
        itemIdColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        itemNameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        selectItemTextEdit = new DevExpress.XtraEditors.TextEdit();
        Root = new DevExpress.XtraLayout.LayoutControlGroup();
        layoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
        selectItemControlItem = new DevExpress.XtraLayout.LayoutControlItem();
        ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
        layoutControl1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)itemGridControl).BeginInit();
        ((System.ComponentModel.ISupportInitialize)itemGridView).BeginInit();
        ((System.ComponentModel.ISupportInitialize)selectItemTextEdit.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)Root).BeginInit();
        ((System.ComponentModel.ISupportInitialize)layoutControlItem).BeginInit();
        ((System.ComponentModel.ISupportInitialize)selectItemControlItem).BeginInit();
        SuspendLayout();
        // 
        // buttonPanel
        // 
        buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        buttonPanel.Location = new System.Drawing.Point(0, 209);
        buttonPanel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        buttonPanel.Name = "buttonPanel";
        buttonPanel.Size = new System.Drawing.Size(401, 44);
        buttonPanel.TabIndex = 3;
        buttonPanel.TextOptionalButton = "저장";
        buttonPanel.OkClick += Ok_Click;
        // 
        // layoutControl1
        // 
        layoutControl1.Controls.Add(itemGridControl);
        layoutControl1.Controls.Add(selectItemTextEdit);
        layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        layoutControl1.Location = new System.Drawing.Point(0, 0);
        layoutControl1.Name = "layoutControl1";
        layoutControl1.Root = Root;
        layoutControl1.Size = new System.Drawing.Size(401, 209);
        layoutControl1.TabIndex = 4;
        layoutControl1.Text = "layoutControl1";
        // 
        // itemGridControl
        // 
        itemGridControl.Location = new System.Drawing.Point(12, 45);
        itemGridControl.MainView = itemGridView;
        itemGridControl.Name = "itemGridControl";
        itemGridControl.Size = new System.Drawing.Size(377, 152);
        itemGridControl.TabIndex = 2;
        itemGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { itemGridView });
        // 
        // itemGridView
        // 
        itemGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { itemIdColumn, itemNameColumn });
        itemGridView.GridControl = itemGridControl;
        itemGridView.Name = "itemGridView";
        itemGridView.OptionsView.ShowGroupPanel = false;
        itemGridView.RowClick += ItemGridViewRowClick;
        // 
        // itemIdColumn
        // 
        itemIdColumn.Caption = "ItemId";
        itemIdColumn.FieldName = "Code";
        itemIdColumn.Name = "itemIdColumn";
        itemIdColumn.OptionsColumn.AllowEdit = false;
        itemIdColumn.Visible = true;
        itemIdColumn.VisibleIndex = 0;
        // 
        // itemNameColumn
        // 
        itemNameColumn.Caption = "itemName";
        itemNameColumn.FieldName = "Name";
        itemNameColumn.Name = "itemNameColumn";
        itemNameColumn.OptionsColumn.AllowEdit = false;
        itemNameColumn.Visible = true;
        itemNameColumn.VisibleIndex = 1;
        // 
        // selectItemTextEdit
        // 
        selectItemTextEdit.Location = new System.Drawing.Point(88, 12);
        selectItemTextEdit.Name = "selectItemTextEdit";
        selectItemTextEdit.Properties.NullText = "선택한 품목명이 표시됩니다.";
        selectItemTextEdit.Properties.ReadOnly = true;
        selectItemTextEdit.Size = new System.Drawing.Size(301, 24);
        selectItemTextEdit.StyleController = layoutControl1;
        selectItemTextEdit.TabIndex = 0;
        // 
        // Root
        // 
        Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
        Root.GroupBordersVisible = false;
        Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem, selectItemControlItem });
        Root.Name = "Root";
        Root.Size = new System.Drawing.Size(401, 209);
        Root.TextVisible = false;
        // 
        // layoutControlItem
        // 
        layoutControlItem.Control = itemGridControl;
        layoutControlItem.Location = new System.Drawing.Point(0, 33);
        layoutControlItem.Name = "layoutControlItem";
        layoutControlItem.Size = new System.Drawing.Size(381, 156);
        layoutControlItem.TextSize = new System.Drawing.Size(0, 0);
        layoutControlItem.TextVisible = false;
        // 
        // selectItemControlItem
        // 
        selectItemControlItem.Control = selectItemTextEdit;
        selectItemControlItem.Location = new System.Drawing.Point(0, 0);
        selectItemControlItem.Name = "selectItemControlItem";
        selectItemControlItem.Size = new System.Drawing.Size(381, 33);
        selectItemControlItem.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 5);
        selectItemControlItem.Text = "선택한 품목";
        selectItemControlItem.TextSize = new System.Drawing.Size(64, 15);
        // 
        // ChangeActivityItemCodeForm
        // 
        Appearance.Options.UseFont = true;
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(481, 253);
        Controls.Add(layoutControl1);
        Controls.Add(buttonPanel);
        Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        Name = "ChangeActivityBomCoItemForm";
        SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        Text = "";
        ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
        layoutControl1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)itemGridControl).EndInit();
        ((System.ComponentModel.ISupportInitialize)itemGridView).EndInit();
        ((System.ComponentModel.ISupportInitialize)selectItemTextEdit.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)Root).EndInit();
        ((System.ComponentModel.ISupportInitialize)layoutControlItem).EndInit();
        ((System.ComponentModel.ISupportInitialize)selectItemControlItem).EndInit();
        ResumeLayout(false);
    }

    #endregion

    private control.ButtonPanel buttonPanel;
    private DevExpress.XtraLayout.LayoutControl layoutControl1;
    private DevExpress.XtraLayout.LayoutControlGroup Root;
    private DevExpress.XtraGrid.GridControl itemGridControl;
    private DevExpress.XtraGrid.Views.Grid.GridView itemGridView;
    private DevExpress.XtraGrid.Columns.GridColumn itemIdColumn;
    private DevExpress.XtraGrid.Columns.GridColumn itemNameColumn;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem;
    private DevExpress.XtraEditors.TextEdit selectItemTextEdit;
    private DevExpress.XtraLayout.LayoutControlItem selectItemControlItem;
}
