using SyncPlanLite.view.control;
namespace SyncPlanLite.view.form
{
    partial class ResourceBreakEditForm
    {
        private System.ComponentModel.IContainer components = null;

        protected ButtonPanel buttonPanel;
        protected DevExpress.XtraEditors.SplitContainerControl splitContainer;
        protected DevExpress.XtraEditors.GroupControl breakGroup;
        protected DevExpress.XtraGrid.GridControl breakGridControl;
        protected DevExpress.XtraGrid.Views.Grid.GridView breakGridView;
        protected DevExpress.XtraGrid.Columns.GridColumn startTimeColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn endTimeColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn breakTypeColumn;
        protected DevExpress.XtraEditors.PanelControl breakButtonPanel;
        protected DevExpress.XtraEditors.SimpleButton addButton;
        protected DevExpress.XtraEditors.SimpleButton deleteButton;
        protected DevExpress.XtraEditors.GroupControl resourceGroup;
        protected ResourceGrid resourceGrid;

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
            this.buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            this.splitContainer = new DevExpress.XtraEditors.SplitContainerControl();
            this.breakGroup = new DevExpress.XtraEditors.GroupControl();
            this.breakGridControl = new DevExpress.XtraGrid.GridControl();
            this.breakGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.startTimeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.endTimeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.breakTypeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.breakButtonPanel = new DevExpress.XtraEditors.PanelControl();
            this.addButton = new DevExpress.XtraEditors.SimpleButton();
            this.deleteButton = new DevExpress.XtraEditors.SimpleButton();
            this.resourceGroup = new DevExpress.XtraEditors.GroupControl();
            this.resourceGrid = new SyncPlanLite.view.control.ResourceGrid();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.breakGroup)).BeginInit();
            this.breakGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.breakGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.breakGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.breakButtonPanel)).BeginInit();
            this.breakButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.resourceGroup)).BeginInit();
            this.resourceGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(10, 381);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(680, 39);
            this.buttonPanel.TabIndex = 1;
            this.buttonPanel.OkClick += new System.EventHandler(this.ButtonPanel_OkClick);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Horizontal = true;
            this.splitContainer.Location = new System.Drawing.Point(10, 10);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.breakGroup);
            this.splitContainer.Panel2.Controls.Add(this.resourceGroup);
            this.splitContainer.Size = new System.Drawing.Size(680, 371);
            this.splitContainer.SplitterPosition = 360;
            this.splitContainer.TabIndex = 0;
            // 
            // breakGroup
            // 
            this.breakGroup.Controls.Add(this.breakGridControl);
            this.breakGroup.Controls.Add(this.breakButtonPanel);
            this.breakGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.breakGroup.Location = new System.Drawing.Point(0, 0);
            this.breakGroup.Name = "breakGroup";
            this.breakGroup.Size = new System.Drawing.Size(360, 371);
            this.breakGroup.TabIndex = 0;
            this.breakGroup.Text = "Breaks";
            // 
            // breakGridControl
            // 
            this.breakGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.breakGridControl.Location = new System.Drawing.Point(2, 20);
            this.breakGridControl.MainView = this.breakGridView;
            this.breakGridControl.Name = "breakGridControl";
            this.breakGridControl.Size = new System.Drawing.Size(356, 315);
            this.breakGridControl.TabIndex = 0;
            this.breakGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.breakGridView});
            // 
            // breakGridView
            // 
            this.breakGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.startTimeColumn,
            this.endTimeColumn,
            this.breakTypeColumn});
            this.breakGridView.GridControl = this.breakGridControl;
            this.breakGridView.Name = "breakGridView";
            this.breakGridView.OptionsView.ShowGroupPanel = false;
            this.breakGridView.OptionsView.ShowIndicator = false;
            // 
            // startTimeColumn
            // 
            this.startTimeColumn.Caption = "Start";
            this.startTimeColumn.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm";
            this.startTimeColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.startTimeColumn.FieldName = "StartTime";
            this.startTimeColumn.Name = "startTimeColumn";
            this.startTimeColumn.Visible = true;
            this.startTimeColumn.VisibleIndex = 0;
            this.startTimeColumn.Width = 130;
            // 
            // endTimeColumn
            // 
            this.endTimeColumn.Caption = "End";
            this.endTimeColumn.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm";
            this.endTimeColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.endTimeColumn.FieldName = "EndTime";
            this.endTimeColumn.Name = "endTimeColumn";
            this.endTimeColumn.Visible = true;
            this.endTimeColumn.VisibleIndex = 1;
            this.endTimeColumn.Width = 130;
            // 
            // breakTypeColumn
            // 
            this.breakTypeColumn.Caption = "Type";
            this.breakTypeColumn.FieldName = "BreakType";
            this.breakTypeColumn.Name = "breakTypeColumn";
            this.breakTypeColumn.OptionsColumn.AllowEdit = false;
            this.breakTypeColumn.Visible = true;
            this.breakTypeColumn.VisibleIndex = 2;
            this.breakTypeColumn.Width = 80;
            // 
            // breakButtonPanel
            // 
            this.breakButtonPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.breakButtonPanel.Controls.Add(this.addButton);
            this.breakButtonPanel.Controls.Add(this.deleteButton);
            this.breakButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.breakButtonPanel.Location = new System.Drawing.Point(2, 335);
            this.breakButtonPanel.Name = "breakButtonPanel";
            this.breakButtonPanel.Size = new System.Drawing.Size(356, 34);
            this.breakButtonPanel.TabIndex = 1;
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(4, 5);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(80, 24);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Add";
            this.addButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Location = new System.Drawing.Point(90, 5);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(80, 24);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Delete";
            this.deleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // resourceGroup
            // 
            this.resourceGroup.Controls.Add(this.resourceGrid);
            this.resourceGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resourceGroup.Location = new System.Drawing.Point(0, 0);
            this.resourceGroup.Name = "resourceGroup";
            this.resourceGroup.Size = new System.Drawing.Size(314, 371);
            this.resourceGroup.TabIndex = 0;
            this.resourceGroup.Text = "Apply to resources";
            // 
            // resourceGrid
            // 
            this.resourceGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resourceGrid.Location = new System.Drawing.Point(2, 20);
            this.resourceGrid.Name = "resourceGrid";
            this.resourceGrid.Size = new System.Drawing.Size(310, 349);
            this.resourceGrid.TabIndex = 0;
            // 
            // ResourceBreakEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 420);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.buttonPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ResourceBreakEditForm";
            this.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit breaks";
            ((System.ComponentModel.ISupportInitialize)(this.breakGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.breakGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.breakButtonPanel)).EndInit();
            this.breakButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.breakGroup)).EndInit();
            this.breakGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.resourceGroup)).EndInit();
            this.resourceGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
